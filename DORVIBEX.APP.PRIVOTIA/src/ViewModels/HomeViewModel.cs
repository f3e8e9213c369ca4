/*
 * Drives the login screen, which holds username and password entry, a menu list, version text and
 * fingerprint and face sign-in commands. ExecuteLoginCommand checks connectivity and input, then
 * authenticates through IDataStore. On success it may save the credentials in Settings, fetches
 * dashboard items, hands them to StateService and pushes HomeDashboardPage. The fingerprint
 * command reads stored credentials from ILoginStoreService and feeds them into the same login
 * method, and both biometric commands go to SaveUserCredentialsPage when no login is stored. All
 * four commands share IsBusy as both their guard and their can-execute condition.
 */
using System.Threading.Tasks;
using System;
using Plugin.Connectivity;
using Plugin.Fingerprint;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;
using Xamarin;
using DORVIBEX.APP.PRIVOTIA.Services;
using System.Collections.ObjectModel;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Views.Private;
using System.Net.Http;
using DORVIBEX.APP.PRIVOTIA.Views;
using Plugin.Fingerprint.Abstractions;
using Plugin.DeviceInfo;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {


        readonly IDataStore _dataStore;
        readonly IAppService _appService;
        readonly IHud _hud;
        readonly ILoginStoreService _loginStoreService;
        IBiometricAuthService _biometricAuthService;
        /// <summary>
        /// Set only after a successful fingerprint scan and never cleared in this class, so any
        /// later rejected login offers SaveUserCredentialsPage.
        /// </summary>
        bool _usedBiometrics;

        public HomeViewModel(Page page) : base(page)
        {
            Title = "PrivoTia";
            Icon = "ic_launcher.png";

            _dataStore = DependencyService.Get<IDataStore>();
            _appService = DependencyService.Get<IAppService>();
            _hud = DependencyService.Get<IHud>();
            _loginStoreService = DependencyService.Get<ILoginStoreService>();
            _biometricAuthService = DependencyService.Get<IBiometricAuthService>();

            MenuItems = new ObservableCollection<Models.MenuItem>();

            // Clears both fields through their setters so the bound entries start empty.
            ResetFields();

            // The menu load has no await on its normal path, so it completes before the
            // constructor moves on.
            GetMenuItemsCommand.Execute(null);

            // Example: build version 1.2 and build number 34 give "v1.2 build: 34"; VersionVisible
            // starts false.
            Version = "v" + _appService.GetBuildVersion() + " build: " +_appService.GetBuildNumber();
            VersionVisible = false;
            HudMsg = "Logging in...";

            // Read once at construction; these are plain properties and raise no change
            // notification.
            HasFingerScanner = _biometricAuthService.HasFingerScanner();
            HasFaceScanner = _biometricAuthService.HasFaceScanner();

        }

        public ObservableCollection<Models.MenuItem> MenuItems { get; set; }

        string username = string.Empty;
        public string Username
        {
            get { return username; }
            set { this.SetProperty(ref username, value); }
        }

        string password = string.Empty;
        public string Password
        {
            get { return password; }
            set { this.SetProperty(ref password, value); }
        }

        public bool HasFingerScanner { get; set; }
        public bool HasFaceScanner { get; set; }
        public string HudMsg { get; set; }

        Command loginCommand;
        public Command LoginCommand
        {
            get
            {
                return loginCommand ??
                        (
                            loginCommand = new Command(
                                async () => await ExecuteLoginCommand(),
                                () => { return !IsBusy; }
                            )
                        );
            }
        }

        public async Task ExecuteLoginCommand()
        {

            // Captured before ResetFields below blanks the bound fields, so the entered values
            // survive the reset.
            string uid = Username.SafeTrim();
            string pwd = Password.SafeTrim();
            var hud = DependencyService.Get<IHud>();

            if (IsBusy) return;

            IsBusy = true;
            LoginCommand.ChangeCanExecute();
            // The entry fields are cleared on every attempt, whether the login later succeeds or
            // fails.
            ResetFields();

            try
            {

                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                if (string.IsNullOrWhiteSpace(uid) || string.IsNullOrWhiteSpace(pwd))
                {
                    await page.DisplayAlert("Login Failed", "Both Username and Password fields are required.", "OK");
                    return;
                }

                hud.Show(HudMsg, -1, MaskType.Clear);

                if (await _dataStore.DoAuthenticateAsync(uid, pwd))
                {

                    // The trimmed credentials are stored as DefaultUser and DefaultPass only when
                    // the SaveUserInfo setting is on.
                    if (Settings.SaveUserInfo)
                    {
                        Settings.DefaultUser = uid;
                        Settings.DefaultPass = pwd;
                    }

                    hud.Show("Loading data...", -1, MaskType.Clear);

                    // The platform name is lowercased, so a platform value Android is sent as
                    // "android".
                    var req = new DashboardRequest()
                    {
                        Platform = CrossDeviceInfo.Current.Platform.ToString().ToLower(),
                        Version = CrossDeviceInfo.Current.Version
                    };

                    var result = await _dataStore.PostDashboardItemsAsync(req);

                    hud.Dismiss();

                    // The dashboard result is stored in StateService before the page is pushed.
                    StateService.SetHomeDashboardItems(result);

                    await page.Navigation.PushAsync(new HomeDashboardPage(), true);
                    
                   
                }
                else
                {
                    hud.Dismiss();

                    await page.DisplayAlert("Login Failed", "Username or password provided were not valid.", "OK");

                    // Only after a fingerprint login, where the rejected credentials came from the
                    // login store, is the user sent to save new ones.
                    if (_usedBiometrics)
                    {
                        await page.Navigation.PushAsync(new SaveUserCredentialsPage());
                    }
                   
                }


            }
            catch (Exception ex)
            {

                hud.Dismiss();

                // Types are compared exactly, so a subclass of either exception falls through to
                // HandleException. ExpectationFailedException opens account validation modally and
                // passes it the exception message.
                if (ex.GetType() == typeof(ExpectationFailedException))
                {
                    await page.Navigation.PushModalAsync(new RegisteredAccountValidationPage(ex.Message), true);
                }
                else
                {
                    if (ex.GetType() == typeof(UnauthorizedException))
                    {
                        await page.DisplayAlert("Login Failed", "Username or password provided were not valid.", "OK");
                    }
                    else
                    {

                        // HandleException gets the first chance; the generic alert and the report
                        // follow only when it returns false.
                        if (!await HandleException(ex))
                        {

                            await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "login"), "OK");
                            Insights.Report(ex);

                        }

                    }
                    
                }

            }
            finally
            {
                // The hud is dismissed here as well, which covers the early returns taken before
                // it was shown.
                IsBusy = false;
                LoginCommand.ChangeCanExecute();
                hud.Dismiss();
            }
        }

        Command getMenuItemsCommand;
        public Command GetMenuItemsCommand
        {
            get
            {
                return getMenuItemsCommand ??
                        (
                            getMenuItemsCommand = new Command(
                                async () => await ExecuteGetMenuItemsCommand(),
                                () => { return !IsBusy; }
                            )
                        );
            }
        }


        private async Task ExecuteGetMenuItemsCommand()
        {

            if (IsBusy) return;

            IsBusy = true;
            GetMenuItemsCommand.ChangeCanExecute();

            try
            {
                // Cleared first so that repeated runs replace the items instead of appending them.
                MenuItems.Clear();

                foreach (var item in _dataStore.GetMenuItems())
                {
                    MenuItems.Add(item);

                }

            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load menu items"), "OK");
                Insights.Report(ex);
            }
            finally
            {
                IsBusy = false;
                GetMenuItemsCommand.ChangeCanExecute();
            }

        }

        Command scanFingerCommand;
        public Command ScanFingerCommand
        {
            get
            {
                return scanFingerCommand ?? (scanFingerCommand = new Command(async () => await ExecuteScanFingerCommand(), () => { return !IsBusy; }));
            }
        }

        public async Task ExecuteScanFingerCommand()
        {
            
            if (IsBusy)
                return;

            IsBusy = true;
            ScanFingerCommand.ChangeCanExecute();
            
            var isFingerprintAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);

            // When fingerprint is unavailable, the else branch asks GetAvailabilityAsync for the
            // reason to show a specific alert.
            if (isFingerprintAvailable)
            {

                // Without stored credentials a scan would have nothing to log in with, so the user
                // is sent to save them first.
                if (!_loginStoreService.LoginExist())
                {
                    await page.Navigation.PushAsync(new SaveUserCredentialsPage(), true);
                }
                else
                {

                    // AllowAlternativeAuthentication false keeps the prompt to the fingerprint
                    // alone.
                    var request = new AuthenticationRequestConfiguration("Scan your finger to log in.")
                    {
                        UseDialog = true,
                        AllowAlternativeAuthentication = false,
                        CancelTitle = "Cancel"
                    };

                    var result = await CrossFingerprint.Current.AuthenticateAsync(request);

                    if (result.Authenticated)
                    {
                        Settings.UseFingerPrintAuth = true;
                        Username = _loginStoreService.GetUserName();
                        Password = _loginStoreService.GetPassword();
                        // Cleared because ExecuteLoginCommand returns at once while IsBusy is set;
                        // the login then sets and clears IsBusy itself.
                        IsBusy = false;
                        _usedBiometrics = true;
                        await ExecuteLoginCommand();
                    }
                    
                }

            }
            else
            {
                
                var availability = await CrossFingerprint.Current.GetAvailabilityAsync();

                // Availability values not listed here show no alert.
                switch (availability)
                {
                    case FingerprintAvailability.NoFingerprint:
                        await page.DisplayAlert("No Fingerprint Found", "Please enroll your finger print in the security settings.", "OK");
                        break;
                    case FingerprintAvailability.NoPermission:
                        await page.DisplayAlert("No Permission", "Please give permission to use fingerprint.", "OK");
                        break;
                    case FingerprintAvailability.NoApi:
                        await page.DisplayAlert("Error", "The currently installed version of the operating system does not support fingerprint scanning.", "OK");
                        break;
                    case FingerprintAvailability.Unknown:
                        await page.DisplayAlert("Error", "Cannot initiate fingerprint scanning.", "OK");
                        break;
                }

            }

            // Re-enables the command after a cancelled scan, a failed scan or a navigation to the
            // save page.
            IsBusy = false;
            ScanFingerCommand.ChangeCanExecute();

        }

        Command scanFaceCommand;
        public Command ScanFaceCommand
        {
            get
            {
                return scanFaceCommand ?? (scanFaceCommand = new Command(async () => await ExecuteScanFaceCommand(), () => { return !IsBusy; }));
            }
        }

        public async Task ExecuteScanFaceCommand()
        {

            if (IsBusy)
                return;

            IsBusy = true;
            ScanFaceCommand.ChangeCanExecute();
            
            // As with the fingerprint command, a missing stored login sends the user to save one.
            if (!_loginStoreService.LoginExist())
            {
                await page.Navigation.PushAsync(new SaveUserCredentialsPage(), true);
            }
            else
            {
                 var platform = CrossDeviceInfo.Current.Platform;
            }

            IsBusy = false;
            ScanFaceCommand.ChangeCanExecute();

        }

        /// <summary>
        /// Called at construction and at the start of each login attempt.
        /// </summary>
        void ResetFields()
        {
            Username = string.Empty;
            Password = string.Empty;
        }

    }
}
