/*
 * Fills a list cell's two labels from a visit result when its binding context changes, showing the
 * result detail's name and status, or else the document's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;


namespace DORVIBEX.APP.PRIVOTIA
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class VSResultsDetailTemplateCell : ViewCell
    {
        public VSResultsDetailTemplateCell ()
        {
            InitializeComponent ();

        }

        protected override void OnBindingContextChanged()
        {
            // The base call must run first so the cell's binding context has been passed down to
            // its View before that View's context is read.
            base.OnBindingContextChanged();

            // If the context is missing or of another type, the cast gives null and the labels
            // keep whatever text they had.
            var viewModel = View.BindingContext as VSResultsDetailViewModel;
            if (viewModel != null)
            {

                if (viewModel.VisitResult != null)
                {
                    // ResultDetail takes precedence over Document. If both are null, nothing is
                    // assigned and the earlier text stays.
                    if (viewModel.VisitResult.ResultDetail != null)
                    {
                        TextLbl.Text = viewModel.VisitResult.ResultDetail.name;
                        DetailLbl.Text = viewModel.VisitResult.ResultDetail.status;
                    }
                    else if (viewModel.VisitResult.Document != null)
                    {
                        TextLbl.Text = viewModel.VisitResult.Document.name;
                        DetailLbl.Text = viewModel.VisitResult.Document.status;
                    }
                }
            }
        }

    }
}
