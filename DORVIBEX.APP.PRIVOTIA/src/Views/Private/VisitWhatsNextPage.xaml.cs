/*
 * Builds a page whose view model is created with the page itself, serves as its binding context,
 * and supplies the page title.
 */
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class VisitWhatsNextPage : ContentPage
	{
        VisitWhatsNextViewModel viewModel;

        public VisitWhatsNextPage()
		{
			InitializeComponent ();
            BindingContext = viewModel = new VisitWhatsNextViewModel(this);
            // Copied once here, so it needs the view model assigned on the previous line.
            this.Title = viewModel.Title;
        }
	}
}
