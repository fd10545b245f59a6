using System;
using System.Collections.Generic;
using System.Management;

namespace Assistant.Features
{
    /// <summary>
    /// Windows补丁（WMI Win32_QuickFixEngineering）
    /// </summary>
    public static class QuickFixEngineering
    {
        /// <summary>
        /// 检查补丁：列表中有任一补丁（如 "KB2592687"）尚未安装时返回真，全部已安装返回假。
        /// </summary>
        public static bool CheckWindowsPatchs(List<string> patchNames)
        {
            var installed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var searcher = new ManagementObjectSearcher("SELECT HotFixID FROM Win32_QuickFixEngineering"))
            {
                foreach (var hotFix in searcher.Get())
                {
                    installed.Add(Convert.ToString(hotFix["HotFixID"]));
                }
            }
            foreach (var patchName in patchNames)
            {
                if (!installed.Contains(patchName))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
