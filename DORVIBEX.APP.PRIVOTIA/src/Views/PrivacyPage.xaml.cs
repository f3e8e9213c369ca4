/*
 * Shows privacy content in a web view, hands http and mailto links to the device to open, and logs
 * page lifecycle events for analytics. The constructor sets the view model as binding context and
 * attaches the navigation handler, and OnAppearing asks for the HTML only when none is loaded yet.
 */
using System;
using Xamarin.Forms;

using DORVIBEX.APP.PRIVOTIA.ViewModels;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    public partial class PrivacyPage : ContentPage
    {
        #region Constant Fields
        /// <summary>
        /// Used both as the AutomationId and as the page name in analytics logs.
        /// </summary>
        readonly string pageName;
        #endregion

        #region Fields
        PrivacyViewModel viewModel;
        #endregion

        #region Constructors
        public PrivacyPage()
        {
            pageName = nameof(PrivacyPage);

            InitializeComponent();

            AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new PrivacyViewModel(this);

            // Navigation is cancelled for http and mailto URLs even when OpenUri throws, so the
            // web view keeps its content. The "http" prefix also matches "https", and other
            // schemes load normally.
            htmlWebView.Navigating += (object s, WebNavigatingEventArgs e) =>
            {
                var url = e.Url;
                if (url.StartsWith("http"))
                {
                    try
                    {
                        Device.OpenUri(new Uri(url));
                    }

                    catch (Exception) { }

                    e.Cancel = true;
                }
                else if (url.StartsWith("mailto"))
                {
                    try
                    {
                        Device.OpenUri(new Uri(url));
                    }

                    catch (Exception) { }

                    e.Cancel = true;
                }
            };
        }
        #endregion

        #region Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(pageName);

            // The IsBusy check stops a second fetch if the page reappears while one is still
            // running.
            if (string.IsNullOrEmpty(viewModel.HtmlContent) && !viewModel.IsBusy)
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
        #endregion
    }
}
