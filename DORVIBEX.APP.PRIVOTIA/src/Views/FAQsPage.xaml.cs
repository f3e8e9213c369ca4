/*
 * Shows a list of FAQs and opens a detail page for a tapped item. The constructor binds a view
 * model that is given this page and wires the list's selection handler. OnAppearing starts a load
 * only when no FAQs are held and none is in progress. Each lifecycle override reports to the
 * analytics helper under the page name.
 */
using System.Diagnostics.CodeAnalysis;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    public partial class FAQsPage : ContentPage
    {
        readonly string pageName;
        FAQsViewModel viewModel;

        public FAQsPage()
        {
            pageName = "FAQsPage";

            InitializeComponent();
            AutomationId = pageName;
            BindingContext = viewModel = new FAQsViewModel(this);
            NavigationPage.SetBackButtonTitle(this, "");
            FAQsList.ItemSelected += (sender, e) =>
            {
                // Clearing SelectedItem below raises ItemSelected again with null, and this return
                // stops that second event from pushing another page.
                if (FAQsList.SelectedItem == null) return;

                Navigation.PushAsync(new FAQsItemPage(e.SelectedItem as FAQ));
                // Clearing the selection lets the same item be tapped again later.
                FAQsList.SelectedItem = null;
            };
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
        protected override void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            // This keeps a return from the detail page from reloading, and keeps a load that is
            // still running from being started twice.
            if (viewModel.FAQs.Count > 0 || viewModel.IsBusy)
                return;

            viewModel.GetFAQsCommand.Execute(null);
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
