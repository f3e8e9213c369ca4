/*
 * Xamarin.Forms list cell whose view is built from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA
{
	public partial class VSAssessmentTemplateCell : ViewCell
    {
		public VSAssessmentTemplateCell()
        {
			InitializeComponent();
		}
	}
}
