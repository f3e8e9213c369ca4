/*
 * Tests an entry's text against an e-mail pattern on every change and publishes the outcome in the
 * read-only IsValid. It then recolours the text, using the entry's own colour while valid.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    /// <summary>
    /// Flags an entry whose text is not an e-mail address by showing it in TextColorInvalid.
    /// </summary>
    public class EmailValidatorBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty TextColorInvalidProperty =
            BindableProperty.Create("TextColorInvalid", typeof(Color), typeof(EmailValidatorBehavior), default(Color));

        private static readonly BindablePropertyKey IsValidPropertyKey =
            BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(EmailValidatorBehavior), false);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        private const string emailRegex = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        private Color? validColor;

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
            var entry = (Entry)sender;
            // Null text counts as empty and so is invalid; a match taking longer than 250 ms
            // throws instead of returning.
            IsValid = Regex.IsMatch(e.NewTextValue ?? string.Empty, emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            // The colour is captured on the first change, before any recolouring, so the entry's
            // own colour comes back once the text is valid.
            if (validColor == null)
                validColor = entry.TextColor;
            entry.TextColor = IsValid ? validColor.Value : TextColorInvalid;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
