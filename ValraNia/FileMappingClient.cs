using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Threading;
using Assistant.IO;
using BroadcastModule;
using SessionManageModule;

namespace ValraNia
{
    /// <summary>
    /// The user agent's side of the broadcast service (PririVio). Requests go to the service on the
    /// pipe "PririVioPipe", one line each, and every answer line ("R*OK*" or "R*ERROR*text") comes
    /// back through BroadcastControlResult. What the service writes to the shared mapping raises
    /// LockScreen, UnlockScreen, WhetherAcceptBroadcast and StopBroadcast.
    /// </summary>
    public class FileMappingClient
    {
        public event Action<string> LockScreen;
        public event Action UnlockScreen;
        public event Action<string> WhetherAcceptBroadcast;
        public event Action StopBroadcast;
        public event Action<BroadcastControlResult> BroadcastControlResult;
        public event Action FinishInit;

        private const string _PririVioPipeName = "PririVioPipe";
        private const string _BroadcastControlReadEventName = "Global\\PririVioBroadcastControlFileMappingReadEvent";
        private const string _BroadcastControlFileMappingName = "Global\\PririVioBroadcastFileMappingObject";
        /// <summary>
        /// The service's UDP port on the loopback address, used only by AcceptBroadcast.
        /// </summary>
        private const int _ReceiveDataPort = 2350;
        private const int _ConnectTimeout = 1000;

        private string _CurrentUserName = Environment.UserName;
        /// <summary>
        /// Sent with requests so the service can tie a broadcast to this session.
        /// </summary>
        private uint _CurrentSessionID = (uint)System.Diagnostics.Process.GetCurrentProcess().SessionId;

        private NamedPipeClientStream _pipe;
        private StreamReader _pipeReader;
        private StreamWriter _pipeWriter;
        private readonly object _PipeLock = new object();
        /// <summary>
        /// Starts empty with a maximum of one; the CompareExchange guard keeps more than one
        /// Release from being pending, which would throw.
        /// </summary>
        private Semaphore _BroadcastControlSemaphore = new Semaphore(0, 1);
        /// <summary>
        /// Written before Release and read by the worker only after WaitOne, so the worker sees
        /// this request.
        /// </summary>
        private BroadcastControlData _BroadcastControlData;
        /// <summary>
        /// 1 while a request is queued or running, 0 otherwise; changed only through Interlocked.
        /// </summary>
        private long _ProcessingBroadcastControlTask;

        /// <summary>
        /// ID of the broadcast last offered to this user, -1 when none: the service repeats the
        /// offer every second, the user is asked once per broadcast.
        /// </summary>
        private long _OfferedBroadcastID = -1;

        private List<string> _LastSelectUserNames = new List<string>();

        public List<string> LastSelectUserNames
        {
            get { return this._LastSelectUserNames; }
            set { this._LastSelectUserNames = value; }
        }

        public bool IsProcessingBroadcastControlTask
        {
            get { return Interlocked.Read(ref this._ProcessingBroadcastControlTask) != 0; }
        }

        /// <summary>
        /// Starts the request worker and the mapping reader, then raises FinishInit.
        /// </summary>
        public bool Init()
        {
            Thread controlThread = new Thread(BroadcastControlThread);
            controlThread.IsBackground = true;
            controlThread.Start();

            Thread readThread = new Thread(ReadFileMappingThread);
            readThread.IsBackground = true;
            readThread.Start();

            if (this.FinishInit != null)
            {
                this.FinishInit();
            }
            return true;
        }

        /// <summary>
        /// Hands one request to the worker. False while another is still being processed.
        /// </summary>
        public bool DispatchBroadcastControlTask(BroadcastControlData Data)
        {
            // Only the caller that turns 0 into 1 stores data; the worker sets it back to 0.
            if (Interlocked.CompareExchange(ref this._ProcessingBroadcastControlTask, 1, 0) != 0)
            {
                return false;
            }
            this._BroadcastControlData = Data;
            this._BroadcastControlSemaphore.Release();
            return true;
        }

