/*
 * Builds and splits the single-line text messages exchanged with the broadcast service. Every line
 * has three '*'-separated fields: Order, Key and Value. The Key is an InstructionSet name, and the
 * Value may hold sub-values separated by '|'. The Create methods build lines starting with "C",
 * and DataAnalysis splits any line into a ProtocolData. The converters parse the Value of service
 * messages into BroadcastData and return null on a wrong value count or an unparsable ID.
 */
using System;

namespace BroadcastModule
{
    class Protocol
    {
        static char[] _chFieldSeparator = new char[] { '*' };
        static char[] _chValueSeparator = new char[] { '|' };
        public static ProtocolData DataAnalysis(string data)
        {
            ProtocolData _ProtocolData = new ProtocolData();
            // A '*' inside a value adds fields, so the whole line is rejected. The argument must
            // be non-null; BroadcastClient checks this before calling.
            string[] fields = data.Split(_chFieldSeparator);
            if (fields.Length == 3)
            {
                _ProtocolData.Order = fields[0];
                _ProtocolData.Key = fields[1];
                _ProtocolData.Value = fields[2];
                return _ProtocolData;
            }
            return null;
        }

        #region 服务器发送给客户端指令参数转换

        /// <summary>
        /// Expects two values, for example "12|u1", which gives BroadcastID 12 and UserName "u1".
        /// The ID goes through UInt32.Parse, so a negative or non-numeric ID lands in the catch and
        /// yields null.
        /// </summary>
        public static BroadcastData UserBroadcastAllowUserRefuseToBroadcastData(string value)
        {
            BroadcastData Result = null;
            try
            {
                string[] values = value.Split(_chValueSeparator);
                if (values.Length == 2)
                {
                    Result = new BroadcastData();
                    Result.BroadcastID = UInt32.Parse(values[0]);
                    Result.UserName = values[1];
                }
            }
            catch (Exception e)
            {
                Result = null;
            }
            return Result;
        }
        /// <summary>
        /// Expects three values, for example "12|u1|u2", which sets BroadcastID, UserName and
        /// TargetUserName in that order.
        /// </summary>
        public static BroadcastData UserSpecifyUserBroadcastAllowUserRefuseToBroadcastData(string value)
        {
            BroadcastData Result = null;
            try
            {
                string[] values = value.Split(_chValueSeparator);
                if (values.Length == 3)
                {
                    Result = new BroadcastData();
                    Result.BroadcastID = UInt32.Parse(values[0]);
                    Result.UserName = values[1];
                    Result.TargetUserName = values[2];
                }
            }
            catch (Exception e)
            {
                Result = null;
            }
            return Result;
        }

        /// <summary>
        /// Expects exactly one value, the broadcast ID; "12|x" has two values and yields null.
        /// </summary>
        public static BroadcastData StopBoradcastToBroadcastData(string value)
        {
            BroadcastData Result = null;
            try
            {
                string[] values = value.Split(_chValueSeparator);
                if (values.Length == 1)
                {
                    Result = new BroadcastData();
                    Result.BroadcastID = UInt32.Parse(values[0]);
                }
            }
            catch (Exception e)
            {
                Result = null;
            }
            return Result;
        }
        #endregion
        #region 客户端发送给服务器指令参数转换
        /// <summary>
        /// Example: user "u1" and session 3 give "C*RequestBroadcast*u1|3". A user name containing
        /// '*' or '|' would shift the fields the service splits on.
        /// </summary>
        public static string CreateControl_RequestBroadcast_DataPackString(string UserName,UInt32 SessionID)
        {
            return "C" + "*" + InstructionSet.RequestBroadcast.ToString() + "*" + UserName + "|" + SessionID.ToString();
        }
        public static string CreateControl_RequestSpecifyTerminalBroadcast_DataPackString(string UserName, UInt32 SessionID, string TargetTerminalMAC)
        {
            // Example: "C*RequestSpecifyTerminalBroadcast*u1|3|" followed by the target MAC.
            return "C" + "*" + InstructionSet.RequestSpecifyTerminalBroadcast.ToString() + "*" + UserName + "|" + SessionID.ToString() + "|" + TargetTerminalMAC;
        }
        
        public static string CreateControl_RequestStopBroadcast_DataPackString(UInt32 SessionID)
        {
            // Example: session 3 gives "C*RequestStopBroadcast*3".
            return "C" + "*" + InstructionSet.RequestStopBroadcast.ToString() + "*" + SessionID.ToString();
        }
        public static string CreateControl_SetBroadcastParameter_DataPackString(UInt32 SessionID, string BroadcastParameterString)
        {
            // Example: session 3 with the 1280x720 preset gives
            // "C*SetBroadcastParameter*3|1280|720|20|32752".
            return "C" + "*" + InstructionSet.SetBroadcastParameter.ToString() + "*" + SessionID.ToString() + "|" + BroadcastParameterString;
        }
        public static string CreateControl_RequestControlBroadcastSound_DataPackString(UInt32 SessionID,bool EnableSound)
        {
            // The Key is ControlBroadcastSound. Example: session 3 with sound on gives
            // "C*ControlBroadcastSound*3|1".
            return "C" + "*" + InstructionSet.ControlBroadcastSound.ToString() + "*" + SessionID.ToString() + "|" + (EnableSound ? 1 : 0);
        }
        public static string CreateControl_ConfigurateBroadcast_DataPackString(UInt32 SessionID,string BroadcastConfigurationString)
        {
            // The Value is just the configuration string, so for example any session gives
            // "C*ConfigurateBroadcast*1|0|1".
            return "C" + "*" + InstructionSet.ConfigurateBroadcast.ToString() + "*" + BroadcastConfigurationString;
        }

        #endregion
    }
    /// <summary>
    /// DataAnalysis overwrites all three defaults whenever it returns an instance.
    /// </summary>
    public class ProtocolData
    {
        public string Order = "";
        public string Key = "";
        public string Value = "";
    }
}
