/*
 * Shows the user's immunizations in a list whose binding context is an ImmunizationViewModel built
 * with this page. Each time the page appears, a logged-out user is sent back to the navigation
 * root, and the "Session Expired" alert appears first only if a token was still stored. The
 * command that loads immunizations runs only when the list is empty and nothing is loading.
 * Appearing, disappearing and parent changes are reported to AnalyticsHelper under the page name.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class ImmunizationsPage : ContentPage
	{
        private readonly string pageName;
		private ImmunizationViewModel viewModel;

        public ImmunizationsPage()
		{
            pageName = "ImmunizationsPage";

			InitializeComponent();
		    AutomationId = pageName;

            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = viewModel = new ImmunizationViewModel(this);
            // Resetting the selection stops rows from staying highlighted. The null check ignores
            // the second ItemSelected event that this reset raises.
            ImmunizationsList.ItemSelected += (s, e) =>
            {
                if (ImmunizationsList.SelectedItem == null)
                    return;
                ImmunizationsList.SelectedItem = null;
            };
		}
		
		protected override async void OnAppearing()
		{
            base.OnAppearing();

		    AnalyticsHelper.LogOnAppearing(pageName);

		    if (!App.IsLoggedIn)
		    {
		        // An empty token means no session existed, so the alert appears only when a stored
		        // token is discarded.
		        if (!string.IsNullOrEmpty(App.Token))
		        {
		            App.ClearToken();

                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                await Application.Current.MainPage.Navigation.PopToRootAsync();
		    }

		    // Skipping the load when items exist or a fetch is running prevents a refetch on every
		    // return and a second load running at the same time.
		    if (viewModel.Immunizations.Count > 0 || viewModel.IsBusy)
                return;

			viewModel.GetImmunizationsCommand.Execute(null);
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
