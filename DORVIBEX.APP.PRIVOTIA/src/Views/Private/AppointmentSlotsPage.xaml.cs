/*
 * Shows grouped appointment slots and, when one is tapped, asks the user to confirm it in an alert
 * listing time, provider, location and address. On OK, the slot goes to the view model's schedule
 * command. The page logs its lifecycle events for analytics, and on appearing it returns to the
 * root page if the user is not logged in.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Models;
using System.Text;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class AppointmentSlotsPage : ContentPage
	{
		private readonly string pageName;
		private AppointmentSlotViewModel viewModel;
		private StringBuilder sb;

		public AppointmentSlotsPage(IEnumerable<GroupedAppointmentSlots> appointmentSlots)
		{
			pageName = "AppointmentSlotsPage";
			InitializeComponent();
			AutomationId = pageName;
			NavigationPage.SetBackButtonTitle(this, "");
			BindingContext = viewModel = new AppointmentSlotViewModel(this, appointmentSlots);

			AppointmentSlotsList.ItemSelected += async (sender, e) =>
			{
				// Setting SelectedItem to null at the end raises ItemSelected again, and this
				// check ends that second event.
				if (AppointmentSlotsList.SelectedItem == null)
					return;

				var selectedSlot = AppointmentSlotsList.SelectedItem as AppointmentSlot;

				if (selectedSlot != null)
				{
					sb = new StringBuilder();
					sb.AppendFormat("\nWHEN:\n{0:MMM d, yyyy h:mm tt}\n\n", selectedSlot.DTTM);
					sb.AppendFormat("PROVIDER:\n{0}\n\n", selectedSlot.Provider);
					sb.AppendFormat("LOCATION:\n{0}\n\n", selectedSlot.Location);
					sb.AppendFormat("ADDRESS:\n{0}", selectedSlot.Address);

					if (await DisplayAlert("Confirm Appointment", sb.ToString(), "OK", "CANCEL"))
						viewModel.ScheduleAppointmentCommand.Execute(selectedSlot);
				}

				// Deselects whether the user confirmed or cancelled, so the same slot can be
				// tapped again.
				AppointmentSlotsList.SelectedItem = null;
			};
		}

		protected async override void OnAppearing()
		{
			base.OnAppearing();
			// While the app-wide "isBusy" flag is true, this skips analytics and the login check.
			if (Xamarin.Forms.Application.Current.Properties.ContainsKey("isBusy")) { if ((bool)Xamarin.Forms.Application.Current.Properties["isBusy"] == true) { return; } }
			AnalyticsHelper.LogOnAppearing(pageName);

			if (!App.IsLoggedIn)
			{
				// A stored token without a login means the session expired, so the token is
				// cleared and the user is told before the page pops to root.
				if (!String.IsNullOrEmpty(App.Token))
				{
					App.ClearToken();
					await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
				}
				await Xamarin.Forms.Application.Current.MainPage.Navigation.PopToRootAsync(true);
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
