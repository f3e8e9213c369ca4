/*
 * Fetches orders from the shared IDataStore into Orders and rebuilds OrdersGrouped, one group per
 * DateCreatedShort value, newest first. RefreshCommand, guarded by IsRefreshing, and
 * GetOrdersCommand, guarded by IsBusy and IsNotBusy, perform the same load: connectivity check,
 * fetch, refill, then Sort. Each sets its flag with ChangeCanExecute before the fetch and clears
 * it in finally, so the command is enabled again whatever the outcome. Failures go to
 * HandleException first and fall back to a generic alert plus an Insights report.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using Plugin.Connectivity;
using Plugin.Settings;

using Xamarin.Forms;

using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class OrderViewModel : BaseViewModel
    {
        #region Private Variables
        private readonly IDataStore dataStore;
        private Command refreshCommand;
        private Command getOrdersCommand;
        #endregion

        #region Public Properties
        /// <summary>
        /// Orders
        /// </summary>
        public ObservableCollection<Order> Orders { get; set; }

        /// <summary>
        /// Orders Grouped by Date Created
        /// </summary>
        public ObservableCollection<Grouping<DateTime?, Order>> OrdersGrouped { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DORVIBEX.APP.PRIVOTIA.ViewModels.Private.OrderViewModel"/> class.
        /// </summary>
        /// <param name="page">Page.</param>
        public OrderViewModel(Page page) : base(page)
        {
            // Get Local Resources
            Title = "My Orders";

            // Data Source
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);

            // Collections
            Orders = new ObservableCollection<Order>();
            // Keys are nullable dates, so orders without a DateCreatedShort value can form their
            // own group.
            OrdersGrouped = new ObservableCollection<Grouping<DateTime?, Order>>();
        }
        #endregion

        #region RefreshCommand
        public Command RefreshCommand
        {
            get
            {
                // Created on first access and cached; CanExecute reads IsRefreshing and is
                // re-evaluated only after ChangeCanExecute.
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => !IsRefreshing));
            }
        }

        async Task ExecuteRefreshCommand()
        {
            // Prevent Multiple Executions
            if (IsRefreshing)
            {
                return;
            }

            // Indictate Loading
            IsRefreshing = true;
            // Disables this command for bound controls while the load runs.
            RefreshCommand.ChangeCanExecute();

            try
            {
                #region Offline
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    // The finally block still runs after this return, so IsRefreshing is reset.
                    return;
                }
                #endregion

                // Reload Order List
                var orders = await dataStore.GetOrdersAsync();

                // Clear Existing Data
                Orders.Clear();
                // Refilled into the existing collection, not replaced, so bindings see the change
                // events.
                foreach (var order in orders)
                {
                    Orders.Add(order);
                }
                // The grouped view is built from Orders, so it must be rebuilt after the flat list
                // is complete.
                Sort();
            }
            catch (Exception ex)
            {
                // Only when HandleException returns false are the generic alert and the Insights
                // report used.
                if (!await HandleException(ex, false, true, "orders"))
                {
					await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "refresh orders"), "OK");
					Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                // Clear Indicators
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }
        #endregion

        #region GetItemsCommand
        public Command GetOrdersCommand
        {
            get
            {
                return getOrdersCommand ?? (getOrdersCommand = new Command(async () => await ExecuteGetOrdersCommand(), () => !IsBusy));
            }
        }

        async Task ExecuteGetOrdersCommand()
        {   
            // Prevent Multiple Executions
            if (IsBusy)
            {
                return;
            }

            // Indictate Loading
            IsBusy = true;
            // IsNotBusy is kept as the inverse of IsBusy for bindings that need the opposite flag.
            IsNotBusy = false;
            GetOrdersCommand.ChangeCanExecute();

            try
            {
                #region Offline
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }
                #endregion

                // Load Items
                var orders = await dataStore.GetOrdersAsync();

                // Clear Existing Data
                Orders.Clear();
                foreach (var order in orders)
                {
                    Orders.Add(order);
                }
                Sort();
            }
            catch (Exception ex)
            {
                if (!await HandleException(ex, false, true, "orders"))
                {
					await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load orders"), "OK");
					Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                // Clear Indicators
                IsBusy = false;
                IsNotBusy = true;
                // Re-enables the command for bound controls once IsBusy is false.
                GetOrdersCommand.ChangeCanExecute();
            }
        }
        #endregion

        /// <summary>
        /// Clears and rebuilds the date groups from Orders.
        /// </summary>
        private void Sort()
        {
            // Sort By Date Created, Newest First
            OrdersGrouped.Clear();
            // Sorting descending before GroupBy puts the latest date's group first, because
            // GroupBy keeps first-appearance order. The default comparer ranks a null date below
            // any value, so orders without a date end up in the last group. Two orders on one day
            // and one on an earlier day give two groups: the later day with two orders, then the
            // earlier day with one.
            foreach (var ordersGroup in Orders.OrderByDescending(order => order.DateCreatedShort).GroupBy(order => order.DateCreatedShort))
            {
                // Each group is keyed by its date, with the orders for that date as its items.
                OrdersGrouped.Add(new Grouping<DateTime?, Order>(ordersGroup.Key, ordersGroup));
            }
        }
    }
}
