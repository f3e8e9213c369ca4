/*
 * Shows a list of check-in locations and routes a tap on an open, available location either to a
 * modal disclaimer page (for the location named NowClinic, matched case-insensitively) or to a
 * check-in page for that location's provider ID. On each appearance it copies its title to the
 * hosting tab page, stops early while an app-wide isBusy flag is set, and sends logged-out users
 * back to the root page. Locations are fetched only while the list is empty and the view model is
 * not already loading.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class CheckInLocationPage : ContentPage
    {
        readonly string pageName;
        private CheckInLocationViewModel viewModel;
        private TabbedPage parent;

        /// <summary>
        /// When tabParent is null, the page never changes any parent's title.
        /// </summary>
        public CheckInLocationPage(TabbedPage tabParent = null)
        {
            pageName = "CheckInLocationPage";

            InitializeComponent();

            AutomationId = pageName;
            Title = "Select Location";

            parent = tabParent;

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new CheckInLocationViewModel(this);

            this.CheckInLocationsListView.ItemSelected += async (sender, e) =>
            {
                if (this.CheckInLocationsListView.SelectedItem != null)
                {
                    var item = CheckInLocationsListView.SelectedItem as Models.UrgentCareWaitingRoom;

                    // Clearing the selection lets the same row be tapped again; it re-raises
                    // ItemSelected with a null item, which the outer check ignores.
                    this.CheckInLocationsListView.SelectedItem = null;

                    if (item != null && !item.IsClosed && item.IsAvailable)
                    {
                        if (String.Compare(item.Name.ToLower(), "NowClinic".ToLower()) == 0)
                            await Navigation.PushModalAsync(new NowClinicDisclaimerPage());
                        else
                            await Navigation.PushAsync(new CheckInPage(item.ProviderID));
                    }
                }
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (parent != null)
                parent.Title = Title;

            // The cast needs a stored isBusy value to be a bool.
            if ((Application.Current.Properties.ContainsKey("isBusy")) && ((bool)Application.Current.Properties["isBusy"]))
                return;

            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
            {
                // The expiry alert is shown only when a token was still stored.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();

                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }

            // Skipping the fetch when items already exist keeps returning from a pushed page from
            // reloading the list.
            if (viewModel.OrderedCheckInLocations.Count > 0 || viewModel.IsBusy)
                return;

            await viewModel.GetCheckInLocationsAsync();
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
