using System;
using System.Linq;
using System.Text.RegularExpressions;
using Phone;
using Xunit;

// Clinic appointments and scheduling, urgent care and convenient care check-in (mokafor).
public class AppointmentsTests : IClassFixture<Portal>
{
    readonly Portal portal;

    public AppointmentsTests(Portal portal)
    {
        this.portal = portal;
    }

    /// <summary>
    /// Starts a new phone with its own storage, signs in the seeded patient, then sends the taps in
    /// the order given, so SignedIn("Home Waiting Room", "Urgent Care") ends on the urgent care
    /// location list.
    /// </summary>
    PhoneDriver SignedIn(params string[] taps)
    {
        // The distances the tests assert, such as 6.5 mi to Seattle Northgate, depend on this
        // fixed position.
        var phone = portal.Phone("--location", "47.61,-122.33");
        // The dashboard screen SignIn returns is not used; the taps below start from it.
        Portal.SignIn(phone, "mokafor", "Puget!Sound1");
        foreach (var tap in taps)
            phone.Send("tap " + tap);
        return phone;
    }

    // The number of the icon written under the row that shows this text.
    static string IconUnder(string screen, string rowText)
    {
        var lines = screen.Split('\n').ToList();
        // Only the first line holding both "row:" and the text counts, so a rowText shared by two
        // rows picks the upper one.
        var row = lines.FindIndex(l => l.Contains("row:") && l.Contains(rowText));
        // The icon must be on the very next line: a row followed by a line "[7] icon" gives "7";
        // with no icon there, Groups[1].Value is an empty string.
        return Regex.Match(lines[row + 1], @"\[(\d+)\] icon").Groups[1].Value;
    }

    [Fact]
    public void ClinicTabsListAppointmentsAndRowsOpenMapsAndCalendar()
    {
        using (var phone = SignedIn("Clinic Appointments"))
        {
            var upcoming = phone.Screen;
            // Asterisks around a tab mark it as the selected one, so the screen opens on Upcoming.
            Assert.Contains("*[1] Upcoming*", upcoming);
            // A row's fields are joined by " | ": status, provider, reason, department, address.
            Assert.Contains("- PENDING - | PROVIDER: Annika R. Lindqvist, MD | REASON: Sinusitis follow-up | DEPARTMENT: Family Medicine | 3510 Fremont Ave N, Seattle, WA 98103", upcoming);
            Assert.DoesNotContain("COMPLETED", upcoming);

            var past = phone.Send("tab Past");
            Assert.Contains("- COMPLETED - | PROVIDER: Rafael J. Montoya, MD | REASON: Yearly physical", past);
            Assert.Contains("- ARRIVED -", past);
            Assert.Contains("- CANCELLED - | PROVIDER: Grant Ellery, PA-C | REASON: Asthma check", phone.Send("tab Canceled"));

            phone.Send("tab Upcoming");
            Assert.Contains("Sinusitis follow-up", phone.Send("refresh"));
            // Tapping a row hands its address to the phone's map app, with the commas encoded as
            // %2C.
            Assert.Contains("[device] opened geo:0,0?q=3510 Fremont Ave N%2C Seattle%2C WA 98103", phone.Send("tap Sinusitis"));

            // "menu <row text> <action>" picks a context action of the matching row; this one asks
            // before adding.
            Assert.Contains("Add to Calendar", phone.Send("menu Sinusitis ADD to Calendar"));
            var added = phone.Send("answer OK");
            // The event number comes from the phone, so only its digits are matched.
            Assert.Matches(@"\[device\] calendar event \d+ added: ", added);
            Assert.Contains("60 minutes before event", added);
        }
    }

    [Fact]
    public void CancelAsksAndMovesTheAppointmentToCanceled()
    {
        using (var phone = SignedIn("Clinic Appointments"))
        {
            // the context action asks; NO keeps it
            Assert.Contains("You are about to cancel this appointment. Are you sure?", phone.Send("menu Echocardiogram CANCEL"));
            Assert.Contains("Echocardiogram review", phone.Send("answer NO"));

            // the red icon asks too; YES cancels it
            Assert.Contains("Cancel Appointment", phone.Send("tap " + IconUnder(phone.Screen, "Echocardiogram")));
            Assert.DoesNotContain("Echocardiogram", phone.Send("answer YES"));
            Assert.Contains("- CANCELLED - | PROVIDER: Marcus D. Whitlock, MD | REASON: Echocardiogram review", phone.Send("tab Canceled"));
        }
    }

