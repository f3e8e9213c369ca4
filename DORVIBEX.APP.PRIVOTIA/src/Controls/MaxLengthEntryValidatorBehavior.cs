/*
 * Caps an Entry's text length: while attached, it checks each text change and, when the new text
 * is longer than MaxLength, writes back only its first MaxLength characters.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class MaxLengthEntryValidatorBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create("MaxLength",
            typeof(int),
            typeof(MaxLengthEntryValidatorBehavior),
            0, defaultBindingMode: BindingMode.TwoWay);

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }

        private void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // With MaxLength 5, typing "abcdef" sets Text to "abcde". That assignment raises
                // TextChanged again, and this check then stops it because the length now equals
                // MaxLength. The default MaxLength of 0 cuts any non-empty text to empty.
                if (e.NewTextValue.Length > MaxLength)
                {
                    ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
                }
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
