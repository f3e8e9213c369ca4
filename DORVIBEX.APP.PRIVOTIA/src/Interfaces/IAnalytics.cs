namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    /// <summary>
    /// Page-view analytics; nothing is logged while Enabled is false.
    /// </summary>
    public interface IAnalytics
    {
        bool Enabled { get; set; }
        void Init();
        void LogViewDisplayed(string viewName);
        void LogViewHidden(string viewName);
        void LogViewLoaded(string viewName);
        void LogViewUnloaded(string viewName);
    }
}
