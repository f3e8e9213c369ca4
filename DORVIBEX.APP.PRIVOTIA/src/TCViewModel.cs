/*
 * Backs the terms-and-conditions screen: it shows the text given to the constructor and posts
 * acceptance to the IDataStore through AcceptTCCommand. The command is disabled while IsBusy is
 * set, and ChangeCanExecute is called before and after the request so that bound controls follow.
 * On success it clears the terms-required flag in IStateService, closes the modal and shows the
 * server message. Exceptions go to HandleException first.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class TCViewModel : BaseViewModel, ITermsAndConditions
    {
        readonly IDataStore dataStore;
        private string _TCTxt = "";
        public string TCTxt
        {
            get => _TCTxt;
            set
            {
                SetProperty(ref _TCTxt, value);
            }
        }

        /// <summary>
        /// The caller supplies the terms text; this view model does not fetch it.
        /// </summary>
        public TCViewModel(Page page, string txt) : base(page)
        {
            dataStore = DependencyService.Get<IDataStore>();
            IsNotBusy = true;

            this.TCTxt = txt;
        }

        private Command acceptTCCommand;

        /// <summary>
        /// The command is created lazily so that ChangeCanExecute below targets the same instance
        /// the view bound to.
        /// </summary>
        public Command AcceptTCCommand => acceptTCCommand ?? (acceptTCCommand = new Command(async () => await ExecuteAcceptTCCommand(), () => !IsBusy));

        async Task ExecuteAcceptTCCommand()
        {
            // This is a second guard besides CanExecute, for callers that invoke the command while
            // a request is still running.
            if (IsBusy)
            {
                return;
            }
            if (!CrossConnectivity.Current.IsConnected)
            {
                await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                return;
            }
            IsBusy = true;

            acceptTCCommand.ChangeCanExecute();

            try
            {
                var data = await dataStore.AcceptTermsAndConditionsAsync(new AcceptTCRequest() { HasAccepted = true }, "");

                if (data != null && data.Success)
                {
                    DependencyService.Get<IStateService>().SetTermsAndConditionsRequired(false);
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();

                    await page.DisplayAlert("Terms and Conditions Accepted", data.Message.StripHtml(), "OK");
                }
                else
                {
                    await page.DisplayAlert("Error!", data.Message, "OK");
                }
            }
            catch (System.Exception ex)
            {
                var handled = await HandleException(ex);
                // Only exceptions that HandleException does not deal with get the generic alert
                // and an Insights report.
                if (!handled)
                {
                    await page.DisplayAlert("Error!", "An error occurred during the request. Please try again!", "OK");
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                acceptTCCommand.ChangeCanExecute();
            }
        }
    }
}
