/*
 * Loads the signed-in user's profile from the IDataStore each time the page appears and fills
 * read-only labels plus an editable e-mail entry. Save checks the e-mail, writes the profile back
 * and redisplays what the store returns. Delete asks for confirmation and removes the account. If
 * the stored login belongs to that account, it is forgotten before the app is reset and the
 * navigation stack is popped to its root. Save and delete both check and set IsBusy, so further
 * taps are ignored while one of them awaits the store. An UnauthorizedException from any store
 * call goes to App.UnauthorizedAction.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    /// <summary>
    /// The signed-in patient's portal profile: the e-mail can be changed, biometric sign-in turned
    /// off (which forgets the stored login) and the portal account deleted.
    /// </summary>
    public class ProfilePage : ContentPage
    {
        readonly string pageName = "ProfilePage";
        readonly IDataStore dataStore;
        readonly ILoginStoreService loginStoreService;

        /// <summary>
        /// Stays null until the first load succeeds. OnSave and OnDelete return early while it is
        /// null, so both buttons do nothing after a failed load.
        /// </summary>
        Profile profile;
        readonly Label nameLabel = new Label { FontAttributes = FontAttributes.Bold };
        readonly Label dobLabel = new Label();
        readonly Label mrnLabel = new Label();
        readonly Label userNameLabel = new Label();
        readonly Label questionLabel = new Label();
        readonly Entry emailEntry = new Entry { Keyboard = Keyboard.Email };
        /// <summary>
        /// Kept as a field because OnSave reads its IsValid when deciding whether to save.
        /// </summary>
        readonly EmailValidatorBehavior emailValidator = new EmailValidatorBehavior { TextColorInvalid = Color.Red };
        readonly Label emailRequired = new Label { Text = " valid email is required", FontSize = 12, TextColor = Color.Red, IsVisible = false };
        readonly Switch biometricSwitch = new Switch();

        public ProfilePage()
        {
            Title = "My Profile";
            AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");

            dataStore = DependencyService.Get<IDataStore>();
            loginStoreService = DependencyService.Get<ILoginStoreService>();
            var authService = DependencyService.Get<IBiometricAuthService>();

            emailEntry.Behaviors.Add(emailValidator);

            var saveButton = new Button { Text = "SAVE", BackgroundColor = Color.FromHex("#9C27B0"), TextColor = Color.White };
            saveButton.Clicked += OnSave;
            var deleteButton = new Button { Text = "DELETE MY ACCOUNT", BackgroundColor = Color.FromHex("#D32F2F"), TextColor = Color.White };
            deleteButton.Clicked += OnDelete;

            // Biometric sign-in is turned on from the sign-in page; here it can only be turned off.
            var authType = authService.HasFaceScanner() ? "Face Id" : "Touch Id";
            // Starts on if either the fingerprint or the face setting is on. When both are off the
            // switch is also disabled.
            biometricSwitch.IsToggled = Settings.UseFingerPrintAuth || Settings.UseFaceScanAuth;
            biometricSwitch.IsEnabled = biometricSwitch.IsToggled;
            biometricSwitch.Toggled += OnBiometricToggled;
            // Hidden when the device has neither scanner. The label says Face Id whenever a face
            // scanner exists, even if a fingerprint scanner is present too.
            var biometricLayout = new StackLayout
            {
                IsVisible = authService.HasFingerScanner() || authService.HasFaceScanner(),
                Children = { new Label { Text = $"SIGN IN WITH {authType.ToUpper()}", FontSize = 12, TextColor = Color.FromHex("#666666") }, biometricSwitch }
            };

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = 10,
                    Spacing = 5,
                    BackgroundColor = Color.White,
                    Children =
                    {
                        nameLabel, dobLabel, mrnLabel, userNameLabel, questionLabel,
                        new Label { Text = "E-MAIL", FontSize = 12, TextColor = Color.FromHex("#666666") },
                        emailEntry, emailRequired, saveButton,
                        biometricLayout,
                        deleteButton
                    }
                }
            };
        }

        /// <summary>
        /// Reloads on every appearance, so an e-mail edited but not saved is replaced by the stored
        /// one when the page shows again.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            try
            {
                Show(await dataStore.GetProfileAsync());
            }
            catch (UnauthorizedException)
            {
                // An UnauthorizedException is handed to the app-wide handler instead of showing
                // the alert below.
                App.UnauthorizedAction();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Sorry", "We are unable to load your profile at the moment. Please wait a few minutes and try again.", "OK");
                Xamarin.Insights.Report(ex);
            }
        }

        /// <summary>
        /// Also called after a save, so the page shows the profile the store returned, not the one
        /// sent. A birth date of 5 March 1980 shows as "DATE OF BIRTH: Mar 5, 1980", with the month
        /// name following the current culture.
        /// </summary>
        void Show(Profile shown)
        {
            profile = shown;
            nameLabel.Text = $"{profile.FirstName} {profile.LastName}";
            dobLabel.Text = $"DATE OF BIRTH: {profile.DateOfBirth:MMM d, yyyy}";
            mrnLabel.Text = $"MRN: {profile.Mrn}";
            userNameLabel.Text = $"USER NAME: {profile.UserName}";
            questionLabel.Text = $"SECURITY QUESTION: {profile.SecurityQuestion}";
            emailEntry.Text = profile.Email;
        }

        async void OnSave(object sender, EventArgs e)
        {
            // The warning shows for an empty or whitespace-only entry or one the validator
            // rejects, and its visibility then serves as the stop condition below. An entry of "
            // " shows the warning and saves nothing.
            emailRequired.IsVisible = string.IsNullOrWhiteSpace(emailEntry.Text) || !emailValidator.IsValid;
            // Checking IsBusy ignores a tap while a save or delete is still awaiting the store.
            if (profile == null || emailRequired.IsVisible || IsBusy)
                return;

            IsBusy = true;
            try
            {
                // The trimmed e-mail is written into the held profile object itself, and that
                // object is what the store receives.
                profile.Email = emailEntry.Text.Trim();
                Show(await dataStore.SaveProfileAsync(profile));
                await DisplayAlert("Profile Saved", "Your profile has been updated.", "OK");
            }
            catch (UnauthorizedException)
            {
                App.UnauthorizedAction();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Sorry", "We are unable to save your profile at the moment. Please wait a few minutes and try again.", "OK");
                Xamarin.Insights.Report(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async void OnBiometricToggled(object sender, ToggledEventArgs e)
        {
            // Only turning the switch off acts. Turning it on does nothing here.
            if (e.Value)
                return;

            // Both flags are cleared, whichever was set, before the stored login is deleted. The
            // switch is then disabled, so it cannot be turned back on from this page.
            Settings.UseFingerPrintAuth = false;
            Settings.UseFaceScanAuth = false;
            await loginStoreService.DeleteLoginAsync();
            biometricSwitch.IsEnabled = false;
        }

        async void OnDelete(object sender, EventArgs e)
        {
            if (profile == null || IsBusy)
                return;
            if (!await DisplayAlert("Delete Account?", "Your patient portal account will be deleted and you will no longer be able to sign in with it.", "DELETE", "CANCEL"))
                return;

            IsBusy = true;
            try
            {
                var result = await dataStore.DeleteUserProfileAsync();
                // A null result and a result with Success false both end here. The alert falls
                // back to a fixed text when the result or its message is null.
                if (result == null || !result.Success)
                {
                    await DisplayAlert("Error!", result?.Message ?? "The account could not be deleted.", "OK");
                    return;
                }

                // A stored login for the deleted account can no longer sign in.
                if (string.Equals(loginStoreService.GetUserName(), profile.UserName, StringComparison.OrdinalIgnoreCase))
                {
                    Settings.UseFingerPrintAuth = false;
                    Settings.UseFaceScanAuth = false;
                    await loginStoreService.DeleteLoginAsync();
                }

                await DisplayAlert("Account Deleted", result.Message, "OK");
                // After the confirmation alert closes, the app is reset and flagged as explicitly
                // logged off, then the stack is popped to its root.
                App.ResetApp();
                App.ExplicitlyLoggedOff = true;
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
            catch (UnauthorizedException)
            {
                App.UnauthorizedAction();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Sorry", "We are unable to delete your account at the moment. Please wait a few minutes and try again.", "OK");
                Xamarin.Insights.Report(ex);
            }
            finally
            {
                // This also runs after the early return for a failed result, so the buttons work
                // again.
                IsBusy = false;
            }
        }
    }
}
