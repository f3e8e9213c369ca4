/*
 * Code-behind for a page that lists urgent care appointments inside a tab parent. The constructor
 * makes tapping a row open its address in maps, and binds a view model that holds the list and the
 * load and cancel commands. OnAppearing gives the tab parent this page's title, sends users who
 * are not logged in back to the root page, and loads appointments when needed. Cancelling is
 * passed to the view model only for pending appointments.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class UrgentCareAppointmentsPage : ContentPage
    {
		private readonly string pageName;
        private UrgentCareAppointmentViewModel viewModel;
        private UrgentCareTabPage parent;

		public UrgentCareAppointmentsPage(UrgentCareTabPage tabParent = null)
		{
			InitializeComponent();
            AutomationId = pageName = GetType().Name;

            NavigationPage.SetBackButtonTitle(this, "");
            parent = tabParent;

            // Clearing SelectedItem at the end of this handler raises ItemSelected again with a
            // null selection.
            UrgentCareAppointmentsList.ItemSelected += (sender, e) => {
                // This return ends that second call, which has nothing to act on.
                if (UrgentCareAppointmentsList.SelectedItem == null) return;
                var selected = UrgentCareAppointmentsList.SelectedItem as AppointmentDetails;
                if (selected.Location != null && !string.IsNullOrWhiteSpace(selected.Location.FullAddress))
                {
                    MapHelper.NavigateToLocation(selected.Location.FullAddress);
                }
                // With the selection cleared, the same row can be tapped again to reopen the map.
                UrgentCareAppointmentsList.SelectedItem = null;
            };

            BindingContext = viewModel = new UrgentCareAppointmentViewModel(this);
		}

        protected async void OnSchedule(object sender, EventArgs e)
        {
            parent.SetCurrent("Select Location");
        }

        public async void OnCancelAppointment(object sender, EventArgs e)
        {
            var appt = ((Xamarin.Forms.MenuItem)sender).CommandParameter as AppointmentDetails;

            // Status is a string, so it is compared with the enum member's name; any other status
            // shows an alert instead.
            if (appt.Status == Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Pending))
            {
                viewModel.CancelAppointmentCommand.Execute(appt.Id);
            }
            else
            {
                await DisplayAlert("Cannot Cancel", "Unfortunately, this appointment cannot be canceled at this time!", "OK");
            }
           
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            parent.Title = this.Title;

            AnalyticsHelper.LogOnAppearing(pageName);

            // The flag is reset only if it already exists, so no new key is added.
            if (Application.Current.Properties.ContainsKey("isBusy"))
            {
                Application.Current.Properties["isBusy"] = false;
            }

            if(!App.IsLoggedIn)
            {
                // A token left over while not logged in means the session ended, so it is cleared
                // before the alert.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }

            // A non-empty list or a running load skips the fetch, so showing the page again does
            // not start a second load.
            if (viewModel.UrgentCareAppointments.Count > 0 || viewModel.IsBusy) return;
            viewModel.GetUrgentCareAppointmentsCommand.Execute(null);
            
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
