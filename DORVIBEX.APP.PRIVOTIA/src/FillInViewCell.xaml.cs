/*
 * A Xamarin.Forms list cell whose content is built from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FillInViewCell : ViewCell
	{
		public FillInViewCell()
		{
			InitializeComponent();
		}
	}
}
