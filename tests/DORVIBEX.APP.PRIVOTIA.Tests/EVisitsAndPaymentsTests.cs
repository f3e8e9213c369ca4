/*
 * Drives a phone app through its text commands against a portal server shared by the whole class,
 * and checks the e-visit list and threads, the new e-visit flow, the visit summary with its
 * history and contact tabs, and the payments screens. xUnit creates one Portal for the class and
 * passes it to each test's constructor. Each test starts its own phone through SignedIn, reads
 * every screen as the string Send returns, and disposes the phone at the end of its using block.
 * The server is shared, so a reply or visit sent by one test may still be there for later tests in
 * the class.
 */
using Xunit;

// E-visits, the visit summary with its history and contacts, and payments, as mokafor.
public class EVisitsAndPaymentsTests : IClassFixture<Portal>
{
    /// <summary>
    /// The shared server; tests use it only to start phones.
    /// </summary>
    readonly Portal portal;

    public EVisitsAndPaymentsTests(Portal portal)
    {
        this.portal = portal;
    }

    /// <summary>
    /// Starts a phone at a fixed location and signs in the test account. The whole screen is passed
    /// as the assertion message, so a failed sign-in shows what the phone displayed. The caller
    /// owns the returned phone and must dispose it.
    /// </summary>
    Phone.PhoneDriver SignedIn()
    {
        var phone = portal.Phone("--location", "47.61,-122.33");
        var s = Portal.SignIn(phone, "mokafor", "Puget!Sound1");
        Assert.True(s.Contains("=== My Health ==="), s);
        return phone;
    }

    /// <summary>
    /// Asserts that each text appears and that its first occurrence comes before the first
    /// occurrence of the next text. For A, B, C it checks A before B, then B before C. A missing
    /// later text gives -1 and fails the comparison. With fewer than two texts nothing is checked.
    /// </summary>
    static void InOrder(string screen, params string[] texts)
    {
        // Starting at 1 lets each pass compare a text with the one before it. Only first
        // occurrences are compared, so a text that also appears earlier on the screen is matched
        // at that earlier spot.
        for (int i = 1; i < texts.Length; i++)
            Assert.True(screen.IndexOf(texts[i - 1]) >= 0 && screen.IndexOf(texts[i - 1]) < screen.IndexOf(texts[i]), $"{texts[i - 1]} before {texts[i]}:\n{screen}");
    }

    // The list; a replied visit's thread shows both sides and is marked read; Follow Up adds the reply and refreshes the list.
    [Fact]
    public void EVisitListThreadReadAndFollowUp()
    {
        using (var phone = SignedIn())
        {
            // Whole list rows are matched, status and following text included, so a change in how
            // a row is built fails here.
            var list = phone.Send("tap E-Visits");
            Assert.Contains("Medication question | STATUS: New Reply | Ankle swelling", list);
            Assert.Contains("Cold, cough or flu symptoms | STATUS: New Reply", list);
            Assert.DoesNotContain("You have no e-visits", list);

            // This visit already has a provider reply. The thread shows both sides, and it offers
            // no Follow Up button.
            var thread = phone.Send("tap common cold");
            Assert.Contains("row: You | When did your symptoms start?", thread);
            Assert.Contains("row: Annika R. Lindqvist, MD | This sounds like a common cold.", thread);
            Assert.DoesNotContain("Follow Up", thread);
            phone.Send("back");
            // The list is refreshed before the check, so the Read status comes from a new load and
            // not only from the screen left behind.
            Assert.Contains("Cold, cough or flu symptoms | STATUS: Read", phone.Send("refresh"));

            phone.Send("tap Ankle swelling");
            // The reply typed here is only posted when Follow Up is tapped.
            phone.Send("type 3 My readings were 130/85");
            Assert.Contains("row: You | My readings were 130/85", phone.Send("tap Follow Up"));
            // After the follow-up, the list row takes the new status and shows the reply as its
            // text.
            Assert.Contains("Medication question | STATUS: Awaiting Provider | My readings were 130/85", phone.Send("back"));
        }
    }

