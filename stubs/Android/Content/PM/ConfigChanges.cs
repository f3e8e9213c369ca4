// Stand-in for Android.Content.PM.ConfigChanges (Mono.Android): the configuration changes an
// activity handles itself (values of android:configChanges).
using System;

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        Orientation = 0x80,
        UiMode = 0x200,
        ScreenSize = 0x400
    }
}
