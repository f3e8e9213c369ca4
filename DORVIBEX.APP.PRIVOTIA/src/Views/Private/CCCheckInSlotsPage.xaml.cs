/*
 * Lists grouped urgent-care appointment slots through a view model built from the slots passed in.
 * Tapping a slot shows a confirmation alert with its location and time, and confirming hands the
 * slot to the view model's schedule command. Each appearance, unless an app-wide busy flag is set,
 * logs analytics and sends a logged-out user back to the navigation root.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class CCCheckInSlotsPage : ContentPage
	{
        readonly string pageName;
        private CCCheckInSlotViewModel viewModel;
        private StringBuilder sb;

		public CCCheckInSlotsPage(GroupedUrgentCareAppointmentSlots appointmentSlots)
		{
            pageName = "ConvenientCareCheckInSlotsPage";
			InitializeComponent ();

            this.AutomationId = pageName;

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new CCCheckInSlotViewModel(this, appointmentSlots);

            CheckInSlotsList.ItemSelected += async (sender, e) =>
            {
                // Setting SelectedItem to null at the end of this handler raises ItemSelected
                // again; this guard ends that second pass.
                if (CheckInSlotsList.SelectedItem == null)
                    return;
                
                var selectedSlot = CheckInSlotsList.SelectedItem as UrgentCareAppointmentSlot;

                if(selectedSlot!=null){
                    sb = new StringBuilder();
                    sb.AppendFormat("{0}\n\n", selectedSlot.LocationName);
                    sb.AppendFormat("LOCATION: {0}\n\n", selectedSlot.FullLocationName);
                    sb.AppendFormat("TIME: {0:MMM d, yyyy h:mm tt}\n\n", selectedSlot.AppointmentDTTM);

                    bool confirmResult = await DisplayAlert("Confirm Appointment", sb.ToString(), "OK", "CANCEL");

                    if(confirmResult){
                        viewModel.ScheduleCheckInCommand.Execute(selectedSlot);
                    }
                }

                // Clearing the selection lets the same slot be tapped again, whether the user
                // confirmed, cancelled, or the item was not a slot.
                CheckInSlotsList.SelectedItem = null;
            };
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

            // While the busy flag is true, both the analytics call and the login check are
            // skipped.
            if (Application.Current.Properties.ContainsKey("isBusy") &&
                (bool)Application.Current.Properties["isBusy"]) return;

            AnalyticsHelper.LogOnAppearing(pageName);

			if (!App.IsLoggedIn)
			{
				// The session-expired alert appears only when a token was still stored; without
				// one the page just pops to root.
				if (!string.IsNullOrEmpty(App.Token))
				{
					App.ClearToken();
					await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
				}
				await Application.Current.MainPage.Navigation.PopToRootAsync(true);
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
            AnalyticsHelper.LogOnParentSet(this.Parent, pageName);
        }
    }
}
