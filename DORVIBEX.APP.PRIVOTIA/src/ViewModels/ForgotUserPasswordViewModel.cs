/*
 * Looks up the security question for an entered username and hands the result to the owning page
 * so it can move on. The command getter creates one Command whose can-execute depends on IsBusy.
 * The execute method checks busy state, connectivity and a non-blank username, sets the busy
 * flags, calls the data store, and restores the flags in finally so the button is enabled again. A
 * not-found response shows an alert and pops the current page; other errors go through the base
 * HandleException first.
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
  public class ForgotUserPasswordViewModel : BaseViewModel
  {
    private readonly IDataStore dataStore;
    /// <summary>
    /// Kept as the concrete page type so NavigateNext can be called; the base class page field is
    /// used here only for alerts.
    /// </summary>
    private ForgotUserPasswordPage parentViewPage;


    private string _username;
    public string Username {
      get {
        return _username;
      }
      set {
        SetProperty(ref _username, value, "Username");
      }
    }

    private string message = "Validating User Info...";
    public string Message {
      get {
        return message;
      }
      set {
        SetProperty(ref message, value, nameof(Message));
      }
    }

    public ForgotUserPasswordViewModel(ForgotUserPasswordPage page) : base(page) {
      parentViewPage = page;
      Title = "Register with RENMENO";
      Icon = "ic_launcher.png";
      dataStore = DependencyService.Get<IDataStore>();

      
      IsNotBusy = true;
    }

    

    private Command validatePatientCommand;
    /// <summary>
    /// Built once on first access and cached, so the ChangeCanExecute calls reach the same instance
    /// the view bound to.
    /// </summary>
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


      // get the entered username
      if (string.IsNullOrWhiteSpace(Username)) {
        return;
      }

      IsBusy = true;
      IsNotBusy = false;
      ValidatePatientCommand.ChangeCanExecute(); // causes the validate button to become disabled

      try {
        var request = new ValidatePatientRequest {
          Username = Username
        };

        var result = await dataStore.SecurityQuestionsForUserAsync(request);
        // Navigation happens only when both the user id and the question are non-empty; otherwise
        // the method ends silently and the page stays where it is.
        if (!string.IsNullOrEmpty(result.UserId) && !string.IsNullOrEmpty(result.SecurityQuestion)) {
          parentViewPage.NavigateNext(result);
        }
      }
      catch (Exception ex) {
        // This is an exact type comparison, so a subclass of NotFoundException falls through to
        // the generic handling below.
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
