/*
 * Editor behavior that truncates text longer than MaxLength. It hooks TextChanged on attach and
 * unhooks it on detach. MaxLength defaults to 0, which reduces any non-empty text to empty.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class MaxLengthEditorValidatorBehavior : Behavior<Editor>
    {
        public static readonly BindableProperty MaxLengthProperty =
       BindableProperty.Create("MaxLength", typeof(int), typeof(MaxLengthEditorValidatorBehavior), 0);

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        protected override void OnAttachedTo(Editor bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }

        void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue != null && e.NewTextValue.Length > 0)
            {
                // With MaxLength 5, "abcdefg" is cut to "abcde". Setting Text raises TextChanged
                // again, and the shorter text then passes this check, so there is no loop.
                if (e.NewTextValue.Length > MaxLength)
                {
                    ((Editor)sender).Text = e.NewTextValue.Substring(0, MaxLength);
                }
            }
        }
        protected override void OnDetachingFrom(Editor bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
