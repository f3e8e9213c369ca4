// Stand-in for Android.Views.Window and WindowManagerFlags (Mono.Android): the activity's window
// and its flags (Secure: the screen may not be captured).
using System;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        Secure = 0x2000
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            Flags = (Flags & ~mask) | (flags & mask);
        }
    }
}
