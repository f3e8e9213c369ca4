/*
 * Verifies an account with a code the user types, and can ask the server to send a new code.
 * Verify builds an ActivateAccountRequest from VerificationCode. On success it clears the
 * validation and portal-user state in StateService and closes the modal page; otherwise it shows
 * the server's message. Generate shows a HUD while it requests a new code. Both commands gate on
 * IsBusy and refresh their CanExecute around each run.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Services;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using Humanizer;
using Plugin.Connectivity;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class RegisteredAccountValidationViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;

        public RegisteredAccountValidationViewModel(Page page) : base(page)
        {
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);
            var createPortalUserRequest = this.StateService.GetCreatePortalUserRequest();
            // Sets IsNotBusy explicitly so bindings on it start enabled.
            IsNotBusy = true;
        }

        string message = "Loading...";
        public string Message {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

        /// <summary>
        /// Starts empty, so verify does nothing until the user enters a code.
        /// </summary>
        string verificationCode = "";
        public string VerificationCode
        {
            get { return verificationCode; }
            set { SetProperty(ref verificationCode, value); }
        }

        Command verifyCodeCommand;
        public Command VerifyCodeCommand
        {
            get { return verifyCodeCommand ?? (verifyCodeCommand = new Command(async () => await ExecuteVerifyCodeCommand(), () => { return !IsBusy; })); }
        }

        /// <summary>
        /// The busy, offline and empty-code checks all run before IsBusy is set, so these early
        /// returns need no reset in the finally block.
        /// </summary>
        public async Task ExecuteVerifyCodeCommand()
        {
            if (IsBusy)
                return;

            if (!CrossConnectivity.Current.IsConnected)
            {
                await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                return;
            }

            // Ensure that verification code is not empty
            if(string.IsNullOrWhiteSpace(VerificationCode))
            {
                // Blank or whitespace-only input returns silently, with no alert.
                return;
            }

            IsBusy = true;
            VerifyCodeCommand.ChangeCanExecute();

            try
            {
                var createPortalUserRequest = this.StateService.GetCreatePortalUserRequest();

                var request = new ActivateAccountRequest {
                    ActivationCode = VerificationCode
                };

                var result = await dataStore.ActivateAccountAsync(request);

                // Success needs both a non-null result and its Success flag.
                if (result != null && result.Success) {
                    // Set return message
                    await page.DisplayAlert("Verification Complete", result.Message.StripHtml(), "OK");
                                                         
                    // Clear ValidationRequired and CreatePortalUserRequest state
                    this.StateService.SetValidationRequired(null);
                    // The portal-user request is replaced with a new empty instance, not null.
                    this.StateService.SetCreatePortalUserRequest(new CreatePortalUserRequest());

                    // Navigate back to login page
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                } else {
                    await page.DisplayAlert("Error!", result.Message, "OK");
                }
            }
            catch (Exception ex)
            {
                // Only errors that HandleException does not handle get the generic alert and a
                // report.
                if (!(await HandleException(ex, true)))
                {
                    await page.DisplayAlert("Error!", "An error occurred during the request. Please try again!", "OK");
                    Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                VerifyCodeCommand.ChangeCanExecute();
            }
        }

        Command generateCodeCommand;
        public Command GenerateCodeCommand
        {
            get { return generateCodeCommand ?? (generateCodeCommand = new Command(async () => await ExecuteGenerateCodeCommand(), () => { return !IsBusy; })); }
        }

        async Task ExecuteGenerateCodeCommand()
        {
            if (IsBusy)
                return;

            // The HUD is resolved before the connectivity check, though it is shown only after
            // that check passes.
            var hud = DependencyService.Get<IHud>(DependencyFetchTarget.GlobalInstance);

            if (!CrossConnectivity.Current.IsConnected)
            {
                await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                return;
            }

            IsBusy = true;
            // Uses the field directly; it is already set, because this private method runs only
            // through the command that the getter created.
            generateCodeCommand.ChangeCanExecute();

            try
            {
                hud.Show("Requesting New Code...", -1, MaskType.Clear);

                var result = await dataStore.GenerateValidationCodeAsync();

                // Dismissed before the alert so the HUD is gone when the message appears; the
                // catch and finally blocks dismiss it again, so every exit path hides it.
                hud.Dismiss();

                // Same success test as verify: a non-null result with Success set.
                if (result != null && result.Success)
                {
                    // Set return message
                    await page.DisplayAlert("New Code Sent", result.Message.StripHtml(), "OK");
                }
                else
                {
                    await page.DisplayAlert("Error!", result.Message, "OK");
                }
            }
            catch (Exception ex)
            {
                hud.Dismiss();
                if (!(await HandleException(ex, true)))
                {
                    await page.DisplayAlert("Error!", "An error occurred during the request. Please try again!", "OK");
                    Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                hud.Dismiss();
                IsBusy = false;
                generateCodeCommand.ChangeCanExecute();
            }
        }

    }

}
