using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Assistant.Net
{
    /// <summary>
    /// This machine's network state.
    /// </summary>
    public class NetworkInfo
    {
        /// <summary>
        /// IPv4 address of the first working network adapter (loopback and tunnels left out);
        /// "" when there is none.
        /// </summary>
        public static string GetLocalIp()
        {
            // The order GetAllNetworkInterfaces returns decides which adapter wins when several
            // qualify.
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                // An adapter that is down, loopback or a tunnel is skipped even if it holds an
                // IPv4 address.
                if (adapter.OperationalStatus != OperationalStatus.Up
                    || adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback
                    || adapter.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
                {
                    // IPv6 addresses are passed over, and the first IPv4 address in the adapter's
                    // list is returned.
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return address.Address.ToString();
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Whether any network adapter other than loopback and tunnels is up.
        /// </summary>
        public static bool ConnectedNetwork()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
