/*
 * Fills an immunization cell when its binding context changes: names go into one label, and a
 * second label appears once the count reaches a configured maximum.
 */
using System;
using System.Linq;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
	public partial class VSImmunizationsTemplateCell : ViewCell
	{
		public VSImmunizationsTemplateCell ()
		{
			InitializeComponent ();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// Reads the inner View's context; any other type leaves both labels unchanged.
			var Immunizations = this.View.BindingContext as VSImmunizationsViewModel;
			if (Immunizations != null)
			{
				ImmunizationLbl.Text = string.Join("\n\n", Immunizations.Immunizations.Select(x => x.name).ToArray());
				// Visible at the limit itself, e.g. 3 items with a maximum of 3.
				MoreDetailsLbl.IsVisible = Immunizations.Immunizations.Count() >= AppConstants.VisitSummaryImmunizationMax ? true : false;
			}
		}
	}
}
