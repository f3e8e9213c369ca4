/*
 * Wraps bound text in an HTML page for a WebView. The text is HTML-decoded first, so encoded
 * markup becomes real markup. Then http links and email addresses are turned into anchors. A null
 * value gives a source with no Html set, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class HtmlSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var htmlSource = new HtmlWebViewSource();

            Regex rUri = new Regex(@"(http:\/\/([\w.]+\/?)[^\s<]*)", RegexOptions.IgnoreCase | RegexOptions.None);
            Regex rEmail = new Regex(@"([a-zA-Z_0-9.-]+\@[a-zA-Z_0-9.-]+\.\w+)", RegexOptions.IgnoreCase | RegexOptions.None);


            if (value != null)
            {
                string updatedValue = string.Format("<html><body>{0}</body></html>", WebUtility.HtmlDecode(value.ToString()));
                updatedValue = rUri.Replace(updatedValue, "<a href=\"$1\" target=\"_blank\">$1</a>");
                // This runs after the link step, so an address inside a link's text is also
                // wrapped.
                updatedValue = rEmail.Replace(updatedValue, "<a href=mailto:$1>$1</a>");

              
                htmlSource.Html = updatedValue;
            }
            return htmlSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
