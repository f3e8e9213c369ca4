namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    /// <summary>
    /// The installed app's version, as the platform reports it.
    /// </summary>
    public interface IAppService
    {
        string GetBuildVersion();
        string GetBuildNumber();
    }
}