        /// <summary>
        /// Tells the service (its UDP port 2350 on this machine) that this user receives the
        /// broadcast last offered.
        /// </summary>
        public void AcceptBroadcast()
        {
            try
            {
                // With no broadcast on offer, the ID sent is -1.
                byte[] Data = Protocol.CreateControl_UserReceiveBroadcast_DataPack(Interlocked.Read(ref this._OfferedBroadcastID), this._CurrentUserName);
                using (UdpClient udp = new UdpClient())
                {
                    udp.Send(Data, Data.Length, new IPEndPoint(IPAddress.Loopback, _ReceiveDataPort));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The users of this machine's sessions, each once, without the current user.
        /// </summary>
        public List<string> GetAllLogonUserNamesExceptCurrentUser()
        {
            List<string> UserNames = new List<string>();
            SessionControl Control = new SessionControl();
            foreach (WTSessionData Session in Control.ListSessions(string.Empty))
            {
                string UserName = Control.GetSessionInfo(string.Empty, Session.GetSessionId()).UserName;
                // One user can have several sessions, so each name is added once.
                if (!string.IsNullOrEmpty(UserName) && UserName != this._CurrentUserName && !UserNames.Contains(UserName))
                {
                    UserNames.Add(UserName);
                }
            }
            return UserNames;
        }

        private void BroadcastControlThread()
        {
            while (true)
            {
                this._BroadcastControlSemaphore.WaitOne();
                BroadcastControlResult Result;
                // The lock is shared with the StopBroadcast handling, so the pipe cannot be closed
                // during a request.
                lock (this._PipeLock)
                {
                    Result = RequestBroadcastControl(this._BroadcastControlData);
                }
                // Cleared before the result is raised, so a handler can dispatch the next request
                // right away.
                Interlocked.Exchange(ref this._ProcessingBroadcastControlTask, 0);
                if (this.BroadcastControlResult != null)
                {
                    this.BroadcastControlResult(Result);
                }
            }
        }

        private BroadcastControlResult RequestBroadcastControl(BroadcastControlData Data)
        {
            BroadcastControlResult Result = new BroadcastControlResult();
            Result.Type = Data.Type;
            try
            {
                List<string> Requests = new List<string>();
                switch (Data.Type)
                {
                    case BroadcastControlType.UserBroadcast:
                        Requests.Add(Protocol.CreateControl_RequestUserBroadcast_DataPackString(this._CurrentUserName, this._CurrentSessionID));
                        break;
                    case BroadcastControlType.UserSpecifyUserBroadcast:
                        // One request per chosen user; the service adds each to the broadcast
                        // the first one started.
                        foreach (string TargetUserName in (string[])Data.ExternInfo)
                        {
                            Requests.Add(Protocol.CreateControl_RequestUserSpecifyUserBroadcast_DataPackString(this._CurrentUserName, this._CurrentSessionID, TargetUserName));
                        }
                        break;
                    case BroadcastControlType.StopBroadcast:
                        Requests.Add(Protocol.CreateControl_RequestStopBroadcast_DataPackString(this._CurrentSessionID));
                        break;
                }
                // An open pipe is reused, which keeps the connection for a running broadcast.
                if (this._pipe == null || !this._pipe.IsConnected)
                {
                    ClosePipe();
                    this._pipe = new NamedPipeClientStream(".", _PririVioPipeName, PipeDirection.InOut);
                    // Throws after one second if the service does not answer; the catch turns that
                    // into a failure result.
                    this._pipe.Connect(_ConnectTimeout);
                    // UTF-8 without a BOM, so the first line sent does not start with BOM bytes.
                    this._pipeReader = new StreamReader(this._pipe, new UTF8Encoding(false));
                    this._pipeWriter = new StreamWriter(this._pipe, new UTF8Encoding(false));
                    // Each line reaches the service before ReadLine waits for its answer.
                    this._pipeWriter.AutoFlush = true;
                }
                foreach (string Request in Requests)
                {
                    this._pipeWriter.WriteLine(Request);
                    // Exactly one answer line per request, in order; a closed pipe returns null,
                    // which counts as an unrecognised answer.
                    ReadBroadcastControlResult(this._pipeReader.ReadLine(), Result);
                    if (!Result.Success)
                    {
                        // Stops at the first refusal; any remaining targets are not sent.
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Result.Success = false;
                Result.FailureInfo = "无法连接广播服务！" + e.Message;
            }
            // The service ends a user's broadcast when this pipe breaks, so the pipe stays open
            // only while a broadcast this user started runs.
            if (!Result.Success || Data.Type == BroadcastControlType.StopBroadcast)
            {
                ClosePipe();
            }
            return Result;
        }

        private void ReadBroadcastControlResult(string data, BroadcastControlResult Result)
        {
            ProtocolData Data = (data == null) ? null : Protocol.DataAnalysis(data);
            InstructionSet Ins = InstructionSet.Unknown;
            if (Data != null && Data.Order == "R" && Enum.TryParse<InstructionSet>(Data.Key, out Ins)
                && (Ins == InstructionSet.OK || Ins == InstructionSet.ERROR))
            {
                Result.Success = (Ins == InstructionSet.OK);
                Result.FailureInfo = Data.Value;
            }
            else
            {
                Result.Success = false;
                Result.FailureInfo = "广播服务的应答无法识别：" + data;
            }
        }

        private void ClosePipe()
        {
            if (this._pipe != null)
            {
                this._pipe.Dispose();
                this._pipe = null;
            }
        }

        /// <summary>
        /// Waits for the service's messages; until the service has made the mapping it retries
        /// every second. Windows: a named mapping and a named event that the service pulses. Off
        /// Windows (Assistant.IO.SharedFileMapping's convention): the mapping is a file, polled.
        /// Each time every message written since the last look is read (the mapping's counter).
        /// </summary>
        private void ReadFileMappingThread()
        {
            MemoryMappedViewAccessor View = null;
            EventWaitHandle ReadEvent = null;
            long Counter = 0;
            while (true)
            {
                try
                {
                    if (View == null)
                    {
                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        {
                            // The Synchronize right is enough to wait on the event.
                            ReadEvent = EventWaitHandle.OpenExisting(_BroadcastControlReadEventName, EventWaitHandleRights.Synchronize);
                            View = MemoryMappedFile.OpenExisting(_BroadcastControlFileMappingName, MemoryMappedFileRights.Read)
                                .CreateViewAccessor(0, SharedFileMapping.Capacity, MemoryMappedFileAccess.Read);
                        }
                        else
                        {
                            View = MemoryMappedFile.CreateFromFile(SharedFileMapping.UnixPath(_BroadcastControlFileMappingName), FileMode.Open, null, 0, MemoryMappedFileAccess.Read)
                                .CreateViewAccessor(0, SharedFileMapping.Capacity, MemoryMappedFileAccess.Read);
                        }
                        // Starts at the current counter, so messages written before this reader
                        // attached are not replayed.
                        Counter = View.ReadInt64(0);
                    }
                    if (ReadEvent != null)
                    {
                        // The one-second timeout rereads the counter even when a pulse came while
                        // nothing was waiting.
                        ReadEvent.WaitOne(1000);
                    }
                    else
                    {
                        Thread.Sleep(50);
                    }
                    long Now = View.ReadInt64(0);
                    // Reading starts at most Slots messages back; e.g. with Counter 5 and Now 5 +
                    // Slots + 3, the first 3 missed messages are skipped.
                    for (Counter = Math.Max(Counter, Now - SharedFileMapping.Slots); Counter < Now; Counter++)
                    {
                        ReadServiceMsg(View, SharedFileMapping.SlotOffset(Counter));
                    }
                }
                catch (Exception)
                {
                    // Any failure, such as the mapping not existing yet, drops the view, so the
                    // next pass reopens it and resyncs the counter.
                    View = null;
                    ReadEvent = null;
                    Thread.Sleep(1000);
                }
            }
        }

        private void ReadServiceMsg(MemoryMappedViewAccessor View, long Offset)
        {
            ServiceMsg Msg;
            View.Read(Offset, out Msg);
            int HeaderSize = Marshal.SizeOf(typeof(ServiceMsg));
            // The length is clamped between 0 and the slot space after the header, so a bad value
            // cannot read past the slot.
            byte[] ExternInfo = new byte[Math.Min(Math.Max(Msg.ExternInfoLength, 0), SharedFileMapping.SlotSize - HeaderSize)];
            View.ReadArray(Offset + HeaderSize, ExternInfo, 0, ExternInfo.Length);
            string strInfo = Encoding.UTF8.GetString(ExternInfo);
            switch (Msg.Type)
            {
                case MsgType.LockScreen:
                    if (this.LockScreen != null)
                    {
                        this.LockScreen(strInfo);
                    }
                    break;
                case MsgType.UnlockScreen:
                    if (this.UnlockScreen != null)
                    {
                        this.UnlockScreen();
                    }
                    break;
                case MsgType.WhetherAcceptBroadcast:
                case MsgType.SpecifyUserWhetherAcceptBroadcast:
                    OfferBroadcast(Msg.Type, strInfo);
                    break;
                case MsgType.StopBroadcast:
                    // Reset so that the next offer is shown again, even if it carries the same ID.
                    Interlocked.Exchange(ref this._OfferedBroadcastID, -1);
                    // The broadcast has ended, however it was stopped: the pipe kept for it is
                    // released, or no other user could reach the service.
                    lock (this._PipeLock)
                    {
                        ClosePipe();
                    }
                    if (this.StopBroadcast != null)
                    {
                        this.StopBroadcast();
                    }
                    break;
            }
        }

        /// <summary>
        /// strInfo is "C*UserBroadcastAllowUserRefuse*ID|user" or
        /// "C*UserSpecifyUserBroadcastAllowUserRefuse*ID|user|target user". The broadcasting user
        /// and, for the second, every user but the target are not asked.
        /// </summary>
        private void OfferBroadcast(MsgType Type, string strInfo)
        {
            ProtocolData Data = Protocol.DataAnalysis(strInfo);
            if (Data == null)
            {
                return;
            }
            BroadcastData Broadcast = (Type == MsgType.WhetherAcceptBroadcast)
                ? Protocol.UserBroadcastAllowUserRefuseToBroadcastData(Data.Value)
                : Protocol.UserSpecifyUserBroadcastAllowUserRefuseToBroadcastData(Data.Value);
            // The broadcasting user is never asked about their own broadcast.
            if (Broadcast == null || Broadcast.UserName == this._CurrentUserName)
            {
                return;
            }
            if (Type == MsgType.SpecifyUserWhetherAcceptBroadcast && Broadcast.TargetUserName != this._CurrentUserName)
            {
                return;
            }
            // The ID is stored even when no handler is attached, so AcceptBroadcast can still send
            // it later.
            if (Interlocked.Exchange(ref this._OfferedBroadcastID, Broadcast.BroadcastID) != Broadcast.BroadcastID
                && this.WhetherAcceptBroadcast != null)
            {
                this.WhetherAcceptBroadcast("用户 " + Broadcast.UserName + " 请求向您广播屏幕，是否接收？");
            }
        }
    }
}
