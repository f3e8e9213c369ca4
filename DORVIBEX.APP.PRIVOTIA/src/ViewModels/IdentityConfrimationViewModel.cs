/*
 * Submits the user's answer to a security question to reset the password for the user id passed in
 * at construction. VerifyAnswerCommand wraps ExecuteVerifyCodeCommand with a can-execute tied to
 * IsBusy. The method checks busy state, connectivity and a non-blank answer, calls
 * ResetPasswordAsync, and on success clears the stored CreatePortalUserRequest and returns to the
 * navigation root. Only IsBusy is toggled; IsNotBusy stays true from the constructor onward.
 */
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Plugin.Connectivity;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin;
using Newtonsoft.Json;
using System;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Views;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
  public class IdentityConfrimationViewModel : BaseViewModel
  {
    private readonly IDataStore dataStore;
    private string UserId { get; set; }

    private string message = "Loading...";
    public string Message {
      get {
        return message;
      }
      set {
        SetProperty(ref message, value, nameof(Message));
      }
    }

    /// <summary>
    /// Starts as an empty string, so the whitespace guard rejects a submit until something is
    /// typed.
    /// </summary>
    private string answerCode = "";
    public string AnswerCode {
      get {
        return answerCode;
      }
      set {
        SetProperty(ref answerCode, value, nameof(AnswerCode));
      }
    }

    /// <summary>
    /// userId defaults to null and is sent unchanged in the reset request; nothing here checks it.
    /// </summary>
    public IdentityConfrimationViewModel(Page page, string userId = null) : base(page) {
      dataStore = DependencyService.Get<IDataStore>();

      IsNotBusy = true;
      UserId = userId;
    }


    private Command verifyCodeCommand;
    public Command VerifyAnswerCommand {
      get {
        return verifyCodeCommand ?? (verifyCodeCommand = new Command(async () => await ExecuteVerifyCodeCommand(),
          () => {
            return !IsBusy;
          }));
      }
    }

    /// <summary>
    /// Public, so it can be awaited directly as well as through VerifyAnswerCommand; the IsBusy
    /// check keeps a second call from running while one is in flight.
    /// </summary>
    public async Task ExecuteVerifyCodeCommand() {
      if (IsBusy) {
        return;
      }

      // check if we have connectivity
      if (!CrossConnectivity.Current.IsConnected) {
        await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
        return;
      }

      if (string.IsNullOrWhiteSpace(AnswerCode)) {
        return;
      }

      IsBusy = true;
      VerifyAnswerCommand.ChangeCanExecute(); // causes the verify button to become disabled

      try {
        var createPortalUserRequest = StateService.GetCreatePortalUserRequest(); // get createPortalUserRequest info
        var request = new ResetPasswordRequest {
          UserId = UserId,
          SecurityQuestionAnswer = AnswerCode          
        };

        var data = await dataStore.ResetPasswordAsync(request);
        if (data != null && data.Success) {
          // Replacing the stored request with an empty one drops any registration details held
          // from earlier steps before returning to the root page.
          StateService.SetCreatePortalUserRequest(new CreatePortalUserRequest());
          await page.DisplayAlert("Password Reset", data.Message, "OK");
          await Application.Current.MainPage.Navigation.PopToRootAsync();
        }
        else {
          await page.DisplayAlert("Error!", data.Message, "OK");
        }
      }
      catch (Exception ex) {
        // handle the common exceptions
        var commonException = await HandleException(ex);
        if (!commonException) {
          await page.DisplayAlert("Error!", "An error occurred during the request. Please try again!", "OK");
          Insights.Report(ex);
        }
      }
      finally {
        // cleanup
        IsBusy = false;
        VerifyAnswerCommand.ChangeCanExecute(); // causes the verify button to become enabled
      }
    }
  }
}
