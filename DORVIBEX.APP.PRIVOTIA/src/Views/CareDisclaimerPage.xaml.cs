/*
 * Shows HTML content supplied by its view model inside a web view and opens web and mail links
 * with the device instead of inside the page. The view model is built with this page and the
 * isConvenient flag, and OnAppearing asks it for the HTML only when none is loaded and no load is
 * running. Appearing, disappearing and parent changes are logged under the page name, and
 * accepting closes the page.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Resources;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views
{

    public partial class CareDisclaimerPage : ContentPage
    {
        readonly string pageName;
        private CareDisclaimerViewModel viewModel;
        public CareDisclaimerPage(bool isConvenient = false)
        {
            pageName = "CareDisclaimerPage";
            InitializeComponent();
            AutomationId = pageName;
            this.BindingContext = viewModel = new CareDisclaimerViewModel(this, isConvenient);
            // Any URL starting with "http" (so https too) or "mailto" goes to the device, and the
            // web view stays on its HTML.
            htmlWebView.Navigating += (s,e)=>
                {
                    if (e.Url.StartsWith("http"))
                	{
                		try
                		{
                			Device.OpenUri(new Uri(e.Url));
                		}
                		catch (Exception x)
                		{ }
                		// Navigation is cancelled whether or not opening the URL threw.
                		e.Cancel = true;
                	}
                    else if (e.Url.StartsWith("mailto"))
                	{
                		try
                		{
                			Device.OpenUri(new Uri(e.Url));
                		}
                		catch (Exception x)
                		{ }
                		e.Cancel = true;
                	}
                };
        }

        public async void OnAccepted(object sender, EventArgs e)
        {

            // Closes the page on the assumption that it was pushed modally.
            this.Navigation.PopModalAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);
            // Skips the load when HTML is already present or a load is under way, so coming back
            // to the page does not fetch again.
            if(string.IsNullOrEmpty(viewModel.HtmlContent) && !viewModel.IsBusy)
            {
                viewModel.GetHTMLCommand.Execute(null);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }
    }
}
