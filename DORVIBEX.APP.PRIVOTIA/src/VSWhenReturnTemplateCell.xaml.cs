/*
 * Xamarin.Forms list cell whose layout is declared in its paired XAML.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    public partial class VSWhenReturnTemplateCell : ViewCell
    {
        public VSWhenReturnTemplateCell()
        {
            // Loads the XAML layout; named child views are null until this runs.
            InitializeComponent();
        }
    }
}
