/*
 * Covers sign-in and its refusals, terms acceptance, the settings page that saves credentials,
 * error panel titles, and session expiry and sign-out. SessionTests shares one normal Portal
 * server for its class. ShortSessionPortal starts its own server with three-second tokens, and
 * SessionExpiryTests shares that one. Each test starts a fresh phone and reads the screen text
 * that Send returns.
 */
using System.IO;
using System.Threading;
using Xunit;

// Sign in, the dashboard, terms and conditions, sign out, saved credentials.
public class SessionTests : IClassFixture<Portal>
{
    readonly Portal portal;

    public SessionTests(Portal portal)
    {
        this.portal = portal;
    }

    [Fact]
    public void SignInOpensTheDashboardWithTheServersTiles()
    {
        using (var phone = portal.Phone())
        {
            phone.Send("type Username mokafor");
            // The password is typed with a trailing '\n', so the dashboard appears without tapping
            // Login.
            var dashboard = phone.Send("type Password Puget!Sound1\\n");
            Assert.Contains("[device] HUD: Loading data...", dashboard);
            Assert.Contains("=== My Health ===", dashboard);
            foreach (var tile in new[] { "Medical Records", "Renew Medications", "Clinic Appointments", "Home Waiting Room", "E-Visits", "Visit Summary" })
                Assert.Contains(tile, dashboard);
        }
    }

    [Fact]
    public void SignInRefusesEmptyFieldsWrongPasswordsAndOffline()
    {
        using (var phone = portal.Phone())
        {
            // Login with both fields empty stops at an alert.
            Assert.Contains("Both Username and Password fields are required.", phone.Send("tap Login"));
            phone.Send("answer OK");

            var failed = Portal.SignIn(phone, "mokafor", "not-the-password");
            Assert.Contains("--- Login Failed ---", failed);
            Assert.DoesNotContain("My Health", failed);
            phone.Send("answer OK");

            // With the network off, even a correct password stays off the dashboard.
            phone.Send("offline");
            var offline = Portal.SignIn(phone, "mokafor", "Puget!Sound1");
            Assert.Contains("internet connection", offline);
            Assert.DoesNotContain("My Health", offline);
        }
    }

    [Fact]
    public void TermsMustBeAcceptedOnceAndCancelSignsOut()
    {
        using (var phone = portal.Phone())
        {
            // For this account, sign-in shows the terms before the dashboard.
            var terms = Portal.SignIn(phone, "tfenwick", "Cascade!Peak2");
            Assert.Contains("Application Rules of Use", terms);
            Assert.Contains("Patient Portal Terms and Conditions", terms);

            // Cancel on the terms signs out back to the Login page.
            Assert.Contains("button Login", phone.Send("tap Cancel"));

            Portal.SignIn(phone, "tfenwick", "Cascade!Peak2");
            var accepted = phone.Send("tap Accept");
            Assert.Contains("--- Terms and Conditions Accepted ---", accepted);
            phone.Send("answer OK");
            // tfenwick's dashboard has no home waiting room tile.
            Assert.DoesNotContain("Home Waiting Room", phone.Screen);

            phone.Send("tap LOGOUT");
            phone.Send("answer OK");
            var again = Portal.SignIn(phone, "tfenwick", "Cascade!Peak2");
            Assert.Contains("=== My Health ===", again);
            // The acceptance is kept: after logout, the next sign-in goes straight to the
            // dashboard.
            Assert.DoesNotContain("Application Rules of Use", again);
        }
    }

    [Fact]
    public void SettingsPageSavesTheUserForTheHomePage()
    {
        var data = Portal.NewStorage();
        using (var phone = portal.Phone("--data", data))
        {
            phone.Send("tap Settings");
            // Saving with the switch on and both fields filled asks for confirmation. Yes returns
            // to the home page with the username filled in.
            phone.Send("toggle Save user/pass");
            phone.Send("type User: mokafor");
            phone.Send("type Pass: Puget!Sound1");
            phone.Send("tap Save");
            var home = phone.Send("answer Yes");
            Assert.Contains("entry \"mokafor\" (Username)", home);
            // The saved password is stored encrypted.
            Assert.DoesNotContain("Puget!Sound1", File.ReadAllText(Path.Combine(data, "settings.json")));
            // Login works with the saved password, without typing it again.
            Assert.Contains("=== My Health ===", phone.Send("tap Login"));
        }
    }

    // SetError kept the text but dropped the title it was given.
    [Fact]
    public void ErrorPanelsShowTheirTitle()
    {
        using (var phone = portal.Phone())
        {
            Portal.SignIn(phone, "mokafor", "Puget!Sound1");
            phone.Send("offline");
            var appointments = phone.Send("tap Clinic Appointments");
            // The panel's title and its message are two consecutive numbered lines.
            Assert.Matches(@"\[\d+\] Offline\n\[\d+\] Please check your internet connection", appointments);
        }
    }
}

public class ShortSessionPortal : Portal
{
    /// <summary>
    /// Passes the token lifetime option through to the server's command line.
    /// </summary>
    public ShortSessionPortal() : base("--tokenLifetimeSeconds", "3")
    {
    }
}

// Session expiry and sign-out with tokens that expire after three seconds.
public class SessionExpiryTests : IClassFixture<ShortSessionPortal>
{
    readonly Portal portal;

    public SessionExpiryTests(ShortSessionPortal portal)
    {
        this.portal = portal;
    }

    [Fact]
    public void AnExpiredSessionNotifiesAndReturnsHome()
    {
        using (var phone = portal.Phone())
        {
            Portal.SignIn(phone, "mokafor", "Puget!Sound1");
            // Waiting 4.5 s passes the 3 s lifetime. The 'screen' command reads the display
            // without acting on it, which shows the notice.
            Thread.Sleep(4500);
            Assert.Contains("[device] notification: Patient Portal: Your session has expired.", phone.Send("screen"));

            // A tile tapped after expiry gets the Session Expired alert instead of its page.
            Assert.Contains("--- Session Expired ---", phone.Send("tap Medical Records"));
            Assert.Contains("button Login", phone.Send("answer OK"));
        }
    }

    // The medical records and home waiting room dashboards only went back home: the session
    // (and its expiry notice) stayed; the waiting room had no toolbar at all.
    [Theory]
    [InlineData("Medical Records", "LOGOUT")]
    [InlineData("Home Waiting Room", "Logout")]
    [InlineData(null, "LOGOUT")]
    public void SignOutEndsTheSession(string dashboard, string logout)
    {
        using (var phone = portal.Phone())
        {
            Portal.SignIn(phone, "mokafor", "Puget!Sound1");
            // A null dashboard means signing out from the main dashboard. The waiting room's
            // button is spelled Logout.
            if (dashboard != null)
                phone.Send("tap " + dashboard);
            Assert.Contains("Sign out?", phone.Send("tap " + logout));
            Assert.Contains("button Login", phone.Send("answer OK"));
            // Waiting past the lifetime after sign-out shows no expiry notice, so signing out also
            // drops that notice.
            Thread.Sleep(4500);
            Assert.DoesNotContain("notification", phone.Send("screen"));
        }
    }
}
