/*
 * A XAML-defined ViewCell whose event handler runs the command on the view model bound to its
 * view.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA
{	
	public partial class VSEvisitLinkTemplateCell : ViewCell
	{	
	    private EVisitsViewModel viewModel;

        public VSEvisitLinkTemplateCell()
		{
			InitializeComponent ();
		}

        protected async void OnNewEvisit(object sender, EventArgs e)
        {
            base.OnBindingContextChanged();
            // The as cast yields null when the binding context is another type or unset, and a
            // null command is also skipped, so the handler then does nothing.
            var item = View.BindingContext as VSEvisitLinkViewModel;
            if (item != null && item.GetEVisitCommand != null)
            {
                item.GetEVisitCommand.Execute(null);
            }
        }
	}
}
