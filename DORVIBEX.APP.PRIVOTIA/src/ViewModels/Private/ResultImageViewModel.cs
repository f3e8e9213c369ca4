/*
 * Builds the address of a result image page for one accession number so the view can load it as
 * HTML. When online, GetHTMLCommand combines the service base URL, a relative path holding the
 * accession number, and the app token into HtmlSource. No request is made here. IsBusy and
 * ChangeCanExecute keep the command disabled while it runs.
 */
using System;
using Xamarin.Forms;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class ResultImageViewModel : BaseViewModel
    {
        #region Fields and Properties
        private readonly IDataStore dataStore;

        public const string HtmlContentPropertyName = "HtmlContent";
        private string htmlContent = string.Empty;
        public string HtmlContent
        {
            get { return htmlContent; }
            // The name constant is passed so that listeners are notified under HtmlContent.
            set { SetProperty(ref htmlContent, value, HtmlContentPropertyName); }
        }

        public const string HtmlSourcePropertyName = "HtmlSource";
        private string htmlSource = string.Empty;
        public string HtmlSource
        {
            get { return htmlSource; }
            // Assigning a new address raises the change notification under HtmlSource, which is
            // how bound controls learn of it.
            set { SetProperty(ref htmlSource, value, HtmlSourcePropertyName); }
        }


        private Command getHTMLCommand;

        /// <summary>
        /// Inserted into the path by plain interpolation without escaping, so it must already be
        /// usable as a URL path segment.
        /// </summary>
        public string AccessionNumber = string.Empty;

        #endregion
        public ResultImageViewModel(Page page, string accessionNumber) : base(page)
        {
            Title = "Result";
            dataStore = DependencyService.Get<IDataStore>();
            AccessionNumber = accessionNumber;
        }

        #region PUBLIC: Get HTML

        public Command GetHTMLCommand
        {
            get
            {
                return getHTMLCommand ?? (getHTMLCommand = new Command(async () => await ExecuteGetHTMLCommand(),
                                                                () => !IsBusy));
            }
        }

        async System.Threading.Tasks.Task ExecuteGetHTMLCommand()
        {
            //Get Html

            if (IsBusy)
                return;

            IsBusy = true;
            GetHTMLCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                }
                else
                {
                    var RELATIVE_URL = $"api/portal/resultimage/{AccessionNumber}";
                    // Example: for accession number A1 the result is the base URL, then
                    // api/portal/resultimage/A1, then ?token= and the token. No slash is added
                    // after the base URL, so it must end with one.
                    HtmlSource = $"{HttpService.BaseUrl}{RELATIVE_URL}?token={App.Token}";
                }
            }
            catch (Exception e)
            {
                // Every exception shows this alert and is reported to Insights; no HandleException
                // call filters it first.
                await page.DisplayAlert(
                    "Sorry",
                    "We are unable to load result at the moment. Please wait a few minutes and try again.",
                    "OK");
                Xamarin.Insights.Report(e);
            }
            finally
            {
                IsBusy = false;
                GetHTMLCommand.ChangeCanExecute();
            }

        }

        #endregion
    }
}
