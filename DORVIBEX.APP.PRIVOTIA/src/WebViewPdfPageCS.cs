/*
 * Builds a page that shows the given file in a PDF web view filling the page, titled with the
 * file's name.
 */
using System;
using System.IO;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA
{
	public class WebViewPdfPageCS : ContentPage
	{
		public WebViewPdfPageCS(string fileUri)
		{
			AutomationId = "ResultDetailsPage";

			// The title is only the last path segment, so "docs/a.pdf" gives "a.pdf".
			Title = Path.GetFileName(fileUri);

			var webview = new StackLayout {

				Children = {
					new CustomPdfWebView {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Uri = fileUri
					}
				}
			};

			this.Content = webview;
		}
	}
}
