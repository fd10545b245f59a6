/*
 * Manages Terminal Services sessions through the Windows WTS API. It lists the sessions on a named
 * or local server, gathers per-session details with one WTSQuerySessionInformation call per field,
 * and logs off, disconnects or sends a message to a session on the local server. The query methods
 * open a server handle only when a name is given and close it in finally. Native buffers are
 * released with WTSFreeMemory as soon as their values are copied out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace SessionManageModule
{
    internal partial class SessionControl
    {
        #region 引入Windows Terminal API 函数定义
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSLogoffSession(Int32 hServer, Int32 SessionId,bool bWait);
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSDisconnectSession(Int32 hServer, Int32 SessionId, bool bWait);
        [DllImport("wtsapi32", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool WTSSendMessageW(
            Int32 hServer, 
            Int32 nSessionId,
            string strTitle,
            Int32 nTitleSize,
            string strMessage,
            Int32 nMessageSize,
            Int32 nStyle,
            Int32 nTimeout,
            ref Int32 nResponse,
            bool bWait);
        #endregion


        public SessionControl()
        {
        }
        /// <summary>
        /// An empty ServerName leaves the handle at zero, which the API treats as the local server.
        /// A null name is not equal to string.Empty, so it is passed to OpenServer.
        /// </summary>
        public List<WTSessionData> ListSessions(String ServerName)
        {
            IntPtr server = IntPtr.Zero;
            List<WTSessionData> ret = new List<WTSessionData>();
            if(ServerName!=string.Empty)
            server = OpenServer(ServerName);

            try
            {
                IntPtr pSessionInfo = IntPtr.Zero;

                Int32 sessionCount = 0;
                // Reserved 0 and version 1 are the fixed arguments the API expects. On success
                // pSessionInfo points to sessionCount WTS_SESSION_INFO records laid end to end.
                Int32 retval = WTSEnumerateSessions(server, 0, 1, ref pSessionInfo, ref sessionCount);
                Int32 dataSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));

                // The array is walked with a 64-bit address plus the record size; if a record were
                // 24 bytes, entry 2 would start 48 bytes in.
                Int64 current = pSessionInfo.ToInt64();
               

                    if (retval != 0)
                    {
                        for (int i = 0; i < sessionCount; i++)
                        {
                            WTS_SESSION_INFO si = (WTS_SESSION_INFO)Marshal.PtrToStructure((System.IntPtr)current, typeof(WTS_SESSION_INFO));
                           
                            current += dataSize;

                            // Each record is read into a managed struct before WTSFreeMemory
                            // releases the array below.
                            ret.Add(new WTSessionData(si.SessionId, si.State,si.pWinStationName));
                        }
                }

                WTSFreeMemory(pSessionInfo);
            }
            finally
            {
                // Zero means no handle was opened, so only a handle from OpenServer is closed
                // here.
                if (server != IntPtr.Zero)
                    CloseServer(server);
            }
         
               return ret;
            
        }

        /// <summary>
        /// Fields are queried in a fixed order. The method returns the partly filled info at the
        /// first checked failure, and later fields keep their defaults. Any exception is swallowed,
        /// so callers get whatever fields were set before it.
        /// </summary>
        public WTSessionInfo GetSessionInfo(String ServerName, Int32 SessionId)
        {
            IntPtr server = IntPtr.Zero;
            if (ServerName != string.Empty)
                server = OpenServer(ServerName);

            WTSessionInfo info = new WTSessionInfo();
            try
            {
                IntPtr buffer = IntPtr.Zero;
                uint bufflen;
                bool blRet;
                string strTemp;

                // Each query gets a fresh buffer, which is freed and reset to zero before the next
                // call reuses the variable.
                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ApplicationName, out buffer, out bufflen);
                if (!blRet) return info;
                strTemp = Marshal.PtrToStringAnsi(buffer);
                info.ApplicationName = strTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientAddress, out buffer, out bufflen);
                if (!blRet) return info;
                // Structured information classes are copied whole into managed structs with
                // PtrToStructure, while numeric ones are read directly from the buffer as
                // integers.
                WTS_CLIENT_ADDRESS ClientAddress = (WTS_CLIENT_ADDRESS)Marshal.PtrToStructure(buffer, typeof(WTS_CLIENT_ADDRESS));
                info.ClientAddress = ClientAddress;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientBuildNumber, out buffer, out bufflen);
                if (!blRet) return info;
                Int32 intTemp = Marshal.ReadInt32(buffer);
                info.ClientBuildNumber = intTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientDirectory, out buffer, out bufflen);
                if (!blRet) return info;
                strTemp = Marshal.PtrToStringAnsi(buffer);
                info.ClientDirectory = strTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientDisplay, out buffer, out bufflen);
                if (!blRet) return info;
                WTS_CLIENT_DISPLAY ClientDisplay = (WTS_CLIENT_DISPLAY)Marshal.PtrToStructure(buffer, typeof(WTS_CLIENT_DISPLAY));
                info.ClientDisplay = ClientDisplay;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientHardwareId, out buffer, out bufflen);
                if (!blRet) return info;
                intTemp = Marshal.ReadInt32(buffer);
                info.ClientHardwareId = intTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientName, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                info.ClientName = strTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientProductId, out buffer, out bufflen);
                // ClientProductId and ClientProtocolType are read from only the first two bytes of
                // their buffers.
                short shortTemp = Marshal.ReadInt16(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.ClientProductId = shortTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ClientProtocolType, out buffer, out bufflen);
                shortTemp = Marshal.ReadInt16(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.ClientProtocolType = shortTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.ConnectState, out buffer, out bufflen);
                intTemp = Marshal.ReadInt32(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                // Enum.ToObject maps the raw integer onto WTS_CONNECTSTATE_CLASS without
                // validating it, so an unlisted value is kept as a numeric enum value instead of
                // throwing.
                info.ConnectState = (WTS_CONNECTSTATE_CLASS)Enum.ToObject(typeof(WTS_CONNECTSTATE_CLASS), intTemp);

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.DomainName, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.DomainName = strTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.InitialProgram, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.InitialProgram = strTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.OEMId, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.OEMId = strTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.SessionId, out buffer, out bufflen);
                intTemp = Marshal.ReadInt32(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.SessionId = intTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.UserName, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.UserName = strTemp;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.WinStationName, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                info.WinStationName = strTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.WorkingDirectory, out buffer, out bufflen);
                strTemp = Marshal.PtrToStringAnsi(buffer);
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
                info.WorkingDirectory = strTemp;

                // IdleTime and LogonTime are checked again, so a failure here returns the info
                // with every earlier field already filled.
                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.IdleTime, out buffer, out bufflen);
                if (!blRet)
                    return info;
                intTemp = Marshal.ReadInt32(buffer);
                info.IdleTime = intTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;

                blRet = WTSQuerySessionInformation(server, SessionId, WTS_INFO_CLASS.LogonTime, out buffer, out bufflen);
                if (!blRet)
                    return info;
                // ReadInt32 takes only the first four bytes of the returned buffer.
                intTemp = Marshal.ReadInt32(buffer);
                info.LogonTime = intTemp;
                WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
            }
            catch (Exception)
            {
            }
            finally
            {

                // Unlike in ListSessions, CloseServer is called here even when server is zero,
                // which is the local-server case.
                CloseServer(server);
            }
            return info;
        }
        /// <summary>
        /// 注销会话
        /// </summary>
        /// <param name="nSessionId"></param>
        /// <returns></returns>
        public bool LogoffSession(Int32 nSessionId)
        {
            // Handle 0 targets the local server, and passing false for bWait returns without
            // waiting for the logoff to finish.
            return WTSLogoffSession(0, nSessionId, false);
        }
        /// <summary>
        /// 断开会话
        /// </summary>
        /// <param name="nSessionId"></param>
        /// <returns></returns>
        public bool DisconnectSession(Int32 nSessionId)
        {
            // Uses the same local-server handle and no-wait behavior; the session stays on the
            // server in a disconnected state.
            return WTSDisconnectSession(0, nSessionId, false);

        }
        /// <summary>
        /// 向会话用户发送消息
        /// </summary>
        /// <param name="nSessionId"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool SendMessage(Int32 nSessionId,List<string> message)
        {
            bool blRet = false;
            try
            {
                // Index 0 is the body and index 1 the title. A list with fewer than two items
                // throws, and the catch turns that into a false return.
                string strMessage = message[0];
                string strTitle = message[1];

                Int32 nResp = 0;  //返回值，暂时无效
                // The two flags are ORed into a single style value, 0x1040.
                Int32 nStyle = 0x00000040 | 0x00001000; //图标选用

                // Lengths are passed in bytes at two per UTF-16 character, so a 5-character title
                // gives 10. With timeout 0 and bWait false the call returns at once, so nResp
                // holds no user answer.
                blRet = WTSSendMessageW(0, nSessionId, strTitle, strTitle.Length * 2, strMessage, strMessage.Length * 2, nStyle, 0, ref nResp, false);
            }
            catch
            {
            }
            return blRet;

        }
    }
}
