/*
 * Builds the signed-in home screen in code: a scrolling stack that holds a two-column grid of
 * dashboard widgets from the state service, then a list of menu items from the data store, then a
 * hidden build-version label. Widget taps and menu selections turn a type or a type name into a
 * page by reflection and push it onto the navigation stack. The toolbar offers the profile page
 * and a logout that asks for confirmation first. Each time the page appears it checks the login
 * state before it may show the terms and conditions as a modal page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public class HomeDashboardPage: ContentPage
    {
        private readonly IDataStore dataStore;
        private readonly IAppService appService;
        private readonly IStateService stateService;
        /// <summary>
        /// The page's AutomationId and all three analytics lifecycle calls use this name, so
        /// renaming it changes both UI-test lookups and analytics records.
        /// </summary>
        private readonly string pageName = "HomeDashboardPage";

        /// <summary>
        /// Created on the first care menu selection and reused after that, so later care selections
        /// only switch its current tab by name.
        /// </summary>
        private CaresTabPage caresTabPage;

        public HomeDashboardPage()
        {
            // Toolbar setup comes before the services are resolved because it uses only navigation
            // and App state, not these fields.
            InitializeToolbarItems();
            NavigationPage.SetBackButtonTitle(this, "");

            AutomationId = pageName;
            Title = "My Health";
            // The constructor uses these services at once to fill the menu, widgets and version
            // label, so each must be registered with DependencyService before this page is
            // created.
            dataStore = DependencyService.Get<IDataStore>();
            appService = DependencyService.Get<IAppService>();
            stateService = DependencyService.Get<IStateService>();

            var scrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
            if (Device.OS == TargetPlatform.iOS) scrollView.BackgroundColor = AppConstants.MainBackgroundColor;

            var stack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 20),
                StyleId = "HomeDashboardStack"
            };

            //Heading
            var headingStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromHex("#FF9800"),
                Padding = new Thickness(5, 0, 0, 0),
            };
            var infoMenuList = dataStore.GetMenuItems(true);
            var infomenuTemplate = new DataTemplate(typeof(MenuViewCell));

            var infoMenuListView = new ListView
            {
                AutomationId = "MainMenuList",
                ItemsSource = infoMenuList,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                RowHeight = 45,
                ItemTemplate = infomenuTemplate
            };
            headingStack.Children.Add(infoMenuListView);

            //Heading Items
            var headingItemStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 15),
            };
            
            var dashboardGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0, VerticalOptions = LayoutOptions.FillAndExpand };

            foreach (var item in Enumerable.Range(0, 1).ToList())
                dashboardGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            foreach (var item in Enumerable.Range(0, 1).ToList())
                dashboardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


            var dashboardItems = stateService.GetHomeDashboardItems();
            var r = 0;
            foreach (var item in dashboardItems)
            {
                // Placement is computed from the child count before the widget is added, which
                // pairs items per row. Trace: item 0 goes to column 0, row 0; item 1 to column 1,
                // row 0, and r becomes 1; item 2 to column 0, row 1; item 3 to column 1, row 1.
                item.Column = dashboardGrid.Children.Count % 2 == 0 ? 0 : 1;
                item.Row = dashboardGrid.Children.Count % 2 == 0 ? r : r++;

                var widgetView = new DashboardWidgetView(item);
                widgetView.Tapped += async (sender, e) =>
                {
                    // Activator needs a public parameterless constructor on e.Page, and the "as
                    // Page" cast gives null when the type is not a Page.
                    var page = Activator.CreateInstance(e.Page) as Page;
                    await Navigation.PushAsync(page);
                };
                dashboardGrid.Children.Add(widgetView, item.Column, item.Row);

            }
            headingItemStack.Children.Add(dashboardGrid);
            // The widget grid is added before the menu list, so on screen the widgets sit above
            // the menu.
            stack.Children.Add(headingItemStack);

            //Menu Items
            stack.Children.Add(headingStack);

            //Build Version
            var buildNumberLabel = new Label
            {
                Text = $"v{appService.GetBuildVersion()}",
                FontSize = 7,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                IsVisible = false
            };
            // IsVisible is false, so the version is part of the layout but not shown until that
            // flag is changed.
            stack.Children.Add(buildNumberLabel);

            scrollView.Content = stack;

            Content = scrollView;

            infoMenuListView.ItemSelected += async (sender, e) =>
            {
                // Clearing SelectedItem below fires ItemSelected again with no selection, and this
                // check ignores that second event. Clearing it also lets the same row be tapped
                // again.
                if (infoMenuListView.SelectedItem == null) return;
                var menuItem = e.SelectedItem as Models.MenuItem;
                infoMenuListView.SelectedItem = null;
                // The name is checked before NavigateType, so the NowClinic item opens the
                // disclaimer whatever its NavigateType holds.
                if (menuItem.Name == "NowClinic")
                {
                    await OpenNowClinicApp();
                }
                else if (menuItem.NavigateType == "CaresTabPage")
                {
                    // Type.GetType with only a namespace-qualified name searches the calling
                    // assembly and the core library. If no type matches, the selection does
                    // nothing.
                    var pageType = Type.GetType($"DORVIBEX.APP.PRIVOTIA.Views.{menuItem.NavigateType}");
                    if (pageType == null) return;

                    if (caresTabPage == null)
                        caresTabPage = Activator.CreateInstance(pageType) as CaresTabPage;

                    // The tab is chosen from the item name before the page is pushed, so the same
                    // cached page opens on a different tab for each care item.
                    caresTabPage.SetCurrent(menuItem.Name);
                    await Navigation.PushAsync(caresTabPage);
                }
                else if(menuItem.Name == "Visit Summary"
                     || menuItem.Name == "I Need Help"
                     || menuItem.Name == "Payments"
                     || menuItem.Name == "My Profile")
                {
                    // These four names resolve their NavigateType in the Private views namespace.
                    // Every other item falls through to the plain Views namespace.
                    var pageType = Type.GetType($"DORVIBEX.APP.PRIVOTIA.Views.Private.{menuItem.NavigateType}");
                    if (pageType == null) return;
                    var page = Activator.CreateInstance(pageType) as Page;
                    await Navigation.PushAsync(page);
                }
                else
                {
                    var pageType = Type.GetType($"DORVIBEX.APP.PRIVOTIA.Views.{menuItem.NavigateType}");
                    if (pageType == null) return;
                    var page = Activator.CreateInstance(pageType) as Page;
                    await Navigation.PushAsync(page);
                }
            };

        }

        //Shows the disclaimer modal page before opening the NowClinic app
        private async Task OpenNowClinicApp()
        {
            await Navigation.PushModalAsync(new NowClinicDisclaimerPage());
        }

        private void InitializeToolbarItems()
        {
            // The back button is hidden, so this page can only be left through the toolbar or
            // pages pushed from it.
            NavigationPage.SetHasBackButton(this, false);

            // Profile has priority 2 and logout priority 3, which sets their order among the
            // primary toolbar items.
            ToolbarItems.Add(new ToolbarItem("MY PROFILE", "ic_action_account_circle.png", () =>
            {
                Navigation.PushAsync(new ProfilePage());
            }, ToolbarItemOrder.Default, 0)
            {
                Order = ToolbarItemOrder.Primary,
                Priority = 2
            });

            var logOutButton = new ToolbarItem("LOGOUT", "ic_action_lock.png", async() =>
            {
                // DisplayAlert returns true only when OK is pressed, so CANCEL leaves the session
                // untouched.
                var response = await DisplayAlert("Sign out?", "Click OK to sign out from your current session.", "OK", "CANCEL");
                if (response)
                {
                    // The token is cleared and the explicit-logoff flag is set before the pop, so
                    // the root page sees the logged-off state when it reappears.
                    App.ClearToken();
                    App.ExplicitlyLoggedOff = true;
                    // The pop goes through the app's main page navigation rather than this page's
                    // own Navigation, which takes the user back to the app's root page.
                    await Application.Current.MainPage.Navigation.PopToRootAsync(true);
                }

            }, ToolbarItemOrder.Default, 0)
            {
                AutomationId = "LogOutBtn",
                Order = ToolbarItemOrder.Primary,
                Priority = 3
            };
            ToolbarItems.Add(logOutButton);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            if (!App.IsLoggedIn)
            {
                // A leftover token while logged out is treated as an expired session. It is
                // cleared and the user is told why before the redirect. With no token, the
                // redirect happens without an alert.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                // Execution stops after this pop, so the terms check below does not run after a
                // logout redirect.
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
                return;

            }

            // Terms are checked only when the user is still logged in, and the modal gets its
            // content from the same state service that decided it was required.
            if (stateService.IsTermsAndConditionsRequired())
            {
                await Navigation.PushModalAsync(new TermsAndConditionsPage(stateService.GetTermsAndConditions()));
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Disappearing and parent changes are logged under the same page name as appearing, so
            // the three events can be matched up in analytics.
            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }
    }
}
