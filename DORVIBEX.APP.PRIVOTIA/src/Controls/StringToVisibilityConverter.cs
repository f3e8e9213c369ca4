using System;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    /// <summary>
    /// Returns a bool, not a visibility value. The result is true for a non-empty string and false
    /// for null or "". A non-string value makes the cast throw. Works one way only.
    /// </summary>
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {

            var stringValue = (string)value;

            bool hasText = false;
            if (stringValue != null)
                hasText = !string.IsNullOrEmpty(stringValue);

            return hasText;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
