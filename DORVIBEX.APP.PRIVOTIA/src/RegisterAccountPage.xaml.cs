/*
 * Code-behind for the account registration page. It builds its view model and loads security
 * questions into a picker the first time the page appears. It maps the picked question text back
 * through the view model's dictionary. On the register button it shows per-field error labels,
 * then runs the view model's create command.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterAccountPage : ContentPage
    {
        private readonly string pageName;
        private RegisterAccountViewModel viewModel;

        public RegisterAccountPage()
        {
            pageName = $"{nameof(RegisterAccountPage)}";

            InitializeComponent();

            this.AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");

            // The view model receives this page, serves as the binding source, and is kept in a
            // field for the handlers below.
            BindingContext = viewModel = new RegisterAccountViewModel(this);

            this.PickerSecurityQuestion.SelectedIndexChanged += (sender, e) =>
            {
                // SelectedIndex is -1 when nothing is selected, and indexing Items with it would
                // throw.
                if (this.PickerSecurityQuestion.SelectedIndex < 0) return;

                viewModel.CreatePortalUser.SecurityQuestion = viewModel.SecurityQestionsDict[this.PickerSecurityQuestion.Items[this.PickerSecurityQuestion.SelectedIndex]];
            };
        }

        /// <summary>
        /// True means the confirm-password error should show. That happens when either field is
        /// blank or the two texts compare unequal, and false only when both are filled and match.
        /// </summary>
        private bool ValidateConfirmPassword()
        {
            bool ret = true;

            if (!string.IsNullOrWhiteSpace(this.Password.Text) && !string.IsNullOrWhiteSpace(this.ConfirmPassword.Text))
            {
                ret = (this.Password.Text.CompareTo(this.ConfirmPassword.Text) != 0);
            }

            return ret;
        }

        protected async void OnRegisterUserClicked(object sender, EventArgs e)
        {

            this.UserNameRequired.IsVisible = string.IsNullOrWhiteSpace(this.UserName.Text) || !this.UserNameValidator.IsValid;
            this.PasswordRequired.IsVisible = string.IsNullOrWhiteSpace(this.Password.Text) || !this.PasswordValidator.IsValid;
            this.ConfirmPasswordRequired.IsVisible = ValidateConfirmPassword();
            this.EmailRequired.IsVisible = string.IsNullOrWhiteSpace(this.EmailAddress.Text) || !this.EmailValidator.IsValid;
            // Index 0 counts as no question chosen, which is also the selection OnAppearing sets
            // after loading.
            this.SecurityQuestionRequired.IsVisible = (this.viewModel.SecurityQuestionIndex == 0);
            this.SecurityAnswerRequired.IsVisible = string.IsNullOrWhiteSpace(this.SecurityAnswer.Text);

            // The command runs no matter which error labels were just shown.
            this.viewModel.CreatePortalUserCommand.Execute(null);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Questions load once, so later appearances skip the fetch and avoid adding duplicate
            // picker items.
            if (viewModel.SecurityQestionsDict.Count > 0) return;

            if (await viewModel.GetSecurityQuestions()) 
            {
                foreach (string strKey in viewModel.SecurityQestionsDict.Keys)
                {
                    this.PickerSecurityQuestion.Items.Add(strKey);
                }

                // Setting index 0 raises SelectedIndexChanged, so the handler stores the first
                // question's dictionary value.
                PickerSecurityQuestion.SelectedIndex = 0;
            }
        }
    }
}
