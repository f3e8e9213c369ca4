/*
 * Keeps a disclosure text for a vitals list cell, read from its view model when the binding
 * changes, and shows it in an alert when tapped, with a built-in message used when no text was
 * found.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Controls;
namespace DORVIBEX.APP.PRIVOTIA
{
    public partial class VSVitalsTemplateCell : ViewCell
    {
        string VitalsDisclosure { get; set; }

        public VSVitalsTemplateCell()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The context is read from the cell's View, not the cell itself; any other type leaves
            // the earlier text in place.
            VSVitalsViewModel viewModel = this.View.BindingContext as VSVitalsViewModel;
            if (viewModel != null)
            {
                try
                {
                    // Any exception here is ignored, keeping the previous value.
                    VitalsDisclosure = viewModel.Vitals.vitalExclaimer;
                }
                catch (Exception) { }
            }
        }

        protected async void OnVitalsDisclosureTapped(object sender, EventArgs e)
        {
            // The fallback is stored, so later taps reuse it.
            if (string.IsNullOrEmpty(VitalsDisclosure))
            {
                VitalsDisclosure = "Your most recent vital readings are listed below. You can see how many of your readings compare to standard normal ranges by showing each vital history. Of course, what's 'normal' varies for every individual. Please consult your doctor to best determine what is truly normal for you."; 
            }
            await Application.Current.MainPage.DisplayAlert("", VitalsDisclosure, "OK");
        }
    }
}
