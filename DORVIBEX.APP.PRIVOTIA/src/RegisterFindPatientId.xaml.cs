/*
 * Page where a patient enters name, birth date, gender, zip code and home phone to look up their
 * ID. The constructor binds the page to its view model and fills the gender picker from that
 * model's dictionary. Picking a gender writes the mapped value back to the view model. The find
 * handler shows required-field markers, then runs the view model's find command.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class RegisterFindPatientId : ContentPage
  {
    readonly string pageName;
    RegisterFindPatientIdViewModel viewModel;

    public RegisterFindPatientId(string title = null)
    {
      InitializeComponent();
      AutomationId = pageName = GetType().Name;
      if (!String.IsNullOrEmpty(title))
      {
        Title = title;
      }

      // Set the back button title on the next page
      NavigationPage.SetBackButtonTitle(this, "");

      BindingContext = viewModel = new RegisterFindPatientIdViewModel(this);

      // Picker entries follow the dictionary's key order.
      foreach (var key in viewModel.GenderDict.Keys)
      {
        PickerGender.Items.Add(key);
      }

      PickerGender.SelectedIndex = 0;
      // The handler is attached after index 0 is set, so that first selection does not assign
      // viewModel.Gender.
      PickerGender.SelectedIndexChanged += OnSelectedIndexChanged;
    }

    void OnSelectedIndexChanged(object sender, EventArgs e)
    {
      // SelectedIndex is -1 when nothing is picked, which would fail the Items lookup.
      if (PickerGender.SelectedIndex < 0) { return; }

      viewModel.Gender = viewModel.GenderDict[PickerGender.Items[PickerGender.SelectedIndex]];
    }

    protected async void OnFindMyId(object sender, EventArgs e)
    {
      FirstNameRequired.IsVisible = string.IsNullOrWhiteSpace(FirstName.Text);
      LastNameRequired.IsVisible = string.IsNullOrWhiteSpace(LastName.Text);
      DOBRequired.IsVisible = viewModel.DateOfBirth == DateTime.MinValue;
      GenderRequired.IsVisible = viewModel.GenderIndex == 0;
      ZipCodeRequired.IsVisible = string.IsNullOrWhiteSpace(ZipCode.Text);
      HomePhoneRequired.IsVisible = string.IsNullOrWhiteSpace(HomePhone.Text);

      // The command runs even when required markers are shown.
      viewModel.FindIdCommand.Execute(null);
    }
  }
}
