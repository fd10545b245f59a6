/*
 * Fixes integer values for remote function names, message names, message field names and thread
 * task kinds. ThreadTaskData carries a ThreadTaskTypeEnum value as its Task.
 */
namespace ClusterManageModule
{
    public enum FuncName
    {
        /// <summary>
        /// At -1, eNull sits outside the 0 to 15 run, so it never equals a real function value.
        /// </summary>
        eNull = -1,
        eCreateRemoteUser = 0,
        eDeleteUser = 1,
        eModifyPassword = 2,
        eSendSessionMessage = 3,
        eDisConnectSession = 4,
        eLogoutSession = 5,
        eSetTeminalOfSession = 6,
        eDelTeminalOfSession = 7,
        eKillMonitor = 8,
        eKillMonitorCaputre = 9,
        eCreateADRemoteUser = 10,
        eDeleteADUser = 11,
        eModifyADPassword = 12,
        eCreateAndSetRemoteUser = 13,
        eCreateAndSetADRemoteUser = 14,
        eGetLastLocalRemoteUserDatas = 15
    }

    /// <summary>
    /// This enum and MsgFieldNameEnum are internal, so only this assembly can name them, while
    /// FuncName and ThreadTaskTypeEnum are public.
    /// </summary>
    internal enum MsgNameEnum
    {
        SetLanguage = 0,
        SwitchMaintenance = 1,
        ScreenLock = 2,
        GetSystemLog = 3,
        GetStorageConfiguration = 4,
        SetStorageConfiguration = 5,
        ReturnedStorageConfiguration = 6,
        GetServerDiagnosisResult = 7,
        ReturnedServerDiagnosisResult = 8,
        ReturnedServerRepairResult = 9,
        NetWork = 10,
        HandUp = 11,
        Restart = 12,
        GetActivationData = 13,
        ReturnedActivationData = 14,
        TryActivate = 15,
        ReturnedAvtivataionResult = 16,
        EnableExpiration = 17,
        StartExeWithPipe = 18,
        Gpupdate = 19,
        ModifyAdminPassword = 20,
        ReturnedModifyAdminPasswordResult = 21,
        ReturnedDesktopLocationDrive = 22,
        Reconfiguration = 23
    }

    internal enum MsgFieldNameEnum
    {
        ordinary = 0,
        language = 1,
        MaintenceMode = 2,
        LockScreen = 3,
        PersonalDrives = 4,
        SharedDrives = 5,
        AllDrives = 6,
        NetWork = 7,
        HandUp = 8,
        ActivationCode = 9,
        MachineCode = 10,
        ActivateStatus = 11
    }

    /// <summary>
    /// Several names repeat MsgNameEnum with different numbers: SetLanguage is 0 there and 2 here.
    /// Values cannot be cast between the two enums.
    /// </summary>
    public enum ThreadTaskTypeEnum
    {
        ServerMsg = 0,
        ClientMsg = 1,
        SetLanguage = 2,
        SwitchMaintenance = 3,
        ScreenLock = 4,
        GetSystemLog = 5,
        GetStorageConfiguration = 6,
        SetStorageConfiguration = 7,
        ReturnedStorageConfiguration = 8,
        NetWork = 9,
        ClientFile = 10
    }
}
