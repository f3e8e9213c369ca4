/*
 * Builds the visit summary screen as one ordered list of cell view models. The list starts with a
 * header from the encounter detail, followed by sections for vitals, conditions, medications,
 * immunizations, orders, results and documents, and finally an e-visit link cell. Each section is
 * fetched in turn from the data store using EncounterId, which comes from the AppDetails setter or
 * is set directly, and may be replaced by the id the server returns before the sections load. Each
 * section loader catches its own errors: a not-found error drops that section silently, and any
 * other error adds an error cell and reports it, so the remaining sections still load. Separate
 * commands handle creating an e-visit and opening a result file as a PDF.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class VisitSummaryViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;
        public string VisitSummaryDetails { get; set; }
        public ObservableCollection<VSCellViewModel> VisitSummaryList { get; set; }
        public VisitEncounterDetail VSVisitDetail { get; set; }
        
        private string encounterId;
        
        public string EncounterId
        {
            get { return encounterId; }
            set { SetProperty(ref encounterId, value); }
        }
        DateTime appointmentTime;
        public DateTime AppointmentTime
        {
            get { return appointmentTime; }
            set { SetProperty(ref appointmentTime, value); }
        }
        private string providerName;
        public string ProviderName
        {
            // When AppDetails is null, a fixed placeholder is returned; otherwise the value comes
            // from AppDetails.Provider. The setter stores to providerName, which this getter does
            // not read.
            get { return AppDetails == null ? "Test Provider" : AppDetails.Provider.Name; }
            set { SetProperty(ref providerName, value); }
        }
        private string locationAddress;
        public string LocationAddress
        {
            // This reads AppDetails.Location.FullAddress, so Location must be non-null whenever
            // AppDetails is set.
            get { return AppDetails == null ? "123 Test St, Las Vegas, NV" : AppDetails.Location.FullAddress; }
            set { SetProperty(ref locationAddress, value); }
        }
        AppointmentDetails details;
        public AppointmentDetails AppDetails
        {
            get { return details; }
            // Setting AppDetails also copies DTTM into AppointmentTime and AppointmentId into
            // EncounterId, which is the key every data store call below uses. The value must
            // therefore be non-null.
            set
            {
                SetProperty(ref details, value);
                AppointmentTime = details.DTTM;
                EncounterId = details.AppointmentId;
            }
        }

        private string noDataMessage = "";
        public string NoDataMessage
        {
            get { return noDataMessage; }
            set { SetProperty(ref noDataMessage, value); }
        }
        public bool isLoadingVitals;
        public bool IsLoadingVitals
        {
            get { return isLoadingVitals; }
            set { SetProperty(ref isLoadingVitals, value); }
        }
        public bool isLoadingSections;
        public bool IsLoadingSections
        {
            get { return isLoadingSections; }
            set { SetProperty(ref isLoadingSections, value); }
        }
        bool hasNoDataMessage;
        public bool HasNoDataMessage
        {
            get { return hasNoDataMessage; }
            set { SetProperty(ref hasNoDataMessage, value); }
        }
        public bool isLoadingEVisits = false;
        public bool IsLoadingEVisits
        {
            get { return isLoadingEVisits; }
            set { SetProperty(ref isLoadingEVisits, value); }
        }

        public bool isNotLoadingEVisits = true;
        public bool IsNotLoadingEVisits
        {
            get { return isNotLoadingEVisits; }
            set { SetProperty(ref isNotLoadingEVisits, value); }
        }

        public VisitSummaryViewModel(Page page) : base(page)
        {
            Title = "Visit Summary";
            this.dataStore = DependencyService.Get<IDataStore>();
            VisitSummaryList = new ObservableCollection<VSCellViewModel>();
            // AppointmentTime holds the current time until AppDetails supplies the appointment's
            // DTTM.
            AppointmentTime = System.DateTime.Now;
            IsNotBusy = true;
            VisitSummaryDetails = "Test details";
        }

        Command getEVisitCommand;
        public Command GetEVisitCommand
        {
            get
            {
                // CanExecute reads IsLoadingEVisits, which nothing in this class changes from
                // false. In practice, the IsBusy check in ExecuteGetEVisitCommand is what prevents
                // overlapping runs.
                return getEVisitCommand ?? (getEVisitCommand = new Command(async () => await ExecuteGetEVisitCommand(), () => {
                    return !IsLoadingEVisits;
                }));
            }
        }
        async Task ExecuteGetEVisitCommand()
        {
            // This shares IsBusy with the summary and open-file commands, so it does nothing while
            // either of those is running.
            if (IsBusy)
                return;

            IsBusy = true;

            GetEVisitCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                //Get E-Visit link
                var eVisitsResult = await dataStore.GetEVisitsAsync("");
                // The disclaimer is stripped of HTML and passed to the categories page only when
                // the server allows creating a new e-visit.
                string disclaimer = eVisitsResult.CreateNewEvisit ? eVisitsResult.Disclaimer.StripHtml() : eVisitsResult.CreateNewEvisitNotAllowed;
                if (eVisitsResult.CreateNewEvisit)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new Views.Private.NewEVisitCategoriesPage(disclaimer));
                }
                else
                {
                    // When creation is not allowed, the server's message is shown, or a fixed
                    // fallback if that message is empty.
                    await page.DisplayAlert("Visit Summary", string.IsNullOrEmpty(eVisitsResult.CreateNewEvisitNotAllowed) ? "Creating New E-Visit not available." : eVisitsResult.CreateNewEvisitNotAllowed, "OK");
                }

            }
            catch (System.Exception ex)
            {
                // Unlike the summary load, this does not call HandleException: a not-found error
                // shows a visit message, and anything else shows a generic alert and is reported.
                if (ex.GetType() == typeof(NotFoundException))
                  await page.DisplayAlert("Visit Summary", "Data not available for this visit", "OK");
                else
                {
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Xamarin.Insights.Report(ex, Xamarin.Insights.Severity.Warning);
                }
            }
            finally
            {
                IsBusy = false;
                GetEVisitCommand.ChangeCanExecute();
            }
        }
        Command getVisitSummaryCommand;
        public Command GetVisitSummaryCommand
        {
            get
            {
                return getVisitSummaryCommand ?? (getVisitSummaryCommand = new Command(async () => await ExecuteGetVisitSummaryCommand(), () => {
                    return !IsBusy;
                }));
            }
        }

        async Task ExecuteGetVisitSummaryCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            IsNotBusy = false;
            IsLoadingVitals = true;
            IsLoadingSections = false;
            // Before loading, SetError is called with empty texts and false; the failure paths
            // below call it with real texts and the default third argument.
            SetError(string.Empty, string.Empty, false);

            GetVisitSummaryCommand.ChangeCanExecute();


            try
            {
                // The offline case reports through SetError instead of an alert, and the existing
                // list is left unchanged.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.");
                    return;
                }

                // The list is cleared only after the connectivity check. Any failure after this
                // point leaves only the cells added so far.
                VisitSummaryList.Clear();

                // EncounterId may still be null here if neither AppDetails nor EncounterId was
                // set; it is passed through as it is.
                VSVisitDetail = await dataStore.GetVisitEncounterAsync(EncounterId, "");

                //If summary was started from visit history, retrieve encounter id from visit summary
                if (VSVisitDetail != null && VSVisitDetail.encounterId != null)
                {
                    // This replaces EncounterId with the server's encounter id, so every section
                    // loader below queries by that id.
                    EncounterId = VSVisitDetail.encounterId.ToString();
                }

                //Summary available, Display
                var summaryInfo = new VSInfoViewModel() { VisitDetail = VSVisitDetail };
                // The header cell is added before any section, so it is always first in the list.
                VisitSummaryList.Add(summaryInfo);

                // IsNotBusy turns true once the header is in place, but IsBusy stays true until
                // finally, so the command remains disabled while sections load. The loaders are
                // awaited one after another, so cells are appended in this order: vitals,
                // conditions, medications, immunizations, orders, then results and documents.
                // Because each loader catches its own exceptions, this sequence normally runs to
                // the end.
                IsNotBusy = true;

                //Get Vitals
				await GetVitals();

				//Get Conditions
				await GetProblems();

                //Get Medications
                await GetMedications();

                ////Get Immunizations
                await GetImmunizations();

                ////Get Orders
                await GetOrders();

                ////Get Results
				var visitResults = await GetResults();

				//All Documents
				var visitDocuments = await GetDocuments();


				//Results & Documents
                if ((visitResults != null) || (visitDocuments != null))
                {
                    // The results header appears when either loader returned a non-null
                    // collection. Error cells from GetResults or GetDocuments were already added
                    // inside those loaders, so they appear before this header.
                    var visitResult = new VSResultsViewModel() { VisitDetail = VSVisitDetail };
                    VisitSummaryList.Add(visitResult);

                    //Add Visit Results
                    if (visitResults != null)
                    {
                        foreach (var visitRes in visitResults)
                        {
                            // Each result and each document becomes its own detail cell. Its
                            // VisitResult has either ResultDetail or Document set, never both.
                            var resultDetail = new VSResultsDetailViewModel() { VisitResult = new VisitResult() { ResultDetail = visitRes } };
                            VisitSummaryList.Add(resultDetail);
                        }
                    }

                    //Add Visit Documents
                    if (visitDocuments != null)
                    {
                        foreach (var visitDoc in visitDocuments)
                        {
                            var resultDetail = new VSResultsDetailViewModel() { VisitResult = new VisitResult() { Document = visitDoc } };
                            VisitSummaryList.Add(resultDetail);
                        }
                    }
                    
                }


                    // The e-visit link cell is appended whenever the steps above did not throw. It
                    // shares the same GetEVisitCommand instance, so taps from the cell follow that
                    // command's IsBusy guard.
                    VSEvisitLinkViewModel evisitViewModel = new VSEvisitLinkViewModel() { GetEVisitCommand = GetEVisitCommand };
                    VisitSummaryList.Add(evisitViewModel);



            }
            catch (System.Exception ex)
            {
                // Exceptions reaching this point come from the encounter fetch or from building
                // the list, because the section loaders swallow their own errors.
                if (ex.GetType() == typeof(NotFoundException))
                {
                    SetError("Visit Summary", "Data not available for this visit");
                }
                else
                {
                    //if we can handle the error, we will.
                    var handledError = await HandleException(ex, true, false, "visitsummary");
                    if (!handledError)
                    {
                        SetError("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.");
                        Xamarin.Insights.Report(ex, Xamarin.Insights.Severity.Warning);
                    }
                }
            }
            finally
            {
                // Every loading flag is reset here, including on the offline return, and
                // CanExecute is refreshed so the command can run again.
                IsBusy = false;
                IsNotBusy = true;
                IsLoadingVitals = false;
                IsLoadingSections = false;
                GetVisitSummaryCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// get vitals
        /// </summary>
        /// <returns>The vitals.</returns>
        async Task GetVitals()
        {
            // One vitals fetch feeds four cells: header and bar graph, blood pressure, BMI and
            // details. Unlike the other loaders there is no null check, so a null result still
            // adds all four cells.
            try
            {
                var vitals = await dataStore.GetVisitVitalsAsync(EncounterId, "");
                //Vitals Header & Bar Graph
                var vitalsViewModel = new VSVitalsViewModel() { Vitals = vitals };
                VisitSummaryList.Add(vitalsViewModel);
                //Blood Pressure
                var bpSection = new VSVitalsBPViewModel() { Vitals = vitals };
                VisitSummaryList.Add(bpSection);
                //BMI
                var bmiSection = new VSVitalsBMIViewModel() { Vitals = vitals };
                VisitSummaryList.Add(bmiSection);
                //Details
                var detailsSection = new VSVitalsDetailViewModel() { Vitals = vitals, AppointmentTime = VSVisitDetail.encounterDate};
                VisitSummaryList.Add(detailsSection);

            }
            catch (System.Exception e)
            {
                // A not-found error leaves vitals out without any cell. Other errors add one error
                // cell titled VITALS and are reported.
                if (e.GetType() != typeof(NotFoundException))
                {
                    var errMsgViewModel = new VSErrorViewModel() { SectionIcon = FontelloIcon.Information, SectionTitle = "VITALS" };
                    VisitSummaryList.Add(errMsgViewModel);
                    Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
                }
            }
        }

        /// <summary>
        /// get problems
        /// </summary>
        /// <returns>The problems.</returns>
        async Task GetProblems()
        {
            try
            {
                var problems = await dataStore.GetVisitProblemsAsync(EncounterId, "");
                // A null result omits the conditions section without adding an error cell.
                if (problems != null)
                {
                    var visitViewModel = new VSProblemsViewModel() { Problems = problems };
                    VisitSummaryList.Add(visitViewModel);
                }

            }
            catch (System.Exception e)
            {
                if (e.GetType() != typeof(NotFoundException))
                {
                    var errMsgViewModel = new VSErrorViewModel() { SectionIcon = FontelloIcon.ProblemArea, SectionTitle = "CONDITIONS" };
                    VisitSummaryList.Add(errMsgViewModel);
                    Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
                }
            }
        }
        
        /// <summary>
        /// gget medications
        /// </summary>
        /// <returns>The medications.</returns>
        async Task GetMedications()
        {
            try
            {
                var medications = await dataStore.GetVisitMedicationsAsync(EncounterId, "");
                // As with conditions, a null result adds nothing, and only errors other than
                // not-found produce an error cell.
                if (medications != null)
                {
                    var visitViewModel = new VSMedicationsViewModel() { Medications = medications };
                    VisitSummaryList.Add(visitViewModel);
                }

            }
            catch (System.Exception e)
            {
                if (e.GetType() != typeof(NotFoundException))
                {
                    var errMsgViewModel = new VSErrorViewModel() { SectionIcon = FontelloIcon.Medication, SectionTitle = "MEDICATIONS" };
                    VisitSummaryList.Add(errMsgViewModel);
                    Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);

                }
            }
        }

        /// <summary>
        /// Gets the immunizations.
        /// </summary>
        /// <returns>The immunizations.</returns>
        async Task GetImmunizations()
        {
            try
            {
                var immunizations = await dataStore.GetVisitImmunizationsAsync(EncounterId, "");
                if (immunizations != null)
                {
                    // Immunizations also receive the encounter date from VSVisitDetail, so they
                    // depend on the header fetch having returned a detail.
                    var visitViewModel = new VSImmunizationsViewModel() { Immunizations = immunizations, AppointmentTime = VSVisitDetail.encounterDate};
                    VisitSummaryList.Add(visitViewModel);
                }
            }
            catch (System.Exception e)
            {
                if (e.GetType() != typeof(NotFoundException))
                {
                    var errMsgViewModel = new VSErrorViewModel() { SectionIcon = FontelloIcon.Immunization, SectionTitle = "IMMUNIZATIONS" };
                    VisitSummaryList.Add(errMsgViewModel);
                    Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
                }
            }
        }

        /// <summary>
        /// get orders
        /// </summary>
        /// <returns>The orders.</returns>
        async Task GetOrders()
        {
            try
            {
                var order = await dataStore.GetVisitOrdersAsync(EncounterId, "");
                if (order != null)
                {
                    // The orders result is shown through a VSWhatNextViewModel cell titled ORDERS
                    // GIVEN when it fails.
                    var visitViewModel = new VSWhatNextViewModel() { Order = order };
                    VisitSummaryList.Add(visitViewModel);
                }

            }
            catch (System.Exception e)
            {
                if (e.GetType() != typeof(NotFoundException))
                {
                    var errMsgViewModel = new VSErrorViewModel() { SectionIcon = FontelloIcon.VisitNextSteps, SectionTitle = "ORDERS GIVEN" };
                    VisitSummaryList.Add(errMsgViewModel);
                    Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
                }
            }
        }
        /// <summary>
        /// Unlike the earlier loaders, this adds no cell on success. It returns the collection, or
        /// null after any exception, and the caller treats null as "no results".
        /// </summary>
        async Task<System.Collections.Generic.IEnumerable<VisitResultDetail>> GetResults()
        {
			System.Collections.Generic.IEnumerable<VisitResultDetail> response = null;
            try
            {
                response = await dataStore.GetVisitResultsAsync(EncounterId, "");
            }
            catch (System.Exception e)
            {
				if (e.GetType() != typeof(NotFoundException))
				{
					var errMsgViewModel = new VSErrorViewModel() { SectionIcon = FontelloIcon.Bar, SectionTitle = "RESULTS" };
					VisitSummaryList.Add(errMsgViewModel);
					Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
				}
            }
			return response;
        }

        /// <summary>
        /// This behaves the same as GetResults, but for documents; its error cell uses the title
        /// "RESULTS - Documents".
        /// </summary>
        async Task<System.Collections.Generic.IEnumerable<VisitDocument>> GetDocuments()
        {
            System.Collections.Generic.IEnumerable<VisitDocument> response = null;
            try
            {
                response = await dataStore.GetVisitDocumentsAsync(EncounterId, "");
            }
            catch (System.Exception e)
            {
                if (e.GetType() != typeof(NotFoundException))
                {
                    var errMsgViewModel = new VSErrorViewModel() { SectionIcon = FontelloIcon.Bar, SectionTitle = "RESULTS - Documents" };
                    VisitSummaryList.Add(errMsgViewModel);
                    Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
                }
            }
            return response;
        }

        Command openFileCommand;
        public Command OpenFileCommand
        {
            get
            {
                // The command parameter is the accession number. It shares IsBusy with the summary
                // load, so it is disabled while sections load.
                return openFileCommand ?? (openFileCommand = new Command(async (accessionNumber) => await ExecuteOpenFileCommand(accessionNumber), (accessionNumber) => {
                    return !IsBusy;
                }));
            }
        }

        async Task ExecuteOpenFileCommand(object accessionNumber)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            IsLoadingSections = true;
            OpenFileCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

				// The parameter is cast to string, so a non-string parameter throws, which is
				// caught below and shown as the generic load-failure alert.
				byte[] bytes = await dataStore.GetResultImageAsync((string)accessionNumber, "");
                // A null byte array ends the command quietly without any message.
                if (bytes != null)
                    await OpenPDF(bytes);
            }
            catch (System.Exception ex)
            {
                await page.DisplayAlert("Sorry", "We are unable to load result at the moment. Please wait a few minutes and try again.", "OK");
                Xamarin.Insights.Report(ex, Xamarin.Insights.Severity.Warning);
            }
            finally
            {
                IsBusy = false;
                IsLoadingSections = false;
                OpenFileCommand.ChangeCanExecute();
            }
        }
        /// <summary>
        /// OpenFile turns the bytes into a file and returns its path. The PDF page is then pushed
        /// on the main thread, and only on iOS; on other platforms nothing further happens here
        /// after OpenFile.
        /// </summary>
        async Task OpenPDF(byte[] bytes)
        {
            var fileHelper = DependencyService.Get<IFileHelper>();
            if (fileHelper != null)
            {
                string pdfFile = await fileHelper.OpenFile(bytes);
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new WebViewPdfPageCS(pdfFile));
                    }
                });
            }
        }
    }
}
