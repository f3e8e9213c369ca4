/*
 * Shows the allergen list bound to AllergenViewModel and logs page lifecycle events to analytics.
 * On appearing, a signed-out user is sent back to the root page, and the allergens are fetched
 * only if none are loaded yet.
 */
using System;

using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class AllergenPage : ContentPage
	{
		readonly string pageName;
		AllergenViewModel viewModel;

		public AllergenPage ()
		{
			pageName = "AllergenPage";
			InitializeComponent ();
			AutomationId = pageName;
			NavigationPage.SetBackButtonTitle (this, "");

			BindingContext = viewModel = new AllergenViewModel (this);
			AllergensList.ItemSelected += (sender, e) => {
				// Clearing the selection below raises ItemSelected again with a null item, so this
				// early return stops that second call.
				if (AllergensList.SelectedItem == null) {
					return;
				}
				AllergensList.SelectedItem = null;
			};
		}

		protected override async void OnAppearing ()
		{
			base.OnAppearing ();
			AnalyticsHelper.LogOnAppearing (pageName);

			if (!App.IsLoggedIn) {
				// An expired session gets an alert only if a token is still stored.
				if (!string.IsNullOrEmpty (App.Token)) {
					App.ClearToken ();
					await DisplayAlert ("Session Expired", "Your session has expired. Please login again.", "OK");
				}
				await Application.Current.MainPage.Navigation.PopToRootAsync (true);
			}

			// Load Data
			if (viewModel.Allergens.Count > 0 || viewModel.IsBusy)
				return;
			// Runs only when the list is empty and no fetch is running, so returning to the page
			// doesn't fetch again.
			viewModel.GetAllergensCommand.Execute (null);
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			AnalyticsHelper.LogOnDisappearing (pageName);
		}

		protected override void OnParentSet ()
		{
			base.OnParentSet ();
			AnalyticsHelper.LogOnParentSet (Parent, pageName);
		}
	}
}
