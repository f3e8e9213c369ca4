// Stands in for the portal's public information endpoints: news, FAQs, clinics, urgent and
// convenient care wait times, contacts, provider search and the register, EULA and privacy pages.
using System.Text.Json.Nodes;
using static PortalServer.Portal;

namespace PortalServer;

public static class PublicInfo
{
    public static void Map(IEndpointRouteBuilder app, Portal p)
    {
        foreach (var (path, key) in new[] { ("news", "news"), ("faqs", "faqs"), ("clinics", "clinics"), ("urgentcares", "urgentCares"),
                                            ("convenientcares", "convenientCares"), ("contactinfo", "contactInfo") })
            app.MapGet($"api/public/v{{v}}/information/{path}", () => Json(p.Data[key].DeepClone()));

        foreach (var page in new[] { "register", "eula", "privacy" })
            app.MapGet($"api/portal/{page}", () => Json(new JsonObject { ["content"] = p.Data["pages"][page].DeepClone() }));

        // The search form's criteria lists.
        app.MapGet("api/portal/searchprov", () =>
        {
            var criteria = p.Data["providerSearch"].DeepClone().AsObject();
            foreach (var (k, v) in new (string, JsonNode)[] { ("lastName", ""), ("gender", ""), ("languageId", 0), ("specialtyId", 0), ("locationId", 0) })
                criteria[k] = v;
            return Json(criteria);
        });

        // The active providers matching every criterion given, with their languages, specialties and locations.
        app.MapPost("api/portal/searchprov", async (HttpContext c) =>
        {
            var b = await Body(c);
            string lastName = Str(b, "lastName"), gender = Str(b, "gender");
            int Id(string name) => int.TryParse(Str(b, name), out var i) ? i : 0;
            int language = Id("languageId"), specialty = Id("specialtyId"), location = Id("locationId");
            bool Has(JsonNode ids, int id) => id <= 0 || ids.AsArray().Any(x => (int)x == id);
            var found = p.List("providers").Where(x => (bool)x["isActive"]
                && (string.IsNullOrWhiteSpace(lastName) || ((string)x["lastName"]).StartsWith(lastName.Trim(), StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrWhiteSpace(gender) || Same(((string)x["gender"])[..1], gender.Trim()[..1]))
                && Has(x["languageIds"], language) && Has(x["specialtyIds"], specialty) && Has(x["locationIds"], location));
            return Json(new JsonArray(found.Select(x => Expand(p, x)).ToArray()));
        });
    }

    // A provider with its id lists replaced by the criteria entries they name.
    static JsonNode Expand(Portal p, JsonNode provider)
    {
        var o = provider.DeepClone().AsObject();
        foreach (var (ids, list) in new[] { ("languageIds", "languageList"), ("specialtyIds", "specialtyList"), ("locationIds", "locationList") })
        {
            var all = p.Data["providerSearch"][list].AsArray();
            o[list] = new JsonArray(o[ids].AsArray().Select(id => all.First(x => (int)x["id"] == (int)id).DeepClone()).ToArray());
            o.Remove(ids);
        }
        return o;
    }
}
