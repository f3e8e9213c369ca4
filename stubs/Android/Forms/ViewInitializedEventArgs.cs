// Stand-in for Xamarin.Forms.ViewInitializedEventArgs (Xamarin.Forms, Android platform): a
// Xamarin.Forms view and the native view made for it.
using System;

namespace Xamarin.Forms
{
    public class ViewInitializedEventArgs : EventArgs
    {
        public VisualElement View { get; internal set; }
        public global::Android.Views.View NativeView { get; internal set; }
    }
}
