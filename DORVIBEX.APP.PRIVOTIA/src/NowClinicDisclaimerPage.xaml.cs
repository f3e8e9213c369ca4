/*
 * Modal disclaimer page: accepting broadcasts a launch message to ILaunchNowClinic subscribers and
 * closes the page, while cancelling only closes it.
 */
using System;

using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA
{
    public partial class NowClinicDisclaimerPage : ContentPage, ILaunchNowClinic
    {
        public NowClinicDisclaimerPage()
        {
            InitializeComponent();

            AutomationId = GetType().Name;
        }

        public async void OnAccepted(object sender, EventArgs e)
        {
            // The message goes out before the modal is popped, and cancelling sends nothing, so
            // subscribers hear only of acceptance.
            MessagingCenter.Send<ILaunchNowClinic>(this, "LaunchNowClinicAccepted");
            Navigation.PopModalAsync();
        }

        public async void OnCancelled(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
