/*
 * Loads vital signs from IDataStore into Vitals and rebuilds VitalsGrouped, a date-keyed grouping
 * the view can bind to. RefreshCommand and GetVitalsCommand run the same steps: fetch, clear,
 * refill, then Sort. Refresh is guarded by IsRefreshing, and the other command by IsBusy and
 * IsNotBusy. Connectivity is checked before each fetch, and a failure goes first to
 * HandleException and then to an alert and an Insights report.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;
using Xamarin;
using DORVIBEX.APP.PRIVOTIA.Interfaces;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class VitalViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;
        /// <summary>
        /// Both commands are created lazily and cached, so ChangeCanExecute reaches the instance
        /// bound in the view.
        /// </summary>
        Command refreshCommand, getVitalsCommand;

        public ObservableCollection<Vital> Vitals { get; set; }

        public ObservableCollection<Grouping<DateTime?, Vital>> VitalsGrouped { get; set; }


        public VitalViewModel(Page page) : base(page)
        {
            Title = "Vitals";

            dataStore = DependencyService.Get<IDataStore>();

            Vitals = new ObservableCollection<Vital>();

            VitalsGrouped = new ObservableCollection<Grouping<DateTime?, Vital>>();
        }

        public Command RefreshCommand
        {
            get
            {
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(),
                           () => { return !IsRefreshing; }));
            }
        }

        async Task ExecuteRefreshCommand()
        {
            // Refresh leaves IsBusy untouched, so a running GetVitalsCommand does not block it,
            // and the reverse is also true.
            if (IsRefreshing) return;

            IsRefreshing = true;
            RefreshCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // The old items are cleared after the await, so the list keeps its items if the load
                // throws.
                var vitals = await dataStore.GetVitalsAsync("");
                Vitals.Clear();
                foreach (var vital in vitals)
                {
                    Vitals.Add(vital);
                }
                Sort();
            }
            catch (Exception ex)
            {
                // When HandleException returns false, the refresh-specific alert is shown and the
                // error is reported. The finally block resets IsRefreshing on every path,
                // including the offline return.
                if (!await HandleException(ex, false, true, new[] {"vitals"}))
                {
                    await page.DisplayAlert("Sorry",$"We are unable to refresh vitals at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Execute Get Vitals Command
        /// </summary>
        public Command GetVitalsCommand
        {
            get
            {
                return getVitalsCommand ?? (getVitalsCommand = new Command(async () => await ExecuteGetVitalsCommand(),
                           () => { return !IsBusy; }));
            }
        }

        async Task ExecuteGetVitalsCommand()
        {
            // This path sets IsBusy and IsNotBusy together, so bindings on either flag see the
            // load.
            if (IsBusy) return;
            IsBusy = true;
            IsNotBusy = false;
            GetVitalsCommand.ChangeCanExecute();

            try
            {   
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                var vitals = await dataStore.GetVitalsAsync("");
                Vitals.Clear();
                foreach (var vital in vitals)
                {
                    Vitals.Add((vital));
                }
                Sort();
            }
            catch (Exception ex)
            {
                if (!await HandleException(ex, false, true, new[] {"vitals"}))
                {
                    await page.DisplayAlert("Sorry", $"We are unable to load vitals at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetVitalsCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Sorts by Group, then by DateTaken, and groups by DateTaken. Groups keep the order in
        /// which their key first appears in the sorted sequence. Example: A(Group 1, D2), B(Group
        /// 1, D1) and C(Group 2, D1) sort to B, A, C. That gives group D1 holding B then C,
        /// followed by group D2 holding A.
        /// </summary>
        void Sort()
        {
            // The collection is cleared first, so each call rebuilds the grouping from the current
            // Vitals.
            VitalsGrouped.Clear();

            foreach (var vitalsGroup in from vital in Vitals orderby vital.Group,vital.DateTaken group vital by vital.DateTaken into vitalsGroup select vitalsGroup)
            {
                VitalsGrouped.Add(new Grouping<DateTime?, Vital>(vitalsGroup.Key, vitalsGroup));
            }
        }
    }
}
