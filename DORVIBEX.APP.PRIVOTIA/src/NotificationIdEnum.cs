namespace DORVIBEX.APP.PRIVOTIA
{
    /// <summary>
    /// Fixed ids of the local notifications, so a scheduled one can be cancelled by the same id.
    /// </summary>
    public enum NotificationIdEnum
    {
        SessionExpiration = 1
    }
}
