/*
 * Loads the end-user license agreement as HTML for a bound view. GetHTMLCommand runs
 * ExecuteGetHTMLCommand, which checks connectivity, fetches the agreement from the injected
 * IDataStore and stores its Content in HtmlContent, whose setter raises change notification.
 * IsBusy is both the re-entry guard and the command's can-execute condition, so each change to it
 * is followed by ChangeCanExecute.
 */
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin.Forms;
using Xamarin;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class EULAViewModel : BaseViewModel
    {

        /// <summary>
        /// Resolved once in the constructor from DependencyService; every load goes through it.
        /// </summary>
        readonly IDataStore dataStore;
        public EULAViewModel(Page page) : base(page)
        {
            Title = "End-User License Agreement";
            Icon = "ic_launcher.png";

            dataStore = DependencyService.Get<IDataStore>();

        }

        public const string HtmlContentPropertyName = "HtmlContent";

        string htmlContent = string.Empty;
        public string HtmlContent
        {
            get { return htmlContent; }
            set { SetProperty(ref htmlContent, value, HtmlContentPropertyName); }
        }

        Command getHTMLCommand;
        public Command GetHTMLCommand
        {
            get
            {
                // Created lazily on first access and then reused, so ChangeCanExecute reaches the
                // same instance a view bound to.
                return getHTMLCommand ?? (getHTMLCommand = new Command(async () => await ExecuteGetHTMLCommand(), () => { return !IsBusy; }));
            }
        }

        async Task ExecuteGetHTMLCommand()
        {

            if (IsBusy)
                return;

            // Set before the first await so a second tap during the fetch hits the guard above and
            // returns.
            IsBusy = true;
            GetHTMLCommand.ChangeCanExecute();

            try
            {

                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                var eula = await dataStore.GetEULAAsync();

                // A null agreement leaves the previous HtmlContent in place, which starts as an
                // empty string.
                if (eula != null)
                    HtmlContent = eula.Content;
            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Something happened", "We are unable to load the content at the moment. Please wait a few minutes and try again.", "OK");
                Insights.Report(ex);
            }
            finally
            {
                // Runs on every exit, including the offline early return, so the command is always
                // re-enabled.
                IsBusy = false;
                GetHTMLCommand.ChangeCanExecute();
            }

        }
    }
}
