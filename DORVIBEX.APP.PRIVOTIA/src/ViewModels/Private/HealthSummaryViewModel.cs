/*
 * Loads a health summary as HTML and exposes it through the HtmlContent binding. GetHTMLCommand
 * runs ExecuteGetHTMLCommand, which checks connectivity, fetches the markup from the shared
 * IDataStore, unescapes it and strips image tags before assigning it. IsBusy both blocks a second
 * concurrent load and drives the command's CanExecute, so it is set before the fetch and cleared
 * in finally, each time followed by ChangeCanExecute.
 */
using System;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

using Plugin.Connectivity;

using Xamarin.Forms;

using DORVIBEX.APP.PRIVOTIA.Interfaces;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    /// <summary>
    /// HealthSummaryViewModel Class
    /// </summary>
    public class HealthSummaryViewModel : BaseViewModel
    {
        #region Private Variables
        private readonly IDataStore dataStore;
        private Command getHTMLCommand;
        #endregion

        #region Public Properties
        /// <summary>
        /// Binding Name
        /// </summary>
        public const string HtmlContentPropertyName = "HtmlContent";

        /// <summary>
        /// HtmlContent
        /// </summary>
        public string HtmlContent
        {
            get
            {
               return htmlContent;
            }
            set
            {
                SetProperty(ref htmlContent, value, HtmlContentPropertyName);
            }
        }
        /// <summary>
        /// Starts as an empty string rather than null, so a binding reads empty text until the
        /// first successful load.
        /// </summary>
        private string htmlContent = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DORVIBEX.APP.PRIVOTIA.ViewModels.Private.HealthSummaryViewModel"/> class.
        /// </summary>
        /// <param name="page">Page.</param>
        public HealthSummaryViewModel(Page page) : base(page)
        {
            // Get Local Resources
            Title = "Health Summary";
            // GlobalInstance makes DependencyService return one shared IDataStore instance to
            // every caller instead of a new one.
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Gets the HTML Command.
        /// </summary>
        /// <value>The HTML Command.</value>
        public Command GetHTMLCommand
        {
            get
            {
                // Created on first access and then reused. The CanExecute predicate reads IsBusy,
                // but bound controls only re-evaluate it when ChangeCanExecute is called.
                return getHTMLCommand ?? (getHTMLCommand = new Command(async () => await ExecuteGetHTMLCommand(), () => !IsBusy));
            }
        }

        async Task ExecuteGetHTMLCommand()
        {   
            // Prevent Multiple Executions
            if (IsBusy)
            {
                return;
            }

            // Indictate Loading
            IsBusy = true;
            GetHTMLCommand.ChangeCanExecute();

            try
            {
                #region Offline
                // Returning here still runs the finally block, so IsBusy is cleared and the
                // command is enabled again.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }
                #endregion

                string htmlContentResult = await dataStore.GetHealthSummaryAsync();

                // A null result leaves the previously shown HtmlContent unchanged.
                if (htmlContentResult != null)
                {
                    // Unescape turns escape sequences in the payload, such as a backslash followed
                    // by n, into real characters before the tag pattern is matched.
                    htmlContentResult = Regex.Unescape(htmlContentResult);
                    // Removes each img tag that has at least one whitespace-led attribute, plus an
                    // optional closing tag after it, in any letter case; for example <IMG
                    // src="a.png"></img> is removed entirely, while a bare <img> with no
                    // attributes does not match.
                    htmlContentResult = Regex.Replace(htmlContentResult, @"<img\s[^>]*>(?:\s*?</img>)?", "", RegexOptions.IgnoreCase);
                    HtmlContent = htmlContentResult;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the fetch or the regex steps shows this generic alert, then
                // reports the exception through Xamarin.Insights.
                await page.DisplayAlert("Something happened", "We are unable to load the content at the moment. Please wait a few minutes and try again.", "OK");
                Xamarin.Insights.Report(ex);
            }
            finally
            {
                // Clear Loading
                IsBusy = false;
                GetHTMLCommand.ChangeCanExecute();
            }
        }
        #endregion
    }
}
