/*
 * Lists invoices from a supplied view model inside a payments tab container. On appearing, the
 * page copies its title onto that container, logs lifecycle events, and sends a logged-out user to
 * the navigation root. Tapping an invoice opens a modal details page.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;
using Humanizer;
namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class PaymentsPage : ContentPage
    {
        /// <summary>
        /// Holds the runtime type name, which serves as both the AutomationId and the analytics
        /// key.
        /// </summary>
        private readonly string pageName;
        private PaymentsTabPage parent;
        private PaymentsViewModel viewModel;

        public PaymentsPage(PaymentsTabPage tabParent, PaymentsViewModel vm)
        {
            InitializeComponent();
            Title = "Invoices";
            AutomationId = pageName = this.GetType().Name;
            parent = tabParent;
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = viewModel = vm;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The tab container shows the title of the visible child page, here "Invoices".
            parent.Title = Title;
            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
            {
                // A stored token while logged out means the session lapsed. Clearing it means the
                // alert appears once, and later visits return to the root silently.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                // Pops the main page's whole stack, not just this page's own navigation.
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }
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

        protected async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Check that something is selected
            if (e.SelectedItem == null)
                return;

            // Clearing the selection afterwards lets the same invoice be tapped again. That reset
            // raises this handler with a null item, which the check above ignores.
            try
            {
                var selectedInvoice = e.SelectedItem as Invoice;

                // Load invoice details page
                await Navigation.PushModalAsync(new PaymentDetailsPage(selectedInvoice));

                // Process has been completed, reset UI item selected
                PaymentsList.SelectedItem = null;
            }
            catch (Exception ex)
            {
                // Inform the user that the error ocurred
                await DisplayAlert("Error!", "An error occurred during the request. Please try again!", "OK");

                // Log the exception on Xamarin Insights
                Xamarin.Insights.Report(ex);
            }
        }
    }
}
