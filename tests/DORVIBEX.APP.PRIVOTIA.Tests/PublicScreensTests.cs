using System;
using System.IO;
using System.Text.Json.Nodes;
using Phone;
using Xunit;

// The public screens of the home page's menu and help links, open without signing in.
public class PublicScreensTests : IClassFixture<Portal>
{
    readonly Portal portal;

    public PublicScreensTests(Portal portal)
    {
        this.portal = portal;
    }

    /// <summary>
    /// Fresh storage for each phone and the same position, which the mile figures below depend on.
    /// </summary>
    PhoneDriver Phone() => portal.Phone("--location", "47.61,-122.33");

    [Fact]
    public void NewsListsPostsOpensOneWithoutHtmlAndRefreshesAfterOffline()
    {
        using (var phone = Phone())
        {
            // With the phone offline, opening News gives an Offline alert; once back online a
            // refresh loads the list.
            phone.Send("offline");
            Assert.Contains("Offline", phone.Send("tap News"));
            phone.Send("answer OK");
            phone.Send("online");

            var list = phone.Send("refresh");
            Assert.Contains("row: Flu Shots Now Available at All Clinics | Friday, October 2, 2026", list);
            Assert.Contains("row: Portal Maintenance Window", list);

            var item = phone.Send("tap Flu Shots Now Available at All Clinics");
            Assert.Contains("Friday, October 2, 2026", item);
            Assert.Contains("Seasonal flu vaccines are available", item);
            // No "<" anywhere on the screen, so none of the post's markup shows as text.
            Assert.DoesNotContain("<", item);
        }
    }

