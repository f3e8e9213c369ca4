/*
 * Shows clinic locations as map pins and a list, measured from a reference position kept in the
 * view model's CurrLocation. Each time the page appears it refreshes the device location, centres
 * the map on it with a 10-mile radius, and on the first successful load adds one pin per location.
 * A submitted search address is geocoded and its first match replaces the reference position,
 * while clearing the search text goes back to the device location. Each recentring is followed by
 * CalculateDistance so list distances follow the newest position, and picking a row hands its
 * address to MapHelper.
 */
using System;
using System.Linq;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationsPage : ContentPage
    {
        /// <summary>
        /// Serves as both the AutomationId and the key passed to every analytics call.
        /// </summary>
        readonly string pageName;

        LocationsViewModel viewModel;
        /// <summary>
        /// Optional tab container; when present on Android it receives this page's Title.
        /// </summary>
        CaresTabPage parent;

        public LocationsPage(CaresTabPage tabParent = null)
        {
            pageName = "LocationsPage";

            InitializeComponent();

            parent = tabParent;

            Title = "Clinics";
            AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");

            // The page passes itself to the view model, and the same instance is both the binding
            // context and the viewModel field the handlers use.
            BindingContext = viewModel = new LocationsViewModel(this);

            // Seeds the view model with the cached location so it has a position before
            // OnAppearing awaits a fresh one.
            viewModel.CurrLocation = PermissionsHelper.CurrentLocation;
            LocationListView.ItemSelected += (object sender, SelectedItemChangedEventArgs e) =>
            {
                if (LocationListView.SelectedItem == null)
                    return;

                var item = LocationListView.SelectedItem as Models.Location;
                if (item != null && !string.IsNullOrWhiteSpace(item.Address))
                    MapHelper.NavigateToLocation(item.Address);

                // Clearing the selection lets the same row be tapped again; the resulting null
                // selection event stops at the early return above.
                LocationListView.SelectedItem = null;
            };

            AddressSearchBar.TextChanged += async (object sender, TextChangedEventArgs e) =>
            {
                // Only an empty or whitespace-only text acts here; other typing waits for the
                // search button.
                if (string.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    AddressSearchBar.Unfocus();
                    viewModel.CurrLocation = await PermissionsHelper.UpdateCurrentLocation();
                    // Recentres on the refreshed device position with the same 10-mile radius used
                    // everywhere on this page.
                    MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);
                    viewModel.CalculateDistance();
                }
            };
            AddressSearchBar.SearchButtonPressed += async (object sender, EventArgs e) =>
            {
                var searchBar = (SearchBar)sender;
                if (searchBar == null)
                    return;

                var address = searchBar.Text;
                if (string.IsNullOrWhiteSpace(address))
                    return;

                await CalculateLocationByAddress(address);
            };
        }

        /// <summary>
        /// Centres the map on the point with a radius of fromMiles; for example, 10 gives a region
        /// reaching 10 miles from the centre.
        /// </summary>
        private void MoveToLocation(double Latitude, double Longitude, int fromMiles)
        {
            LocationsMap.MoveToRegion(
                MapSpan.FromCenterAndRadius(
                    new Position(
                        Latitude,
                        Longitude),
                    Distance.FromMiles(fromMiles)
                    )
                );
        }

        public async System.Threading.Tasks.Task CalculateLocationByAddress(string address)
        {
            try
            {
                var geocoder = new Geocoder();
                var approximateLocations = await geocoder.GetPositionsForAddressAsync(address);
                if (approximateLocations != null && approximateLocations.Count() > 0)
                {
                    // Takes the first of possibly several matches and changes the position on the
                    // existing CurrLocation object, leaving AccessGranted as it was.
                    viewModel.CurrLocation.CurrentPosition = approximateLocations.FirstOrDefault();
                    MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);
                    viewModel.CalculateDistance();
                }
            }
            catch (Exception x)
            {
                // On failure the exception is reported and the map and distances stay as they
                // were.
                Insights.Report(x);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (Device.OS == TargetPlatform.Android && parent != null)
            {
                parent.Title = Title;
            }
            AnalyticsHelper.LogOnAppearing(pageName);

            // set map
            viewModel.CurrLocation = await PermissionsHelper.UpdateCurrentLocation();
            try
            {
                // The user's marker appears only when location access was granted.
                LocationsMap.IsShowingUser = viewModel.CurrLocation.AccessGranted;
                MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);

                // Pins are added only while Locations is empty and no load is running, so
                // appearing again does not add duplicate pins.
                if (viewModel.Locations.Count > 0 || viewModel.IsBusy)
                    return;

                viewModel.Locations.Clear();
                // Pins are built only when the load reports success, one per location, from its
                // coordinates, title and address.
                if (await viewModel.GetLocationsAsync())
                {
                    foreach (var pos in viewModel.Locations)
                    {
                        var position = new Position(pos.Latitude, pos.Longitude);
                        var pin = new Pin
                        {
                            Type = PinType.Place,
                            Position = position,
                            Label = pos.Title,
                            Address = pos.Address
                        };
                        LocationsMap.Pins.Add(pin);
                    }
                }
            }
            catch (Exception x)
            {
                // Any failure in the block above, including from loading locations, shows this
                // alert, reports the exception and pops the top page off the main page's
                // navigation stack.
                DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                Insights.Report(x);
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

        /// <summary>
        /// Same steps as the selection handler set in the constructor: open the address of the
        /// chosen row, then clear the selection.
        /// </summary>
        private void LocationListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (LocationListView.SelectedItem == null)
                return;

            var item = LocationListView.SelectedItem as Models.Location;
            if (item != null && !string.IsNullOrWhiteSpace(item.Address))
                MapHelper.NavigateToLocation(item.Address);

            LocationListView.SelectedItem = null;
        }

        /// <summary>
        /// Same steps as the TextChanged handler set in the constructor: on cleared text, return to
        /// the device location and recalculate distances.
        /// </summary>
        private async void AddressSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                AddressSearchBar.Unfocus();
                viewModel.CurrLocation = await PermissionsHelper.UpdateCurrentLocation();
                MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);
                viewModel.CalculateDistance();
            }
        }

        /// <summary>
        /// Same steps as the SearchButtonPressed handler set in the constructor: geocode the
        /// non-blank search text.
        /// </summary>
        private async void AddressSearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var searchBar = (SearchBar)sender;
            if (searchBar == null)
                return;

            var address = searchBar.Text;
            if (string.IsNullOrWhiteSpace(address))
                return;

            await CalculateLocationByAddress(address);
        }
    }
}
