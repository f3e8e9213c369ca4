/*
 * Two-tab page that pairs a check-in location tab with an urgent care appointments tab. The
 * visible tab is switched by title through SetCurrent or by the messages subscribed in the
 * constructor. The locations tab comes first and is also the fallback.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public class UrgentCareTabPage : TabbedPage
	{
		public ToolbarItem NextToolbarItem;

		readonly CheckInLocationPage locationsPage;
		readonly UrgentCareAppointmentsPage urgentCaresPage;

		public UrgentCareTabPage()
		{
			// Both child pages receive this tab page as their owner.
			locationsPage = new CheckInLocationPage(this) { };
			urgentCaresPage = new UrgentCareAppointmentsPage(this);

			// Tab icons are assigned only on iOS; this page sets no title on any platform.
			if (Device.OS == TargetPlatform.iOS)
			{
				locationsPage.Icon = "ic_location.png";
				urgentCaresPage.Icon = "ic_urgent.png";
			}
            this.Children.Add(locationsPage);
            this.Children.Add(urgentCaresPage);
            NavigationPage.SetBackButtonTitle(this, "");
            // Any ITabNavigation sender can switch to the appointments or location tab by sending
            // these messages. The subscriptions are never removed here.
            MessagingCenter.Subscribe<ITabNavigation>(this, "UCNavigateToAppointmentTabPage", (sender) =>
			{
				this.CurrentPage = urgentCaresPage;
			});
            MessagingCenter.Subscribe<ITabNavigation>(this, "UCNavigateToMainTabPage", (sender) =>
			{
				this.CurrentPage = locationsPage;
			});
		}
        /// <summary>
        /// Titles must match exactly. An unknown title or null falls back to the locations tab, the
        /// same as "Select Location".
        /// </summary>
        public void SetCurrent(string title)
        {
            switch (title)
            {
				case "Select Location":
					this.CurrentPage = locationsPage;
					break;
                case "Urgent Care Appointments":
                    this.CurrentPage = urgentCaresPage;
                    break;
                default:
					this.CurrentPage = locationsPage;
					break;
			}
		}
	}
}
