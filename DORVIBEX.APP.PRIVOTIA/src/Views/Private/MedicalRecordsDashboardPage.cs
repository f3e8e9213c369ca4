/*
 * Builds a medical-records dashboard that lays out widgets in a grid inside a scroll view and
 * opens a page when a widget is tapped. The constructor builds the layout and the toolbar once. A
 * tapped widget's target page is created from the type in the tap event and pushed onto this
 * page's navigation stack. The toolbar items either open the profile page or, after the user
 * confirms, clear the token and return to the root page. Each time the page appears it checks the
 * login state, and the lifecycle overrides report to analytics under the page name.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public class MedicalRecordsDashboardPage : ContentPage
    {
        /// <summary>
        /// Serves as the automation id of both the page and its layout, and as the name sent with
        /// every analytics call.
        /// </summary>
        private readonly string pageName = "MedicalRecordsDashboardPage";

		public MedicalRecordsDashboardPage()
		{
            Title = "Medical Records";
            InitializeToolbarItems();
			AutomationId = pageName;

            NavigationPage.SetBackButtonTitle(this, string.Empty);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // On iOS only, the scroll view, layout and grid get the main background colour; on
            // other platforms they keep their defaults.
            if (Device.OS == TargetPlatform.iOS)
            {
                scrollView.BackgroundColor = AppConstants.MainBackgroundColor;
            }

            var contentLayout = new StackLayout
            {
                AutomationId = pageName,
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 20),
                VerticalOptions = LayoutOptions.Start
            };
            if (Device.OS == TargetPlatform.iOS)
            {
                contentLayout.BackgroundColor = AppConstants.MainBackgroundColor;
            }

            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            if (Device.OS == TargetPlatform.iOS)
            {
                grid.BackgroundColor = AppConstants.MainBackgroundColor;
            }

            // Adds three equal star-sized rows in one star-sized column; each widget is placed at
            // its own Column and Row.
            foreach (var index in Enumerable.Range(0, 3).ToList<int>())
            {
                grid.RowDefinitions.Add(
                    new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    }
                );
            }
            foreach (var index in Enumerable.Range(0, 1).ToList<int>())
            {
                grid.ColumnDefinitions.Add(
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                );
            }
            foreach (var widget in DashboardItems.GetMedicalRecordsDashboardItems())
            {
                var widgetView = new DashboardWidgetView(widget);
                widgetView.Tapped += (sender, e) =>
                    {
                        // e.Page is treated as a type and built with its parameterless
                        // constructor; the as-cast yields null if the instance is not a Page.
                        var nextPage = Activator.CreateInstance(e.Page) as Page;
                        Navigation.PushAsync(nextPage);
                    };
                grid.Children.Add(widgetView, widget.Column, widget.Row);
            }

            contentLayout.Children.Add(grid);
            scrollView.Content = contentLayout;
			Content = scrollView;
		}

        private void InitializeToolbarItems()
        {
            var profileTap = new ToolbarItem("MY PROFILE", "ic_action_account_circle.png", () => {
                Navigation.PushAsync(new ProfilePage());
            });
            profileTap.Order = ToolbarItemOrder.Secondary;
            profileTap.Priority = 0;

            // Logging out asks for confirmation first; only OK clears the token, flags the logoff
            // as explicit and pops the app's main page to its root.
            var logoutTap = new ToolbarItem("LOGOUT", "ic_action_lock.png", async () => {
                bool continueLogout = await DisplayAlert("Sign out?", "Click OK to sign out from your current session.", "OK", "CANCEL");
                if (continueLogout) {
                    App.ClearToken();
                    App.ExplicitlyLoggedOff = true;
                    await Application.Current.MainPage.Navigation.PopToRootAsync();
                }
            });
            logoutTap.Order = ToolbarItemOrder.Secondary;
            logoutTap.Priority = 1;

            this.ToolbarItems.Add(profileTap);
            this.ToolbarItems.Add(logoutTap);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);
            // If the user is not logged in but a token remains, the session is treated as expired:
            // the token is cleared and an alert is shown before returning to root. With no token,
            // the page returns to root without an alert.
            if (!App.IsLoggedIn)
            {
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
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
            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }
    }
}
