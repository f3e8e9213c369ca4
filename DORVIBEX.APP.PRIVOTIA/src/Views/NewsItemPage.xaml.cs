/*
 * Shows one news item. The constructor sets a fixed page name, builds the XAML layout, reports the
 * item's title to Insights, and binds a view model built from the item and this page. The
 * lifecycle overrides call the base method first and then log appearing, disappearing and parent
 * changes under that same page name.
 */
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using DORVIBEX.APP.PRIVOTIA.Helpers;

using Xamarin;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsItemPage : ContentPage
    {
        readonly string pageName;
        private NewsItemViewModel viewModel;

        public NewsItemPage (News newsItem)
        {
			// The name is assigned before anything else so that the AutomationId and every
			// analytics call below share one identifier.
			pageName = "NewsItemPage";

            InitializeComponent();
			AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");

            Insights.Track("News Item", new Dictionary<string, string> {
                { "title", newsItem.Title },
            });

            // The view model receives the page itself as well as the item, and is also kept in a
            // field alongside being the binding context.
            BindingContext = viewModel = new NewsItemViewModel(newsItem, this);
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

        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(this.Parent, pageName);
        }
    }
}
