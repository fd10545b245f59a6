/*
 * Builds and parses the ASCII text packets exchanged with terminals. An outgoing packet is a kind
 * letter ('C' for control, 'R' for response), a '*', a command key, another '*', and a value whose
 * fields are joined by '|'. DataAnalysis splits an incoming packet on '*' into order, key and
 * value. The StringTo methods then split that value on '|', checking the field count before
 * building credentials, DeviceData or DeviceParameter.
 */
using System;
using System.Text;
using System.Net.Sockets;
using Assistant;
using LanguageManage;

namespace DeviceManageModule
{
    /// <summary>
    /// 通信协议
    /// </summary>
    internal class DeviceProtocol
    {
        private Char[] _ch = new char[] { '*' };
        private Char[] _chValue = new char[] { '|' };

        public DeviceProtocol()
        {

        }

        /// <summary>
        /// Produces "R*OK*". The trailing '*' leaves an empty third part, so splitting on '*' still
        /// yields three items with an empty value.
        /// </summary>
        public Byte[] CreateResponse_Ok_DataPack()
        {
            return Encoding.ASCII.GetBytes("R*OK*");
        }

        public Byte[] CreateResponse_Error_DataPack(String strError)
        {
            return Encoding.ASCII.GetBytes("R*Error*" + strError);
        }

        public Byte[] CreateControl_DeviceShutdown_DataPack()
        {
            return Encoding.ASCII.GetBytes("C*DeviceShutdown*");
        }

        public Byte[] CreateControl_DeviceStandby_DataPack(String strStatus)
        {
            return Encoding.ASCII.GetBytes("C*DeviceStandby*" + strStatus);
        }

        public Byte[] CreateControl_DeviceRestart_DataPack()
        {
            return Encoding.ASCII.GetBytes("C*DeviceRestart*");
        }

        /// <summary>
        /// User name and password are joined by '|', the layout StringToDomainUserData expects, so
        /// a '|' inside either value shifts the fields. Encoding.ASCII turns any non-ASCII
        /// character into '?'.
        /// </summary>
        public Byte[] CreateControl_SessionConnection_DataPack(String strUserName, String strPassword)
        {
            return Encoding.ASCII.GetBytes("C*SessionConnection*" + strUserName + "|" + strPassword);
        }

        /// <summary>
        /// Four '|'-separated fields in the order server IP, device MAC, user name, password.
        /// </summary>
        public Byte[] CreateControl_SessionConnectionByMac_DataPack(String strServerIp, String strDeviceMac, String strUserName, String strPassword)
        {
            return Encoding.ASCII.GetBytes("C*SessionConnectionByMac*" + strServerIp + "|" + strDeviceMac + "|" + strUserName + "|" + strPassword);
        }

        public Byte[] CreateControl_GetDeviceState_DataPack()
        {
            return Encoding.ASCII.GetBytes("C*GetDeviceState*");
        }

        public Byte[] CreateControl_GetDeviceParameter_DataPack()
        {
            return Encoding.ASCII.GetBytes("C*GetDeviceParameter*");
        }

        public Byte[] CreateControl_ControlXDS_DataPack(string mac, int start)
        {
            return Encoding.ASCII.GetBytes("C*XdsControlByMac*" + mac + "|" + start);
        }

        public Byte[] CreateControl_SetResolutionRatio_DataPack(String strResolutionRatio)
        {
            return Encoding.ASCII.GetBytes("C*ResolutionRatio*" + strResolutionRatio);
        }

        /// <summary>
        /// Integer values are appended as decimal text, e.g. 60 gives "C*RefreshHz*60".
        /// </summary>
        public Byte[] CreateControl_SetRefreshHz_DataPack(Int32 nRefreshHz)
        {
            return Encoding.ASCII.GetBytes("C*RefreshHz*" + nRefreshHz);
        }

        public Byte[] CreateControl_SetColourDepth_DataPack(Int32 nColourDepth)
        {
            return Encoding.ASCII.GetBytes("C*ColourDepth*" + nColourDepth);
        }

        public Byte[] CreateControl_SetVolume_DataPack(Int32 nVolume)
        {
            return Encoding.ASCII.GetBytes("C*Volume*" + nVolume);
        }

        public Byte[] CreateControl_SetBackground_DataPack(String strBackground)
        {
            return Encoding.ASCII.GetBytes("C*Background*" + strBackground);
        }

        public Byte[] CreateControl_SetUsbIsAvailable_DataPack(int state)
        {
            string strOrder = "C*UsbIsAvailable*" + state.ToString();
            return Encoding.ASCII.GetBytes(strOrder);
        }

        public Byte[] CreateControl_RequestDeviceLogin(String ip)
        {
            return Encoding.ASCII.GetBytes("C*RequestDeviceLogin*" + ip);
        }

        public Byte[] CreateControl_SetRDPVersion_DataPack(String strRDPVersion)
        {
            return Encoding.ASCII.GetBytes("C*RdpVersion*" + strRDPVersion);
        }

        public Byte[] CreateControl_SetDeviceName_DataPack(String strNewDeviceName)
        {
            return Encoding.ASCII.GetBytes("C*ClientName*" + strNewDeviceName);
        }

        public Byte[] CreateControl_SetLanguage_DataPack(Int32 language)
        {
            return Encoding.ASCII.GetBytes("C*SetLanguage*" + language);
        }

