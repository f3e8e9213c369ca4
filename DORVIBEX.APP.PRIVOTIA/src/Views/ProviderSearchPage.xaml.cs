/*
 * Lets the user choose provider search filters for gender, language, specialty and location, and
 * writes each choice into the view model's ProviderSearchCriteria. OnAppearing loads the criteria
 * through the view model and fills the three pickers with their display texts. Each picker's
 * change handler maps the selected text back to an id or key. Location is chosen on a modal
 * SelectItemPage, which sends the chosen id back through MessagingCenter under "SelectedItemId".
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DORVIBEX.APP.PRIVOTIA.ViewModels;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderSearchPage : ContentPage
    {
        readonly string pageName;
        ProviderSearchViewModel viewModel;

        public ProviderSearchPage()
        {
            pageName = "ProviderSearchPage";
            InitializeComponent();
            AutomationId = pageName;

            NavigationPage.SetBackButtonTitle(this, "");

            // The view model gets this page. The same instance is the binding context and is read
            // by every handler below.
            BindingContext = viewModel = new ProviderSearchViewModel(this);
            // The index is set before the handler is attached, so this assignment does not run
            // ValidateGender; the same order is used for the other two pickers.
            PickerGender.SelectedIndex = 0;
            PickerGender.SelectedIndexChanged += (sender, e) =>
            {
                ValidateGender();
            };

            PickerLanguage.SelectedIndex = 0;
            PickerLanguage.SelectedIndexChanged += (sender, e) =>
            {
                ValidateLanguage();
            };

            PickerSpecialty.SelectedIndex = 0;
            PickerSpecialty.SelectedIndexChanged += (sender, e) =>
            {
                ValidateSpecialty();
            };

            // This receives the reply to OnLocationTapped, where args is the chosen location's Id.
            // For example, args 7 finds the location with Id 7 and copies its Id and its Location
            // text to the view model. Negative ids and a null sender are ignored.
            MessagingCenter.Subscribe<ISelectItemPage, int>(this, "SelectedItemId", (sender, args) =>
            {
                if (sender != null && args > -1)
                {
                    var location = viewModel.ProviderSearchCriteria.LocationList.FirstOrDefault(l => l.Id == args);

                    viewModel.ProviderSearchCriteria.LocationId = location.Id;
                    viewModel.Location = location.Location;
                }
            });
        }

        void OnLocationTapped(object sender, EventArgs args)
        {
            // Checks connectivity before opening the list and shows an alert instead when offline.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                return;
            }

            if (viewModel.ProviderSearchCriteria != null)
            {
                // Turns each location into an Id and Location pair, which SelectItemPage shows
                // under the "Location" title.
                var locationList = viewModel.ProviderSearchCriteria.LocationList.Select(l => new KeyValuePair<int, string>(l.Id, l.Location));
                Navigation.PushModalAsync(new SelectItemPage(locationList, "Location"));
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(pageName);

            try
            {
                // Returns early while a load is already running or when the view model reports
                // nothing more to load, so showing the page again does not fetch twice.
                if (viewModel.IsBusy || !viewModel.CanLoadMore)
                    return;

                if (await viewModel.GetProviderSearchAsync())
                {
                    // Items are added only to an empty picker, so a later successful load cannot
                    // duplicate the entries.
                    if (PickerGender.Items.Count <= 0)
                    {
                        foreach (var gender in viewModel.ProviderSearchCriteria.GenderList)
                        {
                            PickerGender.Items.Add(gender.Value);
                        }
                    }

                    if (PickerSpecialty.Items.Count <= 0)
                    {
                        foreach (var specialty in viewModel.ProviderSearchCriteria.SpecialtyList)
                        {
                            PickerSpecialty.Items.Add(specialty.Name);
                        }
                    }

                    if (PickerLanguage.Items.Count <= 0)
                    {
                        foreach (var language in viewModel.ProviderSearchCriteria.LanguageList)
                        {
                            PickerLanguage.Items.Add(language.Name);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // On any failure, the user sees an alert and the exception is reported as a
                // warning, and the pickers keep whatever they already hold.
                await DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load provider search criteria"), "OK");

                Insights.Report(exception, Insights.Severity.Warning);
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

        /// <summary>
        /// The picker holds only names, so the selected text is looked up by Name to find its Id.
        /// With duplicate names the first match wins, and with no match SpecialtyId stays
        /// unchanged.
        /// </summary>
        void ValidateSpecialty()
        {
            // An index of -1 means nothing is selected, and a null list means the criteria have
            // not been loaded yet.
            if (PickerSpecialty.SelectedIndex < 0 || viewModel.ProviderSearchCriteria.SpecialtyList == null)
                return;

            var selectedSpecialty = PickerSpecialty.Items[PickerSpecialty.SelectedIndex];
            var specialty = viewModel.ProviderSearchCriteria.SpecialtyList.FirstOrDefault(p => p.Name == selectedSpecialty);

            if (specialty != null)
            {
                viewModel.ProviderSearchCriteria.SpecialtyId = specialty.Id;
            }
        }

        void ValidateLanguage()
        {
            if (PickerLanguage.SelectedIndex < 0 || viewModel.ProviderSearchCriteria.LanguageList == null)
                return;

            var selectedLanguage = PickerLanguage.Items[PickerLanguage.SelectedIndex];
            var language = viewModel.ProviderSearchCriteria.LanguageList.FirstOrDefault(p => p.Name == selectedLanguage);

            if (language != null)
            {
                viewModel.ProviderSearchCriteria.LanguageId = language.Id;
            }
        }

        /// <summary>
        /// GenderList holds string pairs, and FirstOrDefault yields the default pair when no Value
        /// matches. For example, selecting "Female" finds the pair whose Value is "Female" and
        /// stores that pair's Key as Gender.
        /// </summary>
        void ValidateGender()
        {
            if (PickerGender.SelectedIndex < 0 || viewModel.ProviderSearchCriteria.GenderList == null)
                return;

            var selectedGender = PickerGender.Items[PickerGender.SelectedIndex];
            var gender = viewModel.ProviderSearchCriteria.GenderList.FirstOrDefault(p => p.Value == selectedGender);

            if (!gender.Equals(default(KeyValuePair<string, string>)) && gender.Value == selectedGender)
            {
                viewModel.ProviderSearchCriteria.Gender = gender.Key;
            }
        }
    }
}
