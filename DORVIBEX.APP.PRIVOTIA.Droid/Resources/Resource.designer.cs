// Generated the way aapt generates it from Resources/: the ids of the app's resources.
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int FaceId = 0x7f020000;
            public const int fingerprint = 0x7f020001;
            public const int home_banner = 0x7f020002;
            public const int ic_action_account_circle = 0x7f020003;
            public const int ic_action_lock = 0x7f020004;
            public const int ic_action_reset = 0x7f020005;
            public const int ic_action_send = 0x7f020006;
            public const int ic_cancelled = 0x7f020007;
            public const int ic_contact_info = 0x7f020008;
            public const int ic_convenient1 = 0x7f020009;
            public const int ic_history = 0x7f02000a;
            public const int ic_info = 0x7f02000b;
            public const int ic_invoice = 0x7f02000c;
            public const int ic_launcher = 0x7f02000d;
            public const int ic_location = 0x7f02000e;
            public const int ic_next = 0x7f02000f;
            public const int ic_payment = 0x7f020010;
            public const int ic_summary = 0x7f020011;
            public const int ic_urgent = 0x7f020012;
            public const int ic_vitals = 0x7f020013;
            public const int icon = 0x7f020014;
            public const int invoice = 0x7f020015;
            public const int phone = 0x7f020016;
            public const int plus = 0x7f020017;
        }

        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f040000;
        }

        public partial class Xml
        {
            public const int file_paths = 0x7f050000;
        }
    }
}
