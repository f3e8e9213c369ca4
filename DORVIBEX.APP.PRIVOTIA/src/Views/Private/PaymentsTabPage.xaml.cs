/*
 * Builds a two-tab page whose history tab shares the balance tab's view model, so both tabs work
 * on the same data. The constructor sets per-platform tab decoration, and ShowPaymentsPage
 * switches to the history tab.
 */
using System;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{   
    public class PaymentsTabPage : TabbedPage
    {
        PaymentBalancePage paymentBalancePage;
        PaymentsPage paymentsHistoryPage;
        public PaymentsTabPage()
        {
            AutomationId = GetType().Name;
            try
            {
                paymentBalancePage = new PaymentBalancePage(this);
                // The history page takes the balance page's ViewModel, so the balance page must be
                // built first.
                paymentsHistoryPage = new PaymentsPage(this, paymentBalancePage.ViewModel);
            }
            catch (Exception exp)
            {
                Insights.Report(exp, Insights.Severity.Warning);
            }

            // iOS shows these icons on the tabs; other platforms get a page title instead.
            if (Device.OS == TargetPlatform.iOS)
            {
                paymentBalancePage.Icon = "ic_payment.png";
                paymentsHistoryPage.Icon = "ic_invoice.png";
            }
            else
            {
                this.Title = "Payments";
            }

            // The order of adding sets the tab order: balance first, history second.
            Children.Add(paymentBalancePage);
            Children.Add(paymentsHistoryPage);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        public void ShowPaymentsPage()
        {
            this.CurrentPage = paymentsHistoryPage;
        }
    }
}
