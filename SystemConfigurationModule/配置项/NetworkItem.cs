using System.Net.NetworkInformation;
using Assistant.Net;

namespace SystemConfigurationModule.配置项
{
   public class NetworkItem:Item
    {
        /// <summary>
        /// 重载网络检查项方法
        /// </summary>
        /// <returns>返回网络是否通畅的结果</returns>
        public override 配置项.接口.IResult Diagnose()
        {
            // Success is whatever ConnectedNetwork returns; this item never catches exceptions.
            return new Result(NetworkInfo.ConnectedNetwork());
        }
    }
}
