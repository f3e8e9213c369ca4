/*
 * Checks a patient's last name, date of birth and Mrn with the server, then saves them to the
 * shared CreatePortalUserRequest and asks the owning page to move on. RefreshCreatePortalUser and
 * SetCreatePortalUser copy the three bound fields between this model and StateService, one in each
 * direction. ExecuteValidatePatientCommand guards on busy state, connectivity and missing fields,
 * toggles the busy flags and ChangeCanExecute around ValidatePatientAsync, and resets them in
 * finally.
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
  public class RegisterIdViewModel : BaseViewModel
  {
    private readonly IDataStore dataStore;
    /// <summary>
    /// Kept as the concrete page type so NavigateNext can be called after a successful check.
    /// </summary>
    private RegisterIdPage parentViewPage;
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

    public RegisterIdViewModel(RegisterIdPage page) : base(page) {
      parentViewPage = page;
      Title = "Register with RENMENO";
      Icon = "ic_launcher.png";
      dataStore = DependencyService.Get<IDataStore>();

      RefreshCreatePortalUser();
      IsNotBusy = true;

      // Runs after the refresh, so a stored date of birth is overwritten with DateTime.MinValue,
      // which the validate guard treats as not entered.
      DateOfBirth = DateTime.MinValue;
    }

    /// <summary>
    /// Replaces CreatePortalUser with a fresh fetch from StateService and copies its three fields
    /// into the bound properties, so values written by RegisterFindPatientIdViewModel show up here.
    /// </summary>
    public void RefreshCreatePortalUser() {
      CreatePortalUser = StateService.GetCreatePortalUserRequest();
      LastName = CreatePortalUser.LastName;
      DateOfBirth = CreatePortalUser.DateOfBirth;
      Mrn = CreatePortalUser.Mrn;
    }
    /// <summary>
    /// Within this class it is called only after the server confirms the patient, so edits are
    /// saved to StateService only once they have been validated.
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


      if (DateOfBirth == DateTime.MinValue || string.IsNullOrWhiteSpace(LastName) || string.IsNullOrWhiteSpace(Mrn)) {
        return;
      }

      IsBusy = true;
      IsNotBusy = false;
      ValidatePatientCommand.ChangeCanExecute(); // causes the validate button to become disabled

      try {
        var request = new ValidatePatientRequest {
          LastName = LastName,
          DateOfBirth = DateOfBirth,
          Mrn = Mrn
        };

        var result = await dataStore.ValidatePatientAsync(request);
        // Success is judged only by a non-empty Mrn in the result; an empty one ends the command
        // with no message.
        if (!string.IsNullOrEmpty(result.Mrn)) {
          SetCreatePortalUser();
          parentViewPage.NavigateNext();
        }
      }
      catch (Exception ex) {
        // Not-found shows an alert and pops this page, returning before the generic handler runs.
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
