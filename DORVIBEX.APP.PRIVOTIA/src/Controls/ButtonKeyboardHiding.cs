/*
 * Declares a Button subtype that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class ButtonKeyboardHiding : Button
    {
        /// <summary>
        /// // ref: https://bugzilla.xamarin.com/show_bug.cgi?id=36831
        /// </summary>
        public ButtonKeyboardHiding()
        {

        }
    }
}
