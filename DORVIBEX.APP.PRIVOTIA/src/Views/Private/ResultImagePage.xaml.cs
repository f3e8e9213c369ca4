/*
 * Shows the result for one accession number through a view model that also holds a reference to
 * the page. When the page appears and the user is not logged in, it returns to the root page,
 * first showing an alert if a stored token remains. It fetches HTML content once. Lifecycle events
 * are logged under a fixed page name.
 */
namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
    using DORVIBEX.APP.PRIVOTIA.Helpers;
    using Xamarin.Forms;

    public partial class ResultImagePage : ContentPage
    {
        private readonly string pageName;
        private ResultImageViewModel viewModel;

        public ResultImagePage(string accessionNumber)
        {
            this.pageName = "ResultImagePage";
            this.InitializeComponent();
            this.AutomationId = this.pageName;
            this.BindingContext = this.viewModel = new ResultImageViewModel(this, accessionNumber);

            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(this.pageName);
            if (!App.IsLoggedIn)
            {
                if (!string.IsNullOrEmpty(App.Token))
                {
                    // The token is cleared before the alert, so a later appearance skips the alert
                    // and only pops.
                    App.ClearToken();
                    await this.DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await App.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            // Skips the fetch when content exists or a load is in progress, so returning to the
            // page doesn't fetch again.
            if (string.IsNullOrEmpty(this.viewModel.HtmlContent) && !this.viewModel.IsBusy)
            {
                this.viewModel.GetHTMLCommand.Execute(null);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(this.pageName);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(this.Parent, this.pageName);
        }
    }
}
