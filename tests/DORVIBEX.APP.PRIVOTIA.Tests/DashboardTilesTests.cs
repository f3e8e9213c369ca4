using System.Linq;
using DORVIBEX.APP.PRIVOTIA;
using Xunit;

public class DashboardTilesTests
{
    // Sign-in builds the dashboard from the server's list: only known, enabled tiles, in the
    // server's order, titled as the server says.
    [Fact]
    public void KeepsEnabledKnownTilesInServerOrderWithServerTitles()
    {
        var state = new StateService();
        state.SetHomeDashboardItems(new DashboardResult
        {
            TermsAndConditions = "<p>Terms</p>",
            DashboardList = new[]
            {
                new DashboardItemResult { SId = "EVISITS", Title = "E-Visits", Enabled = true },
                new DashboardItemResult { SId = "APPOINTMENTS", Title = "Clinic Appointments", Enabled = false },
                new DashboardItemResult { SId = "UNKNOWN", Title = "Unknown", Enabled = true },
                new DashboardItemResult { SId = "MEDICALRECORDS", Title = "My Records", Enabled = true },
            }
        });

        Assert.Equal(new[] { "E-Visits", "My Records" }, state.GetHomeDashboardItems().Select(i => i.Text));
        Assert.Equal("Terms", state.GetTermsAndConditions());
    }
}
