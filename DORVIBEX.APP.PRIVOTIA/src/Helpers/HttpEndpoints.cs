/*
 * Holds relative request paths for the backend API as string constants, next to an enum naming two
 * authorization schemes. The {0} and {1} markers follow .NET composite-format placeholder style. A
 * v{0} segment takes an API version number, and other placeholders take identifiers or query
 * values. Paths ending in a slash leave room for a further segment after formatting.
 */
namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    /// <summary>
    /// Names the two standard HTTP Authorization schemes: Basic for encoded credentials and Bearer
    /// for a token.
    /// </summary>
    public enum AuthTypeEnum
    {
        Basic,
        Bearer
    }

    public static class HttpEndpoints
    {
        public const string API_AUTHENTICATE                    = "api/portal/signin";
        /// <summary>
        /// {0} is the version segment, so version 1 gives api/v1/renmeno/account.
        /// </summary>
        public const string API_VALIDATE_TOKEN                  = "api/v{0}/renmeno/account";
        /// <summary>
        /// Information paths sit under the public/ prefix rather than portal/. With version 2 this
        /// gives api/public/v2/information/clinics.
        /// </summary>
        public const string API_CLINICS                         = "api/public/v{0}/information/clinics";
        public const string API_NEWS                            = "api/public/v{0}/information/news";
        public const string API_FAQ                             = "api/public/v{0}/information/faqs";
        public const string API_URGENTCARES                     = "api/public/v{0}/information/urgentcares";
        public const string API_CONVENIENTCARES                 = "api/public/v{0}/information/convenientcares";
        public const string API_PROVIDER_SEARCH                 = "api/portal/searchprov";
        public const string API_FINDID                          = "api/portal/findid";
        public const string API_VALIDATE_PATIENT                = "api/portal/validatepatient";
        public const string API_SECURITY_QUESTIONS              = "api/portal/securityquestions";
        public const string API_CREATE_PORTAL_USER              = "api/portal/createportaluser";
        public const string API_SECURITY_QUESTION_FOR_USER      = "api/portal/security-question-for-user";
        public const string API_RESET_PASSWORD                  = "api/portal/reset-password";
        public const string API_REGISTER                        = "api/portal/register";
        public const string API_EULA                            = "api/portal/eula";
        public const string API_PRIVACY                         = "api/portal/privacy";
        public const string API_PROFILE                         = "api/portal/profile";
        public const string API_APPOINTMENT_SEARCH              = "api/portal/searchappt";
        public const string API_APPOINTMENT_SCHEDULE            = "api/portal/scheduleappt";
        public const string API_APPOINTMENT_CANCEL              = "api/portal/cancelappt";
        /// <summary>
        /// Ends in a slash, so with version 1 and a further segment 42 the path reads
        /// api/v1/appointments/42.
        /// </summary>
        public const string API_APPOINTMENT_DETAILS             = "api/v{0}/appointments/";
        public const string API_DELETE_PORTAL_USER              = "api/portal/deleteportaluser";
        public const string API_URGENTCARE_WAITING_ROOMS        = "api/portal/urgentcares";              
        /// <summary>
        /// Shares its path with API_URGENTCARE_SEARCH_SLOTS but adds a providerId query. For
        /// example, 7 gives api/portal/searchucappt?providerId=7.
        /// </summary>
        public const string API_URGENTCARE_SEARCH               = "api/portal/searchucappt?providerId={0}";
        public const string API_URGENTCARE_SEARCH_SLOTS         = "api/portal/searchucappt";
        public const string API_URGENTCARE_SCHEDULE             = "api/portal/scheduleucappt";
        public const string API_URGENTCARE_APPOINTMENT_DETAILS  = "api/v{0}/ucappointments";
        public const string API_URGENTCARE_APPOINTMENT_CANCEL   = "api/portal/cancelucappt";
        public const string API_CONVENIENTCARE_WAITING_ROOMS    = "api/portal/convenientcares";
        /// <summary>
        /// Same pattern as the urgent care search: the path of API_CONVENIENTCARE_SEARCH_SLOTS plus
        /// a providerId query filled from {0}.
        /// </summary>
        public const string API_CONVENIENTCARE_SEARCH           = "api/portal/searchccappt?providerId={0}";
        public const string API_CONVENIENTCARE_SEARCH_SLOTS     = "api/portal/searchccappt";
        public const string API_CONVENIENTCARE_SCHEDULE         = "api/portal/scheduleccappt";
        public const string API_CONVENIENTCARE_APPOINTMENT_DETAILS = "api/v{0}/ccappointments";
        /// <summary>
        /// Holds the same path as API_APPOINTMENT_CANCEL. Urgent care cancellation has its own
        /// path, cancelucappt.
        /// </summary>
        public const string API_CONVENIENTCARE_APPOINTMENT_CANCEL = "api/portal/cancelappt";
        public const string API_RENEW_MEDICATION                = "api/portal/renewmeds";
        public const string API_ACTIVE_MEDICATION               = "api/v{0}/emr/medications/active";
        public const string API_ALLERGEN                        = "api/v{0}/emr/allergens";
        public const string API_PROBLEM                         = "api/v{0}/emr/problems";
        public const string API_IMMUNIZATION                    = "api/v{0}/emr/immunizations/adult";
        public const string API_RESULT                          = "api/portal/results";
        /// <summary>
        /// Here {0} is a result identifier, not a version. For example, 15 gives
        /// api/portal/resultdetails/15. API_RESULT_IMAGE follows the same form.
        /// </summary>
        public const string API_RESULT_DETAILS                  = "api/portal/resultdetails/{0}";
        public const string API_RESULT_IMAGE                    = "api/portal/resultimage/{0}";
        public const string API_ORDER_PENDING                   = "api/v{0}/emr/orders/pending";
        public const string API_VITAL                           = "api/v{0}/emr/vitals";
        public const string API_HEALTH_SUMMARY                  = "api/portal/phs";
        public const string API_DASHBOARD                       = "api/portal/dashboard";
        public const string API_POST_DASHBOARD                  = "api/portal/dashboardv2";
        public const string API_EVISITS                         = "api/portal/evisits";
        public const string API_NEWEVISIT                       = "api/portal/newevisit";
        /// <summary>
        /// Shares its path with API_NEWEVISIT and takes two arguments: {0} fills catquestionid and
        /// {1} fills providerid. For example, 3 and 8 give
        /// api/portal/newevisit?catquestionid=3&amp;providerid=8.
        /// </summary>
        public const string API_POST_NEWEVISIT                  = "api/portal/newevisit?catquestionid={0}&providerid={1}";
        public const string API_POST_EVISIT_UPDATE              = "api/portal/updateevisitstatus"; 
        public const string API_SUBMITEVISIT                    = "api/portal/submitevisit";
        public const string API_ACTIVATE_ACCOUNT                = "api/portal/activate-account";
        public const string API_GENERATE_VALIDATION_CODE        = "api/portal/generate-validation-code";
        public const string API_ACCEPT_TERMS_AND_CONDITIONS     = "api/portal/accept-terms-and-conditions";
        public const string API_GET_LOCATION_PROVIDERS          = "api/portal/locationproviders/{0}";
        public const string API_INVOICES                        = "/api/v{0}/payments";
        /// <summary>
        /// The API_VS_ paths through API_VS_DOCUMENT all end in details/, so each takes a further
        /// segment after the version is filled in.
        /// </summary>
        public const string API_VS_ENCOUNTER                    = "api/v{0}/visit/encounters/details/";
        public const string API_VS_VITALS                       = "api/v{0}/visit/vitals/details/";
        public const string API_VS_PROBLEMS                     = "api/v{0}/visit/problems/details/";
        public const string API_VS_IMMUNIZATION                 = "api/v{0}/visit/immunizations/details/";
        public const string API_VS_MEDICATIONS                  = "api/v{0}/visit/medications/details/";
        public const string API_VS_ORDER                        = "api/v{0}/visit/orders/details/";
        public const string API_VS_RESULTS                      = "api/v{0}/visit/results/details/";
        public const string API_VS_DOCUMENT                     = "api/v{0}/visit/documents/details/";
        /// <summary>
        /// Unlike the details/ paths above, this one lives under emr and has no trailing slash.
        /// </summary>
        public const string API_VS_ENCOUNTERS                   = "api/v{0}/emr/encounters";
        /// <summary>
        /// Uses the same public information prefix as API_CLINICS and the other information paths.
        /// </summary>
        public const string API_VS_CONTACTINFO                  = "api/public/v{0}/information/contactinfo";
    }
}
