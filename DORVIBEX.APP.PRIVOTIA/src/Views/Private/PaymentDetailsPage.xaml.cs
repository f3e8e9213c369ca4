/*
 * Shows an invoice's payment details through a view model built from the page and the invoice, and
 * sends logged-out users away. Each time the page appears it logs its name to analytics; when no
 * one is logged in, it clears any remaining token with an expiry alert, then pops the main page's
 * navigation to its root.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private {

	/// <summary>
	/// Payment detail page.
	/// </summary>
	public partial class PaymentDetailsPage : ContentPage {

		/// <summary>
		/// Type name, set once in the constructor and shared by AutomationId and the analytics log.
		/// </summary>
		readonly string pageName;

		/// <summary>
		/// Init this instance.
		/// </summary>
		public PaymentDetailsPage (Invoice invoice) {
			Title = "Payment Detail";
			Icon = (FileImageSource)"ic_payment.png";
			
			InitializeComponent ();
			AutomationId = pageName = GetType ().Name;
			NavigationPage.SetBackButtonTitle (this, "");
			BindingContext = new PaymentDetailsViewModel (this, invoice);
		}

		public async void OnAccepted (object sender, EventArgs e) {
			Navigation.PopModalAsync ();
		}

		protected override async void OnAppearing () {
			base.OnAppearing ();

			AnalyticsHelper.LogOnAppearing (pageName);

			if (!App.IsLoggedIn) {
				if (!string.IsNullOrEmpty (App.Token)) {
					App.ClearToken ();
					await DisplayAlert ("Session Expired", "Your session has expired. Please login again.", "OK");
				}
				// Runs whether or not a token existed, and only after any alert is dismissed.
				await Application.Current.MainPage.Navigation.PopToRootAsync (true);
			}
		}
	}
}
