/*
 * A list cell that fills four labels with the values of named vitals from the bound detail view
 * model whenever the binding context changes.
 */
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;
using System.Linq;
namespace DORVIBEX.APP.PRIVOTIA
{
	public partial class VSVitalsDetailTemplateCell : ViewCell
	{
        public VSVitalsDetailTemplateCell()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The context is read from the cell's View, and any other type or null leaves the
            // labels as they were.
            var vm = this.View.BindingContext as VSVitalsDetailViewModel;
            if (vm != null)
            {
                var vitals = vm.Vitals.vitals.ToList();
                // The name match is exact and case-sensitive, and only the first match is used. A
                // vital with no match shows an empty label.
                var w = vitals.Find(e => e.name == "Weight");
                WeightLbl.Text = w != null ? w.value : "";

                var hr = vitals.Find(e => e.name == "Heart Rate");
                HeartRateLbl.Text = hr != null ? hr.value : "";

                var h = vitals.Find(e => e.name == "Height");
                HeightLbl.Text = h != null ? h.value : "";

                var temp = vitals.Find(e => e.name == "Temperature");
                TempLbl.Text = temp != null ? temp.value : "";
            }
        }
    }
}
