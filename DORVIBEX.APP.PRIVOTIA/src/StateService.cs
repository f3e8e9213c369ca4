/*
 * Keeps app-wide session state in memory: the device gauge flag, a pending portal-user request,
 * the validation result, terms-and-conditions data and the home dashboard tiles.
 * SetHomeDashboardItems is the one place where a server dashboard response is turned into tiles
 * and terms text. Getters return whatever the setters last stored, and nothing here is persisted.
 */
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;

using System;
using System.Collections.Generic;

using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class StateService : IStateService
    {
		RENMENOResult ValidationRequired;

		bool TermsAndConditionsRequired;

		string TermsAndConditions = "";

		List<DashboardItem> _homeDashboardItems;
			
		CreatePortalUserRequest _newPortalUser;

		bool _hideGauges;

        public StateService ()
        {
            // The list exists from construction, so GetHomeDashboardItems returns an empty list
            // before any dashboard response arrives.
            this._homeDashboardItems = new List<DashboardItem>();

			// HideGauges for Android when the major version number is less than 6 
			_hideGauges = (CrossDeviceInfo.Current.Platform == Platform.Android) && CrossDeviceInfo.Current.VersionNumber.Major < 6;
        }

		public bool HideGauges () {
			return _hideGauges;
		}
     
        public void SetCreatePortalUserRequest(CreatePortalUserRequest user) 
        {
            _newPortalUser = user;
        }

        /// <summary>
        /// A null request is replaced with a new empty one and kept. Repeated calls return that
        /// same instance until SetCreatePortalUserRequest replaces it.
        /// </summary>
        public CreatePortalUserRequest GetCreatePortalUserRequest()
        {
            if (_newPortalUser == null)
            {
                _newPortalUser = new CreatePortalUserRequest();
            }

            return _newPortalUser;
        }
            
		public void SetHomeDashboardItems (DashboardResult drItems)
        {         
            // A null or empty value becomes "". Otherwise the text is stored with its HTML
            // stripped.
            this.TermsAndConditions = (String.IsNullOrEmpty(drItems.TermsAndConditions))
                    ? "" : drItems.TermsAndConditions.StripHtml();

            this.TermsAndConditionsRequired = drItems.TermsAndConditionsRequired;
                  
            // The list is cleared first, so each response replaces the tiles rather than adding to
            // them.
            _homeDashboardItems.Clear();

            List<DashboardItem> allItems = DORVIBEX.APP.PRIVOTIA.Models.DashboardItems.GetHomeDashboardItems();

            foreach (DashboardItemResult dr in drItems.DashboardList)
            {
                // A server entry keeps the first catalog tile with the same SId, and only if the
                // entry is enabled. For example, entries a(enabled) and b(disabled) against
                // catalog tiles a and c yield only a, titled with the server's text. Tiles follow
                // the server list's order.
                DashboardItem i = allItems.Find(x => x.SId.Equals(dr.SId) && dr.Enabled == true);
                if (i != null) {
                    i.Text = dr.Title;
                    _homeDashboardItems.Add(i);
                }
            }
        }

		public IEnumerable<DashboardItem> GetHomeDashboardItems ()
        {
            // The live field is returned, so later calls to SetHomeDashboardItems change what
            // callers already hold.
            return this._homeDashboardItems; 
            }
            
        public bool IsJSONDebugMode () {
            return false;
        }

        public bool IsTermsAndConditionsRequired() {
            return this.TermsAndConditionsRequired;        
        }
        
        public void SetTermsAndConditionsRequired(bool tcr) 
        {
            this.TermsAndConditionsRequired = tcr;        
        }
        
        public string GetTermsAndConditions() 
        {
            return this.TermsAndConditions;        
        }

        public void SetValidationRequired(RENMENOResult result) {
            this.ValidationRequired = result;
        }

        public RENMENOResult GetValidationRequired() {
            return this.ValidationRequired;
        }
    }
}
