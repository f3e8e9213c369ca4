using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class EVisitsPage : ContentPage    
    {

        private readonly string pageName;
        private string PgTitle;
        EVisitsViewModel viewModel;

        public EVisitsPage()
        {
            pageName = "EvisitsPage";
            PgTitle = "E-Visits";
            InitializeComponent();
            AutomationId = pageName;

            // suppress ios back button text
            NavigationPage.SetBackButtonTitle(this, "");

            // The view model takes this page as its argument, so it must be built after
            // InitializeComponent, while the XAML binds Title and IsBusy through this context.
            BindingContext = viewModel = new EVisitsViewModel(this);
            Title = PgTitle;

            // select item output on both platform:  https://forums.xamarin.com/discussion/21994/combining-listview-selecteditem-and-selectionmode-none-results-in-multiple-issues
            EvisitsList.ItemSelected += (sender, e) =>
            {
                // Setting SelectedItem to null below raises ItemSelected again, so this early
                // return keeps the reset from pushing a second detail page.
                if (EvisitsList.SelectedItem == null) return; // has been set to null, do not 'process' tapped event

                // navigate to Detail Page, clear selected item
                var selEvisit = EvisitsList.SelectedItem as EvisitListResult;
                Navigation.PushAsync(new EVisitsDetailPage(selEvisit), true);

                // Clearing the selection lets the same row be tapped again; without it
                // ItemSelected would not fire for a repeat tap on that row.
                EvisitsList.SelectedItem = null;  // de-select row.
            };

            // Any IEVisitsPageRefresh sender can reload the list through this message; the
            // subscription is never removed, so it lasts as long as the page.
            MessagingCenter.Subscribe<IEVisitsPageRefresh>(this, "EVisitsPageRefresh", async (sender) =>
            {
                viewModel.GetEvisitListCommand.Execute(null);
            });
        }

        protected async void OnClickNew(object sender, EventArgs e)
        {
            if (viewModel.EVisits != null)
            {
                if (viewModel.EVisits.CreateNewEvisit)
                {
                    // The null check repeats the outer one and so always takes the first branch;
                    // the disclaimer's HTML is stripped before it is handed to the categories
                    // page.
                    var strDisclaimer = viewModel.EVisits != null ? viewModel.EVisits.Disclaimer.StripHtml() : "Disclaimer";
                
                    await Navigation.PushAsync(new NewEVisitCategoriesPage(strDisclaimer), true);
                }
                else
                {
                    // alert the reason for now allowing the creation of new eVisit.
                    await DisplayAlert("New E-Visit", (string.IsNullOrEmpty(viewModel.EVisits.CreateNewEvisitNotAllowed)) ? "Creating New E-Visit not available." : viewModel.EVisits.CreateNewEvisitNotAllowed, "OK");
                }
            }
        }

        public async void OnEvisitResponse(object sender, EventArgs e)
        {
            var menuItem = ((Xamarin.Forms.MenuItem)sender);
            var evisitModel = menuItem.CommandParameter as EvisitListResult;

            // Only a visit that is not completed and is marked Followup counts as needing a
            // response; a missing CommandParameter gets the "does not require" alert.
            if(evisitModel != null && !evisitModel.Completed && evisitModel.Followup)
            {
                await DisplayAlert("eVisit Response", "This will allow to type eVisit response", "OK");
            }
            else
            {
                await DisplayAlert("eVisit Response", "Unfortunatelly this eVisit does NOT require a response.", "OK");
            }
        }
        
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            // There are 3 reasons the token would be null:
            // 1. Initial login no token stored.
            // 2. Invalid username/password on initial login.
            // 3. Authentication token expired.
            if (!App.IsLoggedIn)
            {
                // The alert shows only when a stale token existed; a first launch with no token
                // goes back to the root page silently.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    //Clear the token and remove it from storage
                    App.ClearToken();

                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                //Return back to the login page
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            // Refresh Items Only When There Are No Items loaded
            if (viewModel.EvisitList.Count > 0 || viewModel.IsBusy)
                return;

            // Loading runs only when the list is empty and no fetch is in progress, so returning
            // from the detail page keeps the current rows.
            viewModel.GetEvisitListCommand.Execute(null);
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
