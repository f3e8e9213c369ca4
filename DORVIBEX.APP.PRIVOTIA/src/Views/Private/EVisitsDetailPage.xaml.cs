/*
 * Shows one e-visit's message thread and lets the user post a follow-up reply. The constructor
 * builds an EVisitDetailViewModel from the passed visit, and the XAML binds to it. Each time the
 * page appears, it checks the session, leaves if there are no messages, posts an empty response
 * for a visit that is neither completed nor in follow-up, then scrolls to the newest message.
 * Posting a reply broadcasts "EVisitsPageRefresh" so subscribers can reload.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using System.Threading.Tasks;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EVisitsDetailPage : ContentPage, IEVisitsPageRefresh
    {
        public EvisitListResult EVisit { get; set; }

        readonly string pageName;

        EVisitDetailViewModel viewModel;

        public EVisitsDetailPage(EvisitListResult ev)
        {
            pageName = "EVisitsDetailPage";

            InitializeComponent();

            AutomationId = pageName;

            Title = "E-Visit Detail";

            // With a null visit, no view model is created and the title stays "E-Visit Detail".
            if (ev != null)
            {
                BindingContext = viewModel = new EVisitDetailViewModel(ev, this);

                Title = ev.Category;
            }

            MessagesListView.ItemSelected += (s, e) => {

                // Setting SelectedItem to null fires ItemSelected again, so this early return
                // stops that second call.
                if (MessagesListView.SelectedItem == null) return;

                MessagesListView.SelectedItem = null;
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing("E-Visit Detail");

            if (!App.IsLoggedIn)
            {
                // The session alert shows only when a stale token existed; either way the stack is
                // popped to root.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();

                    await DisplayAlert("Session Expired",
                            "Your session has expired. Please login again.", "OK");
                }

                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            if (viewModel.EvisitTextList == null || !viewModel.EvisitTextList.Any())
            {
                await DisplayAlert("E-Visits", "There are no details for this E-Visit at this time.", "OK");

                await Application.Current.MainPage.Navigation.PopAsync();
            }

            // The false argument separates this automatic post from a user reply made in
            // OnFollowUp.
            if (!viewModel.CurrEvisit.Completed && !viewModel.CurrEvisit.Followup)
            {
                await viewModel.ExecuteEvisitResponseCommand(
                new EvisitResponse { Id = viewModel.CurrEvisit.EvisitId, FollowUpResponse = "" }, false);
            }

            await NotifyDataLoadedAsync();
        }

        protected async void OnFollowUp(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.EvisitResponseTxt))
            {
                await DisplayAlert("Response required", "Please enter a valid response.", "OK");
            }
            else
            {
                FollowUpEntry.Unfocus();
                // Hiding the controls before the awaited post keeps the reply from being sent
                // twice.
                ResponseControls.IsVisible = false;

                // Awaited, so the list below reloads only after the reply is posted.
                await viewModel.ExecuteEvisitResponseCommand(new EvisitResponse { Id = viewModel.CurrEvisit.EvisitId, FollowUpResponse = FollowUpEntry.Text });

                viewModel.IsFollowUp = false;
                viewModel.EvisitResponseTxt = "";

                // Sent as IEVisitsPageRefresh, so only subscribers registered for that type and
                // message name receive it.
                MessagingCenter.Send<IEVisitsPageRefresh>(this, "EVisitsPageRefresh");
            }
        }

        public Task NotifyDataLoadedAsync()
        {
            var items = MessagesListView.ItemsSource;
            // A null or empty ItemsSource gives no last item, so nothing scrolls.
            var lastItem = items == null ? null : items.Cast<object>().LastOrDefault();
            if (lastItem != null)
            {
                MessagesListView.ScrollTo(lastItem, ScrollToPosition.Center, true);
            }

            return Task.FromResult(0);
        }
    }
}
