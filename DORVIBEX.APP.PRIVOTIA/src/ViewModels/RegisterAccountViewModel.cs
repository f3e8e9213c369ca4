/*
 * Completes account registration by loading the security question list and then submitting
 * username, password, email and security answer on top of the CreatePortalUserRequest that
 * StateService already holds. GetSecurityQuestions fills SecurityQestionsDict with a "Select one"
 * placeholder followed by the server's questions. ExecuteCreatePortalUserCommand validates the
 * fields, writes them onto the shared request and sends it; on success it records the response in
 * StateService and returns to the root page. Failures show the server's message with an optional
 * jump to HelpPage, or fall back to the base exception handling.
 */
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Plugin.Connectivity;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin;
using Newtonsoft.Json;
using System;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using System.Collections.ObjectModel;
using DORVIBEX.APP.PRIVOTIA.Views;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
  /// <summary>
  /// Register view model.
  /// </summary>
  public class RegisterAccountViewModel : BaseViewModel
  {
    private readonly IDataStore dataStore;
    public ObservableCollection<SecurityQestionResult> SecurityQestions { get; set; }
    public CreatePortalUserRequest CreatePortalUser { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string ConfirmPassword { get; set; }
    public string Email { get; set; }
    public string SecurityAnswer { get; set; }    
    /// <summary>
    /// The placeholder goes in first with an empty value; Add throws on a duplicate key, so a
    /// repeated question text lands in the catch and GetSecurityQuestions returns false.
    /// </summary>
    public Dictionary<string, string> SecurityQestionsDict = new Dictionary<string, string>();
    private string message = "Creating Account...";
    public string Message {
      get {
        return message;
      }
      set {
        SetProperty(ref message, value, nameof(Message));
      }
    }

    /// <summary>
    /// Index 0 stands for the "Select one" placeholder, and the create command refuses to run while
    /// it is 0.
    /// </summary>
    private int securityQuestionIndex;
    public int SecurityQuestionIndex {
      get {
        return securityQuestionIndex;
      }
      set {
        SetProperty(ref securityQuestionIndex, value, nameof(SecurityQuestionIndex));
      }
}

    public RegisterAccountViewModel(Page page) : base(page) {
      Title = "Register with RENMENO";
      Icon = "ic_launcher.png";
      dataStore = DependencyService.Get<IDataStore>();

      CreatePortalUser = StateService.GetCreatePortalUserRequest();
      IsNotBusy = true;
    }


    /// <summary>
    /// Returns true only when the list loaded, and false when busy, offline or the call failed; the
    /// offline return still runs finally, so IsBusy is cleared.
    /// </summary>
    public async Task<bool> GetSecurityQuestions() {
      if (IsBusy)
        return false;

      IsBusy = true;
      try {
        // check if we have connectivity
        if (!CrossConnectivity.Current.IsConnected) {
          await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
          return false;
        }
        
        var questions = await dataStore.GetSecurityQuestionsAsync();             
        SecurityQestionsDict.Add("Select one", "");
        foreach (SecurityQestionResult item in questions) {
          SecurityQestionsDict.Add(item.Question, item.Value); 
        }
        return true;
      }
      catch (Exception ex) {
        await page.DisplayAlert("Something happened", "We are unable to load the content at the moment. Please wait a few minutes and try again.", "OK");
        Insights.Report(ex, Xamarin.Insights.Severity.Warning);
      }
      finally {
        IsBusy = false;
      }

      return false;
    }


    private Command createPortalUserCommand;
    public Command CreatePortalUserCommand {
      get {
        return createPortalUserCommand ?? (createPortalUserCommand = new Command(async () => await ExecuteCreatePortalUserCommand(),
          () => {
            return !IsBusy;
          }));
      }
    }


    private async Task ExecuteCreatePortalUserCommand() {
      if (IsBusy) {
        return;
      }

      // check if we have connectivity
      if (!CrossConnectivity.Current.IsConnected) {
        await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
        return;
      }

      // get the entered username and password
      if (string.IsNullOrWhiteSpace(UserName) || string.IsNullOrWhiteSpace(SecurityAnswer) || string.IsNullOrWhiteSpace(Email) ||
        string.IsNullOrWhiteSpace(Password) || Password.CompareTo(ConfirmPassword) != 0 || SecurityQuestionIndex == 0) {
        // Reached when a field is blank, no question is chosen, or Password does not compare equal
        // to ConfirmPassword; for example "abc" against "abd" stops here with no message.
        return;
      }

      // if we are not busy and have entered user name and password
      IsBusy = true;
      CreatePortalUserCommand.ChangeCanExecute(); // causes the create button to become disabled

      try {
        // These writes change the request object taken from StateService in the constructor, so
        // the patient details from earlier steps are sent together with the new credentials.
        CreatePortalUser.UserName = UserName;
        CreatePortalUser.Password = Password;
        CreatePortalUser.SecurityAnswer = SecurityAnswer;
        CreatePortalUser.Email = Email;

        var data = await dataStore.CreatePortalUserAsync(CreatePortalUser);
        if (data != null && data.Success) {
          StateService.SetValidationRequired(data);
          await Application.Current.MainPage.Navigation.PopToRootAsync();
        }
        else {
          // The four-argument DisplayAlert returns true when the first button, "Help", is pressed,
          // and that opens HelpPage.
          var action = await page.DisplayAlert("Error!", data.Message, "Help", "OK");
          if (action) {
            await page.Navigation.PushAsync(new HelpPage());
          }
        }
      }
      catch (Exception ex) {
        if (ex.GetType() == typeof(BadRequestException) && !string.IsNullOrEmpty(ex.Message)) {
          // A bad request carries a JSON RENMENOResult in its message, which is parsed to show the
          // server's own text.
          var errorMessage = JsonConvert.DeserializeObject<RENMENOResult>(ex.Message);
          var action = await page.DisplayAlert("Error!", errorMessage.Message, "Help", "OK");
          if (action) {
            await page.Navigation.PushAsync(new HelpPage());
          }
          return;
        }

        // handle the common exceptions
        var commonException = await HandleException(ex);
        if (!commonException) {
          await page.DisplayAlert("Sorry", "We are unable to create the account at the moment. Please wait a few minutes and try again.", "OK");
          Insights.Report(ex);
        }
      }
      finally {
        // cleanup
        IsBusy = false;
        CreatePortalUserCommand.ChangeCanExecute(); // causes the create button to become enabled
      }
    }
  }
}
