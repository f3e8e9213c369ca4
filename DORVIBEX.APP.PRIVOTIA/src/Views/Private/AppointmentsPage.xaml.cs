/*
 * Shows appointments of one status through an AppointmentViewModel that the page creates and binds
 * to. Tapping a row opens its address in maps, and context menu actions add a pending appointment
 * to the calendar or cancel it through the view model. The schedule buttons switch the parent tab
 * page to "Schedule", so that parent must be passed in, and OnAppearing also uses it on iOS. On
 * appearing, a user who is not logged in is sent back to the root page, and the list loads only if
 * it is empty.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using System.Text;
using Plugin.Settings;
using System.Globalization;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class AppointmentsPage : ContentPage
	{
		readonly string pageName;
		private string AppointmentsTitle="Appointments";
		AppointmentViewModel viewModel;
		private AppointmentsTabPage parent = null;
		private string apptStatus;
		public string AppStatus { 
			get {
				return apptStatus;
			} 
			// The value must be an AppointmentStatus name, or Enum.Parse throws. Before the view
			// model exists, only the field is stored.
			set {
				apptStatus = value;
				if(viewModel!=null)
					viewModel.ApptStatus = (AppointmentStatus)Enum.Parse(typeof(AppointmentStatus), apptStatus);
			}
		}

		public AppointmentsPage (AppointmentsTabPage tabParent=null)
		{
			InitializeComponent ();
			AutomationId = pageName = GetType().Name;
			//remove "back" text on back button
			NavigationPage.SetBackButtonTitle(this, "");
			BindingContext = viewModel = new AppointmentViewModel(this); 
			if(tabParent!=null)
				parent = tabParent;
			// Selection acts as a tap. Resetting it to null lets the same row be tapped again, and
			// the ItemSelected event that reset raises returns at the null check.
			AppointmentsList.ItemSelected += (sender, e) =>
			{
				if (AppointmentsList.SelectedItem == null)
				{return;}

				var appointment = AppointmentsList.SelectedItem as AppointmentDetails;
				if(appointment.Location!=null && !String.IsNullOrWhiteSpace(appointment.Location.FullAddress))
				{
					MapHelper.NavigateToLocation(appointment.Location.FullAddress);
				}
				AppointmentsList.SelectedItem = null;

			};
		}

		protected async void OnSchedule(object sender, EventArgs e)
		{
			parent.SetCurrent("Schedule");
		}

		async void Handle_FabClicked (object sender, EventArgs e)
		{
			parent.SetCurrent("Schedule");
		}

		public async void OnAddToCalendar(object sender, EventArgs e)
		{
			var mi = (Xamarin.Forms.MenuItem)sender;
			var appointmentDetails = mi.CommandParameter as AppointmentDetails;
			// Only pending appointments can be added; the text needs Provider to be set, while
			// Location may be missing.
			if (appointmentDetails != null && appointmentDetails.Status == Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Pending))
			{
				var sb = new StringBuilder();
				sb.AppendFormat("\nWHEN:\n{0:MMM d, yyyy h:mm tt}\n\n",appointmentDetails.DTTM);
				sb.AppendFormat("PROVIDER:\n{0}\n\n",appointmentDetails.Provider.Name);
				sb.AppendFormat("LOCATION:\n{0}\n\n",appointmentDetails.Location?.Name);
				sb.AppendFormat("ADDRESS:\n{0}", appointmentDetails.Location?.FullAddress);
				var answer = await DisplayAlert("Add to Calendar",
				                                sb.ToString(),
												"OK", "CANCEL");
				if (answer){
					await viewModel.AddEventToCalendar(appointmentDetails);
				}
			} else {
				await DisplayAlert("Not added to your calendar","Unfortunately, the appointment can not be added to your calendar at this moment.","OK");				
			}
		}

		public async void OnCancelAppointment(object sender, EventArgs e)
		{
			var mi = (Xamarin.Forms.MenuItem)sender;
			var appointmentDetails = mi.CommandParameter as AppointmentDetails;
			// Only a pending appointment is cancelled, by handing it to the view model's tap
			// command.
			if(appointmentDetails.Status == Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Pending))
			{
				viewModel.OnApptTappedCommand.Execute(appointmentDetails);
			} else {
				await DisplayAlert("Cannot Cancel","Unfortunately, this appointment cannot be canceled at this time!","OK");
			}


		}
		public void Refresh(bool force=false)
		{
			// With 3 appointments loaded and force false, this returns. With force true, it
			// reloads unless a load is already running.
			if((viewModel.Appointments.Count > 0 && !force) || viewModel.IsBusy)
				return;

			viewModel.GetAppointmentsCommand.Execute(null);
		}

		protected override async void OnAppearing ()
		{
			base.OnAppearing ();
			AnalyticsHelper.LogOnAppearing(pageName);
			if(Device.OS == TargetPlatform.iOS)
			{
				// "Pending" is shown as "Upcoming", giving the title "Upcoming Appointments".
				string apptStat = (String.Compare(AppStatus, "Pending", StringComparison.Ordinal)==0) ? "Upcoming":AppStatus;
				parent.Title = String.Format("{0} {1}", apptStat, AppointmentsTitle);
			}
			// A token held while not logged in counts as an expired session. It is cleared and the
			// user is told before the pop to root, and Refresh still runs afterwards.
			if (!App.IsLoggedIn) {
				if (!String.IsNullOrEmpty(App.Token)) {
					App.ClearToken ();
					await DisplayAlert ("Session Expired", "Your session has expired. Please login again.", "OK");
				}
				await Application.Current.MainPage.Navigation.PopToRootAsync();
			}
			Refresh();
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			AnalyticsHelper.LogOnDisappearing(pageName);
			MessagingCenter.Unsubscribe<string>(this, "AppointmentType");

		}
		protected override void OnParentSet()
		{
			base.OnParentSet();
			AnalyticsHelper.LogOnParentSet(Parent, pageName);
		}



	}
}
