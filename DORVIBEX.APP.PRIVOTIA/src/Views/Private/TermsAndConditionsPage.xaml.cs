using System;
using DORVIBEX.APP.PRIVOTIA.Services;
using Newtonsoft.Json;
using DORVIBEX.APP.PRIVOTIA.Resources;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class TermsAndConditionsPage : ContentPage
    {
        /// <summary>
        /// The page name
        /// </summary>
        private readonly string pageName;

        /// <summary>
        /// The view model
        /// </summary>
        private TCViewModel viewModel;


        /// <summary>
        /// Initializes a new instance of the TermsAndConditionsPage class.
        /// </summary>
        public TermsAndConditionsPage(string txt)
        {
            this.InitializeComponent();
            // The type name doubles as the automation id used by UI tests to find this page.
            this.AutomationId = this.pageName = this.GetType().Name;

            this.TCTitle.Text = "Application Rules of Use";
         
            // The view model gets the page itself and the rules text; the Accept button binds to
            // its AcceptTCCommand.
            this.BindingContext = this.viewModel = new TCViewModel(this, txt);
        }

        /// <summary>
        /// Automatically call when former screen appear.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The text is copied on every appearance rather than bound, so it reflects the view
            // model's current value.
            this.TCText.Text = viewModel.TCTxt;
        }

        /// <summary>
        /// Called when cancel is pressed.
        /// </summary>
        public async void OnCancelled(object sender, EventArgs e)
        {
            // The app is reset before the page is closed, so declining never leaves the app in its
            // prior state.
            App.ResetApp();
            await Navigation.PopModalAsync(true);
        }
    }
}
