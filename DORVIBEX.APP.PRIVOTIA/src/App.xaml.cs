/*
 * Holds the app's shared session state and runs its lifecycle. The constructor makes a per-launch
 * salt, starts analytics and roots the UI in a navigation page, while static members keep the
 * bearer token, its expiry and its type. SetToken stores a session and schedules a local
 * notification for its expiry; ResetApp clears that state, cancels the notification and deletes
 * stored files. OnStart clears what a previous run left, requests location then calendar
 * permission, and calls OnResume. A registered flag pairs OnResume with OnSleep so analytics
 * toggling and the message subscription never double up.
 */
using System;

using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Views;
using Xamarin.Forms;
using Splat;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Plugin.LocalNotifications;
using System.Threading.Tasks;
using Xamarin;

namespace DORVIBEX.APP.PRIVOTIA
{
public partial class App : Application
    {
        public static bool CalendarPermission { get; set; }

        private static NavigationPage _NavPage;
        private static byte[] _CryptoSalt;
        private static string _CryptoPass;
        private static string _Token;
		private static DateTime _Expiration;
		private static AuthTypeEnum _AuthorizationType;

        public App()
        {
            InitializeComponent();

            // A fresh 16-byte salt is created on every launch, so CryptoSalt differs from one run
            // of the app to the next.
            _CryptoSalt = Crypto.CreateSalt(16);
            _CryptoPass = "CRYPTO_PASSPHRASE_PLACEHOLDER";

            var analytics = Locator.Current.GetService<IAnalytics>();

            if (analytics != null)
                analytics.Init();

            _NavPage = new NavigationPage(new HomePage())
            {
                BarTextColor = Color.White
            };

            if (Device.OS == TargetPlatform.iOS)
                _NavPage.BarBackgroundColor = Controls.AppConstants.PrimaryColor;

            MainPage = _NavPage;
        }

        public static byte[] CryptoSalt
        {
            get { return _CryptoSalt; }
        }

        public static string CryptoPass
        {
            get { return _CryptoPass; }
        }

        /// <summary>
        /// Gets or sets the _Token
        /// </summary>
        public static string Token
        {
            get { return _Token; }
            set { _Token = value; }
        }

        public static DateTime Expiration
        {
            get { return _Expiration; }
            set { _Expiration = value; }
        }

        public static AuthTypeEnum AuthorizationType
        {
            get { return _AuthorizationType; }
            set { _AuthorizationType = value; }
        }

        public static bool IsLoggedIn
        {
            get
            {
                var authExpireTime = Expiration;

                var authType = AuthorizationType;

                // All three must hold. After ClearToken the expiry is DateTime.MinValue and the
                // type is Basic, so this reads false. Expiration is compared with UtcNow, so
                // callers of SetToken should pass a UTC time.
                return (
                    (!string.IsNullOrWhiteSpace(Token)) &&
                    (authExpireTime.CompareTo(DateTime.UtcNow) > 0) &&
                    (authType == AuthTypeEnum.Bearer)
                    );
            }
        }

        public static bool ExplicitlyLoggedOff { get; set; }

        public static Action UnauthorizedAction
        {
			get {
				// Each read returns a new delegate. Invoking it clears the session and pops the
				// navigation stack back to HomePage.
				return () =>
				{
					ResetApp();
					Current.MainPage.Navigation.PopToRootAsync();
				};
			}
        }

		public static void SetToken(string accessToken, DateTime expiresIn, AuthTypeEnum authType)
		{
            Token = accessToken;

			Expiration = expiresIn;

			AuthorizationType = authType;

			// The notice fires at the expiry moment under the SessionExpiration id, which ResetApp
			// and OnStart use to cancel it.
			CrossLocalNotifications.Current.Show("Patient Portal", 
                                                 "Your session has expired.", 
                                                 (int)NotificationIdEnum.SessionExpiration, 
			                                     Expiration);
		}

		public static void ClearToken()
		{
			Token = string.Empty;

			// MinValue is earlier than any current time, so IsLoggedIn fails on expiry alone.
			Expiration = DateTime.MinValue;

            AuthorizationType = AuthTypeEnum.Basic;
		}

		public static void ResetApp()
		{
			ClearToken();

			CrossLocalNotifications.Current.Cancel((int)NotificationIdEnum.SessionExpiration);

			DeleteFiles();
		}

		public static async Task DeleteFiles()
		{
            try
            {
                var helper = DependencyService.Get<IFileHelper>();

                if (helper != null)
                    await helper.DeleteFile();
            }
            catch (Exception ex)
            {
                Insights.Report(ex);
            }
		}

		protected override async void OnStart()
		{
			CrossLocalNotifications.Current.Cancel((int)NotificationIdEnum.SessionExpiration);

			await DeleteFiles();

            await PermissionsHelper.LocationPermissionGrantedAsync(Current.MainPage);

            await Task.Delay(20);

            await PermissionsHelper.CalendarPermissionGranted(Current.MainPage);

            await Task.Delay(10);

			// OnResume is called directly so analytics and the message subscription are also set
			// up on first start; the registered flag stops a later resume from subscribing twice.
			OnResume();
		}

        private bool registered;

        protected override void OnResume()
        {
            if (registered) return;

            registered = true;

            var analytics = Locator.Current.GetService<IAnalytics>();

            if (analytics != null)
                analytics.Enabled = true;

            // A LaunchNowClinicAccepted message from an ILaunchNowClinic sender makes the platform
            // IOpenApp service open the external app keyed "NOWCLINIC".
            MessagingCenter.Subscribe<ILaunchNowClinic>(this, "LaunchNowClinicAccepted", (sender) => {
                DependencyService.Get<IOpenApp>().OpenExternalApp("NOWCLINIC");
            });
        }

        protected override void OnSleep()
        {
            // Teardown runs only after OnResume has registered, once per registration.
            if (!registered) return;

            registered = false;

            var analytics = Locator.Current.GetService<IAnalytics>();

            if (analytics != null)
                analytics.Enabled = false;

            MessagingCenter.Unsubscribe<ILaunchNowClinic>(this, "LaunchNowClinicAccepted");
        }
    }
}
