// Stands in for the portal's account endpoints: sign-in, dashboard, terms, registration,
// verification, forgotten user name or password, profile.
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static PortalServer.Portal;

namespace PortalServer;

/// <summary>
/// Registers the account endpoints on the public app and on the bearer-token group priv, all
/// reading and changing the account and patient JSON kept by Portal. Registration finds a patient
/// by MRN, last name and date of birth, checks the user name, password and e-mail patterns, and
/// adds an unverified account with a six-digit code and a token. Sign-in then answers 417 with a
/// token until activate-account matches that code and removes it. Verification texts, new codes and
/// reset passwords are written to the server console by Mail and also returned in the reply.
/// Reset-password and deleteportaluser revoke the user's tokens.
/// </summary>
public static class Auth
{
    public static void Map(WebApplication app, RouteGroupBuilder priv, Portal p)
    {
        // HTTP Basic sign-in: 200 with a token, 400 for a wrong user name or password, 417 with a token while unverified.
        app.MapPost("api/portal/signin", (HttpContext c) =>
        {
            var h = (string)c.Request.Headers.Authorization;
            string user = null, pass = null;
            if (h != null && h.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var s = Encoding.UTF8.GetString(Convert.FromBase64String(h[6..].Trim()));
                    int i = s.IndexOf(':');
                    if (i >= 0) (user, pass) = (s[..i], s[(i + 1)..]);
                }
                catch (FormatException) { }
            }
            var account = p.Account(user);
            if (account == null || (string)account["password"] != pass) return p.Error(400, "signInFailed");
            if (!(bool)account["verified"]) return Json(p.AuthResult(account, VerificationText(p, account, "verificationRequired")), 417);
            return Json(p.AuthResult(account));
        });

        IResult Dashboard(HttpContext c)
        {
            var account = p.Session(c);
            var disabled = account["disabledTiles"]?.AsArray().Select(t => (string)t).ToList() ?? new();
            var tiles = p.Data["dashboard"].DeepClone().AsArray();
            foreach (var t in tiles) if (disabled.Contains((string)t["id"])) t["enabled"] = false;
            return Json(new JsonObject
            {
                ["mrn"] = (string)account["mrn"],
                ["termsandconditionsrequired"] = !(bool)account["termsAccepted"],
                ["termsandconditions"] = p.Text("termsAndConditions"),
                ["dashboardList"] = tiles
            });
        }
        priv.MapGet("api/portal/dashboard", Dashboard);
        priv.MapPost("api/portal/dashboardv2", Dashboard);

        priv.MapPost("api/portal/accept-terms-and-conditions", async (HttpContext c) =>
        {
            bool accepted = Str(await Body(c), "hasAccepted") == "true";
            if (accepted) p.Session(c)["termsAccepted"] = true;
            return p.Message(accepted, accepted ? "termsAccepted" : "termsNotAccepted");
        });

        priv.MapGet("api/v{v}/renmeno/account", () => p.Message(true, "tokenValid"));

        // ---- registration and recovery

        app.MapPost("api/portal/validatepatient", async (HttpContext c) =>
        {
            var b = await Body(c);
            var patient = FindPatient(p, b);
            if (patient == null) return p.Error(404, "patientNotFound");
            return Json(new JsonObject { ["userId"] = null, ["lastname"] = (string)patient["lastName"], ["dob"] = (string)patient["dateOfBirth"], ["mrn"] = (string)patient["mrn"] });
        });

        app.MapPost("api/portal/findid", async (HttpContext c) =>
        {
            var b = await Body(c);
            string Digits(string s) => new((s ?? "").Where(char.IsDigit).ToArray());
            var patient = p.List("patients").Select(n => n.AsObject()).FirstOrDefault(x =>
                Same((string)x["firstName"], Str(b, "firstname", "firstName")) &&
                Same((string)x["lastName"], Str(b, "lastname", "lastName")) &&
                Day((string)x["dateOfBirth"]) == Day(Str(b, "dateofbirth", "dob", "dateOfBirth")) &&
                Same(((string)x["gender"])[..1], (Str(b, "gender") ?? " ").Trim().PadRight(1)[..1]) &&
                Digits((string)x["phone"]) == Digits(Str(b, "phone")) &&
                Same((string)x["zipCode"], Str(b, "zipcode", "zipCode")));
            if (patient == null) return p.Error(404, "patientNotFound");
            return Json(new JsonObject
            {
                ["firstname"] = (string)patient["firstName"], ["lastname"] = (string)patient["lastName"],
                ["dateofbirth"] = (string)patient["dateOfBirth"], ["gender"] = (string)patient["gender"],
                ["phone"] = (string)patient["phone"], ["zipcode"] = (string)patient["zipCode"], ["mrn"] = (string)patient["mrn"]
            });
        });

        app.MapGet("api/portal/securityquestions", () => Json(p.Data["securityQuestions"].DeepClone()));

