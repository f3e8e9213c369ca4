// Stand-in for Plugin.DeviceInfo: the phone is an Android 8.1 handset; its id is made once and
// kept on the phone's storage ("device.json").
using System;
using Phone;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Unknown,
        Android,
        iOS,
        Windows
    }

    public interface IDeviceInfo
    {
        Platform Platform { get; }
        string Version { get; }
        Version VersionNumber { get; }
        string Model { get; }
        string Id { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new DeviceInfoStandIn();
    }

    public class DeviceInfoStandIn : IDeviceInfo
    {
        /// <summary>
        /// Platform, version and model are fixed in this stub; the real plugin reports those of the
        /// device it runs on.
        /// </summary>
        public Platform Platform => Platform.Android;
        public string Version => "8.1";
        public Version VersionNumber => new Version(8, 1);
        public string Model => "Pixel 2";

        public string Id
        {
            get
            {
                lock (this)
                {
                    var values = DeviceState.Load<string>("device");
                    string id;
                    if (!values.TryGetValue("id", out id))
                    {
                        id = Guid.NewGuid().ToString("N").Substring(0, 16);
                        values["id"] = id;
                        DeviceState.Save("device", values);
                    }
                    return id;
                }
            }
        }
    }
}
