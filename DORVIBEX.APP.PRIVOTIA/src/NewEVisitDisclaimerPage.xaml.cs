/*
 * Modal page that shows the disclaimer text through its view model and reports the user's choice
 * over MessagingCenter. Accepting sends an accepted message and closes the modal. Cancelling sends
 * a cancelled message and leaves navigation to the view model's return command.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;

namespace DORVIBEX.APP.PRIVOTIA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewEVisitDisclaimerPage : ContentPage, INewEVisitDisclaimer
    {
        private readonly string pageName;
		private NewEVisitDisclaimerViewModel viewModel;

        public NewEVisitDisclaimerPage (string txt)
		{
            Title = "Disclaimer";
            InitializeComponent ();
            // The runtime class name serves both as the UI-test AutomationId and as the stored
            // page name.
            AutomationId = pageName = this.GetType().Name;

            BindingContext = viewModel = new NewEVisitDisclaimerViewModel(this, txt);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public async void OnAccepted(object sender, EventArgs e)
        {
            // The sender is typed as INewEVisitDisclaimer, so only subscribers registered for that
            // sender type receive the message.
            MessagingCenter.Send(this as INewEVisitDisclaimer, "NewEVisitDisclaimerAccepted");
            Navigation.PopModalAsync();
        }

        public async void OnCancelled(object sender, EventArgs e)
        {
            MessagingCenter.Send(this as INewEVisitDisclaimer, "NewEVisitDisclaimerCancelled");
            viewModel.ReturnToEVisitListCommand.Execute(this);
        }
    }
}
