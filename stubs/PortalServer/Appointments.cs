// Stands in for the portal's scheduling endpoints: clinic appointment search, booking and
// cancelling from the schedules in the data file, and urgent / convenient care check-in.
using System.Globalization;
using System.Text.Json.Nodes;
using static PortalServer.Portal;

namespace PortalServer;

/// <summary>
/// Scheduling routes over shared JSON data: schedules and waiting rooms come from p.Data and
/// p.List, and each booking is a record appended to the session patient's "appointments". Free
/// times are derived by scanning all patients' Pending records, so Book, Cancel and the search
/// routes agree without a separate slot table.
/// </summary>
public static class Appointments
{
    // AppointmentStatus as the app numbers it.
    static readonly string[] StatusNames = { "Pending", "Canceled", "Completed", "None" };

    /// <summary>
    /// Registers the routes on the priv group. The search settings are read once here and captured
    /// by the handlers, and each handler finds the patient through p.SessionPatient on every
    /// request.
    /// </summary>
    public static void Map(RouteGroupBuilder priv, Portal p)
    {
        var search = p.Data["appointmentSearch"];

        // Builds the empty search form, whose window starts tomorrow: with searchDays 14 and
        // daysAheadToSchedule 60, searchStartDate is tomorrow, searchEndDate is today plus 15 days
        // and maxSearchDate is today plus 60.
        priv.MapGet("api/portal/searchappt", (HttpContext c) =>
        {
            var patient = p.SessionPatient(c);
            var first = DateTime.Today.AddDays(1);
            int daysAhead = (int)search["daysAheadToSchedule"];
            var o = new JsonObject
            {
                ["mrn"] = (string)patient["mrn"], ["appointmentReason"] = "", ["appointmentInstructions"] = "", ["comment"] = "",
                ["searchStartDate"] = Iso(first), ["searchEndDate"] = Iso(first.AddDays((int)search["searchDays"])),
                ["minSearchDate"] = Iso(first), ["maxSearchDate"] = Iso(DateTime.Today.AddDays(daysAhead)), ["daysAheadToSchedule"] = daysAhead,
                ["timeSlotPreference"] = "", ["firstAvailable"] = false, ["providerId"] = "", ["locationId"] = "",
                ["includeOnDemandProviders"] = false, ["departmentName"] = ""
            };
            // The lists are deep-cloned because a JsonNode can belong to only one parent, so
            // attaching the nodes of p.Data directly would throw; Pair clones for the same reason.
            foreach (var k in new[] { "lookupData", "appointmentResourceList", "appointmentTypeList" }) o[k] = search[k].DeepClone();
            o["timePreferenceSlotList"] = new JsonArray(search["timePreferences"].AsArray().Select(t => (JsonNode)Pair(t["Key"], t["Value"])).ToArray());
            // The first location has key 0 and the allLocations label, and the POST search treats
            // locationId "0" as no location filter.
            o["schedulingLocationList"] = new JsonArray(new[] { Pair(0, search["allLocations"]) }
                .Concat(p.List("apptLocations").Select(l => Pair(l["id"], l["name"]))).ToArray());
            o["providerList"] = new JsonArray(p.List("apptProviders").Select(x => (JsonNode)Pair(x["id"], x["name"])).ToArray());
            o["teamProviderList"] = Records(patient, "careTeam").DeepClone();
            return Json(o);
        });

        // Lists the providers with at least one schedule at this location, with ids compared as
        // strings; an unknown id gives an empty array.
        priv.MapGet("api/portal/locationproviders/{id}", (string id) =>
        {
            var ids = p.List("schedules").Where(s => s["locationId"].ToString() == id).Select(s => (int)s["providerId"]).ToHashSet();
            return Json(new JsonArray(p.List("apptProviders").Where(x => ids.Contains((int)x["id"])).Select(x => (JsonNode)Pair(x["id"], x["name"])).ToArray()));
        });

        // The free slots matching the search, grouped by provider.
        priv.MapPost("api/portal/searchappt", async (HttpContext c) =>
        {
            var b = await Body(c);
            // Reads a date from the body and keeps only its day; a missing or unparseable value
            // gives the fallback.
            DateTime Arg(string name, DateTime fallback) => DateTime.TryParse(Str(b, name), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : fallback;
            var first = DateTime.Today.AddDays(1);
            var last = DateTime.Today.AddDays((int)search["daysAheadToSchedule"]);
            // With firstAvailable "true", the requested dates are ignored; otherwise they are
            // clamped to the window from tomorrow to today plus daysAheadToSchedule. With 60 days
            // ahead, an end date 90 days out becomes today plus 60.
            var from = Str(b, "firstAvailable") == "true" ? first : Max(first, Arg("searchStartDate", first));
            var to = Str(b, "firstAvailable") == "true" ? last : Min(last, Arg("searchEndDate", last));
            string provider = Str(b, "providerId"), location = Str(b, "locationId"), pref = Str(b, "timeSlotPreference");
            // An unknown preference key gives null, which turns off the hour filter below.
            var hours = search["timePreferences"].AsArray().FirstOrDefault(t => (string)t["Key"] == pref);
            // When no type id matches, VisitTypeName and ReasonForVisit are empty strings.
            var type = search["appointmentTypeList"].AsArray().FirstOrDefault(t => t["id"].ToString() == Str(b, "appointmentReason"));
            var groups = new JsonArray();
            // Because to is a whole date and FreeSlots excludes its end, one day is added. An
            // empty or "0" provider or location means any. Hours keep fromHour inclusive and
            // toHour exclusive, so 8 to 12 keeps starts from 8:00 through 11:59.
            foreach (var g in FreeSlots(p, from, to.AddDays(1))
                .Where(s => string.IsNullOrEmpty(provider) || provider == "0" || s.Schedule["providerId"].ToString() == provider)
                .Where(s => string.IsNullOrEmpty(location) || location == "0" || s.Schedule["locationId"].ToString() == location)
                .Where(s => hours == null || (s.Time.Hour >= (int)hours["fromHour"] && s.Time.Hour < (int)hours["toHour"]))
                .GroupBy(s => (int)s.Schedule["providerId"]))
            {
                // Each provider group lists only its earliest maxSlotsPerProvider slots.
                var items = g.OrderBy(s => s.Time).Take((int)search["maxSlotsPerProvider"]).Select(s =>
                {
                    var loc = p.Find("apptLocations", s.Schedule["locationId"]);
                    return (JsonNode)new JsonObject
                    {
                        ["DTTM"] = Iso(s.Time), ["Department"] = (string)s.Schedule["department"]["name"], ["Location"] = (string)loc["name"],
                        ["Address"] = $"{loc["addressLine1"]}, {loc["cityState"]} {loc["zipCode"]}", ["Provider"] = (string)p.Find("apptProviders", g.Key)["name"],
                        ["VisitTypeName"] = (string)type?["reason"] ?? "", ["ReasonForVisit"] = (string)type?["reason"] ?? "", ["AdditionalComment"] = Str(b, "comment") ?? ""
                    };
                }).ToArray();
                groups.Add(new JsonObject { ["Key"] = (string)p.Find("apptProviders", g.Key)["name"], ["Count"] = items.Length, ["Items"] = new JsonArray(items) });
            }
            return groups.Count == 0 ? p.Error(404, "noAppointmentSlots") : Json(groups);
        });

        // Books a slot: it leaves the free slots and joins the patient's upcoming appointments.
        priv.MapPost("api/portal/scheduleappt", async (HttpContext c) =>
        {
            var b = await Body(c);
            // An unparseable DTTM leaves time at DateTime.MinValue, whose day has no future slot,
            // so the request ends in the 404 below.
            DateTime.TryParse(Str(b, "DTTM"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var time);
            // Recomputing the free slots for that day rejects a time that is already booked or
            // past. The time must match exactly, and provider and location are matched by name
            // through Same.
            var slot = FreeSlots(p, time.Date, time.Date.AddDays(1)).FirstOrDefault(s => s.Time == time
                && Same((string)p.Find("apptProviders", s.Schedule["providerId"])["name"], Str(b, "Provider"))
                && Same((string)p.Find("apptLocations", s.Schedule["locationId"])["name"], Str(b, "Location")));
            // FirstOrDefault on a value tuple yields one with a null Schedule when nothing
            // matched, so that is the not-found test.
            if (slot.Schedule == null) return p.Error(404, "slotNotAvailable");
            var visit = Str(b, "VisitTypeName");
            // Provider, department and location are cloned so the stored record owns copies rather
            // than nodes of p.Data; an empty VisitTypeName uses defaultVisitType.
            return Book(p, c, "clinic", time, (int)slot.Schedule["minutes"], string.IsNullOrEmpty(visit) ? (string)search["defaultVisitType"] : visit,
                Str(b, "AdditionalComment"), p.Find("apptProviders", slot.Schedule["providerId"]).DeepClone(),
                slot.Schedule["department"].DeepClone(), p.Find("apptLocations", slot.Schedule["locationId"]).DeepClone());
        });

        priv.MapGet("api/v{v}/appointments/{status}", (HttpContext c, string status) =>
        {
            // A number in range picks a StatusNames entry, so "1" means Canceled; any other text
            // is used as a name.
            var name = int.TryParse(status, out var n) && n >= 0 && n < StatusNames.Length ? StatusNames[n] : status;
            // The name is matched to StatusNames with Same and falls back to None. If the data has
            // no array under that key, shown is null and every clinic appointment is listed.
            var shown = p.Data["appointmentStatuses"][StatusNames.FirstOrDefault(s => Same(s, name)) ?? "None"]?.AsArray().Select(s => (string)s).ToList();
            return p.PatientList(c, "appointments", a => (string)a["kind"] == "clinic" && (shown == null || shown.Contains((string)a["status"])));
        });

        // Clinic and convenient care bookings are canceled through cancelappt, and urgent care
        // ones only through cancelucappt.
        priv.MapPost("api/portal/cancelappt", Task<IResult> (HttpContext c) => Cancel(p, c, "clinic", "cc"));
        priv.MapPost("api/portal/cancelucappt", Task<IResult> (HttpContext c) => Cancel(p, c, "uc"));

        // Urgent care ("uc") and convenient care ("cc") check-in.
        foreach (var (kind, path, name) in new[] { ("uc", "urgentcares", "UrgentCare"), ("cc", "convenientcares", "ConvenientCare") })
        {
            // The loop variables are fresh on each pass, so each kind's routes capture their own
            // care settings, with paths such as urgentcares, searchucappt and scheduleucappt.
            var care = p.Data[kind + "CheckIn"];
            priv.MapGet($"api/portal/{path}", () => Json(care["waitingRooms"].DeepClone()));

            // canSchedule is true only when the patient has no Pending booking of this kind.
            // Otherwise the alreadyCheckedIn text gets the booked location and a time shown like
            // 2:30 PM, followed by month and day.
            priv.MapGet($"api/portal/search{kind}appt", (HttpContext c, int providerId) =>
            {
                var room = Room(care, providerId);
                if (room == null) return p.Error(404, "noWaitingRoom");
                var booked = Records(p.SessionPatient(c), "appointments").FirstOrDefault(a => (string)a["kind"] == kind && (string)a["status"] == "Pending");
                return Json(new JsonObject
                {
                    ["providerID"] = providerId, ["location"] = (string)room["name"], ["additionalInformation"] = "", ["reason"] = "",
                    ["selectCheckinReason"] = care["selectCheckinReason"].DeepClone(), [$"canSchedule{name}"] = booked == null,
                    [$"alreadyScheduled{name}Time"] = booked == null ? "" : p.Text("alreadyCheckedIn")
                        .Replace("{location}", (string)booked["Location"]["name"]).Replace("{time}", Date(booked["dttm"]).ToString("h:mm tt, MMM d", CultureInfo.InvariantCulture)),
                    ["reasons"] = care["reasons"].DeepClone()
                });
            });

            priv.MapPost($"api/portal/search{kind}appt", async (HttpContext c) =>
            {
                var b = await Body(c);
                // A missing or non-numeric providerID becomes 0, which matches only a room whose
                // providerID is 0.
                int providerId = int.TryParse(Str(b, "providerID"), out var i) ? i : 0;
                var room = Room(care, providerId);
                if (room == null) return p.Error(404, "noWaitingRoom");
                var times = CheckInTimes(p, kind, care, room).Select(t => (JsonNode)new JsonObject
                {
                    ["ID"] = Iso(t), ["providerID"] = providerId, ["appointmentDTTM"] = Iso(t), ["appointmentTimeInTicks"] = t.Ticks,
                    ["locationName"] = (string)room["name"], ["fullLocationName"] = $"{room["name"]}, {room["address"]}",
                    ["reason"] = Str(b, "reason"), ["additionalInformation"] = Str(b, "additionalInformation"), ["visitType"] = (string)care["visitType"]
                }).ToArray();
                // No free time gets a bare 404, as the portal answers when it finds nothing.
                return times.Length == 0 ? Results.NotFound() : Json(new JsonObject { ["providerID"] = providerId, ["appointmentTimes"] = new JsonArray(times) });
            });

            priv.MapPost($"api/portal/schedule{kind}appt", async (HttpContext c) =>
            {
                var b = await Body(c);
                // The time must still be one of the times offered right now, so a choice that has
                // passed or been booked since gets 404.
                var room = Room(care, int.TryParse(Str(b, "providerID"), out var i) ? i : 0);
                var time = DateTime.TryParse(Str(b, "appointmentDTTM"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t : DateTime.MinValue;
                if (room == null || !CheckInTimes(p, kind, care, room).Contains(time)) return Results.NotFound();
                // A patient may hold only one Pending check-in of each kind.
                if (Records(p.SessionPatient(c), "appointments").Any(a => (string)a["kind"] == kind && (string)a["status"] == "Pending")) return p.Error(400, "alreadyCheckedInError");
                var reason = care["reasons"].AsArray().FirstOrDefault(r => (string)r["appointmentID"] == Str(b, "reason"));
                // Joins the reason's text and the extra information with " - " and drops blank
                // parts: "Cough" and "since Monday" give "Cough - since Monday", and extra
                // information alone stays as it is.
                var comment = string.Join(" - ", new[] { (string)reason?["appointmentReason"], Str(b, "additionalInformation") }.Where(s => !string.IsNullOrWhiteSpace(s)));
                // All three nodes carry the room's providerID as id, which is what Booked matches
                // on for CheckInTimes, so the booking blocks that time for the room.
                return Book(p, c, kind, time, (int)care["slotMinutes"], (string)care["visitType"], comment,
                    new JsonObject { ["id"] = (int)room["providerID"], ["name"] = (string)room["name"] },
                    new JsonObject { ["id"] = (int)room["providerID"], ["name"] = (string)care["visitType"], ["telephone"] = (string)room["phoneNumber"] },
                    new JsonObject { ["id"] = (int)room["providerID"], ["name"] = (string)room["name"], ["addressLine1"] = (string)room["address"], ["cityState"] = "", ["zipCode"] = "" });
            });

            // The doubled braces leave a literal {v} route parameter, so any API version reaches
            // this route.
            priv.MapGet($"api/v{{v}}/{kind}appointments", (HttpContext c) =>
                p.PatientList(c, "appointments", a => (string)a["kind"] == kind && (string)a["status"] == "Pending"));
        }
    }

    /// <summary>
    /// Clones key and value so the source nodes stay in p.Data; a null key or value stays null.
    /// </summary>
    static JsonObject Pair(JsonNode key, JsonNode value) => new() { ["Key"] = key?.DeepClone(), ["Value"] = value?.DeepClone() };
    /// <summary>
    /// Local time with no offset and no fractional seconds.
    /// </summary>
    static string Iso(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss");
    static DateTime Max(DateTime a, DateTime b) => a > b ? a : b;
    static DateTime Min(DateTime a, DateTime b) => a < b ? a : b;
    /// <summary>
    /// Returns the first waiting room with that providerID, or null when none has it.
    /// </summary>
    static JsonNode Room(JsonNode care, int providerId) => care["waitingRooms"].AsArray().FirstOrDefault(r => (int)r["providerID"] == providerId);

    // Start times of every patient's pending appointments with this provider.
    static HashSet<DateTime> Booked(Portal p, string kind, int providerId) =>
        p.List("patients").SelectMany(x => Records(x.AsObject(), "appointments"))
            .Where(a => (string)a["kind"] == kind && (string)a["status"] == "Pending" && (int)a["provider"]["id"] == providerId)
            .Select(a => Date(a["dttm"])).ToHashSet();

    // The slots of the schedules in [from, to) that are not booked.
    static IEnumerable<(JsonNode Schedule, DateTime Time)> FreeSlots(Portal p, DateTime from, DateTime to)
    {
        // booked is per provider across all locations, so a provider booked at 10:00 loses the
        // 10:00 slot in each of their schedules.
        foreach (var s in p.List("schedules"))
        {
            var booked = Booked(p, "clinic", (int)s["providerId"]);
            // Weekdays are DayOfWeek numbers, where 0 is Sunday, so [1, 3] means Monday and
            // Wednesday.
            var days = s["weekdays"].AsArray().Select(d => (int)d).ToHashSet();
            for (var day = from.Date; day < to; day = day.AddDays(1))
            {
                if (!days.Contains((int)day.DayOfWeek)) continue;
                // Slots run from "from" up to but not including "to", in steps of minutes: 09:00
                // to 12:00 at 30 gives six slots, 09:00 through 11:30. Only times after now are
                // yielded, and the iterator is lazy, so each enumeration rereads the bookings and
                // the clock.
                for (var t = day + TimeSpan.Parse((string)s["from"]); t < day + TimeSpan.Parse((string)s["to"]); t = t.AddMinutes((int)s["minutes"]))
                    if (t > DateTime.Now && !booked.Contains(t)) yield return (s, t);
            }
        }
    }

    // The next free check-in times of a waiting room within its opening hours.
    static List<DateTime> CheckInTimes(Portal p, string kind, JsonNode care, JsonNode room)
    {
        int step = (int)care["slotMinutes"];
        var booked = Booked(p, kind, (int)room["providerID"]);
        var open = TimeSpan.Parse((string)room["opens"]);
        var close = TimeSpan.Parse((string)room["closes"]);
        // Starts at now rounded up to a multiple of step minutes since midnight: with step 15,
        // 10:07 gives 10:15, and 10:15:30 gives 10:30 because the seconds count.
        var t = DateTime.Today.AddMinutes(Math.Ceiling(DateTime.Now.TimeOfDay.TotalMinutes / step) * step);
        var times = new List<DateTime>();
        // A room that is closed, unavailable or without online check-in offers no times, and the
        // POST search turns that into a bare 404.
        if ((bool)room["isClosed"] || !(bool)room["isAvailable"] || !(bool)room["isOnlineCheckinAvailable"]) return times;
        // Stops after timesShown times or at the end of the day after tomorrow. Opening hours
        // include opens and exclude closes, unless the room is open 24 hours.
        for (; times.Count < (int)care["timesShown"] && t < DateTime.Today.AddDays(3); t = t.AddMinutes(step))
            if ((bool)room["isOpen24Hours"] || (t.TimeOfDay >= open && t.TimeOfDay < close))
                if (!booked.Contains(t)) times.Add(t);
        return times;
    }

    static IResult Book(Portal p, HttpContext c, string kind, DateTime time, int minutes, string visitType, string comment, JsonNode provider, JsonNode department, JsonNode location)
    {
        var patient = p.SessionPatient(c);
        // One id serves as the numeric id, the appointmentId string and the appointmentNumber, so
        // id 7 gives "7" and "A7".
        int id = p.NextId("appointment");
        // The record is Pending and carries its kind, which is what Booked, the list routes and
        // Cancel filter on.
        Records(patient, "appointments").Add(new JsonObject
        {
            ["id"] = id, ["appointmentId"] = id.ToString(), ["appointmentNumber"] = "A" + id, ["dttm"] = Iso(time), ["status"] = "Pending",
            ["mrn"] = (string)patient["mrn"], ["comment"] = comment ?? "", ["comment2"] = "", ["duration"] = minutes.ToString(), ["visitType"] = visitType,
            ["scheduledBy"] = p.Text("scheduledBy"), ["referringProvider"] = "", ["provider"] = provider, ["Department"] = department, ["Location"] = location, ["kind"] = kind
        });
        // The end is the start plus minutes, so 09:00 with 30 gives 09:30; the timestamps read the
        // stored time as local time to get Unix milliseconds.
        return Json(new JsonObject
        {
            ["appointmentId"] = id.ToString(), ["StartDate"] = Iso(time), ["EndDate"] = Iso(time.AddMinutes(minutes)),
            ["StartTimeStamp"] = new DateTimeOffset(time).ToUnixTimeMilliseconds(), ["EndTimeStamp"] = new DateTimeOffset(time.AddMinutes(minutes)).ToUnixTimeMilliseconds(),
            ["Title"] = p.Text("appointmentTitle").Replace("{visitType}", visitType).Replace("{provider}", (string)provider["name"]),
            ["Reason"] = comment ?? "", ["provider"] = (string)provider["name"], ["department"] = (string)department["name"], ["Location"] = (string)location["name"]
        });
    }

    // Cancels the patient's pending appointment of one of these kinds: it moves to canceled and its slot is free again.
    static async Task<IResult> Cancel(Portal p, HttpContext c, params string[] kinds)
    {
        var b = await Body(c);
        // The id comes from the query's id, then the query's appointmentId, then the body: a bare
        // JSON value is used as text, otherwise Str reads it under id or appointmentId.
        var id = (string)c.Request.Query["id"] ?? (string)c.Request.Query["appointmentId"]
            ?? (b is JsonValue ? b.ToString() : Str(b, "id", "appointmentId"));
        // Surrounding double quotes are trimmed, so a quoted or bare 12 matches record 12. Only
        // records of the given kinds are searched.
        var appt = Records(p.SessionPatient(c), "appointments").FirstOrDefault(a => a["id"].ToString() == id?.Trim('"') && kinds.Contains((string)a["kind"]));
        if (appt == null || (string)appt["status"] != "Pending") return p.Error(404, "appointmentNotFound");
        // The record is kept with the first configured Canceled status rather than removed, so
        // status lists that include that name still show it.
        appt["status"] = (string)p.Data["appointmentStatuses"]["Canceled"][0];
        return Json(true);
    }
}
