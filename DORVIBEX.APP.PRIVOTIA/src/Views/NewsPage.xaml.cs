/*
 * Shows news from a NewsViewModel, opens a NewsItemPage for a tapped item, and loads news the
 * first time the page appears. Appearing, disappearing and parent changes are logged through
 * AnalyticsHelper under one fixed page name.
 */
using Xamarin.Forms;

using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Resources;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
	public partial class NewsPage : ContentPage
	{
		readonly string pageName;
		NewsViewModel viewModel;

		public NewsPage()
		{
			pageName = "NewsPage";
			InitializeComponent();

            AutomationId = pageName;

            // set the back text to blank for child pages
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new NewsViewModel(this);

			NewsList.ItemSelected += (object sender, SelectedItemChangedEventArgs e) => {
				// Clearing the selection below raises this event again with no item; this check
				// ignores that event.
				if (NewsList.SelectedItem == null)
					return;

				Navigation.PushAsync(new NewsItemPage((e.SelectedItem as DORVIBEX.APP.PRIVOTIA.Models.News)));
				// Clearing the selection lets the same item be tapped again.
				NewsList.SelectedItem = null;
			};
		}

        protected override void OnAppearing()
		{
			base.OnAppearing();

			AnalyticsHelper.LogOnAppearing(pageName);

			// Skips loading when news is already present or a load is running, so returning from a
			// detail page does not fetch again.
			if (viewModel.News.Count > 0 || viewModel.IsBusy)
				return;

            viewModel.GetNewsCommand.Execute(null);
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
