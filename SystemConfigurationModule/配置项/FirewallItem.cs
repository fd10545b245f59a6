using System;
using Assistant.Firewall;

namespace SystemConfigurationModule.配置项
{
   /// <summary>
   /// Uninstall is not overridden and always reports failure.
   /// </summary>
   public class FirewallItem:Item
    {
        /// <summary>
        /// 激活Windows防火墙
        /// </summary>
        /// <returns>返回激活结果</returns>
        public override 配置项.接口.IResult Install()
        {
            bool success = false;
            try
            {
                // Success depends only on the boolean returned by SetAllFirewall with the argument
                // false.
                if (Firewall.SetAllFirewall(false))
                {
                    success = true;
                }
            }
            catch (Exception)
            {
            }
            return new Result(success); 
        }

        /// <summary>
        /// 重载Windows防火墙状态检查项
        /// </summary>
        /// <returns>返回防火墙开启状态</returns>
        public override 配置项.接口.IResult Diagnose()
        {
            bool success = false;
            try
            {
                if (Firewall.GetFirewallStatus() == FirewallStatus.Open)
                {
                    success = true;
                }
            }
            catch
            {
            }
            return new Result(success);
        }
    }
}
