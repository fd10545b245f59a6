/*
 * Builds and parses the text packets of the broadcast protocol. Each packet is UTF-8 text of three
 * fields split by '*': a type letter ("C" for control packets, "R" for responses), the instruction
 * text, and a value whose parts are split by '|'. DataAnalysis splits a received packet into a
 * DeviceProtocolData. The value-parsing methods each take such a value string, check its part
 * count and parse its numbers, reporting failure by returning null or false instead of throwing.
 */
using System;
using System.Text;
using Assistant.CommonType;
namespace PririVio
{
    /// <summary>
    /// One parsed packet; DataAnalysis returns an instance only when the packet has exactly three
    /// fields.
    /// </summary>
    class DeviceProtocolData
    {
        public string Ip;//Current IP
        /// <summary>
        /// Set true only by DataAnalysis, which returns null instead of an instance with this
        /// false.
        /// </summary>
        public bool IsReceiveOk;// By judging whether the packet is received packets
        /// <summary>
        /// First '*' field, "C" or "R" in packets built by Protocol.
        /// </summary>
        public string Order;//Command
        /// <summary>
        /// Second field, the instruction text.
        /// </summary>
        public string Key;//Key
        /// <summary>
        /// Third field, the '|'-separated value, possibly empty.
        /// </summary>
        public string Value;//Value

        public DeviceProtocolData()
        {

        }
    }

    /// <summary>
    /// Every builder concatenates the type letter, the instruction text and the value with the
    /// separators below; every value parser splits on '|', requires an exact part count and maps
    /// any parse exception to a null or false result.
    /// </summary>
    internal class Protocol
    {
        // 创建响应包 Ok
        public static byte[] CreateResponse_Ok_DataPack()
        {
            // Encodes the string form as UTF-8, the encoding DataAnalysis decodes with.
            return Encoding.UTF8.GetBytes(CreateResponse_Ok_DataPackString());
        }

        // 创建响应包 Error
        public static byte[] CreateResponse_Error_DataPack(string strError = "")
        {
            return Encoding.UTF8.GetBytes(CreateResponse_Error_DataPackString(strError));
        }

        // 创建控制包 广播
        public static byte[] CreateControl_Broadcast_DataPack(long BroadcastID, string UserName)
        {
            // Example: BroadcastID 42 and UserName "alice" give "C*", the Broadcast instruction
            // text, then "*42|alice"; a name containing '|' would add a value part and change the
            // count a parser sees.
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.Broadcast.ToString() + "*" + BroadcastID + '|' + UserName);
        }

