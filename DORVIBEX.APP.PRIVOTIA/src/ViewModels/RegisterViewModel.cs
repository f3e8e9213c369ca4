/*
 * Fetches the registration HTML through GetRegisterAsync and exposes it as HtmlContent, following
 * the same busy, offline and failure handling as PrivacyViewModel. GetHTMLCommand is disabled
 * while IsBusy. A failed or null fetch leaves the previous text in place, and IsNotBusy is not
 * updated here.
 */
using System;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class RegisterViewModel : BaseViewModel
    {
        #region Services

        private readonly IDataStore dataStore;

        #endregion

        #region Properties

        /// <summary>
        /// SetProperty uses this name for HtmlContent change notifications, so it must match the
        /// property.
        /// </summary>
        public const string HtmlContentPropertyName = "HtmlContent";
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
                // Created once, on first access. Its CanExecute is re-read only on the
                // ChangeCanExecute calls in ExecuteGetHTMLCommand.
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
            // A second call while a fetch is running returns immediately, even if it bypasses
            // CanExecute.
            if (IsBusy)
                return;

            IsBusy = true;

            GetHTMLCommand.ChangeCanExecute();
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // The local variable shadows the htmlContent field. Setting HtmlContent through
                // the property raises PropertyChanged, and a null result keeps the old text.
                HtmlContent htmlContent = await dataStore.GetRegisterAsync();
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
                // The finally block also runs after the offline return, so the command is always
                // re-enabled.
                IsBusy = false;
                GetHTMLCommand.ChangeCanExecute();
            }
        }

        #endregion

        #region Ctor

        public RegisterViewModel(Page page)
            : base(page)
        {
            Title = "Register with RENMENO";
            Icon = "ic_launcher.png";

            dataStore = DependencyService.Get<IDataStore>();
        }

        #endregion
    }
}
