/*
 * Shows a check-in form for one provider that collects a reason from a picker and free-text
 * additional information into the view model's check-in criteria. OnAppearing loads the criteria
 * and fills the picker with the reason texts. Each picker change maps the chosen text back to an
 * appointment ID. The check-in button checks both fields before it runs the search command.
 */
using System;
using System.Linq;
using Xamarin;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	public partial class CheckInPage : ContentPage
	{
		readonly string pageName;
		private CheckInViewModel viewModel;

		public CheckInPage(int providerId)
		{
			InitializeComponent ();
			// The type name is both the automation ID and the page name passed to each analytics
			// log call.
			AutomationId = pageName = GetType().Name;
			NavigationPage.SetBackButtonTitle(this, "");

			BindingContext = viewModel = new CheckInViewModel(this, providerId);
			// Index 0 is set before the handler is attached, so this initial selection does not
			// run ValidateReason.
			PickerReason.SelectedIndex = 0;
			PickerReason.SelectedIndexChanged += (sender, e) => {
				ValidateReason();
			};
		}

		protected async void OnCheckInClicked(object sender, EventArgs e)
		{
			viewModel.CheckInCriteria.AdditionalInformation = AdditionalInfoEntry.Text;
			AdditionalInfoRequired.IsVisible = string.IsNullOrWhiteSpace(viewModel.CheckInCriteria.AdditionalInformation);
			ReasonRequired.IsVisible = viewModel.ReasonIndex <= 0;

			// The search command runs only when both required markers stay hidden; otherwise the
			// visible markers show which field is missing.
			if (!AdditionalInfoRequired.IsVisible && !ReasonRequired.IsVisible) {
				viewModel.SearchCheckInCommand.Execute(null);
			}
		}

		private void ValidateReason()
		{
			if (PickerReason.SelectedIndex < 0) return;
			var selectedReason = PickerReason.Items[PickerReason.SelectedIndex];
			// Reasons are matched by display text, so with duplicate texts the first one wins; an
			// unmatched or blank reason leaves the previous Reason unchanged.
			var reason = viewModel.CheckInCriteria.Reasons.FirstOrDefault(r => r.AppointmentReason == selectedReason);
			if(reason != null && !string.IsNullOrWhiteSpace(reason.AppointmentReason))
				viewModel.CheckInCriteria.Reason = reason.AppointmentID;
		}

		protected override async void OnAppearing ()
		{
			base.OnAppearing ();
			if(Application.Current.Properties.ContainsKey("isBusy") && (bool)Application.Current.Properties ["isBusy"]) return;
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

			try
			{
				if (viewModel.IsBusy || !viewModel.CanLoadMore) return;

				// Items are added only while the picker is empty, so appearing again after a
				// successful load does not duplicate them.
				if (await viewModel.GetCheckInCriteriaAsync() && PickerReason.Items.Count <= 0)
				{
					foreach (var r in viewModel.CheckInCriteria.Reasons)
					{
						PickerReason.Items.Add(r.AppointmentReason);
					}
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load urgent care criteria"), "OK");
				Insights.Report(ex, Insights.Severity.Warning);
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
