/*
 * Builds the page in code: a Renew toolbar button, a loading indicator shown while busy, and a
 * grouped, pull-to-refresh medication list bound to the view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using DORVIBEX.APP.PRIVOTIA.Controls;
using ImageCircle.Forms.Plugin.Abstractions;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class MedicationPage : ContentPage
    {
        /// <summary>
        /// Null until InitializeComponent creates it.
        /// </summary>
        public  ListView MedicationsList {get; set; }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("stringSource", new StringToVisibilityConverter());

            SetBinding(TitleProperty, new Binding("Title"));
            SetBinding(IsBusyProperty, new Binding("IsBusy"));

            var renewItem = new ToolbarItem
            {
                AutomationId = "RenewBtn",
                Name = "Renew",
                Text = "Renew",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            renewItem.Activated += OnClickRenew;
            ToolbarItems.Add(renewItem);

            BackgroundColor = new OnPlatform<Color> { iOS = AppConstants.MainBackgroundColor };

            var rootLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 10)
            };

            var loadingLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 10,
                Padding = new Thickness(10)
            };
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.FromRgb(156, 39, 176)
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            loadingLayout.Children.Add(loadingIndicator);

            loadingLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = "Loading..."
            });
            rootLayout.Children.Add(loadingLayout);

            MedicationsList = new ListView
            {
                IsGroupingEnabled = true,
                GroupDisplayBinding = new Binding("Key"),
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                BackgroundColor = AppConstants.MainBackgroundColor,
                GroupHeaderTemplate = new DataTemplate((new GroupHeaderTemplateLoader { root = this }).LoadDataTemplate),
                ItemTemplate = new DataTemplate((new MedicationTemplateLoader { root = this }).LoadDataTemplate),
                Footer = new Label()
            };
            MedicationsList.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusy");
            MedicationsList.SetBinding(ListView.ItemsSourceProperty, "MedicationsGrouped");
            MedicationsList.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
            MedicationsList.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing", BindingMode.OneWay);
            rootLayout.Children.Add(MedicationsList);

            // The call row's tap looks the list up by name to reach the page's view model.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("MedicationsList", MedicationsList);

            Content = rootLayout;
        }
    }
}
