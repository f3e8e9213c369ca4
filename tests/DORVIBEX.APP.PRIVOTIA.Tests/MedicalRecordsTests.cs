/*
 * Checks the medical records screens by signing a phone in, opening one tile of the Medical
 * Records dashboard and matching the text the phone returns. Renewals are opened from the main
 * dashboard instead. The class shares one Portal server across its tests, while each test starts
 * and disposes its own phone. Many checks use Assert.Matches, where '.' does not cross a newline,
 * so '\n.*' pins a text to the following screen line and fixes both grouping and order. The expiry
 * test starts its own short-token server rather than using the shared one.
 */
using System.IO;
using System.Threading;
using Xunit;

// Medical records: medications and renewals, allergens, problems, immunizations, results, orders,
// vitals and the health summary, each opened from the dashboards as a patient does.
public class MedicalRecordsTests : IClassFixture<Portal>
{
    readonly Portal portal;

    public MedicalRecordsTests(Portal portal)
    {
        this.portal = portal;
    }

    // Signs in as mokafor and opens a tile of the Medical Records dashboard.
    static string Open(Phone.PhoneDriver phone, string tile)
    {
        // The sign-in result is not checked, so this helper only suits an account that lands
        // straight on the dashboard. The returned string is the tile's first screen.
        Portal.SignIn(phone, "mokafor", "Puget!Sound1");
        phone.Send("tap Medical Records");
        return phone.Send("tap " + tile);
    }

    [Fact]
    public void MedicationsAreGroupedByNameAndTheCallRowDialsThePharmacy()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            var meds = Open(phone, "Medications");
            // The group heading, the prescription row with all its labelled fields, and the
            // pharmacy's CALL row must be three consecutive lines.
            Assert.Matches(@"-- Albuterol HFA --\n.*row: Inhale 2 puffs every 4 to 6 hours as needed for wheezing\. \| RECORDED: Sep 3, 2026 \| PRESCRIBED: Annika R\. Lindqvist, MD \| DOSAGE: 90 mcg/actuation inhaler \| SUPPLY: 30 \| QUANTITY: 1 inhaler \| PHARMACY: Fremont Family Pharmacy\n.*CALL: \(206\) 555-0236", meds);
            // the two Lisinopril prescriptions share one group
            Assert.Matches(@"-- Lisinopril --\n.*DOSAGE: 10 mg tablet.*\n.*CALL.*\n.*DOSAGE: 5 mg tablet", meds);

            // The CALL row asks first. NO must not dial; a second tap followed by YES does dial.
            var ask = phone.Send("tap CALL: (206) 555-0236");
            Assert.Contains("Call this location at (206) 555-0236?", ask);
            Assert.DoesNotContain("dialled", phone.Send("answer NO"));
            phone.Send("tap CALL: (206) 555-0236");
            Assert.Contains("[device] dialled (206) 555-0236", phone.Send("answer YES"));

