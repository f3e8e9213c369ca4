/*
 * Loads active locations from the injected IDataStore, cleans their title and hours text, and
 * computes each location's distance from the device when location access was granted. Locations
 * keeps the loaded order, while OrderedLocations holds the same items sorted by ascending
 * distance. CurrLocation must be assigned before GetLocationsAsync or CalculateDistance runs,
 * since both read it without a null check. CalculateDistance recomputes the distances and re-sorts
 * the list. OnCallTappedCommand asks for confirmation and then calls the tapped location's phone
 * number.
 */
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;
using Xamarin;
using System.Net;
using System.Text.RegularExpressions;
using Plugin.Messaging;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class LocationsViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;

        public ObservableCollection<Location> Locations { get; set; }
        public ObservableCollection<Location> OrderedLocations { get; set; }
        /// <summary>
        /// This class only reads it; AccessGranted and CurrentPosition come from the caller.
        /// </summary>
        public LocationAndPermission CurrLocation { get; set; }

        public LocationsViewModel(Page page) : base(page)
        {
            Title = "Locations";
            dataStore = DependencyService.Get<IDataStore>();

            Locations = new ObservableCollection<Location>();
            OrderedLocations = new ObservableCollection<Location>();

            onCallTappedCommand = new Command(OnCallTapped);
        }

        /// <summary>
        /// Returns true only when the list was loaded. It returns false when already busy, when
        /// offline, or after the error alert when the fetch or processing threw.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetLocationsAsync()
        {

            if (IsBusy)
                return false;

            IsBusy = true;
            IsNotBusy = false;

            try
            {

                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return false;
                }


                // Cleared before the fetch, so a failed fetch leaves both lists empty rather than
                // stale.
                Locations.Clear();
                OrderedLocations.Clear();

                var locs = await dataStore.GetLocationsAsync();

                foreach (var item in locs)
                {
                    // Inactive locations are left out of both lists.
                    if (item.IsActive)
                    {

                        item.Title = WebUtility.HtmlDecode(item.Title).StripHtml();
                        item.UCHours = item.UCHours.StripHtml();
                        // Without granted access no distance is computed here, so the sort below
                        // orders by whatever DistanceFromLocation already holds.
                        item.DisplayDistance = CurrLocation.AccessGranted;

                        if (item.DisplayDistance)
                        {
                            // Item coordinates go first and the device position second, with 'M'
                            // as the unit argument.
                            item.DistanceFromLocation = MapHelper.CalculateDistance(item.Latitude, item.Longitude, CurrLocation.CurrentPosition.Latitude, CurrLocation.CurrentPosition.Longitude, 'M');
                        }

                        Locations.Add(item);

                    }

                }
              

                // OrderBy is stable, so locations at equal distances keep their loaded order.
                var sortedLocations = from t in Locations
                                      orderby t.DistanceFromLocation ascending
                                      select t;

                foreach (var item in sortedLocations)
                {
                    OrderedLocations.Add(item);
                }

                return true;

            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load clinic locations"), "OK");
                Insights.Report(ex);
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
            }

            return false;
        }

        ICommand onCallTappedCommand;
        public ICommand OnCallTappedCommand
        {
            get
            {
                return onCallTappedCommand;
            }
        }

        async void OnCallTapped(object sender)
        {
          
            var loc = sender as Location;


            if (loc != null)
            {
                if (!string.IsNullOrWhiteSpace(loc.PhoneNumber))
                {

                    var phoneToCall = loc.PhoneNumber.SafeTrim();
                    // Formats each run of ten consecutive digits, so "5551234567" becomes "(555)
                    // 123-4567"; "555-123-4567" has no such run and is left as is. The dialer
                    // still gets the unformatted trimmed number.
                    var phoneForDisplay = Regex.Replace(phoneToCall, @"(\d{3})(\d{3})(\d{4})", "($1) $2-$3");

                    bool answer = await page.DisplayAlert(loc.Name, string.Format("Call this location at {0:(###) ###-####}?", phoneForDisplay), "YES", "NO");

                    if(answer)
                    {
                        IPhoneCallTask phoneDialer = MessagingPlugin.PhoneDialer;

                        // When the device cannot place calls, dialing is skipped without any
                        // message.
                        if (phoneDialer.CanMakePhoneCall)
                        {
                            phoneDialer.MakePhoneCall(phoneToCall);
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Needs CurrLocation.CurrentPosition to be set. It computes distances for every item even
        /// when AccessGranted is false, then rebuilds OrderedLocations from Locations in ascending
        /// distance.
        /// </summary>
        public void CalculateDistance()
        {

            foreach (var item in Locations)
            {
                item.DistanceFromLocation = MapHelper.CalculateDistance(item.Latitude, item.Longitude, CurrLocation.CurrentPosition.Latitude, CurrLocation.CurrentPosition.Longitude, 'M');
            }

            OrderedLocations.Clear();

            var sortedLocations = from t in Locations
                                  orderby t.DistanceFromLocation ascending
                                  select t;

            foreach (var item in sortedLocations)
            {
                OrderedLocations.Add(item);
            }

        }

    }
}
