/*
 * Maps a bool to one of two settable objects for bindings. A non-bool value converts to null, and
 * converting back treats only a string equal to TrueValue as true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class BooleanToObjectConverter : IValueConverter
    {
        public object TrueValue { get; set; }
        public object FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
                return null;
            return (bool)value? TrueValue: FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var source = value as string;

            if (source == null)
                return false;

            // Any string not equal to TrueValue, including one equal to FalseValue, gives false.
            return source.Equals(TrueValue);
        }
    }
}
