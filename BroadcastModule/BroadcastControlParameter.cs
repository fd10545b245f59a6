/*
 * Describes the tasks passed to BroadcastClient.DispatchBroadcastControlTask. Each subclass
 * constructor sets _ControlType, and BroadcastClient's worker switches on it to choose the request
 * and to cast the task back to that subclass. SpecifyTerminalBroadcastControlData derives from
 * BroadcastControlData, so it inherits Parameter as well.
 */
using System;

namespace BroadcastModule
{
    //广播控制指令参数
    public class BroadcastControlDataBase
    {
        /// <summary>
        /// Subclass constructors overwrite this default, so ControlType reflects the runtime class.
        /// </summary>
        protected BroadcastControlType _ControlType = BroadcastControlType.Broadcast;
        /// <summary>
        /// 广播源会话ID
        /// </summary>
        public UInt32 SourceSessionID = 0;
        /// <summary>
        /// Sent only in the broadcast and specify-terminal requests, where it is joined to
        /// SourceSessionID with '|'.
        /// </summary>
        public string SourceUserName = "";
        public BroadcastControlType ControlType
        {
            get { return this._ControlType; }
        }
    }
    public class BroadcastControlData : BroadcastControlDataBase
    {

        /// <summary>
        /// Must be set before a broadcast task is dispatched. Its ToString result is sent in the
        /// SetBroadcastParameter message.
        /// </summary>
        public BroadcastParameter Parameter = null;

        public BroadcastControlData()
        {
            this._ControlType = BroadcastControlType.Broadcast;
        }
    }
    public class SpecifyTerminalBroadcastControlData : BroadcastControlData
    {
        /// <summary>
        /// 指定被广播的终端MAC列表
        /// </summary>
        public string[] SpecifiedTerminalMACs = null;
        public SpecifyTerminalBroadcastControlData()
        {
            this._ControlType = BroadcastControlType.SpecifyTerminalBroadcast;
        }
    }

    public class StopBroadcastControlData : BroadcastControlDataBase
    {
        public StopBroadcastControlData()
        {
            this._ControlType = BroadcastControlType.StopBroadcast;
        }
    }
    public class ControlBroadcastSoundControlData : BroadcastControlDataBase
    {
        /// <summary>
        /// Sent to the service as 1 when true and 0 when false.
        /// </summary>
        public bool EnableSound;
        public ControlBroadcastSoundControlData()
        {
            this._ControlType = BroadcastControlType.ControlBroadcastSound;
        }
    }
    public class ConfigurateBroadcastControlData : BroadcastControlDataBase
    {
        /// <summary>
        /// Must be non-null, because its ToString result forms the whole value of the
        /// ConfigurateBroadcast message.
        /// </summary>
        public BroadcastConfiguration Configuration;
        public ConfigurateBroadcastControlData()
        {
            this._ControlType = BroadcastControlType.ConfigurateBroadcast;
        }
    }
}
