/*
 * A help screen whose buttons either navigate or start contact with support. Back returns to the
 * root page, and three buttons push the username, password and FAQ pages with animation. The
 * feedback, email and call buttons first ask a yes/no question and then hand off to the messaging
 * plugin's email composer or phone dialer. If the user says no, or the device can't send mail or
 * place calls, nothing happens.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using Plugin.Messaging;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
	public partial class HelpPage : ContentPage
	{
		/// <summary>
		/// This is assigned to AutomationId so UI tests can find the page by this string.
		/// </summary>
		readonly string pageName = "INeedHelpPage";

		public HelpPage()
		{
			InitializeComponent ();
			this.AutomationId = pageName;

			//To produce a button with no back button text in Xamarin  http://stackoverflow.com/a/32669918
			NavigationPage.SetBackButtonTitle(this, "");

			//Forcing the button to reduce its height from the default to help all buttons to display
			this.BtnBackToHome.Margin = new Thickness(0, 0, 0, 0);
		}

		/// <summary>
		/// Uses the application's main page navigation stack rather than this page's, so the whole
		/// stack is unwound to its root.
		/// </summary>
		protected async void OnBackToHome(object sender, EventArgs e) {
			await Application.Current.MainPage.Navigation.PopToRootAsync (true);
		}

		protected async void OnForgotMyUsername(object sender, EventArgs e) {
			await Navigation.PushAsync (new ForgotUsernamePage (), true);
		}

		protected async void OnForgotMyPassword(object sender, EventArgs e) {
			await Navigation.PushAsync (new ForgotUserPasswordPage (), true);
		}

		protected async void OnFAQs(object sender, EventArgs e) {
			await Navigation.PushAsync (new FAQsPage(), true);
		}

		protected async void OnFeedback(object sender, EventArgs e) {
			// DisplayAlert returns true only when "YES" is tapped.
			var emailAnswer = await this.DisplayAlert ("My Care Customer Support", "Send us your feedback at feedback@mycare.example?", "YES", "NO");
			if (emailAnswer) {
				var emailMessenger = Plugin.Messaging.MessagingPlugin.EmailMessenger;
				// When mail is unavailable, the user gets no message.
				if (emailMessenger.CanSendEmail) {
					// The body is empty, so the user writes the message in the mail app.
					emailMessenger.SendEmail ("feedback@mycare.example", "My Care App Feedback", "");
				}
			}
		}

		protected async void OnEmailCustomerSupport(object sender, EventArgs e) {
			var emailAnswer = await this.DisplayAlert ("My Care Customer Support", "Email us at \nsupport@mycare.example?", "YES", "NO");
			if (emailAnswer) {
				var emailMessenger = Plugin.Messaging.MessagingPlugin.EmailMessenger;
				if (emailMessenger.CanSendEmail) {
					emailMessenger.SendEmail ("support@mycare.example", "I need help with My Care App", "");
				}
			}
		}

		protected async void OnCallCustomerSupport(object sender, EventArgs e) {
			var phoneCallAnswer = await this.DisplayAlert ("My Care Customer Support", "Call us at (555)010-0199?", "YES", "NO");
			if (phoneCallAnswer) {
				var phoneDialer = Plugin.Messaging.MessagingPlugin.PhoneDialer;
				// When calling is unavailable, the tap is silently ignored.
				if (phoneDialer.CanMakePhoneCall) {
					phoneDialer.MakePhoneCall ("(555)010-0199", "My Care Customer Support");
				}
			}
		}
	}
}
