/*
 * Shows a health summary page bound to a HealthSummaryViewModel that it builds with a reference to
 * itself. Each time the page appears, it logs analytics, clears a leftover token with an alert and
 * pops to the root page when the user is not logged in, then asks the view model to fetch HTML.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class HealthSummaryPage : ContentPage
    {
        readonly string pageName;
        HealthSummaryViewModel viewModel;

        public HealthSummaryPage()
        {
            pageName = "HealthSummaryPage";
            InitializeComponent();
			AutomationId = pageName;
			NavigationPage.SetBackButtonTitle(this, ""); 
            BindingContext = viewModel = new HealthSummaryViewModel(this);

		}

		protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
			{
				// A token that is still present while the user is not logged in is treated as an
				// expired session, so the alert appears only in that case.
				if (!string.IsNullOrEmpty(App.Token))
				{
					App.ClearToken();
					await this.DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");

				}
				await Xamarin.Forms.Application.Current.MainPage.Navigation.PopToRootAsync(true);
			}


			// Skips the fetch when content is already loaded or a load is running, so returning to
			// the page never starts a duplicate request.
			if (!String.IsNullOrEmpty(viewModel.HtmlContent) || viewModel.IsBusy)
                return;

            viewModel.GetHTMLCommand.Execute(null);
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
