/*
 * A help screen that lets the user return to the root page, open an FAQ page, or contact support
 * by email or phone. Each contact handler first asks for confirmation in an alert and then checks
 * the messaging plugin's capability, so a "NO" answer or a device lacking that capability ends the
 * handler with nothing done.
 */
using System;
using Xamarin.Forms;
using Plugin.Messaging;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class HelpPage : ContentPage
    {
        private readonly string pageName = "INeedHelpPage";
        public HelpPage()
        {
            InitializeComponent();
            // Gives UI automation a fixed identifier for this page.
            AutomationId = pageName;

            // Pages pushed from here show an empty back-button title.
            NavigationPage.SetBackButtonTitle(this, "");
        }
        protected async void OnBackToHome(object sender, EventArgs e)
        {
            // Uses the application's main page navigation stack rather than this page's own,
            // popping it to its root.
            await Application.Current.MainPage.Navigation.PopToRootAsync();
        }
        protected async void OnFAQs(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FAQsPage(), true);
        }
        protected async void OnFeedback(object sender, EventArgs e)
        {
            if (await DisplayAlert("CarePoint Customer Support", "Send us your feedback at feedback@carepoint.example?", "YES", "NO"))
            {
                var email = MessagingPlugin.EmailMessenger;
                // Without an email client the request is silently dropped; the user sees no
                // message.
                if (email.CanSendEmail)
                {
                    email.SendEmail("feedback@carepoint.example", "CarePoint App Feedback", "");
                }
            }
        }
        protected async void OnEmailCustomerSupport(object sender, EventArgs e)
        {
            if (await DisplayAlert("CarePoint Customer Support", "Email us at \nsupport@carepoint.example?", "YES", "NO"))
            {
                var email = MessagingPlugin.EmailMessenger;
                if (email.CanSendEmail)
                {
                    email.SendEmail("support@carepoint.example", "I need help with CarePoint App", "");
                }
            }
        }
        protected async void OnCallCustomerSupport(object sender, EventArgs e)
        {
            if (await DisplayAlert("CarePoint Customer Support", "Call us at (555)010-0100?", "YES", "NO"))
            {
                var phoneDialer = MessagingPlugin.PhoneDialer;
                // Same silent skip as the email handlers when the device cannot place calls.
                if (phoneDialer.CanMakePhoneCall)
                {
                    phoneDialer.MakePhoneCall("(555)010-0100", "CarePoint Customer Support");
                }
            }
        }
    }
}
