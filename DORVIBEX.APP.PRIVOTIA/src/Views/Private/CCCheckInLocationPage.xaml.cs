/*
 * Lists convenient-care check-in locations and sends a tap on an open, available one to the next
 * page: a modal disclaimer for the location named NowClinic (any letter case), otherwise the
 * check-in page for its provider ID. On appearing, the page copies its title to an optional tabbed
 * parent and returns early while the app-wide "isBusy" flag is true. A signed-out user is sent
 * back to the root page. Locations load through the view model only while the list is empty.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class CCCheckInLocationPage : ContentPage
    {
        /// <summary>
        /// The runtime type name, used both as the AutomationId and as the page key for analytics
        /// logging.
        /// </summary>
        readonly string pageName;
        CCCheckInLocationViewModel viewModel;
        TabbedPage parent;

        public CCCheckInLocationPage(TabbedPage tabParent = null)
        {
            InitializeComponent();
            AutomationId = pageName = GetType().Name;

            parent = tabParent;

            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = viewModel = new CCCheckInLocationViewModel(this);
            Title = "Select Location";

            CheckInLocationsListView.ItemSelected += async (sender, e) =>
            {
                if (CheckInLocationsListView.SelectedItem != null)
                {
                    // Clearing the selection lets the same row be tapped again; it re-raises
                    // ItemSelected with no selected item, which the check above ignores.
                    CheckInLocationsListView.SelectedItem = null;

                    var ccCheckInLocation = e.SelectedItem as ConvenientCareWaitingRoom;
                    // Taps on closed or unavailable locations do nothing.
                    if (ccCheckInLocation != null && 
                        !ccCheckInLocation.IsClosed && 
                        ccCheckInLocation.IsAvailable)
                    {
                        if (string.Compare(ccCheckInLocation.Name.ToLower(), "NowClinic".ToLower()) == 0)
                        {
                            await Navigation.PushModalAsync(new NowClinicDisclaimerPage());
                        }
                        else
                        {
                            await Navigation.PushAsync(new CCCheckInPage(ccCheckInLocation.ProviderID));
                        }                        
                    }
                }
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            if (parent != null)
                parent.Title = this.Title;

            // A missing "isBusy" key counts as not busy.
            if (Application.Current.Properties.ContainsKey("isBusy") &&
                (bool)Application.Current.Properties["isBusy"])
                return;            

            AnalyticsHelper.LogOnAppearing(pageName);            

            if (!App.IsLoggedIn)
            {
                // The session-expired alert appears only when a leftover token was cleared;
                // otherwise the pop to root happens without a message.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }            

            // A list that already has items, or a load already running, skips the fetch, so coming
            // back to the page keeps the earlier results.
            if (viewModel.OrderedCheckInLocations.Count > 0 || viewModel.IsBusy)
                return;

            await viewModel.GetCCCheckInLocationsAsync();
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
