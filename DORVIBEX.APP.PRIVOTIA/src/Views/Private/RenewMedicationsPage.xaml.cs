/*
 * Shows renewable medications and lets the user mark which to renew by tapping rows, with a
 * RenewMedicationViewModel as binding context. Each time the page appears it logs analytics and,
 * if the user is not logged in, returns to the navigation root, first clearing any leftover token
 * and showing a session-expired alert. It then runs the view model's load command only while the
 * list is empty and no load is in progress. The other lifecycle overrides only log analytics.
 */
using System;

using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;

using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class RenewMedicationsPage : ContentPage
    {
        private readonly string pageName;

        RenewMedicationViewModel viewModel;

        public RenewMedicationsPage()
        {
            pageName = $"{nameof(RenewMedicationsPage)}";

            InitializeComponent();

            AutomationId = pageName;

            NavigationPage.SetBackButtonTitle(this, "");
            // The view model is given this page.
            BindingContext = viewModel = new RenewMedicationViewModel(this);
        }

        protected void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again with a null item, and
            // this check ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            var data = e.SelectedItem as RenewableMedication;

            ((ListView)sender).SelectedItem = null; // de-select the row
            // Rows that are not renewable still lose their highlight but never change IsSelected.
            if (data.IsRenewable)
            {
                data.IsSelected = !data.IsSelected;
            }

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
            {
                // A token with no logged-in state is treated as an expired session.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired",
                        "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }


            // get medications the first time the page loads
            if (viewModel.RenewableMedications.Count > 0 || viewModel.IsBusy)
                return;
            viewModel.GetRenewableMedicationsCommand.Execute(null);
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
