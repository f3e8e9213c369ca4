/*
 * A list view cell whose content is defined by its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA
{
    public partial class VSTemplateCell : ViewCell
    {
		public VSTemplateCell ()
        {
			// Builds the cell's views from that markup when the cell is constructed.
			InitializeComponent ();
		}
    }
}
