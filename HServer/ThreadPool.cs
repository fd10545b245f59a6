/*
 * Defines two enums: the operations a worker thread can be asked to run, with Null as the zero
 * default, and the kinds of thread task.
 */
namespace HServer
{
    /// <summary>
    /// 线程操作种类
    /// </summary>
    public enum ThreadOperateEnum
    {
        Null = 0,
        StartMaintenance = 1,
        StopMaintenance = 2,
        DiagnosisRepair = 3,
        AdvancedRepair = 4,
        GetSystenLog = 5,
        DeleteTempFiles = 6,

    }

    /// <summary>
    /// 线程任务类型
    /// </summary>
    public enum ThreadTaskType
    {
        GetSystemLogAndSendToClusterHead = 0,
        GetServerDiagnosisResult = 1,
    }
}
