/*
 * WebView subtype carrying a bindable string Uri, default null, held through UriProperty; this
 * class only stores the value and loads nothing itself.
 */
using System;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    public class CustomPdfWebView : WebView
    {
        public static readonly new BindableProperty UriProperty = BindableProperty.Create<CustomPdfWebView, string>(p => p.Uri, default(string));

        public new string Uri
        {
            get { return (string)this.GetValue(UriProperty); }
            set { this.SetValue(UriProperty, value); }
        }
    }
}
