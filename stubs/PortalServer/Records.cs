// Stands in for the portal's medical record endpoints: medications and renewals, allergens,
// problems, immunizations, results and their documents, pending orders, vitals, health summary.
using System.Text.Json.Nodes;
using static PortalServer.Portal;

namespace PortalServer;

public static class Records
{
    public static void Map(RouteGroupBuilder priv, Portal p)
    {
        foreach (var (path, key) in new[] { ("api/v{v}/emr/medications/active", "medications"), ("api/v{v}/emr/allergens", "allergens"),
                                            ("api/v{v}/emr/problems", "problems"), ("api/v{v}/emr/immunizations/adult", "immunizations"),
                                            ("api/portal/results", "results"), ("api/v{v}/emr/orders/pending", "orders"), ("api/v{v}/emr/vitals", "vitals") })
            priv.MapGet(path, (HttpContext c) => p.PatientList(c, key));

        priv.MapGet("api/portal/resultdetails/{id}", (HttpContext c, long id) => p.PatientList(c, "resultDetails", d => (long)d["activityId"] == id));

        // The stored document of a result, a PDF.
        priv.MapGet("api/portal/resultimage/{accession}", (HttpContext c, string accession) =>
        {
            var doc = Records(p.SessionPatient(c), "documents").FirstOrDefault(d => (string)d["accessionNumber"] == accession);
            return doc == null ? p.Error(404, "noRecords") : Results.Bytes(Convert.FromBase64String((string)doc["pdf"]), "application/pdf");
        });

        priv.MapGet("api/portal/phs", (HttpContext c) =>
            p.SessionPatient(c)["healthSummary"] is JsonNode summary ? Json(summary.DeepClone()) : p.Error(404, "noRecords"));

        // The patient's medications marked renewable, each renewable again once no renewal is pending.
        priv.MapGet("api/portal/renewmeds", (HttpContext c) => Json(Renewal(p, p.SessionPatient(c), null)));

        priv.MapPost("api/portal/renewmeds", async (HttpContext c) =>
        {
            var patient = p.SessionPatient(c);
            var list = Renewal(p, patient, null)["medicationList"].AsArray();
            var ids = (Str(await Body(c), "renewMedicationsList") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(id => list.Any(m => m["itemId"].ToString() == id && (bool)m["isRenewable"])).ToList();
            if (ids.Count == 0) return p.Error(400, "nothingToRenew");
            foreach (var id in ids)
                Records(patient, "renewals").Add(new JsonObject { ["itemId"] = long.Parse(id), ["requested"] = DateTime.Now.ToString("s") });
            return Json(Renewal(p, patient, string.Join(",", ids)));
        });
    }

    static JsonObject Renewal(Portal p, JsonObject patient, string renewed)
    {
        var pending = Records(patient, "renewals").Select(r => (long)r["itemId"]).ToHashSet();
        var meds = Records(patient, "medications").Where(m => (bool?)m["renewable"] == true).Select(m => (JsonNode)new JsonObject
        {
            ["itemId"] = (long)m["itemId"], ["medicationTypeName"] = $"{m["name"]} {m["dosage"]}".Trim(),
            ["isRenewable"] = !pending.Contains((long)m["itemId"])
        });
        return new JsonObject
        {
            ["mrn"] = (string)patient["mrn"], ["medicationList"] = new JsonArray(meds.ToArray()),
            ["medicationResourceList"] = p.Data["renewMedicationTexts"].DeepClone(), ["renewMedicationsList"] = renewed
        };
    }
}
