/*
 * Shows the result details for one activity id through a view model bound in the constructor. On
 * appearing, it sends users who aren't logged in back to the root page, first clearing any stored
 * token and showing an alert. It then loads details only if none are loaded and no load is
 * running.
 */
using System;

using Xamarin.Forms;

using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class ResultDetailsPage : ContentPage
    {
        readonly string pageName = null;

        ResultDetailsViewModel viewModel;

        public ResultDetailsPage(long activityId) : base()
        {
            this.InitializeComponent();

            // The type name is both the automation id and the label for every analytics call.
            this.AutomationId = this.pageName = this.GetType().Name;

            NavigationPage.SetBackButtonTitle(this, "");

			this.BindingContext = this.viewModel = new ResultDetailsViewModel(this, activityId);
			this.ResultDetailsList.ItemSelected += (sender, e) =>
				{
					// Clearing the selection below raises this event again with a null item, which
					// ends here.
					if (this.ResultDetailsList.SelectedItem == null)
					{
						return;
					}
					this.ResultDetailsList.SelectedItem = null;
				};
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(this.pageName);

			if (!App.IsLoggedIn)
			{
				if (!String.IsNullOrEmpty(App.Token))
				{
					App.ClearToken();

					await this.DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
				}

				await Xamarin.Forms.Application.Current.MainPage.Navigation.PopToRootAsync();
			}

			// Returning to the page keeps the list already loaded and doesn't start a second
			// fetch.
			if (this.viewModel.ResultDetails.Count > 0 || viewModel.IsBusy)
			{
				return;
			}

			this.viewModel.GetResultDetailsCommand.Execute(null);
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