    [Fact]
    public void NoNewsSaysSoAndGoesBack()
    {
        // tests/X/bin/<Configuration>/net10.0 -> stubs/PortalServer/portal-data.json
        var root = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Parent.Parent.Parent.Parent.FullName;
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(root, "stubs", "PortalServer", "portal-data.json")));
        data["news"] = new JsonArray();
        var file = Path.Combine(Path.GetTempPath(), "privotia-nonews-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(file, data.ToJsonString());

        // A second server on its own port with --data pointing at the copy; leaving the using ends
        // its process.
        using (var empty = new Portal("--data", file))
        using (var phone = empty.Phone())
        {
            Assert.Contains("No News", phone.Send("tap News"));
            // OK on the No News alert goes back to the home page with its Login button.
            Assert.Contains("button Login", phone.Send("answer OK"));
        }
        File.Delete(file);
    }

    [Fact]
    public void FaqsFromHelpAreGroupedByCategoryAndOpenTheirAnswer()
    {
        using (var phone = Phone())
        {
            phone.Send("tap Forgot Username/Password?");
            var faqs = phone.Send("tap FAQs");
            // Categories come in the order Account, Appointments, Medications, and rows are
            // numbered straight on across them: [1] and [2] under Account, [3] and [4] under
            // Appointments.
            Assert.Matches(@"-- Account --\s+\[1\] row: How do I sign up[^\n]*\n\s+\[2\] row: I forgot my password[^\n]*\n\s+-- Appointments --\s+\[3\] row: How do I cancel[^\n]*\n\s+\[4\][^\n]*\n\s+-- Medications --", faqs);

            var answer = phone.Send("tap I forgot my password. What do I do?");
            // The answer page has no rows, only the question and its text.
            Assert.DoesNotContain("row:", answer);
            Assert.Contains("I forgot my password. What do I do?", answer);
            Assert.Contains("then Forgot Password, and answer your security question.", answer);
        }
    }

    [Fact]
    public void ClinicsAreActiveOnesByDistanceAndFollowASearchedAddress()
    {
        using (var phone = Phone())
        {
            var clinics = phone.Send("tap Clinics");
            // Kirkland appears nowhere on the screen, neither as a row nor as a pin.
            Assert.DoesNotContain("Kirkland", clinics);
            Assert.Contains("pin Tacoma Stadium Clinic", clinics);
            // Rows go by distance from the phone: Capitol Hill at 0.8 mi, then, one line further
            // down, Fremont at 2.9 mi.
            Assert.Matches(@"row: Capitol Hill Clinic \| 0\.8 mi \| 1420 E Pine St[^\n]*\n[^\n]*\n\s+\[\d+\] row: Fremont Family Clinic \| 2\.9 mi", clinics);

            // The first CALL belongs to the nearest row, Capitol Hill, and asks before dialling.
            Assert.Contains("Call this location at (206) 555-0125?", phone.Send("tap CALL"));
            Assert.Contains("[device] dialled (206) 555-0125", phone.Send("answer YES"));
            Assert.Contains("[device] opened geo:0,0?q=1420 E Pine St%2C Seattle%2C WA 98122", phone.Send("tap DIRECTIONS"));

            // After the search the distances are measured from the geocoded Tacoma position, so
            // Tacoma Stadium Clinic heads the list at 0.6 mi.
            var tacoma = phone.Send("type Search Tacoma\\n");
            Assert.Matches(@"list:\s+\[\d+\] row: Tacoma Stadium Clinic \| 0\.6 mi", tacoma);
            // an address the geocoder can't find leaves the distances where they were
            Assert.Matches(@"list:\s+\[\d+\] row: Tacoma Stadium Clinic \| 0\.6 mi", phone.Send("type Search Atlantis\\n"));
        }
    }

    [Fact]
    public void WaitTimesShowBadgesAndEachTabOpensItsOwnDisclaimer()
    {
        using (var phone = Phone())
        {
            var urgent = phone.Send("tap Urgent Care Wait Times");
            // Asterisks mark the selected tab; the bracketed number is its index on the screen.
            Assert.Contains("*[4] Urgent Cares*", urgent);
            Assert.Contains("row: Seattle Northgate Urgent Care | - 25 min - | 6.5 mi | 10200 1st Ave NE, Seattle, WA 98125 | Bring your photo ID", urgent);
            // A closed location shows Closed in place of a wait.
            Assert.Contains("row: Redmond Ridge Urgent Care | - Closed - |", urgent);

            // Info opens the disclaimer of the tab shown; OK goes back to its list.
            var disclaimer = phone.Send("tap Info");
            Assert.Contains("Urgent care clinics treat illnesses", disclaimer);
            Assert.Contains("row: Seattle Northgate", phone.Send("tap OK"));
            Assert.Contains("[device] opened geo:0,0?q=10200 1st Ave NE", phone.Send("tap DIRECTIONS"));

            var convenient = phone.Send("tab Convenient Cares");
            Assert.Contains("row: Ballard Convenient Care | - 15 min - | 4.7 mi", convenient);
            Assert.Contains("row: Tacoma Proctor Convenient Care | - Closed - |", convenient);
            Assert.Contains("Convenient care clinics see patients", phone.Send("tap Info"));
            phone.Send("tap OK");
            // The first CALL on this tab dials a number of its own, not the urgent care one.
            phone.Send("tap CALL");
            Assert.Contains("[device] dialled (206) 555-0191", phone.Send("answer YES"));
        }
    }

    [Fact]
    public void ProviderSearchFindsMatchingProvidersAndResetClearsTheCriteria()
    {
        using (var phone = Phone())
        {
            phone.Send("tap Find a Provider");
            Assert.Contains("No Providers Found", phone.Send("tap Search"));
            phone.Send("answer OK");

            phone.Send("pick LANGUAGE Spanish");
            Assert.Contains("row: Capitol Hill Clinic", phone.Send("tap Select one"));
            // Once chosen, the location field shows the clinic's name.
            Assert.Contains("[11] Capitol Hill Clinic", phone.Send("tap Capitol Hill Clinic"));
            var found = phone.Send("tap Search");
            Assert.Contains("row: Rafael J. Montoya | Internal Medicine | Capitol Hill Clinic", found);
            Assert.DoesNotContain("Lindqvist", found);

            var provider = phone.Send("tap Rafael J. Montoya");
            foreach (var shown in new[] { "MD", "Capitol Hill Clinic", "Mon-Fri 8am-6pm", "(206) 555-0125", "Oregon Health & Science University", "Internal Medicine, Portland", "English" })
                Assert.Contains(shown, provider);
            Assert.Contains("Call this provider at (206) 555-0125?", phone.Send("tap Call"));
            Assert.Contains("[device] dialled (206) 555-0125", phone.Send("answer YES"));

            // Two backs: provider page to results, results to the search form.
            phone.Send("back");
            phone.Send("back");
            // Reset puts the language picker back to (none) and the location to Select one, so
            // Search again finds no one.
            var reset = phone.Send("tap Reset");
            Assert.Contains("picker (none)", reset);
            Assert.Contains("Select one", reset);
            Assert.DoesNotContain("Spanish", reset);
            Assert.Contains("No Providers Found", phone.Send("tap Search"));
        }
    }

    [Fact]
    public void NowClinicDisclaimerLaunchesTheAppOrItsStorePageOnlyOnOk()
    {
        using (var phone = Phone())
        {
            Assert.Contains("NowClinic allows you to video chat", phone.Send("tap NowClinic"));
            // Cancel closes the disclaimer without handing anything to the phone.
            Assert.DoesNotContain("[device]", phone.Send("tap Cancel"));
            phone.Send("tap NowClinic");
            Assert.Contains("[device] opened market://details?id=com.nowclinic", phone.Send("tap OK"));
        }
    }

    [Fact]
    public void HelpOpensForgotPagesEmailsAndCallsSupportAndGoesHome()
    {
        using (var phone = Phone())
        {
            phone.Send("tap Forgot Username/Password?");
            Assert.Contains("Forgot My User Name", phone.Send("tap Forgot User Name"));
            phone.Send("back");
            Assert.Contains("Forgot My Password", phone.Send("tap Forgot Password"));
            phone.Send("back");
            // Email Us and Call Us each ask first; YES hands the address or number to the phone.
            phone.Send("tap Email Us");
            Assert.Contains("[device] e-mail to support@mycare.example", phone.Send("answer YES"));
            phone.Send("tap Call Us");
            Assert.Contains("[device] dialled (555)010-0199", phone.Send("answer YES"));
            Assert.Contains("button Login", phone.Send("tap Back to Home"));
        }
    }

    [Fact]
    public void InfoPagesShowTheServersHtmlAndOpenLinksOutside()
    {
        using (var phone = Phone())
        {
            var register = phone.Send("tap Register Information");
            Assert.Contains("| Register for the Patient Portal", register);
            // A link in the text is handed to the phone rather than opened in the app.
            Assert.Contains("[device] opened mailto:portal@evergreensound.example", phone.Send("tap portal@evergreensound.example"));
            phone.Send("back");

            Assert.Contains("non-transferable license", phone.Send("tap End-User License Agreement"));
            Assert.Contains("[device] opened https://www.evergreensound.example/eula", phone.Send("tap www.evergreensound.example/eula"));
            phone.Send("back");

            Assert.Contains("We protect your health information", phone.Send("tap Privacy Notice"));
            Assert.Contains("[device] opened mailto:privacy@evergreensound.example", phone.Send("tap privacy@evergreensound.example"));
        }
    }

    [Fact]
    public void SettingsSaveTalksToTheTypedAddressOfTheChosenEnvironment()
    {
        using (var phone = Phone())
        {
            var settings = phone.Send("tap Settings");
            Assert.Contains($"Prod Environment: entry \"localhost:{portal.Port}\"", settings);
            Assert.Contains("picker API: Prod_Env", settings);

            phone.Send($"type Test Environment localhost:{portal.Port}");
            phone.Send("pick API Test_Env");
            phone.Send("type User: mokafor");
            phone.Send("type Timeout 45");
            phone.Send("toggle Save user/pass");
            Assert.Contains("Save current settings?", phone.Send("tap Save"));
            Assert.Contains("button Login", phone.Send("answer Yes"));

            // News still loads, now through the Test entry's address.
            Assert.Contains("row: Holiday Hours", phone.Send("tap News"));
            phone.Send("back");

            // Reopening Settings shows every value set before the save.
            var saved = phone.Send("tap Settings");
            Assert.Contains($"Test Environment: entry \"localhost:{portal.Port}\"", saved);
            Assert.Contains("picker API: Test_Env", saved);
            Assert.Contains("User: entry \"mokafor\"", saved);
            Assert.Contains("Timeout in seconds: entry \"45\"", saved);
            Assert.Contains("Save user/pass: switch on", saved);
        }
    }

    [Fact]
    public void FiveTapsNearTheBottomShowTheDeviceAndApiInfo()
    {
        using (var phone = Phone())
        {
            // Four taps in the area are not enough; the fifth opens App Info.
            for (int i = 0; i < 4; i++)
                Assert.DoesNotContain("App Info", phone.Send("tap area"));
            var info = phone.Send("tap area");
            Assert.Contains("App Info", info);
            // Platform, then model, version and id, one per line, each not empty.
            Assert.Matches(@"Platform: Android\n\| Model: \S+.*\n\| Version: \S+\n\| Id: \S+\n", info);
            Assert.Contains($"Environment: https://localhost:{portal.Port}/", info);
            Assert.Contains("App Version: v", info);

            // five more taps open it again
            phone.Send("answer OK");
            for (int i = 0; i < 4; i++)
                Assert.DoesNotContain("App Info", phone.Send("tap area"));
            Assert.Contains("App Info", phone.Send("tap area"));
        }
    }
}
