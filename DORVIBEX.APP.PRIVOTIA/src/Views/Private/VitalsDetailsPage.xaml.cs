/*
 * Shows the vitals recorded for one appointment, taking the appointment time and vitals list from
 * the cell data and handing them to a view model that becomes the binding context. Each time the
 * page appears, a user who is not logged in has any stored token cleared, sees a session-expired
 * alert if a token existed, and is popped to the root page. The page's title is copied onto its
 * parent tab page whenever one is set.
 */
using System;

using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class VitalsDetailsPage : ContentPage
	{
		/// <summary>
		/// Serves as both the AutomationId and the analytics page key.
		/// </summary>
		private readonly string pageName;
		VitalsDetailsViewModel viewModel;

		public VisitSummaryTabPage ParentTabPage { get; set; }

        public VitalsDetailsPage(VSVitalsDetailViewModel cellData)
		{
            pageName = "VitalsDetailsPage";

            InitializeComponent();

			AutomationId = pageName;

			Title = "Vitals";
			Icon = "ic_vitals.png";

			Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new VitalsDetailsViewModel(this, cellData.AppointmentTime, cellData.Vitals.vitals);

			VitalsList.ItemSelected += (sender, e) =>
				{
					// Setting SelectedItem to null below can raise ItemSelected again; this check
					// makes that second pass do nothing.
					if (VitalsList.SelectedItem == null)
					{
						return;
					}

					// Set the selected item back to null so it doesn't look selected afterwards.
					VitalsList.SelectedItem = null;
				};
        }

		protected override async void OnAppearing()
		{
			base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
            {
                // The alert appears only when a token was still stored; with no token the page
                // pops to root silently.
                if (!String.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();

                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopToRootAsync();
            }

            if (ParentTabPage != null)
            {
                ParentTabPage.Title = Title;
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
