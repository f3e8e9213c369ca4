/*
 * Loads a disclaimer's HTML from an embedded resource into HtmlContent on command. Each subclass
 * only fixes the page title and the resource file.
 */
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Resources;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    /// <summary>
    /// A disclaimer whose HTML ships with the app as a resource; no endpoint serves these texts.
    /// </summary>
    public abstract class DisclaimerViewModel : BaseViewModel
    {
        private readonly string resourceName;

        protected DisclaimerViewModel(Page page, string title, string resourceName) : base(page)
        {
            Title = title;
            // A file name, such as "PaymentsDisclaimer.html", which AppResources prefixes with the
            // resources namespace to find the embedded stream.
            this.resourceName = resourceName;
        }

        /// <summary>
        /// Starts empty rather than null, so a binding gets a string before the load finishes.
        /// </summary>
        private string htmlContent = string.Empty;
        public string HtmlContent
        {
            get { return htmlContent; }
            set { SetProperty(ref htmlContent, value, "HtmlContent"); }
        }

        private Command getHTMLCommand;
        public Command GetHTMLCommand
        {
            get { return getHTMLCommand ?? (getHTMLCommand = new Command(async () => await ExecuteGetHTMLCommand(), () => !IsBusy)); }
        }

        private async Task ExecuteGetHTMLCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // ChangeCanExecute re-runs the !IsBusy check, so bound controls disable during the
            // read. The finally block enables them again even when reading throws, for instance on
            // a resource name that is not embedded.
            GetHTMLCommand.ChangeCanExecute();
            try
            {
                HtmlContent = await AppResources.ReadTextAsync(resourceName);
            }
            finally
            {
                IsBusy = false;
                GetHTMLCommand.ChangeCanExecute();
            }
        }
    }

    /// <summary>
    /// The urgent care or, with isConvenient, the convenient care disclaimer.
    /// </summary>
    public class CareDisclaimerViewModel : DisclaimerViewModel
    {
        /// <summary>
        /// True gives the "Convenient Care" title and ConvenientCareDisclaimer.html; false gives
        /// the urgent care pair.
        /// </summary>
        public CareDisclaimerViewModel(Page page, bool isConvenient)
            : base(page, isConvenient ? "Convenient Care" : "Urgent Care",
                   isConvenient ? "ConvenientCareDisclaimer.html" : "UrgentCareDisclaimer.html")
        {
        }
    }

    public class PaymentsDisclaimerViewModel : DisclaimerViewModel
    {
        public PaymentsDisclaimerViewModel(Page page) : base(page, "Payments", "PaymentsDisclaimer.html")
        {
        }
    }
}
