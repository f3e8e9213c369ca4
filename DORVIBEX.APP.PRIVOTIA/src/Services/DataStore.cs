/*
 * Serves the app's data requests from the portal REST API and registers itself with the
 * Xamarin.Forms DependencyService through the assembly attribute below. Most public methods pick
 * an HttpEndpoints path, sometimes fill its placeholders or append an escaped id, then go through
 * GetAsync or PostAsync, which call HttpService and read the JSON reply into the requested type
 * with Json.NET. Methods with a token parameter pass it through Token, so callers that leave it
 * out use App.Token as it stands at call time. In this class only the sign-in and account-creation
 * calls write to App, through StoreToken, which keeps the token and its expiry for later calls.
 * The menu methods build fixed lists locally and send no request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;

[assembly: Xamarin.Forms.Dependency(typeof(DORVIBEX.APP.PRIVOTIA.Services.DataStore))]

namespace DORVIBEX.APP.PRIVOTIA.Services
{
    /// <summary>
    /// The portal API behind IDataStore: each call goes through HttpService on its HttpEndpoints
    /// path and reads the app's model from the JSON reply. An empty token means App.Token.
    /// </summary>
    public class DataStore : IDataStore
    {
        #region Helpers

        /// <summary>
        /// Null and "" both fall back to App.Token, which is read on each call, so a token stored
        /// by an earlier sign-in is picked up. For example, Token("") returns App.Token and
        /// Token("abc") returns "abc".
        /// </summary>
        static string Token(string token)
        {
            return string.IsNullOrEmpty(token) ? App.Token : token;
        }

        static async Task<T> GetAsync<T>(string uri, string token = "")
        {
            // The whole reply text is handed to Json.NET; a reply of JSON null gives default(T),
            // which is null for the list and model types used here.
            var json = await HttpService.Get(uri, token);
            return JsonConvert.DeserializeObject<T>(json);
        }

        static async Task<T> PostAsync<T>(string uri, object body, string token = "")
        {
            // A null body is sent as an empty JSON object, so endpoints without a payload still
            // get "{}". Any other body must serialize to a JSON object, because JObject.FromObject
            // throws for arrays and primitives; SubmitEvisitAsync posts its list directly for that
            // reason.
            var json = await HttpService.Post(uri, body == null ? new JObject() : JObject.FromObject(body), token);
            return JsonConvert.DeserializeObject<T>(json);
        }

        // Ids go into the path escaped, so HttpService's string.Format never meets a brace.
        static string Id(string id)
        {
            // Null becomes "", so an absent id adds nothing to the path. EscapeDataString keeps
            // the id as a single path segment: "a/b c" becomes "a%2Fb%20c".
            return Uri.EscapeDataString(id ?? string.Empty);
        }

        // Stores a sign-in token when its type is Bearer; false otherwise.
        static bool StoreToken(string accessToken, string tokenType, int expiresIn)
        {
            // This Enum.TryParse overload is case-sensitive and returns false for a null type, so
            // "bearer", null or any non-Bearer value leaves the stored token untouched, as does an
            // empty access token.
            AuthTypeEnum authType;
            if (string.IsNullOrEmpty(accessToken) || !Enum.TryParse(tokenType, out authType) || authType != AuthTypeEnum.Bearer)
                return false;

            // The expiry is absolute UTC: expiresIn 3600 gives one hour from now, and 0 or a
            // negative value gives a time that has already passed.
            App.SetToken(accessToken, DateTime.UtcNow.AddSeconds(expiresIn), authType);
            return true;
        }

        static Models.MenuItem Item(string name, string navigateType, string icon)
        {
            return new Models.MenuItem { Name = name, NavigateType = navigateType, VectorIcon = icon };
        }

        #endregion

        /// <summary>
        /// Returns an already completed task, so awaiting it continues at once.
        /// </summary>
        public Task Init()
        {
            // Nothing to prepare: every call reads from the portal.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs the clinics request and drops the list it returns; an exception from that request
        /// reaches the caller.
        /// </summary>
        public async Task SyncLocationsAsync()
        {
            await GetLocationsAsync();
        }

        #region Menus

        /// <summary>
        /// Each call builds a new collection, so a caller may change its list without affecting
        /// later calls.
        /// </summary>
        public ObservableCollection<Models.MenuItem> GetMenuItems(bool isDashboard = false)
        {
            // The dashboard set has eight entries and the public set eleven. In both sets three
            // entries share "CaresTabPage" and differ only in Name and icon, so whatever handles a
            // tap must use the name to tell them apart.
            if (isDashboard)
            {
                return new ObservableCollection<Models.MenuItem>
                {
                    Item("Visit Summary", "VisitSummaryTabPage", FontelloIcon.VisitSummary),
                    Item("Payments", "PaymentsTabPage", FontelloIcon.Payments),
                    Item("Clinics", "CaresTabPage", FontelloIcon.MapMarker),
                    Item("Urgent Care Wait Times", "CaresTabPage", FontelloIcon.CheckIn),
                    Item("Convenient Care Wait Times", "CaresTabPage", FontelloIcon.ConveninetCareWaitTimes),
                    Item("NowClinic", "NowClinicDisclaimerPage", FontelloIcon.ExternalLink),
                    Item("I Need Help", "HelpPage", FontelloIcon.QuestionMark),
                    Item("My Profile", "ProfilePage", FontelloIcon.User),
                };
            }

            return new ObservableCollection<Models.MenuItem>
            {
                Item("News", "NewsPage", FontelloIcon.News),
                Item("FAQs", "FAQsPage", FontelloIcon.FAQChat),
                Item("Clinics", "CaresTabPage", FontelloIcon.MapMarker),
                Item("Urgent Care Wait Times", "CaresTabPage", FontelloIcon.CheckIn),
                Item("Convenient Care Wait Times", "CaresTabPage", FontelloIcon.ConveninetCareWaitTimes),
                Item("Find a Provider", "ProviderSearchPage", FontelloIcon.Doctor),
                Item("NowClinic", "NowClinicDisclaimerPage", FontelloIcon.ExternalLink),
                Item("Register Information", "RegisterPage", FontelloIcon.Information),
                Item("End-User License Agreement", "EULAPage", FontelloIcon.Clipboard),
                Item("Privacy Notice", "PrivacyPage", FontelloIcon.Lock),
                Item("Settings", "SettingsPage", FontelloIcon.Gear),
            };
        }

        /// <summary>
        /// A fixed list of five entries, also built anew on each call; LOGOUT points at "HomePage".
        /// </summary>
        public ObservableCollection<Models.MenuItem> GetElipsisMenuItems()
        {
            // Every NavigateType here is a page of Views.Private; LOGOUT is handled by name.
            return new ObservableCollection<Models.MenuItem>
            {
                Item("My Profile", "ProfilePage", FontelloIcon.User),
                Item("Visit Summary", "VisitSummaryTabPage", FontelloIcon.VisitSummary),
                Item("Payments", "PaymentsTabPage", FontelloIcon.Payments),
                Item("I Need Help", "HelpPage", FontelloIcon.QuestionMark),
                Item("LOGOUT", "HomePage", FontelloIcon.SignOut),
            };
        }

        #endregion

        #region Public information

        /// <summary>
        /// The calls of this region, except GetVisitContactInfoAsync, pass no token, so HttpService
        /// gets the empty default rather than App.Token.
        /// </summary>
        public async Task<IEnumerable<Location>> GetLocationsAsync()
        {
            return await GetAsync<List<Location>>(HttpEndpoints.API_CLINICS);
        }

        public async Task<IEnumerable<News>> GetNewsAsync()
        {
            return await GetAsync<List<News>>(HttpEndpoints.API_NEWS);
        }

        public async Task<IEnumerable<FAQ>> GetFAQsAsync()
        {
            return await GetAsync<List<FAQ>>(HttpEndpoints.API_FAQ);
        }

        public async Task<IEnumerable<UrgentCare>> GetUrgentCaresAsync()
        {
            return await GetAsync<List<UrgentCare>>(HttpEndpoints.API_URGENTCARES);
        }

        public async Task<IEnumerable<ConvenientCare>> GetConvenientCaresAsync()
        {
            return await GetAsync<List<ConvenientCare>>(HttpEndpoints.API_CONVENIENTCARES);
        }

        /// <summary>
        /// The provider-search path serves both sides: the GET here returns the search options, and
        /// the POST in GetProvidersAsync sends the chosen criteria and returns the matching
        /// providers.
        /// </summary>
        public async Task<ProviderSearch> GetProviderSearchAsync()
        {
            return await GetAsync<ProviderSearch>(HttpEndpoints.API_PROVIDER_SEARCH);
        }

        public async Task<IEnumerable<Provider>> GetProvidersAsync(ProviderSearchCriteria criteria)
        {
            return await PostAsync<List<Provider>>(HttpEndpoints.API_PROVIDER_SEARCH, criteria);
        }

        public async Task<HtmlContent> GetRegisterAsync()
        {
            return await GetAsync<HtmlContent>(HttpEndpoints.API_REGISTER);
        }

        public async Task<HtmlContent> GetEULAAsync()
        {
            return await GetAsync<HtmlContent>(HttpEndpoints.API_EULA);
        }

        public async Task<HtmlContent> GetPrivacyAsync()
        {
            return await GetAsync<HtmlContent>(HttpEndpoints.API_PRIVACY);
        }

        /// <summary>
        /// Unlike the other calls of this region, this one sends a token, App.Token when none is
        /// given.
        /// </summary>
        public async Task<IEnumerable<VisitContactInfo>> GetVisitContactInfoAsync(string token = "")
        {
            return await GetAsync<List<VisitContactInfo>>(HttpEndpoints.API_VS_CONTACTINFO, Token(token));
        }

        #endregion

        #region Registration and account

        public async Task<ValidatePatientRequest> ValidatePatientAsync(ValidatePatientRequest patient)
        {
            // The reply is read back into the request's own type, so the caller gets a filled-in
            // copy and its argument stays unchanged.
            return await PostAsync<ValidatePatientRequest>(HttpEndpoints.API_VALIDATE_PATIENT, patient);
        }

        public async Task<FindPatientIdRequest> FindIdAsync(FindPatientIdRequest patient)
        {
            // Same pattern as ValidatePatientAsync: the reply is read into a new
            // FindPatientIdRequest rather than into the one passed in.
            return await PostAsync<FindPatientIdRequest>(HttpEndpoints.API_FINDID, patient);
        }

        public async Task<IEnumerable<SecurityQestionResult>> GetSecurityQuestionsAsync()
        {
            return await GetAsync<List<SecurityQestionResult>>(HttpEndpoints.API_SECURITY_QUESTIONS);
        }

        public async Task<RENMENOResult> CreatePortalUserAsync(CreatePortalUserRequest portalUser)
        {
            var result = await PostAsync<CreatePortalUserResult>(HttpEndpoints.API_CREATE_PORTAL_USER, portalUser);
            // A reply of JSON null gives no result; then nothing is stored and the caller gets
            // null.
            if (result == null)
                return null;

            // The new account signs in at once; its validation text is what the verify page shows.
            StoreToken(result.access_token, result.token_type, result.expires_in);
            // StoreToken's return value is not checked, so Success comes from the server's flag
            // even when no Bearer token was stored.
            return new RENMENOResult { Success = result.success, Message = result.validation_text };
        }

        public async Task<SecurityQuestionForUserResult> SecurityQuestionsForUserAsync(ValidatePatientRequest patient)
        {
            return await PostAsync<SecurityQuestionForUserResult>(HttpEndpoints.API_SECURITY_QUESTION_FOR_USER, patient);
        }

        public async Task<RENMENOResult> ResetPasswordAsync(ResetPasswordRequest request)
        {
            // This call is made before sign-in and passes no token.
            return await PostAsync<RENMENOResult>(HttpEndpoints.API_RESET_PASSWORD, request);
        }

        public async Task<RENMENOResult> ActivateAccountAsync(ActivateAccountRequest activate, string token = "")
        {
            return await PostAsync<RENMENOResult>(HttpEndpoints.API_ACTIVATE_ACCOUNT, activate, Token(token));
        }

        public async Task<RENMENOResult> GenerateValidationCodeAsync(string token = "")
        {
            // The account comes from the token; the body is empty.
            return await PostAsync<RENMENOResult>(HttpEndpoints.API_GENERATE_VALIDATION_CODE, null, Token(token));
        }

        public async Task<RENMENOResult> AcceptTermsAndConditionsAsync(AcceptTCRequest accepted, string token = "")
        {
            return await PostAsync<RENMENOResult>(HttpEndpoints.API_ACCEPT_TERMS_AND_CONDITIONS, accepted, Token(token));
        }

        public async Task<Profile> GetProfileAsync(string token = "")
        {
            return await GetAsync<Profile>(HttpEndpoints.API_PROFILE, Token(token));
        }

        public async Task<Profile> SaveProfileAsync(Profile profile, string token = "")
        {
            return await PostAsync<Profile>(HttpEndpoints.API_PROFILE, profile, Token(token));
        }

        public async Task<RENMENOResult> DeleteUserProfileAsync(string token = "")
        {
            // The body is null, so the endpoint receives "{}" and the account is named by the
            // token alone.
            return await PostAsync<RENMENOResult>(HttpEndpoints.API_DELETE_PORTAL_USER, null, Token(token));
        }

        #endregion

        #region Sign-in

        public async Task<bool> DoAuthenticateAsync(string username, string password)
        {
            // True only when DoAuthenticateGetTokenAsync stored a token, that is, on a non-empty
            // reply whose token type parses as Bearer.
            return !string.IsNullOrEmpty(await DoAuthenticateGetTokenAsync(username, password));
        }

        public async Task<string> DoAuthenticateGetTokenAsync(string username, string password)
        {
            // An empty reply is a refused sign-in (HttpService turns 400 into "").
            var json = await HttpService.oAuth(HttpEndpoints.API_AUTHENTICATE, username, password);
            if (string.IsNullOrEmpty(json))
                return string.Empty;

            var auth = JsonConvert.DeserializeObject<AuthResult>(json);
            // A JSON null reply, an empty access token or a non-Bearer type all give "", and App's
            // token then stays as it was.
            if (auth == null || !StoreToken(auth.access_token, auth.token_type, auth.expires_in))
                return string.Empty;

            // The returned string is the token that StoreToken just stored in App.
            return auth.access_token;
        }

        public async Task<bool> IsCurrentTokenValidAsync()
        {
            // Without a stored token the answer is false at once and no request is sent.
            if (string.IsNullOrEmpty(App.Token))
                return false;

            try
            {
                // The reply body is ignored: the token counts as valid whenever this request ends
                // without an UnauthorizedException.
                await HttpService.Get(HttpEndpoints.API_VALIDATE_TOKEN, App.Token);
                return true;
            }
            catch (UnauthorizedException)
            {
                return false;
            }
        }

        #endregion

        #region Dashboard and e-visits

        public async Task<DashboardResult> PostDashboardItemsAsync(DashboardRequest dashboardRequest, string token = "")
        {
            // Both dashboard calls read the same result type; this one posts the caller's request,
            // while GetDashboardItemsAsync sends none.
            return await PostAsync<DashboardResult>(HttpEndpoints.API_POST_DASHBOARD, dashboardRequest, Token(token));
        }

        public async Task<DashboardResult> GetDashboardItemsAsync(string token = "")
        {
            return await GetAsync<DashboardResult>(HttpEndpoints.API_DASHBOARD, Token(token));
        }

        public async Task<EVisitsResult> GetEVisitsAsync(string token = "")
        {
            return await GetAsync<EVisitsResult>(HttpEndpoints.API_EVISITS, Token(token));
        }

        public async Task<EVisitCategoriesResult> GetNewEVisitCategoriesAsync(string token = "")
        {
            return await GetAsync<EVisitCategoriesResult>(HttpEndpoints.API_NEWEVISIT, Token(token));
        }

        public async Task<IEnumerable<PostNewEVisitResult>> PostNewEvisitAsync(NewEVisitRequest newEvisit, string token = "")
        {
            // The category question id and the provider id fill the endpoint's placeholders {0}
            // and {1}, in that order, and the same request object is then sent again as the body.
            var uri = string.Format(HttpEndpoints.API_POST_NEWEVISIT, newEvisit.CatQuestionId, newEvisit.ProviderId);
            return await PostAsync<List<PostNewEVisitResult>>(uri, newEvisit, Token(token));
        }

        public async Task<EvisitResponseResult> PostEvisitResponseAsync(EvisitResponse evisitResponse, string token = "")
        {
            return await PostAsync<EvisitResponseResult>(HttpEndpoints.API_POST_EVISIT_UPDATE, evisitResponse, Token(token));
        }

        public async Task<SubmitNewEVisitResult> SubmitEvisitAsync(List<PostNewEVisitResult> newEvisit, string token = "")
        {
            // The answers go as a JSON array, which a JObject cannot hold.
            var json = await HttpService.Post(HttpEndpoints.API_SUBMITEVISIT, null, Token(token), JsonConvert.SerializeObject(newEvisit));
            // The reply to the array is read as a single result object.
            return JsonConvert.DeserializeObject<SubmitNewEVisitResult>(json);
        }

        #endregion

        #region Appointments

        public async Task<IEnumerable<KeyValuePair<int, string>>> GetLocationProvidersAsync(string locationId, string token = "")
        {
            var uri = string.Format(HttpEndpoints.API_GET_LOCATION_PROVIDERS, Id(locationId));
            // Json.NET reads each id-name pair from an object with Key and Value properties, such
            // as {"Key":7,"Value":"Dr. A"}.
            return await GetAsync<List<KeyValuePair<int, string>>>(uri, Token(token));
        }

        public async Task<AppointmentSearch> GetAppointmentSearchAsync(string token = "")
        {
            // Same path as SearchAppointmentAsync: GET returns the search options, and POST
            // returns the matching slots grouped.
            return await GetAsync<AppointmentSearch>(HttpEndpoints.API_APPOINTMENT_SEARCH, Token(token));
        }

        public async Task<IEnumerable<GroupedAppointmentSlots>> SearchAppointmentAsync(AppointmentSearch appointmentSearch, string token = "")
        {
            return await PostAsync<List<GroupedAppointmentSlots>>(HttpEndpoints.API_APPOINTMENT_SEARCH, appointmentSearch, Token(token));
        }

        public async Task<Appointment> ScheduleAppointmentAsync(AppointmentSlot appointment, string token = "")
        {
            return await PostAsync<Appointment>(HttpEndpoints.API_APPOINTMENT_SCHEDULE, appointment, Token(token));
        }

        public async Task<bool> CancelAppointmentAsync(long appointmentId, string token = "")
        {
            // The anonymous object serializes to {"id":123} for id 123, and the reply is read as a
            // JSON true or false.
            return await PostAsync<bool>(HttpEndpoints.API_APPOINTMENT_CANCEL, new { id = appointmentId }, Token(token));
        }

        public async Task<IEnumerable<AppointmentDetails>> GetAppointmentDetailsAsync(AppointmentStatus status, string token = "")
        {
            // The status name follows the trailing slash, e.g. "api/v1/appointments/Pending".
            return await GetAsync<List<AppointmentDetails>>(HttpEndpoints.API_APPOINTMENT_DETAILS + status, Token(token));
        }

        public async Task<IEnumerable<InvoicesResult>> GetPaymentsAsync(string token = "")
        {
            return await GetAsync<List<InvoicesResult>>(HttpEndpoints.API_INVOICES, Token(token));
        }

        #endregion

        #region Urgent and convenient care

        public async Task<IEnumerable<UrgentCareWaitingRoom>> GetUrgentCareWaitingRoomsAsync(string token = "")
        {
            return await GetAsync<List<UrgentCareWaitingRoom>>(HttpEndpoints.API_URGENTCARE_WAITING_ROOMS, Token(token));
        }

        public async Task<UrgentCareSearch> GetUrgentCareSearchAsync(int providerId, string token = "")
        {
            // An int needs no escaping: providerId 42 puts "42" into the path.
            var uri = string.Format(HttpEndpoints.API_URGENTCARE_SEARCH, providerId);
            return await GetAsync<UrgentCareSearch>(uri, Token(token));
        }

        public async Task<GroupedUrgentCareAppointmentSlots> SearchUrgentCareSlotsAsync(UrgentCareSearch criteria, string token = "")
        {
            // The urgent and convenient care slot searches both return the same grouped
            // urgent-care slot type.
            return await PostAsync<GroupedUrgentCareAppointmentSlots>(HttpEndpoints.API_URGENTCARE_SEARCH_SLOTS, criteria, Token(token));
        }

        public async Task<Appointment> ScheduleUrgentCareAppointmentAsync(UrgentCareAppointmentSlot appointment, string token = "")
        {
            return await PostAsync<Appointment>(HttpEndpoints.API_URGENTCARE_SCHEDULE, appointment, Token(token));
        }

        public async Task<IEnumerable<AppointmentDetails>> GetUrgentCareAppointmentDetailsAsync(string token = "")
        {
            return await GetAsync<List<AppointmentDetails>>(HttpEndpoints.API_URGENTCARE_APPOINTMENT_DETAILS, Token(token));
        }

        public async Task<bool> CancelUrgentCareAppointmentAsync(long appointmentId, string token = "")
        {
            // Same body shape as CancelAppointmentAsync, {"id":n}, sent to the urgent care cancel
            // path.
            return await PostAsync<bool>(HttpEndpoints.API_URGENTCARE_APPOINTMENT_CANCEL, new { id = appointmentId }, Token(token));
        }

        public async Task<IEnumerable<ConvenientCareWaitingRoom>> GetConvenientCareWaitingRoomsAsync(string token = "")
        {
            return await GetAsync<List<ConvenientCareWaitingRoom>>(HttpEndpoints.API_CONVENIENTCARE_WAITING_ROOMS, Token(token));
        }

        public async Task<ConvenientCareSearch> GetConvenientCareSearchAsync(int providerId, string token = "")
        {
            var uri = string.Format(HttpEndpoints.API_CONVENIENTCARE_SEARCH, providerId);
            return await GetAsync<ConvenientCareSearch>(uri, Token(token));
        }

        public async Task<GroupedUrgentCareAppointmentSlots> SearchConvenientCareSlotsAsync(ConvenientCareSearch criteria, string token = "")
        {
            return await PostAsync<GroupedUrgentCareAppointmentSlots>(HttpEndpoints.API_CONVENIENTCARE_SEARCH_SLOTS, criteria, Token(token));
        }

        public async Task<Appointment> ScheduleConvenientCareAppointmentAsync(UrgentCareAppointmentSlot appointment, string token = "")
        {
            // Convenient care scheduling takes the urgent care slot type, so one slot model serves
            // both kinds of visit.
            return await PostAsync<Appointment>(HttpEndpoints.API_CONVENIENTCARE_SCHEDULE, appointment, Token(token));
        }

        public async Task<IEnumerable<AppointmentDetails>> GetConvenientCareAppointmentDetailsAsync(string token = "")
        {
            return await GetAsync<List<AppointmentDetails>>(HttpEndpoints.API_CONVENIENTCARE_APPOINTMENT_DETAILS, Token(token));
        }

        public async Task<bool> CancelConvenientCareAppointmentAsync(long appointmentId, string token = "")
        {
            return await PostAsync<bool>(HttpEndpoints.API_CONVENIENTCARE_APPOINTMENT_CANCEL, new { id = appointmentId }, Token(token));
        }

        #endregion

        #region Medical records

        public async Task<RenewMedication> GetRenewableMedicationsAsync(string token = "")
        {
            // Same path as RenewMedicationsAsync: GET lists the medications that can be renewed,
            // and POST sends the chosen ones and reads the updated list back.
            return await GetAsync<RenewMedication>(HttpEndpoints.API_RENEW_MEDICATION, Token(token));
        }

        public async Task<RenewMedication> RenewMedicationsAsync(RenewMedicationRequest medications, string token = "")
        {
            return await PostAsync<RenewMedication>(HttpEndpoints.API_RENEW_MEDICATION, medications, Token(token));
        }

        public async Task<IEnumerable<MedicationDetails>> GetActiveMedicationsAsync(string token = "")
        {
            return await GetAsync<List<MedicationDetails>>(HttpEndpoints.API_ACTIVE_MEDICATION, Token(token));
        }

        public async Task<IEnumerable<Allergen>> GetAllergensAsync(string token = "")
        {
            return await GetAsync<List<Allergen>>(HttpEndpoints.API_ALLERGEN, Token(token));
        }

        public async Task<IEnumerable<Problem>> GetProblemsAsync(string token = "")
        {
            return await GetAsync<List<Problem>>(HttpEndpoints.API_PROBLEM, Token(token));
        }

        public async Task<IEnumerable<Immunization>> GetImmunizationsAsync(string token = "")
        {
            return await GetAsync<List<Immunization>>(HttpEndpoints.API_IMMUNIZATION, Token(token));
        }

        public async Task<IEnumerable<Immunization>> GetVSImmunizationsAsync(string mrn, string encounterId, string token = "")
        {
            // The visit's immunizations; the token already names the patient whose mrn this is.
            return await GetAsync<List<Immunization>>(HttpEndpoints.API_VS_IMMUNIZATION + Id(encounterId), Token(token));
        }

        public async Task<IEnumerable<Result>> GetResultsAsync(string token = "")
        {
            return await GetAsync<List<Result>>(HttpEndpoints.API_RESULT, Token(token));
        }

        public async Task<IEnumerable<ResultDetails>> GetResultDetailsAsync(long activityId, string token = "")
        {
            // The long id is formatted into the path without escaping, which suits digits only:
            // 98765 becomes "98765".
            var uri = string.Format(HttpEndpoints.API_RESULT_DETAILS, activityId);
            return await GetAsync<List<ResultDetails>>(uri, Token(token));
        }

        public async Task<byte[]> GetResultImageAsync(string assessionNumber, string token = "")
        {
            var uri = string.Format(HttpEndpoints.API_RESULT_IMAGE, Id(assessionNumber));
            // The reply is returned as raw bytes and is not read as JSON, unlike the other calls.
            return await HttpService.GetBytes(uri, Token(token));
        }

        public async Task<IEnumerable<Order>> GetOrdersAsync(string token = "")
        {
            return await GetAsync<List<Order>>(HttpEndpoints.API_ORDER_PENDING, Token(token));
        }

        public async Task<IEnumerable<Vital>> GetVitalsAsync(string token = "")
        {
            return await GetAsync<List<Vital>>(HttpEndpoints.API_VITAL, Token(token));
        }

        public async Task<string> GetHealthSummaryAsync(string token = "")
        {
            // The summary comes as one JSON string of HTML.
            return await GetAsync<string>(HttpEndpoints.API_HEALTH_SUMMARY, Token(token));
        }

        #endregion

        #region Visit summary

        // An empty encounter id asks for the latest encounter.

        public async Task<VisitEncounterDetail> GetVisitEncounterAsync(string encounterId, string token = "")
        {
            // A null or empty id adds nothing after Id, so the request goes to the bare encounter
            // prefix.
            return await GetAsync<VisitEncounterDetail>(HttpEndpoints.API_VS_ENCOUNTER + Id(encounterId), Token(token));
        }

        public async Task<VisitVitalResult> GetVisitVitalsAsync(string encounterId, string token = "")
        {
            return await GetAsync<VisitVitalResult>(HttpEndpoints.API_VS_VITALS + Id(encounterId), Token(token));
        }

        public async Task<IEnumerable<VisitProblem>> GetVisitProblemsAsync(string encounterId, string token = "")
        {
            return await GetAsync<List<VisitProblem>>(HttpEndpoints.API_VS_PROBLEMS + Id(encounterId), Token(token));
        }

        public async Task<VisitMedicationlResult> GetVisitMedicationsAsync(string encounterId, string token = "")
        {
            // The reply is read as one result object rather than a list, as are the vitals and the
            // orders of a visit.
            return await GetAsync<VisitMedicationlResult>(HttpEndpoints.API_VS_MEDICATIONS + Id(encounterId), Token(token));
        }

        public async Task<IEnumerable<VisitImmunization>> GetVisitImmunizationsAsync(string encounterId, string token = "")
        {
            return await GetAsync<List<VisitImmunization>>(HttpEndpoints.API_VS_IMMUNIZATION + Id(encounterId), Token(token));
        }

        public async Task<VisitOrder> GetVisitOrdersAsync(string encounterId, string token = "")
        {
            return await GetAsync<VisitOrder>(HttpEndpoints.API_VS_ORDER + Id(encounterId), Token(token));
        }

        public async Task<IEnumerable<VisitResultDetail>> GetVisitResultsAsync(string encounterId, string token = "")
        {
            return await GetAsync<List<VisitResultDetail>>(HttpEndpoints.API_VS_RESULTS + Id(encounterId), Token(token));
        }

        public async Task<IEnumerable<VisitDocument>> GetVisitDocumentsAsync(string encounterId, string token = "")
        {
            return await GetAsync<List<VisitDocument>>(HttpEndpoints.API_VS_DOCUMENT + Id(encounterId), Token(token));
        }

        public async Task<IEnumerable<VisitEncounter>> GetVisitEncountersAsync(string token = "")
        {
            // This call takes no encounter id, unlike the others of this region, and returns the
            // list of encounters.
            return await GetAsync<List<VisitEncounter>>(HttpEndpoints.API_VS_ENCOUNTERS, Token(token));
        }

        #endregion
    }
}
