/*
 * Loads convenient-care waiting rooms from the data store, strips HTML from each room's
 * instructions and, when location access was granted, computes its distance from the device. The
 * rooms are kept in CheckInLocations and copied in sorted order into OrderedCheckInLocations. The
 * device location is read once in the constructor, so distances use the position from construction
 * time, not from load time. GetCCCheckInLocationsAsync is the entry point, and Sort runs only
 * after a successful load.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin;
using Xamarin.Forms;
using ObservableCollection = System.Collections.ObjectModel.ObservableCollection<DORVIBEX.APP.PRIVOTIA.Models.ConvenientCareWaitingRoom>;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class CCCheckInLocationViewModel : BaseViewModel
    {
        private readonly IDataStore dataStore;
        private LocationAndPermission CurrLocation;

        public ObservableCollection CheckInLocations { get; set; }
        public ObservableCollection OrderedCheckInLocations { get; set; }

        public CCCheckInLocationViewModel(Page page) : base(page)
        {
            Title = "Check-In Location";

            // Dependency Services
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);

            // Locations
            CheckInLocations = new ObservableCollection();
            OrderedCheckInLocations = new ObservableCollection();

            // Get current location
            CurrLocation = PermissionsHelper.CurrentLocation;
        }

        public async Task GetCCCheckInLocationsAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            IsNotBusy = false;

            try
            {
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.", true);
                    return;
                }

                var checkInLocations = await dataStore.GetConvenientCareWaitingRoomsAsync();

                // Clear the model for a clean slate
                CheckInLocations.Clear();
                foreach (var item in checkInLocations)
                {
                    // Each room records whether its distance may be shown. Without access,
                    // DistanceFromLocation is not computed and keeps whatever value the store
                    // delivered.
                    item.DisplayDistance = CurrLocation.AccessGranted;
                    item.Instructions = item.Instructions.StripHtml();

                    if (item.DisplayDistance)
                        item.DistanceFromLocation = MapHelper.CalculateDistance(item.Latitude, item.Longitude, CurrLocation.CurrentPosition.Latitude, CurrLocation.CurrentPosition.Longitude, 'M');

                    CheckInLocations.Add(item);
                }

                Sort();
                return;
            }
            catch (Exception ex)
            {
                // Every failure, not-found included, shows this one message; HandleException is
                // not consulted on this path.
                SetError("Sorry", "We are unable to load convenient care check-in locations at the moment. Please wait a few minutes and try again.", true);
                Insights.Report(ex);
                return;
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
            }
        }

        private void Sort()
        {
            OrderedCheckInLocations.Clear();
            // OrderBy on a bool puts false before true, so open rooms come before closed ones;
            // within each group, rooms are ordered by ascending DistanceFromLocation.
            var orderedList = CheckInLocations.OrderBy(location => location.IsClosed).ThenBy(location => location.DistanceFromLocation);

            foreach (var item in orderedList)
                OrderedCheckInLocations.Add(item);
        }
    }
}