        app.MapPost("api/portal/createportaluser", async (HttpContext c) =>
        {
            var b = await Body(c);
            var patient = FindPatient(p, b);
            if (patient == null) return p.Error(404, "patientNotFound");
            if (AccountOf(p, patient) != null) return p.Error(400, "patientAlreadyRegistered");
            var user = Str(b, "userName", "username", "userId");
            if (string.IsNullOrWhiteSpace(user) || p.Account(user) != null) return p.Error(400, "userNameTaken");
            // the register page's rules: user name, password (a digit among 6 to 15 characters), e-mail
            if (!Regex.IsMatch(user, @"^\S{5,25}$")) return p.Error(400, "userNameInvalid");
            if (!Regex.IsMatch(Str(b, "password") ?? "", @"^(?=.*\d).{6,15}$")) return p.Error(400, "passwordInvalid");
            if (!Regex.IsMatch(Str(b, "email") ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return p.Error(400, "emailInvalid");
            var account = new JsonObject
            {
                ["userName"] = user.Trim(), ["password"] = Str(b, "password"), ["verified"] = false,
                ["mrn"] = (string)patient["mrn"], ["email"] = Str(b, "email"),
                ["securityQuestion"] = Str(b, "securityQuestion"), ["securityAnswer"] = Str(b, "securityAnswer", "securityQuestionAnswer"),
                ["termsAccepted"] = false, ["verificationCode"] = NewCode()
            };
            p.List("accounts").Add(account);
            var text = VerificationText(p, account, "verificationSent");
            var result = p.AuthResult(account, text);
            result["success"] = true;
            result["message"] = text;
            return Json(result);
        });

        priv.MapPost("api/portal/activate-account", async (HttpContext c) =>
        {
            var account = p.Session(c);
            var code = Str(await Body(c), "activationCode");
            if ((bool)account["verified"]) return p.Message(true, "accountAlreadyActive");
            if (code == null || code.Trim() != (string)account["verificationCode"]) return p.Error(400, "wrongVerificationCode");
            account["verified"] = true;
            account.Remove("verificationCode");
            return p.Message(true, "accountActivated");
        });

        priv.MapPost("api/portal/generate-validation-code", (HttpContext c) =>
        {
            var account = p.Session(c);
            if ((bool)account["verified"]) return p.Message(false, "accountAlreadyActive");
            account["verificationCode"] = NewCode();
            return Json(new JsonObject { ["success"] = true, ["message"] = VerificationText(p, account, "newCodeSent") });
        });

        app.MapPost("api/portal/security-question-for-user", async (HttpContext c) =>
        {
            var b = await Body(c);
            var user = Str(b, "userId", "userName");
            var account = !string.IsNullOrWhiteSpace(user) ? p.Account(user) : FindPatient(p, b) is JsonObject patient ? AccountOf(p, patient) : null;
            if (account == null) return p.Error(404, "accountNotFound");
            return Json(new JsonObject { ["userId"] = (string)account["userName"], ["securityQuestion"] = (string)account["securityQuestion"] });
        });

        app.MapPost("api/portal/reset-password", async (HttpContext c) =>
        {
            var b = await Body(c);
            var account = p.Account(Str(b, "userId", "userName"));
            if (account == null) return p.Error(404, "accountNotFound");
            if (!Same((string)account["securityAnswer"], Str(b, "securityQuestionAnswer", "securityAnswer"))) return p.Message(false, "wrongSecurityAnswer");
            var password = "Tmp" + NewCode() + "!";
            account["password"] = password;
            p.Revoke((string)account["userName"]);
            var text = Fill(p.Text("passwordReset"), account).Replace("{password}", password);
            Mail(account, text);
            return Json(new JsonObject { ["success"] = true, ["message"] = text });
        });

        priv.MapGet("api/portal/profile", (HttpContext c) => Json(Profile(p, p.Session(c))));

        priv.MapPost("api/portal/profile", async (HttpContext c) =>
        {
            var b = await Body(c);
            var account = p.Session(c);
            // What the patient may change: the e-mail.
            if (!string.IsNullOrWhiteSpace(Str(b, "email"))) account["email"] = Str(b, "email").Trim();
            return Json(Profile(p, account));
        });

        priv.MapPost("api/portal/deleteportaluser", (HttpContext c) =>
        {
            var account = p.Session(c);
            p.List("accounts").Remove(account);
            p.Revoke((string)account["userName"]);
            return p.Message(true, "accountDeleted");
        });
    }

    // A patient by last name, date of birth and MRN.
    static JsonObject FindPatient(Portal p, JsonNode b)
    {
        var patient = p.Patient(Str(b, "mrn")?.Trim());
        return patient != null && Same((string)patient["lastName"], Str(b, "lastname", "lastName"))
            && Day((string)patient["dateOfBirth"]) == Day(Str(b, "dob", "dateOfBirth", "dateofbirth")) ? patient : null;
    }

    static JsonObject AccountOf(Portal p, JsonObject patient) =>
        p.List("accounts").Select(a => a.AsObject()).FirstOrDefault(a => (string)a["mrn"] == (string)patient["mrn"]);

    static JsonObject Profile(Portal p, JsonObject account)
    {
        var patient = p.Patient((string)account["mrn"]);
        return new JsonObject
        {
            ["firstname"] = (string)patient["firstName"], ["lastname"] = (string)patient["lastName"],
            ["dob"] = (string)patient["dateOfBirth"], ["mrn"] = (string)patient["mrn"],
            ["userId"] = (string)account["userName"], ["email"] = (string)account["email"],
            ["securityQuestion"] = (string)account["securityQuestion"]
        };
    }

    static string NewCode() => Random.Shared.Next(100000, 1000000).ToString();

    static string Fill(string text, JsonObject account) =>
        text.Replace("{email}", (string)account["email"]).Replace("{userName}", (string)account["userName"]).Replace("{code}", (string)account["verificationCode"]);

    // The verification text of the data file, filled in for the account; the code goes out by "mail" too.
    static string VerificationText(Portal p, JsonObject account, string key)
    {
        var text = Fill(p.Text(key), account);
        Mail(account, text);
        return text;
    }

    // What the portal would e-mail, written to the server's console.
    static void Mail(JsonObject account, string text) => Console.WriteLine($"[mail] to {(string)account["email"]}: {text}");
}
