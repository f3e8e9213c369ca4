/*
 * Builds the provider detail page in code by binding the title and busy state to the view model
 * and adding a Call toolbar item handled by OnClickCall. A loading panel shows while IsBusy is
 * true. Below the name and photo, CreateDetailRow supplies each caption and value pair for grid
 * rows 2 to 14.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DORVIBEX.APP.PRIVOTIA.ViewModels;




namespace DORVIBEX.APP.PRIVOTIA.Views
{
	public partial class ProvidersItemPage : ContentPage
	{

        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, "Title");
            this.SetBinding(Page.IsBusyProperty, "IsBusy");

            var callItem = new ToolbarItem
            {
                Name = "Call",
                Text = "Call",
                Order = ToolbarItemOrder.Primary,
                Priority = 0,
                Icon = new OnPlatform<FileImageSource> { Android = "phone.png" }
            };
            callItem.Activated += OnClickCall;
            ToolbarItems.Add(callItem);

            var busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.FromHex("#9C27B0")
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var loadingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = "Loading..."
            };

            var busyLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 10,
                Padding = new Thickness(10),
                Children = { busyIndicator, loadingLabel }
            };
            busyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var detailsGrid = new Grid
            {
                ColumnSpacing = 0,
                Padding = new Thickness(15),
                RowSpacing = 15,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            detailsGrid.SetBinding(VisualElement.IsVisibleProperty, "!IsBusy");
            for (int row = 0; row < 15; row++)
            {
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.FromHex("#333333")
            };
            nameLabel.SetBinding(Label.TextProperty, "FullName");
            Grid.SetRow(nameLabel, 0);
            detailsGrid.Children.Add(nameLabel);

            var photoImage = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 130,
                HeightRequest = 163
            };
            photoImage.SetBinding(Image.SourceProperty, "PhotoImage");
            Grid.SetRow(photoImage, 1);
            detailsGrid.Children.Add(photoImage);

            detailsGrid.Children.Add(CreateDetailRow(2, "Degree:", "Degree"));
            detailsGrid.Children.Add(CreateDetailRow(3, "Specialty:", "Specialty"));
            detailsGrid.Children.Add(CreateDetailRow(4, "Clinic Location:", "ClinicLocation"));
            detailsGrid.Children.Add(CreateDetailRow(5, "City:", "City"));
            detailsGrid.Children.Add(CreateDetailRow(6, "State:", "State"));
            detailsGrid.Children.Add(CreateDetailRow(7, "Department Hours:", "Hours"));
            detailsGrid.Children.Add(CreateDetailRow(8, "Phone:", "Phone"));
            detailsGrid.Children.Add(CreateDetailRow(9, "Position:", "Position"));
            detailsGrid.Children.Add(CreateDetailRow(10, "Staff Membership:", "Membership"));
            detailsGrid.Children.Add(CreateDetailRow(11, "Board Certification:", "BoardCertification"));
            detailsGrid.Children.Add(CreateDetailRow(12, "Medical School:", "MedicalSchool"));
            detailsGrid.Children.Add(CreateDetailRow(13, "Residency:", "Residency"));
            detailsGrid.Children.Add(CreateDetailRow(14, "Language:", "LanguageName"));

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = detailsGrid
            };

            var rootLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Children = { busyLayout, scrollView }
            };

            Content = rootLayout;
        }

        private static StackLayout CreateDetailRow(int row, string caption, string path)
        {
            var captionLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = caption,
                TextColor = Color.FromHex("#333333")
            };

            var valueLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.FromHex("#333333")
            };
            Grid.SetRow(valueLabel, 0);
            valueLabel.SetBinding(Label.TextProperty, path);

            var rowLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 2,
                Children = { captionLabel, valueLabel }
            };
            // The grid reads this row once the layout is added. For example, CreateDetailRow(8,
            // "Phone:", "Phone") lands in row 8, so the row must stay below the 15 rows defined.
            Grid.SetRow(rowLayout, row);
            return rowLayout;
        }



    }


}
