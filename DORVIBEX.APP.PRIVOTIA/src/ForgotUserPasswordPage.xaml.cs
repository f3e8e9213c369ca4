/*
 * Xamarin.Forms page for recovering a password: tapping Next flags a blank username and runs the
 * view model's validation command, and NavigateNext pushes the identity confirmation page with a
 * security-question result.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Net.Http;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ForgotUserPasswordPage : ContentPage
    {
        readonly string pageName;

        ForgotUserPasswordViewModel viewModel;

        public ForgotUserPasswordPage ()
        {
            pageName = "ForgotUserPasswordPage";
            InitializeComponent ();
            this.AutomationId = pageName;

            // An empty back-button title means pages pushed on top of this one show no text on
            // their back button.
            NavigationPage.SetBackButtonTitle(this, "");

            // The same view model, built with this page, is kept in viewModel so OnNextClicked can
            // run its command.
            BindingContext = viewModel = new ForgotUserPasswordViewModel(this);
        }

        protected async void OnFindMyUsername(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ForgotUsernamePage(), true);
        }

        void ValidateFields()
        {
            // Null, empty or whitespace-only text shows the required label.
            UsernameRequired.IsVisible = string.IsNullOrWhiteSpace(Username.Text);
        }

        protected async void OnNextClicked(object sender, EventArgs e)
        {
            ValidateFields();
            viewModel.ValidatePatientCommand.Execute(null);
            
        }

        public async void NavigateNext(SecurityQuestionForUserResult data)
        {
            await Navigation.PushAsync(new IdentityConfrimationPage(data), true);
        }
    }
}
