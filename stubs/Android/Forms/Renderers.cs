// Stand-in for Xamarin.Forms.Platform.Android's renderers (Xamarin.Forms, Android platform):
// ViewRenderer, LabelRenderer, WebViewRenderer and ElementChangedEventArgs, the types the app's
// renderers derive from. The phone shows the screen as text from the Xamarin.Forms elements, so
// it creates no renderer and no native view.
using System;
using System.ComponentModel;
using NativeView = global::Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> where TView : View where TNativeView : NativeView
    {
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
    }
}