        /// <summary>
        /// Decodes only the first nSize bytes and requires exactly three '*'-separated parts.
        /// "C*GetDeviceState*" gives "C", "GetDeviceState" and "", while a value containing '*'
        /// returns null instead of a partial result. A non-null result always has IsReceiveOk true.
        /// </summary>
        public DeviceProtocolData DataAnalysis(string strIp, byte[] bytes, int nSize)
        {
            DeviceProtocolData data = new DeviceProtocolData();
            data.Ip = strIp;

            string[] strItems = Encoding.ASCII.GetString(bytes, 0, nSize).Split(_ch);
            if (strItems.Length == 3)
            {
                data.IsReceiveOk = true;
                data.Order = strItems[0];
                data.Key = strItems[1];
                data.Value = strItems[2];
                return data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Succeeds only with exactly two '|' parts. "user|pass" fills both refs and returns true,
        /// while "user" or "user|pa|ss" returns false and leaves both refs unchanged.
        /// </summary>
        public Boolean StringToDomainUserData(string strValue, ref String strDomianUserName, ref String strDomianUserPassword)
        {
            Char[] chs = new char[] { '|' };
            string[] items = strValue.Split(chs);
            if (items.Length == 2)
            {
                strDomianUserName = items[0];
                strDomianUserPassword = items[1];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Five fields use the five-argument DeviceData constructor and six use the six-argument
        /// one; any other count returns null.
        /// </summary>
        public DeviceData StringToDeviceData(string strValue)
        {
            Char[] chs = new char[] { '|' };
            string[] items = strValue.Split(chs);
            if (items.Length == 5)
            {
                return new DeviceData(items[0], items[1], items[2], items[3], items[4]);
            }
            else if (items.Length == 6)
            {
                return new DeviceData(items[0], items[1], items[2], items[3], items[4], items[5]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Expects exactly seven fields: the first five build the DeviceData, the sixth is the
        /// logged-in user name and the seventh is the connection flag.
        /// </summary>
        public DeviceData StringToDeviceStateData(string strValue)
        {
            Char[] chs = new char[] { '|' };
            string[] items = strValue.Split(chs);

            if (items.Length == 7)
            {
                DeviceData deviceData = new DeviceData(items[0], items[1], items[2], items[3], items[4]);
                deviceData.LoginUserName = items[5];
                // Only the exact, case-sensitive text "Connect" maps to Login. Every other value,
                // including an empty one, gives NotLogin, so Fail and Escape are never produced
                // here.
                if (items[6].Equals("Connect"))
                {
                    deviceData.DeviceState = DeviceStateEnum.Login;
                }
                else
                {
                    deviceData.DeviceState = DeviceStateEnum.NotLogin;
                }
                // Whenever a seven-field report parses, the receive time is stamped from the local
                // clock and the device is marked as on the network.
                deviceData.LastReceiveDataTime = DateTime.Now;
                deviceData.IsConnectNetwork = true;
                return deviceData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts 8, 9 or 10 fields. Eight carry resolution, refresh rate, colour depth, volume,
        /// background, USB state, RDP version and exe path. Nine add a leading MAC, and ten also
        /// add a language after the resolution. The shared index walks the fields in that order.
        /// </summary>
        public DeviceParameter StringToDeviceParameter(string strValue)
        {
            DeviceParameter deviceParameter = new DeviceParameter();
            Char[] chs = new char[] { '|' };
            string[] items = strValue.Split(chs);
            if (items.Length != 8 && items.Length != 9 && items.Length != 10)
            {   // 长度不匹配
                return null;
            }
            int index = 0;
            if (items.Length >= 9)
            {
                deviceParameter.MAC = items[index++];
            }
            deviceParameter.ResolutionRatioStr = items[index++];
            if (items.Length == 10)
            {
                // If the text is not a LanguageEnum name or number, TryParse leaves Language at
                // the enum's default value.
                Enum.TryParse<LanguageEnum>(items[index++], out deviceParameter.Language);
            }
            // A non-numeric field here makes Int32.Parse throw FormatException, whereas a wrong
            // field count returns null.
            deviceParameter.RefreshHzN = Int32.Parse(items[index++]);
            deviceParameter.ColourDepthN = Int32.Parse(items[index++]);
            deviceParameter.VolumeN = Int32.Parse(items[index++]);
            // Any non-zero value, e.g. 1 or 2, means true; only 0 means false.
            deviceParameter.BackgroundB = Int32.Parse(items[index++]) == 0 ? false : true;
            deviceParameter.SetUsbState(Int32.Parse(items[index++]));
            deviceParameter.RDPVersion = items[index++];
            deviceParameter.ExePath = items[index++];
            return deviceParameter;
        }

        public string[] StringToStrings(string strValue)
        {
            Char[] charMsg = new char[] { '|' };
            return strValue.Split(charMsg);
        }
    }

    /// <summary>
    /// Holds one parsed packet: Order is the kind letter, Key the command name and Value the raw
    /// '|'-joined payload. Ip is the sender address, which SetTerminalLogoProtocol.DataAnalysis
    /// leaves null.
    /// </summary>
    internal class DeviceProtocolData
    {
        public string Ip;
        public Boolean IsReceiveOk;
        public string Order;
        public string Key;
        public string Value;
    }
}
