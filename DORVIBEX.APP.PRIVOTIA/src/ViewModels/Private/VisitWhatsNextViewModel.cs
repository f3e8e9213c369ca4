/*
 * Sets the page title to "Next Steps" and resolves an IDataStore; it loads nothing and exposes no
 * commands.
 */
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class VisitWhatsNextViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;
        public VisitWhatsNextViewModel(Page page) : base(page)
        {
			Title = "Next Steps";
			dataStore = DependencyService.Get<IDataStore>();
        }

    }
}
