/*
 * Defines a list cell whose layout comes from its paired XAML, loaded at construction.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    public partial class VSInstructionsTemplateCell : ViewCell
    {
        public VSInstructionsTemplateCell()
        {
            // Builds the XAML-declared view tree; named elements stay null before this call.
            InitializeComponent();
        }

        protected async void OnSubmit(object sender, System.EventArgs e)
        {
        }
    }
}
