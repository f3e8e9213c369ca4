using System;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    /// <summary>
    /// The signed-in patient's portal profile.
    /// </summary>
    public class ProfilePage : ContentPage
    {
        readonly string pageName = "ProfilePage";

        public ProfilePage()
        {
            Title = "My Profile";
            AutomationId = pageName;
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AnalyticsHelper.LogOnAppearing(pageName);

            try
            {
                var profile = await DependencyService.Get<IDataStore>().GetProfileAsync();
                var layout = new StackLayout { Padding = 10, Spacing = 5, BackgroundColor = Color.White };
                layout.Children.Add(new Label { Text = $"{profile.FirstName} {profile.LastName}", FontAttributes = FontAttributes.Bold });
                layout.Children.Add(new Label { Text = $"DATE OF BIRTH: {profile.DateOfBirth:MMM d, yyyy}" });
                layout.Children.Add(new Label { Text = $"MRN: {profile.Mrn}" });
                layout.Children.Add(new Label { Text = $"USER NAME: {profile.UserName}" });
                layout.Children.Add(new Label { Text = $"E-MAIL: {profile.Email}" });
                layout.Children.Add(new Label { Text = $"SECURITY QUESTION: {profile.SecurityQuestion}" });
                Content = new ScrollView { Content = layout };
            }
            catch (UnauthorizedException)
            {
                App.UnauthorizedAction();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Sorry", "We are unable to load your profile at the moment. Please wait a few minutes and try again.", "OK");
                Xamarin.Insights.Report(ex);
            }
        }
    }
}
