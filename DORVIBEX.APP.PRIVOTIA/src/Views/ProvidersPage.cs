/*
 * Lists the Provider items through a ProvidersViewModel built from the given collection and this
 * page. Tapping an item opens a ProvidersItemPage for it. When the page appears with no providers
 * and the view model is not busy, it pops itself off the navigation stack. Lifecycle events are
 * logged to analytics under a fixed page name.
 */
using System.Collections.ObjectModel;

using Xamarin.Forms;

using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    public partial class ProvidersPage : ContentPage
    {
        /// <summary>
        /// Used both as the AutomationId and as the name in every analytics call.
        /// </summary>
        readonly string pageName;
        ProvidersViewModel viewModel;

        public ProvidersPage(ObservableCollection<Provider> providers)
        {
            pageName = "ProvidersPage";
            InitializeComponent();

            this.AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");

            // The same view model is kept in the field so OnAppearing can read Providers and
            // IsBusy.
            BindingContext = viewModel = new ProvidersViewModel(providers, this);

            ProvidersList.ItemSelected += (sender, e) =>
            {
                //Don't navigate when a user has scrolled/dismissed.  Only navigate when a user TAPS to select an item
                if (ProvidersList.SelectedItem == null)
                    return;
                else
                {
                    // PushAsync is not awaited. Clearing the selection below raises ItemSelected
                    // again with a null SelectedItem, which the check above ignores.
                    Navigation.PushAsync(new ProvidersItemPage(e.SelectedItem as Provider));

                    //Deselect Item  
                    ProvidersList.SelectedItem = null;
                }
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            //Our list has no records and we're not busy - navigate back to the previous page
            if (viewModel.Providers.Count > 0 || viewModel.IsBusy)
                return;
            else if (viewModel.Providers.Count <= 0)
            {
                // For example, with zero providers and IsBusy false, the page closes as soon as it
                // appears.
                await Navigation.PopAsync();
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
    }
}
