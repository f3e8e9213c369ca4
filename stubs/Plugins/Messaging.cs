// Stand-in for Plugin.Messaging: the phone's dialer and e-mail app; each call is a device action.
using Phone;
using Plugin.Messaging.Abstractions;

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public static class MessagingPlugin
    {
        public static IPhoneCallTask PhoneDialer { get; } = new PhoneCallTask();
        public static IEmailTask EmailMessenger { get; } = new EmailTask();
    }

    public class PhoneCallTask : IPhoneCallTask
    {
        /// <summary>
        /// Always true here, as is CanSendEmail; the real plugin checks whether the device can
        /// place calls or send e-mail.
        /// </summary>
        public bool CanMakePhoneCall => true;

        public void MakePhoneCall(string number, string name = null)
        {
            DeviceState.Report("dialled " + number + (string.IsNullOrEmpty(name) ? "" : " (" + name + ")"));
        }
    }

    public class EmailTask : IEmailTask
    {
        public bool CanSendEmail => true;

        public void SendEmail(string to, string subject, string message)
        {
            DeviceState.Report("e-mail to " + to + " subject \"" + subject + "\"" + (string.IsNullOrEmpty(message) ? "" : ": " + message));
        }
    }
}

namespace Plugin.Messaging.Abstractions
{
    public interface IEmailTask
    {
        bool CanSendEmail { get; }
        void SendEmail(string to, string subject, string message);
    }
}
