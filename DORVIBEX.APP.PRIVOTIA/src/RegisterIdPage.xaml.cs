/*
 * Registration page that collects last name, date of birth and patient ID and binds them to a view
 * model that holds a reference to this page. Next shows required markers for empty fields, then
 * runs the view model's validation command.
 */
namespace DORVIBEX.APP.PRIVOTIA
{
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using DORVIBEX.APP.PRIVOTIA.ViewModels;

    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegisterIdPage : ContentPage
	{
		readonly string pageName;
	    RegisterIdViewModel viewModel;
		public RegisterIdPage()
		{
			pageName = "RegisterIdPage";
			InitializeComponent();
			AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");
            // One view model instance serves as the binding context and is used by every handler
            // below.
            BindingContext = viewModel = new RegisterIdViewModel(this);
		    
		}

        protected async void OnFindMyId(object sender, EventArgs e)
        {
            viewModel.SetCreatePortalUser();
            await Navigation.PushAsync(new RegisterFindPatientId(), true);
        }

	    void ValidateFields()
	    {
	        LastNameRequired.IsVisible = string.IsNullOrWhiteSpace(LastName.Text);
            // Date of birth is read from the view model, where DateTime.MinValue counts as not
            // entered.
            DOBRequired.IsVisible = viewModel.DateOfBirth == DateTime.MinValue;
	        PatientIdRequired.IsVisible = string.IsNullOrWhiteSpace(Mrn.Text);
	    }

	    protected async void OnNextClicked(object sender, EventArgs e)
	    {
	        ValidateFields();
            // The command runs even when markers were just shown.
            viewModel.ValidatePatientCommand.Execute(null);

        }

        public async void NavigateNext()
	    {
            await Navigation.PushAsync(new RegisterAccountPage(), true);
        }   

	    protected override void OnAppearing()
	    {
	        base.OnAppearing();
	        // Runs on every appearance, including return from the patient ID lookup page.
	        viewModel.RefreshCreatePortalUser();
	    }


    }
}
