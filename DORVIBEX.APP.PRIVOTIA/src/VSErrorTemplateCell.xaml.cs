/*
 * Copies an error view model's section icon and title into a list cell's labels each time its
 * binding context changes.
 */
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{

	public partial class VSErrorTemplateCell : ViewCell
	{
		public VSErrorTemplateCell()
		{
			InitializeComponent();
		}

		#region BindingContext
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			VSErrorViewModel viewModel =
				this.View.BindingContext as VSErrorViewModel;

			// Any other context type skips the update, so labels keep their earlier text.
			if (viewModel != null)
			{
				SectionIconLbl.Text = viewModel.SectionIcon;
				SectionTitleLbl.Text = viewModel.SectionTitle;
			}
		}
		#endregion
	}
}