    // New e-visit: disclaimer, grouped categories, provider choice, every kind of question; SUBMIT
    // flags required ones, then sends every answer (free text too) and the visit is listed.
    [Fact]
    public void NewEVisitSendsEveryAnswer()
    {
        using (var phone = SignedIn())
        {
            phone.Send("tap E-Visits");
            // New opens the emergency disclaimer first, and categories appear only after Accept.
            Assert.Contains("E-Visits are not for emergencies.", phone.Send("tap New"));
            // Categories sit under group headings, so the cold category must fall between the
            // Respiratory and Skin headings.
            InOrder(phone.Send("tap Accept"), "-- Medications --", "-- Respiratory --", "Cold, cough or flu symptoms", "-- Skin --");
            // Choosing this category asks which provider to send to, and the form opens only after
            // an answer.
            Assert.Contains("answer: [Annika R. Lindqvist, MD]  [Grant Ellery, PA-C]", phone.Send("tap Cold, cough or flu symptoms"));

            var form = phone.Send("answer Grant Ellery, PA-C");
            Assert.Contains("row: About this e-visit | Answer the questions below", form);
            // A picker closed without a choice does not take the next picker's answer.
            phone.Send("tap fever");
            phone.Send("back");
            phone.Send("tap taken any medicine");
            phone.Send("tap Yes");
            // SUBMIT with required questions unanswered stays on the form and marks each one. The
            // fever question is still marked, which shows that the earlier Yes went only to the
            // medicine question.
            form = phone.Send("tap SUBMIT");
            Assert.Contains("Do you have a fever of 100.4 F or higher? | *required", form);
            Assert.Contains("When did your symptoms start? | *required", form);
            Assert.Contains("Which of these symptoms do you have? | *required", form);
            // The follow-up text under the medicine question is not flagged, even though Yes was
            // chosen and the text is still blank.
            Assert.DoesNotContain("If yes, which? | *required", form);

            phone.Send("tap fever");
            phone.Send("tap No");
            phone.Send("tap Which of these symptoms");
            phone.Send("toggle Cough");
            phone.Send("toggle Headache");
            // On the form, each chosen option is followed by a comma. The sent answer, checked in
            // the thread below, has no trailing comma.
            Assert.Contains("Which of these symptoms do you have? | Cough, Headache,", phone.Send("back"));
            phone.Send("tap taken any medicine");
            phone.Send("tap Yes");
            // The text after Yes is joined to it in the sent answer as "Yes, ibuprofen 200mg".
            phone.Send("type 7 ibuprofen 200mg");
            phone.Send("tap any of these conditions");
            phone.Send("toggle Diabetes");
            phone.Send("back");
            // Free text for the conditions question is sent after the chosen option, joined by a
            // comma.
            phone.Send("type 9 seasonal allergies");
            phone.Send("type 3 two days ago");
            Assert.Contains("Your e-visit was sent.", phone.Send("tap SUBMIT"));

            // After the confirmation, the list shows the new visit as Submitted with the last
            // typed answer as its text. The next tap uses that text to open the visit.
            Assert.Contains("Cold, cough or flu symptoms | STATUS: Submitted | When did your symptoms start? two days ago", phone.Send("answer OK"));
            var thread = phone.Send("tap two days ago");
            // In the thread, each question is followed by its answer, indented on the next line.
            Assert.Contains("Which of these symptoms do you have?\n      Cough, Headache", thread);
            Assert.Contains("Yes, ibuprofen 200mg", thread);
            Assert.Contains("Diabetes, seasonal allergies", thread);
        }
    }

