namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    /// <summary>
    /// Marks the view model of the terms-of-use dialog.
    /// </summary>
    public interface ITermsAndConditions
    {
    }
}
