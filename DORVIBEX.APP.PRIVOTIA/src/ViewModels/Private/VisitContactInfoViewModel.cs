/*
 * Loads visit contact entries from the data store into a flat list and builds a second collection
 * from it, grouped by category, for display. It also offers a command that asks the user to
 * confirm and then dials a contact's phone number. The load command checks IsBusy and refreshes
 * its CanExecute before and after each run, so the view can disable it while a fetch is running.
 * ContactInfoGrouped is always rebuilt from ContactInfoList, so it shows changes only after
 * SortContacInfo runs. A not-found error shows a message and leaves the page; any other error goes
 * to HandleException first and falls back to a generic alert.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class VisitContactInfoViewModel : BaseViewModel
	{
		readonly IDataStore dataStore;
        ICommand onCallTappedCommand;
        public VisitContactInfoViewModel(Page page) : base(page)
        {
			Title = "Contact Info";
			dataStore = DependencyService.Get<IDataStore>();
            ContactInfoList = new ObservableCollection<VisitContactInfo>();
            ContactInfoGrouped = new ObservableCollection<Grouping<string, VisitContactInfo>>();
            onCallTappedCommand = new Command(OnCallTapped);
            // At this point ContactInfoList is still empty, so ContactInfoGrouped starts with no
            // groups.
            SortContacInfo();
        }

        public ObservableCollection<VisitContactInfo> ContactInfoList { get; set; }
        public ObservableCollection<Grouping<string, VisitContactInfo>> ContactInfoGrouped { get; set; }

        Command getContactsCommand;
		public Command GetContactsCommand
		{
			get
			{
				// The command is created once, on first access. Its CanExecute reads IsBusy only
				// when ChangeCanExecute is raised, which is why the execute method calls it when
				// it starts and again in finally.
				return getContactsCommand ?? (getContactsCommand = new Command(async () => await ExecuteGetContactsCommand(),()=>{
					return !IsBusy;
				}));
			}
		}

		async Task ExecuteGetContactsCommand()
		{
			// Execute can still be invoked while a run is in progress, so this check stops two
			// fetches from filling the list at once.
			if (IsBusy)
				return;

			IsBusy = true;
			IsNotBusy = false;
			GetContactsCommand.ChangeCanExecute();

			try
			{
                // Returning here still runs the finally block, so the busy flags and the command
                // state are reset.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // The list is cleared before the fetch. If the fetch throws, the list stays empty,
                // but SortContacInfo is not reached, so ContactInfoGrouped keeps the groups from
                // the previous load.
                ContactInfoList.Clear();
                var resContactInfoList = await dataStore.GetVisitContactInfoAsync("");
                foreach (var contact in resContactInfoList)
                {
                    ContactInfoList.Add(contact);
                }

                SortContacInfo();

            }
            catch (System.Exception ex)
			{
                // This compares exact types, so a subclass of NotFoundException takes the
                // HandleException branch.
                if (ex.GetType() == typeof(NotFoundException))
                {
                    await page.DisplayAlert("Contact Info", "No contact info available at this time.", "OK");
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    //if we can handle the error, we will.
                    var handledError = await HandleException(ex, true, false, "contact info");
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
				GetContactsCommand.ChangeCanExecute();
			}
        }

        /// <summary>
        /// Items are ordered by sortId before grouping, and grouping keeps first-seen order. For
        /// example, A(sortId 1, category X), B(2, Y) and C(3, X) give X:[A, C] followed by Y:[B].
        /// Groups therefore appear in the order of their lowest sortId.
        /// </summary>
        private void SortContacInfo()
        {
            ContactInfoGrouped.Clear();
            //Sort grouping
            var groupList = from infos in ContactInfoList
                             orderby infos.sortId
                             group infos by infos.category into infoGroup
                             select new Grouping<string, VisitContactInfo>(infoGroup.Key, infoGroup);
            foreach (var grp in groupList)
            {
                ContactInfoGrouped.Add(grp);
            }
        }
        //Call call button command
        public ICommand OnCallTappedCommand
        {
            get { return onCallTappedCommand; }
        }

        /// <summary>
        /// The parameter is the Command parameter. A null value, a non-VisitContactInfo value or a
        /// blank phone number all do nothing.
        /// </summary>
        async void OnCallTapped(object sender)
        {
        VisitContactInfo contact = sender as VisitContactInfo;
            if (contact != null && !string.IsNullOrWhiteSpace(contact.contactPhone))
            {
                string phoneToCall = contact.contactPhone.SafeTrim();
                
                // The regex only reformats the number in the prompt. For example, "5551234567" is
                // shown as "(555) 123-4567", while text without a ten-digit run is shown as it is.
                // The trimmed raw string is what gets dialed.
                bool answer = await page.DisplayAlert(string.IsNullOrEmpty(contact.contactName) ? "" : contact.contactName, $"Call this location at {Regex.Replace(phoneToCall, @"(\d{3})(\d{3})(\d{4})", "($1) $2-$3")}?", "YES", "NO");
                if (answer == true)
                {
                    var phoneDialer = Plugin.Messaging.MessagingPlugin.PhoneDialer;
                    // If the device cannot place calls, a confirmed tap does nothing and shows no
                    // message.
                    if (phoneDialer.CanMakePhoneCall)
                        phoneDialer.MakePhoneCall(phoneToCall);
                }
            }
        }
    }
}
