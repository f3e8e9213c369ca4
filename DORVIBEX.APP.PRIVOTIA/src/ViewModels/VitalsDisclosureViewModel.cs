namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    /// <summary>
    /// Holds the vitals disclosure HTML that the page is given.
    /// </summary>
    public class VitalsDisclosureViewModel : SimpleViewModel
    {
        private string htmlContent = string.Empty;
        public string HtmlContent
        {
            get { return htmlContent; }
            set { SetProperty(ref htmlContent, value); }
        }
    }
}
