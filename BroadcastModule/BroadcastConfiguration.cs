/*
 * Holds three policy switches that can be sent to the broadcast service. ToString writes them as 0
 * or 1 values joined by '|', in the order AllowUserRefuse, AllowTerminalRefuse,
 * AllowUserBroadcast. IsSame compares two configurations field by field.
 */
namespace BroadcastModule
{
    public class BroadcastConfiguration
    {
        public bool AllowUserRefuse;//允许用户拒绝广播
        public bool AllowTerminalRefuse;//允许终端拒绝广播
        public bool AllowUserBroadcast;//允许用户广播
        public override string ToString()
        {
            // Example: true, false, true gives "1|0|1".
            return (AllowUserRefuse ? 1 : 0).ToString() + "|" + (AllowTerminalRefuse ? 1 : 0).ToString() + "|" + (AllowUserBroadcast ? 1 : 0).ToString();
        }

        /// <summary>
        /// 比较两个广播策略是否相同
        /// </summary>
        /// <param name="Configuation1"></param>
        /// <param name="Configuation2"></param>
        /// <returns></returns>
        public static bool IsSame(BroadcastConfiguration Configuation1, BroadcastConfiguration Configuation2)
        {
            // Both arguments must be non-null; a null one throws on the first field access.
            if ((Configuation1.AllowUserBroadcast != Configuation2.AllowUserBroadcast) ||
                (Configuation1.AllowTerminalRefuse != Configuation2.AllowTerminalRefuse) ||
                (Configuation1.AllowUserRefuse != Configuation2.AllowUserRefuse))
            {
                return false;
            }
            return true;
        }
    }
}
