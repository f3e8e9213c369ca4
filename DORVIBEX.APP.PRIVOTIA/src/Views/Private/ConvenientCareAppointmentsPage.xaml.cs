/*
 * A Xamarin.Forms page that lists convenient care appointments from a view model bound as its
 * BindingContext. Tapping a row starts map navigation to the appointment's address and then clears
 * the selection. A context menu action cancels an appointment only when its status is Pending, and
 * shows an alert otherwise. On appearing, the page copies its title to the tab parent, resets a
 * shared "isBusy" application property and sends users who are not logged in back to the root
 * page. It loads appointments only when the list is empty and no load is running.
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
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConvenientCareAppointmentsPage : ContentPage
    {
        private readonly string pageName;
        ConvenientCareAppointmentViewModel viewModel;
        ConvenientCareTabPage parent;
        public ConvenientCareAppointmentsPage(ConvenientCareTabPage tabParent = null)
		{
            pageName = "ConvenientCareAppointmentsPage";
            InitializeComponent();
            AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");
            parent = tabParent;

            // The view model is given this page, and the same instance serves both the XAML
            // bindings and the commands run from the code-behind.
            BindingContext = viewModel = new ConvenientCareAppointmentViewModel(this);


            Title = "Convenient Care Appointments";
            UrgentCareAppointmentsList.ItemSelected += delegate
            {
                if (UrgentCareAppointmentsList.SelectedItem == null) return;
                var selected = UrgentCareAppointmentsList.SelectedItem as AppointmentDetails;
                if (selected.Location != null && !string.IsNullOrWhiteSpace(selected.Location.FullAddress))
                   MapHelper.NavigateToLocation(selected.Location.FullAddress);
                // Setting SelectedItem to null raises ItemSelected again, and the null check above
                // makes that second call return at once. Clearing it also lets the same row fire
                // again on a later tap.
                UrgentCareAppointmentsList.SelectedItem = null;
            };
		}
        protected async void OnSchedule(object sender, EventArgs e)
        {
            parent.SetCurrent("Select Location");
        }

        public async void OnCancelAppointment(object sender, EventArgs e)
        {
            var appt = ((Xamarin.Forms.MenuItem)sender).CommandParameter as AppointmentDetails;
            // Status is a string, so it is compared with the enum member's name, "Pending", using
            // an exact, case-sensitive match.
            if (appt.Status == Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Pending))
            {
                viewModel.CancelAppointmentCommand.Execute(appt.Id);
            }
            else
                await DisplayAlert("Cannot Cancel", "Unfortunately, this appointment cannot be canceled at this time!", "OK");

        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            parent.Title = this.Title;

            AnalyticsHelper.LogOnAppearing(pageName);

            if (Application.Current.Properties.ContainsKey("isBusy"))
                Application.Current.Properties["isBusy"] = false;

            if (!App.IsLoggedIn)
            {
                // A token that is still present when not logged in means the session expired, so
                // the token is cleared and an alert is shown before popping. With no token, the
                // page only pops.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            // This guard keeps later appearances, such as returning to this tab, from reloading a
            // list that is already filled or still loading.
            if (viewModel.UrgentCareAppointments.Count > 0 || viewModel.IsBusy)
                return;

            viewModel.GetConvenientCareAppointmentsCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(base.Parent, pageName);
        }

        
    }
}
