/*
 * Collects a snapshot of each Ethernet network adapter on the local machine. The snapshot holds
 * identity, link state, speed, IPv4 address, mask, gateway, IPv4 DNS servers and traffic counters.
 * Adapter details come from System.Net.NetworkInformation. Only the DHCP flag is looked up
 * separately through a WMI query, matched to the adapter by its MAC text. The formatted text
 * properties turn the raw numbers into display strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace GetHostInfo
{
    [Serializable]
    public class NetworkInfo
    {
        public string Description = "";
        public string Name = "";
        public long Speed = 0;
        public string Mac = "";
        public string Address = "";
        public string SubMask = "";
        public string GatewayAddress = "";

        /// <summary>
        /// Stays null when the adapter reports no DNS servers at all. It can be an empty list when
        /// the adapter reports servers but none of them is IPv4.
        /// </summary>
        public List<string> DnsAddresses;

        public ulong BytesSent = 0;
        public ulong ByteReceive = 0;

        public bool Status = false;

        public bool EnableDHCP = false;

        /// <summary>
        /// Speed is in bits per second and the integer divisions drop the remainder, so 1000000000
        /// gives "1000Mbps" and 100000 gives "0Mbps".
        /// </summary>
        public string SpeedText
        {
            get
            {
                return (Speed/1000/1000).ToString() + "Mbps";
            }
        }

        public string SentText
        {
            get
            {
                return ConvertData.CapacityToString(BytesSent);
            }
        }

        public string ReceiveText
        {
            get
            {
                return ConvertData.CapacityToString(ByteReceive);
            }
        }

        /// <summary>
        /// Builds one NetworkInfo per Ethernet adapter, including adapters that are down, which
        /// keep Status false. An exception while reading one adapter drops only that adapter. An
        /// exception from enumerating the adapters returns whatever was gathered up to that point.
        /// </summary>
        public static NetworkInfo[] GetAllIEthernetNetworkInfo()
        {
            var nicInfo = new ArrayList();
            try
            {
                foreach (NetworkInterface nice in NetworkInterface.GetAllNetworkInterfaces())
                {
                    try
                    {
                        if (nice.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                        {
                            var mNicInfo = new NetworkInfo();
                            if (nice.OperationalStatus == OperationalStatus.Up)
                            {
                                mNicInfo.Status = true;
                            }

                            mNicInfo.Description = nice.Description;
                            mNicInfo.Name = nice.Name;
                            mNicInfo.Speed = nice.Speed;

                            mNicInfo.Mac = ConvertData.PhysicalAddressToString(nice.GetPhysicalAddress());

                            IPInterfaceProperties ipProperties = nice.GetIPProperties();
                            // Each IPv4 unicast entry overwrites the previous one, so with several
                            // IPv4 addresses the last one listed is the one kept.
                            if (ipProperties.UnicastAddresses.Count > 0)
                            {
                                for (int i = 0; i < ipProperties.UnicastAddresses.Count; i++)
                                {
                                    if (ipProperties.UnicastAddresses[i].Address.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        if (ipProperties.UnicastAddresses[i].Address != null)
                                        {
                                            mNicInfo.Address = ipProperties.UnicastAddresses[i].Address.ToString();
                                        }

                                        if (ipProperties.UnicastAddresses[i].IPv4Mask != null)
                                        {
                                            mNicInfo.SubMask = ipProperties.UnicastAddresses[i].IPv4Mask.ToString();
                                        }
                                    }
                                }
                            }

                            // Only the first gateway is recorded, even if it is not an IPv4
                            // address.
                            if (ipProperties.GatewayAddresses.Count > 0)
                            {
                                if (ipProperties.GatewayAddresses[0].Address != null)
                                {
                                    mNicInfo.GatewayAddress = ipProperties.GatewayAddresses[0].Address.ToString();
                                }
                            }

                            int nDns = ipProperties.DnsAddresses.Count;
                            if (nDns > 0)
                            {
                                mNicInfo.DnsAddresses = new List<string>();
                                for (int i = 0; i < nDns; i++)
                                {
                                    if (ipProperties.DnsAddresses[i].AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        mNicInfo.DnsAddresses.Add(ipProperties.DnsAddresses[i].ToString());
                                    }
                                }
                            }

                            mNicInfo.BytesSent = (ulong)nice.GetIPv4Statistics().BytesSent;
                            mNicInfo.ByteReceive = (ulong)nice.GetIPv4Statistics().BytesReceived;

                            // This runs one full WMI query for every Ethernet adapter, so its cost
                            // grows with the number of adapters.
                            mNicInfo.EnableDHCP = IsEnableDHCP(mNicInfo.Mac);

                            nicInfo.Add(mNicInfo);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
            // The ArrayList holds only NetworkInfo items, so converting it to a typed array cannot
            // fail on element type.
            return (NetworkInfo[])nicInfo.ToArray(typeof(NetworkInfo));
        }

        /// <summary>
        /// Scans every Win32_NetworkAdapterConfiguration row on the local machine, because the
        /// scope is null. It reads DHCPEnabled from the first row whose MACAddress equals the given
        /// text, ignoring case. It returns false when no row matches, the value does not parse, or
        /// the query fails. A null collection from the query lands in the catch.
        /// </summary>
        public static bool IsEnableDHCP(string mac) 
        {
            var enableDhcp = false;
            try
            {
                var queryCollection = WMIPicker.GetQueryCollection("SELECT * FROM Win32_NetworkAdapterConfiguration", null);

                foreach (ManagementObject manage in queryCollection)
                {
                    if (manage["MACAddress"] != null)
                    {
                        var mac2 = manage["MACAddress"].ToString();
                        if (mac.ToUpper() == mac2.ToUpper())
                        {
                            if (manage["DHCPEnabled"] != null)
                            {
                                // A failed parse leaves enableDhcp false and the loop keeps
                                // looking for another row with the same MAC.
                                if (bool.TryParse(manage["DHCPEnabled"].ToString(), out enableDhcp))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return enableDhcp;
        }
    }
}
