/*
 * Drives a check-in form for one provider: the constructor builds a view model from the page and
 * the provider id, and OnAppearing loads criteria through that view model to fill the reason
 * picker. A change in the picker maps the chosen reason text to an appointment id stored in the
 * criteria. The check-in button runs the view model's search command only once both additional
 * information and a reason are present.
 */
using System;
using System.Linq;

using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CCCheckInPage : ContentPage {

        readonly String pageName = "CCCheckInPage";
        CCCheckInViewModel viewModel;

        public CCCheckInPage(int providerId) {

            InitializeComponent();
            AutomationId = pageName;

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new CCCheckInViewModel(this, providerId);

            // Set before the handler is attached, so this initial index does not run
            // ValidateReason.
            PickerReason.SelectedIndex = 0;
            PickerReason.SelectedIndexChanged += (sender, e) => {
                ValidateReason();
            };
        }

        protected async void OnCheckInClicked(object sender, EventArgs e) {

            // Get CheckInCriteria Information.
            viewModel.CheckInCriteria.AdditionalInformation = AdditionalInfoEntry.Text;

            AdditionalInfoRequired.IsVisible = String.IsNullOrWhiteSpace(viewModel.CheckInCriteria.AdditionalInformation);
            // An index of 0 or below is treated as no reason chosen, so the label is shown and the
            // search is not run.
            ReasonRequired.IsVisible = viewModel.ReasonIndex <= 0;
            if (!AdditionalInfoRequired.IsVisible && !ReasonRequired.IsVisible) {
                viewModel.SearchCheckInCommand.Execute(null);
            }
        }

        void ValidateReason() {

            if (PickerReason.SelectedIndex < 0) {
                return;
            }

            String selectedReason = PickerReason.Items[PickerReason.SelectedIndex];
            // Matches by display text and takes the first match; if no reason matches or its text
            // is blank, the previously stored Reason is kept.
            var reason = viewModel.CheckInCriteria.Reasons.FirstOrDefault(r => r.AppointmentReason == selectedReason);
            if (reason != null && !String.IsNullOrWhiteSpace(reason.AppointmentReason)) {
                viewModel.CheckInCriteria.Reason = reason.AppointmentID;
            }
        }

        #region Lifecycle

        protected override async void OnAppearing() {
            base.OnAppearing();

            // A true "isBusy" entry in the application properties skips both the logging and the
            // loading below.
            if (Application.Current.Properties.ContainsKey("isBusy") && (Boolean)Application.Current.Properties["isBusy"]) {
                return;
            }

            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn) {
                if (!String.IsNullOrEmpty(App.Token)) {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            // Get Convenient Care Criteria Information.
            try {

                if (viewModel.IsBusy) {
                    return;
                }

                if (viewModel.CanLoadMore) {

                    if (await viewModel.GetCheckInCriteriaAsync()) {

                        // Reasons are added only while the picker is empty, so loading again on a
                        // later appearance does not duplicate them.
                        if (PickerReason.Items.Count <= 0) {
                            foreach (var reason in viewModel.CheckInCriteria.Reasons) {
                                PickerReason.Items.Add(reason.AppointmentReason);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Handle Exception
                await DisplayAlert("Sorry", String.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load convenient care criteria"), "OK");
                // The alert is awaited before the exception is reported.
                Insights.Report(ex);
            }
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();

            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        protected override void OnParentSet() {
            base.OnParentSet();

            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }

        #endregion
    }
}
