/*
 * Wraps one News item for a detail view; Headline, Posted and Content read live from NewsItem,
 * while Subtitle is copied from its title once.
 */
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class NewsItemViewModel : BaseViewModel
    {
        public News NewsItem { get; set; }

        public string Headline
        {
            get { return NewsItem.Title; }
        }
        public string Posted
        {
            get { return NewsItem.PostedLongDate; }
        }
        public string Content
        {
            get { return NewsItem.ContentStripped; }
        }

        /// <summary>
        /// A null newsItem throws here when its Title is read.
        /// </summary>
        public NewsItemViewModel(News newsItem, Page page) : base(page)
        {
            Title = "News";
            Subtitle = newsItem.Title;
            NewsItem = newsItem;
        }
    }
}
