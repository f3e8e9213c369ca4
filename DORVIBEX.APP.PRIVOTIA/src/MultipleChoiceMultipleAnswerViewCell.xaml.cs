/*
 * A Xamarin.Forms list cell with a compiled-XAML layout; taps go straight to the base ViewCell
 * handling.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleChoiceMultipleAnswerViewCell : ViewCell
    {
        public MultipleChoiceMultipleAnswerViewCell()
        {
            // Builds the XAML-declared child views; named elements exist only after this call.
            InitializeComponent();
        }

        protected override void OnTapped() {
            base.OnTapped();
        }
    }
}
