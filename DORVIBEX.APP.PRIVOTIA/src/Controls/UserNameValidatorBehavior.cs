/*
 * Entry behavior that checks the user name text on every change. IsValid is true for 5 to 25
 * characters with no whitespace, and the text is recolored to TextColorInvalid when invalid. The
 * Entry's own color is captured on the first change and restored when the text becomes valid
 * again.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class UserNameValidatorBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty TextColorInvalidProperty =
            BindableProperty.Create<UserNameValidatorBehavior, Color>(p => p.TextColorInvalid, default(Color));

        /// <summary>
        /// IsValid is read-only to outsiders; only this behavior can set it through the key.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey =
            BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(UserNameValidatorBehavior), false);


        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// "jsmith" matches, "jo" is too short and "john smith" fails because of the space.
        /// </summary>
        private const string unRegex = @"^[\S]{5,25}$";

        /// <summary>
        /// The color is captured once per behavior instance, from the first Entry that raises
        /// TextChanged.
        /// </summary>
        private bool colorSet = false;

        private Color color = Color.Default;

        public static void Init()
        {

        }

        public Color TextColorInvalid
        {
            get { return (Color)GetValue(TextColorInvalidProperty); }
            set { SetValue(TextColorInvalidProperty, value); }
        }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text is checked as empty and so is invalid. A match taking over 250 ms throws
            // RegexMatchTimeoutException.
            IsValid = Regex.IsMatch(e.NewTextValue ?? string.Empty, unRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));

            if (colorSet == false)
            {
                colorSet = true;
                color = ((Entry)sender).TextColor; ;
            }

            ((Entry)sender).TextColor = IsValid ? color : TextColorInvalid;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
