/*
 * Event data that carries a Type, set once by the constructor and exposed read-only through Page.
 */
using System;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    public class WidgetTappedEventArgs : EventArgs
    {
        private Type _page;

        public Type Page
        {
            get { return _page; }
        }

        public WidgetTappedEventArgs(Type page)
        {
            _page = page;
        }
    }
}
