/*
 * Builds the page's XAML layout, hides the navigation back button and binds a view model that is
 * given this page.
 */
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaveUserCredentialsPage : ContentPage
    {
        public SaveUserCredentialsPage()
        {
            InitializeComponent();
            // The navigation bar then shows no arrow back to the previous page.
            NavigationPage.SetHasBackButton(this, false);
            BindingContext = new SaveUserCredentialsViewModel(this);
        }
    }
}
