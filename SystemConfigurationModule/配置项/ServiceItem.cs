using Assistant.Service;

namespace SystemConfigurationModule.配置项
{
    /// <summary>
    /// Windows服务类
    /// </summary>
    public class ServiceItem
    {
        /// <summary>
        /// 服务名
        /// </summary>
        private string _serviceName = string.Empty;
        public string ServiceName
        {
            get
            {
                return _serviceName;
            }
            set
            {
                _serviceName = value;
            }
        }
        /// <summary>
        /// 服务的路径
        /// </summary>
        private string _serviceProcessPath = string.Empty;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serviceName">Windows服务名</param>
        public ServiceItem(string serviceName)
        {
            ServiceName = serviceName;
        }

        /// <summary>
        /// Windows服务启动实现
        /// </summary>
        /// <returns>返回启动结果</returns>
        public 配置项.接口.IResult Install()
        {
            // The second argument -1 is passed unchanged to StartService; Success is its boolean
            // result.
            return new Result(Service.StartService(ServiceName, -1));
        }

        /// <summary>
        /// 空实现，卸载服务应该在卸载安装程序里完成
        /// </summary>
        /// <returns>空实现</returns>
        public 配置项.接口.IResult Uninstall()
        {
            // Always reports failure, because the parameterless Result leaves Success false.
            return new Result();
        }

        /// <summary>
        /// 服务检查实现
        /// </summary>
        /// <returns>返回服务是否启动的结果</returns>
        public 配置项.接口.IResult Diagnose()
        {
            bool success = false;
            // Only the Running state counts; a service that is starting or paused reports failure.
            if (Service.GetServiceStatus(ServiceName) == ServiceStatus.Running)
            {
                success = true;
            }

            return new Result(success);
        }
    }
}
