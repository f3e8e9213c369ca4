/*
 * Looks up a patient's Mrn from personal details and stores it, with the returned last name and
 * date of birth, in the shared CreatePortalUserRequest before popping back to the previous page.
 * The constructor prefills LastName and DateOfBirth from StateService, and FindIdCommand runs
 * ExecuteFindIdCommand only when not busy. That method checks connectivity and required fields,
 * flips IsBusy and IsNotBusy with ChangeCanExecute around FindIdAsync, and restores them in
 * finally.
 */
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using System.Threading.Tasks;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
  public class RegisterFindPatientIdViewModel : BaseViewModel
  {
    private readonly IDataStore dataStore;
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public DateTime DateOfBirth { get; set; }
    public string PatienId { get; set; }
    public string ZipCode { get; set; }
    public string HomePhone { get; set; }
    public string Gender { get; set; }
    /// <summary>
    /// The placeholder sits at index 0, which matches the GenderIndex == 0 check that blocks the
    /// search.
    /// </summary>
    public Dictionary<string, string> GenderDict = new Dictionary<string, string>() {
      { "Select one", "" },
      { "Male", "M" },
      { "Female", "F" },
      { "Unknown", "U" }     
    };
    public CreatePortalUserRequest CreatePortalUser { get; set; }

    private string message = "Searching...";
    public string Message {
      get {
        return message;
      }
      set {
        SetProperty(ref message, value, nameof(Message));
      }
    }

    private int genderIndex;
    public int GenderIndex {
      get {
        return genderIndex;
      }
      set {
        SetProperty(ref genderIndex, value, nameof(GenderIndex));
      }
    }

    public RegisterFindPatientIdViewModel(Page page) : base(page) {
      Title = "Find My Patient Id";
      dataStore = DependencyService.Get<IDataStore>();
      CreatePortalUser = StateService.GetCreatePortalUserRequest();

      LastName = CreatePortalUser.LastName;
      // Prefilled from the shared request, so values stored by an earlier step appear here
      // already.
      DateOfBirth = CreatePortalUser.DateOfBirth;

      IsNotBusy = true;
      GenderIndex = 0;
    }

    private Command findIdCommand;
    public Command FindIdCommand {
      get {
        return findIdCommand ?? (findIdCommand = new Command(async () => await ExecuteFindIdCommand(), () => {
          return !IsBusy;
        }));
      }
    }

    private async Task ExecuteFindIdCommand() {
      if (IsBusy) {
        return;
      }

      // check if we have connectivity
      if (!CrossConnectivity.Current.IsConnected) {
        await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
        return;
      }


      // First name, last name, zip code and home phone must be non-blank, a date must be set, and
      // a gender other than the placeholder must be chosen; otherwise the method returns silently.
      if (DateOfBirth == DateTime.MinValue || string.IsNullOrWhiteSpace(FirstName) || string.IsNullOrWhiteSpace(LastName) || string.IsNullOrWhiteSpace(ZipCode) || string.IsNullOrWhiteSpace(HomePhone) || GenderIndex == 0) {
        return;
      }

      IsBusy = true;
      IsNotBusy = false;
      FindIdCommand.ChangeCanExecute(); // causes the find button to become disabled

      try {
        var request = new FindPatientIdRequest {
          FirstName = FirstName,
          LastName = LastName,
          DateOfBirth = DateOfBirth,
          Gender = Gender,
          Phone = HomePhone,
          ZipCode = ZipCode
        };

        var result = await dataStore.FindIdAsync(request);
        // A null result leaves the page open with no message.
        if (result != null) {
          CreatePortalUser.LastName = result.LastName;
          CreatePortalUser.DateOfBirth = result.DateOfBirth;
          CreatePortalUser.Mrn = result.Mrn;
          // Server values replace what the user typed in the shared request, so a later
          // RefreshCreatePortalUser in RegisterIdViewModel picks up the found Mrn.
          StateService.SetCreatePortalUserRequest(CreatePortalUser);

          // pop up the page stack
          await Application.Current.MainPage.Navigation.PopAsync();
        }
      }
      catch (Exception ex) {
        // Not-found also pops this page after the alert, returning before the generic handler
        // runs.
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
        FindIdCommand.ChangeCanExecute(); // causes the find button to become enabled
      }
    }
  }
}
