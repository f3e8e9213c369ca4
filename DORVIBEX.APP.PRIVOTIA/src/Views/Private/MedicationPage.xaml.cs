using System;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Services;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    /// <summary>
    /// Class MedicationPage.
    /// Implements the <see cref="Xamarin.Forms.ContentPage" />
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ContentPage" />
    public partial class MedicationPage : ContentPage
    {
        /// <summary>
        /// The page name
        /// </summary>
        private readonly string pageName;

        /// <summary>
        /// The view model
        /// </summary>
        private MedicationViewModel viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="MedicationPage"/> class.
        /// </summary>
        public MedicationPage()
        {
            // The same name is used as the AutomationId and as the key for every analytics log
            // call on this page.
            pageName = "MedicationPage";

            InitializeComponent();

            this.AutomationId = this.pageName;

            // An empty back-button title shows no text on the next pushed page's back button.
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = viewModel = new MedicationViewModel(this);

            // Clearing the selection right away lets the same row be tapped again. Setting it to
            // null fires ItemSelected a second time, and the null check ends that pass.
            MedicationsList.ItemSelected += (sender, e) =>
                    {
                        if (MedicationsList.SelectedItem == null)
                            return;
                        MedicationsList.SelectedItem = null;
                    };
        }

        /// <summary>
        /// Called when [click renew].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        ///
        protected async void OnClickRenew(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new RenewMedicationsPage(), true);
        }

        /// <summary>
        /// Invoked whenever the <see cref="T:Xamarin.Forms.Page" /> becomes visible/active.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(this.pageName);

            if (!App.IsLoggedIn)
            {
                // The alert only shows when a token is still held, and clearing it first means a
                // later appearance goes straight back without warning again.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await this.DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            // Runs even after the expired-session branch, because the pop does not return from
            // this method, so a load can still start while the page is leaving. The guard skips
            // reloading when the list already has items or a load is in flight, so returning to
            // this page keeps the earlier list.
            if (viewModel.Medications.Count > 0 || viewModel.IsBusy)
                return;

            viewModel.GetMedicationsCommand.Execute(null);
        }

        /// <summary>
        /// Invoked whenever the <see cref="T:Xamarin.Forms.Page" /> loses visibility/active.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            AnalyticsHelper.LogOnDisappearing(this.pageName);
        }

        /// <summary>
        /// This method is called anytime the Parent property is set on a <see cref="T:Xamarin.Forms.Element"></see>.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(this.Parent, this.pageName);
        }
    }
}
