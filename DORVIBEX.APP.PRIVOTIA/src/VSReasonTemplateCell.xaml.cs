/*
 * Code-behind for a Xamarin.Forms list cell whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VSReasonTemplateCell : ViewCell
    {
        public VSReasonTemplateCell()
        {
            // Builds the cell's views from that XAML.
            InitializeComponent ();
        }
    }
}
