/*
 * Fills a medications list cell from its view model whenever the binding context changes. It reads
 * the hosted view's context as a VSMedicationsViewModel and proceeds only when that model, its
 * Medications object and the medication list all exist. It then shows the directions and
 * disclaimer text, groups medication names into Start, Stop and Continue sections by status text,
 * and lists the distinct pharmacy names. A section becomes visible only when it has content. The
 * method never sets IsVisible back to false, so a section shown for one context stays shown for a
 * later context.
 */
using System;
using System.Linq;
using DORVIBEX.APP.PRIVOTIA.Controls;

using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    public partial class VSMedicationsTemplateCell : ViewCell
    {
        public VSMedicationsTemplateCell()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The context is read from the inner View rather than the cell. The as-cast gives null
            // for any other type, which skips all updates.
            var bindingContext = View.BindingContext as DORVIBEX.APP.PRIVOTIA.ViewModels.Private.VSMedicationsViewModel;
            if (bindingContext != null && bindingContext.Medications != null && bindingContext.Medications.medications != null)
            {
                if (!string.IsNullOrEmpty(bindingContext.Medications.medicationDirections))
                {
                    MedicationDirectionsTxt.IsVisible = true;
                    MedicationDirectionsTxt.Text = bindingContext.Medications.medicationDirections;
                }

                if (!string.IsNullOrEmpty(bindingContext.Medications.medicationDisclaimer))
                {
                    MedicationDisclaimerTxt.IsVisible = true;
                    MedicationDisclaimerTxt.Text = bindingContext.Medications.medicationDisclaimer;
                }

                // Each group runs in its own try. An exception, such as a null prescriptionsStatus
                // in one item, leaves only that section unfilled while the others still populate.
                try
                {
                    // Contains is a case-sensitive substring match, so a status of "Start today"
                    // counts. A status holding several keywords puts that medication in more than
                    // one section.
                    var startMed = bindingContext.Medications.medications
                        .Where(x => x.prescriptionsStatus.Contains("Start"))
                        .Select(i => i.medName).ToArray();

                    if (startMed != null
                        && startMed.Count() > 0)
                    {
                        StartMedLbl.IsVisible = StartMedContent.IsVisible = true;
                        // Names go one per line with a trailing newline, so ["A","B"] becomes
                        // "A\nB\n".
                        StartMedLbl.Text = string.Join("\n", startMed) + "\n";
                    }
                }
                catch (Exception e)
                { }

                try
                {
                    var stopMeds = bindingContext.Medications.medications
                        .Where(x => x.prescriptionsStatus.Contains("Stop"))
                        .Select(i => i.medName).ToArray();

                    if (stopMeds != null
                        && stopMeds.Count() > 0)
                    {
                        StopMedLbl.IsVisible = StopMedContent.IsVisible = true;
                        StopMedLbl.Text = string.Join("\n", stopMeds) + "\n";
                    }
                }
                catch (Exception e)
                { }

                try
                {
                    var continueMeds = bindingContext.Medications.medications
                        .Where(x => x.prescriptionsStatus.Contains("Continue"))
                        .Select(i => i.medName).ToArray();

                    if (continueMeds != null
                        && continueMeds.Count() > 0)
                    {
                        ContinueMedLbl.IsVisible = ContinueMedContent.IsVisible = true;
                        ContinueMedLbl.Text = string.Join("\n", continueMeds) + "\n";
                    }
                }
                catch (Exception e)
                { }


                try
                {
                    // Distinct runs before the null filter, so ["X", null, "X"] yields ["X"].
                    var refillsSent = bindingContext.Medications.medications
                        .Select(x => x.pharmacyName)
                        .Distinct()
                        .Where(x => x != null).ToArray();

                    if (refillsSent != null
                        && refillsSent.Count() > 0)
                    {
                        RefillsSentoTxtContent.IsVisible = RefillsSentoLbl.IsVisible = true;
                        RefillsSentoLbl.Text = string.Join("\n", refillsSent) + "\n";
                    }                        
                }
                catch (Exception e)
                { }
            }
        }
    }
}
