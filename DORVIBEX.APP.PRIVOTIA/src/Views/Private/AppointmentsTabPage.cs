/*
 * Builds a three-tab appointments page. Each tab is an AppointmentsPage that filters by its own
 * AppStatus. The tabs and their order are fixed in the constructor. SetCurrent and the subscribed
 * message only switch among these tabs, except that the "Schedule" title opens a search page on
 * top.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public class AppointmentsTabPage : TabbedPage
	{
		public ToolbarItem NextToolbarItem;

		readonly AppointmentsPage appointmentsPage;
        readonly AppointmentsPage completedPage;
        readonly AppointmentsPage cancelledPage;

        public AppointmentsTabPage()
		{
            this.AutomationId = this.GetType().Name;
			// Each child is given this tab page as its owner and an AppStatus that chooses which
			// appointments it lists. The Title strings are also the keys that SetCurrent matches.
			appointmentsPage = new AppointmentsPage (this) { Title = "Upcoming", AppStatus = "Pending" };
            completedPage = new AppointmentsPage(this) { Title = "Past", AppStatus = "Completed" };
            cancelledPage = new AppointmentsPage(this) { Title = "Canceled", AppStatus = "Canceled" };
		
			// Icons are set only on iOS; on other platforms the tab page gets a title instead.
			if (Device.OS == TargetPlatform.iOS)
			{
				appointmentsPage.Icon = "ic_summary.png";
                completedPage.Icon = "ic_urgent.png";
                cancelledPage.Icon = "ic_cancelled.png";
			}
			else
                this.Title = "Clinic Appointments";

			this.Children.Add(appointmentsPage);
            this.Children.Add(completedPage);
            this.Children.Add(cancelledPage);

            NavigationPage.SetBackButtonTitle(this, "");
			// When any ITabNavigation sends this message, the page goes back to the Upcoming tab
			// and calls Refresh(true) on it.
			MessagingCenter.Subscribe<ITabNavigation>(this, "ANavigateToMainTabPage", (sender) =>
			{
                this.CurrentPage = appointmentsPage;
                appointmentsPage.Refresh(true);
			});
		}

        public void SetCurrent(string title)
        {
           
            // Titles must match exactly, with the same case. Any other title, including null,
            // falls back to Upcoming. For "Schedule" the current tab stays as it is and an
            // AppointmentSearchPage is pushed without being awaited.
            switch (title)
			{ 
                case "Upcoming":
                    this.CurrentPage = appointmentsPage;
                    break;
                case "Schedule":
                    this.Navigation.PushAsync(new AppointmentSearchPage(this)); break;
                case "Past":
                    this.CurrentPage = completedPage;
                    break;
                case "Canceled":
                    this.CurrentPage = cancelledPage;
					break;
				default:
                    this.CurrentPage = appointmentsPage;
					break;
			}
        }

	}
}
