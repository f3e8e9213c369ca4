/*
 * Picks the cell template for each question row from the question view model's Type string. Six
 * known type strings map to six view-cell templates, and any other value, including null, falls
 * back to the informational cell. All templates are built once in the constructor and handed out
 * again on every selection, so rows of the same type share one template instance. Items that are
 * not NewEVisitQuestionsViewModel get no template.
 */
using System;

using Xamarin.Forms;

using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class NewEVisitDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate informationOnlyTemplate;
        private readonly DataTemplate fillInTemplate;
        private readonly DataTemplate multipleChoiceSingleAnswerTemplate;
        private readonly DataTemplate multipleChoiceMultipleAnswerTemplate;
        private readonly DataTemplate multipleChoiceSingleAnswerWithFreeTextTemplate;
        private readonly DataTemplate multipleChoiceMultipleAnswerWithFreeTextTemplate;

        /// <summary>
        /// Each DataTemplate wraps a cell type, and the list builds new cells from it as rows are
        /// realized.
        /// </summary>
        public NewEVisitDataTemplateSelector()
        {
            // Retain instances!
            this.informationOnlyTemplate = new DataTemplate(typeof(InformationalViewCell));
            this.fillInTemplate = new DataTemplate(typeof(FillInViewCell));
            this.multipleChoiceSingleAnswerTemplate = new DataTemplate(typeof(MultipleChoiceSingleAnswerViewCell));
            this.multipleChoiceMultipleAnswerTemplate = new DataTemplate(typeof(MultipleChoiceMultipleAnswerViewCell));
            this.multipleChoiceSingleAnswerWithFreeTextTemplate = new DataTemplate(typeof(MultipleChoiceSingleAnswerWithFreeTextViewCell));
            this.multipleChoiceMultipleAnswerWithFreeTextTemplate = new DataTemplate(typeof(MultipleChoiceMultipleAnswerWithFreeTextViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The "as" cast turns an item of any other type into null instead of throwing.
            var vm = item as NewEVisitQuestionsViewModel;

            if (vm == null)
                return null;

            DataTemplate result = default(DataTemplate);

            // Matching is exact and case-sensitive, so "fillin" or "FillIn " reaches the default
            // branch. A null Type matches no case and also goes to default.
            switch (vm.Type)
            {
                case "InformationOnly":
                    result = this.informationOnlyTemplate;
                    break;

                case "FillIn":
                    result = this.fillInTemplate;
                    break;

                case "MultipleChoiceSingleAnswer":
                    result = this.multipleChoiceSingleAnswerTemplate;
                    break;

                case "MultipleChoiceSingleAnswerWithFreeText":
                    result = this.multipleChoiceSingleAnswerWithFreeTextTemplate;
                    break;

                case "MultipleChoiceMultipleAnswer":
                    result = this.multipleChoiceMultipleAnswerTemplate;
                    break;

                case "MultipleChoiceMultipleAnswerWithFreeText":
                    result = this.multipleChoiceMultipleAnswerWithFreeTextTemplate;
                    break;

                // Unknown types render as plain information rather than leaving the row without a
                // template.
                default:
                    result = this.informationOnlyTemplate;
                    break;
            }
            return result;
        }
    }
}
