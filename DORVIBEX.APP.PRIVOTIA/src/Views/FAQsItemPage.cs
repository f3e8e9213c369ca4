/*
 * Shows one FAQ as a scrollable page with a large bold headline over medium body text. Both texts
 * and the page title are bound to a FAQsItemViewModel built from the item and this page. Appearing
 * and disappearing are logged to analytics under the page name.
 */
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    /// <summary>
    /// One FAQ: its question as the headline and its answer, like NewsItemPage for a news item.
    /// </summary>
    public class FAQsItemPage : ContentPage
    {
        /// <summary>
        /// This one value serves as the automation id and as the analytics key in OnAppearing and
        /// OnDisappearing.
        /// </summary>
        readonly string pageName = "FAQsItemPage";

        public FAQsItemPage(FAQ faqsItem)
        {
            AutomationId = pageName;
            // An empty back-button title makes a page pushed on top of this one show its back
            // button without text.
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new FAQsItemViewModel(faqsItem, this);
            this.SetBinding(TitleProperty, "Title");

            var headline = new Label { FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), TextColor = Color.FromHex("#333333"), FontAttributes = FontAttributes.Bold };
            headline.SetBinding(Label.TextProperty, "Headline");
            var content = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), TextColor = Color.FromHex("#333333") };
            content.SetBinding(Label.TextProperty, "Content");

            Content = new ScrollView
            {
                Content = new StackLayout { BackgroundColor = Color.White, Padding = 10, Spacing = 15, Children = { headline, content } }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(pageName);
        }
    }
}
