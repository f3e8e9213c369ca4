/*
 * Shows a visit summary list that its view model builds, and routes each tapped row to an alert, a
 * disclosure page, a detail page, a document open or an immunization history page. The row's view
 * model type name decides which of these happens. SetCurrentVisit hands in the appointment details
 * and runs the summary command. OnAppearing re-checks the login and updates the hosting tab's
 * title. It reruns the same command only when the list is empty and no load is in progress.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitSummaryPage : ContentPage
    {
        #region Members

        /// <summary>
        /// Holds the runtime type name, which is also used as AutomationId and passed to analytics
        /// on every appearance.
        /// </summary>
        readonly string pageName;
        VisitSummaryViewModel viewModel;
        /// <summary>
        /// Optional hosting tab page; when set, its Title is overwritten with the view model's
        /// title each time this page appears.
        /// </summary>
        TabbedPage parent;

        #endregion

        #region Constructor

        public VisitSummaryPage(TabbedPage tabParent = null)
        {
            InitializeComponent();
            // Both values become "VisitSummaryPage", the class's own type name.
            pageName = AutomationId = GetType().Name;

            parent = tabParent;

            NavigationPage.SetBackButtonTitle(this, "");
            // The view model receives this page and serves as the binding context, so Title can
            // only be read after it is constructed.
            BindingContext = viewModel = new VisitSummaryViewModel(this);
            Title = viewModel.Title;

            //Icon is only set on iOS
            if (Device.OS == TargetPlatform.iOS)
                Icon = "ic_summary.png";
        }

        #endregion

        public async Task SetCurrentVisit(AppointmentDetails details)
        {
            // The details are assigned before the command executes, so the summary is built for
            // this appointment.
            viewModel.AppDetails = details;

            //If we receive the AppointmentInformation call list.
            //This function is responsible for evaluating all the contents of the visit to return a view list of elements necessary for the summary interface
            viewModel.GetVisitSummaryCommand.Execute(null);
        }

        protected async void OnItemSelected(object sender, EventArgs e)
        {
            // Every branch below resets SelectedItem to null; if that reset raises this handler
            // again, this check ends the second call.
            if (VSListView.SelectedItem == null)
                return;

            // Rows are matched by simple type name strings, so any other type name falls to the
            // default case and only has its selection cleared.
            switch (VSListView.SelectedItem.GetType().Name)
            {
                //Disclosure display popup alert
                case "VSVitalsViewModel":
                    var vsVitalVM = VSListView.SelectedItem as VSVitalsViewModel;
                    // When the row or its Vitals is null, the selection stays set and no alert
                    // appears.
                    if (vsVitalVM != null && vsVitalVM.Vitals != null)
                    {
                        var message = vsVitalVM.Vitals.vitalExclaimer;
                        if (string.IsNullOrEmpty(message))
                        {
                            message =
                                "Your most recent vital readings are listed below. You can see how many of your readings compare to standard normal ranges by showing each vital history. Of course, what's 'normal' varies for every individual. Please consult your doctor to best determine what is truly normal for you.";
                        }
                        
                        // The selection is cleared before awaiting, so the same row can be tapped
                        // again once the alert is dismissed.
                        VSListView.SelectedItem = null;
                        await Application.Current.MainPage.DisplayAlert("", message, "OK");
                    }
                    break;
                    
                //Disclosure display disclosure page
                case "VSVitalsBPViewModel":
                    var vsVitalBPVM = VSListView.SelectedItem as VSVitalsBPViewModel;
                    if (vsVitalBPVM != null)
                    {
                        VSListView.SelectedItem = null;
                        // The disclosure page gets only the blood pressure text from the row's
                        // Vitals.
                        await Navigation.PushAsync(new VitalsDisclosure(vsVitalBPVM.Vitals.bloodPressureExclaimer));
                    }
                    break;
                    
                //Disclosure display disclosure page
                case "VSVitalsBMIViewModel":
                    var vsVitalBMIVM = VSListView.SelectedItem as VSVitalsBMIViewModel;
                    if (vsVitalBMIVM != null)
                    {
                        VSListView.SelectedItem = null;
                        await Navigation.PushAsync(new VitalsDisclosure(vsVitalBMIVM.Vitals.bmiExclaimer));
                    }
                    break;

                //Disclosure navigates to single non-blood vitals page
                case "VSVitalsDetailViewModel":
                    var item = VSListView.SelectedItem as VSVitalsDetailViewModel;
                    if (item != null)
                    {
                        VSListView.SelectedItem = null;
                        await Navigation.PushAsync(new VitalsDetailsPage(item));
                    }
                    break;
                    
                //Open result document by accession number, otherwise show result details
                case "VSResultsDetailViewModel":
                    var VSResultsDetailVM = VSListView.SelectedItem as VSResultsDetailViewModel;
                    if (VSResultsDetailVM != null)
                    {
                        VSListView.SelectedItem = null;

                        // A document takes precedence: when both Document and ResultDetail are
                        // set, only the file opens, by accession number through the page view
                        // model's command.
                        if(VSResultsDetailVM.VisitResult.Document != null)
                        {
                            viewModel.OpenFileCommand.Execute(VSResultsDetailVM.VisitResult.Document.accessionNumber);
                        }
                        else if(VSResultsDetailVM.VisitResult.ResultDetail != null)
                        {
                            await Navigation.PushAsync(new ResultDetailsPage(VSResultsDetailVM.VisitResult.ResultDetail.activityId));
                        }
                    }
                    break;
                    
                //Disclosure navigates to immunization history
                case "VSImmunizationsViewModel":
                    var VSImmunizationsVM = VSListView.SelectedItem as VSImmunizationsViewModel;
                    // Unlike the other cases, the selection is cleared here before the null check.
                    VSListView.SelectedItem = null;
                    
                    // The history page opens only for three or more immunizations; with a count of
                    // 2 the tap just clears the selection.
                    if (VSImmunizationsVM != null && VSImmunizationsVM.Immunizations.Count() > 2)
                    {
                        await Navigation.PushAsync(new VSImmunizationsPage(VSImmunizationsVM));
                    }
                    break;

                default:
                    VSListView.SelectedItem = null;
                    break;
            }
        }

        protected async void OnSubmit(object sender, EventArgs e)
        {

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // For example, when this page sits inside a tab container, the container's Title
            // becomes the view model's Title.
            if (parent != null)
                parent.Title = viewModel.Title;

            AnalyticsHelper.LogOnAppearing(pageName);

            // When logged out, a stored token is treated as an expired session: the token is
            // cleared and an alert shown, and with no token the pop happens silently.
            if (!App.IsLoggedIn)
            {
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                // Pops the main page's navigation stack with animation rather than this page's own
                // Navigation.
                await Application.Current.MainPage.Navigation.PopToRootAsync(true);
            }

            //If the table of contents already has values, we do not pull the Rest API call again and leave function.
            if (viewModel.VisitSummaryList.Count > 0 || viewModel.IsBusy)
                return;

            //If we receive the AppointmentInformation call list.
            //This function is responsible for evaluating all the contents of the visit to return a view list of elements necessary for the summary interface
            viewModel.GetVisitSummaryCommand.Execute(null);
        }
    }
}
