/*
 * A Xamarin.Forms page that lists vital history through a VitalViewModel built with this page. On
 * each appearance it logs analytics and sends a logged-out user to the navigation root, clearing a
 * leftover token and showing an alert first. It then copies its title onto an optional parent tab
 * page. It runs the view model's fetch command only when the list is empty and no load is running.
 * A tapped row is deselected at once.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class VitalsPage : ContentPage
    {
        readonly string pageName;

        VitalViewModel viewModel;
        public VisitSummaryTabPage ParentTabPage { get; set; }

        public VitalsPage()
        {
            pageName = nameof(VitalsPage);

            InitializeComponent();

            AutomationId = pageName;

            Title = "Vital History";
            Icon = "ic_vitals.png";

            NavigationPage.SetBackButtonTitle(this, "");

            // The same instance goes into the field so OnAppearing can check Vitals and IsBusy
            // without casting BindingContext.
            BindingContext = viewModel = new VitalViewModel(this);
            VitalsList.ItemSelected += (sender, e) =>
            {
                // Clearing the selection below raises ItemSelected again with null, and this
                // return ends that second pass.
                if (VitalsList.SelectedItem == null)
                {
                    return;
                }

                VitalsList.SelectedItem = null;
            };
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
            {
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            if (ParentTabPage != null)
            {
                // The hosting tab page shows this page's title rather than its own.
                ParentTabPage.Title = this.Title;
            }

            // Keeps returning to the page from refetching, and keeps a second fetch from starting
            // while one is in progress.
            if (viewModel.Vitals.Count > 0 || viewModel.IsBusy)
            {
                return;
            }

            viewModel.GetVitalsCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(this.Parent, pageName);
        }
    }
}
