/*
 * Code-behind for a page that shows a given validation message, asks for a verification code and
 * passes verification to its view model. Cancelling clears the pending validation and portal-user
 * request in the state service and closes the modal, and appearing while logged out sends the user
 * back to the root page.
 */
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisteredAccountValidationPage : ContentPage
    {
        private readonly string pageName;

        private RegisteredAccountValidationViewModel viewModel;

        public RegisteredAccountValidationPage(string validationTxt)
        {
            pageName = "RegisteredAccountValidationPage";
            // The label exists only after InitializeComponent, so the text is assigned below it.
            InitializeComponent();
            AutomationId = pageName;

            BindingContext = viewModel = new RegisteredAccountValidationViewModel(this);
                        ValidationLbl.Text = validationTxt;
        }

        public async void OnVerifyClicked(object sender, System.EventArgs e)
        {
            // The hint only reflects an empty or whitespace entry; the command still runs either
            // way.
            CodeRequired.IsVisible = string.IsNullOrWhiteSpace(VerificationCodeEntry.Text);
            viewModel.VerifyCodeCommand.Execute(null);
        }

        public async void OnCancelled(object sender, System.EventArgs e)
        {
            DependencyService.Get<IStateService>().SetValidationRequired(null); 
            DependencyService.Get<IStateService>().SetCreatePortalUserRequest(null); 
            await Application.Current.MainPage.Navigation.PopModalAsync();
		}

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);
            // A token left while logged out counts as an expired session: it is cleared and the
            // user is told before the pop to root.
            if (!App.IsLoggedIn)
            {
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }
    }
}
