/*
 * Serves as the login and home screen. The constructor creates the view model and hooks up the
 * menu and register handlers. Each time the page appears, a pending account validation opens a
 * modal page first. Otherwise, if the user is not logged in, a leftover token is cleared with a
 * session-expired alert, the app is reset, and a fingerprint or face scan may start automatically.
 * Menu picks look up page types by name through reflection and push them, and the cares tab page
 * is built once and reused.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    public partial class HomePage
    {
	    /// <summary>
	    /// Set once to the class name and used both as the AutomationId and as the label for every
	    /// analytics call.
	    /// </summary>
	    private readonly string pageName;
        private HomeViewModel viewModel;

	    private IStateService stateService;
	    /// <summary>
	    /// Built on the first cares menu pick and reused after that; SetCurrent picks the tab shown
	    /// for each later pick.
	    /// </summary>
	    private CaresTabPage caresTabPage;

		public HomePage()
		{
			pageName = nameof(HomePage);
			InitializeComponent();
			AutomationId = pageName;
			NavigationPage.SetHasBackButton(this, false);
			NavigationPage.SetBackButtonTitle(this, "");

			caresTabPage = null;

			stateService = DependencyService.Get<IStateService>();

			// The view model gets this page, and the same instance serves as the binding context
			// and the target of the scan and info handlers.
			BindingContext = viewModel = new HomeViewModel(this);

            // Must follow InitializeComponent, because it subscribes to named controls that
            // InitializeComponent creates.
            InitializeView();
		}

        protected override async void OnAppearing()
		{
			base.OnAppearing();
			Helpers.AnalyticsHelper.LogOnAppearing(pageName);
            UsernameEntry.Keyboard = Keyboard.Create(KeyboardFlags.Suggestions);
            // Clears the selection so the same menu item raises ItemSelected again when the user
            // comes back.
            MainMenuList.SelectedItem = null;

            if(Helpers.Settings.SaveUserInfo)
            {
                UsernameEntry.Text = Helpers.Settings.DefaultUser;
                PasswordEntry.Text = Helpers.Settings.DefaultPass;
            }

			// A pending validation takes precedence, so the login-state and biometric checks below
			// are skipped.
			var result = stateService.GetValidationRequired();

			if (result != null && result.Success)
			{
				await Navigation.PushModalAsync(new Views.Private.RegisteredAccountValidationPage(result.Message));
			}

			else
			{
				if (!App.IsLoggedIn)
				{
					// A token that is still present while the user is logged out is treated as an
					// expired session, so the alert only shows in that case.
					if (!string.IsNullOrEmpty(App.Token))
					{
						App.ClearToken();
						await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
					}

					App.ResetApp();

                    // The fingerprint scan is tried before the face scan. After an explicit
                    // logoff, neither one is prompted automatically.
                    if (viewModel.HasFingerScanner && Helpers.Settings.UseFingerPrintAuth && !App.ExplicitlyLoggedOff)
                    {
                        await viewModel.ExecuteScanFingerCommand();
                    }
                    else if (viewModel.HasFaceScanner && Helpers.Settings.UseFaceScanAuth && !App.ExplicitlyLoggedOff)
                    {
                        await viewModel.ExecuteScanFaceCommand();
                    }
				}
			}
        }

        protected override void OnDisappearing()
		{
			base.OnDisappearing();
			Helpers.AnalyticsHelper.LogOnDisappearing(pageName);
		}

        protected override void OnParentSet()
        {
            base.OnParentSet();
            Helpers.AnalyticsHelper.LogOnParentSet(this.Parent, pageName);
        }

        public void OnPasswordEntryCompleted(object sender, EventArgs e)
        {
            // Pressing Enter in the password field runs the same command as tapping the login
            // button.
            ButtonLogin.Command.Execute(null);
        }

        public async void ButtonHelp_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HelpPage());
        }

        public async void BtnHiddenInfo_Clicked(object sender, EventArgs e)
        {
            var dev = Plugin.DeviceInfo.CrossDeviceInfo.Current;

            await DisplayAlert("App Info", $"Platform: {dev.Platform}\nModel: {dev.Model}" +
                              $"\nVersion: {dev.Version}\nId: {dev.Id}\nEnvironment: {Helpers.HttpService.BaseUrl}\nApp Version: {viewModel.Version}", "OK");
        }

        public async void BtnFingerScanner_Tapped(object sender, EventArgs e)
        {
            await viewModel.ExecuteScanFingerCommand();
        }

        public async void BtnFaceScanner_Tapped(object sender, EventArgs e)
        {
            await viewModel.ExecuteScanFaceCommand();
        }

        /// <summary>
        /// A double tap deletes the stored login through the platform login store.
        /// </summary>
        public async void BtnFingerScanner_TappedTwice(object sender, EventArgs e)
        {
            var store = DependencyService.Get<ILoginStoreService>();
            await store.DeleteLoginAsync();
        }

        private async Task OpenNowClinicApp()
        {
             await Navigation.PushModalAsync(new NowClinicDisclaimerPage());
        }

        private void InitializeView()
        {
            ButtonHelp.Margin = new Thickness(0, 0, 0, 0);

            ButtonRegister.Clicked += async (sender, e) =>
            {
                await Navigation.PushAsync(new RegisterIdPage());   
            };

            MainMenuList.ItemSelected += async (sender, e) =>
            {
                // Setting SelectedItem to null below raises ItemSelected again, and this guard
                // ends that second call.
                if (MainMenuList.SelectedItem == null)
                    return;

                var menuItem = e.SelectedItem as Models.MenuItem;

                MainMenuList.SelectedItem = null;

                // NowClinic is matched by Name before NavigateType is checked, and it opens a
                // modal disclaimer instead of a pushed page.
                if (menuItem.Name == "NowClinic")
                {
                    await OpenNowClinicApp();
                }
                else if (menuItem.NavigateType == "CaresTabPage")
                {
                    // The page type is built from NavigateType under the Views namespace; an
                    // unknown name makes the tap do nothing.
                    var navigateType = Type.GetType($"DORVIBEX.APP.PRIVOTIA.Views.{menuItem.NavigateType}");
                    if (navigateType == null)
                        return;

                    if (caresTabPage == null)
                        caresTabPage = Activator.CreateInstance(navigateType) as CaresTabPage;

                    caresTabPage.SetCurrent(menuItem.Name);
                    await Navigation.PushAsync(caresTabPage);
                }
                else if (menuItem.Name == "Visit Summary")
                {
                    // Visit Summary is looked up in the Views.Private namespace instead of Views.
                    var navigateType = Type.GetType($"DORVIBEX.APP.PRIVOTIA.Views.Private.{menuItem.NavigateType}");
                    if (navigateType == null)
                        return;

                    var navigateTo = Activator.CreateInstance(navigateType) as Page;

                    await Navigation.PushAsync(navigateTo);
                }
                else
                {
                    var navigateType = Type.GetType($"DORVIBEX.APP.PRIVOTIA.Views.{menuItem.NavigateType}");
                    if (navigateType == null)
                        return;

                    var navigateTo = Activator.CreateInstance(navigateType) as Page;

                    await Navigation.PushAsync(navigateTo);
                }
            };
        }
    }
}
