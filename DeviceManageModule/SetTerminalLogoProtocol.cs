/*
 * Builds the ASCII '*'-delimited command packets used for the terminal logo transfer. It also
 * parses replies into DeviceProtocolData using the same three-part layout as DeviceProtocol.
 */
using System;
using System.Text;
using System.Net.Sockets;
using Assistant;

namespace DeviceManageModule
{
    /// <summary>
    /// 设置终端端logo通信协议
    /// </summary>
    internal class SetTerminalLogoProtocol
    {
        private Char[] _ch = new char[] { '*' };
        private Char[] _chValue = new char[] { '|' };

        public SetTerminalLogoProtocol()
        {
        }

        /// <summary>
        /// size is written as decimal text, e.g. 2048 gives "C*LogoFileDownload*2048".
        /// </summary>
        public Byte[] CreateOrder_FileDownload_DataPack(long size)
        {
            return Encoding.ASCII.GetBytes("C*LogoFileDownload*" + size);
        }

        public Byte[] CreateOrder_GetDownloadSize_DataPack()
        {
            return Encoding.ASCII.GetBytes("C*GetLogoDownloadSize*");
        }

        public Byte[] CreateOrder_FileDownloadEnd_DataPack()
        {
            return Encoding.ASCII.GetBytes("C*LogoFileDownloadEnd*");
        }

        public Byte[] CreateOrder_SetLogo_DataPack()
        {
            return Encoding.ASCII.GetBytes("C*SetLogo*");
        }

        /// <summary>
        /// Takes no address, so Ip stays null. Any reply that does not split into exactly three '*'
        /// parts returns null.
        /// </summary>
        public DeviceProtocolData DataAnalysis(byte[] bytes, int nSize)
        {
            DeviceProtocolData data = new DeviceProtocolData();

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
    }
}