        // 创建控制包 广播 工作终端
        public static byte[] CreateControl_BroadcastLoginTerminal_DataPack(long BroadcastID, string UserName)
        {
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.BroadcastLoginTerminal.ToString() + "*" + BroadcastID + '|' + UserName);
        }

        // 创建控制包 广播 非工作终端
        public static byte[] CreateControl_BroadcastNotLoginTerminal_DataPack(long BroadcastID, string UserName)
        {
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.BroadcastNotLoginTerminal.ToString() + "*" + BroadcastID + '|' + UserName);
        }

        // 创建控制包 单个终端广播
        public static byte[] CreateControl_SpecifyTerminalBroadcast_DataPack(long BroadcastID, string UserName, string TerminalMAC)
        {
            // Value has three parts: id, user name and terminal MAC, in that order.
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.SpecifyTerminalBroadcast.ToString() + "*" + BroadcastID + '|' + UserName + '|' + TerminalMAC);
        }

        // 创建控制包 用户指定用户广播
        public static byte[] CreateControl_UserSpecifyUserBroadcast_DataPack(long BroadcastID, string TargetUserName)
        {
            // Unlike the other user packets, the value carries only the id and the target name.
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.UserSpecifyUserBroadcast.ToString() + "*" + BroadcastID + '|' + TargetUserName);
        }

        // 创建控制包 用户广播 同时让终端退出
        public static byte[] CreateControl_UserBroadcastAllowTerminalRefuse_DataPack(long BroadcastID, string UserName)
        {
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.UserBroadcastAllowTerminalRefuse.ToString() + "*" + BroadcastID + '|' + UserName);
        }

        // 创建控制包 用户指定终端广播 同时让终端退出
        public static byte[] CreateControl_UserSpecifyTerminalBroadcastAllowTerminalRefuse_DataPack(long BroadcastID, string UserName, string TerminalMAC)
        {
            // Same three-part layout as the specify-terminal packet: id, user name, MAC.
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.UserSpecifyTerminalBroadcastAllowTerminalRefuse.ToString() + '*' + BroadcastID + '|' + UserName + '|' + TerminalMAC);
        }

        // 创建控制包 停止广播
        public static byte[] CreateControl_StopBroadcast_DataPack(long BroadcastID)
        {
            // Value is the id alone, with no '|'.
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.StopBroadcast.ToString() + "*" + BroadcastID);
        }

        // 创建响应包 Ok
        public static string CreateResponse_Ok_DataPackString()
        {
            // The trailing '*' gives an empty third field, so "R*OK*" still splits into the three
            // fields DataAnalysis requires.
            return "R*" + InstructionSet.OK.ToString() + '*';
        }

        // 创建响应包 Error
        public static string CreateResponse_Error_DataPackString(string strError = "")
        {
            // strError goes in unchanged as the third field; with an empty strError this is
            // "R*ERROR*", which parses like the OK response.
            return "R*" + InstructionSet.ERROR.ToString() + '*' + strError;
        }

        // 创建控制包 用户广播 同时让用户退出
        public static byte[] CreateControl_UserBroadcastAllowUserRefuse_DataPack(long BroadcastID, string UserName)
        {
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.UserBroadcastAllowUserRefuse.ToString() + "*" + BroadcastID + '|' + UserName);
        }

        // 创建控制包 用户指定用户广播 同时让用户退出
        public static byte[] CreateControl_UserSpecifyUserBroadcastAllowUserRefuse_DataPack(long BroadcastID, string UserName, string TargetUserName)
        {
            // Value has three parts: id, sending user and target user.
            return Encoding.UTF8.GetBytes("C*" + InstructionSet.UserSpecifyUserBroadcastAllowUserRefuse.ToString() + "*" + BroadcastID + '|' + UserName + '|' + TargetUserName);
        }

        // 包分析
        public static DeviceProtocolData DataAnalysis(string strIp, byte[] bytes)
        {
            DeviceProtocolData result = new DeviceProtocolData();
            result.Ip = strIp;

            // A value containing '*' adds a field, and the packet is then rejected.
            string receivedData = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

            // Split keeps empty fields, so "C**" yields three fields with an empty instruction and
            // value.
            string[] receivedArray = receivedData.Split(_chFieldSeparator);

            // Example: "C*X*42|alice" gives Order "C", Key "X", Value "42|alice"; two or four
            // fields return null.
            if (receivedArray.Length == 3)
            {
                result.IsReceiveOk = true;
                result.Order = receivedArray[0];
                result.Key = receivedArray[1];
                result.Value = receivedArray[2];

                return result;
            }

            return null;
        }

        // 包分析
        public static DeviceProtocolData DataAnalysis(string data)
        {
            DeviceProtocolData result = new DeviceProtocolData();
            // No sender address exists for a string input, so Ip is empty.
            result.Ip = "";
            string[] receivedArray = data.Split(_chFieldSeparator);

            if (receivedArray.Length == 3)
            {
                result.IsReceiveOk = true;
                result.Order = receivedArray[0];
                result.Key = receivedArray[1];
                result.Value = receivedArray[2];

                return result;
            }

            return null;
        }

        // 包分析 字符串转广播配置结构体
        public static BroadcastConfiguration StringToBroadcastConfiguration(string value)
        {
            BroadcastConfiguration result = null;

            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                // Example: "1|0|1" sets AllowUserRefuse and AllowUserBroadcast true and
                // AllowTerminalRefuse false.
                if (ReceivedValueArray.Length == 3)
                {
                    result = new BroadcastConfiguration();

                    // Any nonzero integer, such as 2 or -1, counts as true; a non-integer part
                    // throws and the catch returns null.
                    result.AllowUserRefuse = (int.Parse(ReceivedValueArray[0]) == 0) ? false : true;
                    result.AllowTerminalRefuse = (int.Parse(ReceivedValueArray[1]) == 0) ? false : true;
                    result.AllowUserBroadcast = (int.Parse(ReceivedValueArray[2]) == 0) ? false : true;
                }
            }
            catch (Exception exp)
            {
                result = null;
            }

            return result;
        }

        // 包分析 String 转 BroadcastData
        public static BroadcastData RequestBroadcastStringToBroadcastData(string value)
        {
            BroadcastData result = null;
            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                // Expected value is "user|session", for example "alice|7" gives UserName alice and
                // SessionID 7.
                if (ReceivedValueArray.Length == 2)
                {
                    result = new BroadcastData();
                    result.UserName = ReceivedValueArray[0];
                    // uint.Parse rejects negative or non-numeric text such as "-1", and the catch
                    // then returns null.
                    result.SessionID = uint.Parse(ReceivedValueArray[1]);
                    result.BroadcastType = BroadcastType.Broadcast;
                }
            }
            catch (Exception exp)
            {
                result = null;
            }

            return result;
        }

        // 包分析 String 转 BroadcastData
        public static BroadcastData RequestSpecifyTerminalBroadcastStringToBroadcastData(string value)
        {
            BroadcastData result = null;
            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                // Expected value is "user|session|MAC".
                if (ReceivedValueArray.Length == 3)
                {
                    result = new BroadcastData();
                    result.UserName = ReceivedValueArray[0];
                    result.SessionID = uint.Parse(ReceivedValueArray[1]);
                    result.TerminalMAC = ReceivedValueArray[2];
                    result.BroadcastType = BroadcastType.SpecifyTerminalBroadcast;
                }
            }
            catch (Exception exp)
            {
                result = null;
            }

            return result;
        }

        // 包分析 String 转 BroadcastData
        public static BroadcastData RequestUserBroadcastStringToBroadcastData(string value)
        {
            BroadcastData result = null;
            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                // Same layout as the plain broadcast request; only the BroadcastType differs.
                if (ReceivedValueArray.Length == 2)
                {
                    result = new BroadcastData();
                    result.UserName = ReceivedValueArray[0];
                    result.SessionID = uint.Parse(ReceivedValueArray[1]);
                    result.BroadcastType = BroadcastType.UserBroadcast;
                }
            }
            catch (Exception exp)
            {
                result = null;
            }

            return result;
        }

        // 包分析 String 转 BroadcastData
        public static BroadcastData RequestUserSpecifyUserBroadcastStringToBroadcastData(string value)
        {
            BroadcastData result = null;
            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                // Expected value is "user|session|target user".
                if (ReceivedValueArray.Length == 3)
                {
                    result = new BroadcastData();
                    result.UserName = ReceivedValueArray[0];
                    result.SessionID = uint.Parse(ReceivedValueArray[1]);
                    result.TargetUserName = ReceivedValueArray[2];
                    result.BroadcastType = BroadcastType.UserSpecifyUserBroadcast;
                }
            }
            catch (Exception exp)
            {
                result = null;
            }

            return result;
        }

        // 包分析 String 转 SessionID            
        public static bool RequestStopBroadcastStringToSessionID(string value, out uint SessionID)
        {
            bool result = false;
            SessionID = 0;

            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                // Exactly one part is required: "7" gives SessionID 7 and true, while "7|8" or an
                // empty string gives false and SessionID 0.
                if (ReceivedValueArray.Length == 1)
                {
                    SessionID = uint.Parse(ReceivedValueArray[0]);
                    result = true;
                }
            }
            catch (Exception exp)
            {
            }

            return result;
        }

        // 用户端 字符串 转 BroadcastData
        public static BroadcastData UserReceiveBroadcastStringToBroadcastData(string value)
        {
            BroadcastData result = null;

            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                // Expected value is "broadcastID|user", matching the two-part value of builders
                // such as CreateControl_Broadcast_DataPack, for example "42|alice".
                if (ReceivedValueArray.Length == 2)
                {
                    result = new BroadcastData();
                    // BroadcastID is parsed as long, the type the builders take; BroadcastType
                    // stays Unknown because the value does not carry it.
                    result.BroadcastID = long.Parse(ReceivedValueArray[0]);
                    result.UserName = ReceivedValueArray[1];
                    result.BroadcastType = BroadcastType.Unknown;
                }
            }
            catch (Exception exp)
            {
                result = null;
            }

            return result;
        }

        // 包分析 String 转 SetBroadcastParameter
        public static Assistant.CommonType.BroadcastParameter SetBroadcastParameterStringToBroadcastParameter(string value, out uint SessionID)
        {
            Assistant.CommonType.BroadcastParameter result = null;
            SessionID = 0;

            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                // Expected value is "session|p1|p2|p3|p4"; the four numbers go to the
                // BroadcastParameter constructor in the same order.
                if (ReceivedValueArray.Length == 5)
                {
                    // SessionID is assigned before the other parts are parsed, so "7|1|2|x|4"
                    // returns null with SessionID already 7.
                    SessionID = uint.Parse(ReceivedValueArray[0]);
                    result = new Assistant.CommonType.BroadcastParameter(uint.Parse(ReceivedValueArray[1]), uint.Parse(ReceivedValueArray[2]), uint.Parse(ReceivedValueArray[3]), uint.Parse(ReceivedValueArray[4]));
                }
            }
            catch (Exception exp)
            {
                result = null;
            }

            return result;
        }

        // 包分析 String 转 EnableSound
        public static bool ControlBroadcastSoundStringToEnableSound(string value, out uint SessionID, out bool EnableSound)
        {
            bool result = false;

            SessionID = 0;
            EnableSound = false;
            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                if (ReceivedValueArray.Length == 2)
                {
                    // SessionID is set first, so "7|x" returns false with SessionID already 7.
                    SessionID = uint.Parse(ReceivedValueArray[0]);
                    // Only exactly 1 enables sound; "7|2" returns true with EnableSound false.
                    EnableSound = (uint.Parse(ReceivedValueArray[1]) == 1) ? true : false;
                    result = true;
                }
            }
            catch (Exception exp)
            {
                result = false;
            }

            return result;
        }

        // 包分析 String 转 BroadcastID + UserName
        public static bool UserReceiveBroadcastStringTo(string value, out uint BroadcastID, out string UserName)
        {
            bool result = false;

            BroadcastID = 0;
            UserName = "";
            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                if (ReceivedValueArray.Length == 2)
                {
                    // BroadcastID is parsed as uint here, so an id above 4294967295, which the
                    // long-based builders can write, makes this return false.
                    BroadcastID = uint.Parse(ReceivedValueArray[0]);
                    UserName = ReceivedValueArray[1];
                    result = true;
                }
            }
            catch (Exception exp)
            {
                result = false;
            }

            return result;
        }

        // 包分析 String 转 BroadcastID + TerminalMAC
        public static bool TerminalReceiveBroadcastStringTo(string value, out uint BroadcastID, out string TerminalMAC)
        {
            bool result = false;

            BroadcastID = 0;
            TerminalMAC = "";
            try
            {
                string[] ReceivedValueArray = value.Split(_chValueSeparator);

                if (ReceivedValueArray.Length == 2)
                {
                    // Same uint limit as UserReceiveBroadcastStringTo; the MAC text is not
                    // checked.
                    BroadcastID = uint.Parse(ReceivedValueArray[0]);
                    TerminalMAC = ReceivedValueArray[1];
                    result = true;
                }
            }
            catch (Exception exp)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// '*' separates the three packet fields, so no field text may contain it.
        /// </summary>
        private static char[] _chFieldSeparator = { '*' };
        /// <summary>
        /// '|' separates the parts inside a value; every value parser depends on the exact part
        /// count it yields.
        /// </summary>
        private static char[] _chValueSeparator = { '|' };
    }
}
