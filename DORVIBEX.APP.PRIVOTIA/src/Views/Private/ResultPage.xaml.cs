/*
 * Shows a list of results through a ResultViewModel that is handed this page, and sends each
 * tapped entry either to the view model's file-opening command or to a details page. On appearing
 * it logs analytics and returns users who are not logged in to the root page, first clearing any
 * stored token and showing an alert. It then calls App.DeleteFiles and loads results only when
 * none are held and no load is running.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Controls;
using Plugin.DeviceInfo;
using System.Net.Http;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class ResultPage : ContentPage
    {
        /// <summary>
        /// Used both as the AutomationId and as the analytics key in every lifecycle log.
        /// </summary>
        private readonly string pageName;
        ResultViewModel viewModel = null;

        // Constructor
        public ResultPage()
        {
            pageName = "ResultPage";

            InitializeComponent();
            AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new ResultViewModel(this);
            viewModel.ResultPageParentView = this;

            ResultsList.ItemSelected += (sender, e) =>
            {
                // Resetting SelectedItem to null below fires ItemSelected again, so this guard
                // stops the handler from using a null item.
                if (ResultsList.SelectedItem == null) return;

                Result item = e.SelectedItem as Result;

                //if result is a scanned document, open it
                if (item.IsScanned)
                {
                    // Scanned results are opened by accession number rather than by Id.
                    viewModel.OpenFileCommand.Execute(item.AccessionNumber);
                }
                else
                {
                    //push result detail page
                    Navigation.PushAsync(new ResultDetailsPage(item.Id));
                }

                // Clearing the selection lets the same row be tapped again.
                ResultsList.SelectedItem = null; // Return Selection to NULL
            };
        }

        // Events Behavior
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(pageName);

            //If not logged in (not everything was initialized at StartupPage) >> redirect to StartupPage
            if (!App.IsLoggedIn)
            {
                // The alert is shown only when a token existed; otherwise the pop happens
                // silently.
                if (!string.IsNullOrEmpty(App.Token)) //if there is a token, delete it first
                {
                    App.ClearToken();

                    //inform user that session expired
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            //delete downloaded files
            App.DeleteFiles();

            // For example, a first visit with no results loads them, but coming back from a
            // details page with results already loaded does not reload.
            if (viewModel.Results.Count == 0 && !viewModel.IsBusy) viewModel.GetResultsCommand.Execute(null);
        }

        public void DisplayPDF(string filename)
        {
            Navigation.PushAsync(new WebViewPdfPageCS(filename));
        }

        //additional methods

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
