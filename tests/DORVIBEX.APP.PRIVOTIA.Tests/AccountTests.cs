/*
 * Drives the app on a simulated phone through the account flows, using accounts and patients
 * seeded in the portal data. Each test opens a phone through the shared fixture, sends it text
 * commands (tap, type, date, pick, answer, toggle, back) and asserts on the screen text each
 * command returns. Several tests change portal state (a new account, a verified or reset one, a
 * changed email, a deleted account), and each uses a different seeded user for those changes.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The account: register, verify, find my ID, forgotten user name or password, fingerprint sign-in, My Profile.
public class AccountTests : IClassFixture<Portal>
{
    /// <summary>
    /// The class fixture, which xUnit creates once and shares across every test in this class; it
    /// starts phones and offers the sign-in helper.
    /// </summary>
    readonly Portal portal;

    public AccountTests(Portal portal)
    {
        this.portal = portal;
    }

    // The last code on the screen (a dialog shows below the page).
    static string Code(string screen) => Regex.Match(screen, @"code is (\d+)", RegexOptions.RightToLeft).Groups[1].Value;

    /// <summary>
    /// Fills the three identity fields that both Register and Forgot User Name ask for; the birth
    /// date goes in as yyyy-MM-dd through the date command.
    /// </summary>
    static void Patient(Phone.PhoneDriver phone, string lastName, string dob, string mrn)
    {
        phone.Send($"type LAST NAME {lastName}");
        phone.Send($"date BIRTH DATE {dob}");
        phone.Send($"type PATIENT ID {mrn}");
    }

    [Fact]
    public void RegisterVerifiesTheNewAccountWhichThenSignsIn()
    {
        // Each phone is started with a fixed location near Seattle; the other tests pass the same
        // one.
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            phone.Send("tap Register");
            Patient(phone, "Nobody", "1990-06-05", "101145");
            // No seeded patient pairs the last name Nobody with MRN 101145, so the portal answers
            // Patient Not Found, and OK returns to the login page.
            Assert.Contains("Patient Not Found", phone.Send("tap NEXT"));
            Assert.Contains("button Login", phone.Send("answer OK"));

            phone.Send("tap Register");
            Patient(phone, "Achterberg", "1990-06-05", "101145");
            Assert.Contains("CREATE ACCOUNT", phone.Send("tap NEXT"));
            phone.Send("type USER NAME dachter");
            phone.Send("type PASSWORD short");
            phone.Send("type CONFIRM PASSWORD short");
            phone.Send("type EMAIL not-an-address");
            // These three messages come from the page's own checks, raised before anything is
            // sent: the password is too short, the email has no valid form, and no question is
            // picked.
            var flagged = phone.Send("tap SIGN UP");
            Assert.Contains("valid password is required", flagged);
            Assert.Contains("valid email is required", flagged);
            Assert.Contains("security question is required", flagged);

            // the portal refuses what the page flags
            phone.Send("pick SECURITY QUESTION In what city were you born?");
            phone.Send("type ANSWER Tacoma");
            // With the question picked, the sign-up goes to the portal, which refuses "short" with
            // its password rule because it has no digit.
            Assert.Contains("A password is 6 to 15 characters and has at least one digit.", phone.Send("tap SIGN UP"));
            phone.Send("answer OK");

            phone.Send("type PASSWORD Harbor7x");
            phone.Send("type CONFIRM PASSWORD Harbor7x");
            phone.Send("type EMAIL des@mail.example");
            // The verification screen shows the code that was issued, which Code reads from it.
            var verify = phone.Send("tap SIGN UP");
            Assert.Contains("Thank you for registering, dachter", verify);

            var resent = phone.Send("tap Resend Code");
            Assert.Contains("New Code Sent", resent);
            var code = Code(resent);
            // Resend must issue a different code, and the next steps show the first code is then
            // refused.
            Assert.NotEqual(Code(verify), code);
            phone.Send("answer OK");
            phone.Send("type VERIFICATION CODE " + Code(verify));
            Assert.Contains("The verification code is not correct.", phone.Send("tap VERIFY"));
            phone.Send("answer OK");

            phone.Send("type VERIFICATION CODE " + code);
            Assert.Contains("Verification Complete", phone.Send("tap VERIFY"));
            Assert.Contains("button Login", phone.Send("answer OK"));

            // A freshly verified account signs in straight to the Terms and Conditions.
            Assert.Contains("Terms and Conditions", Portal.SignIn(phone, "dachter", "Harbor7x"));
        }
    }

    /// <summary>
    /// ihalvorsen is seeded as unverified with code 483920; cancelling the verification must leave
    /// it pending, so the second sign-in opens the verification again.
    /// </summary>
    [Fact]
    public void UnverifiedSignInOpensVerificationWhichCancelLeavesPending()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            Assert.Contains("VERIFY ACCOUNT", Portal.SignIn(phone, "ihalvorsen", "Orca!Pod33"));
            Assert.Contains("button Login", phone.Send("tap CANCEL"));

            Assert.Contains("VERIFY ACCOUNT", Portal.SignIn(phone, "ihalvorsen", "Orca!Pod33"));
            phone.Send("type VERIFICATION CODE 483920");
            Assert.Contains("Verification Complete", phone.Send("tap VERIFY"));
            phone.Send("answer OK");
            Assert.Contains("Terms and Conditions", Portal.SignIn(phone, "ihalvorsen", "Orca!Pod33"));
        }
    }

    /// <summary>
    /// Find My Id looks the patient up by name, birth date, gender, zip and phone, then returns to
    /// the register form with last name, birth date and MRN 101145 filled in.
    /// </summary>
    [Fact]
    public void FindMyIdFillsTheRegisterForm()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            phone.Send("tap Register");
            phone.Send("tap Find My Id");
            phone.Send("type FIRST NAME Desmond");
            phone.Send("type LAST NAME Achterberg");
            phone.Send("date BIRTH DATE 1990-06-05");
            phone.Send("pick GENDER Male");
            phone.Send("type ZIP CODE 98004");
            phone.Send("type HOME PHONE 425-555-0191");
            var form = phone.Send("tap FIND MY ID");
            Assert.Contains("IDENTIFICATION", form);
            Assert.Contains("entry \"Achterberg\"", form);
            Assert.Contains("date 1990-06-05", form);
            Assert.Contains("entry \"101145\"", form);
        }
    }

    /// <summary>
    /// The confirm page must show both the user name found for the patient and that account's
    /// security question.
    /// </summary>
    [Fact]
    public void ForgotUserNameShowsTheUserNameAndQuestion()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            phone.Send("tap Forgot Username/Password?");
            phone.Send("tap Forgot User Name");
            Patient(phone, "Fenwick", "1971-09-27", "100587");
            var confirm = phone.Send("tap NEXT");
            Assert.Contains("Confirm My Identity", confirm);
            Assert.Contains("tfenwick", confirm);
            Assert.Contains("In what city were you born?", confirm);
        }
    }

    [Fact]
    public void ForgotPasswordResetsWithTheRightAnswerOnly()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            phone.Send("tap Forgot Username/Password?");
            phone.Send("tap Forgot Password");
            phone.Send("type USER NAME tfenwick");
            Assert.Contains("In what city were you born?", phone.Send("tap NEXT"));

            // Seattle is the wrong answer for tfenwick and Spokane the right one; the 5 names the
            // answer field as the phone addresses it.
            phone.Send("type 5 Seattle");
            Assert.Contains("The answer to the security question is not correct.", phone.Send("tap RESET PASSWORD"));
            phone.Send("answer OK");

            phone.Send("type 5 Spokane");
            var reset = phone.Send("tap RESET PASSWORD");
            Assert.Contains("Password Reset", reset);
            // The temporary password is taken from the dialog text up to the semicolon, so it is
            // expected to contain no spaces.
            var password = Regex.Match(reset, @"temporary password is (\S+);").Groups[1].Value;
            Assert.Contains("button Login", phone.Send("answer OK"));

            // Signing in with the temporary password proves the reset was stored.
            Assert.Contains("Terms and Conditions", Portal.SignIn(phone, "tfenwick", password));
        }
    }

    [Fact]
    public void FingerprintSignInSavesTheLoginThenSignsInWithIt()
    {
        // A fresh storage folder lets the test read the login file the app writes there.
        var data = Portal.NewStorage();
        using (var phone = portal.Phone("--location", "47.61,-122.33", "--fingerprint", "enrolled", "--data", data))
        {
            Assert.Contains("Please enter your username and password", phone.Send("tap fingerprint.png"));
            phone.Send("type Username mokafor");
            phone.Send("type Password Puget!Sound1");
            Assert.Contains("Scan your finger to log in.", phone.Send("tap Save"));
            // The saved login must not keep the password in plain text.
            Assert.DoesNotContain("Puget!Sound1", File.ReadAllText(Path.Combine(data, "shared_prefs_login.json")));
            Assert.Contains("Medical Records", phone.Send("answer Touch sensor"));

            // Signed out on purpose: no prompt by itself, but the image still signs in.
            phone.Send("tap LOGOUT");
            // After a deliberate logout the login page must not raise the fingerprint prompt by
            // itself.
            Assert.DoesNotContain("Scan your finger", phone.Send("answer OK"));
            Assert.Contains("Scan your finger to log in.", phone.Send("tap fingerprint.png"));
            Assert.Contains("Medical Records", phone.Send("answer Touch sensor"));
        }
    }

    /// <summary>
    /// Without a fingerprint sensor the image must not appear at all; with one, cancelling the
    /// first prompt saves nothing, so the next tap asks for credentials again.
    /// </summary>
    [Fact]
    public void FingerprintImageHiddenWithoutSensorAndCancelLeavesItOff()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
            Assert.DoesNotContain("fingerprint.png", phone.Screen);

        using (var phone = portal.Phone("--location", "47.61,-122.33", "--fingerprint", "enrolled"))
        {
            phone.Send("tap fingerprint.png");
            Assert.DoesNotContain("Scan your finger", phone.Send("tap Cancel"));
            Assert.Contains("Please enter your username and password", phone.Send("tap fingerprint.png"));
        }
    }

    /// <summary>
    /// Enrolls fingerprint sign-in first so the profile's switch reads on, then checks email
    /// editing and turning the switch off.
    /// </summary>
    [Fact]
    public void ProfileSavesEmailAndTurnsFingerprintSignInOff()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33", "--fingerprint", "enrolled"))
        {
            phone.Send("tap fingerprint.png");
            phone.Send("type Username mokafor");
            phone.Send("type Password Puget!Sound1");
            phone.Send("tap Save");
            phone.Send("answer Touch sensor");

            var profile = phone.Send("tap MY PROFILE");
            Assert.Contains("Marisol Okafor-Lind", profile);
            Assert.Contains("MRN: 100234", profile);
            Assert.Contains("USER NAME: mokafor", profile);
            Assert.Contains("entry \"marisol.okafor@mail.example\"", profile);
            Assert.Contains("switch on", profile);

            phone.Send("type E-MAIL marisol@");
            // "marisol@" fails the page's email check, so nothing is saved.
            Assert.Contains("valid email is required", phone.Send("tap SAVE"));
            phone.Send("type E-MAIL m.okafor@mail.example");
            Assert.Contains("Profile Saved", phone.Send("tap SAVE"));
            phone.Send("answer OK");
            Assert.Contains("switch off", phone.Send("toggle SIGN IN WITH TOUCH ID"));

            phone.Send("back");
            // Reopening My Profile shows the new email, so the save reached the portal.
            Assert.Contains("entry \"m.okafor@mail.example\"", phone.Send("tap My Profile"));

            // The stored login is gone: the fingerprint asks for the credentials again.
            phone.Send("back");
            phone.Send("tap LOGOUT");
            phone.Send("answer OK");
            Assert.Contains("Please enter your username and password", phone.Send("tap fingerprint.png"));
        }
    }

    /// <summary>
    /// Cancel on the confirmation must keep the profile open; only the DELETE answer removes the
    /// account, after which the same credentials are refused.
    /// </summary>
    [Fact]
    public void ProfileDeletesTheAccountAfterAsking()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            Portal.SignIn(phone, "ncastellanos", "Tidal!Flat4");
            Assert.Contains("Noor Castellanos", phone.Send("tap My Profile"));
            Assert.Contains("Delete Account?", phone.Send("tap DELETE MY ACCOUNT"));
            Assert.Contains("Noor Castellanos", phone.Send("answer CANCEL"));

            phone.Send("tap DELETE MY ACCOUNT");
            Assert.Contains("Your patient portal account has been deleted.", phone.Send("answer DELETE"));
            Assert.Contains("button Login", phone.Send("answer OK"));
            Assert.Contains("Username or password provided were not valid.", Portal.SignIn(phone, "ncastellanos", "Tidal!Flat4"));
        }
    }
}
