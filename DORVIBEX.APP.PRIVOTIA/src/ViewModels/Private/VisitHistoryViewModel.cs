/*
 * Fetches the user's visit encounters from the data store and maps each one into an
 * AppointmentDetails item in the bound Appointments collection. The fetch command uses the same
 * IsBusy guard as the other visit view models and refreshes CanExecute on entry and in finally. A
 * not-found result tells the user there are no appointments and pops the page. Other errors are
 * passed to HandleException, with a generic alert and an Insights report when that returns false.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;


namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class VisitHistoryViewModel : BaseViewModel
    {
		readonly IDataStore dataStore;
		AppointmentStatus apptStatus;
        public VisitHistoryViewModel(Page page) : base(page)
        {
			this.dataStore = DependencyService.Get<IDataStore>();
			Appointments = new ObservableCollection<AppointmentDetails> ();
        }


		public ObservableCollection<AppointmentDetails> Appointments { get; set; }
		public AppointmentStatus ApptStatus
		{
			get { return apptStatus; }
			set { SetProperty(ref apptStatus, value); }
		}

		Command getAppointmentsCommand;
		public Command GetAppointmentsCommand
		{
			get
			{
                // The command is created lazily. Its CanExecute of !IsBusy is only re-evaluated
                // when ChangeCanExecute is called.
                return getAppointmentsCommand ?? (getAppointmentsCommand = new Command(async () => await ExecuteGetAppointmentsCommand (),()=>{
					return !IsBusy;
				}));
			}
		}

		async Task ExecuteGetAppointmentsCommand()
		{
			if (IsBusy)
				return;

			IsBusy = true;
			IsNotBusy = false;
			GetAppointmentsCommand.ChangeCanExecute();

			try
			{
				// Going offline exits before the list is cleared, so the appointments already
				// shown remain.
				if (!CrossConnectivity.Current.IsConnected)
				{
					await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
					return;
				}

				// The list is cleared before awaiting the fetch, so a failed fetch leaves it
				// empty.
				Appointments.Clear ();

				var appointments = await dataStore.GetVisitEncountersAsync("");

				foreach (var appt in appointments)
				{
					// The numeric id is stored as a string in AppointmentId, which
					// VisitSummaryViewModel's AppDetails setter copies into EncounterId. Location
					// is a new empty object rather than null, because LocationAddress in
					// VisitSummaryViewModel reads AppDetails.Location.FullAddress.
					AppointmentDetails details = new AppointmentDetails ();
					details.DTTM = appt.dttm;
					details.AppointmentId = appt.id.ToString ();
					details.AppointmentNumber = appt.appointmentNumber;
					details.Provider = new AppointmentProvider () { 
						Name = appt.provider,
						Id = appt.providerId
					};
					details.Department = new AppointmentDepartment () { Name = appt.department };
					details.Comment = appt.reason;
					details.Location = new AppointmentLocation ();

					Appointments.Add (details);
				}
            }
            catch (System.Exception ex)
			{
                // This is an exact type check; subclasses of NotFoundException go to
                // HandleException.
                if (ex.GetType () == typeof(NotFoundException))
                {
				    await page.DisplayAlert ("Appointment Records", "You have no appointments at this time.", "OK");
				    await Application.Current.MainPage.Navigation.PopAsync ();
                }
                else
                {
                    //if we can handle the error, we will.
                    var handledError = await HandleException(ex, true, false, "appointment");
                    if (!handledError)
                    {
                        await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                        Xamarin.Insights.Report(ex, Xamarin.Insights.Severity.Warning);
                    }
                }
			}
			finally
			{
				IsBusy = false;
				IsNotBusy = true;
				GetAppointmentsCommand.ChangeCanExecute();
			}
        }
    }
}
