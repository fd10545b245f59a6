using System;

namespace HTSVIPConfigMoudle
{
    /// <summary>
    /// A server's VIP settings. It crosses .NET Remoting (RPCModule.RemoteTSVIPConfig) by value,
    /// so it is serializable. Callers use only its two constructors; it carries no settings yet.
    /// </summary>
    [Serializable]
    public class TSVIPConfig
    {
        public TSVIPConfig()
        {
        }

        /// <summary>
        /// Service1 calls this copy constructor when it stores a set config. With no fields there
        /// is nothing to copy.
        /// </summary>
        public TSVIPConfig(TSVIPConfig config)
        {
        }
    }
}
