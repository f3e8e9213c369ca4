/*
 * Shows the home waiting room dashboard: a grid of widgets built from DashboardItems, then fixed
 * explanatory text, plus Profile and Logout toolbar items. Tapping a widget creates an instance of
 * the page type carried by the tap event and pushes it. Each time the page appears, it clears the
 * shared "isBusy" flag. A user who is not logged in is sent back to the root page, with a warning
 * first if a token is still stored. The current location is then updated. The lifecycle overrides
 * report to AnalyticsHelper under one page name.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public class HomeRoomDashboardPage : ContentPage
    {
        /// <summary>
        /// Serves both as the AutomationId and as the name passed to every analytics call, so UI
        /// tests and analytics see the same identifier.
        /// </summary>
        readonly string pageName = "HomeRoomDashboardPage";

        public HomeRoomDashboardPage()
        {
            NavigationPage.SetBackButtonTitle(this, "");
            this.AutomationId = pageName;
            this.Title = "Home Waiting Room";
            StackLayout body = new StackLayout
            {
                AutomationId = pageName,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 20)
            };
            // Only iOS gets the app's main background colour behind the page; other platforms keep
            // the default.
            if (Device.OS == TargetPlatform.iOS)
                body.BackgroundColor = AppConstants.MainBackgroundColor;

            StackLayout stkDashboard = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10, 0, 10, 10)
            };


            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            //Row Definitions
            foreach (var value in Enumerable.Range(0, 0).ToList())
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }
            //Col Definitions
            foreach (var value in Enumerable.Range(0, 1).ToList())
            {
                // A single star-sized column fills the full width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }


            //Add items to grid.
            var homeRoomDashboardItems = DashboardItems.GetHomeRoomDashboardItems();
            foreach (var item in homeRoomDashboardItems)
            {
                var widgetView = new DashboardWidgetView(item);
                // e.Page is a Type. Activator.CreateInstance needs a public parameterless
                // constructor, and the as-cast gives null when the created object is not a Page.
                widgetView.Tapped += async (sender, e) =>
                {
                    Page page = Activator.CreateInstance(e.Page) as Page;
                    await this.Navigation.PushAsync(page);
                };
                // This Grid overload takes the column first and then the row, so each widget lands
                // at the position its item specifies.
                grid.Children.Add(widgetView, item.Column, item.Row);
            }

            StackLayout stkSummary = new StackLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = 10
            };
            Grid gridSummary = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                RowSpacing = 10,
                Margin = 10
            };
            // Three auto-height rows, one for each summary label added below, so each row grows to
            // fit its wrapped text.
            gridSummary.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridSummary.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridSummary.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            Label lblSelectCheckIn = new Label
            {
                Text = "Urgent Care and Convenient Care Home Waiting Room does not schedule an actual appointment." +
                        " By using Home Waiting Room, you are reserving your spot in line. The available check-in times you" +
                        " see are based on current wait times and our best estimates. These are the times when you arrive at the" +
                        " clinic, and be seen with minimal wait time.",
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14,
            };
            Label lblConvenientCare = new Label
            {
                Text = "Choose Convenient Care walk-in clinics for non-urgent and non-emergency care. " +
                        "This is the type of care for which you would normally go to your regular doctor.",
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14
            };
            Label lblUrgentCare = new Label
            {
                Text = "Choose Urgent Care if you have an illness or injury that needs attention, " +
                        "but does not require a trip to the ER. " +
                        "(Call 911 or go to the ER if you have a life-threatening condition.)",
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14
            };

            // The labels appear on screen as urgent care, then convenient care, then the check-in
            // explanation, which is not the order in which they are declared.
            gridSummary.Children.Add(lblUrgentCare, 0, 0);
            gridSummary.Children.Add(lblConvenientCare, 0, 1);
            gridSummary.Children.Add(lblSelectCheckIn, 0, 2);

            stkSummary.Children.Add(gridSummary);

            // The widget grid sits above the white summary block in the page body.
            stkDashboard.Children.Add(grid);
            body.Children.Add(stkDashboard);
            body.Children.Add(stkSummary);
            //Page Content
            Content = body;

            InitializeToolbarItems();
        }

		void InitializeToolbarItems()
		{
			// Profile has Priority 0 and Logout has Priority 1, so Profile comes first among the
			// primary items.
			ToolbarItem tiProfile = new ToolbarItem
			{
				Text = "Profile",
				Icon = "ic_action_account_circle.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 0,
                Command = new Command(() => Navigation.PushAsync(new ProfilePage()))
			};

			ToolbarItem tiLogout = new ToolbarItem
			{
				Text = "Logout",
				Icon = "ic_action_lock.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 1,
				Command = new Command(async () =>
				{
					// DisplayAlert returns true only for the OK button; CANCEL leaves the session
					// untouched.
					bool logout = await DisplayAlert(
						"Sign out?",
						"Click OK to sign out from your current session.",
						"OK",
						"CANCEL");
					
					if (logout)
					{
						// The token is cleared and ExplicitlyLoggedOff is set before the pop to
						// root starts, so both are already in place when navigation runs.
						App.ClearToken();
						App.ExplicitlyLoggedOff = true;
						await Application.Current.MainPage.Navigation.PopToRootAsync(true);
					}
				}),
			};

            this.ToolbarItems.Add(tiProfile);
			this.ToolbarItems.Add(tiLogout);
		}


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            // Resets the shared busy flag only if some other code has already stored it; this page
            // never creates the key.
            if (Application.Current.Properties.ContainsKey("isBusy"))
                Application.Current.Properties["isBusy"] = false;

            // A user who is not logged in but still has a token is treated as an expired session:
            // the token is cleared and an alert is shown before the return to root. With no token,
            // the return happens silently.
            if (!App.IsLoggedIn)
            {
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            // Runs after the session check on every appearance, including one that has just
            // started a pop to root.
            await PermissionsHelper.UpdateCurrentLocation();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Each lifecycle override calls the base first and then logs under pageName.
            AnalyticsHelper.LogOnDisappearing(pageName);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }
    }
}
