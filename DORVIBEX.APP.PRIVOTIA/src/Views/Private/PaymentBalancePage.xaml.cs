using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using FAB.Forms;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class PaymentBalancePage : ContentPage
    {
        private readonly string pageName;
        private PaymentsTabPage parent; //Reference to the tab parent that holds this page.

        public PaymentsViewModel ViewModel;

        public PaymentBalancePage()
        {
            Title = "Payment Balance";

            InitializeComponent();
        }

        /// <summary>
        /// tabparent must be supplied when this page is shown, because OnAppearing and
        /// ShowInvoices_Clicked both use parent directly.
        /// </summary>
        public PaymentBalancePage(PaymentsTabPage tabparent = null)
        {

            Title = "Current Balance";

            InitializeComponent();
            // The type name serves as both the UI test id and the analytics page name.
            AutomationId = pageName = GetType().Name;
            this.parent = tabparent;

            InitializeToolbarItems();

            // The XAML bindings (IsBusy, PaymetDetails) resolve against this view model, so it
            // must be the BindingContext.
            BindingContext = ViewModel = new PaymentsViewModel(this);
        }

        protected void ShowInvoices_Clicked(object sender, EventArgs e)
        {
            ViewModel.SortUnpaidFirst();
            //Sorts list of invoices with unpaid invoices first.
            parent.ShowPaymentsPage();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            parent.Title = Title; //Sets the title of the tab to the same as the page. Thus controlling the text on the tab button.
            AnalyticsHelper.LogOnAppearing(pageName);

            // The alert shows only while a token is still held, and clearing it first means a
            // later appearance skips the alert and just returns to login.
            if (!App.IsLoggedIn)
            {
                //Clears token and sends page back to login
                if (!String.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                // Pops the app's main navigation stack, not this page's own stack, so the whole
                // tab page is left.
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            //Pull down invoices if not already retrieved.
            if (!ViewModel.DataRetrieved && !ViewModel.IsBusy)
            {
                ViewModel.GetInvoicesCommand.Execute(null);
            }
        }

        private void InitializeToolbarItems()
        {
            var actioninfo = new ToolbarItem("Info", "ic_info.png", async () =>
            {
                await Navigation.PushModalAsync(new PaymentsDisclaimerPage());
            }, ToolbarItemOrder.Default, 0);
            actioninfo.Order = ToolbarItemOrder.Primary;
            actioninfo.Priority = 0;
            ToolbarItems.Add(actioninfo);
        }
    }
}
