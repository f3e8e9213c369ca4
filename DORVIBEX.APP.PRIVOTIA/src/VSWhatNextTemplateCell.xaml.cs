/*
 * Fills a list cell from a VSWhatNextViewModel order, showing lab names, radiology names and the
 * radiology phone number, each with its label, only when that data is present.
 */
using System.Linq;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VSWhatNextTemplateCell : ViewCell
	{
		public VSWhatNextTemplateCell()
		{
			InitializeComponent();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other binding context, or none, makes the cast give null, so nothing is changed.
            var content = this.View.BindingContext as VSWhatNextViewModel;
            if (content != null)
            {
                if (content.Order.labs != null && content.Order.labs.Count > 0)
                {
                    LabsLbl.IsVisible = LabsTxt.IsVisible = true;
                    // Names go one per line: labs named A and B give "A\nB".
                    LabsTxt.Text = string.Join("\n", content.Order.labs.Select(x => x.name).ToArray());
                }

                if (content.Order.radiology != null && content.Order.radiology.Count > 0)
                {
                    RadiologyLbl.IsVisible = RadiologyTxt.IsVisible = true;
                    RadiologyTxt.Text = string.Join("\n", content.Order.radiology.Select(x => x.name).ToArray());
                }

                // The radiology phone number is shown in the additional-notes label and text.
                if (!string.IsNullOrEmpty(content.Order.radiologyPhoneNumber))
                {
                    AdditionalNotesLbl.IsVisible = AdditionalNotesTxt.IsVisible = true;
                    AdditionalNotesTxt.Text = content.Order.radiologyPhoneNumber;
                }
            }
        }
	}
}
