/*
 * Keeps app preferences in the device's persistent key-value store from Plugin.Settings. Each
 * property reads its key with a fallback used when nothing is stored and writes with
 * AddOrUpdateValue, so a value lasts until overwritten. HttpService builds its base address, host
 * and request timeout from DefaultWebApi and TimeoutDefault, and DefaultPass passes through the
 * platform ISecretCipher.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

using System;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        private const string NeedSyncFeedbackKey = "need_sync_feedback";
        private const string LastSyncKey = "last_sync";

        private static readonly bool NeedSyncFeedbackDefault = false;
        /// <summary>
        /// Computed once, when the class is initialized, as 30 days before that moment, so with no
        /// stored LastSync the value is already past the 7-day limit and NeedsSync starts true.
        /// </summary>
        private static readonly DateTime LastSyncDefault = DateTime.Now.AddDays(-30);

        /// <summary>
        /// True when the last sync is more than 7 days before now: a sync 8 days ago gives true,
        /// one 3 days ago gives false.
        /// </summary>
        public static bool NeedsSync { get { return LastSync < DateTime.Now.AddDays(-7); } }
        #endregion

        public static DateTime LastSync
        {
            get { return AppSettings.GetValueOrDefault(LastSyncKey, LastSyncDefault); }
            set { AppSettings.AddOrUpdateValue(LastSyncKey, value); }
        }
        public static bool NeedSyncFeedback
        {
            get
            {
                return AppSettings.GetValueOrDefault(NeedSyncFeedbackKey, NeedSyncFeedbackDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(NeedSyncFeedbackKey, value);
            }
        }

        public static string DefaultUser
        {
            get { return AppSettings.GetValueOrDefault("DefaultUser", string.Empty); }
            set { AppSettings.AddOrUpdateValue("DefaultUser", value); }
        }
        /// <summary>Kept encrypted by the device's ISecretCipher.</summary>
        public static string DefaultPass
        {
            // The cipher is resolved from DependencyService on each access; the getter hands
            // Decrypt the stored text, or an empty string when nothing is stored.
            get { return DependencyService.Get<ISecretCipher>().Decrypt(AppSettings.GetValueOrDefault("DefaultPass", string.Empty)); }
            // The value is encrypted before it is written, so the store holds only the cipher's
            // output.
            set { AppSettings.AddOrUpdateValue("DefaultPass", DependencyService.Get<ISecretCipher>().Encrypt(value)); }
        }
        public static int DefaultWebApiIndex
        {
            get { return AppSettings.GetValueOrDefault("DefaultWebApiIndex", AppConstants.DefaultWebApiIndex_NotSaved); }
            set { AppSettings.AddOrUpdateValue("DefaultWebApiIndex", value); }
        }
        public static string DefaultWebApi
        {
            // With nothing stored, a built-in host name is returned; HttpService reads it once for
            // BaseUrl and Host.
            get { return AppSettings.GetValueOrDefault("DefaultWebApi", "portal.medgroup.example"); }
            set { AppSettings.AddOrUpdateValue("DefaultWebApi", value); }
        }
        public static string WebApi_Dev
        {
            get { return AppSettings.GetValueOrDefault("WebApiKey_Dev", AppConstants.SettingsDefault); }
            set { AppSettings.AddOrUpdateValue("WebApiKey_Dev", value); }
        }
        public static string WebApi_Test
        {
            // Stored under the key "WebApiKey_Stage", not under a key named after the property.
            get { return AppSettings.GetValueOrDefault("WebApiKey_Stage", AppConstants.SettingsDefault); }
            set { AppSettings.AddOrUpdateValue("WebApiKey_Stage", value); }
        }
        public static string WebApi_Prod
        {
            get { return AppSettings.GetValueOrDefault("WebApiKey_Prod", AppConstants.SettingsDefault); }
            set { AppSettings.AddOrUpdateValue("WebApiKey_Prod", value); }
        }
        public static bool SaveUserInfo
        {
            get { return AppSettings.GetValueOrDefault("SaveUserInfo", false); }
            set { AppSettings.AddOrUpdateValue("SaveUserInfo", value); }
        }
        public static bool DebugData
        {
            get { return AppSettings.GetValueOrDefault("DebugData", false); }
            set { AppSettings.AddOrUpdateValue("DebugData", value); }
        }

        public static double TimeoutDefault
        {
            // HttpService reads this as seconds, so the default gives oAuth a 30-second timeout.
            get { return AppSettings.GetValueOrDefault("TimeoutDefault", 30.0); }
            set { AppSettings.AddOrUpdateValue("TimeoutDefault", value); }
        }

        public static bool UseFingerPrintAuth
        {
            // The key text must stay exactly as written, since values saved earlier are found only
            // under it.
            get { return AppSettings.GetValueOrDefault("UseFingerPringAuth", false); }
            set { AppSettings.AddOrUpdateValue("UseFingerPringAuth", value); }
        }
        public static bool UseFaceScanAuth
        {
            get { return AppSettings.GetValueOrDefault("UseFaceScanAuth", false); }
            set { AppSettings.AddOrUpdateValue("UseFaceScanAuth", value); }
        }
    }
}
