// Stands in for the portal's back end: the data the portal API serves, kept in memory for the run,
// seeded from portal-data.json, plus the bearer tokens issued at sign-in.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace PortalServer;

public class Portal
{
    static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };
    static readonly JsonSerializerOptions WriteOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public readonly JsonObject Data;
    readonly Dictionary<string, (string User, DateTime Expires)> tokens = new();

    public Portal(string path)
    {
        Data = JsonNode.Parse(File.ReadAllText(path), NodeOptions).AsObject();
        ResolveDates(Data);
    }

    // Dates written "today+N HH:mm" (or "today-N") in the data file are taken relative to the day the server starts.
    static void ResolveDates(JsonNode node)
    {
        if (node is JsonObject o)
            foreach (var key in o.Select(p => p.Key).ToList()) Resolve(o[key], v => o[key] = v);
        else if (node is JsonArray a)
            for (int i = 0; i < a.Count; i++) { int j = i; Resolve(a[j], v => a[j] = v); }
    }

    static void Resolve(JsonNode child, Action<JsonNode> set)
    {
        if (child is JsonValue v && v.TryGetValue(out string s) && Relative(s) is DateTime d)
            set(JsonValue.Create(d.ToString("yyyy-MM-ddTHH:mm:ss")));
        else if (child != null) ResolveDates(child);
    }

    static DateTime? Relative(string s)
    {
        var m = Regex.Match(s, @"^today([+-]\d+)?(?: (\d{1,2}):(\d{2}))?$");
        if (!m.Success) return null;
        var d = DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0);
        return m.Groups[2].Success ? d.AddHours(int.Parse(m.Groups[2].Value)).AddMinutes(int.Parse(m.Groups[3].Value)) : d;
    }

    // ---- data access

    public string Text(string key) => (string)Data["texts"][key];
    public JsonArray List(string key) => Data[key].AsArray();
    public JsonObject Account(string user) =>
        List("accounts").Select(a => a.AsObject()).FirstOrDefault(a => Same((string)a["userName"], user));
    public JsonObject Patient(string mrn) =>
        List("patients").Select(p => p.AsObject()).FirstOrDefault(p => (string)p["mrn"] == mrn);

    // The entry of a data file list with this id.
    public JsonNode Find(string key, object id) => List(key).First(x => x["id"].ToString() == id.ToString());

    // The patient's list of this name, created empty when the data file has none.
    public static JsonArray Records(JsonObject patient, string key) =>
        (patient[key] ??= new JsonArray()).AsArray();

    // The token's patient's list of this name (those passing the filter); 404 when there are none.
    public IResult PatientList(HttpContext c, string key, Func<JsonNode, bool> filter = null)
    {
        var items = Records(SessionPatient(c), key).Where(filter ?? (_ => true)).Select(x => x.DeepClone()).ToArray();
        return items.Length == 0 ? Error(404, "noRecords") : Json(new JsonArray(items));
    }

    public static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    // First 10 characters of an ISO date ("yyyy-MM-dd"), whatever time or offset follows.
    public static string Day(string iso) => iso != null && iso.Length >= 10 ? iso[..10] : iso;

    public static DateTime Date(JsonNode n) => DateTime.Parse((string)n, CultureInfo.InvariantCulture);

    public int NextId(string key) => (int)(Data["nextIds"][key] = (int)Data["nextIds"][key] + 1);

    // ---- tokens

    // A new bearer token for the account, in the AuthResult shape.
    public JsonObject AuthResult(JsonObject account, string validationText = null)
    {
        var token = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(24));
        int seconds = (int)Data["tokenLifetimeSeconds"];
        tokens[token] = ((string)account["userName"], DateTime.UtcNow.AddSeconds(seconds));
        return new JsonObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = seconds, ["validation_text"] = validationText };
    }

    // The account of the request's bearer token, or null when there is none or it has expired.
    public JsonObject Session(HttpContext c)
    {
        if (c.Items["account"] is JsonObject cached) return cached;
        var h = (string)c.Request.Headers.Authorization;
        if (h == null || !h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
        if (!tokens.TryGetValue(h[7..].Trim(), out var t) || t.Expires <= DateTime.UtcNow) return null;
        var account = Account(t.User);
        c.Items["account"] = account;
        return account;
    }

    public void Revoke(string user)
    {
        foreach (var k in tokens.Where(t => Same(t.Value.User, user)).Select(t => t.Key).ToList()) tokens.Remove(k);
    }

    public JsonObject SessionPatient(HttpContext c) => Patient((string)Session(c)["mrn"]);

    // ---- requests and replies

    public static async Task<JsonNode> Body(HttpContext c)
    {
        using var r = new StreamReader(c.Request.Body);
        var s = await r.ReadToEndAsync();
        return string.IsNullOrWhiteSpace(s) ? new JsonObject() : JsonNode.Parse(s, NodeOptions);
    }

    // The first of the given members that has a value, as a string (numbers and booleans too).
    public static string Str(JsonNode n, params string[] names)
    {
        if (n is not JsonObject o) return null;
        foreach (var name in names)
            if (o[name] is JsonValue v)
                return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
        return null;
    }

    public static IResult Json(JsonNode n, int status = 200) =>
        Results.Content(n?.ToJsonString(WriteOptions) ?? "null", "application/json", null, status);

    // An error reply with the data file's text, in the { "message": … } shape the app reads.
    public IResult Error(int status, string textKey) => Json(new JsonObject { ["message"] = Text(textKey) }, status);

    public IResult Message(bool success, string textKey) => Json(new JsonObject { ["success"] = success, ["message"] = Text(textKey) });
}
