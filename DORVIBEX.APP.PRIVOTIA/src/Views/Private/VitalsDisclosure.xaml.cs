/*
 * Displays a vitals disclosure. The HTML passed to the constructor goes to a
 * VitalsDisclosureViewModel that becomes the binding context. On each appearance the page logs to
 * analytics. If the user is no longer logged in, it clears any leftover token with a
 * session-expired alert and returns to the root page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VitalsDisclosure : ContentPage
    {
        /// <summary>
        /// Used both as the AutomationId and as the page name in analytics.
        /// </summary>
        readonly string pageName = "VitalsDetailDisclaimerPage";
        private VitalsDisclosureViewModel viewModel;

        public string HtmlContent { get; set; }

        public VitalsDisclosure(string htmlContent)
        {
            // InitializeComponent must run first so that the XAML-defined elements exist before
            // the binding context is set.
            InitializeComponent();

            AutomationId = this.pageName;

			viewModel = new VitalsDisclosureViewModel() { HtmlContent = htmlContent };
            BindingContext = viewModel;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            // With no token stored, the user is returned to root without an alert.
            if (!App.IsLoggedIn)
			{
				if (!string.IsNullOrEmpty(App.Token))
				{
					App.ClearToken();
					await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
				}
				await Application.Current.MainPage.Navigation.PopToRootAsync(true);
			}
		}
    }
}
