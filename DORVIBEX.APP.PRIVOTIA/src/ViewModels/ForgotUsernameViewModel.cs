/*
 * Identifies a patient by last name, date of birth and Mrn to fetch the account's security
 * question, then hands the result to the owning page. Those three fields are mirrored with a
 * CreatePortalUserRequest kept in StateService: RefreshCreatePortalUser copies stored values in
 * and SetCreatePortalUser writes edits back. ExecuteValidatePatientCommand guards on busy state,
 * connectivity and the three fields, toggles IsBusy and IsNotBusy with ChangeCanExecute around the
 * data store call, and resets them in finally.
 */
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Services;
using Plugin.Connectivity;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using System;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
  public class ForgotUsernameViewModel : BaseViewModel
  {
    private readonly IDataStore dataStore;
    private ForgotUsernamePage parentViewPage;


    private string _username;
    public string Username {
      get {
        return _username;
      }
      set {
        SetProperty(ref _username, value, "Username");
      }
    }
    private string _lastName;
    public string LastName {
      get {
        return _lastName;
      }
      set {
        SetProperty(ref _lastName, value, "LastName");
      }
    }
    private DateTime _dob;
    public DateTime DateOfBirth {
      get {
        return _dob;
      }
      set {
        SetProperty(ref _dob, value, "DateOfBirth");
      }
    }
    private string _mrn;
    public string Mrn {
      get {
        return _mrn;
      }
      set {
        SetProperty(ref _mrn, value, "Mrn");
      }
    }
    /// <summary>
    /// Shared with StateService and replaced with a fresh lookup each time RefreshCreatePortalUser
    /// runs.
    /// </summary>
    public CreatePortalUserRequest CreatePortalUser { get; set; }

    private string message = "Validating User Info...";
    public string Message {
      get {
        return message;
      }
      set {
        SetProperty(ref message, value, nameof(Message));
      }
    }

    public ForgotUsernameViewModel(ForgotUsernamePage page) : base(page) {
      parentViewPage = page;
      Title = "Register with RENMENO";
      Icon = "ic_launcher.png";
      dataStore = DependencyService.Get<IDataStore>();

      RefreshCreatePortalUser();
      IsNotBusy = true;

      // Runs after the refresh, so any stored date of birth is discarded and the date starts at
      // DateTime.MinValue, which the validate guard treats as not entered.
      DateOfBirth = DateTime.MinValue;
    }

    public void RefreshCreatePortalUser() {
      CreatePortalUser = StateService.GetCreatePortalUserRequest();
      LastName = CreatePortalUser.LastName;
      DateOfBirth = CreatePortalUser.DateOfBirth;
      Mrn = CreatePortalUser.Mrn;
    }
    /// <summary>
    /// Writes the bound fields onto the request held from StateService and stores it back, so a
    /// later RefreshCreatePortalUser or any other reader of that state gets these values.
    /// </summary>
    public void SetCreatePortalUser() {
      CreatePortalUser.LastName = LastName;
      CreatePortalUser.DateOfBirth = DateOfBirth;
      CreatePortalUser.Mrn = Mrn;
      StateService.SetCreatePortalUserRequest(CreatePortalUser);
    }

    private Command validatePatientCommand;
    public Command ValidatePatientCommand {
      get {
        return validatePatientCommand ?? (validatePatientCommand = new Command(async () => await ExecuteValidatePatientCommand(),
          () => {
            return !IsBusy;
          }));
      }
    }


    private async Task ExecuteValidatePatientCommand() {
      if (IsBusy) {
        return;
      }

      // check if we have connectivity
      if (!CrossConnectivity.Current.IsConnected) {
        await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
        return;
      }


      // A field counts as missing when the date is still DateTime.MinValue or a text field is null
      // or whitespace; the command then returns without any message.
      if (DateOfBirth == DateTime.MinValue || string.IsNullOrWhiteSpace(LastName) || string.IsNullOrWhiteSpace(Mrn)) {
        return;
      }

      IsBusy = true;
      IsNotBusy = false;
      ValidatePatientCommand.ChangeCanExecute(); // causes the validate button to become disabled

      try {
        // Username is not set on this request; the lookup relies only on the patient details.
        var request = new ValidatePatientRequest {
          LastName = LastName,
          DateOfBirth = DateOfBirth,
          Mrn = Mrn
        };

        var result = await dataStore.SecurityQuestionsForUserAsync(request);
        if (!string.IsNullOrEmpty(result.UserId) && !string.IsNullOrEmpty(result.SecurityQuestion)) {
          parentViewPage.NavigateNext(result);
        }
      }
      catch (Exception ex) {
        // Not-found shows an alert and pops this page off the main navigation stack, returning
        // before the generic handler.
        if (ex.GetType() == typeof(NotFoundException)) {
          await page.DisplayAlert("Error!", "Patient Not Found", "OK");
          await Application.Current.MainPage.Navigation.PopAsync();
          return;
        }
        // handle the common exceptions
        var commonException = await HandleException(ex);
        if (!commonException) {
          await page.DisplayAlert("Error!", "Patient Not Found", "OK");
          Insights.Report(ex);
        }
      }
      finally {
        // cleanup
        IsBusy = false;
        IsNotBusy = true;
        ValidatePatientCommand.ChangeCanExecute(); // causes the validate button to become enabled
      }
    }
  }
}
