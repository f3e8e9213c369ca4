/*
 * Shows the visit history tab, with the view model set to completed appointments. A tapped row is
 * passed to the parent tab page as the current visit. When the page appears, it copies its title
 * to the parent. A logged-out user is sent back to the root page. Appointments are fetched only
 * while none are loaded and no fetch is running.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Controls;
using Xamarin;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class VisitHistoryPage : ContentPage
	{
		private readonly string pageName;
		private VisitSummaryTabPage parent;
		private VisitHistoryViewModel viewModel;

		public VisitHistoryPage(VisitSummaryTabPage tabParent = null)
		{
			InitializeComponent();
			AutomationId = pageName = GetType().Name;

			parent = tabParent;
			Title = "Visit History";
			if (Device.OS == TargetPlatform.Android)
				Icon = "ic_history.png";

			BindingContext = viewModel = new VisitHistoryViewModel(this);
			viewModel.ApptStatus = AppointmentStatus.Completed;
		}

		protected async void OnItemSelected(object sender, EventArgs e) 
		{
			try {
				if (AppointmentsList.SelectedItem == null)
					return;
				var appointmentDetails = AppointmentsList.SelectedItem as AppointmentDetails;
				parent.SetCurrentVisit(appointmentDetails);
				// Clearing the selection lets the same row fire selection again when tapped later.
				AppointmentsList.SelectedItem = null;
			}
			catch (Exception ex) {
				await DisplayAlert("Error!", "An error occurred during the request. Please try again!", "OK");
				Insights.Report(ex);
			}
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			parent.Title = Title;

			if (!App.IsLoggedIn)
			{
				// A remaining token means the session lapsed, so the expiry alert is shown only
				// then.
				if (!string.IsNullOrEmpty(App.Token))
				{
					App.ClearToken();
					await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
				}

				await Application.Current.MainPage.Navigation.PopToRootAsync();
			}

			// This guard keeps repeated tab switches from refetching or starting a second load.
			if (viewModel.Appointments.Count > 0 || viewModel.IsBusy)
				return;

			viewModel.GetAppointmentsCommand.Execute(null);
		}
	}
}
