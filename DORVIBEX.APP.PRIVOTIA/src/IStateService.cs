/*
 * Contract for shared app state. Paired setters and getters hold the dashboard, a portal-user
 * creation request, a validation result and the terms flag, while the remaining members only read
 * flags or text.
 */
using System.Collections.Generic;
using DORVIBEX.APP.PRIVOTIA;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA
{
    public interface IStateService
    {
        /// <summary>
        /// The setter takes a whole DashboardResult, but the getter hands back only a sequence of
        /// DashboardItem.
        /// </summary>
        void SetHomeDashboardItems(DashboardResult items);
        IEnumerable<DashboardItem> GetHomeDashboardItems();

        void SetCreatePortalUserRequest(CreatePortalUserRequest user);
        CreatePortalUserRequest GetCreatePortalUserRequest();

        void SetValidationRequired(RENMENOResult result);
        RENMENOResult GetValidationRequired();

        bool IsJSONDebugMode();

        bool IsTermsAndConditionsRequired();
        void SetTermsAndConditionsRequired(bool tcr);

        string GetTermsAndConditions();

        bool HideGauges();
    }
}
