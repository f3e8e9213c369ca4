/*
 * Backs the disclaimer page by holding the disclaimer text passed in at construction and exposing
 * one command that leaves the page. The command closes the modal page and then pops one page off
 * the main page's navigation stack. Errors from either step go to HandleException first. Only when
 * it returns false is the user shown an alert and the error reported to Insights.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin;
using DORVIBEX.APP.PRIVOTIA.ViewModels;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class NewEVisitDisclaimerViewModel : BaseViewModel
    {
        Command returnToEVisitListCommand;

        public string DisclaimerTxt { set; get; }
        
        public NewEVisitDisclaimerViewModel (Page page, string txt) : base (page)
        {
            this.DisclaimerTxt = txt;
        }
            
        
        public Command ReturnToEVisitListCommand { 
            // The command is created on first access and reused. Its CanExecute reads IsBusy, so
            // it is disabled while the base model reports busy.
            get { return returnToEVisitListCommand ?? (returnToEVisitListCommand = new Command (async () => await ExecuteReturnToEVisitListCommand (), () => {
                return !IsBusy;
            })); } 
        }

        async Task ExecuteReturnToEVisitListCommand ()
        {
            // This guard stops a second run if the command is invoked while IsBusy is true, even
            // though CanExecute would normally block it.
            if (IsBusy )
                return;

			this.IsRefreshing = true;

			this.ReturnToEVisitListCommand.ChangeCanExecute ();

			try {
				// The modal is closed before the second pop, so that pop acts on the main page's
				// regular stack.
				await Application.Current.MainPage.Navigation.PopModalAsync();
				await Application.Current.MainPage.Navigation.PopAsync();

			} catch (Exception ex) {
				if (!await HandleException (ex)) {
					await page.DisplayAlert ("Sorry", "We are experiencing issues at the moment. " + 
						"Please wait a few minutes and try again.", "OK");

					Insights.Report (ex, Xamarin.Insights.Severity.Warning);
				}
                
			} finally {
				this.IsRefreshing = false;
				// CanExecute is evaluated again whether the pops succeed or fail.
				this.ReturnToEVisitListCommand.ChangeCanExecute ();               
			}
		}
    }
}
