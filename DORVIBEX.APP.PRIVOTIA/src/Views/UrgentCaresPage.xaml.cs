/*
 * Shows urgent-care locations both as a list and as map pins, centred on the device's position or
 * on an address typed into the search bar. The constructor wires list selection to external
 * navigation and the search bar to location updates. Each update path writes the view model's
 * CurrLocation, recentres the map with a 10-mile radius, and has the view model recompute
 * distances. OnAppearing refreshes the device location on every visit, but fetches locations and
 * places pins only when the view model's list is empty and it is not busy. Analytics events are
 * logged when the page appears, disappears and gets a parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Map = Xamarin.Forms.Maps.Map;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UrgentCaresPage
    {
        private readonly string pageName;
        private UrgentCaresViewModel viewModel;
        /// <summary>
        /// Optional tab container; on iOS its Title is overwritten with this page's title when the
        /// page appears.
        /// </summary>
        private CaresTabPage parent;

        public UrgentCaresPage(CaresTabPage tabParent = null)
        {
            pageName = nameof(UrgentCaresPage);

            InitializeComponent();

            AutomationId = pageName;

            parent = tabParent;

            Title = "Urgent Cares";

            NavigationPage.SetBackButtonTitle(this, "");

            InitializeToolbarItems();

            BindingContext = viewModel = new UrgentCaresViewModel(this);

            // Seeds CurrLocation with whatever PermissionsHelper holds now, so the view model has
            // a location before OnAppearing awaits a fresh one.
            viewModel.CurrLocation = PermissionsHelper.CurrentLocation;

            UrgentCareListView.ItemSelected += (sender, e) =>
            {
                if (UrgentCareListView.SelectedItem == null) return;

                var location = UrgentCareListView.SelectedItem as UrgentCare;

                if (location != null && !string.IsNullOrWhiteSpace(location.Address))
                {
                    MapHelper.NavigateToLocation(location.Address);
                }

                // Resetting the selection lets the same row be tapped again; the null check above
                // ignores the extra ItemSelected event this reset raises.
                UrgentCareListView.SelectedItem = null;
            };

            // Acts only when the text becomes blank, for example when the search field is cleared,
            // and then returns the map to the device location.
            AddressSearchBar.TextChanged += async (sender, e) =>
            {
                // Zoom to current loc if cleared
                if (!string.IsNullOrWhiteSpace(e.NewTextValue)) return;
                //Hide the keyboard
                AddressSearchBar.Unfocus();

                //Current location
                viewModel.CurrLocation = await PermissionsHelper.UpdateCurrentLocation();
                MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);

                viewModel.CalculateDistance();
            };

            AddressSearchBar.SearchButtonPressed += async (sender, e) =>
            {
                SearchBar search = (SearchBar)sender;
                if (search == null) return;
                var address = search.Text;
                // Blank searches are ignored here because clearing the text is already handled by
                // TextChanged.
                if (string.IsNullOrWhiteSpace(address)) return;

                await CalculateLocationByAddress(address);
            };
        }

        private void InitializeToolbarItems()
        {
            var infoToolbarItem = new ToolbarItem("Info", "ic_info.png",
                async () => await Navigation.PushModalAsync(new CareDisclaimerPage(false)));
            infoToolbarItem.Order = ToolbarItemOrder.Primary;
            infoToolbarItem.Priority = 0;
            ToolbarItems.Add(infoToolbarItem);
        }

        public async Task CalculateLocationByAddress(string address)
        {
            try
            {
                // Geocoding failures are caught below and reported; an empty result leaves the map
                // and CurrLocation unchanged.
                IEnumerable<Position> locations = await new Geocoder().GetPositionsForAddressAsync(address);
                if (locations != null && locations.Count() > 0)
                {
                    // Only the first match is used, and it is written into the existing
                    // CurrLocation object, so its AccessGranted value is kept.
                    viewModel.CurrLocation.CurrentPosition = locations.FirstOrDefault();
                    MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);

                    viewModel.CalculateDistance();
                }
            }
            catch (Exception ex)
            {
                Insights.Report(ex);
            }
        }

        private void MoveToLocation(double Latitude, double Longitude, int fromMiles)
        {
            // fromMiles is a radius, so the value 10 used throughout gives a visible region about
            // 20 miles across.
            UrgentCareMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Latitude, Longitude), Distance.FromMiles(fromMiles)));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // On iOS the tab container shows its own title, so this page's title is copied onto
            // it.
            if(Device.OS == TargetPlatform.iOS && parent != null)
                parent.Title = Title;

            AnalyticsHelper.LogOnAppearing(pageName);

            viewModel.CurrLocation = await PermissionsHelper.UpdateCurrentLocation();

            try
            {
                // The user's dot is shown on the map only when location access was granted.
                UrgentCareMap.IsShowingUser = viewModel.CurrLocation.AccessGranted;
                MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);

                // if there are no locations in the list view...
                if (viewModel.UrgentCares.Count > 0 || viewModel.IsBusy) return;
                viewModel.UrgentCares.Clear();
                // Pins are added only after a successful load; because loading is skipped while
                // the list has items, returning to the page does not add duplicate pins.
                if (await viewModel.GetUrgentCaresAsync()) //get the locations now (will refresh)
                {
                    //Place the pins
                    foreach (UrgentCare ucm in viewModel.UrgentCares)
                    {
                        var position = new Position(ucm.Latitude, ucm.Longitude); // Latitude, Longitude
                        var pin = new Pin
                        {
                            Type = PinType.Place,
                            Position = position,
                            Label = ucm.Name,
                            Address = ucm.Address
                        };
                        UrgentCareMap.Pins.Add(pin);
                    }
                }
            }
            catch (Exception ex)
            {
                // The alert is not awaited, so the page is popped from the main page's navigation
                // stack right after the alert is shown.
                DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                Insights.Report(ex);
                //pop the page
                await Application.Current.MainPage.Navigation.PopAsync();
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
