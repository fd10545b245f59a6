/*
 * Remote object that lets a client read and replace a TSVIPConfig. The hosting process supplies
 * the real get and set logic by subscribing to the two events.
 */
using System;
using HTSVIPConfigMoudle;

namespace RPCModule
{
    public class RemoteTSVIPConfig : MarshalByRefObject
    {
        /// <summary>
        /// A null lease means the remoting infrastructure never disconnects this instance because
        /// of a timeout.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public delegate TSVIPConfig GetVIPConfig();
        public event GetVIPConfig GetVIPConfigEvnet;
        TSVIPConfig OnGetVIPConfig() 
        {
            // This stays null when no handler is attached, so callers of GetCurrentVIPConfig must
            // handle a null result.
            TSVIPConfig tempVIPConfig = null;
            if (GetVIPConfigEvnet != null)
            {
                tempVIPConfig = GetVIPConfigEvnet();
            }
            return tempVIPConfig;
        }

        public delegate bool SetVIPConfig(TSVIPConfig config);
        public event SetVIPConfig SetVIPConfigEvent;
        bool OnSetVIPConfig(TSVIPConfig config) 
        {
            bool isSucc = false;
            if (SetVIPConfigEvent != null)
            {
                isSucc =  SetVIPConfigEvent(config);
            }
            return isSucc;
        }

        public TSVIPConfig GetCurrentVIPConfig()
        {
            return OnGetVIPConfig();
        }
        public bool SetTSVIPConfig(TSVIPConfig config)
        {
            return OnSetVIPConfig(config);
        }
    }
}
