using System;
using System.ServiceProcess;

namespace Assistant.Service
{
    /// <summary>
    /// Windows服务状态，取值同 ServiceControllerStatus
    /// </summary>
    public enum ServiceStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }

    /// <summary>
    /// Windows服务（ServiceController）
    /// </summary>
    public static class Service
    {
        /// <summary>
        /// 启动服务并等待其运行，timeout 为毫秒，-1 一直等待；服务已在运行或启动后进入运行状态返回真。
        /// </summary>
        public static bool StartService(string serviceName, int timeout)
        {
            try
            {
                using (var controller = new ServiceController(serviceName))
                {
                    // A paused or pending service isn't started. The wait only expects it to reach
                    // Running by itself.
                    if (controller.Status != ServiceControllerStatus.Running)
                    {
                        if (controller.Status == ServiceControllerStatus.Stopped)
                        {
                            controller.Start();
                        }
                        // On timeout, WaitForStatus throws System.ServiceProcess.TimeoutException,
                        // which the catch turns into false.
                        if (timeout < 0)
                        {
                            controller.WaitForStatus(ServiceControllerStatus.Running);
                        }
                        else
                        {
                            controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(timeout));
                        }
                    }
                    // A service that is already Running returns true without any wait.
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static ServiceStatus GetServiceStatus(string serviceName)
        {
            using (var controller = new ServiceController(serviceName))
            {
                // The enum values match ServiceControllerStatus, so the cast keeps its meaning. An
                // unknown service name throws here instead of returning a status.
                return (ServiceStatus)controller.Status;
            }
        }
    }
}
