/*
 * Shows a list of e-visit questions and lets the user answer them before sending. Tapping a
 * question with options opens a picker page. The picker reports back through MessagingCenter, and
 * the handler marks the chosen options on the question and shows a short summary of them.
 * Submitting checks every required question and runs the view model's submit command only when
 * none fail. The lifecycle overrides log analytics events and send a user who is not logged in
 * back to the root page.
 */
using DORVIBEX.APP.PRIVOTIA.ViewModels.Private;
using Xamarin.Forms;
using Insights = Xamarin.Insights;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using System.Collections.Generic;
using System.Linq;
using DORVIBEX.APP.PRIVOTIA.Controls;
using System;
using Newtonsoft.Json;
using Humanizer;

namespace DORVIBEX.APP.PRIVOTIA.Views.Private
{
    public partial class NewEVisitPage : ContentPage
    {
        /// <summary>
        /// Set in the constructor and used both as the AutomationId and as the name passed to every
        /// analytics call.
        /// </summary>
        readonly string pageName;
        private NewEVisitViewModel viewModel;

        public NewEVisitPage(IEnumerable<PostNewEVisitResult> postNewEVisitResults)
        {
            pageName = "NewEvisitPage";
            InitializeComponent();

            AutomationId = pageName;

            // The same view model instance backs the bindings and is read by the selection and
            // submit handlers below.
            BindingContext = viewModel = new NewEVisitViewModel(this, postNewEVisitResults);

            MessagesListView.ItemSelected += OnEVSelected;
        }

