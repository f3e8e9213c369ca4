/*
 * Loads news items from the data store into the bindable News collection through two commands that
 * use separate guards. GetNewsCommand uses IsBusy and IsNotBusy, and when the result is empty it
 * tells the user and pops a page. RefreshCommand uses IsRefreshing and only reloads. Both commands
 * check connectivity first, alert and return when offline, and on any exception show an apology
 * alert and report the exception to Insights. Each command sets its flag, calls ChangeCanExecute
 * so bound controls disable, and resets both in finally.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Views;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class NewsViewModel : BaseViewModel
    {
        #region Services

        private readonly IDataStore dataStore;

        #endregion

        #region Commands

        private Command refreshCommand;
        public Command RefreshCommand
        {
            get
            {
                // The command is created once, on first access. Its CanExecute delegate is only
                // re-read when ChangeCanExecute is called, which ExecuteRefreshCommand does on
                // entry and again in finally.
                return refreshCommand ??
                    (refreshCommand = new Command(
                        async () =>
                        {
                            await ExecuteRefreshCommand();
                        },
                        () =>
                        {
                            return !IsRefreshing;
                        })
                    );
            }
        }

        private async Task ExecuteRefreshCommand()
        {
            // This re-entrancy guard covers callers that invoke the method directly or race the
            // CanExecute check. A second call during a refresh returns immediately.
            if (IsRefreshing)
                return;

            IsRefreshing = true;
            RefreshCommand.ChangeCanExecute();
            try
            {
                // Returning here still runs the finally block, so IsRefreshing is cleared and the
                // command is re-enabled.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                var news = await dataStore.GetNewsAsync();
                // Clear runs only after GetNewsAsync has returned, so a failed fetch leaves the
                // previous items in place. A successful fetch replaces them item by item.
                News.Clear();
                foreach (var item in news)
                    News.Add(item);
            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", String.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "refresh news"), "OK");
                Insights.Report(ex);
            }
            finally
            {
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }

        private Command getNewsCommand;
        public Command GetNewsCommand
        {
            get
            {
                // Its CanExecute reads IsBusy, not IsRefreshing, so a load and a refresh are not
                // blocked by each other.
                return getNewsCommand ??
                    (getNewsCommand = new Command(
                        async () =>
                        {
                            await ExecuteGetNewsCommand();
                        },
                        () =>
                        {
                            return !IsBusy;
                        })
                    );
            }
        }

        async Task ExecuteGetNewsCommand()
        {
            if (IsBusy)
                return;

            // IsNotBusy is kept as the inverse of IsBusy by hand here and in finally.
            IsBusy = true;
            IsNotBusy = false;
            GetNewsCommand.ChangeCanExecute();
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                var news = await dataStore.GetNewsAsync();
                News.Clear();
                foreach (var item in news)
                    News.Add(item);

                // Count is never negative, so this only fires on an empty result. It pops
                // Application.Current.MainPage's navigation stack, not this page's own Navigation.
                if (News.Count <= 0)
                {
                    await page.DisplayAlert("No News", "There are no news at this time. Please check back later.", "OK");
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", String.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load news"), "OK");
                Insights.Report(ex);
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetNewsCommand.ChangeCanExecute();
            }
        }

        #endregion

        /// <summary>
        /// A plain auto-property: replacing the instance raises no PropertyChanged, so both
        /// commands refill the existing collection instead.
        /// </summary>
        public ObservableCollection<News> News { get; set; }
        public ObservableCollection<Grouping<string, News>> NewsGrouped { get; set; }


        public NewsViewModel(Page page)
            : base(page)
        {
            Title = "News";

            dataStore = DependencyService.Get<IDataStore>();

            News = new ObservableCollection<News>();
            NewsGrouped = new ObservableCollection<Grouping<string, News>>();
        }


        /// <summary>
        /// Sorts by Posted then Title, then groups by Posted. GroupBy keeps source order, so groups
        /// come out in ascending Posted order with titles sorted inside each group. Each group's
        /// key is Posted.ToString(). For example, items with titles "B" and "A" and an equal Posted
        /// value form one group ordered A then B.
        /// </summary>
        void Sort()
        {
            NewsGrouped.Clear();
            var sorted = from newsItem in News
                         orderby newsItem.Posted, newsItem.Title
                         group newsItem by newsItem.Posted into newsGroup
                         select new Grouping<string, News>(newsGroup.Key.ToString(), newsGroup);
            foreach (var value in sorted)
                NewsGrouped.Add(value);
        }

    }
}
