/*
 * Shows the end-user license agreement as HTML in a web view, filled by EULAViewModel, and logs
 * the page's appearing, disappearing and parent changes to analytics. Links in the HTML open
 * outside the app, and the HTML is fetched when the page appears.
 */
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    public partial class EULAPage : ContentPage
    {
        readonly string pageName;
        EULAViewModel viewModel;

        public EULAPage()
        {
            pageName = "EULAPage";
            InitializeComponent();
            AutomationId = pageName;
            // The same view model instance is kept in the field so OnAppearing can check its
            // content and busy state.
            BindingContext = viewModel = new EULAViewModel(this);
            NavigationPage.SetBackButtonTitle(this, "");
            // "http" also matches "https". Navigation to any matched URL is cancelled even when
            // OpenUri throws. Other URLs keep loading inside the web view.
            htmlWebView.Navigating += (s, e) =>
                {
                    if (e.Url.StartsWith("http")) //typical user clicked a link, just launch a browser
                    {
                        try { Device.OpenUri(new Uri(e.Url)); }
                        catch (Exception) { }
                        e.Cancel = true;
                    }
                    else if (e.Url.StartsWith("mailto")) //user wants to shoot an email
                    {
                        try { Device.OpenUri(new Uri(e.Url)); }
                        catch (Exception) { }
                        e.Cancel = true;
                    }
                };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(pageName);
            // Content is fetched only once it is missing and no load is running, so a return to
            // the page keeps the loaded text.
            if (string.IsNullOrEmpty(viewModel.HtmlContent) && !viewModel.IsBusy)
                viewModel.GetHTMLCommand.Execute(null);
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
