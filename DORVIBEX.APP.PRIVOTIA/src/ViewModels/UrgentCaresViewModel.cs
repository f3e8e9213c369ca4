/*
 * Loads urgent care sites, computes each one's distance from the user when location access is
 * granted, and exposes them in load order and sorted by distance. GetUrgentCaresAsync clears and
 * refills both collections from LoadCaresAsync, which subclasses can override. CalculateDistance
 * redoes the distances and the sorted list for sites already loaded. OnCallTappedCommand asks for
 * confirmation and then dials a site's number. CurrLocation must be assigned before loading or
 * recalculating, since both read it.
 */
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Plugin.Connectivity;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
  public class UrgentCaresViewModel : BaseViewModel
  {
    private readonly IDataStore dataStore;
    public ObservableCollection<UrgentCare> UrgentCares { get; set; }
    /// <summary>
    /// Holds the same UrgentCare objects as UrgentCares, sorted by DistanceFromLocation ascending;
    /// OrderBy is stable, so sites at equal distances keep their load order.
    /// </summary>
    public ObservableCollection<UrgentCare> OrderedUrgentCares { get; set; }
    public LocationAndPermission CurrLocation { get; set; }

    public UrgentCaresViewModel(Page page) : base(page) {
      Title = "Urgent Cares";
      dataStore = DependencyService.Get<IDataStore>();

      UrgentCares = new ObservableCollection<UrgentCare>();
      OrderedUrgentCares = new ObservableCollection<UrgentCare>();


      onCallTappedCommand = new Command(OnCallTapped);
    }

    public async Task<bool> GetUrgentCaresAsync() {
      if (IsBusy)
        return false;

      IsBusy = true;
      IsNotBusy = false;

      try {
        // check if we have connectivity
        if (!CrossConnectivity.Current.IsConnected) {
          await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
          return false;
        }

        // Both collections are cleared before the await, so the bound lists are empty while
        // loading and stay empty or partly filled if loading fails.
        UrgentCares.Clear();
        OrderedUrgentCares.Clear();
        var results = await LoadCaresAsync();
        foreach (var UrgentCare in results) {
                    // Without access, DisplayDistance is false and DistanceFromLocation is left as
                    // the loaded object had it.
                    UrgentCare.DisplayDistance = CurrLocation.AccessGranted;
                    if (UrgentCare.DisplayDistance) {
                        UrgentCare.DistanceFromLocation = MapHelper.CalculateDistance(UrgentCare.Latitude, 
                            UrgentCare.Longitude, 
                            CurrLocation.CurrentPosition.Latitude, 
                            CurrLocation.CurrentPosition.Longitude, 'M');
                    }
          UrgentCares.Add(UrgentCare);
                }

        foreach (var UrgentCare in UrgentCares.OrderBy(l => l.DistanceFromLocation)) {
          OrderedUrgentCares.Add(UrgentCare);
        }

        return true;
      }
      catch (Exception ex) {
        await page.DisplayAlert("Sorry", "We are unable to load urgent care locations at the moment. Please wait a few minutes and try again.", "OK");
        Insights.Report(ex, Xamarin.Insights.Severity.Warning);
      }
      finally {
        IsBusy = false;
        IsNotBusy = true;
      }

      return false;
    }

    /// <summary>
    /// The sites this list shows; the convenient care list loads its own.
    /// </summary>
    protected virtual async Task<IEnumerable<UrgentCare>> LoadCaresAsync() {
      return await dataStore.GetUrgentCaresAsync();
    }

    #region Commands
    private readonly ICommand onCallTappedCommand;
    public ICommand OnCallTappedCommand {
      get { return onCallTappedCommand; }
    }
    /// <summary>
    /// sender is the command parameter; anything other than an UrgentCare with a non-blank phone
    /// number is ignored.
    /// </summary>
    private async void OnCallTapped(object sender) {
      var urgentCare = sender as UrgentCare;
      if (urgentCare != null && !string.IsNullOrWhiteSpace(urgentCare.PhoneNumber)) {
        var phoneToCall = urgentCare.PhoneNumber.SafeTrim();
        // Each run of ten consecutive digits is regrouped for display only, for example
        // "5551234567" becomes "(555) 123-4567"; the dialer still receives the trimmed,
        // unformatted number.
        var phone = Regex.Replace(phoneToCall, "(\\d{3})(\\d{3})(\\d{4})", "($1) $2-$3");

        if (await page.DisplayAlert(urgentCare.Name, $"Call this location at {phone:(###) ###-####}?", "YES", "NO")) {
          var phoneDialer = MessagingPlugin.PhoneDialer;
          // Nothing happens when the device cannot place calls.
          if (phoneDialer.CanMakePhoneCall)
            phoneDialer.MakePhoneCall(phoneToCall);
        }
      }
    }
    #endregion
    /// <summary>
    /// Unlike GetUrgentCaresAsync, the no-access branch sets every distance to 0, so the stable
    /// sort leaves the ordered list in load order.
    /// </summary>
    public void CalculateDistance() {
      if (CurrLocation.AccessGranted) {
                foreach (var UrgentCare in UrgentCares) {
                    UrgentCare.DistanceFromLocation = MapHelper.CalculateDistance(UrgentCare.Latitude,
                        UrgentCare.Longitude,
                        CurrLocation.CurrentPosition.Latitude,
                        CurrLocation.CurrentPosition.Longitude, 'M');
                }
            }
            else {
                foreach (var UrgentCare in UrgentCares) {
                    UrgentCare.DistanceFromLocation = 0;
                }
            }
            OrderedUrgentCares.Clear();
            foreach (var UrgentCare in UrgentCares.OrderBy(l => l.DistanceFromLocation)) {
                OrderedUrgentCares.Add(UrgentCare);
            }
        }

    }
}
