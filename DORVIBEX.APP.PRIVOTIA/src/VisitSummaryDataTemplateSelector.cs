/*
 * Chooses the cell template for each row of a visit summary list from the type of the row's view
 * model. The thirteen templates are built once in the constructor and reused for every row, so
 * Xamarin.Forms sees a stable set of templates. OnSelectTemplate compares the item's simple class
 * name against fixed strings. A row's layout therefore depends only on which view model class was
 * put in the list.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class VisitSummaryDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// There is one template per row kind. Each field is readonly and set only in the
        /// constructor, so every row of a kind gets the same DataTemplate instance.
        /// </summary>
        private readonly DataTemplate vsTemplate;
        private readonly DataTemplate vsVitalsTemplate;
        private readonly DataTemplate vsVitalsBPTemplate;
        private readonly DataTemplate vsVitalsBMITemplate;
        private readonly DataTemplate vsVitalsDetailTemplate;
        private readonly DataTemplate vsProblemsTemplate;
        private readonly DataTemplate vsMedicationsTemplate;
        private readonly DataTemplate vsImmunizationsTemplate;
        private readonly DataTemplate vsWhatNextTemplate;
        private readonly DataTemplate vsResultsTemplate;
        private readonly DataTemplate vsResultsDetailTemplate;
        private readonly DataTemplate vsEVisitLinkTemplate;
        private readonly DataTemplate vsErrorTemplate;

        public VisitSummaryDataTemplateSelector()
        {
            this.vsTemplate = new DataTemplate(typeof(VSTemplateCell));
            this.vsVitalsTemplate = new DataTemplate(typeof(VSVitalsTemplateCell));
            this.vsVitalsBPTemplate = new DataTemplate(typeof(VSVitalsBPTemplateCell));
            this.vsVitalsBMITemplate = new DataTemplate(typeof(VSVitalsBMITemplateCell));
            this.vsVitalsDetailTemplate = new DataTemplate(typeof(VSVitalsDetailTemplateCell));
            this.vsProblemsTemplate = new DataTemplate(typeof(VSProblemsTemplateCell));
            this.vsMedicationsTemplate = new DataTemplate(typeof(VSMedicationsTemplateCell));
            this.vsImmunizationsTemplate = new DataTemplate(typeof(VSImmunizationsTemplateCell));
            this.vsWhatNextTemplate = new DataTemplate(typeof(VSWhatNextTemplateCell));
            this.vsResultsTemplate = new DataTemplate(typeof(VSResultsTemplateCell));
            this.vsResultsDetailTemplate = new DataTemplate(typeof(VSResultsDetailTemplateCell));
            this.vsEVisitLinkTemplate = new DataTemplate(typeof(VSEvisitLinkTemplateCell));
            this.vsErrorTemplate = new DataTemplate(typeof(VSErrorTemplateCell));
        }

        /// <summary>
        /// Returns null both for a null item and for a type that matches no case.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            DataTemplate selectedTemplate = null;

            if (item == null)
            {
                return selectedTemplate;
            }

            // Type.Name carries no namespace, so matching ignores namespaces. A subclass has its
            // own name and falls through unless it gets its own case. Example: an item of type
            // VSVitalsBPViewModel yields the name VSVitalsBPViewModel, which selects
            // vsVitalsBPTemplate.
            var classname = item.GetType().Name;

            // Case labels must match class names exactly. Renaming a view model without updating
            // its label makes this method return null for that view model.
            switch (classname)
            {
                // The general info row uses the plain vsTemplate, not a template named after it.
                case "VSInfoViewModel":
                    selectedTemplate = this.vsTemplate;
                    break;
                case "VSVitalsViewModel":
                    selectedTemplate = this.vsVitalsTemplate;
                    break;
                case "VSVitalsBPViewModel":
                    selectedTemplate = this.vsVitalsBPTemplate;
                    break;
                case "VSVitalsBMIViewModel":
                    selectedTemplate = this.vsVitalsBMITemplate;
                    break;
                case "VSVitalsDetailViewModel":
                    selectedTemplate = this.vsVitalsDetailTemplate;
                    break;
                case "VSProblemsViewModel":
                    selectedTemplate = this.vsProblemsTemplate;
                    break;
                case "VSMedicationsViewModel":
                    selectedTemplate = this.vsMedicationsTemplate;
                    break;
                case "VSImmunizationsViewModel":
                    selectedTemplate = this.vsImmunizationsTemplate;
                    break;
                case "VSWhatNextViewModel":
                    selectedTemplate = this.vsWhatNextTemplate;
                    break;
                case "VSResultsViewModel":
                    selectedTemplate = this.vsResultsTemplate;
                    break;
                case "VSResultsDetailViewModel":
                    selectedTemplate = this.vsResultsDetailTemplate;
                    break;
                // The label spells Evisit with a lowercase v. This matches the cell type
                // VSEvisitLinkTemplateCell but not the field name.
                case "VSEvisitLinkViewModel":
                    selectedTemplate = this.vsEVisitLinkTemplate;
                    break;
                case "VSErrorViewModel":
                    selectedTemplate = this.vsErrorTemplate;
                    break;
            }


            return selectedTemplate;
        }
    }
}
