/*
 * One-way binding converter that turns an int count into a bool, true above zero and false
 * otherwise; ConvertBack always throws NotSupportedException.
 */
using System;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class MultiTriggerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-int value makes this unboxing cast throw.
            if ((int)value > 0)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