    // Cancel leaves the disclaimer and the page; a failed questions request keeps the categories
    // rather than showing the previous category's questions.
    [Fact]
    public void NewEVisitCancelAndFailedQuestions()
    {
        using (var phone = SignedIn())
        {
            phone.Send("tap E-Visits");
            phone.Send("tap New");
            // Cancel on the disclaimer goes straight back to the e-visit list.
            Assert.Contains("=== E-Visits ===", phone.Send("tap Cancel"));

            phone.Send("tap New");
            phone.Send("tap Accept");
            // A category is opened first so its questions are loaded and could wrongly show up
            // again after the failed request.
            Assert.Contains("Describe your question or concern.", phone.Send("tap Rash or skin irritation"));
            phone.Send("back");
            // Cuts the phone's network so the next questions request fails.
            phone.Send("offline");
            Assert.Contains("Please check your internet connection", phone.Send("tap Sinus pain or pressure"));
            // After the alert is dismissed, the category list stays on screen with none of the
            // rash category's questions.
            var screen = phone.Send("answer OK");
            Assert.Contains("=== Select Category ===", screen);
            Assert.DoesNotContain("Describe your question", screen);
        }
    }

    // The latest visit's sections; the rows open their disclosures, pages, result and document;
    // the BP gauge gets diastolic on its needle 4 and systolic on needle 9.
    [Fact]
    public void VisitSummarySectionsAndRows()
    {
        using (var phone = SignedIn())
        {
            var summary = phone.Send("tap Visit Summary");
            Assert.Contains("Nov 20, 2026 10:30 AM | Patient Name", summary);
            Assert.Contains("row: Blood Pressure | 128/82 | Prehypertension", summary);
            // In the gauge list, zero-based position 4 holds the diastolic 82 and position 9 holds
            // the systolic 128 from the reading above.
            Assert.Contains("gauge 109, 99, 89, 79, 82, 179, 159, 139, 119, 128", summary);
            Assert.Contains("row: BMI | 24.6", summary);
            // The sections must appear in this order, ending with the Ask A Question button.
            InOrder(summary, "CONDITIONS | Acute sinusitis", "MEDICATIONS", "IMMUNIZATIONS", "ORDERS GIVEN | Laboratory", "RESULTS", "Complete Blood Count | Final", "After Visit Summary | Final", "button Ask A Question");

            // A section header such as VITALS opens an alert that OK dismisses. The vital rows
            // open pages that back leaves.
            Assert.Contains("Vitals were taken by clinic staff", phone.Send("tap VITALS"));
            phone.Send("answer OK");
            Assert.Contains("A blood pressure below 120/80 is normal.", phone.Send("tap Blood Pressure"));
            phone.Send("back");
            Assert.Contains("BMI is a screening measure", phone.Send("tap BMI"));
            phone.Send("back");
            Assert.Contains("row: WEIGHT: 148 lb", phone.Send("tap Weight"));
            phone.Send("back");
            Assert.Contains("row: TDAP | ADMINISTERED: Apr 27, 2022", phone.Send("tap IMMUNIZATIONS"));
            phone.Send("back");
            Assert.Contains("White Blood Cell Count", phone.Send("tap Complete Blood Count"));
            phone.Send("back");
            // The document is not drawn in the app. The phone reports handing a cached PDF to a
            // viewer through the file provider URI.
            Assert.Contains("[device] opened content://com.dorvibex.app.privotia.fileprovider/cache/result.pdf (application/pdf)", phone.Send("tap After Visit Summary"));
            // Ask A Question leads into the new e-visit flow, starting at its disclaimer.
            Assert.Contains("E-Visits are not for emergencies.", phone.Send("tap Ask A Question"));
        }
    }

    /// <summary>
    /// The summary page's toolbar carries What's Next, which opens the Next Steps page with its
    /// task list.
    /// </summary>
    [Fact]
    public void WhatsNextOpensFromTheToolbar()
    {
        using (var phone = SignedIn())
        {
            Assert.Contains("toolbar: [1] What's Next", phone.Send("tap Visit Summary"));
            var next = phone.Send("tap What's Next");
            Assert.Contains("=== Next Steps ===", next);
            Assert.Contains("TASK LIST", next);
        }
    }

