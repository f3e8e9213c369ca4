/*
 * Builds the appointment search page in code: a busy panel, a scrolling grid of search fields and
 * a Search button, stacked in one vertical layout. Every input binds by name to properties of the
 * page's BindingContext (for example ReasonIndex, StartDate and FirstAvailable), so that object
 * must expose them. IsBusy and IsNotBusy switch between the busy panel and the form. Tap, toggle,
 * date and click events go to the page's handler methods.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

using Syncfusion.SfGauge.XForms;
using Newtonsoft.Json;
using ImageCircle.Forms.Plugin.Abstractions;

using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;

using Plugin.Messaging;
using Plugin.Messaging.Abstractions;

using Plugin.LocalNotifications;
using Plugin.LocalNotifications.Abstractions;

using Humanizer;

namespace  DORVIBEX.APP.PRIVOTIA.Views.Private
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class AppointmentSearchPage : ContentPage
	{
        #region Named elements

        /// <summary>
        /// The controls are kept in fields so handlers can read them or show them after layout;
        /// they stay null until InitializeComponent runs.
        /// </summary>
        Picker PickerReason;
        Label ReasonRequired;
        Entry CommentEntry;
        Label CommentRequired;
        DatePicker DatePickerStartDate;
        DatePicker DatePickerEndDate;
        Picker PickerTimeSlotPref;
        StackLayout FirstAvailableStackLayout;
        StackLayout OnDemandStackLayout;
        StackLayout SelectByProviderStackLayout;
        Switch SelectByProviderSw;
        StackLayout LocationStackLayout;
        Label LabelLocation;
        Label LocationRequired;
        StackLayout ProviderStackLayout;
        Picker PickerProvider;
        Label ProviderRequired;
        Button SearchBtn;
        #endregion
     

     

        #region Button helpers

        /// <summary>
        /// If today is the picked day or later, the current time of day is returned, so a search
        /// for yesterday starts now; a future pick is returned as picked.
        /// </summary>
        DateTime getStartDate()
        {
            DateTime startDate = DatePickerStartDate.Date;
            return (DateTime.Now.Date >= startDate.Date ? DateTime.Now : startDate);
        }
        /// <summary>
        /// A past end day becomes today at midnight; today or later is kept.
        /// </summary>
        DateTime getEndDate()
        {
            DateTime endDate = DatePickerEndDate.Date;
            return (DateTime.Now.Date > endDate.Date ? DateTime.Now.Date : endDate);
        }
        #endregion

        #region Layout

        void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, "Title");
            this.SetBinding(Page.IsBusyProperty, "IsBusy");

            var mainLayout = new StackLayout
            {
                BackgroundColor = new OnPlatform<Color> { iOS = AppConstants.MainBackgroundColor }
            };

            // busy indicator shown while the page is working
            var busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.FromHex("#9C27B0")
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var busyMessage = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            busyMessage.SetBinding(Label.TextProperty, "Message");

            var busyLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 10,
                Padding = new Thickness(10),
                Children = { busyIndicator, busyMessage }
            };
            busyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            mainLayout.Children.Add(busyLayout);

            // search criteria
            var grid = new Grid
            {
                Padding = new Thickness(10, 10, 10, 0),
                ColumnSpacing = 20,
                RowSpacing = 20,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            for (int i = 0; i < 10; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // row 0: instructions and care team link
            var instructionsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.FromHex("#333333")
            };
            instructionsLabel.SetBinding(Label.TextProperty, "SearchInstructions");

            var showTeamLayout = new StackLayout
            {
                AutomationId = "ShowPCPTeamBtn",
                Padding = new Thickness(0, 15, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            showTeamLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPCPRequired");
            var showTeamTap = new TapGestureRecognizer();
            showTeamTap.Tapped += OnTapShowPCPTeam;
            showTeamLayout.GestureRecognizers.Add(showTeamTap);
            showTeamLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = "SHOW PCP TEAM",
                TextColor = Color.FromHex("#68AF11")
            });

            var instructionsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { instructionsLabel, showTeamLayout }
            };
            AddToGrid(grid, instructionsLayout, 0);

            // row 1: reason
            var reasonLayout = CreateSectionLayout();
            reasonLayout.Children.Add(CreateCaptionLabel("APPOINTMENT REASON"));
            PickerReason = new Picker { AutomationId = "PickerReason" };
            PickerReason.SetBinding(Picker.SelectedIndexProperty, "ReasonIndex");
            reasonLayout.Children.Add(PickerReason);
            ReasonRequired = CreateRequiredLabel(" appointment reason is required");
            reasonLayout.Children.Add(ReasonRequired);
            AddToGrid(grid, reasonLayout, 1);

            // row 2: comment
            var commentLayout = CreateSectionLayout();
            commentLayout.Children.Add(CreateCaptionLabel("COMMENT"));
            CommentEntry = new Entry { AutomationId = "CommentEntry" };
            CommentEntry.SetBinding(Entry.TextProperty, "Comment");
            CommentEntry.Keyboard = Keyboard.Default;
            commentLayout.Children.Add(CommentEntry);
            CommentRequired = CreateRequiredLabel(" comment is required");
            commentLayout.Children.Add(CommentRequired);
            AddToGrid(grid, commentLayout, 2);

            // row 3: start date
            var startDateLayout = CreateSectionLayout();
            startDateLayout.Children.Add(CreateCaptionLabel("START DATE"));
            DatePickerStartDate = new DatePicker
            {
                AutomationId = "DatePickerStartDate",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            DatePickerStartDate.SetBinding(DatePicker.DateProperty, "StartDate");
            DatePickerStartDate.DateSelected += StartDateSelected;
            startDateLayout.Children.Add(DatePickerStartDate);
            AddToGrid(grid, startDateLayout, 3);

            // row 4: end date
            var endDateLayout = CreateSectionLayout();
            endDateLayout.Children.Add(CreateCaptionLabel("END DATE"));
            DatePickerEndDate = new DatePicker
            {
                AutomationId = "DatePickerEndDate",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            DatePickerEndDate.SetBinding(DatePicker.DateProperty, "EndDate");
            DatePickerEndDate.DateSelected += EndDateSelected;
            endDateLayout.Children.Add(DatePickerEndDate);
            AddToGrid(grid, endDateLayout, 4);

            // row 5: time slot preference
            var timeSlotLayout = CreateSectionLayout();
            timeSlotLayout.Children.Add(CreateCaptionLabel("TIME SLOT PREFERENCE"));
            PickerTimeSlotPref = new Picker { AutomationId = "PickerTimeSlotPref" };
            PickerTimeSlotPref.SetBinding(Picker.SelectedIndexProperty, "TimeSlotPrefIndex");
            timeSlotLayout.Children.Add(PickerTimeSlotPref);
            AddToGrid(grid, timeSlotLayout, 5);

            // row 6: first available
            FirstAvailableStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            FirstAvailableStackLayout.Children.Add(CreateCaptionLabel("FIRST AVAILABLE"));
            var firstAvailableSwitch = new Switch { AutomationId = "FirstAvailableSwitch" };
            firstAvailableSwitch.SetBinding(Switch.IsToggledProperty, "FirstAvailable");
            firstAvailableSwitch.HorizontalOptions = LayoutOptions.EndAndExpand;
            FirstAvailableStackLayout.Children.Add(firstAvailableSwitch);
            AddToGrid(grid, FirstAvailableStackLayout, 6);

            // row 7: on-demand providers
            OnDemandStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            OnDemandStackLayout.Children.Add(CreateCaptionLabel("INCLUDE ON-DEMAND PROVIDERS"));
            var onDemandSwitch = new Switch { AutomationId = "IncludeOnDemandSwitch" };
            onDemandSwitch.SetBinding(Switch.IsToggledProperty, "IncludeOnDemand");
            onDemandSwitch.HorizontalOptions = LayoutOptions.EndAndExpand;
            OnDemandStackLayout.Children.Add(onDemandSwitch);
            AddToGrid(grid, OnDemandStackLayout, 7);

            // row 8: schedule by provider only
            SelectByProviderStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            SelectByProviderStackLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPCPNotRequired");
            SelectByProviderStackLayout.Children.Add(CreateCaptionLabel("SCHEDULE BY PROVIDER ONLY"));
            SelectByProviderSw = new Switch { AutomationId = "SelectByProviderSwitch" };
            SelectByProviderSw.Toggled += OnToggledByProviderSw;
            SelectByProviderSw.HorizontalOptions = LayoutOptions.EndAndExpand;
            SelectByProviderStackLayout.Children.Add(SelectByProviderSw);
            AddToGrid(grid, SelectByProviderStackLayout, 8);

            // row 9: location
            LocationStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            LocationStackLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPCPNotRequired");
            var locationTap = new TapGestureRecognizer();
            locationTap.Tapped += OnLocationTapped;
            locationTap.NumberOfTapsRequired = 1;
            LocationStackLayout.GestureRecognizers.Add(locationTap);
            LocationStackLayout.Children.Add(CreateCaptionLabel("LOCATION"));

            var locationIcon = new FontelloIconLabel
            {
                Text = FontelloIcon.MapMarker,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(FontelloIconLabel)),
                TextColor = Color.FromHex("#666666")
            };
            LabelLocation = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("#333333")
            };
            LabelLocation.SetBinding(Label.TextProperty, "Location");
            var locationValueLayout = new StackLayout
            {
                Spacing = 10,
                Padding = new Thickness(8),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { locationIcon, LabelLocation }
            };
            LocationStackLayout.Children.Add(locationValueLayout);
            LocationRequired = CreateRequiredLabel(" location selection is required");
            LocationStackLayout.Children.Add(LocationRequired);
            AddToGrid(grid, LocationStackLayout, 9);

            // row 10: provider
            ProviderStackLayout = CreateSectionLayout();
            ProviderStackLayout.Padding = new Thickness(0, 0, 0, 20);
            ProviderStackLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPCPNotRequired");
            ProviderStackLayout.Children.Add(CreateCaptionLabel("PROVIDER"));
            PickerProvider = new Picker();
            PickerProvider.SetBinding(VisualElement.IsVisibleProperty, "IsNotLoadingProviders");
            PickerProvider.SetBinding(Picker.SelectedIndexProperty, "ProviderIndex");
            ProviderStackLayout.Children.Add(PickerProvider);

            var providersIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.FromHex("#9C27B0")
            };
            providersIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoadingProviders");
            providersIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingProviders");
            ProviderStackLayout.Children.Add(providersIndicator);

            var providersMessage = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            providersMessage.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingProviders");
            providersMessage.SetBinding(Label.TextProperty, "Message");
            ProviderStackLayout.Children.Add(providersMessage);

            ProviderRequired = CreateRequiredLabel(" provider selection is required");
            ProviderStackLayout.Children.Add(ProviderRequired);
            AddToGrid(grid, ProviderStackLayout, 10);

            var scrollView = new ScrollView
            {
                AutomationId = "ScheduleAppointmentSearchView",
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = grid
            };
            scrollView.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusy");
            mainLayout.Children.Add(scrollView);

            // search button
            SearchBtn = new Button
            {
                AutomationId = "SearchBtn",
                BackgroundColor = Color.FromHex("#9C27B0"),
                BorderRadius = 0,
                TextColor = Color.White,
                Text = "Search"
            };
            SearchBtn.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusy");
            SearchBtn.Clicked += OnSearchAppointmentsClicked;
            mainLayout.Children.Add(SearchBtn);

            Content = mainLayout;
        }

        /// <summary>
        /// Each section fills both columns, so it spans the full width.
        /// </summary>
        static void AddToGrid(Grid grid, View view, int row)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, 0);
            Grid.SetColumnSpan(view, 2);
            grid.Children.Add(view);
        }

        static StackLayout CreateSectionLayout()
        {
            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            // A dynamic resource is looked up by key at runtime and follows later changes to that
            // resource.
            layout.SetDynamicResource(VisualElement.StyleProperty, "stackLayoutSpacingStyle");
            return layout;
        }

        static Label CreateCaptionLabel(string text)
        {
            return new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = text,
                TextColor = Color.FromHex("#666666")
            };
        }

        /// <summary>
        /// These labels start hidden; validation must set IsVisible to show them.
        /// </summary>
        static Label CreateRequiredLabel(string text)
        {
            return new Label
            {
                IsVisible = false,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = text,
                TextColor = Color.Red
            };
        }
        #endregion

    }



}
