/*
 * Holds two flags: FilterLocalMac defaults false, EnableExpiration defaults true.
 */
namespace ClusterManageModule
{
    public class ClusterManageConfiguration
    {
        #region Instance Member Variables

        public bool FilterLocalMac;
        public bool EnableExpiration = true;

        #endregion
    }
}