    // Each visit shows its reason; a visit opens its summary, again when tapped twice; a visit
    // whose orders cannot be read shows the orders error row.
    [Fact]
    public void VisitHistoryOpensEachVisitsSummary()
    {
        using (var phone = SignedIn())
        {
            phone.Send("tap Visit Summary");
            var history = phone.Send("tab Visit History");
            // The history tab lists each visit by its reason, in this order.
            InOrder(history, "REASON: Sinus pain and congestion", "REASON: Annual physical", "REASON: Ankle sprain");

            var summary = phone.Send("tap Annual physical");
            // The tests read the trailing asterisk as the tab being shown. The date confirms that
            // the tapped visit's summary loaded, not the latest visit's.
            Assert.Contains("] Visit Summary*", summary);
            Assert.Contains("Jun 14, 2026 9:30 AM", summary);
            // Systolic in Stage 1 and diastolic in prehypertension: the higher category is given.
            Assert.Contains("row: Blood Pressure | 142/84 | High Blood Pressure Stage 1", summary);
            phone.Send("tab Visit History");
            // Tapping the same visit a second time still switches back to the summary tab.
            Assert.Contains("] Visit Summary*", phone.Send("tap Annual physical"));

            phone.Send("tab Visit History");
            summary = phone.Send("tap Ankle sprain");
            Assert.Contains("CONDITIONS | Sprain of left ankle", summary);
            // A visit whose orders cannot be read still shows its other sections, with one row
            // saying the data is missing.
            Assert.Contains("row: ORDERS GIVEN | Data not available", summary);
        }
    }

    [Fact]
    public void ContactInfoGroupedInOrderAndCallDials()
    {
        using (var phone = SignedIn())
        {
            phone.Send("tap Visit Summary");
            // Contact entries are grouped under headings in this order.
            InOrder(phone.Send("tab Contact Info"), "-- APPOINTMENTS --", "Appointment Center", "-- BILLING --", "-- NURSE ADVICE --", "24-Hour Nurse Line", "-- PORTAL HELP --");
            // CALL asks for confirmation before dialling.
            Assert.Contains("Call this location at (206) 555-0100?", phone.Send("tap CALL"));
            // Only after YES does the phone report dialling the shown number.
            Assert.Contains("[device] dialled (206) 555-0100", phone.Send("answer YES"));
        }
    }

    // Balance, Info, unpaid invoices first under the "Invoices" tab, and an invoice's amounts with cents.
    [Fact]
    public void PaymentsBalanceInvoicesAndDetails()
    {
        using (var phone = SignedIn())
        {
            var balance = phone.Send("tap Payments");
            // The balance is shown with a dollar sign and two decimals.
            Assert.Contains("$85.00", balance);
            // The account status, UNPAID, the last invoice label and its date appear in this order
            // on the balance page.
            InOrder(balance, "Account Status", "UNPAID", "Last Invoice", "November 28, 2026");
            // Info opens an explanation that is dismissed with its own OK button.
            Assert.Contains("Balances shown here are the amounts billed to you", phone.Send("tap Info"));
            phone.Send("tap OK");

            // Show Unpaid Invoices switches to the Invoices tab, where unpaid invoices are listed
            // before paid ones.
            var invoices = phone.Send("tap Show Unpaid Invoices");
            Assert.Contains("] Invoices*", invoices);
            InOrder(invoices, "Fremont Family Clinic | DUE", "Fremont Family Clinic Lab | DUE", "Capitol Hill Clinic | PAID");

            var details = phone.Send("tap Fremont Family Clinic");
            // The amounts keep their cents, and two lines of this invoice show the same figure.
            Assert.Contains("[1] $45.50", details);
            Assert.Contains("[6] $45.50", details);
            // OK on the details returns to the Invoices tab, not to the balance.
            Assert.Contains("] Invoices*", phone.Send("tap OK"));
        }
    }
}
