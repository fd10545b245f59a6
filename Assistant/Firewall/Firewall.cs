using System;
using NetFwTypeLib;

namespace Assistant.Firewall
{
    /// <summary>
    /// Windows防火墙状态：Open 开启，Close 关闭
    /// </summary>
    public enum FirewallStatus
    {
        Open,
        Close,
    }

    /// <summary>
    /// Windows防火墙（HNetCfg.FwMgr，当前配置文件）
    /// </summary>
    public static class Firewall
    {
        /// <summary>
        /// 设置防火墙：close 为真关闭防火墙，为假开启防火墙。
        /// </summary>
        public static bool SetAllFirewall(bool close)
        {
            var profile = GetCurrentProfile();
            profile.FirewallEnabled = !close;
            return profile.FirewallEnabled == !close;
        }

        public static FirewallStatus GetFirewallStatus()
        {
            return GetCurrentProfile().FirewallEnabled ? FirewallStatus.Open : FirewallStatus.Close;
        }

        static INetFwProfile GetCurrentProfile()
        {
            var manager = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            return manager.LocalPolicy.CurrentProfile;
        }
    }
}
