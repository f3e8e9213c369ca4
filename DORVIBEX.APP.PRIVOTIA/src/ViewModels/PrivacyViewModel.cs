/*
 * Fetches the privacy notice HTML from the data store and exposes it through HtmlContent for
 * binding. GetHTMLCommand is disabled while IsBusy. The fetch alerts and returns when offline, and
 * on failure alerts and reports to Insights. IsBusy is cleared and CanExecute refreshed in finally
 * on every path. Unlike NewsViewModel, this class does not update IsNotBusy.
 */
using System;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class PrivacyViewModel : BaseViewModel
    {
        #region Services

        private readonly IDataStore dataStore;

        #endregion

        #region Properties

        /// <summary>
        /// This name is passed to SetProperty, so change notifications for HtmlContent carry
        /// exactly this string.
        /// </summary>
        public const string HtmlContentPropertyName = "HtmlContent";
        /// <summary>
        /// Stays empty until a fetch succeeds. It keeps its previous value when the store returns
        /// null or the fetch throws.
        /// </summary>
        private string htmlContent = string.Empty;
        public string HtmlContent
        {
            get { return htmlContent; }
            set { SetProperty(ref htmlContent, value, HtmlContentPropertyName); }
        }

        #endregion

        #region Commands

        private Command getHTMLCommand;
        public Command GetHTMLCommand
        {
            get
            {
                return getHTMLCommand ??
                       (getHTMLCommand = new Command(
                            async () =>
                            {
                                await ExecuteGetHTMLCommand();
                            },
                            () =>
                            {
                                return !IsBusy;
                            })
                       );
            }
        }

        /// <summary>
        /// Get HTML Content of this page.
        /// </summary>
        /// <returns>Awaitable</returns>
        private async System.Threading.Tasks.Task ExecuteGetHTMLCommand()
        {
            if (IsBusy)
                return;

            // IsBusy is set before ChangeCanExecute so the CanExecute delegate reads the busy
            // state and disables the command.
            IsBusy = true;

            GetHTMLCommand.ChangeCanExecute();
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // The local htmlContent shadows the field of the same name. Assigning through the
                // HtmlContent property raises PropertyChanged, while a null model leaves the
                // current text untouched.
                HtmlContent htmlContent = await dataStore.GetPrivacyAsync();
                if (htmlContent != null)
                    HtmlContent = htmlContent.Content;
            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Something happened", "We are unable to load the content at the moment. Please wait a few minutes and try again.", "OK");
                Insights.Report(ex);
            }
            finally
            {
                // This runs after the offline return as well, so the command never stays disabled.
                IsBusy = false;
                GetHTMLCommand.ChangeCanExecute();
            }
        }

        #endregion

        #region Ctor

        public PrivacyViewModel(Page page)
            : base(page)
        {
            Title = "Privacy Notice";
            Icon = "ic_launcher.png";

            dataStore = DependencyService.Get<IDataStore>();
        }

        #endregion
    }
}
