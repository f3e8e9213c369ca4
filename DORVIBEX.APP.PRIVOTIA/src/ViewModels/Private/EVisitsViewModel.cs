/*
 * Loads the e-visit list from the IDataStore service into EvisitList, exposes the store's
 * no-e-visits message, and posts e-visit responses. RefreshCommand and GetEvisitListCommand both
 * fetch with GetEVisitsAsync(""), clear the collection and call Sort to refill it. They differ in
 * the flag that guards them and in the alert text for NotFoundException. Every command runs the
 * same steps: guard flag, ChangeCanExecute, connectivity check, store call, HandleException, then
 * a finally block that restores the flags. Alerts go through the page passed to the constructor,
 * while a failed load pops the navigation stack of Application.Current.MainPage.
 */
namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private {
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Plugin.Connectivity;
    using DORVIBEX.APP.PRIVOTIA.Helpers;
    using DORVIBEX.APP.PRIVOTIA.Interfaces;
    using DORVIBEX.APP.PRIVOTIA.Models;
    using Xamarin.Forms;
    using Xamarin;
    using DORVIBEX.APP.PRIVOTIA.Views.Private;
    using System.Windows.Input;

    public class EVisitsViewModel : BaseViewModel {
        readonly IDataStore dataStore;
        /// <summary>
        /// These backing fields are set through SetProperty so bindings see the message and its
        /// visibility change. Sort copies both from the store result.
        /// </summary>
        private bool hasNoEvisitsMessage;
        private string noEvisitsMessage = "";

        /// <summary>
        /// The properties below create each command on first access and then cache it, so
        /// ChangeCanExecute reaches the same instance the view bound to.
        /// </summary>
        Command refreshCommand, getEvisitListCommand, evisitResponseCommand;



        public EVisitsResult EVisits { get; set; }
        public string NoEvisitsMessage
        {
            get { return noEvisitsMessage;}
            set { SetProperty(ref noEvisitsMessage, value); }
        }
        public bool HasNoEvisitsMessage
        {
            get { return hasNoEvisitsMessage; }
            set { SetProperty(ref hasNoEvisitsMessage, value); }
        }


        /// <summary>
        /// Evisit list result
        /// </summary>
        public ObservableCollection<EvisitListResult> EvisitList { get; set; }


        public EVisitsViewModel(Page page) : base(page) {
            dataStore = DependencyService.Get<IDataStore>();
            EvisitList = new ObservableCollection<EvisitListResult>();
            // Unlike the other commands, the tap command is built here in the constructor and
            // exposed through a getter-only property.
            onResponsetTappedCommand = new Command(OnResponseTapped);
        }

        public Command RefreshCommand {
            get {
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(),() => !IsRefreshing));
            }
        }

        async Task ExecuteRefreshCommand()
        {
            // Refresh sets IsBusy as well as IsRefreshing, so the CanExecute of
            // GetEvisitListCommand and EvisitResponseCommand returns false while it runs.
            if (IsRefreshing) return;
            IsBusy = true;
            IsNotBusy = false;
            IsRefreshing = true;
            RefreshCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // The list is cleared only after the await returns, so a failed fetch leaves the
                // previous items in place.
                EVisits = await dataStore.GetEVisitsAsync("");
                EvisitList.Clear();
                Sort();
            }
            catch (Exception ex)
            {
                // The exact-type comparison matches NotFoundException itself but not a type
                // derived from it; such an exception falls through to HandleException.
                if (ex.GetType() == typeof (NotFoundException))
                {
                    await page.DisplayAlert("E-Visits", "You have no E-Visits at this time.", "OK");
                    // The finally block still runs after this return and resets the flags.
                    await Application.Current.MainPage.Navigation.PopAsync();
                    return;
                }

                // When HandleException returns false, a generic alert is shown, the error is
                // reported to Insights and the screen is popped.
                if (!await HandleException(ex))
                {
                    await page.DisplayAlert("Sorry", $"We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK"); 
                    Insights.Report(ex);
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }


        public Command GetEvisitListCommand
        {
            get
            {
                return getEvisitListCommand ?? (getEvisitListCommand = new Command(async () => await ExecuteGetEvisitListCommand(),
                           () => { return !IsBusy; }));
            }
        }

        async Task ExecuteGetEvisitListCommand()
        {
            if (IsBusy) return;
            IsBusy = true;
            IsNotBusy = false;
            GetEvisitListCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                EVisits = await dataStore.GetEVisitsAsync("");
                EvisitList.Clear();
                Sort();
            }
            catch (Exception ex)
            {
                if (ex.GetType() == typeof(NotFoundException))
                {
                    await page.DisplayAlert("Appointment Records", "You have no appointments at this time.", "OK");
                    await Application.Current.MainPage.Navigation.PopAsync();
                    return;
                }

                if (!await HandleException(ex))
                {
                    await page.DisplayAlert("Sorry", $"We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex);
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetEvisitListCommand.ChangeCanExecute();
            }
        }

        public Command EvisitResponseCommand {
            get {
                return evisitResponseCommand ?? (evisitResponseCommand = new Command(
                     async (object newEvisitResponse) => await ExecuteEvisitResponseCommand(newEvisitResponse),
                           (object newEvisitResponse) => { return !IsBusy; }));
            }
        }

        /// <summary>
        /// A non-null parameter that is not an EvisitResponse throws InvalidCastException inside
        /// the try and is handled by the catch block. The store's returned result is discarded, so
        /// EvisitList is not updated here.
        /// </summary>
        async Task ExecuteEvisitResponseCommand(object newEvisitResponse)
        {
            if (IsBusy) return;
            IsBusy = true;
            EvisitResponseCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                await dataStore.PostEvisitResponseAsync((EvisitResponse)newEvisitResponse);
            }
            catch (Exception ex)
            {
                if (!await HandleException(ex))
                {
                    await page.DisplayAlert("Sorry", $"We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                EvisitResponseCommand.ChangeCanExecute();
            }
        }

        ICommand onResponsetTappedCommand;
        public ICommand OnResponsetTappedCommand {
            get { return onResponsetTappedCommand; }
        }

        /// <summary>
        /// Only warns when offline; it makes no data call or navigation of its own.
        /// </summary>
        async void OnResponseTapped(object sender) {
            if (!CrossConnectivity.Current.IsConnected) {
                await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
            }
        }

        /// <summary>
        /// Nothing is reordered here. The method copies the no-e-visits flag and message from
        /// EVisits, then appends each EvisitListResult in the order the store returned them.
        /// Callers clear EvisitList first, so it ends up mirroring EVisits.EvisitList, or empty
        /// when that list is null.
        /// </summary>
        private void Sort() 
        {
            HasNoEvisitsMessage = EVisits.HasNoEvisitsMessage;
            NoEvisitsMessage = EVisits.NoEvisitsMessage;

            if (EVisits?.EvisitList == null) return;
            foreach (var evisitListResult in EVisits.EvisitList)
            {
                EvisitList.Add(evisitListResult);
            }            
        }
    }
}
