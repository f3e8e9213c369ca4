/*
 * Shows one provider's details through a view model built from that provider and this page. The
 * constructor records a tracking event carrying the provider's full name. The call handler formats
 * the phone number for a confirmation prompt and dials only after the user agrees. The lifecycle
 * overrides report appearing, disappearing and parent changes to analytics under the page's name.
 */
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    public partial class ProvidersItemPage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor; serves as both the AutomationId and the analytics key.
        /// </summary>
        private readonly string pageName;
        ProvidersItemViewModel viewModel;
        public ProvidersItemPage(Provider providersItem)
        {
            pageName = nameof(ProvidersItemPage);
            InitializeComponent();
            
            AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");

            var properties = new Dictionary<string, string> { { "name", providersItem.FullName } };

            Insights.Track("Providers Item", properties);

            BindingContext = viewModel = new ProvidersItemViewModel(providersItem, this);
        }

        protected async void OnClickCall(object sender, EventArgs e)
        {
            // A null or empty phone ends the handler before any prompt appears.
            if (string.IsNullOrEmpty(viewModel.Phone)) return;

            var phone = viewModel.Phone.SafeTrim();

            // For example, "5551234567" becomes "(555) 123-4567"; input without a run of ten
            // digits passes through unchanged.
            var formattedPhone = Regex.Replace(phone, @"(\d{3})(\d{3})(\d{4})", "($1) $2-$3");
            // The format string after formattedPhone has no effect because it is a string, so the regex
            // result is what the member sees.
            if (await DisplayAlert(viewModel.FullName, $"Call this provider at {formattedPhone:(###) ###-####}?", "YES", "NO"))
            {
                var phoneDialer = MessagingPlugin.PhoneDialer;
                // Dials the trimmed raw number rather than the formatted one, and does nothing if
                // the device cannot place calls.
                if (phoneDialer.CanMakePhoneCall)
                    phoneDialer.MakePhoneCall(phone);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }
    }
}
