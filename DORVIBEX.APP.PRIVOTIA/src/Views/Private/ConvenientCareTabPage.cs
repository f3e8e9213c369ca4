/*
 * Two-tab page that pairs a convenient care check-in location tab with a convenient care
 * appointments tab. The visible tab is chosen by title through SetCurrent or by the two messages
 * subscribed in the constructor.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public class ConvenientCareTabPage : TabbedPage
	{
		public ToolbarItem NextToolbarItem;

		readonly CCCheckInLocationPage locationsPage;
		readonly ConvenientCareAppointmentsPage caresPage;

        public ConvenientCareTabPage()
		{
			locationsPage = new CCCheckInLocationPage(this) { };
			caresPage = new ConvenientCareAppointmentsPage(this) { };

			// Icons are assigned only on iOS.
			if (Device.OS == TargetPlatform.iOS)
			{
				locationsPage.Icon = "ic_location.png";
				caresPage.Icon = "ic_convenient1.png";
			}

			this.Children.Add(locationsPage);
            this.Children.Add(caresPage);
            NavigationPage.SetBackButtonTitle(this, "");
			// Any ITabNavigation sender can switch tabs: the appointment message shows the
			// appointments tab and the main message returns to locations.
			MessagingCenter.Subscribe<ITabNavigation>(this, "CCNavigateToAppointmentTabPage", (sender) =>
			{
				this.CurrentPage = caresPage;
			});
			MessagingCenter.Subscribe<ITabNavigation>(this, "CCNavigateToMainTabPage", (sender) =>
			{
				this.CurrentPage = locationsPage;
			});
		}
        /// <summary>
        /// Titles that are not recognised, including null, select the locations tab, the same as
        /// "Select Location".
        /// </summary>
        public void SetCurrent(string title)
        {   switch (title)
			{
				case "Select Location":
					this.CurrentPage = locationsPage;
					break;
                case "Convenient Care Appointments":
                    this.CurrentPage = caresPage;
					break;
				default:
					this.CurrentPage = locationsPage;
			break;
			}
		}
	}
}
