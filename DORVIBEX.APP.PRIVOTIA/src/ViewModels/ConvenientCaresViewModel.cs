/*
 * Reuses the urgent care list view model for convenient care sites; only the title and the data
 * source change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    /// <summary>
    /// The urgent care list, loaded with the convenient care sites.
    /// </summary>
    public class ConvenientCaresViewModel : UrgentCaresViewModel
    {
        /// <summary>
        /// These are aliases of the inherited collections, so bindings under either name see the
        /// same items.
        /// </summary>
        public ObservableCollection<UrgentCare> ConvenientCares { get { return UrgentCares; } }
        public ObservableCollection<UrgentCare> OrderedConvenientCares { get { return OrderedUrgentCares; } }

        public ConvenientCaresViewModel(Page page) : base(page)
        {
            Title = "Convenient Cares";
        }

        public Task<bool> GetConvenientCaresAsync()
        {
            return GetUrgentCaresAsync();
        }

        /// <summary>
        /// Overrides the base class's source of sites, so its loading fetches from the data store's
        /// convenient care call.
        /// </summary>
        protected override async Task<IEnumerable<UrgentCare>> LoadCaresAsync()
        {
            return await DependencyService.Get<IDataStore>().GetConvenientCaresAsync();
        }
    }
}
