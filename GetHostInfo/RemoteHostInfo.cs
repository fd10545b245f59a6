/*
 * Exposes uptime and network adapter data of the machine it runs on to remote callers, through
 * .NET Remoting.
 */
using System;
using System.Management;
using System.Runtime;

namespace GetHostInfo
{
    /// <summary>
    /// A remote object to provide Server Host Information
    /// </summary>
    public class RemoteHostInfo : MarshalByRefObject
    {
        /// <summary>
        /// Returning null gives the remoted object an infinite lease, so it is not disconnected
        /// after an idle period.
        /// </summary>
        public override object  InitializeLifetimeService()
        {
            return null;
        }

        public ulong GetSystemUptime()
        {
            return (ulong)(uint)Environment.TickCount;
        }

        public NetworkInfo[] GetNetworkInfo()
        {
            return NetworkInfo.GetAllIEthernetNetworkInfo();
        }
    }
}
