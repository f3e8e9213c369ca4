/*
 * Drives an appointment search form: it loads search criteria through the view model, fills the
 * reason, time-slot and provider pickers, and copies each picker choice into the view model's
 * AppointmentSearchCriteria. Location is picked on a modal SelectItemPage, and the chosen key
 * comes back through the "SelectedItemId" MessagingCenter message, which reloads the provider
 * list. The search button copies the remaining view-model fields into the criteria, shows a marker
 * for each missing required field, and runs SearchAppointmentCommand only when no marker is shown.
 * OnAppearing checks the login state before Refresh loads the criteria.
 */
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class AppointmentSearchPage : ContentPage
    {
        /// <summary>
        /// Used as the AutomationId and as the page name passed to every analytics call on
        /// appearing, disappearing and parent-set.
        /// </summary>
        private readonly string pageName;
        private AppointmentSearchViewModel viewModel;
        /// <summary>
        /// Hosting tab page; OnAppearing sets its Title on iOS.
        /// </summary>
        private AppointmentsTabPage parent;

        public AppointmentSearchPage(AppointmentsTabPage tabParent = null)
        {
            pageName = "AppointmentSearchPage";
            InitializeComponent();

            parent = tabParent;

            AutomationId = pageName;
            // The page and its binding share one view model, which also receives this page.
            BindingContext = viewModel = new AppointmentSearchViewModel(this);
            NavigationPage.SetBackButtonTitle(this, "");

            // Each handler is attached after the starting index is set, so that first assignment
            // runs no validation. Later selections, including those made by Refresh and
            // InitializeProviderPicker, do run it.
            PickerReason.SelectedIndex = 0;
            PickerReason.SelectedIndexChanged += async (sender, e) => { await ValidateReason(); };

            PickerTimeSlotPref.SelectedIndex = 0;
            PickerTimeSlotPref.SelectedIndexChanged += (sender, e) => { ValidateTimeSlotPref(); };

            PickerProvider.SelectedIndex = 0;
            PickerProvider.SelectedIndexChanged += (sender, e) => { ValidateProvider(); };

            // Accepts the message from any ISelectItemPage; args is the chosen location key, and
            // negative keys are ignored. Key 0 lists all providers, while any other key fetches
            // that location's providers.
            MessagingCenter.Subscribe<ISelectItemPage, int>(this, "SelectedItemId", async (sender, args) =>
            {
                if (sender != null && args > -1)
                {
                    // If no key matches, FirstOrDefault returns the default pair, whose Key is 0,
                    // so the all-providers branch is taken.
                    var location = viewModel.AppointmentSearchCriteria.SchedulingLocationList.FirstOrDefault(l => l.Key == args);
                    viewModel.AppointmentSearchCriteria.LocationId = location.Key.ToString();
                    viewModel.Location = location.Value;
                    LocationRequired.IsVisible = false;

                    // The previous location's providers and provider choice are cleared before the
                    // list is rebuilt.
                    viewModel.LocationProvidersList.Clear();
                    viewModel.AppointmentSearchCriteria.ProviderId = string.Empty;

                    switch (location.Key)
                    {
                        case 0:
                            InitializeProviderPicker();
                            break;
                        default:
                            // The picker is rebuilt only when the fetch reports success; otherwise
                            // it keeps its old items while ProviderId stays empty.
                            var result = await viewModel.GetLocationProvidersAsync();
                            if (result)
                            {
                                InitializeProviderPicker(false);
                            }
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Chooses the source list, rebuilds the picker items from its display values and selects
        /// the first entry. ProviderId is cleared here and is set again only by ValidateProvider
        /// when the picker selection changes.
        /// </summary>
        private void InitializeProviderPicker(bool allProviders = true)
        {
            viewModel.AppointmentSearchCriteria.ProviderId = string.Empty;
            if (allProviders)
            {
                viewModel.AppointmentSearchCriteria.ProviderList = viewModel.AllProviders;
            }
            else
            {
                viewModel.AppointmentSearchCriteria.ProviderList = viewModel.LocationProvidersList;
            }
            PickerProvider.Items.Clear();
            foreach (var prov in viewModel.AppointmentSearchCriteria.ProviderList)
            {
                PickerProvider.Items.Add(prov.Value);
            }
            viewModel.ProviderIndex = 0;
            PickerProvider.SelectedIndex = 0;
        }

        /// <summary>
        /// Both toggle states clear the chosen location. When on, the location section is hidden
        /// and all providers are listed. When off, the picker is built from LocationProvidersList,
        /// which was just cleared, so it stays empty until a location is chosen.
        /// </summary>
        protected void OnToggledByProviderSw(object sender, ToggledEventArgs e)
        {
            viewModel.AppointmentSearchCriteria.LocationId = string.Empty;
            viewModel.Location = "Select one";
            viewModel.LocationProvidersList.Clear();

            LocationStackLayout.IsVisible = !e.Value;
            
            if (e.Value)
            {
                InitializeProviderPicker();
            }
            else
            {
                InitializeProviderPicker(false);
            }
        }

        /// <summary>
        /// Keeps the end date within 0 to 30 days of the start. For example, start on day 10 and
        /// end on day 55 gives 45, so the end becomes day 40. An end date before the start also
        /// gives start plus 30.
        /// </summary>
        protected async void StartDateSelected(object sender, EventArgs e)
        {
            double dif = (DatePickerEndDate.Date - DatePickerStartDate.Date).TotalDays;
            if (dif < 0 || dif > 30)
            {
                DatePickerEndDate.Date = DatePickerStartDate.Date.AddDays(30);
            }

            viewModel.AppointmentSearchCriteria.StartDate = viewModel.StartDate;
        }

        /// <summary>
        /// On an invalid range, the view model's end date reverts to the last accepted value held
        /// in the criteria; on a valid one, the criteria take the new value.
        /// </summary>
        protected async void EndDateSelected(object sender, EventArgs e)
        {
            var valid = await ValidateDates();
            if (!valid)
            {
                viewModel.EndDate = viewModel.AppointmentSearchCriteria.EndDate;
            }
            else
            {
                viewModel.AppointmentSearchCriteria.EndDate = viewModel.EndDate;
            }
        }

        /// <summary>
        /// The offline alert is not awaited, and no search runs while offline.
        /// </summary>
        protected async void OnSearchAppointmentsClicked(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
            }
            else
            {
                viewModel.AppointmentSearchCriteria.Comment = viewModel.Comment;
                viewModel.AppointmentSearchCriteria.StartDate = viewModel.StartDate;
                viewModel.AppointmentSearchCriteria.EndDate = viewModel.EndDate;
                viewModel.AppointmentSearchCriteria.IncludeOnDemand = viewModel.IncludeOnDemand;
                viewModel.AppointmentSearchCriteria.FirstAvailable = viewModel.FirstAvailable;

                // Comment and reason are always required; a ReasonIndex of 0 or less counts as no
                // reason.
                CommentRequired.IsVisible = string.IsNullOrWhiteSpace(viewModel.AppointmentSearchCriteria.Comment);
                ReasonRequired.IsVisible = (viewModel.ReasonIndex <= 0);

                // The provider and location markers are recomputed only in this mode; otherwise
                // they keep their earlier visibility. A ProviderId of "0" counts as missing, and
                // location is required only when not selecting by provider.
                if (viewModel.IsPCPNotRequired)
                {
                    ProviderRequired.IsVisible = (string.IsNullOrEmpty(viewModel.AppointmentSearchCriteria.ProviderId) || viewModel.AppointmentSearchCriteria.ProviderId.CompareTo("0") == 0);
                    LocationRequired.IsVisible = !SelectByProviderSw.IsToggled && string.IsNullOrEmpty(viewModel.AppointmentSearchCriteria.LocationId);
                }

                if (!CommentRequired.IsVisible && !ReasonRequired.IsVisible && !LocationRequired.IsVisible && !ProviderRequired.IsVisible)
                {
                    viewModel.SearchAppointmentCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Opens the modal list; the chosen key returns through the subscription set up in the
        /// constructor.
        /// </summary>
        private void OnLocationTapped(object sender, EventArgs args)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
            }
            else
            {
                var locations = viewModel.AppointmentSearchCriteria.SchedulingLocationList;
                var locationPage = new SelectItemPage(locations, "Location");
                Navigation.PushModalAsync(locationPage);
            }
        }

        /// <summary>
        /// Matches the selected text against AppointmentTypeList by Reason, so the first entry with
        /// that text wins. It stores that entry's Id and shows its instructions, with HTML
        /// stripped, in an alert.
        /// </summary>
        private async Task ValidateReason()
        {
            if (PickerReason.SelectedIndex < 0)
            {
                return;
            }

            var selectedReason = PickerReason.Items[PickerReason.SelectedIndex];

            var apt = viewModel.AppointmentSearchCriteria.AppointmentTypeList.FirstOrDefault(r => r.Reason == selectedReason);
            if (apt != null && apt.Reason == selectedReason)
            {
                viewModel.AppointmentSearchCriteria.Reason = apt.Id;
            }

            if (!string.IsNullOrWhiteSpace(apt.Instructions))
            {
                await DisplayAlert(apt.Reason, apt.Instructions.StripHtml(), "OK");
            }
        }

        /// <summary>
        /// Comparing against the default pair tells a real match from "no match". Only a match
        /// updates TimeSlotPreference with the entry's key.
        /// </summary>
        private void ValidateTimeSlotPref()
        {
            if (PickerTimeSlotPref.SelectedIndex < 0)
            {
                return;
            }

            var selectedTimeSlotPref = PickerTimeSlotPref.Items[PickerTimeSlotPref.SelectedIndex];
            var timeSlotPref = viewModel.AppointmentSearchCriteria.TimePreferenceSlotList.FirstOrDefault(t => t.Value == selectedTimeSlotPref);
            if (!timeSlotPref.Equals(default(KeyValuePair<string, string>)) && timeSlotPref.Value == selectedTimeSlotPref)
            {
                viewModel.AppointmentSearchCriteria.TimeSlotPreference = timeSlotPref.Key;
            }
        }

        /// <summary>
        /// Matches the displayed provider name against ProviderList by value, stores its key and
        /// hides the provider marker.
        /// </summary>
        private void ValidateProvider()
        {
            if (PickerProvider.SelectedIndex < 0)
            {
                return;
            }
            var selectedProvider = PickerProvider.Items[PickerProvider.SelectedIndex];
            var prov = viewModel.AppointmentSearchCriteria.ProviderList.FirstOrDefault(p => p.Value == selectedProvider);
            if (!prov.Equals(default(KeyValuePair<string, string>)) && prov.Value == selectedProvider)
            {
                viewModel.AppointmentSearchCriteria.ProviderId = prov.Key.ToString();
                ProviderRequired.IsVisible = false;
            }
        }

        /// <summary>
        /// Resets the location to the entry with key 0.
        /// </summary>
        private void ValidateLocation()
        {
            var loc = viewModel.AppointmentSearchCriteria.SchedulingLocationList.FirstOrDefault(l => l.Key == 0);
            viewModel.AppointmentSearchCriteria.LocationId = loc.Key.ToString();
            viewModel.Location = loc.Value;
        }

        /// <summary>
        /// Exactly 30 days passes, while 31 fails with an alert, as does an end date before the
        /// start. The caller uses the result to accept or roll back the end date.
        /// </summary>
        private async Task<bool> ValidateDates()
        {
            var result = true;

            double dif = (DatePickerEndDate.Date - DatePickerStartDate.Date).TotalDays;
            if (dif < 0)
            {
                await DisplayAlert("Invalid date range", "Start date cannot be greater than end date.", "OK");
                result = false;
            }
            else if (dif > 30)
            {
                await DisplayAlert("Invalid date range", "Date range cannot be greater than 30 days.", "OK");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Both pickers share the same bounds from the loaded criteria.
        /// </summary>
        private void InitializeDatePickers()
        {
            DatePickerStartDate.MinimumDate = viewModel.AppointmentSearchCriteria.MinSearchDate;
            DatePickerStartDate.MaximumDate = viewModel.AppointmentSearchCriteria.MaxSearchDate;
            DatePickerEndDate.MinimumDate = viewModel.AppointmentSearchCriteria.MinSearchDate;
            DatePickerEndDate.MaximumDate = viewModel.AppointmentSearchCriteria.MaxSearchDate;
        }

        private async void OnTapShowPCPTeam(object sender, EventArgs args)
        {
            await DisplayAlert(viewModel.AppointmentSearchCriteria.AppointmentResourceList.PCPTeam, viewModel.ProviderTeam, "OK");
        }

        /// <summary>
        /// A logged-out user is sent back to the root page. The token is cleared and the expiry
        /// alert shown only when a token still existed. Refresh runs after this either way.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(pageName);

            if (Device.RuntimePlatform == "iOS")
            {
                parent.Title = "Schedule Appointment";
            }

            if (!App.IsLoggedIn)
            {
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            Refresh();
        }

        /// <summary>
        /// Returns early while the view model is busy or cannot load more. Items are added only to
        /// empty pickers, so repeated refreshes do not duplicate them.
        /// </summary>
        public async void Refresh()
        {
            try
            {
                if (viewModel.IsBusy || !viewModel.CanLoadMore)
                {
                    return;
                }

                var result = await viewModel.GetAppointmentSearchCriteriaAsync();

                if (!result)
                {
                    return;
                }

                InitializeDatePickers();

                if (viewModel.AppointmentSearchCriteria == null) return;

                if (PickerReason.Items.Count <= 0)
                {
                    foreach (var apt in viewModel.AppointmentSearchCriteria.AppointmentTypeList)
                    {
                        PickerReason.Items.Add(apt.Reason);
                    }
                    // Selecting the first reason raises ValidateReason, which can show that
                    // reason's instructions alert.
                    PickerReason.SelectedIndex = 0;
                }

                if (PickerTimeSlotPref.Items.Count <= 0)
                {
                    foreach (var timeSlotPref in viewModel.AppointmentSearchCriteria.TimePreferenceSlotList)
                    {
                        PickerTimeSlotPref.Items.Add(timeSlotPref.Value);
                    }
                    PickerTimeSlotPref.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure during loading shows this generic message and is reported to
                // Xamarin.Insights.
                var msgError = string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load appointment search criteria");
                await DisplayAlert("Sorry", msgError, "OK");
                Xamarin.Insights.Report(ex);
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
