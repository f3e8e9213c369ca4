/*
 * Whenever the binding context changes, puts each problem name from the bound view model into the
 * label, separated by blank lines.
 */
using System;
using System.Linq;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    public partial class VSProblemsTemplateCell : ViewCell
	{
		public VSProblemsTemplateCell()
		{
			InitializeComponent();
		}


		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// A view model of any other type, or none, leaves the label text unchanged.
			var vm = this.View.BindingContext as VSProblemsViewModel;

			if (vm != null)
			{
				this.ProblemsLbl.Text = String.Join("\n\n",vm.Problems.Select(x => x.name).ToArray());
			}
		}
	}
}
