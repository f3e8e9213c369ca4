// Stand-in for Plugin.Toasts: a toast is shown on the phone as a device action.
using System;
using System.Threading.Tasks;
using Phone;
using Plugin.Toasts;

[assembly: Xamarin.Forms.Dependency(typeof(ToastNotificator))]

namespace Plugin.Toasts
{
    public enum ToastNotificationType
    {
        Info,
        Success,
        Error,
        Warning
    }

    public interface IToastNotificator
    {
        Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration);
        void HideAll();
    }

    public class ToastNotificator : IToastNotificator
    {
        /// <summary>Shows the toast; true once it is shown.</summary>
        public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration)
        {
            DeviceState.Report("toast (" + type + ", " + duration.TotalSeconds + " s): " + title + ": " + description);
            return Task.FromResult(true);
        }

        public void HideAll()
        {
            DeviceState.Report("toasts hidden");
        }
    }
}
