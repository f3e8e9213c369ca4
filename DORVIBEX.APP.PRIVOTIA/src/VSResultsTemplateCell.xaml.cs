/*
 * A list cell whose layout is defined in its paired XAML.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    public partial class VSResultsTemplateCell : ViewCell
    {
        public VSResultsTemplateCell()
        {
            // Loads that XAML layout; without this call the cell shows nothing.
            InitializeComponent();
        }
    }
}
