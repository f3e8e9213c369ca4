/*
 * A Xamarin.Forms cell whose layout is built from its paired XAML markup.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
	public partial class IncomingViewCell : ViewCell
	{
		public IncomingViewCell ()
		{
			// Builds the XAML-defined children; without it the cell stays empty.
			InitializeComponent ();
		}
	}
}
