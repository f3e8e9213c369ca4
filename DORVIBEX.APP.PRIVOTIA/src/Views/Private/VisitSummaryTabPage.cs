/*
 * Shows three tabs in a fixed order (summary, history, contact info), each given a reference back
 * to this tabbed page. A "What's Next" toolbar button pushes a new VisitWhatsNextPage onto the
 * navigation stack of the application's main page. SetCurrentVisit gives the appointment details
 * only to the summary tab and switches to it.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Services;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public class VisitSummaryTabPage : TabbedPage
    {
        VisitSummaryViewModel viewModel;
        public ToolbarItem NextToolbarItem;

        VisitSummaryPage summaryPage;
        VisitHistoryPage historyPage;
        VisitContactInfoPage contactInfoPage;

        public VisitSummaryTabPage()
        {
            summaryPage = new VisitSummaryPage(this);
            historyPage = new VisitHistoryPage(this);
            contactInfoPage = new VisitContactInfoPage(this);

            this.Children.Add(summaryPage);
            this.Children.Add(historyPage);
            this.Children.Add(contactInfoPage);

            // An empty string gives pages pushed on top of this one a back button with no title
            // text.
            NavigationPage.SetBackButtonTitle(this, "");

            InitializeToolbarItems();
        }

        private void InitializeToolbarItems()
        {
            this.NextToolbarItem = new ToolbarItem("What's Next", "ic_next.png", async () =>
            {
                await Application.Current.MainPage.Navigation.PushAsync(new VisitWhatsNextPage());
            }, ToolbarItemOrder.Default, 0);
            // This overrides the Default order given to the constructor, so the button ends up
            // Primary.
            this.NextToolbarItem.Order = ToolbarItemOrder.Primary;
            this.NextToolbarItem.Priority = 0;
            ToolbarItems.Add(this.NextToolbarItem);
        }


        /// <summary>
        /// The history and contact tabs get no details here; only the summary tab is updated before
        /// it is selected.
        /// </summary>
        public void SetCurrentVisit(AppointmentDetails details)
        {
            summaryPage.SetCurrentVisit(details);
            this.CurrentPage = summaryPage;
        }
    }
}
