/*
 * Fetches FAQs from the injected IDataStore into the flat FAQs collection and rebuilds
 * FAQsGrouped, a per-category grouping, from it. Two commands share the same load steps but use
 * different flags: RefreshCommand is guarded by IsRefreshing, and GetFAQsCommand by IsBusy and
 * IsNotBusy. Each command checks only its own flag. Both replace FAQs in full and then call Sort,
 * which must follow every change to FAQs for the grouped view to match it.
 */
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;
using Xamarin;
using Plugin.Messaging;


namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class FAQsViewModel : BaseViewModel
    {

        readonly IDataStore dataStore;

        public FAQsViewModel(Page page) : base(page)
        {
            Title = "Frequently Asked Questions";

            dataStore = DependencyService.Get<IDataStore>();

            // Created once here and afterwards only cleared and refilled, so bindings to these
            // instances stay valid.
            FAQs = new ObservableCollection<FAQ>();
            FAQsGrouped = new ObservableCollection<Grouping<string, FAQ>>();

        }

        public ObservableCollection<FAQ> FAQs { get; set; }
        public ObservableCollection<Grouping<string, FAQ>> FAQsGrouped { get; set; }

        Command refreshCommand;
        public Command RefreshCommand
        {
            get
            {
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => { return !IsRefreshing; }));
            }
        }

        async Task ExecuteRefreshCommand()
        {

            if (IsRefreshing)
                return;

            // Set before the first await so a repeated invocation during the fetch returns at the
            // guard above.
            IsRefreshing = true;
            RefreshCommand.ChangeCanExecute();

            try
            {

                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                var faqs = await dataStore.GetFAQsAsync();
                // Cleared only after the fetch returns, so a failed fetch leaves the previous list
                // in place.
                FAQs.Clear();

                foreach (var item in faqs)
                {
                    FAQs.Add(item);
                }

                Sort();

            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "refresh FAQs"), "OK");
                Insights.Report(ex);
            }
            finally
            {
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }

        }

        Command getFAQsCommand;
        public Command GetFAQsCommand
        {
            get
            {
                return getFAQsCommand ?? (getFAQsCommand = new Command(async () => await ExecuteGetFAQsCommand(), () => { return !IsBusy; }));
            }
        }

        async Task ExecuteGetFAQsCommand()
        {

            if (IsBusy)
                return;

            IsBusy = true;
            // IsNotBusy is kept as the inverse of IsBusy by hand, here and in the finally block.
            IsNotBusy = false;
            GetFAQsCommand.ChangeCanExecute();

            try
            {

                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }


                var faqs = await dataStore.GetFAQsAsync();
                FAQs.Clear();

                foreach (var item in faqs)
                {
                    FAQs.Add(item);
                }

                Sort();

            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load FAQs"), "OK");
                Insights.Report(ex);
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetFAQsCommand.ChangeCanExecute();
            }

        }

        private void Sort()
        {

            // Cleared first so that repeated calls replace the groups instead of appending
            // duplicates.
            FAQsGrouped.Clear();

            // Sorting before grouping sets both orders: groups appear in the order of their first
            // sorted member, and members keep the sorted order. Example: A (order 1, X), B (order
            // 2, Y), C (order 3, X) gives X [A, C], then Y [B].
            var sorted = from o in FAQs
                         orderby o.DisplayOrder, o.Category
                         group o by o.Category into faqGroup
                         select new Grouping<string, FAQ>(faqGroup.Key, faqGroup);

            foreach (var sortedItem in sorted)
                FAQsGrouped.Add(sortedItem);

        }
    }
}
