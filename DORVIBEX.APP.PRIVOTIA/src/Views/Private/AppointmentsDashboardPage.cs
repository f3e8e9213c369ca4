/*
 * Builds a dashboard screen in code: a grid of tappable widgets from a static item list, then a
 * list of menu entries from the data store, all inside a scroll view. Tapping a widget creates its
 * page by reflection, broadcasts the widget's navigation parameter and pushes the page. Selecting
 * a menu entry either asks for confirmation and opens a platform store link, or resolves a page
 * type by name and pushes it. One tabbed page is cached in a field and reused across selections.
 * Each time the page appears it resets a busy flag and, if the user is logged out, clears any
 * token and returns to the root.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using System.Threading.Tasks;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public class AppointmentsDashboardPage : ContentPage
    {
        readonly IDataStore dataStore;
        /// <summary>
        /// Null until the first menu entry whose NavigateType is "CaresTabPage" is selected. After
        /// that the same instance is reused, so later selections only switch its current tab.
        /// </summary>
        CaresTabPage caresTabPage;
        /// <summary>
        /// Used as the AutomationId of both the page and the layout, and as the name passed to
        /// every analytics call.
        /// </summary>
        readonly string pageName = "AppointmentsDashboardPage";

        public AppointmentsDashboardPage()
        {
            InitializeToolbarItems();

            // An empty title makes pages pushed from here show a back button with no text.
            NavigationPage.SetBackButtonTitle(this, "");
            caresTabPage = null;
            Title = "Appointments";
            AutomationId = pageName;

            dataStore = DependencyService.Get<IDataStore>();

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            if (Device.OS == TargetPlatform.iOS)
            {
                scrollView.BackgroundColor = AppConstants.MainBackgroundColor;
            }

            var layout = new StackLayout
            {
                AutomationId = pageName,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 20)
            };

            if (Device.OS == TargetPlatform.iOS)
            {
                layout.BackgroundColor = AppConstants.MainBackgroundColor;
            }

            var infoViewStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromHex("#FF9800"),
                Padding = new Thickness(5, 0, 0, 0)
            };

            var infoMenuItems = dataStore.GetMenuItems(false);
            var infoMenuCells = new DataTemplate(typeof(MenuViewCell));

            var infoMenuListView = new ListView
            {
                ItemsSource = infoMenuItems,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                RowHeight = 45,
                ItemTemplate = infoMenuCells
            };
            infoViewStackLayout.Children.Add(infoMenuListView);


            var dashboardFrameLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0,0,0,15)
            };

            var grid = new Grid {  
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Range(0, 1) yields only 0, so each loop adds exactly one star-sized row or column.
            foreach (var i in Enumerable.Range(0, 1).ToList())
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }
            foreach (var i in Enumerable.Range(0, 1).ToList())
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            foreach (var item in DashboardItems.GetAppointmentsDashboardItems())
            {
                var widget = new DashboardWidgetView(item);
                // The foreach variable is fresh on each iteration, so each widget's handler closes
                // over its own item.
                widget.Tapped += (sender, e) =>
                {
                    var page = Activator.CreateInstance(e.Page) as Page;

                    // The string itself is the sender under the message "AppointmentType", so
                    // subscribers must register with a string sender type. Nothing is sent when
                    // NavigationParam is null or empty.
                    if(!string.IsNullOrEmpty(item.NavigationParam))
                        MessagingCenter.Send(item.NavigationParam, "AppointmentType");

                    var pg = page as AppointmentsPage;
                    
                    // An AppointmentsPage also gets the parameter assigned directly, even when it
                    // is null or empty.
                    if(pg != null)
                        pg.AppStatus = item.NavigationParam;

                    // Not awaited, so the tap handler returns before the push completes.
                    Navigation.PushAsync(page);

                };
                // Children.Add takes the column before the row.
                grid.Children.Add(widget, item.Column, item.Row);

            }
            dashboardFrameLayout.Children.Add(grid);

            layout.
                Children.Add(dashboardFrameLayout);

            layout.
                Children.Add(infoViewStackLayout);

            scrollView.Content = layout;

            Content = scrollView;

            infoMenuListView.ItemSelected += async (sender, e) =>
            {
                // Setting SelectedItem to null below raises ItemSelected again with no selection,
                // and this guard ends that second call. Clearing the selection also lets the same
                // row be chosen again.
                if (infoMenuListView.SelectedItem == null) return;

                var selectedItem = e.SelectedItem as Models.MenuItem;

                ((ListView)sender).SelectedItem = null;

                // Matching is checked in order: first the item name that triggers the alert, then
                // "I Need Help", which resolves under the Views.Private namespace, and finally all
                // other entries, which resolve under Views.
                if (selectedItem.Name == "NowClinic")
                {
                    await OpenNowClinicApp();
                }
                else if (selectedItem.Name == "I Need Help")
                {
                    // Type.GetType with a namespace-qualified name and no assembly name searches
                    // only the calling assembly and the core library. An unresolved name leaves
                    // the handler silently.
                    var type = Type.GetType(string.Format("DORVIBEX.APP.PRIVOTIA.Views.Private.{0}", selectedItem.NavigateType));
                
                    if (type == null) return;

                    var infoPage = Activator.CreateInstance(type) as Page;
                    
                    await Navigation.PushAsync(infoPage);
                }
                else
                {
                    if (selectedItem.NavigateType == "CaresTabPage")
                    {
                        var type = Type.GetType(string.Format("DORVIBEX.APP.PRIVOTIA.Views.{0}", selectedItem.NavigateType));

                        if (type == null) return;

                        if(caresTabPage == null)
                            caresTabPage = Activator.CreateInstance(type) as CaresTabPage;

                        // The item's Name selects which tab is shown, whether the page was just
                        // created or reused.
                        caresTabPage.SetCurrent(selectedItem.Name);
                        
                        await Navigation.PushAsync(caresTabPage);
                    }
                    else 
                    {
                        var type = Type.GetType(string.Format("DORVIBEX.APP.PRIVOTIA.Views.{0}", selectedItem.NavigateType));

                        if (type == null) return;

                        var infoPage = Activator.CreateInstance(type) as Page;
                        
                        await Navigation.PushAsync(infoPage);
                    }
                }
            
            };
        }

        private async Task OpenNowClinicApp()
        {
            // DisplayAlert returns true only when the accept button ("OK") is pressed. Cancelling
            // opens nothing.
            var result = await DisplayAlert("NowClinic Services", "NowClinic allows you to video chat with a provider from your mobile device. NowClinic is not intended to address emergency or life-threatening medical conditions. Please call 911 or go to the emergency room under those circumstances. This service is not covered by some Medicaid plans at this time.", "OK", "CANCEL");

            if (result)
            {
                // OnPlatform returns the first string on iOS, the second on Android and the third
                // on other platforms.
                Device.OpenUri(new Uri(Device.OnPlatform<string>("https://itunes.apple.com/us/app/nowclinic/id602339098?mt=8",
                        "https://play.google.com/store/apps/details?id=com.americanwell.android.member.optum&hl=en", "")));
            }
        }

        private void InitializeToolbarItems()
        {
            // Each tap pushes a new ProfilePage instance.
            var profileToolbarItem = new ToolbarItem("Profile", "ic_action_account_circle.png",
                () =>
                {
                    Navigation.PushAsync(new ProfilePage());
                })
            {
                // Both items are Primary, and Priority 0 places Profile before Logout at 1.
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };

            var logoutToolbarItem = new ToolbarItem("Logout", "ic_action_lock.png",
                async () =>
                {
                    var result = await DisplayAlert("Sign out?", "Click OK to sign out from your current session.", "OK", "CANCEL");

                    // Pops the application's main page stack, not this page's own, and only after
                    // the user confirms.
                    if (result)
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopToRootAsync();

                })
            {
                Order = ToolbarItemOrder.Primary,
                Priority = 1
            };

            ToolbarItems.Add(profileToolbarItem);
            ToolbarItems.Add(logoutToolbarItem);
        }

        /// <summary>
        /// As an async void override, the awaited work continues after the framework's call has
        /// returned.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);
            
            // The flag is reset only if the key already exists; it is never created here.
            if (Application.Current.Properties.ContainsKey("isBusy"))
                Application.Current.Properties["isBusy"] = false;

            if (!App.IsLoggedIn)
            {
                // The expiry alert appears only when a token is still stored. A user who never
                // logged in is sent to the root without it.
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();

                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                // Runs whether or not the alert was shown, so a logged-out user never stays on
                // this page.
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Passes the new Parent, which is null when the page is removed from its parent.
            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }
    }
}
