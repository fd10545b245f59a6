/*
 * Defines ClusterMode, the mode a ClusterData entry holds (eNone is -1), and ClusterType.
 */
using Assistant;

namespace ClusterManageModule
{
    public enum ClusterMode
    {
        eNone = -1,
        eHead = 0,
        eDeputy = 1,
        eNode = 2,
        eVerifying = 3,
    }

    public enum ClusterType
    {
        eManager = 0,
        eManagerWithNode = 1,
        eNode = 2
    }
}
