namespace DORVIBEX.APP.PRIVOTIA.Views
{
    /// <summary>
    /// Sender type of the "SelectedItemId" message of the select-item list.
    /// </summary>
    public interface ISelectItemPage
    {
    }
}
