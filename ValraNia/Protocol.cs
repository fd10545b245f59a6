/*
 * Packs and unpacks the text messages exchanged with the control side. An incoming packet is split
 * on '*' into order, key and value, and broadcast values are split further on '|' into an ID and
 * user names. Outgoing packets are built as "C*", an InstructionSet member, '*' and a
 * '|'-separated payload, so when names contain no '*' they have the three-field layout
 * DataAnalysis accepts.
 */
using System;
using System.Text;
using BroadcastModule;

namespace ValraNia
{
    /// <summary>
    /// 与控制端的数据协议打包解包类
    /// </summary>
    public class Protocol
    {
        #region 变量及属性
        /// <summary>
        /// '*' separates the three top-level fields and '|' separates the items inside a value.
        /// Nothing escapes either character, so names must not contain them or the split shifts.
        /// </summary>
        private static char[] _ch = { '*' };
        private static char[] _chValueSeparator = { '|' };
        #endregion
        #region 静态方法


        /// <summary>
        /// 解析指令包
        /// </summary>
        /// <param name="data">指令包数据</param>
        /// <returns>解析出的值对象</returns>
        public static ProtocolData DataAnalysis(string data)
        {
            ProtocolData protocolData = new ProtocolData();
            string[] ns = data.Split(_ch);
            // Exactly three parts are required. For example, "C*5*7|bob" gives order C, key 5 and
            // value 7|bob, and "A*B*" still counts with an empty value; any other count returns
            // null.
            if (ns.Length == 3)
            {
                protocolData.Order = ns[0];
                protocolData.Key = ns[1];
                protocolData.Value = ns[2];
                return protocolData;
            }
            return null;
        }

        /// <summary>
        /// 请求广播
        /// </summary>
        /// <param name="value">广播ID|用户名</param>
        /// <returns></returns>
        public static BroadcastData UserBroadcastAllowUserRefuseToBroadcastData(string value)
        {
            BroadcastData result = null;
            try
            {
                string[] ns = value.Split(_chValueSeparator);
                // A wrong part count returns null. A uint.Parse failure (a non-numeric ID, a
                // negative one, or one above 4294967295) is caught and also gives null. For
                // example, "12|alice" yields ID 12 and user alice.
                if (ns.Length == 2)
                {
                    result = new BroadcastData();
                    result.BroadcastID = uint.Parse(ns[0]);
                    result.UserName = ns[1];
                }
            }
            catch (Exception )
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 请求广播
        /// </summary>
        /// <param name="value">广播ID|用户名|目标用户名</param>
        /// <returns></returns>
        public static BroadcastData UserSpecifyUserBroadcastAllowUserRefuseToBroadcastData(string value)
        {
            BroadcastData result = null;
            try
            {
                string[] ns = value.Split(_chValueSeparator);
                // The same rules apply with a third part for the target user: "12|alice|bob" sets
                // ID 12, user alice and target bob.
                if (ns.Length == 3)
                {
                    result = new BroadcastData();
                    result.BroadcastID = uint.Parse(ns[0]);
                    result.UserName = ns[1];
                    result.TargetUserName = ns[2];
                }
            }
            catch (Exception )
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 请求停止广播
        /// </summary>
        /// <param name="value">广播ID</param>
        /// <returns></returns>
        public static BroadcastData StopBoradcastToBroadcastData(string value)
        {
            BroadcastData result = null;
            try
            {
                string[] ns = value.Split(_chValueSeparator);
                // Splitting a string without '|' always gives one part, so this check only rejects
                // values that contain a separator. An empty value gives one empty part, which
                // fails in uint.Parse and returns null.
                if (ns.Length == 1)
                {
                    result = new BroadcastData();
                    result.BroadcastID = uint.Parse(ns[0]);
                }
            }
            catch (Exception )
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 用户收到广播情况上报
        /// </summary>
        /// <param name="BroadcastID"></param>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public static byte[] CreateControl_UserReceiveBroadcast_DataPack(long BroadcastID, string UserName)
        {
            // Unlike the builders below, this one returns UTF-8 bytes. The ID is a long here, so
            // ID 12 and user alice give "C*<instruction>*12|alice".
            return System.Text.Encoding.UTF8.GetBytes("C*" + InstructionSet.UserReceiveBroadcast + "*" + BroadcastID + '|' + UserName);
        }

        /// <summary>
        /// 请求广播
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="SessionID"></param>
        /// <returns></returns>
        public static string CreateControl_RequestUserBroadcast_DataPackString(string UserName, uint SessionID)
        {
            // The user name comes before the session ID in the value, which is the reverse of the
            // ID-first order that the inbound broadcast parsers expect.
            return "C*" + InstructionSet.RequestUserBroadcast + "*" + UserName + "|" + SessionID;
        }

        /// <summary>
        /// 请求广播某指定用户
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="SessionID"></param>
        /// <param name="TargetUserName"></param>
        /// <returns></returns>
        public static string CreateControl_RequestUserSpecifyUserBroadcast_DataPackString(string UserName, uint SessionID, string TargetUserName)
        {
            return "C*" + InstructionSet.RequestUserSpecifyUserBroadcast + "*" + UserName + "|" + SessionID + "|" + TargetUserName;
        }

        /// <summary>
        /// 请求停止广播
        /// </summary>
        /// <param name="SessionID"></param>
        /// <returns></returns>
        public static string CreateControl_RequestStopBroadcast_DataPackString(uint SessionID)
        {
            // The session ID alone forms the value, so this packet contains no '|'.
            return "C*" + InstructionSet.RequestStopBroadcast + "*" + SessionID;
        }

        /// <summary>
        /// 设定广播参数
        /// </summary>
        /// <param name="SessionID"></param>
        /// <param name="BroadcastParameterString">0|1</param>
        public static string CreateControl_SetBroadcastParameter_DataPackString(uint SessionID, string BroadcastParameterString)
        {
            // The parameter string is appended unchecked after the session ID and '|'; for
            // example, session 3 with "0|1" gives the value 3|0|1.
            return "C*" + InstructionSet.SetBroadcastParameter + "*" + SessionID + "|" + BroadcastParameterString;
        }

        #endregion
    }
}