    [Fact]
    public void SearchFormFillsLoadsProvidersAndFlagsMissingFields()
    {
        using (var phone = SignedIn("Clinic Appointments", "fab"))
        {
            var form = phone.Screen;
            Assert.Contains("=== Schedule Appointment ===", form);
            Assert.Contains("You can schedule an appointment up to 30 days ahead.", form);
            Assert.Contains("picker Select a reason", form);
            Assert.Contains("picker Any Time", form);

            // Searching an empty form flags all four required fields at once.
            var flagged = phone.Send("tap Search");
            foreach (var text in new[] { "appointment reason is required", "comment is required", "location selection is required", "provider selection is required" })
                Assert.Contains(text, flagged);

            // a location loads its own providers; "All Locations" offers every provider
            Assert.Contains("row: Bellevue Crossroads Clinic", phone.Send("tap Select one"));
            // Choosing a location clears both the location and the provider flag, as the provider
            // picker gets filled.
            var bellevue = phone.Send("tap Bellevue Crossroads Clinic");
            Assert.Contains("picker Rafael J. Montoya, MD", bellevue);
            Assert.DoesNotContain("location selection is required", bellevue);
            Assert.DoesNotContain("provider selection is required", bellevue);
            // The location field now shows the clinic's name, so tapping that name opens the list
            // again.
            phone.Send("tap Bellevue Crossroads Clinic");
            Assert.Contains("picker Annika R. Lindqvist, MD", phone.Send("tap All Locations"));

            // Scheduling by provider hides the location field and keeps a provider chosen.
            var byProvider = phone.Send("toggle SCHEDULE BY PROVIDER ONLY");
            Assert.DoesNotContain("LOCATION", byProvider);
            Assert.Contains("picker Annika R. Lindqvist, MD", byProvider);

            // a range that ends before it starts is refused; a Sunday has no open times
            var sunday = DateTime.Today.AddDays(1);
            // Finds the first Sunday after today, never today itself: on a Saturday it is the next
            // day, on a Sunday a week later.
            while (sunday.DayOfWeek != DayOfWeek.Sunday)
                sunday = sunday.AddDays(1);
            phone.Send("date START " + sunday.ToString("yyyy-MM-dd"));
            // An end date one day before the start brings an alert, dismissed by the next command.
            Assert.Contains("Start date cannot be greater than end date.", phone.Send("date END " + sunday.AddDays(-1).ToString("yyyy-MM-dd")));
            phone.Send("answer OK");
            // Start and end on the same Sunday leave a one-day range with no open times.
            phone.Send("date END " + sunday.ToString("yyyy-MM-dd"));
            // Picking a reason brings up a note, which the next command dismisses.
            phone.Send("pick APPOINTMENT New Problem");
            phone.Send("answer OK");
            phone.Send("type COMMENT rash on arm");
            Assert.Contains("No open appointment times match your search.", phone.Send("tap Search"));
        }
    }

    [Fact]
    public void ScheduleBooksAFreeSlotThatShowsOnUpcoming()
    {
        using (var phone = SignedIn("Clinic Appointments", "fab"))
        {
            phone.Send("toggle SCHEDULE BY PROVIDER ONLY");
            // A pick needs only part of an item's text, here the provider's first name.
            phone.Send("pick PROVIDER Grant");
            Assert.Contains("Bring any home blood pressure", phone.Send("pick APPOINTMENT Follow-up"));
            phone.Send("answer OK");
            phone.Send("type COMMENT sore knee");
            var slots = phone.Send("tap Search");
            Assert.Contains("-- Grant Ellery, PA-C --", slots);
            // Keeps the first slot's month, day, year and time as shown, for the checks on
            // Upcoming and in the second search.
            var first = Regex.Match(slots, @"\[1\] row: (\w{3} \d+, \d{4} \d+:\d\d [AP]M)").Groups[1].Value;

            Assert.Contains("Confirm Appointment", phone.Send("tap 1"));
            Assert.Contains("Appointment scheduled", phone.Send("answer OK"));
            // Answering "Add to Calendar" adds the event and returns to the appointments list.
            var upcoming = phone.Send("answer Add to Calendar");
            Assert.Contains("added: Follow-up Visit with Grant Ellery, PA-C", upcoming);
            Assert.Contains("*[1] Upcoming*", upcoming);
            // The typed comment, not the picked reason, appears as REASON.
            Assert.Contains(first + " | - PENDING - | PROVIDER: Grant Ellery, PA-C | REASON: sore knee", upcoming);

            // the booked slot is no longer offered
            phone.Send("tap fab");
            // The form starts over, so the same choices are made again before searching.
            phone.Send("toggle SCHEDULE BY PROVIDER ONLY");
            phone.Send("pick PROVIDER Grant");
            phone.Send("pick APPOINTMENT Follow-up");
            phone.Send("answer OK");
            phone.Send("type COMMENT sore knee");
            // The server kept the booking, so the same search no longer offers that slot.
            Assert.DoesNotContain(first, phone.Send("tap Search"));
        }
    }

