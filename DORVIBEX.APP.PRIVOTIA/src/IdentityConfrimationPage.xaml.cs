/*
 * Shows the user ID and security question from a lookup result, and binds the page to a view model
 * built from this page and that user ID. The verify handler shows or hides a required-answer
 * label, then runs the view model's verify command. Cancelling returns to the root of the main
 * page's navigation stack.
 */
using System;

using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA
{
    public partial class IdentityConfrimationPage : ContentPage
    {
        readonly string pageName;
        //GET IdentityConfrimationViewModel viewmodel to use data
        IdentityConfrimationViewModel viewModel;


        public IdentityConfrimationPage(SecurityQuestionForUserResult data)
        {
            pageName = "IdentityConfrimationPage";
            InitializeComponent();
            // Exposes the page name as AutomationId so UI automation can locate this page.
            AutomationId = pageName;

            //Configure the UI to the correspond data
            UserName.Text = data.UserId;
            QuestionLbl.Text = data.SecurityQuestion;

            // An empty title keeps the back button that returns to this page free of text.
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new IdentityConfrimationViewModel(this, data.UserId);

            //Description of what to do
            ConfirmationLbl.Text = "If you need your password reset, please answer the security question below. A temporary password will be sent to the e-mail address associated with your account.\n\nIf you only need to retrieve your username and remember your password, your username is displayed below. To go back to the login page, please click 'BACK TO LOGIN' below";
        }

        public async void OnVerifyClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(AnswerEntry.Text))
            {
                AnswerRequired.IsVisible = true;
            }
            else
            {
                AnswerRequired.IsVisible = !true;
            }

            // Runs whether or not the warning was shown, and passes no parameter.
            viewModel.VerifyAnswerCommand.Execute(null);
        }

        public async void OnCancelled(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PopToRootAsync();
        }
    }
}
