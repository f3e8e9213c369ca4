/*
 * Shows a bound value's ToString text in upper case, turning null into an empty string. ToUpper
 * uses the current culture, and converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class ToUppercaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value != null)
            {
                return value.ToString().ToUpper();
            }

            return string.Empty;
        }

       

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
