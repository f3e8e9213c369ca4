/*
 * Wraps one e-visit question result for binding. Type, the general label and the HTML-stripped
 * question label are read live from that result. The answer, the validation flag and the option
 * prompt are held in properties that raise change notices. The constructor picks the prompt from
 * whichever option list the result carries. Public fields keep references to the multi-select and
 * single-select option pages.
 */
using System;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Services;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using Humanizer;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Views.Private;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class NewEVisitQuestionsViewModel : BaseViewModel
    {
        /// <summary>
        /// Replacing this value changes what Type and the labels return, but it raises no change
        /// notice for them, because this is a plain auto-property.
        /// </summary>
        public PostNewEVisitResult NewEVisitQestion { get; set; }
        /// <summary>
        /// Type, GeneralLabel and QuestionLabel read NewEVisitQestion directly, so the constructor
        /// must receive a non-null result.
        /// </summary>
        public string Type
        {
            get
            {
                return NewEVisitQestion.type;
            }
        }
        /// <summary>
        /// Typed as object and never read within this class.
        /// </summary>
        public object QuestionViewCell { get; set; }
        public string GeneralLabel
        {
            get
            {
                return NewEVisitQestion.generalLabel;
            }
        }
        public string QuestionLabel
        {
            get
            {               
                // Shown as plain text, so HTML markup in the label is stripped before display.
                return NewEVisitQestion.questionLabel.StripHtml();
            }
        }
        /// <summary>
        /// Both page fields start null and are not assigned in this class.
        /// </summary>
        public EVSelectMultipleBasePage<CheckBoxOption> CheckBoxOptionsPage;
        public EVSelectItemPage QuestionOptionsPage;


        bool _validationErr;
        public bool ValidationErr
        {
            get { return _validationErr; }
            set { SetProperty(ref _validationErr, value); }
        }

        /// <summary>
        /// Starts as an empty string rather than null, until an answer is set.
        /// </summary>
        string _questionAnswer = "";
        public string QuestionAnswer
        {
            get { return _questionAnswer; }
            set
            {
                SetProperty(ref _questionAnswer, value);
            }
        }

        string _selectOpions = "";
        public string SelectOptions
        {
            get { return _selectOpions; }
            set
            {
                SetProperty(ref _selectOpions, value);
            }
        }


        public NewEVisitQuestionsViewModel(Page page, PostNewEVisitResult newEVisitQestions) : base(page)
        {
            NewEVisitQestion = newEVisitQestions;

            // CheckBoxOptions wins when both option lists are present; with neither, SelectOptions
            // stays empty.
            if(NewEVisitQestion.CheckBoxOptions != null)
            {
                // The plural prompt goes with the check-box list, where several options can be
                // picked.
                SelectOptions = "Select options";
            }
            else if (NewEVisitQestion.QuestionOptions != null)
            {
                SelectOptions = "Select an option";
            }
            
        }

    }

}
