/*
 * Shows a list of problems from a view model that the page creates, passing itself in, and uses as
 * its binding context. Each time the page appears it logs analytics and sends a logged-out user
 * back to the root page, first clearing any leftover token and showing a session-expired alert. It
 * then loads problems only when none are listed and no load is running.
 */
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProblemPage : ContentPage
    {
        private readonly string pageName;
        private ProblemViewModel viewModel;

        public ProblemPage()
        {
            pageName = "ProblemPage";

            InitializeComponent();

            AutomationId = pageName;

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new ProblemViewModel(this);

            // Clearing the selection right after a tap keeps the row from staying highlighted and
            // lets it be tapped again; the null check ignores the event raised by that reset.
            ProblemsList.ItemSelected += (sender, e) =>
            {
                if (ProblemsList.SelectedItem == null)
                    return;

                ProblemsList.SelectedItem = null;
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
            {
                // A token without a login means the session lapsed, so the user is told; with no
                // token the page returns to the root silently.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();

                    await DisplayAlert("Session Expired",
                        "Your session has expired. Please login again.", "OK");
                }

                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }

            // This skips a reload when problems are already listed or a fetch is in progress, as
            // when returning to this page with items loaded.
            if (viewModel.Problems.Count > 0 || viewModel.IsBusy)
                return;

            viewModel.GetProblemsCommand.Execute(null);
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
