/*
 * Shows the list of e-visit categories and turns a tapped category plus a chosen provider into a
 * new e-visit request, then opens the question page with the results. The view model loads the
 * categories once, at construction. The tap handler writes QuestionId and ProviderId into the view
 * model before running its next command. OnAppearing sends logged-out users back to the root page
 * and may show the disclaimer modal once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class NewEVisitCategoriesPage : ContentPage
    {
        readonly string pageName;
		public string DisclaimerTxt { get; set; }
		public bool DisclaimerAccepted { get; set; }
        public NewEVisitCategoriesViewModel ViewModel;
		NewEVisitDisclaimerPage nevDisclaimer;
        public NewEVisitCategoriesPage(string disclaimer)
        {
			pageName = "NewEVisitCategoriesPage";

			InitializeComponent();

            AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");
			DisclaimerTxt = disclaimer;
            BindingContext = ViewModel = new NewEVisitCategoriesViewModel(this);

            EvisitCatList.ItemSelected += async (sender, e) => {
                if (EvisitCatList.SelectedItem == null)
                    return;
                
                EvisitCategory ev = EvisitCatList.SelectedItem as EvisitCategory;
                if (ev == null)
                    return;

                // With one provider, it is taken without asking; with several, the user picks one
                // by name from an action sheet.
                if (ev.Providers.Count == 1) {
					ViewModel.QuestionId = ev.Id;
					ViewModel.ProviderId = ev.Providers.FirstOrDefault().Id;
                } else {
                    string selectedProvider = await DisplayActionSheet("Select Provider", "Cancel", null, ev.Providers.Select(p => p.Name).ToArray());
                    // The action sheet gives null when dismissed, or the cancel text when
                    // cancelled; clearing the selection lets the same row be tapped again.
                    if (selectedProvider == null || selectedProvider.CompareTo("Cancel") == 0) {
                        EvisitCatList.SelectedItem = null;
                        return;
                    }

					// The provider is matched by name, so if two share a name, the first one is
					// used.
					ViewModel.ProviderId = ev.Providers.FirstOrDefault(p => p.Name.CompareTo(selectedProvider) == 0).Id;
					ViewModel.QuestionId = ev.Id;
                }

                await ViewModel.ExecuteEvisitNextCommand(null);
                // Clearing the selection raises ItemSelected again with a null item, which the
                // check at the top of the handler ignores.
                EvisitCatList.SelectedItem = null;

                // No questions came back (offline or the request failed): stay on the categories.
                if (ViewModel.PostNewEVisitResults == null)
                    return;

				Navigation.PushAsync(
					new NewEVisitPage(ViewModel.PostNewEVisitResults)
					{
						Title = ev.Category
					});
            };

			// Either disclaimer message sets the flag that OnAppearing checks before showing the
			// disclaimer.
			MessagingCenter.Subscribe<INewEVisitDisclaimer>(this, "NewEVisitDisclaimerAccepted", async (sender) =>
			{				
				DisclaimerAccepted = true;
			});

			MessagingCenter.Subscribe<INewEVisitDisclaimer>(this, "NewEVisitDisclaimerCancelled", async (sender) =>
			{
				DisclaimerAccepted = true;
			});

            ViewModel.GetEvisitListCommand.Execute(null);

        }

		protected override async void OnAppearing()
        {
            base.OnAppearing();
            Helpers.AnalyticsHelper.LogOnAppearing(ViewModel.Title);

            if (!App.IsLoggedIn)
			{
				// A stored token while logged out means the session lapsed, so it is cleared and
				// the user is told before the page goes back to root.
				if (!string.IsNullOrEmpty(App.Token))
				{
					App.ClearToken();

					await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
				}

				await Application.Current.MainPage.Navigation.PopToRootAsync(true);
			}

			// open disclaimer dialog
			if (!DisclaimerAccepted && !string.IsNullOrEmpty(DisclaimerTxt) && null == nevDisclaimer)
			{
				// The page is kept in nevDisclaimer and never reset, so the modal is pushed at
				// most once per page instance.
				nevDisclaimer = new NewEVisitDisclaimerPage(DisclaimerTxt);
				await Navigation.PushModalAsync(nevDisclaimer);
			}
        }

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			Helpers.AnalyticsHelper.LogOnDisappearing(ViewModel.Title);
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();
			Helpers.AnalyticsHelper.LogOnParentSet(Parent, ViewModel.Title);
		}
    }
}
