// Stand-in for Plugin.LocalNotifications: schedules notifications on the phone
// (DeviceState.Notifications); the phone shows them when due.
using System;
using Phone;
using Plugin.LocalNotifications.Abstractions;

namespace Plugin.LocalNotifications.Abstractions
{
    public interface ILocalNotifications
    {
        void Show(string title, string body, int id, DateTime notifyTime);
        void Cancel(int id);
    }
}

namespace Plugin.LocalNotifications
{
    public static class CrossLocalNotifications
    {
        public static ILocalNotifications Current { get; } = new LocalNotificationsStandIn();
    }

    public class LocalNotificationsStandIn : ILocalNotifications
    {
        /// <summary>Schedules the notification; one with the same id is replaced.</summary>
        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            lock (DeviceState.Notifications)
                DeviceState.Notifications[id] = new DeviceState.Notification { Id = id, Title = title, Body = body, When = notifyTime };
        }

        public void Cancel(int id)
        {
            lock (DeviceState.Notifications)
                DeviceState.Notifications.Remove(id);
        }
    }
}
