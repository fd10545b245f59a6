/*
 * Entry point that hands the single PririVio service to ServiceBase.Run, which blocks until the
 * service stops.
 */
using System.ServiceProcess;

namespace PririVio
{
    static class Program
    {
        /// <summary>
        /// 主入口点。
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new PririVio() 
			};
            ServiceBase.Run(ServicesToRun);
        }
    }
}
