/*
 * Shows one appointment's immunizations, with a view model built from that appointment's time and
 * immunization list, and clears list selection so rows don't stay highlighted. Lifecycle events
 * are logged under one page name, and appearing without a login sends the user back to the root
 * page.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class VSImmunizationsPage : ContentPage
    {
        /// <summary>
        /// Shared by the automation id and all analytics calls.
        /// </summary>
        readonly string pageName;

        VSImmunizationViewModel viewModel;

		public VSImmunizationsPage(VSImmunizationsViewModel cellData)
        {
			pageName = "ImmunizationsPage";
            InitializeComponent();
            AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = viewModel = new VSImmunizationViewModel(this, cellData.AppointmentTime, cellData.Immunizations);

            // Manually deselect item when tapped.
            // https://forums.xamarin.com/discussion/8385/listview-in-xamarin-forms-i-dont-want-the-selected-item-to-be-highlighted
            ImmunizationsList.ItemSelected += (sender, e) =>
            {
                // Setting SelectedItem to null below raises ItemSelected again; this check ends
                // that second call.
                if (ImmunizationsList.SelectedItem == null)
                {
                    return;
                }
                ImmunizationsList.SelectedItem = null;
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
			AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
            {
                // Only a leftover token means an expired session, so only then is the alert shown.
                if (!String.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                // Pops the main page's navigation stack to its root.
                await Application.Current.MainPage.Navigation.PopToRootAsync();
                return;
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
