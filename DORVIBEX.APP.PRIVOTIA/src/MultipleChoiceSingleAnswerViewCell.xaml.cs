/*
 * List cell built from its XAML layout; its option-selection handler opens a new FAQsPage on the
 * navigation stack of the cell's view.
 */
using System;

using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Views;

namespace DORVIBEX.APP.PRIVOTIA
{
	public partial class MultipleChoiceSingleAnswerViewCell : ViewCell
	{
        public MultipleChoiceSingleAnswerViewCell()
        {
            InitializeComponent();
        }

        protected async void OnSelectOptions(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before the page appears.
            View.Navigation.PushAsync(new FAQsPage());
            return;
        }

        protected override void OnTapped()
        {
            base.OnTapped();
        }
    }
}
