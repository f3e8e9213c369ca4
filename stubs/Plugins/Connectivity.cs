// Stand-in for Plugin.Connectivity: whether the phone is online.
using Phone;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityStandIn();
    }

    public class ConnectivityStandIn : IConnectivity
    {
        /// <summary>
        /// A settable DeviceState flag, not the real network.
        /// </summary>
        public bool IsConnected => DeviceState.IsConnected;
    }
}
