/*
 * Drives the provider search form. GetProviderSearchAsync loads starting criteria from the data
 * store and copies their LastName into the bindable LastName. SearchProviderCommand copies
 * LastName back, queries providers and, when any are found, pushes a ProvidersPage over the shared
 * Providers collection. ResetSearchCommand clears the form. Gender and the language, location and
 * specialty ids are read only from ProviderSearchCriteria, while the index properties and Location
 * hold the display state that ResetFields resets alongside them. IsBusy is the single re-entrancy
 * guard for loading, searching and resetting.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Views;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class ProviderSearchViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// GetProviderSearchAsync sets this to "Loading..." and a search sets it to "Searching
        /// providers...", so one busy indicator can show either text.
        /// </summary>
        private string message = "Loading...";
        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

        /// <summary>
        /// Must be non-null whenever search or reset runs, because both dereference it directly. It
        /// starts as an empty ProviderSearch and is replaced wholesale by GetProviderSearchAsync.
        /// </summary>
        public ProviderSearch ProviderSearchCriteria { get; set; }

        private string lastName = string.Empty;
        public string LastName
        {
            get { return lastName; }
            set { SetProperty(ref lastName, value); }
        }

        /// <summary>
        /// GenderIndex, LanguageIndex and SpecialtyIndex are set to -1 by ResetFields alongside
        /// clearing the matching criteria fields.
        /// </summary>
        private int genderIndex;
        public int GenderIndex
        {
            get { return genderIndex; }
            set { SetProperty(ref genderIndex, value); }
        }

        private int languageIndex;
        public int LanguageIndex
        {
            get { return languageIndex; }
            set { SetProperty(ref languageIndex, value); }
        }

        private int specialtyIndex;
        public int SpecialtyIndex
        {
            get { return specialtyIndex; }
            set { SetProperty(ref specialtyIndex, value); }
        }

        /// <summary>
        /// "Select one" is the placeholder that ResetFields restores together with LocationId 0.
        /// </summary>
        private string location = "Select one";
        public string Location
        {
            get { return location; }
            set { SetProperty(ref location, value); }
        }

        public ObservableCollection<Provider> Providers { get; set; }

        #endregion

        #region Services

        private IDataStore dataStore;

        #endregion

        #region Commands

        /// <summary>
        /// Load Search Criteria Command
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetProviderSearchAsync()
        {

            // Message is reset before the busy check, so even a call rejected as busy overwrites
            // it.
            Message = "Loading...";

            // Returns false when busy, offline or failing. It returns true only after the criteria
            // have loaded.
            if (IsBusy)
                return false;

            IsBusy = true;
            IsNotBusy = false;

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return false;
                }

                ProviderSearchCriteria = await dataStore.GetProviderSearchAsync();
                // The criteria object is replaced, so LastName is copied from it to keep the bound
                // field in step.
                LastName = ProviderSearchCriteria.LastName;

                CanLoadMore = false;
                return true;
            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", String.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load Provider Search criteria"), "OK");
                Insights.Report(ex);
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
            }

            // Only reached after the catch block, so any exception yields false.
            return false;
        }

        /// <summary>
        /// Search Provider Command
        /// </summary>
        private Command searchProviderCommand;
        public Command SearchProviderCommand
        {
            get
            {
                return searchProviderCommand ??
                    (searchProviderCommand = new Command(
                        async () =>
                        {
                            await ExecuteSearchProviderCommand();
                        },
                        () =>
                        {
                            return !IsBusy;
                        })
                    );
            }
        }

        async Task ExecuteSearchProviderCommand()
        {
            // Unlike the other commands, the offline and empty-query checks run before IsBusy is
            // set and outside the try. They neither disable the command nor reach the catch.
            if (IsBusy)
                return;

            if (!CrossConnectivity.Current.IsConnected)
            {
                await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                return;
            }

            // Rejects the query only when every criterion is blank: LastName and Gender null or
            // whitespace, and all three ids zero or below. For example, LastName "  " with
            // SpecialtyId 3 passes because one id is positive. LastName here is the view model's,
            // not the criteria's.
            if (string.IsNullOrWhiteSpace(LastName)
                && string.IsNullOrWhiteSpace(ProviderSearchCriteria.Gender)
                && ProviderSearchCriteria.LanguageId <= 0
                && ProviderSearchCriteria.LocationId <= 0
                && ProviderSearchCriteria.SpecialtyId <= 0)
            {
                await page.DisplayAlert("No Providers Found", "Please refine your search and try again.", "OK");
                return;
            }

            Message = "Searching providers...";

            IsBusy = true;

            SearchProviderCommand.ChangeCanExecute();

            try
            {
                // Writes the edited last name into the kept criteria, so a later search or reset
                // starts from what was last searched.
                ProviderSearchCriteria.LastName = LastName;
                // Builds a separate ProviderSearchCriteria from the ProviderSearch fields, so the
                // store receives a different object from the one the form keeps editing.
                var data = await dataStore.GetProvidersAsync(new ProviderSearchCriteria() { LastName = ProviderSearchCriteria.LastName, Gender = ProviderSearchCriteria.Gender, LanguageId = ProviderSearchCriteria.LanguageId, LocationId = ProviderSearchCriteria.LocationId, SpecialtyId = ProviderSearchCriteria.SpecialtyId });
                // The same Providers instance is passed to ProvidersPage. A later search clears
                // and refills the list that an already pushed results page holds.
                Providers.Clear();
                foreach (var item in data)
                    Providers.Add(item);
                // An empty result shows the same alert as a query with no criteria.
                if (Providers.Count > 0)
                    await page.Navigation.PushAsync(new ProvidersPage(Providers));
                else
                    await page.DisplayAlert("No Providers Found", "Please refine your search and try again.", "OK");
            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                Insights.Report(ex);
            }
            finally
            {
                IsBusy = false;
                SearchProviderCommand.ChangeCanExecute();
            }
        }
        /// <summary>
        /// Reset Fields Command
        /// </summary>
        private Command resetSearchCommand;
        public Command ResetSearchCommand
        {
            get
            {
                return resetSearchCommand ??
                    (resetSearchCommand = new Command(
                        async () =>
                        {
                            await ExecuteResetSearchCommand();
                        },
                        () =>
                        {
                            return !IsBusy;
                        })
                    );
            }
        }

        async Task ExecuteResetSearchCommand()
        {
            if (IsBusy)
                return;

            // Reset takes the busy guard too, so it cannot run during a load or search.
            IsBusy = true;

            ResetSearchCommand.ChangeCanExecute();

            try
            {
                ResetFields();
            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                Insights.Report(ex);
            }
            finally
            {
                IsBusy = false;
                ResetSearchCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Clears each display value together with its criteria field: index -1 with Gender empty
        /// or id 0, and "Select one" with LocationId 0. The result is exactly the all-blank state
        /// the search check rejects.
        /// </summary>
        void ResetFields()
        {
            LastName = string.Empty;

            GenderIndex = -1;
            ProviderSearchCriteria.Gender = string.Empty;

            Location = "Select one";
            ProviderSearchCriteria.LocationId = 0;

            SpecialtyIndex = -1;
            ProviderSearchCriteria.SpecialtyId = 0;

            LanguageIndex = -1;
            ProviderSearchCriteria.LanguageId = 0;
        }

        #endregion

        #region Ctor

        public ProviderSearchViewModel(Page page)
            : base(page)
        {
            Title = "Provider Search";
            dataStore = DependencyService.Get<IDataStore>();
            // An empty criteria object lets search and reset run before GetProviderSearchAsync has
            // finished.
            ProviderSearchCriteria = new ProviderSearch();
            Providers = new ObservableCollection<Provider>();
        }

        #endregion


    }
}
