/*
 * Shows a visit's contact list in a Xamarin.Forms page bound to a view model that it builds with
 * itself as the argument. Each time the page appears, it copies its title to an optional tab
 * parent and returns a logged-out user to the root page, first clearing any stored token and
 * showing an expiry alert. It then fetches contacts only when the list is empty and no fetch is
 * running.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitContactInfoPage : ContentPage
    {
        private readonly string pageName;
        VisitContactInfoViewModel viewModel;
        VisitSummaryTabPage parent;

        public VisitContactInfoPage(VisitSummaryTabPage tabParent = null)
        {
            InitializeComponent();
            AutomationId = pageName = GetType().Name;
            parent = tabParent;
            Title = "Contact Info";
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new VisitContactInfoViewModel(this);
            
            // Replaces the fixed title set above with the view model's.
            Title = viewModel.Title;

            if (Device.OS == TargetPlatform.iOS)
            {
                Icon = "ic_contact_info.png";
            }
        }

        protected async void OnItemSelected(object sender, EventArgs e)
        {
            // Clearing the selection removes the highlight and lets the same row raise the event
            // again when tapped.
            ContactInfoList.SelectedItem = null;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (parent != null)
            {
                parent.Title = this.Title;
            }
            if (!App.IsLoggedIn)
            {
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            // Returning to a page that already holds contacts, or that is mid-fetch, skips the
            // request so it is not repeated.
            if (viewModel.ContactInfoList.Count > 0 || viewModel.IsBusy)
            {
                return;
            }
            viewModel.GetContactsCommand.Execute(null);
        }
    }
}
