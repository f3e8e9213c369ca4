/*
 * Forwards page-view events to Xamarin Insights under four event names, each with the view name
 * under the key "View". The setup action is kept from construction and runs only when Init is
 * called. Enabled starts false, so nothing is sent until a caller sets it.
 */
using System;
using System.Collections.Generic;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin;

namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    /// <summary>
    /// Page-view analytics through Xamarin Insights. Init runs the initialisation it was given;
    /// views are tracked only while Enabled.
    /// </summary>
    public class InsightsAnalytics : IAnalytics
    {
        readonly Action _initialize;

        public InsightsAnalytics(Action initialize)
        {
            _initialize = initialize;
        }

        public bool Enabled { get; set; }

        public void Init()
        {
            _initialize();
        }

        public void LogViewDisplayed(string viewName) => Track("View Displayed", viewName);

        public void LogViewHidden(string viewName) => Track("View Hidden", viewName);

        public void LogViewLoaded(string viewName) => Track("View Loaded", viewName);

        public void LogViewUnloaded(string viewName) => Track("View Unloaded", viewName);

        void Track(string identifier, string viewName)
        {
            // Init does not change Enabled; this flag alone decides whether a call reaches
            // Insights.
            if (Enabled)
                Insights.Track(identifier, new Dictionary<string, string> { ["View"] = viewName });
        }
    }
}
