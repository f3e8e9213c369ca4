/*
 * Checks a username and password against the data store. When they authenticate, it saves them
 * through the login store and turns on face or fingerprint sign-in in Settings, according to what
 * the biometric service reported at construction. The save command validates the trimmed input,
 * shows a HUD during authentication, and pops the page when authentication returns either true or
 * false. Typed exceptions choose the outcome: ExpectationFailedException opens an account
 * validation page modally, and UnauthorizedException shows a login-failed alert. Other exceptions
 * go to HandleException and are reported to Insights when it returns false. Cancel turns both
 * biometric settings off and pops the page.
 */
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Views;
using DORVIBEX.APP.PRIVOTIA.Views.Private;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class SaveUserCredentialsViewModel : BaseViewModel
    {
        #region Services

        IDataStore _dataStore;
        IHud _hud;
        ILoginStoreService _loginStoreService;
        IBiometricAuthService _authService;
        #endregion

        private string username = string.Empty;
        public string Username
        {
            get { return username; }
            set { SetProperty(ref username, value); }
        }
        private string password = string.Empty;
        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }

        /// <summary>
        /// Read once in the constructor and never changed, so Instructions needs no change
        /// notification.
        /// </summary>
        private bool hasFaceScanner;
        public string Instructions
        {
            get
            {
                // The text is built on each read from hasFaceScanner, naming either Face Id or
                // Touch Id.
                var authType = (hasFaceScanner) ? "Face Id" : "Touch Id";
                return $"Please enter your username and password to enable {authType}.   You can turn off this feature at any time by visiting “My Profile”.";
            }
        }

        #region Commands

        private Command saveCredentialsCommand;
        public Command SaveCredentialsCommand
        {
            get
            {
                return saveCredentialsCommand ??
                    (saveCredentialsCommand = new Command(
                        async () =>
                        {
                            await ExecuteSaveCredentialsCommand();
                        },
                        () =>
                        {
                            return !IsBusy;
                        })
                    );
            }
        }

        public async Task ExecuteSaveCredentialsCommand()
        {

            // uid and pwd, not the bound properties, are what get validated, authenticated and
            // saved.
            var uid = Username.SafeTrim();
            var pwd = Password.SafeTrim();

            if (IsBusy)
                return;

            IsBusy = true;
            SaveCredentialsCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // A blank username or password stops here, before the HUD is shown or the store is
                // called.
                if ((string.IsNullOrWhiteSpace(uid) || string.IsNullOrWhiteSpace(pwd)))
                {
                    string error = "Both Username and Password fields are required.";
                    await page.DisplayAlert("Login Failed", error, "OK");
                    return;
                }

                // The HUD is shown only after the early returns, so those paths never leave it up.
                _hud.Show(null, -1, MaskType.Clear);

                var authenticated = await _dataStore.DoAuthenticateAsync(uid, pwd);
                // ClearToken runs after every authentication call that returns, whether true or
                // false. A thrown exception skips it.
                App.ClearToken();

                // A false result saves nothing and shows no message, yet the page is still popped
                // below.
                if (authenticated)
                {
                    _loginStoreService.SaveLogin(uid, pwd);
                    // Only one biometric flag is set, and the other keeps whatever value it
                    // already had.
                    if (hasFaceScanner)
                    {
                        Helpers.Settings.UseFaceScanAuth = true;
                    }
                    else
                    {
                        Helpers.Settings.UseFingerPrintAuth = true;
                    }

                }

                await page.Navigation.PopAsync();


            }
            catch (Exception ex)
            {
                // Dismissed before any alert or modal page appears. The finally block dismisses it
                // again.
                _hud.Dismiss();
                // The exact type comparison means subclasses of these exceptions fall through to
                // HandleException.
                if (ex.GetType() == typeof(DORVIBEX.APP.PRIVOTIA.Helpers.ExpectationFailedException))
                {
                    await page.Navigation.PushModalAsync(new RegisteredAccountValidationPage(ex.Message), true);
                }
                else if (ex.GetType() == typeof(DORVIBEX.APP.PRIVOTIA.Helpers.UnauthorizedException))
                {
                    string error = "Username or password provided were not valid.";
                    await page.DisplayAlert("Login Failed", error, "OK");
                    // Returning from inside catch still runs finally, which clears IsBusy and
                    // dismisses the HUD.
                    return;
                }
                else if (!await HandleException(ex))
                {
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                SaveCredentialsCommand.ChangeCanExecute();
                _hud.Dismiss();
            }
        }

        private Command cancelCommand;
        public Command CancelCommand
        {
            get
            {
                return cancelCommand ??
                    (cancelCommand = new Command(
                        async () =>
                        {
                            await ExecuteCancelCommand();
                        },
                        () =>
                        {
                            return !IsBusy;
                        })
                    );
            }
        }
        /// <summary>
        /// Clears both biometric flags whatever their earlier values, and leaves any saved login
        /// untouched. It does not set IsBusy.
        /// </summary>
        public async Task ExecuteCancelCommand()
        {
            DORVIBEX.APP.PRIVOTIA.Helpers.Settings.UseFingerPrintAuth = false;
            DORVIBEX.APP.PRIVOTIA.Helpers.Settings.UseFaceScanAuth = false;
            await page.Navigation.PopAsync();
        }

        #endregion

        public SaveUserCredentialsViewModel(Page page) : base(page)
        {
            _dataStore = DependencyService.Get<IDataStore>();
            _hud = DependencyService.Get<IHud>();
            _loginStoreService = DependencyService.Get<ILoginStoreService>();
            Title = "My RENMENO";
            Icon = "ic_launcher.png";
            _authService = DependencyService.Get<IBiometricAuthService>();
            // Sampled once here, so both the instructions text and the flag chosen on save use
            // this value.
            hasFaceScanner = _authService.HasFaceScanner();
        }

    }
}
