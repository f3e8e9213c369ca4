/*
 * Builds a scrolling menu page from the data store's ellipsis menu items and turns a row tap into
 * either a sign-out prompt or navigation to a page found by type name. The constructor wires the
 * list and its selection handler. OnAppearing sends the user back to the root page whenever the
 * app reports no login.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Interfaces;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public class EllipsisMenuPage : ContentPage
    {
        private readonly Interfaces.IDataStore dataStore;
        private readonly Interfaces.IAppService appService;
        private readonly IStateService stateService;
		private CaresTabPage caresTabPage;
        public EllipsisMenuPage()
        {
            #region Dashboard Layout Setup

            this.Title = "PrivoTia";
			dataStore = DependencyService.Get<Interfaces.IDataStore>();
            var StackPanel = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = new Thickness(10, 0, 10, 20), StyleId="HomeDashboardStack" };
			var scroller = new ScrollView() { VerticalOptions = LayoutOptions.FillAndExpand };
			if (Device.OS == TargetPlatform.iOS)
			{
				scroller.BackgroundColor = AppConstants.MainBackgroundColor;
			}

            // Header section
			StackLayout headerStack = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.FromHex("#FF9800"), Padding= new Thickness(5, 0, 0, 0 )};
			//	MenuItems
			var menuList = dataStore.GetElipsisMenuItems();
			var menuTemplate = new DataTemplate(typeof(MenuViewCell));
			var infoMenuListView = new ListView { AutomationId = "MainMenuList", ItemsSource = menuList, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.White, RowHeight = 45, ItemTemplate = menuTemplate };
			headerStack.Children.Add(infoMenuListView);
			StackPanel.Children.Add(headerStack);
			// 	Finish Header

			scroller.Content = StackPanel;
			Content = scroller;

			infoMenuListView.ItemSelected += async (sender, e) =>
			{
				// Clearing the selection below fires this handler again with no item, and this
				// return stops that second pass.
				if (infoMenuListView.SelectedItem == null)
					return;
				var selectedMenuItem = e.SelectedItem as Models.MenuItem;
				// Deselecting lets the same row be tapped again, since the event only fires when
				// the selection changes.
				infoMenuListView.SelectedItem = null;
				if (selectedMenuItem.Name == "LOGOUT")
				{
					if (await DisplayAlert("Sign out?", "Click OK to sign out from your current session.", "OK", "CANCEL"))
					{
						// Uses the application's main page navigation so the whole stack unwinds
						// to its root, not just this page's stack.
						await Application.Current.MainPage.Navigation.PopToRootAsync();
					}
				}
				else
				{
					// NavigateType names a class in this namespace, so a value of X resolves to
					// DORVIBEX.APP.PRIVOTIA.Views.Private.X. An unknown name yields null and the
					// tap does nothing.
					Type t = Type.GetType(string.Format("DORVIBEX.APP.PRIVOTIA.Views.Private.{0}", selectedMenuItem.NavigateType));
					if (t == null)
						return;
					// The resolved page needs a public parameterless constructor.
					var page = Activator.CreateInstance(t) as Page;
					await Navigation.PushAsync(page);
				}
			};

            // Fnish Layout Setup
            #endregion
        }
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			if (!App.IsLoggedIn)
			{
				// A leftover token without a login means the session lapsed, so the token is
				// cleared and the user is told before returning to the root.
				if (!string.IsNullOrEmpty(App.Token))
				{
					App.ClearToken();
					await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
				}
				await Application.Current.MainPage.Navigation.PopToRootAsync();
			}
		}
	}
}
