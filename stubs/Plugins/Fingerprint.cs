// Stand-in for Plugin.Fingerprint: the phone's fingerprint sensor (DeviceState.FingerprintEnrolled).
// Authentication shows the fingerprint dialog on the phone and succeeds when the user touches the
// sensor with an enrolled finger.
using System;
using System.Threading.Tasks;
using Phone;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAvailability
    {
        Available,
        NoApi,
        NoPermission,
        NoFingerprint,
        Unknown
    }

    public enum FingerprintAuthenticationResultStatus
    {
        Succeeded,
        Canceled,
        NotAvailable
    }

    public class FingerprintAuthenticationResult
    {
        public FingerprintAuthenticationResultStatus Status { get; set; }
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; }
        public bool UseDialog { get; set; } = true;
        public bool AllowAlternativeAuthentication { get; set; }
        public string CancelTitle { get; set; }
    }

    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new FingerprintStandIn();

        /// <summary>Where the Android implementation finds the activity to show its dialog on.</summary>
        internal static Func<object> CurrentActivityResolver { get; private set; }
        internal static Type DialogFragmentType { get; private set; }

        /// <summary>
        /// The resolver is only stored here; this stub never calls it and never uses the fragment
        /// type.
        /// </summary>
        public static void SetCurrentActivityResolver(Func<object> resolver)
        {
            CurrentActivityResolver = resolver;
        }

        public static void SetDialogFragmentType<TFragment>()
        {
            DialogFragmentType = typeof(TFragment);
        }
    }

    public class FingerprintStandIn : IFingerprint
    {
        public const string TouchButton = "Touch sensor";

        public async Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            return await GetAvailabilityAsync(allowAlternativeAuthentication) == FingerprintAvailability.Available;
        }

        public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(DeviceState.FingerprintEnrolled ? FingerprintAvailability.Available : FingerprintAvailability.NoFingerprint);
        }

        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
        {
            if (!DeviceState.FingerprintEnrolled)
                return new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable };

            // The phone dialog is shown even when UseDialog is false, and
            // AllowAlternativeAuthentication adds no other way in; in the real Android plugin,
            // UseDialog false leaves the prompt to the app's own UI.
            var answer = await DeviceState.ShowDialog("Fingerprint", authRequestConfig.Reason, TouchButton, authRequestConfig.CancelTitle ?? "Cancel");
            return new FingerprintAuthenticationResult
            {
                Status = answer == TouchButton && DeviceState.FingerprintEnrolled
                    ? FingerprintAuthenticationResultStatus.Succeeded
                    : FingerprintAuthenticationResultStatus.Canceled
            };
        }
    }
}
