/*
 * Collects a last name, date of birth and patient id to recover a username, marking empty fields
 * before handing validation to a view model built with a reference to this page. NavigateNext
 * pushes the identity confirmation page for a security-question result, and a separate button
 * opens the patient-id lookup.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA
{
	public partial class ForgotUsernamePage : ContentPage
	{
		readonly string pageName;
		ForgotUsernameViewModel viewModel;
		public ForgotUsernamePage()
		{
			pageName = "ForgotUsernamePage";
			InitializeComponent();
			this.AutomationId = pageName;
			NavigationPage.SetBackButtonTitle(this, "");
			this.BindingContext = viewModel = new ForgotUsernameViewModel(this);
		}

		protected async void OnFindMyId(object sender, EventArgs e)
		{
			viewModel.SetCreatePortalUser();
			await Navigation.PushAsync(new RegisterFindPatientId("Find My Id"), true);
		}

		void ValidateFields()
		{
			LastNameRequired.IsVisible = String.IsNullOrWhiteSpace(LastName.Text);
			// An unset date of birth shows up as DateTime.MinValue, read from the view model
			// rather than from a control.
			DOBRequired.IsVisible = (viewModel.DateOfBirth == DateTime.MinValue);
			PatientIdRequired.IsVisible = String.IsNullOrWhiteSpace(Mrn.Text);
		}

		protected async void OnNextClicked(object sender, EventArgs e)
		{
			ValidateFields();
			// The required-field markers are only visual, so the command runs even when fields are
			// empty.
			viewModel.ValidatePatientCommand.Execute(null);
		}

		public async void NavigateNext(SecurityQuestionForUserResult data)
		{
			await Navigation.PushAsync(new IdentityConfrimationPage(data), true);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// This runs on every appearance, so returning from a pushed page refreshes the view
			// model again.
			viewModel.RefreshCreatePortalUser();
		}
	}
}