    [Fact]
    public void UrgentCareCheckInBooksShowsRefusesASecondAndCancels()
    {
        using (var phone = SignedIn("Home Waiting Room", "Urgent Care"))
        {
            var rooms = phone.Screen.Split('\n').Where(l => l.Contains("row:")).ToList();
            // open ones first, nearest first; the closed one last
            var order = new[] { "NowClinic", "25 min | Seattle Northgate Urgent Care | 6.5 mi", "Bellevue", "Tacoma", "Redmond Ridge" };
            // Five location rows and no more, each matched by position against part of its
            // expected text.
            Assert.Equal(order.Length, rooms.Count);
            for (int i = 0; i < order.Length; i++)
                Assert.Contains(order[i], rooms[i]);

            // The NowClinic row opens a services page instead of a booking form.
            Assert.Contains("NowClinic Services", phone.Send("tap NowClinic"));
            phone.Send("back");

            Assert.Contains("Reserve Appointment", phone.Send("tap Seattle Northgate"));
            Assert.Contains("reason is required", phone.Send("tap Next"));
            phone.Send("pick REASON Urinary");
            phone.Send("type ADDITIONAL burning");
            var times = phone.Send("tap Next");
            var first = Regex.Match(times, @"\[1\] row: (.*)").Groups[1].Value;
            Assert.Matches(@"\w{3} \d+, \d{4} \d+:\d\d [AP]M", first);

            Assert.Contains("TIME: " + first, phone.Send("tap 1"));
            Assert.Contains("Appointment confirmed", phone.Send("answer OK"));
            // The second OK leaves the booking flow on the appointments tab, now selected.
            var tab = phone.Send("answer OK");
            Assert.Contains("*[2] Urgent Care Appointments*", tab);
            Assert.Contains(first + " | - PENDING - | Seattle Northgate Urgent Care", tab);

            phone.Send("tab Select Location");
            // While that check-in is pending, the same location refuses another.
            Assert.Contains("You are already checked in at Seattle Northgate Urgent Care", phone.Send("tap Seattle Northgate"));
            phone.Send("answer OK");

            phone.Send("tab Urgent Care Appointments");
            Assert.Contains("Cancel Appointment", phone.Send("tap " + IconUnder(phone.Screen, "Seattle Northgate")));
            // the last check-in cancelled: back to the location tab
            Assert.Contains("*[1] Select Location*", phone.Send("answer YES"));
            Assert.Contains("You have no scheduled urgent care appointments at this time.", phone.Send("tab Urgent Care Appointments"));
        }
    }

    [Fact]
    public void ConvenientCareCheckInBooksShowsAndCancels()
    {
        using (var phone = SignedIn("Home Waiting Room", "Convenient Care"))
        {
            Assert.Contains("15 min | Ballard Convenient Care | 4.7 mi", phone.Screen);
            phone.Send("tap Ballard");
            phone.Send("pick REASON Ear");
            phone.Send("type ADDITIONAL left ear");
            var first = Regex.Match(phone.Send("tap Next"), @"\[1\] row: (.*)").Groups[1].Value;
            phone.Send("tap 1");
            Assert.Contains("Appointment confirmed", phone.Send("answer OK"));
            var tab = phone.Send("answer OK");
            Assert.Contains(first + " | - PENDING - | Ballard Convenient Care", tab);

            // The tab screen just returned is still the one shown, so its icon numbers hold.
            Assert.Contains("Are you sure?", phone.Send("tap " + IconUnder(tab, "Ballard")));
            Assert.Contains("*[1] Select Location*", phone.Send("answer YES"));
            Assert.Contains("You have no scheduled convenient care appointments at this time.", phone.Send("tab Convenient Care Appointments"));
        }
    }

    // The not-found alerts name their own kind of care: a location without online check-in has
    // no times, and a time booked meanwhile from another phone is refused.
    [Theory]
    [InlineData("Urgent Care", "Seattle Northgate", "Urinary", "urgent care")]
    [InlineData("Convenient Care", "Crossroads", "Ear", "convenient care")]
    public void NotFoundAlertsNameTheirCare(string care, string room, string reason, string name)
    {
        // Two phones for the same patient, each with its own storage, on the one shared server.
        using (var a = SignedIn("Home Waiting Room", care))
        using (var b = SignedIn("Home Waiting Room", care))
        {
            // Only the convenient care case also tries Shoreline, which offers no online times, so
            // its Next gives the not-found alert at once.
            if (care == "Convenient Care")
            {
                a.Send("tap Shoreline");
                a.Send("pick REASON " + reason);
                a.Send("type ADDITIONAL walk-in only");
                Assert.Contains("No convenient care appointment found at this time.", a.Send("tap Next"));
                a.Send("answer OK");
                a.Send("back");
            }

            var first = "";
            foreach (var phone in new[] { b, a }) // a searched last: b also lists its first time
            {
                phone.Send("tap " + room);
                phone.Send("pick REASON " + reason);
                phone.Send("type ADDITIONAL taken meanwhile");
                // Both phones list the same free times, so first holds the row 1 text that each of
                // them saw.
                first = Regex.Match(phone.Send("tap Next"), @"\[1\] row: (.*)").Groups[1].Value;
            }
            b.Send("tap " + first);
            b.Send("answer OK");
            var booked = b.Send("answer OK");
            Assert.Contains(first + " | - PENDING - ", booked);

            // a still lists the time b took; confirming it gives the not-found alert naming the
            // kind of care.
            a.Send("tap " + first);
            Assert.Contains($"No {name} appointment found at this time.", a.Send("answer OK"));

            // Cancels b's booking so no check-in is left on the shared server; otherwise the
            // urgent care test would be told the patient is already checked in at Seattle
            // Northgate.
            b.Send("tap " + IconUnder(booked, room));
            b.Send("answer YES");
        }
    }
}
