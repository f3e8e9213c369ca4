/*
 * ViewCell whose constructor sets no View, so it shows no content of its own.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class MessageViewCell : ViewCell
    {
        public MessageViewCell()
        {
        }
    }
}
