using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    /// <summary>
    /// A box with rounded corners (BoxView's CornerRadius), behind a message bubble.
    /// </summary>
    public class RoundedBox : BoxView
    {
    }
}
