using System;
namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using Plugin.Connectivity;
	using DORVIBEX.APP.PRIVOTIA.Helpers;
	using DORVIBEX.APP.PRIVOTIA.Interfaces;
	using DORVIBEX.APP.PRIVOTIA.Models;
	using Xamarin.Forms;
	using Xamarin;
	using DORVIBEX.APP.PRIVOTIA.Views.Private;

	/// <summary>
	/// E-Visits detail viewmodel
	/// </summary>
    public class EVisitDetailViewModel : BaseViewModel
    {
	    /// <summary>
	    /// Shows one e-visit's messages and posts the member's reply, then rebuilds the message
	    /// list from the server's answer.
	    /// </summary>
	    private IDataStore dataStore;

		Command evisitResponseCommand;

		/// <summary>
		/// Currently selected EvisitListResult
		/// </summary>
		/// <value>The curr evisit.</value>
		public EvisitListResult CurrEvisit { get; set; }
	    
	    /// <summary>
	    /// The boolean deciding if it is a follow up email and will then require a response message
	    /// </summary>
	    /// <value><c>true</c> if is follow up; otherwise, <c>false</c>.</value>
	    public bool IsFollowUp { get; set; }

		/// <summary>
		/// Entry field for a new response
		/// </summary>
		public string EvisitResponseTxt { get; set; }


		/// <summary>
		/// Returns the status of the CurrEvisitListResult
		/// </summary>
		/// <value>The curr evisit status.</value>
	    public string CurrEvisitStatus
	    {
		    get
		    {
			    return CurrEvisit.Status;
		    }
	    }

		/// <summary>
		/// List of EvisistTextViewModels which are converted objects from CurrEvisit.EvisitText
		/// </summary>
		/// <value>The evisit text list.</value>
        public ObservableCollection<EvisitTextViewModel> EvisitTextList { get; set; }

		/// <summary>
		/// Constructor instantiates the EvisitTextList and CurrEvisit with the passed EvisitListResult
		/// </summary>
		/// <param name="evisit">Evisit.</param>
		/// <param name="page">Page.</param>
		public EVisitDetailViewModel(EvisitListResult evisit, Page page) : base(page) {
			dataStore = DependencyService.Get<IDataStore>();
			EvisitTextList = new ObservableCollection<EvisitTextViewModel>();
			// The evisit argument and its EvisitText must be non-null or the constructor throws.
			CurrEvisit = evisit;
			IsFollowUp = evisit.Followup;

			foreach (var evisitText in CurrEvisit.EvisitText) {
				// Every message is tagged with the visit's single provider name, whoever wrote it.
				EvisitTextList.Add(new EvisitTextViewModel(evisitText, CurrEvisit.Provider));
			}
		}

		/// <summary>
		/// Command that posts a new e-visit response
		/// </summary>
		/// <value>The evisit response command.</value>

		public Command EvisitResponseCommand {
			get {
				return evisitResponseCommand ?? (evisitResponseCommand = new Command(
					async (object newEvisitResponse) => await ExecuteEvisitResponseCommand(newEvisitResponse, true),
					(object newEvisitResponse) => { return !IsBusy; }));
			}
		}

		public async Task ExecuteEvisitResponseCommand(object newEvisitResponse, bool refreshList = true)
		{
			// The busy check comes before validation so a repeat tap during a post shows no alert.
			if (IsBusy) return;

			// Check for required field
			if (string.IsNullOrEmpty(EvisitResponseTxt) && !CurrEvisit.Completed && CurrEvisit.Followup) {
				await page.DisplayAlert("Response required", "Please enter a valid response.", "OK");
				return;
			}

			IsBusy = true;
			EvisitResponseCommand.ChangeCanExecute();

			try
			{
				if (!CrossConnectivity.Current.IsConnected)
				{
					await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
					return;
				}
				// The entry and follow-up flag are cleared before the post, so they stay cleared
				// even if it fails.
				IsFollowUp = false;
				EvisitResponseTxt = "";
				EvisitResponseResult newEvisitResult = await dataStore.PostEvisitResponseAsync((EvisitResponse)newEvisitResponse);
				// With refreshList false, or a null result, the old messages stay on screen.
				if (newEvisitResult != null && refreshList) {
					EvisitTextList.Clear();
					IsFollowUp = false;
					foreach (var evisitText in newEvisitResult.EvisitText)
					{
						EvisitTextList.Add(new EvisitTextViewModel(evisitText, newEvisitResult.Provider));
					}
				}

				// Only an EVisitsDetailPage is told the data changed; other page types are
				// skipped.
				EVisitsDetailPage detailPage = page as EVisitsDetailPage;
				if (detailPage != null) {
					await detailPage.NotifyDataLoadedAsync();
				}
			}
			catch (Exception ex)
			{
				if (!await HandleException(ex))
				{
					await page.DisplayAlert("Sorry", $"We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
					Insights.Report(ex);
				}
			}
			finally
			{
				IsBusy = false;
				EvisitResponseCommand.ChangeCanExecute();
			}
		}
    }

	/// <summary>
	/// Evisit text view model.
	/// </summary>
	public class EvisitTextViewModel
	{
		public DateTime Date { get; set; }

		public string Comment { get; set; }

		public string Provider { get; set; }

		public bool ProviderComment { get; set; }

		public EvisitTextViewModel() { }

		public EvisitTextViewModel(EvisitText ev, string provider)
		{
			Date = ev.Date;
			Comment = ev.Comment;
			Provider = provider;
			ProviderComment = ev.ProviderComment;
		}

		/// <summary>
		/// Each read rewrites Comment in place: runs of CRLF become one blank line, then each
		/// "&lt;br /&gt;" becomes CRLF. For example "a\r\n\r\n\r\nb" becomes "a\r\n\r\nb". A null
		/// Comment throws here.
		/// </summary>
		public string CommentTxt
		{
			get
			{
				Comment = System.Text.RegularExpressions.Regex.Replace(Comment, @"(\r\n)+", "\r\n\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.Singleline);
				Comment = Comment.Replace("<br />", "\r\n");
				return Comment;
			}
		}
	}
}