            // Pull to refresh reloads the list, and another group is still listed after it.
            Assert.Contains("-- Atorvastatin --", phone.Send("refresh"));
            // Renew on the medications page opens the Renew Medications page.
            Assert.Contains("=== Renew Medications ===", phone.Send("tap Renew"));
        }
    }

    [Fact]
    public void OfflineLoadSaysOfflineAndPullToRefreshLoadsOnceOnline()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            Portal.SignIn(phone, "mokafor", "Puget!Sound1");
            phone.Send("tap Medical Records");
            phone.Send("offline");
            // With the network off, the load fails with the connection alert. After OK the list
            // shows as empty, and once the phone is back online a refresh fills it.
            Assert.Contains("Please check your internet connection", phone.Send("tap Allergens"));
            Assert.Contains("(empty)", phone.Send("answer OK"));
            phone.Send("online");
            Assert.Contains("Penicillin - hives", phone.Send("refresh"));
        }
    }

    [Fact]
    public void RenewingChosenMedicationsRecordsThemAndClearsTheSwitches()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            Portal.SignIn(phone, "mokafor", "Puget!Sound1");
            var renew = phone.Send("tap Renew Medications");
            Assert.Contains("Select the medications you would like to renew. Requests are sent", renew);
            // Atorvastatin's row is followed on the next line by its switch, which starts off.
            Assert.Matches(@"row: Atorvastatin 20 mg tablet\n.*switch off", renew);
            // A prescription not offered for renewal does not appear on the page at all.
            Assert.DoesNotContain("Amoxicillin", renew);

            // nothing chosen: sending does nothing
            Assert.DoesNotContain("Renew Medication(s)", phone.Send("tap Renew"));

            // Tapping a row turns its switch on, so two medications are chosen here.
            phone.Send("tap Lisinopril 10 mg tablet");
            phone.Send("tap Albuterol HFA");
            var ask = phone.Send("tap Renew");
            Assert.Contains("Click OK to renew the medication(s) you have selected.", ask);
            // Confirming with OK sends the request, and the result screen shows no switch left on.
            var done = phone.Send("answer OK");
            Assert.Contains("Medication(s) renewed!", done);
            Assert.DoesNotContain("switch on", done);

            // the renewal is recorded: the renewed ones come back without a switch
            phone.Send("answer OK");
            phone.Send("back");
            var again = phone.Send("tap Renew Medications");
            Assert.Matches(@"row: Atorvastatin 20 mg tablet\n.*switch off", again);
            // The Lisinopril row is followed directly by the Albuterol row, so neither has a
            // switch line any more. Atorvastatin, which was not renewed, still has its switch,
            // off.
            Assert.Matches(@"row: Lisinopril 10 mg tablet\n.*row: Albuterol", again);
        }
    }

    [Fact]
    public void NothingRenewableSaysNotFoundAndGoesBack()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            // This account may first show the terms page, then an alert after accepting, depending
            // on whether it has already accepted on this server. Both cases are handled so the
            // test starts from the dashboard.
            if (Portal.SignIn(phone, "tfenwick", "Cascade!Peak2").Contains("button Accept"))
                phone.Send("tap Accept");
            if (phone.Screen.Contains("answer: [OK]"))
                phone.Send("answer OK");
            // With nothing to renew, the tile shows an alert instead of the page, and OK returns
            // to the dashboard.
            Assert.Contains("No medications found at this time.", phone.Send("tap Renew Medications"));
            Assert.Contains("=== My Health ===", phone.Send("answer OK"));
        }
    }

    [Fact]
    public void AllergensProblemsAndImmunizationsShowTheirDatesAndRefresh()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            // Allergens and problems show their date in long form on the same row as the entry.
            Assert.Contains("row: Peanuts - throat swelling | Thursday, August 2, 2012", Open(phone, "Allergens"));
            phone.Send("back");
            Assert.Contains("row: Hyperlipidemia | Sunday, June 14, 2026", phone.Send("tap Problems"));
            phone.Send("back");
            var shots = phone.Send("tap Immunizations");
            // Immunizations are grouped under a heading per vaccine group, with the shot row on
            // the next line.
            Assert.Matches(@"-- INFLUENZA --\n.*INFLUENZA, SEASONAL, INJECTABLE \| ADMINISTERED: Oct 14, 2025 \| SERIES: Annual", shots);
            Assert.Matches(@"-- TETANUS --\n.*TDAP \| ADMINISTERED: Apr 27, 2022 \| SERIES: Booster", shots);
            // the refresh ends and the list comes back
            var refreshed = phone.Send("refresh");
            // After the refresh, both the list header and a group are back on screen.
            Assert.Contains("list (pull to refresh):", refreshed);
            Assert.Contains("-- COVID-19 --", refreshed);
        }
    }

    [Fact]
    public void ResultsOpenTheirDetailsOrTheirDocumentWhichIsDeletedOnReturn()
    {
        // The storage folder is created here and passed as '--data' so the test can look inside
        // the phone's cache.
        var data = Portal.NewStorage();
        using (var phone = portal.Phone("--location", "47.61,-122.33", "--data", data))
        {
            var results = Open(phone, "Results");
            // Results are listed in this order on consecutive lines, each with its date and
            // status.
            Assert.Matches(@"Complete Blood Count \| Nov 20, 2026 \| Final\n.*Spirometry Report.*\n.*Chest X-Ray.*\n.*Lipid Panel \| Jun 10, 2026 \| Final", results);

            var details = phone.Send("tap Lipid Panel");
            Assert.Contains("row: LDL Cholesterol | REFERENCE RANGE: < 100 mg/dL | RESULT: 138 mg/dL", details);
            // Refreshing the details page reloads it with its rows.
            var refreshed = phone.Send("refresh");
            Assert.Contains("list (pull to refresh):", refreshed);
            Assert.Contains("HDL Cholesterol", refreshed);
            phone.Send("back");

            // A result without details says so and goes back to the list.
            Assert.Contains("No result details found at this time.", phone.Send("tap Urine Culture"));
            Assert.Contains("=== My Results ===", phone.Send("answer OK"));

            // The document stays in the app's cache folder; the viewer gets a content URI to it.
            var opened = phone.Send("tap Chest X-Ray, 2 Views");
            Assert.Contains("[device] opened content://com.dorvibex.app.privotia.fileprovider/cache/result.pdf (application/pdf)", opened);
            // The cache folder inside the phone's storage is where the content URI's cache path
            // points.
            var path = Path.Combine(data, "cache", "result.pdf");
            // The file starts with the PDF signature, which shows the document itself was written
            // to the cache.
            Assert.StartsWith("%PDF", File.ReadAllText(path));

            phone.Send("back");
            phone.Send("tap Results");
            // After leaving the viewer and reopening Results, the cached document has been
            // removed.
            Assert.False(File.Exists(path));
        }
    }

    [Fact]
    public void OrdersAreGroupedByDateNewestFirst()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            var orders = Open(phone, "My Orders");
            // Each date heading is followed by its orders, with the newer date first. Each row
            // joins its labelled fields with ' | '.
            Assert.Matches(@"-- Tuesday, December 1, 2026 --\n.*row: Lipid Panel \| FASTING REQUIRED \| ORDERED BY: Rafael J\. Montoya, MD \| ORDER NUMBER: ORD-33101 \| STATUS: Pending \| LOCATION: Capitol Hill Clinic Lab\n.*Comprehensive Metabolic Panel.*\n.*-- Thursday, November 12, 2026 --\n.*row: Echocardiogram \| ORDERED BY", orders);
        }
    }

    [Fact]
    public void VitalsAreGroupedByDateAndTimeTaken()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            var vitals = Open(phone, "Vitals");
            // Vitals are grouped under a heading with the date and time they were taken, one
            // reading per line.
            Assert.Matches(@"-- Nov 20, 2026 11:25 AM --\n.*row: SYSTOLIC: 128 mmHg\n.*DIASTOLIC: 82 mmHg", vitals);
            Assert.Contains("-- Jun 14, 2026 9:50 AM --", vitals);
        }
    }

    [Fact]
    public void HealthSummaryShowsTheServersHtmlAsText()
    {
        using (var phone = portal.Phone("--location", "47.61,-122.33"))
        {
            var summary = Open(phone, "Health Summary");
            // The server's HTML comes out as plain text lines starting with '| ', and list items
            // start with '- '.
            Assert.Contains("| Marisol Okafor-Lind, born March 12, 1984, MRN 100234", summary);
            Assert.Contains("| - Atorvastatin 20 mg at bedtime", summary);
        }
    }

    [Fact]
    public void AnExpiredSessionSaysSoAndReturnsHome()
    {
        // A separate server whose tokens last three seconds, started and stopped within this test.
        using (var shortSessions = new ShortSessionPortal())
        using (var phone = shortSessions.Phone("--location", "47.61,-122.33"))
        {
            Portal.SignIn(phone, "mokafor", "Puget!Sound1");
            phone.Send("tap Medical Records");
            // past the token's expiry as the phone counts it from the sign-in's reply
            Thread.Sleep(4500);
            // After the wait, loading a tile's data shows the expiry alert, and OK leads back to
            // the Login page.
            Assert.Contains("Your session has expired. Please login again.", phone.Send("tap Results"));
            Assert.Contains("button Login", phone.Send("answer OK"));
        }
    }
}
