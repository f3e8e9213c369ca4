/*
 * Shows the payments disclaimer as HTML from its view model, fetching it when the page appears,
 * and closes the modal page when the user accepts. Links tapped in the web view go to the device's
 * external handler instead of loading in place. Each lifecycle step is logged to analytics under
 * one fixed page name.
 */
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class PaymentsDisclaimerPage : ContentPage
    {
        private readonly string pageName = "PaymentsDisclaimerPage";
        PaymentsDisclaimerViewModel viewModel;
        public PaymentsDisclaimerPage()
        {
            InitializeComponent();

            this.AutomationId = this.pageName;
            BindingContext = viewModel = new PaymentsDisclaimerViewModel(this);
            // Only http (which also matches https) and mailto links are intercepted. Cancelling
            // keeps the web view on the disclaimer, and a failure to open the link is ignored.
            htmlWebView.Navigating += (s, e) =>
            {
                if (e.Url.StartsWith("http"))
                {
                    try
                    {
                        Device.OpenUri(new System.Uri(e.Url));
                    }
                    catch (System.Exception)
                    { }
                    e.Cancel = true;
                }
                else if (e.Url.StartsWith("mailto"))
                {
                    try
                    {
                        Device.OpenUri(new System.Uri(e.Url));
                    }
                    catch (System.Exception)
                    { }
                    e.Cancel = true;
                }
            };
        }

        public async void OnAccepted(object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(this.pageName);

            // Skips the fetch when HTML is already loaded or a load is in progress, so returning
            // to the page does not request it again.
            if (!string.IsNullOrEmpty(viewModel.HtmlContent) || viewModel.IsBusy)
            {
                return;
            }
            viewModel.GetHTMLCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(this.pageName);
        }
        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(this.Parent, this.pageName);
        }
    }
}
