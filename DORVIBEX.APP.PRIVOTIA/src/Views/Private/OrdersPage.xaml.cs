/*
 * Code-behind for an orders page that binds an OrderViewModel, clears list selections and logs
 * lifecycle events to analytics. On appearing, a logged-out user is popped to the root page, with
 * a session-expired alert first if a token remained. Orders are then fetched through the view
 * model's command.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class OrdersPage : ContentPage
    {
        readonly string pageName;
        private OrderViewModel viewModel;

        public OrdersPage()
        {
            pageName = "OrdersPage";

            InitializeComponent();
            this.AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");

            // The view model gets the page itself and stays in a field so OnAppearing can read
            // Orders and IsBusy.
            this.BindingContext = viewModel = new OrderViewModel(this);

            OrdersList.ItemSelected += (sender, e) =>
            {
                // Setting SelectedItem to null raises ItemSelected again, and this guard ends that
                // second call.
                if (OrdersList.SelectedItem == null) return;
                OrdersList.SelectedItem = null;
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

			#region Check if the user is still logged in

			if (!App.IsLoggedIn)
			{
                if (!string.IsNullOrEmpty(App.Token))
                {
                    //Clear token
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
			}
			#endregion

            // Returning to the page keeps the loaded list, and a running fetch is not started
            // twice.
            if (viewModel.Orders.Count > 0 || viewModel.IsBusy)
                return;

            viewModel.GetOrdersCommand.Execute(null);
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
