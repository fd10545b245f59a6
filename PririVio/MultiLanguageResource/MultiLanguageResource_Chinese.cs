/*
 * Chinese error-text table, indexed by error number; GetMultiLanguageErrorString returns entry 0
 * for any index past the last of its 20 entries, for example Index 25.
 */
using System;

namespace PririVio.MultiLanguageResource
{
    public class MultiLanguageResource_Chinese
    {
        /// <summary>
        /// Entries keep the same order as the English table, so an entry added here must go at the
        /// same position there.
        /// </summary>
        static string[] MultiLanguageErrorString = { "未知的错误原因。", "成功。", "出现一个异常。", "未知命令。", "错误的广播配置命令。",
                                                       "错误的停止广播命令。", "停止广播失败，当前广播的会话ID不匹配。", "停止广播失败，未开启广播。", "错误的控制声音命令。", "控制声音失败，控制广播进程的管道为空。",
                                                       "控制声音失败，发送数据失败。", "错误的设置广播参数命令。", "设置广播参数失败，未开启广播。", "设置广播参数失败，当前广播的会话ID不匹配。", "设置广播参数失败，发送数据失败。",
                                                       "此用户正在广播：", "启动广播进程失败。",  "广播类型未知。", "禁止用户广播。", "接受到空数据。"};

        public static string GetMultiLanguageErrorString(uint Index)
        {
            string strResult = "";
            try
            {
                strResult = MultiLanguageErrorString[Index];
            }
            catch (Exception exp)
            {
                strResult = MultiLanguageErrorString[0];
            }
            return strResult;
        }
    }
}
