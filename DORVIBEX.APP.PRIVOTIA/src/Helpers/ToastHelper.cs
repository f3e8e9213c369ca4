/*
 * Shows toast notifications through the IToastNotificator service, resolved from DependencyService
 * on every call. The four Toast methods differ only in the notification type, take the duration in
 * whole seconds, and return the bool that Notify yields; ToastClear hides every visible toast.
 */
using Plugin.Toasts;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    public static class ToastHelper
    {
        public static async Task<bool> ToastError(string title, string message, int duration)
        {
            // A duration of 3 becomes a three-second TimeSpan; the int parameter cannot express
            // fractions of a second.
            var result = await DependencyService.Get<IToastNotificator>().Notify(ToastNotificationType.Error, title, message, TimeSpan.FromSeconds(duration));
            return result;
        }
        public static async Task<bool> ToastInfo(string title, string message, int duration)
        {
            var result = await DependencyService.Get<IToastNotificator>().Notify(ToastNotificationType.Info, title, message, TimeSpan.FromSeconds(duration));
            return result;
        }
        public static async Task<bool> ToastSuccess(string title, string message, int duration)
        {
            var result = await DependencyService.Get<IToastNotificator>().Notify(ToastNotificationType.Success, title, message, TimeSpan.FromSeconds(duration));
            return result;
        }
        public static async Task<bool> ToastWarning(string title, string message, int duration)
        {
            var result = await DependencyService.Get<IToastNotificator>().Notify(ToastNotificationType.Warning, title, message, TimeSpan.FromSeconds(duration));
            return result;
        }
        public static void ToastClear()
        {
            DependencyService.Get<IToastNotificator>().HideAll();
        }
    }
}
