/*
 * Shows registration HTML in a web view bound to a RegisterViewModel that receives the page
 * itself. The constructor makes links starting with "http" or "mailto" open outside the app
 * through Device.OpenUri and cancels their in-view navigation, while other URLs load in the view.
 * On appearing, the page asks the view model for HTML only when none is loaded and it isn't busy,
 * and each lifecycle hook logs under the page name.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        private readonly string pageName;
        private RegisterViewModel viewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public RegisterPage()
        {
            // One name serves as both the automation id and the analytics key for all three
            // lifecycle logs.
            this.pageName = "RegisterPage";
            this.InitializeComponent();
            this.AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");
            // The same instance is kept in the field so OnAppearing can check its content and busy
            // state.
            this.BindingContext = this.viewModel = new RegisterViewModel(this);
            this.htmlWebView.Navigating += delegate (object s, WebNavigatingEventArgs e)
            {
                //opening links outside the webview
                if (e.Url.StartsWith("http"))
                {
                    try
                    {
                        Device.OpenUri(new Uri(e.Url));
                    }
                    catch (Exception) { 
                        
                    }
                    e.Cancel = true;
                }
                if(e.Url.StartsWith("mailto"))
                {
                    try
                    {
                        Device.OpenUri(new Uri(e.Url));
                    }
                    catch (Exception)
                    {

                    }
                    e.Cancel = true;
                }
            };
        }

        /// <summary>
        /// Method for handling OnAppearing Method - sends analytics data & updates UI
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);
            // Showing the page again after a load, or while one is running, sends no second
            // request.
            if (string.IsNullOrEmpty(this.viewModel.HtmlContent) && !this.viewModel.IsBusy)
                this.viewModel.GetHTMLCommand.Execute(null);
        }

        /// <summary>
        /// Method for handling OnDisappearing Method - sends analytics data
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        /// <summary>
        /// Method for handling OnParentSet Method - sends analytics data
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }
    }
}
