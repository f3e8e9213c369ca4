/*
 * Wraps one FAQ for a detail view; Headline and Content read live from the wrapped item, while
 * Subtitle is copied from its title once.
 */
using DORVIBEX.APP.PRIVOTIA.Helpers;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class FAQsItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Replacing this changes what Headline and Content return but raises no change
        /// notification.
        /// </summary>
        public FAQ FAQsItem { get; set; }

        public string Headline
        {
            get { return FAQsItem.Title; }
        }
        public string Content
        {
            get { return FAQsItem.ContentStripped; }
        }

        public FAQsItemViewModel(FAQ faqsItem, Page page) : base(page)
        {
            Title = "Frequently Asked Questions";
            Subtitle = faqsItem.Title;
            FAQsItem = faqsItem;
        }
    }
}
