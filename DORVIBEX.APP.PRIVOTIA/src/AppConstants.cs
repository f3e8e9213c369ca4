/*
 * Holds app-wide fixed values: theme colors and a font, settings key names with their default
 * values, the web API host for each environment, contact details, a phone-number pattern and auth
 * option keys. Every member is a const or static readonly field, so nothing here changes at run
 * time. Const values are compiled into the code that uses them, so changing one needs that code
 * rebuilt.
 */
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    /// <summary>
    /// A place for constants related to app customization and themeing, etc.
    /// </summary>
    public static class AppConstants
    {
        // Colors
        public static readonly Color PrimaryColor = Color.FromHex("#9C27B0");
        public static readonly Color PrimaryDarkColor = Color.FromHex("#6A037C");
        public static readonly Color LightDarkColor = Color.FromHex("#E1BEE7");
        public static readonly Color AccentColor = Color.FromHex("#9C27B0");
        public static readonly Color MainBackgroundColor = Color.FromHex("#EFEFEF");
        /// <summary>
        /// Device.OnPlatform gets the same value for iOS, Android and Windows Phone, so this font
        /// is size 10 on every platform.
        /// </summary>
        public static readonly Font TertiaryTitleFont = Font.SystemFontOfSize(Device.OnPlatform<int>(10, 10, 10));
        public static readonly string SettingsDefault = string.Empty;
        /// <summary>
        /// -1 lies below any valid list index, so it can't be mistaken for a real one such as
        /// DefaultWebApiIndexValue of 2.
        /// </summary>
        public static readonly int DefaultWebApiIndex_NotSaved = -1;
        public static readonly double AndroidStackLayoutSpacing = -6;
        public static readonly int VisitSummaryImmunizationMax = 3;

        // Plugin.Setings keys
        public const string FeedBackEmail = "feedback@clinic.example";
        public const string CustomerSupportEmail = "support@clinic.example";
        public const string CustomerSupportPhone = "(555)555-0100";
        public const string BaseUrlFormat = "https://{0}/";
        public const string DefaultWebApiIndex = "DefaultWebApiIndex";
        public const string DefaultWebApiKey = "DefaultWebApi";
        /// <summary>
        /// Accepts ten digits grouped 3-3-4, with optional parentheses round the first group and an
        /// optional dash, dot or space between groups, so "(123) 456-7890", "123.456.7890" and
        /// "1234567890" all match.
        /// </summary>
        public static readonly string PhoneNumRegex = @"^\(?([0-9]{3})\)?[-. ]?([0-9]{3})[-. ]?([0-9]{4})$";        

        //Defaults
        public const string DefaultWebApiValue= "portal.clinic.example";
        public const int DefaultWebApiIndexValue = 2;

        //DEV Dashboard settings
        public const string WebApiKey_Dev = "WebApiKey_Dev";
        public const string WebApiValue_Dev = "portaltest.clinic.example";

        //TEST Dashboard settings
        public const string WebApiKey_Test = "WebApiKey_Stage";
        public const string WebApiValue_Test = "portalstage.clinic.example";

        //PROD Dashboard settings
        public const string WebApiKey_Prod = "WebApiKey_Prod";
        public const string WebApiValue_Prod = "portal.clinic.example";

        public const string DefaultUser = "DefaultUser";
        public const string DefaultPass = "DefaultPass";
        public const double LASLatitude = 36.114647;
        public const double LASLongitude = -115.172813;
        public const string SaveUserInfo = "SaveUserInfo";
        public const string DebugData = "DebugData";
        public const string TimeoutDefaultStr = "TimeoutDefault";
        public const int TimeoutDefault = 30;
        public const string UseFingerPrintAuth = "UseFingerPringAuth";
        public const string UseFaceScanAuth = "UseFaceScanAuth";
    }
}
