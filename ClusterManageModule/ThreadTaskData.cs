/*
 * Bundles a task kind, an untyped parameter and a server MAC.
 */
namespace ClusterManageModule
{
    public class ThreadTaskData
    {
        #region Public Instance Member Variables

        public ThreadTaskTypeEnum Task;
        public object Parameter;
        public string ServerMac;

        #endregion
    }
}
