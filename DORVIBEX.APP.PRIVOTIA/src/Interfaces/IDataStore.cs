/*
 * Declares the app's whole asynchronous data contract, from public content and account setup
 * through authenticated patient records. Members up to SecurityQuestionsForUserAsync and
 * ResetPasswordAsync take no token, while most later ones accept an optional token string, the
 * same type DoAuthenticateGetTokenAsync returns. Several flows chain by type: a search object
 * fetched from one call is the input of the matching search call, and e-visit results from
 * PostNewEvisitAsync feed SubmitEvisitAsync. Only the two menu getters are synchronous.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    public interface IDataStore
    {

        Task Init();

        Task SyncLocationsAsync();


        /// <summary>
        /// Unlike every other member these return directly rather than a Task; ObservableCollection
        /// raises change notifications, so a bound list updates when items are added or removed.
        /// </summary>
        ObservableCollection<MenuItem> GetElipsisMenuItems();
        /// <summary>
        /// isDashboard defaults to false, so a call without it asks for the non-dashboard menu.
        /// </summary>
        ObservableCollection<MenuItem> GetMenuItems(bool isDashboard = false);

        Task<IEnumerable<Location>> GetLocationsAsync();

        Task<IEnumerable<News>> GetNewsAsync();

        Task<IEnumerable<FAQ>> GetFAQsAsync();

        Task<IEnumerable<UrgentCare>> GetUrgentCaresAsync();
        Task<IEnumerable<ConvenientCare>> GetConvenientCaresAsync();
        /// <summary>
        /// This returns a ProviderSearch, while GetProvidersAsync takes a separate
        /// ProviderSearchCriteria type, so the search object cannot be passed straight through.
        /// </summary>
        Task<ProviderSearch> GetProviderSearchAsync();
        Task<IEnumerable<Provider>> GetProvidersAsync(ProviderSearchCriteria criteria);

        Task<HtmlContent> GetRegisterAsync();
        Task<HtmlContent> GetEULAAsync();
        Task<HtmlContent> GetPrivacyAsync();
        /// <summary>
        /// Returns the same type it receives, and SecurityQuestionsForUserAsync also takes a
        /// ValidatePatientRequest, so the returned object can be passed on to it.
        /// </summary>
        Task<ValidatePatientRequest> ValidatePatientAsync(ValidatePatientRequest patient);
        Task<FindPatientIdRequest> FindIdAsync(FindPatientIdRequest patient);
        Task<IEnumerable<SecurityQestionResult>> GetSecurityQuestionsAsync();
        /// <summary>
        /// RENMENOResult is the shared outcome type for account creation, password reset,
        /// activation, validation codes, accepting terms and profile deletion.
        /// </summary>
        Task<RENMENOResult> CreatePortalUserAsync(CreatePortalUserRequest portalUser);
        Task<SecurityQuestionForUserResult> SecurityQuestionsForUserAsync(ValidatePatientRequest patient);
        Task<RENMENOResult> ResetPasswordAsync(ResetPasswordRequest request);
        Task<RENMENOResult> ActivateAccountAsync(ActivateAccountRequest activate, string token = "");

        Task<RENMENOResult> GenerateValidationCodeAsync(string token = "");

        Task<RENMENOResult> AcceptTermsAndConditionsAsync(AcceptTCRequest accepted, string token = "");

        Task<DashboardResult> PostDashboardItemsAsync(DashboardRequest dashboardRequest, string token = "");
        Task<DashboardResult> GetDashboardItemsAsync(string token = "");
        Task<EVisitsResult> GetEVisitsAsync(string token = "");
        Task<EVisitCategoriesResult> GetNewEVisitCategoriesAsync(string token = "");

        Task<IEnumerable<PostNewEVisitResult>> PostNewEvisitAsync(NewEVisitRequest newEvisit, string token = "");

        Task<EvisitResponseResult> PostEvisitResponseAsync(EvisitResponse evisitResponse, string token = "");

        /// <summary>
        /// PostNewEvisitAsync returns an IEnumerable but this needs a List, so a caller must
        /// materialize that result, e.g. with ToList, before submitting it.
        /// </summary>
        Task<SubmitNewEVisitResult> SubmitEvisitAsync(List<PostNewEVisitResult> newEvisit, string token = "");
        /// <summary>
        /// Providers come back as int-to-string pairs keyed by a string locationId, not as Provider
        /// objects.
        /// </summary>
        Task<IEnumerable<KeyValuePair<int, string>>> GetLocationProvidersAsync(string locationId, string token = "");

        Task<Profile> GetProfileAsync(string token = "");
        Task<Profile> SaveProfileAsync(Profile profile, string token = "");

        Task<RENMENOResult> DeleteUserProfileAsync(string token = "");
        /// <summary>
        /// The AppointmentSearch returned here is the type SearchAppointmentAsync accepts;
        /// scheduling then takes a single AppointmentSlot.
        /// </summary>
        Task<AppointmentSearch> GetAppointmentSearchAsync(string token = "");
        Task<IEnumerable<GroupedAppointmentSlots>> SearchAppointmentAsync(AppointmentSearch appointmentSearch, string token = "");
        Task<Appointment> ScheduleAppointmentAsync(AppointmentSlot appointment, string token = "");
        /// <summary>
        /// Cancels by a long id and reports only a bool, not the Appointment that scheduling
        /// returned.
        /// </summary>
        Task<bool> CancelAppointmentAsync(long appointmentId, string token = "");
        /// <summary>
        /// Filters by AppointmentStatus, whose values include None (3) besides Pending, Canceled
        /// and Completed.
        /// </summary>
        Task<IEnumerable<AppointmentDetails>> GetAppointmentDetailsAsync(AppointmentStatus status, string token = "");
        Task<IEnumerable<InvoicesResult>> GetPaymentsAsync(string token = "");
        Task<IEnumerable<UrgentCareWaitingRoom>> GetUrgentCareWaitingRoomsAsync(string token = "");
        /// <summary>
        /// A providerId yields an UrgentCareSearch, which SearchUrgentCareSlotsAsync takes in turn.
        /// </summary>
        Task<UrgentCareSearch> GetUrgentCareSearchAsync(int providerId, string token = "");
        Task<GroupedUrgentCareAppointmentSlots> SearchUrgentCareSlotsAsync(UrgentCareSearch criteria, string token = "");
        Task<Appointment> ScheduleUrgentCareAppointmentAsync(UrgentCareAppointmentSlot appointment, string token = "");
        Task<IEnumerable<AppointmentDetails>> GetUrgentCareAppointmentDetailsAsync(string token = "");
        Task<bool> CancelUrgentCareAppointmentAsync(long appointmentId, string token = "");
        Task<IEnumerable<ConvenientCareWaitingRoom>> GetConvenientCareWaitingRoomsAsync(string token = "");
        Task<ConvenientCareSearch> GetConvenientCareSearchAsync(int providerId, string token = "");
        /// <summary>
        /// Convenient care reuses the urgent care slot types: its search returns
        /// GroupedUrgentCareAppointmentSlots and its scheduling takes an UrgentCareAppointmentSlot.
        /// </summary>
        Task<GroupedUrgentCareAppointmentSlots> SearchConvenientCareSlotsAsync(ConvenientCareSearch criteria, string token = "");
        Task<Appointment> ScheduleConvenientCareAppointmentAsync(UrgentCareAppointmentSlot appointment, string token = "");
        Task<IEnumerable<AppointmentDetails>> GetConvenientCareAppointmentDetailsAsync(string token = "");
        Task<bool> CancelConvenientCareAppointmentAsync(long appointmentId, string token = "");

        Task<RenewMedication> GetRenewableMedicationsAsync(string token = "");
        /// <summary>
        /// Both medication calls return RenewMedication, while the renewal input is a separate
        /// RenewMedicationRequest type.
        /// </summary>
        Task<RenewMedication> RenewMedicationsAsync(RenewMedicationRequest medications, string token = "");
        Task<IEnumerable<MedicationDetails>> GetActiveMedicationsAsync(string token = "");

        Task<IEnumerable<Allergen>> GetAllergensAsync(string token = "");
        Task<IEnumerable<Problem>> GetProblemsAsync(string token = "");
        Task<IEnumerable<Immunization>> GetImmunizationsAsync(string token = "");
        /// <summary>
        /// Unlike GetImmunizationsAsync, this one is keyed by an mrn and an encounterId string.
        /// </summary>
        Task<IEnumerable<Immunization>> GetVSImmunizationsAsync(string mrn, string encounterId, string token = "");
        Task<IEnumerable<Result>> GetResultsAsync(string token = "");
        Task<IEnumerable<ResultDetails>> GetResultDetailsAsync(long activityId, string token = "");
        /// <summary>
        /// Returns raw bytes, the same type IFileHelper.OpenFile takes as its content.
        /// </summary>
        Task<byte[]> GetResultImageAsync(string assessionNumber, string token = "");
        Task<IEnumerable<Order>> GetOrdersAsync(string token = "");
        Task<IEnumerable<Vital>> GetVitalsAsync(string token = "");
        Task<string> GetHealthSummaryAsync(string token = "");

        /// <summary>
        /// Reports only success as a bool, whereas DoAuthenticateGetTokenAsync returns a string
        /// usable as the token argument.
        /// </summary>
        Task<bool> DoAuthenticateAsync(string username, string password);

        Task<string> DoAuthenticateGetTokenAsync(string username, string password);

        /// <summary>
        /// Takes no token argument, so the token it checks is not supplied by the caller.
        /// </summary>
        Task<bool> IsCurrentTokenValidAsync();

        /// <summary>
        /// These Visit members are keyed by an encounterId string, while GetVisitEncountersAsync
        /// lists encounters with no such key.
        /// </summary>
        Task<VisitEncounterDetail> GetVisitEncounterAsync(string encounterId, string token = "");

        Task<VisitVitalResult> GetVisitVitalsAsync(string encounterId, string token = "");

        Task<IEnumerable<VisitProblem>> GetVisitProblemsAsync(string encounterId, string token = "");

        Task<VisitMedicationlResult> GetVisitMedicationsAsync(string encounterId, string token = "");

        Task<IEnumerable<VisitImmunization>> GetVisitImmunizationsAsync(string encounterId, string token = "");

        Task<VisitOrder> GetVisitOrdersAsync(string encounterId, string token = "");

        Task<IEnumerable<VisitResultDetail>> GetVisitResultsAsync(string encounterId, string token = "");

        Task<IEnumerable<VisitDocument>> GetVisitDocumentsAsync(string encounterId, string token = "");

        Task<IEnumerable<VisitEncounter>> GetVisitEncountersAsync(string token = "");

        Task<IEnumerable<VisitContactInfo>> GetVisitContactInfoAsync(string token = "");
    }
}
