/*
 * A list cell whose layout comes from its compiled XAML, with taps given only the base ViewCell
 * handling.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleChoiceSingleAnswerWithFreeTextViewCell : ViewCell
	{
		public MultipleChoiceSingleAnswerWithFreeTextViewCell ()
		{
			// Builds the views declared in the XAML, so they exist only after this call.
			InitializeComponent ();
		}

        protected override void OnTapped()
        {
            base.OnTapped();
        }
          

    }
}
