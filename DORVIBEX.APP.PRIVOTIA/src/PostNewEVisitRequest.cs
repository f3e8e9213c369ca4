/*
 * Plain data classes for one eVisit question: survey, category and provider ids, label text, the
 * answer, a required flag and two option lists. Newtonsoft.Json writes the properties under these
 * exact names, lower-case ones included.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using Newtonsoft.Json;


namespace DORVIBEX.APP.PRIVOTIA
{
    public class PostNewEVisitResult
    {
        public int id { get; set; }
        public string type { get; set; }
        public int surveyId { get; set; }
        public int categoryId { get; set; }
        public int providerId { get; set; }
        public string providerName { get; set; }
        public string generalLabel { get; set; }
        public int questionNbr { get; set; }
        public string questionLabel { get; set; }
        public string questionAnswer { get; set; }
        public bool isRequired { get; set; }
        /// <summary>
        /// No initializer, so either list stays null when the JSON leaves it out.
        /// </summary>
        public List<CheckBoxOption> CheckBoxOptions { get; set; }
        public List<QuestionOption> QuestionOptions { get; set; }
    }

    public class CheckBoxOption
    {
        public int id { get; set; }
        public string option { get; set; }
        public bool selected { get; set; }
    }

    public class QuestionOption
    {
        public int id { get; set; }
        public string option { get; set; }
        public bool selected { get; set; }
    }
}
