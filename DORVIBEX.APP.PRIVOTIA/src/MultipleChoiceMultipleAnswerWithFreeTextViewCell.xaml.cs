/*
 * A Xamarin.Forms list cell whose layout comes from its XAML, loaded at construction; taps get
 * only the default cell handling.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
	public partial class MultipleChoiceMultipleAnswerWithFreeTextViewCell : ViewCell
    {
		public MultipleChoiceMultipleAnswerWithFreeTextViewCell()
        {
			// This must run before any code touches the child views that the XAML declares.
			InitializeComponent();
        }

        protected override void OnTapped()
        {
            base.OnTapped();
        }
    }
}
