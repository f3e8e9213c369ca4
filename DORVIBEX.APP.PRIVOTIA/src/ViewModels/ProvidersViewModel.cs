/*
 * Holds the provider list for the results page. It keeps the reference it is given rather than
 * copying it, so later changes to that collection by its owner show up here.
 */
using System.Collections.ObjectModel;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels
{
    public class ProvidersViewModel : BaseViewModel
    {
        public ObservableCollection<Provider> Providers { get; set; }

        #region Ctor

        public ProvidersViewModel(ObservableCollection<Provider> providers, Page page)
            : base(page)
        {
            Title = "RENMENO Providers";
            Providers = providers;
        }

        #endregion
    }
}