        protected async void OnEVSelected(object sender, EventArgs e)
        {
            try
            {
                // Clearing SelectedItem further down raises ItemSelected again, and this check
                // ends that second call.
                if (MessagesListView.SelectedItem == null)
                    return;

                // Stored so that the picker callbacks, which run later, update the question that
                // was tapped.
                viewModel.CurrQuestion = MessagesListView.SelectedItem as NewEVisitQuestionsViewModel;
                // Clearing the selection lets the same row be tapped again.
                MessagesListView.SelectedItem = null;

                var question = viewModel.CurrQuestion.NewEVisitQestion;

                // When a question has both kinds of options, the checkbox list is the one used.
                if (question.CheckBoxOptions != null && question.CheckBoxOptions.Count > 0)
                {
                    // The picker page is kept on the question, so earlier ticks are still shown
                    // when the user comes back to it.
                    if (viewModel.CurrQuestion.CheckBoxOptionsPage == null)
                    {
                        viewModel.CurrQuestion.CheckBoxOptionsPage = new EVSelectMultipleBasePage<CheckBoxOption>(question.CheckBoxOptions) { Title = "Select all that apply" };
                    }

                    // Subscribed before the page is pushed, and it removes itself once it has run,
                    // so it handles a single close of the picker.
                    MessagingCenter.Subscribe<IEVSelectMultipleBasePage>(this, "EVSelectMultipleBasePageDisappeared", async (IEVSelectMultipleBasePage msgSender) =>
                    {
                        if (viewModel.CurrQuestion.CheckBoxOptionsPage != null)
                        {
                            viewModel.CurrQuestion.SelectOptions = "";
                            var selections = viewModel.CurrQuestion.CheckBoxOptionsPage.GetSelection();

                            // All flags are cleared and then set again from the current selection,
                            // so options the user unticked no longer count as selected.
                            foreach (var c in question.CheckBoxOptions)
                            {
                                c.selected = false;
                            }

                            var opts = "";

                            if ((selections != null) && (selections.Count > 0))
                            {
                                foreach (var sel in selections)
                                {
                                    // For example, the selections "Fever" and "Cough" build
                                    // "Fever, Cough, ". That text is then cut to at most 45
                                    // characters for display.
                                    opts += sel.option + ", ";

                                    // The option is matched by id, so the flag lands on the
                                    // question's own option objects, which OnSubmit reads.
                                    question.CheckBoxOptions.Find(c => { return c.id == sel.id; }).selected = true;
                                }

                                viewModel.CurrQuestion.SelectOptions = opts.Truncate(45);
                                viewModel.CurrQuestion.ValidationErr = false;
                            }
                            else
                            {
                                // With nothing ticked, the placeholder text is shown again and
                                // ValidationErr keeps its previous value.
                                viewModel.CurrQuestion.SelectOptions = "Select options";
                            }
                        }

                        MessagingCenter.Unsubscribe<IEVSelectMultipleBasePage>(this, "EVSelectMultipleBasePageDisappeared");
                    });

                    await Navigation.PushAsync(viewModel.CurrQuestion.CheckBoxOptionsPage);
                }
                else if (question.QuestionOptions != null && question.QuestionOptions.Count > 0)
                {
                    if (viewModel.CurrQuestion.QuestionOptionsPage == null)
                    {
                        viewModel.CurrQuestion.QuestionOptionsPage = new EVSelectItemPage(question.QuestionOptions) { Title = "Check all that apply" };
                    }

                    // Removing any earlier subscription first keeps repeated taps from stacking
                    // handlers.
                    MessagingCenter.Unsubscribe<EVSelectItemPage, int>(this, "EVSelectedItemId");
                    // The int sent with the message is not read. The chosen option is taken from
                    // the picker page's SelectedOption instead.
                    MessagingCenter.Subscribe<EVSelectItemPage, int>(this, "EVSelectedItemId", async (EVSelectItemPage optSender, int args) =>
                    {
                        if (viewModel.CurrQuestion.QuestionOptionsPage != null)
                        {
                           viewModel.CurrQuestion.SelectOptions = viewModel.CurrQuestion.QuestionOptionsPage.SelectedOption.option.Truncate(45);

                            foreach (var c in question.QuestionOptions)
                            {
                                c.selected = false;
                            }

                            question.QuestionOptions.Find(c => { return c.id == viewModel.CurrQuestion.QuestionOptionsPage.SelectedOption.id; }).selected = true;

                            viewModel.CurrQuestion.ValidationErr = false;
                        }

                        MessagingCenter.Unsubscribe<EVSelectItemPage, int>(this, "EVSelectedItemId");
                    });

                    // This picker is shown modally, while the checkbox picker is pushed onto the
                    // navigation stack.
                    await Navigation.PushModalAsync(viewModel.CurrQuestion.QuestionOptionsPage, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the selection flow produces a generic alert and is reported
                // to Insights.
                await DisplayAlert("Error!", "An error occurred during the request. Please try again!", "OK");
                Insights.Report(ex);
            }
        }

        /// <summary>
        /// Counts required questions that fail validation; the form is sent only when that count is
        /// zero. Questions that are not required are not checked.
        /// </summary>
        protected async void OnSubmit(object sender, EventArgs e)
        {
            var invalidCount = 0;

            // Answers are copied for every question. Validation only runs for questions marked
            // required.
            foreach (var question in viewModel.NewEVisitQuestions)
            {
                var bSelected = false;

                // Text typed in any question (fill-in or "with free text") goes into the result sent.
                question.NewEVisitQestion.questionAnswer = question.QuestionAnswer;

                if (question.NewEVisitQestion.isRequired)
                {
                    // First expects a result entry whose id matches the question, and throws if
                    // none exists.
                    var vQuestion = viewModel.PostNewEVisitResults.First(query => query.id == question.NewEVisitQestion.id);

                    vQuestion.questionAnswer = question.NewEVisitQestion.questionAnswer;
                    
                    // A FillIn question counts as answered when its typed text is not empty.
                    if (question.Type == "FillIn")
                    {                                
                        vQuestion.questionAnswer = question.QuestionAnswer;
                        // Both the question and its result entry must be FillIn, and the answer
                        // must be non-empty.
                        if ((vQuestion.type == "FillIn") && (!string.IsNullOrEmpty(vQuestion.questionAnswer)))
                        {
                            bSelected = true;
                            question.ValidationErr = false;
                        }
                        else
                        {
                            question.ValidationErr = true;
                        }
                    }

                    // The result's option list decides whether this check happens, but the
                    // selected flags are read from the question's own options, which the picker
                    // callbacks set.
                    if (vQuestion.CheckBoxOptions != null && vQuestion.CheckBoxOptions.Count>0)
                    {
                        foreach (var cb in question.NewEVisitQestion.CheckBoxOptions)
                        {
                            if (cb.selected)
                            {
                                bSelected = true;
                            }
                        }
                    }

                    if (vQuestion.QuestionOptions != null && vQuestion.QuestionOptions.Count > 0)
                    {
                        foreach (var qo in question.NewEVisitQestion.QuestionOptions)
                        {
                            if (qo.selected)
                            {
                                bSelected = true;
                            }
                        }
                    }

                    // For example, a required checkbox question with no option ticked leaves
                    // bSelected false. It is flagged, invalidCount becomes 1, and nothing is
                    // submitted.
                    if(!bSelected)
                    {
                        question.ValidationErr = true;                        
                    }

                    // ValidationErr can also still be true from an earlier check, because the
                    // option pickers clear it only when a choice is made.
                    if(question.ValidationErr)                   {
                        invalidCount++;
                    }
                }
            }

            if (invalidCount == 0)
            {
                // The button is disabled while the command runs. Execute returns when the
                // command's handler returns, and the button is enabled again at that point.
                SubmitBtn.IsEnabled = false;

                viewModel.SubmitCommand.Execute(null);

                SubmitBtn.IsEnabled = true;
            }
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();

            AnalyticsHelper.LogOnAppearing(pageName);

            // A stored token is cleared, with a session-expired alert, only when one exists. The
            // user is returned to the root page either way.
            if (!App.IsLoggedIn)
            {
                if (!string.IsNullOrEmpty(App.Token))
                {
                    App.ClearToken();
                    await DisplayAlert("Session Expired", "Your session has expired. Please login again.", "OK");
                }

                // Navigation goes through the application's main page rather than this page's own
                // stack.
                await Application.Current.MainPage.Navigation.PopToRootAsync();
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

            // Parent is passed along so the log can record what this page was attached to.
            AnalyticsHelper.LogOnParentSet(Parent, pageName);
        }
    }
}
