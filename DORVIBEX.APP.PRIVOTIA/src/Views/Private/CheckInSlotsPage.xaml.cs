/*
 * Shows the urgent care check-in slots and asks the user to confirm a tapped slot in an alert
 * built from its location and time; confirming passes that slot to the view model's schedule
 * command. On appearing, the page does nothing more while the "isBusy" application property is
 * true. Otherwise it logs analytics and, if the user is logged out, returns to the root page.
 * Appearing, disappearing and parent changes are all logged under the page's type name.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using System.Text;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class CheckInSlotsPage : ContentPage
    {
        readonly string pageName;
		CheckInSlotViewModel viewModel;
        StringBuilder sb;

		public CheckInSlotsPage (GroupedUrgentCareAppointmentSlots appointmentSlots)
		{
            InitializeComponent();
            // The runtime type name serves as both the UI automation id and the analytics page
            // name.
            AutomationId = pageName = this.GetType().Name;
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = viewModel = new CheckInSlotViewModel(this, appointmentSlots);

            CheckInSlotsList.ItemSelected += async (sender, e) =>
            {
                // Clearing SelectedItem at the end raises ItemSelected again, and this guard ends
                // that second call.
                if (CheckInSlotsList.SelectedItem == null)
                    return;

                var selectedSlot = CheckInSlotsList.SelectedItem as UrgentCareAppointmentSlot;
                if (selectedSlot != null)
                {
                    sb = new StringBuilder();
					sb.AppendFormat("{0}\n\n", selectedSlot.LocationName);
					sb.AppendFormat("LOCATION: {0}\n\n", selectedSlot.FullLocationName);
					sb.AppendFormat("TIME: {0:MMM d, yyyy h:mm tt}\n\n", selectedSlot.AppointmentDTTM);

					// DisplayAlert returns true only for "OK". On "CANCEL" nothing is scheduled,
					// but the selection is still cleared below.
					if (await DisplayAlert("Confirm Appointment", sb.ToString(), "OK", "CANCEL"))
					{
						viewModel.ScheduleCheckInCommand.Execute(selectedSlot);
					}
                }

                // clear selection
                CheckInSlotsList.SelectedItem = null;
            };
		}

		protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Application.Current.Properties.ContainsKey("isBusy") && (bool)Application.Current.Properties["isBusy"]) return;

            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
            {
                // The expired-session alert appears only when a non-empty token is left over. In
                // either case the app pops to the root page.
                if (!String.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }
    }
}
