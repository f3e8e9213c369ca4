/*
 * Shows convenient care locations as a list and as map pins, centered on either the device's
 * position or a searched address. The constructor wires up three handlers: list selection hands an
 * address to MapHelper, clearing the search bar goes back to the device location, and submitting a
 * search geocodes the text. Each location path updates the view model's CurrLocation, recenters
 * the map through MoveToLocation and then calls CalculateDistance. OnAppearing refreshes the
 * location every time but loads cares and pins only when the list is empty and not busy.
 */
#region Using Directives

using System;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
#endregion

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    public partial class ConvenientCaresPage : ContentPage
    {
        readonly string pageName;
        ConvenientCaresViewModel viewModel;
        CaresTabPage parent;

        public ConvenientCaresPage(CaresTabPage tabParent = null)
        {
            InitializeComponent();

            // The type name serves both as the automation id and as the page key sent to every
            // AnalyticsHelper lifecycle call below.
            AutomationId = pageName = GetType().Name;
            parent = tabParent;

            this.Title = "Convenient Cares";

            NavigationPage.SetBackButtonTitle(this, "");

            InitializeToolbarItems();

            this.BindingContext = viewModel = new ConvenientCaresViewModel(this);
            // Seeds the view model with the helper's stored location, so it has one before
            // OnAppearing's asynchronous refresh.
            viewModel.CurrLocation = PermissionsHelper.CurrentLocation;

            ConvenientCareListView.ItemSelected += (sender, e) =>
            {
                if (ConvenientCareListView.SelectedItem == null)
                {
                    return;
                }

                var care = ConvenientCareListView.SelectedItem as ConvenientCare;
                if (care != null && !string.IsNullOrWhiteSpace(care.Address))        //move to address
                {
                    MapHelper.NavigateToLocation(care.Address);
                }

                // Resetting the selection lets the same row be tapped again; the reset raises
                // ItemSelected once more with a null item, which the check at the top ignores.
                ConvenientCareListView.SelectedItem = null;
            };

            AddressSearchBar.TextChanged += async (sender, e) =>
            {
                // Only a blank or whitespace-only value reacts here; any other text waits until
                // the search button is pressed.
                if (string.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    AddressSearchBar.Unfocus();
                    viewModel.CurrLocation = await PermissionsHelper.UpdateCurrentLocation();
                    MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);
                    viewModel.CalculateDistance();
                }
            };

            AddressSearchBar.SearchButtonPressed += async (sender, e) =>
            {
                var bar = (SearchBar)sender;
                if (bar == null)
                {
                    return;
                }

                string query = bar.Text;
                if (string.IsNullOrWhiteSpace(query))
                {
                    return;
                } else {
                    // determine location by address
                    await CalculateLocationByAddress(query);
                }

            };
        }

        void InitializeToolbarItems()
        {
            ToolbarItems.Add(new ToolbarItem("Info", "ic_info.png", async () =>
            {
                await Navigation.PushModalAsync(new CareDisclaimerPage(true));
            })
            {
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            });
        }

        #region GETS LOCATION BASED ON ADDRESS
        public async Task CalculateLocationByAddress(string address)
        {
            var geocoder = new Geocoder();
            try
            {
                var position = await geocoder.GetPositionsForAddressAsync(address);

                // Only the first geocoded match is used; when there is no match, the location, map
                // and distances stay as they were.
                if (position != null && position.Count() > 0){
                    // Only CurrentPosition is replaced on the existing location object, so
                    // AccessGranted and any other fields keep their values.
                    viewModel.CurrLocation.CurrentPosition = position.FirstOrDefault();
                    MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);
                    viewModel.CalculateDistance();
                }
            } catch (Exception ex) {
                // Geocoding errors are reported and swallowed, so the caller's await always
                // completes normally.
                Insights.Report(ex);
            }
        }
        #endregion

        void MoveToLocation(double Latitude, double Longitude, int fromMiles)
        {
            // fromMiles is a radius around the center, so the value 10 used throughout frames an
            // area about 20 miles across.
            ConvenientCareMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Latitude, Longitude), Distance.FromMiles(fromMiles)));
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // When hosted in a CaresTabPage on iOS, the tab container shows this page's title.
            if(Device.OS == TargetPlatform.iOS && parent != null) {
                parent.Title = this.Title;
            }
            AnalyticsHelper.LogOnAppearing(pageName);

            viewModel.CurrLocation = await PermissionsHelper.UpdateCurrentLocation();

            try
            {
                ConvenientCareMap.IsShowingUser = viewModel.CurrLocation.AccessGranted;
                MoveToLocation(viewModel.CurrLocation.CurrentPosition.Latitude, viewModel.CurrLocation.CurrentPosition.Longitude, 10);

                // This guard stops reappearance from fetching again and adding duplicate pins, but
                // the map is still recentered on every appearance.
                if (viewModel.ConvenientCares.Count > 0 || viewModel.IsBusy) {
                    return;
                }

                viewModel.ConvenientCares.Clear();

                // Pins are built only when the fetch reports success: one Place pin per care,
                // labelled with its name and address.
                if (await viewModel.GetConvenientCaresAsync())
                {
                    foreach (var care in viewModel.ConvenientCares)
                    {
                        var current = new Position(care.Latitude, care.Longitude);

                        var pin = new Pin
                        {
                            Type = PinType.Place,
                            Position = current,
                            Label = care.Name,
                            Address = care.Address
                        };

                        ConvenientCareMap.Pins.Add(pin);
                    }
                }
            }
            catch (Exception ex) 
            {
                // Any failure in recentering, fetching or pin creation shows an alert, reports the
                // error and pops the top page of the main page's navigation stack.
                DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                Insights.Report(ex);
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
