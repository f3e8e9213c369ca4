/*
 * Turns a bound value into an HtmlWebViewSource using its ToString text unchanged as the page
 * markup. Null gives a source with no Html set, and converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class SimpleHtmlSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {            
            var htmlSource = new HtmlWebViewSource();

            if (value != null)
            {
                htmlSource.Html = value.ToString();
            }
               
            return htmlSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
