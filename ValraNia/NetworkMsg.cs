/*
 * Defines the header of messages sent from the service to a client: a message kind, a timestamp
 * and the length of extra data. It also defines the header struct of a native ACL.
 */
using System;
using System.Runtime.InteropServices;

namespace ValraNia
{
    /// <summary>
    /// 用于在服务端-客户端共享信息
    /// 当前发送给客户端的信息
    /// </summary>
    internal enum MsgType
    {
        RefreshDesktop = 0,
        RefreshStorageConfiguration =
            1, //需要重新读取 HKEY_LOCAL_MACHINE\SOFTWARE\BRIRENEX\File_Service\ConfigHelper\StorageConfiguration 内容。
        LockScreen = 2, //锁定前台程序
        UnlockScreen = 3,
        WhetherAcceptBroadcast = 4, //是否接收广播。
        SpecifyUserWhetherAcceptBroadcast = 5,
        StopBroadcast = 6,
        RefreshDesktopLocation = 7
    }

    /// <summary>
    /// Sequential layout keeps the fields in declared order when marshalled to or from native
    /// memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ServiceMsg
    {
        public MsgType Type;
        public long NowTime;
        public int ExternInfoLength; //额外信息的长度。
        //如果用于告诉客户端是否需要接受广播，则表示最迟结束时间,  否则为0
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ACL
    {
        public byte AclRevision;
        public byte Sbz1;
        public ushort AclSize;
        public ushort AceCount;
        public ushort Sbz2;
    }
}
