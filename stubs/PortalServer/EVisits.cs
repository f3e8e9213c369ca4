// Stands in for the portal's e-visit, visit summary and payment endpoints.
using System.Text.Json.Nodes;
using static PortalServer.Portal;

namespace PortalServer;

/// <summary>
/// Serves the e-visit and visit-summary endpoints from the signed-in patient's lists in
/// Portal.Data, with the texts, categories and question sets taken from its "evisit" section. A
/// client lists the e-visits and fetches the categories. It then posts a category id and provider
/// id to get that set's questions, tagged with the ids and the provider name, and submits them
/// answered. Submission rejects an empty array or a required question with no answer, formats each
/// answered question with answerFormat, and appends a record whose id comes from NextId. Encounters
/// are listed without their visit sections, which the details route returns one at a time.
/// </summary>
public static class EVisits
{
    public static void Map(RouteGroupBuilder priv, Portal p)
    {
        var ev = p.Data["evisit"];

        priv.MapGet("api/portal/evisits", (HttpContext c) =>
        {
            var patient = p.SessionPatient(c);
            var list = Records(patient, "evisits");
            return Json(new JsonObject
            {
                ["mrn"] = (string)patient["mrn"], ["createNewEvisit"] = (bool?)patient["canCreateEvisit"] ?? true,
                // The "no e-visits" message only when there are none.
                ["createNewEvisitNotAllowed"] = (string)ev["notAllowed"], ["disclaimer"] = (string)ev["disclaimer"], ["noevisitsmessage"] = list.Count == 0 ? (string)ev["noEvisits"] : "",
                ["evisitList"] = new JsonArray(list.OrderByDescending(e => Date(e["sentDate"])).Select(e => e.DeepClone()).ToArray())
            });
        });

        // The categories, each with its providers.
        priv.MapGet("api/portal/newevisit", (HttpContext c) => Json(new JsonObject
        {
            ["mrn"] = (string)p.SessionPatient(c)["mrn"],
            ["evisitCategoryList"] = new JsonArray(ev["categories"].AsArray().Select(cat => (JsonNode)new JsonObject
            {
                ["id"] = (int)cat["id"], ["question"] = (string)cat["question"], ["category"] = (string)cat["category"],
                ["providers"] = new JsonArray(cat["providerIds"].AsArray().Select(id => (JsonNode)new JsonObject { ["id"] = (int)id, ["name"] = (string)p.Find("apptProviders", (int)id)["name"] }).ToArray())
            }).ToArray())
        }));

        // A category's questions for the chosen provider; the ids come in the query or the body.
        priv.MapPost("api/portal/newevisit", async (HttpContext c) =>
        {
            var b = await Body(c);
            string Arg(string name) => (string)c.Request.Query[name] ?? Str(b, name);
            var cat = ev["categories"].AsArray().FirstOrDefault(x => x["id"].ToString() == Arg("catquestionid"));
            var provider = cat?["providerIds"].AsArray().FirstOrDefault(x => x.ToString() == Arg("providerid"));
            if (provider == null) return p.Error(404, "evisitCategoryNotFound");
            return Json(new JsonArray(ev["questionSets"][(string)cat["questionSet"]].AsArray().Select(q =>
            {
                var o = q.DeepClone().AsObject();
                o["surveyId"] = (int)cat["id"]; o["categoryId"] = (int)cat["id"]; o["providerId"] = (int)provider;
                o["providerName"] = (string)p.Find("apptProviders", (int)provider)["name"]; o["questionAnswer"] = "";
                return (JsonNode)o;
            }).ToArray()));
        });

        // Records the e-visit with its answers; it then shows in the list.
        priv.MapPost("api/portal/submitevisit", async (HttpContext c) =>
        {
            if (await Body(c) is not JsonArray answers || answers.Count == 0) return p.Error(400, "evisitIncomplete");
            var lines = new List<string>();
            foreach (var q in answers)
            {
                var chosen = new[] { "QuestionOptions", "CheckBoxOptions" }.SelectMany(k => q[k] as JsonArray ?? new JsonArray())
                    .Where(o => (bool?)o["selected"] == true).Select(o => (string)o["option"]).ToList();
                if (!string.IsNullOrWhiteSpace((string)q["questionAnswer"])) chosen.Add(((string)q["questionAnswer"]).Trim());
                if ((string)q["type"] == "InformationOnly") continue;
                if (chosen.Count == 0 && (bool?)q["isRequired"] == true) return p.Error(400, "evisitIncomplete");
                if (chosen.Count > 0) lines.Add(((string)ev["answerFormat"]).Replace("{question}", (string)q["questionLabel"]).Replace("{answer}", string.Join(", ", chosen)));
            }
            var cat = ev["categories"].AsArray().FirstOrDefault(x => x["id"].ToString() == answers[0]["categoryId"]?.ToString());
            var now = DateTime.Now.ToString("s");
            Records(p.SessionPatient(c), "evisits").Add(new JsonObject
            {
                ["provider"] = (string)answers[0]["providerName"], ["evisitId"] = p.NextId("evisit"), ["sentDate"] = now, ["status"] = (string)ev["statusSubmitted"],
                ["followup"] = false, ["completed"] = false, ["category"] = (string)cat?["question"],
                ["evisitText"] = new JsonArray(new JsonObject { ["date"] = now, ["comment"] = string.Join(" <br /><br />", lines), ["providercomment"] = false }),
                ["answers"] = answers.DeepClone()
            });
            return Json(new JsonObject { ["success"] = true, ["message"] = (string)ev["submitted"] });
        });

        // Marks a visit read (empty response) or adds the patient's follow-up to its thread.
        priv.MapPost("api/portal/updateevisitstatus", async (HttpContext c) =>
        {
            var b = await Body(c);
            var patient = p.SessionPatient(c);
            var e = Records(patient, "evisits").FirstOrDefault(x => x["evisitId"].ToString() == Str(b, "id"));
            if (e == null) return p.Error(404, "evisitNotFound");
            var reply = Str(b, "followupResponse", "followUpResponse");
            if (string.IsNullOrWhiteSpace(reply))
            {
                if ((string)e["status"] == (string)ev["statusUnread"]) e["status"] = (string)ev["statusRead"];
            }
            else
            {
                e["evisitText"].AsArray().Add(new JsonObject { ["date"] = DateTime.Now.ToString("s"), ["comment"] = reply.Trim(), ["providercomment"] = false });
                e["followup"] = false;
                e["status"] = (string)ev["statusFollowupSent"];
            }
            return Json(new JsonObject { ["mrn"] = (string)patient["mrn"], ["status"] = (string)e["status"], ["provider"] = (string)e["provider"], ["evisitText"] = e["evisitText"].DeepClone() });
        });

        // Visit history and the sections of a visit's summary (no id: the latest visit).
        priv.MapGet("api/v{v}/emr/encounters", (HttpContext c) =>
            Json(new JsonArray(Records(p.SessionPatient(c), "encounters").OrderByDescending(e => Date(e["dttm"])).Select(e =>
            {
                var o = e.DeepClone().AsObject();
                o.Remove("visit");
                return (JsonNode)o;
            }).ToArray())));

        priv.MapGet("api/v{v}/visit/{section}/details/{id?}", (HttpContext c, string section, string id) =>
        {
            var patient = p.SessionPatient(c);
            var all = Records(patient, "encounters");
            var e = string.IsNullOrEmpty(id) ? all.OrderByDescending(x => Date(x["dttm"])).FirstOrDefault() : all.FirstOrDefault(x => x["id"].ToString() == id);
            if (e == null) return p.Error(404, "noRecords");
            if (section == "encounters")
                return Json(new JsonObject
                {
                    ["encounterId"] = (int)e["id"], ["encounterDate"] = (string)e["dttm"], ["patientId"] = (int)e["patientId"],
                    ["patientName"] = $"{patient["firstName"]} {patient["lastName"]}", ["provider"] = (string)e["provider"],
                    ["reason"] = (string)e["reason"], ["department"] = (string)e["department"]
                });
            var part = e["visit"]?[section];
            return part == null ? p.Error(404, "noRecords") : Json(part.DeepClone());
        });

        // Billing is read from the data file; nothing is paid.
        priv.MapGet("api/v{v}/payments", (HttpContext c) => p.PatientList(c, "payments"));
    }
}
