/*
 * Sends broadcast control tasks to a service on the local machine over one named pipe and reports
 * each outcome through the BroadcastControlResult event. Init starts a thread that launches two
 * worker threads and waits until each has released _FinishInitSemaphore before it raises
 * FinishInit. A caller hands a task to DispatchBroadcastControlTask, which stores it in
 * _BroadcastControlData and releases _BroadcastControlSemaphore. BroadcastControlThread then
 * wakes, picks a Request method by the task's ControlType, exchanges newline-terminated protocol
 * lines with the service, and clears the task and the busy flag. The pipe stays open in
 * _ConnectBroadcastServicePipeClient between tasks and is dropped after failures; Close sets the
 * exit flag, wakes the waiting threads and joins each one.
 */
using System;
using System.Linq;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading;
using System.IO;

namespace BroadcastModule
{
    public class BroadcastClient
    {
        /// <summary>
        /// Raised once from the init thread after both worker threads have signalled that they
        /// started, or after Close's releases satisfied the init thread's waits.
        /// </summary>
        public delegate void FinishInitEventHandler();
        public event FinishInitEventHandler FinishInit;
        /// <summary>
        /// The null check lets the event be raised with no subscribers without throwing.
        /// </summary>
        void OnFinishInit()
        {
            if (FinishInit != null)
            {
                FinishInit();
            }
        }

        public delegate void BroadcastControlResultEventHandler(BroadcastControlResult Result);
        /// <summary>
        /// Handlers run on the BroadcastControlThread worker, not on the thread that dispatched the
        /// task. One task can raise the event more than once, for example once per protocol step in
        /// RequestBroadcast.
        /// </summary>
        public event BroadcastControlResultEventHandler BroadcastControlResult;
        void OnBroadcastControlResult(BroadcastControlResult Result)
        {
            if (this.BroadcastControlResult != null)
            {
                this.BroadcastControlResult(Result);
            }
        }


        /// <summary>
        /// The single-argument NamedPipeClientStream constructor opens this pipe on the local
        /// machine for both reading and writing.
        /// </summary>
        static string _BroadcastServiceCommunicateWithLansavelPipeName = "BroadcastServiceCommunicateWithLansavelPipe";

        uint _CurrentSessionID = 0;

        /// <summary>
        /// Shared by every Request method. It is created the first time it is needed and reused by
        /// the next task while it is still connected. It is closed and set to null after a failure
        /// and after every stop request, so the next task reconnects.
        /// </summary>
        NamedPipeClientStream _ConnectBroadcastServicePipeClient = null;

        /// <summary>
        /// Taken by DispatchBroadcastControlTask while it stores a new task.
        /// </summary>
        Object _BroadcastControlDataLock = new Object();
        /// <summary>
        /// The task that is queued or running; null means there is none.
        /// DispatchBroadcastControlTask sets it, and the worker sets it back to null after each
        /// run. Its runtime subclass must match ControlType, because the Request methods cast it to
        /// the matching subclass.
        /// </summary>
        BroadcastControlDataBase _BroadcastControlData = null;

        string _CurrentUserName="";
        /// <summary>
        /// Set to 1 by DispatchBroadcastControlTask when it queues a task and back to 0 after the
        /// worker handled it. DispatchBroadcastControlTask refuses new work while it is 1.
        /// </summary>
        Int64 _ProcessingBroadcastControlTask = 0;

        public BroadcastClient(string[] AllowReadUserGroupName)
        {
            this._AllowReadUserGroupName = AllowReadUserGroupName;
            // Maximum count 1: one queued task, or Close's wake-up.
            _BroadcastControlSemaphore = new Semaphore(0, 1);
            // Maximum count 2 because each of the two worker threads releases it once and
            // InitThread waits twice. Close also releases it twice so that a blocked InitThread
            // can finish.
            _FinishInitSemaphore = new Semaphore(0, 2);

        }
        /// <summary>
        /// Returns false at once in every case. Completion is signalled by the FinishInit event,
        /// not by the return value.
        /// </summary>
        public bool Init()
        {
            bool Result = false;
            _InitThread = new Thread(InitThread);
            _InitThread.IsBackground = true;
            _InitThread.Start();
            return Result;
        }
        public bool Close()
        {
            bool Result = false;

            // The flag is set before the semaphores are released, so a woken worker sees it when
            // its loop condition is checked again.
            Interlocked.Exchange(ref _Exit, ExitFlag);
            try
            {
                // Each Release is wrapped in its own try, because releasing a semaphore already at
                // its maximum count throws SemaphoreFullException, and that must not skip the
                // later steps.
                _FinishInitSemaphore.Release();
            }
            catch (Exception e)
            {

            }
            try
            {
                _FinishInitSemaphore.Release();
            }
            catch (Exception e)
            {

            }
            try
            {
                // Wakes BroadcastControlThread from WaitOne. With no task stored it skips the
                // switch, and the loop condition then sees _Exit.
                _BroadcastControlSemaphore.Release();
            }
            catch (Exception e)
            {

            }
            try
            {
                // Each thread gets up to 1000 ms to end before it is aborted, so Close can block
                // for about three seconds in total. It always returns false.
                if ((_InitThread != null) && (!_InitThread.Join(1000)))
                {
                    _InitThread.Abort();
                }
            }
            catch (Exception e)
            {

            }
            try
            {
                if ((_BroadcastControlThread != null) && (!_BroadcastControlThread.Join(1000)))
                {
                    _BroadcastControlThread.Abort();
                }
            }
            catch (Exception e)
            {

            }
            try
            {
                if ((_ReceiveBroadcastControlDataThread != null) && (!_ReceiveBroadcastControlDataThread.Join(1000)))
                {
                    _ReceiveBroadcastControlDataThread.Abort();
                }
            }
            catch (Exception e)
            {

            }
            return Result;
        }
        //向服务请求执行广播
        bool RequestBroadcast()
        {
            // Makes two exchanges on the pipe. It sends RequestBroadcast with the user name and
            // session ID, and on an OK reply it sends SetBroadcastParameter with
            // Parameter.ToString(). If both replies are OK, the event fires twice: first with type
            // Broadcast, then with type SetBroadcastParameter. The return value is Success of the
            // last parsed reply. It requires _BroadcastControlData to be a BroadcastControlData
            // with a non-null Parameter.
            bool Result = false;
            BroadcastControlResult _BroadcastControlResult = null;
            try
            {
                if (_ConnectBroadcastServicePipeClient == null)
                {
                    this._ConnectBroadcastServicePipeClient = new NamedPipeClientStream(_BroadcastServiceCommunicateWithLansavelPipeName);
                }
                if (!_ConnectBroadcastServicePipeClient.IsConnected)
                {
                    // Waits at most 100 ms for the service. A timeout throws, and the catch below
                    // turns it into a failure event.
                    _ConnectBroadcastServicePipeClient.Connect(100);
                }

                // New reader and writer wrap the shared stream on each call. AutoFlush makes each
                // WriteLine reach the service before ReadLine blocks; without it, both sides would
                // wait for each other. ReadLine has no timeout and returns null if the service
                // closes the pipe.
                StreamWriter sw = new StreamWriter(_ConnectBroadcastServicePipeClient);
                StreamReader sr = new StreamReader(_ConnectBroadcastServicePipeClient);
                sw.AutoFlush = true;

                string _Control_RequestBroadcast_DataPackString = Protocol.CreateControl_RequestBroadcast_DataPackString(_BroadcastControlData.SourceUserName, _BroadcastControlData.SourceSessionID);
                Console.WriteLine("send data:" + _Control_RequestBroadcast_DataPackString);
                sw.WriteLine(_Control_RequestBroadcast_DataPackString);

                string _Data_From_BroadcastService = sr.ReadLine();
                Console.WriteLine("receive data:" + _Data_From_BroadcastService);
                _BroadcastControlResult = ProcessBroadcastControlResultData(_Data_From_BroadcastService, BroadcastControlType.Broadcast);
                // A null result means the reply was missing or was neither OK nor ERROR. In that
                // case no event is raised and the method returns false.
                if (_BroadcastControlResult != null)
                {
                    if (_BroadcastControlResult.Success)
                    {
                        // Raised before the parameters are sent, so handlers learn that the
                        // Broadcast step succeeded even if the parameter step then fails.
                        OnBroadcastControlResult(_BroadcastControlResult);

                        string _Control_SetBroadcastParameter_DataPackString = Protocol.CreateControl_SetBroadcastParameter_DataPackString(this._BroadcastControlData.SourceSessionID, ((BroadcastControlData)_BroadcastControlData).Parameter.ToString());
                        Console.WriteLine("send data:" + _Control_SetBroadcastParameter_DataPackString);
                        sw.WriteLine(_Control_SetBroadcastParameter_DataPackString);

                        _Data_From_BroadcastService = sr.ReadLine();
                        Console.WriteLine("receive data:" + _Data_From_BroadcastService);
                        _BroadcastControlResult = ProcessBroadcastControlResultData(_Data_From_BroadcastService, BroadcastControlType.SetBroadcastParameter);
                        if (_BroadcastControlResult != null)
                        {
                            if (!_BroadcastControlResult.Success)
                            {
                                // When the service rejects the parameters, the pipe is dropped so
                                // the next task starts a fresh connection.
                                _ConnectBroadcastServicePipeClient.Close();
                                _ConnectBroadcastServicePipeClient = null;
                            }
                            OnBroadcastControlResult(_BroadcastControlResult);
                        }
                    }
                    else
                    {
                        // When the service rejects the broadcast request, the pipe is dropped
                        // before the ERROR result and its text are passed to handlers.
                        _ConnectBroadcastServicePipeClient.Close();
                        _ConnectBroadcastServicePipeClient = null;

                        OnBroadcastControlResult(_BroadcastControlResult);
                    }
                    Result = _BroadcastControlResult.Success;
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a connect timeout, a broken pipe or a failed cast, drops
                // the pipe. It then raises a Broadcast-typed failure whose FailureInfo is a fixed
                // connection-failure message followed by the exception's message.
                if (_ConnectBroadcastServicePipeClient != null)
                {
                    _ConnectBroadcastServicePipeClient.Close();
                    _ConnectBroadcastServicePipeClient = null;
                }

                _BroadcastControlResult = new BroadcastControlResult();
                _BroadcastControlResult.Type = BroadcastControlType.Broadcast;
                _BroadcastControlResult.Success = false;
                _BroadcastControlResult.FailureInfo = "无法连接服务器，可能有其他用户正在进行广播，请稍后重试！" + e.Message;
                OnBroadcastControlResult(_BroadcastControlResult);
            }
            return Result;
        }
        //向服务请求指定终端广播
        bool RequestSpecifyTerminalBroadcast()
        {
            // Sends one RequestSpecifyTerminalBroadcast per MAC, in array order. On the first OK
            // reply it also sends SetBroadcastParameter, and a later OK reply just moves on to the
            // next MAC. It raises a single SpecifyTerminalBroadcast summary event, whose Success
            // is true only if the parameter step succeeded. Example: MACs A, B, C; A is OK and the
            // parameters are OK, so Result is true; B replies ERROR and the loop stops. The
            // summary still reports success, and C is never sent.
            bool Result = false;
            BroadcastControlResult _BroadcastControlResult = null;
            // The cast runs before the try block, so a task of the wrong type throws into
            // BroadcastControlThread's catch without raising a result event.
            string[] Terminals = ((SpecifyTerminalBroadcastControlData)_BroadcastControlData).SpecifiedTerminalMACs;
            try
            {

                if (_ConnectBroadcastServicePipeClient == null)
                {
                    this._ConnectBroadcastServicePipeClient = new NamedPipeClientStream(_BroadcastServiceCommunicateWithLansavelPipeName);
                }
                if (!_ConnectBroadcastServicePipeClient.IsConnected)
                {
                    _ConnectBroadcastServicePipeClient.Connect(100);
                }

                StreamWriter sw = new StreamWriter(_ConnectBroadcastServicePipeClient);
                StreamReader sr = new StreamReader(_ConnectBroadcastServicePipeClient);
                sw.AutoFlush = true;
                string _ResultInfo = "";
                string _Data_From_BroadcastService="";
                bool IsSendBroadcastParameter = false;
                // With an empty MAC array the loop never runs, Result stays false, and the summary
                // reports a failure with no failure text.
                for (int i = 0; i < Terminals.Length; i++)
                {
                    string _Control_RequestSpecifyTerminalBroadcast_DataPackString = Protocol.CreateControl_RequestSpecifyTerminalBroadcast_DataPackString(_BroadcastControlData.SourceUserName, _BroadcastControlData.SourceSessionID, Terminals[i]);
                    Console.WriteLine("send data:" + _Control_RequestSpecifyTerminalBroadcast_DataPackString);
                    sw.WriteLine(_Control_RequestSpecifyTerminalBroadcast_DataPackString);

                    _Data_From_BroadcastService = sr.ReadLine();
                    Console.WriteLine("receive data:" + _Data_From_BroadcastService);
                    _BroadcastControlResult = ProcessBroadcastControlResultData(_Data_From_BroadcastService, BroadcastControlType.SpecifyTerminalBroadcast);
                    if (_BroadcastControlResult != null)
                    {
                        if (_BroadcastControlResult.Success)
                        {
                            // Parameters go to the service only once per task, after the first
                            // terminal the service accepts.
                            if (!IsSendBroadcastParameter)
                            {
                                string _Control_SetBroadcastParameter_DataPackString = Protocol.CreateControl_SetBroadcastParameter_DataPackString(this._BroadcastControlData.SourceSessionID, ((SpecifyTerminalBroadcastControlData)_BroadcastControlData).Parameter.ToString());
                                Console.WriteLine("send data:" + _Control_SetBroadcastParameter_DataPackString);
                                sw.WriteLine(_Control_SetBroadcastParameter_DataPackString);

                                _Data_From_BroadcastService = sr.ReadLine();
                                Console.WriteLine("receive data:" + _Data_From_BroadcastService);
                                _BroadcastControlResult = ProcessBroadcastControlResultData(_Data_From_BroadcastService, BroadcastControlType.SetBroadcastParameter);
                                if (_BroadcastControlResult != null)
                                {
                                    if (!_BroadcastControlResult.Success)
                                    {
                                        // A rejected parameter step stops the loop without copying
                                        // any failure text, so the summary failure carries none.
                                        break;
                                    }
                                    IsSendBroadcastParameter = true;
                                    Result = true;
                                }
                            }
                        }
                        else
                        {
                            // Only an ERROR reply fills in the failure text. A missing or
                            // unrecognised reply gives a null result, which is skipped, and the
                            // loop continues with the next MAC.
                            _ResultInfo = _BroadcastControlResult.FailureInfo;
                            break;
                        }
                    }
                }
                _BroadcastControlResult = new BroadcastControlResult();
                _BroadcastControlResult.Type = BroadcastControlType.SpecifyTerminalBroadcast;
                if (Result)
                {
                    _BroadcastControlResult.Success = true;
                }
                else
                {
                    // Without a successful parameter step, the pipe is dropped before the failure
                    // summary is raised.
                    _ConnectBroadcastServicePipeClient.Close();
                    _ConnectBroadcastServicePipeClient = null;

                    _BroadcastControlResult.Success = false;
                    _BroadcastControlResult.FailureInfo = _ResultInfo;
                }
                OnBroadcastControlResult(_BroadcastControlResult);
            }
            catch (Exception e)
            {
                // Any exception, including a timeout while connecting, drops the pipe and raises a
                // SpecifyTerminalBroadcast failure with a fixed message plus the exception's
                // message.
                if (_ConnectBroadcastServicePipeClient != null)
                {
                    _ConnectBroadcastServicePipeClient.Close();
                    _ConnectBroadcastServicePipeClient = null;
                }
                _BroadcastControlResult = new BroadcastControlResult();
                _BroadcastControlResult.Type = BroadcastControlType.SpecifyTerminalBroadcast;
                _BroadcastControlResult.Success = false;
                _BroadcastControlResult.FailureInfo = "无法连接服务器或者有其他用户正在进行广播，请稍后重试！" + e.Message;
                OnBroadcastControlResult(_BroadcastControlResult);
            }
            return Result;
        }
        //向服务请求停止广播
        bool RequestStopBroadcast()
        {
            // Sends RequestStopBroadcast with the session ID and reads one reply. The pipe is
            // always closed afterwards, so any later task reconnects. A parsed reply, whether OK
            // or ERROR, is passed to handlers as a success.
            bool Result = false;

            BroadcastControlResult _BroadcastControlResult = null;
            try
            {
                if (_ConnectBroadcastServicePipeClient == null)
                {
                    this._ConnectBroadcastServicePipeClient = new NamedPipeClientStream(_BroadcastServiceCommunicateWithLansavelPipeName);
                }
                if (!_ConnectBroadcastServicePipeClient.IsConnected)
                {
                    _ConnectBroadcastServicePipeClient.Connect(100);
                }

                StreamWriter sw = new StreamWriter(_ConnectBroadcastServicePipeClient);
                StreamReader sr = new StreamReader(_ConnectBroadcastServicePipeClient);
                sw.AutoFlush = true;

                string _Control_RequestStopBroadcast_DataPackString = Protocol.CreateControl_RequestStopBroadcast_DataPackString(this._BroadcastControlData.SourceSessionID);
                Console.WriteLine("send data:" + _Control_RequestStopBroadcast_DataPackString);
                sw.WriteLine(_Control_RequestStopBroadcast_DataPackString);

                string _Data_From_BroadcastService = sr.ReadLine();
                // The pipe is closed before the reply is parsed, so no later exception in this
                // method can leave it open.
                _ConnectBroadcastServicePipeClient.Close();
                _ConnectBroadcastServicePipeClient = null;

                Console.WriteLine("receive data:" + _Data_From_BroadcastService);
                _BroadcastControlResult = ProcessBroadcastControlResultData(_Data_From_BroadcastService, BroadcastControlType.StopBroadcast);
                if (_BroadcastControlResult != null)
                {
                    _BroadcastControlResult.Success = true;//不管服务器如何返回，都标记成功。
                    OnBroadcastControlResult(_BroadcastControlResult);
                }
                Result = _BroadcastControlResult.Success;
            }
            catch (Exception e)
            {
                if (_ConnectBroadcastServicePipeClient != null)
                {
                    _ConnectBroadcastServicePipeClient.Close();
                    _ConnectBroadcastServicePipeClient = null;
                }

                // On an exception, handlers first receive a failure event and then the same object
                // flipped to success. A handler that keeps the reference will read Success as true
                // afterwards. The method itself still returns false.
                _BroadcastControlResult = new BroadcastControlResult();
                _BroadcastControlResult.Type = BroadcastControlType.StopBroadcast;
                _BroadcastControlResult.Success = false;
                _BroadcastControlResult.FailureInfo = "无法连接服务器！" + e.Message;
                OnBroadcastControlResult(_BroadcastControlResult);

                _BroadcastControlResult.Success = true;//不管服务器如何返回，都标记成功。
                OnBroadcastControlResult(_BroadcastControlResult);
            }
            return Result;
        }
        //向服务请求设置语音开关
        bool RequestControlBroadcastSound()
        {

            // A single exchange that sends EnableSound as 1 or 0 with the session ID. Unlike the
            // broadcast requests, an ERROR reply here leaves the pipe open. Only an exception
            // closes it.
            bool Result = false;
            BroadcastControlResult _BroadcastControlResult = null;
            try
            {

                if (_ConnectBroadcastServicePipeClient == null)
                {
                    this._ConnectBroadcastServicePipeClient = new NamedPipeClientStream(_BroadcastServiceCommunicateWithLansavelPipeName);
                }
                if (!_ConnectBroadcastServicePipeClient.IsConnected)
                {
                    _ConnectBroadcastServicePipeClient.Connect(100);
                }

                StreamWriter sw = new StreamWriter(_ConnectBroadcastServicePipeClient);
                StreamReader sr = new StreamReader(_ConnectBroadcastServicePipeClient);
                sw.AutoFlush = true;

                string _Control_RequestControlBroadcastSound_DataPackString = Protocol.CreateControl_RequestControlBroadcastSound_DataPackString(this._BroadcastControlData.SourceSessionID, ((ControlBroadcastSoundControlData)_BroadcastControlData).EnableSound);
                Console.WriteLine("send data:" + _Control_RequestControlBroadcastSound_DataPackString);
                sw.WriteLine(_Control_RequestControlBroadcastSound_DataPackString);

                string _Data_From_BroadcastService = sr.ReadLine();
                Console.WriteLine("receive data:" + _Data_From_BroadcastService);
                _BroadcastControlResult = ProcessBroadcastControlResultData(_Data_From_BroadcastService,BroadcastControlType.ControlBroadcastSound);
                if (_BroadcastControlResult != null)
                {
                    OnBroadcastControlResult(_BroadcastControlResult);
                }
                Result = _BroadcastControlResult.Success;
            }
            catch (Exception e)
            {
                if (_ConnectBroadcastServicePipeClient != null)
                {
                    _ConnectBroadcastServicePipeClient.Close();
                    _ConnectBroadcastServicePipeClient = null;
                }
                _BroadcastControlResult = new BroadcastControlResult();
                _BroadcastControlResult.Type = BroadcastControlType.ControlBroadcastSound;
                _BroadcastControlResult.Success = false;
                _BroadcastControlResult.FailureInfo = "无法连接服务器！" + e.Message;
                OnBroadcastControlResult(_BroadcastControlResult);
            }
            return Result;
        }
        //向服务请求设置广播策略
        bool RequestConfigurateBroadcast()
        {
            // A single exchange that sends the ConfigurateBroadcastControlData's Configuration
            // string. The pipe stays open after an ERROR reply and is closed only on an exception.
            bool Result = false;
            BroadcastControlResult _BroadcastControlResult = null;
            try
            {
                if (_ConnectBroadcastServicePipeClient == null)
                {
                    this._ConnectBroadcastServicePipeClient = new NamedPipeClientStream(_BroadcastServiceCommunicateWithLansavelPipeName);
                }
                if (!_ConnectBroadcastServicePipeClient.IsConnected)
                {
                    _ConnectBroadcastServicePipeClient.Connect(100);
                }

                StreamWriter sw = new StreamWriter(_ConnectBroadcastServicePipeClient);
                StreamReader sr = new StreamReader(_ConnectBroadcastServicePipeClient);
                sw.AutoFlush = true;

                string _Control_ConfigurateBroadcast_DataPackString = Protocol.CreateControl_ConfigurateBroadcast_DataPackString(this._BroadcastControlData.SourceSessionID, ((ConfigurateBroadcastControlData)_BroadcastControlData).Configuration.ToString());
                Console.WriteLine("send data:" + _Control_ConfigurateBroadcast_DataPackString);
                sw.WriteLine(_Control_ConfigurateBroadcast_DataPackString);

                string _Data_From_BroadcastService = sr.ReadLine();
                Console.WriteLine("receive data:" + _Data_From_BroadcastService);
                _BroadcastControlResult = ProcessBroadcastControlResultData(_Data_From_BroadcastService, BroadcastControlType.ConfigurateBroadcast);
                if (_BroadcastControlResult != null)
                {
                    OnBroadcastControlResult(_BroadcastControlResult);
                }
                Result = _BroadcastControlResult.Success;
            }
            catch (Exception e)
            {
                if (_ConnectBroadcastServicePipeClient != null)
                {
                    _ConnectBroadcastServicePipeClient.Close();
                    _ConnectBroadcastServicePipeClient = null;
                }
                _BroadcastControlResult = new BroadcastControlResult();
                _BroadcastControlResult.Type = BroadcastControlType.ConfigurateBroadcast;
                _BroadcastControlResult.Success = false;
                _BroadcastControlResult.FailureInfo = "无法连接服务器！" + e.Message;
                OnBroadcastControlResult(_BroadcastControlResult);
            }
            return Result;
        }

        /// <summary>
        /// Holds one permit per dispatched task, or one from Close. The worker consumes it in
        /// WaitOne.
        /// </summary>
        Semaphore _BroadcastControlSemaphore;
        Semaphore _FinishInitSemaphore;
        /// <summary>
        /// Compared with ExitFlag through Interlocked.Read, so a 64-bit value is read as a whole
        /// even on 32-bit processes.
        /// </summary>
        Int64 _Exit = 0;
        Int64 ExitFlag = 1;
        string[] _AllowReadUserGroupName = null;
        Thread _InitThread = null;
        Thread _BroadcastControlThread = null;
        Thread _ReceiveBroadcastControlDataThread = null;
        void ReceiveBroadcastControlDataThread()
        {
            // Releases _FinishInitSemaphore once and returns. If _Exit is already set when it
            // starts, it returns without releasing, and InitThread then depends on Close's
            // releases to finish waiting.
            bool IsRelease = false;
            while (Interlocked.Read(ref _Exit) != ExitFlag)
            {
                if (IsRelease)
                {
                    break;
                }
                _FinishInitSemaphore.Release();
                IsRelease = true;
                return;
            }
        }
        void BroadcastControlThread()
        {
            // Releases _FinishInitSemaphore once on its first pass and then handles one task per
            // loop. The catch keeps the loop alive when a Request method throws outside its own
            // try, as a wrong cast can.
            bool IsRelease = false;
            while (Interlocked.Read(ref _Exit) != ExitFlag)
            {
                try
                {
                    {

                        if (!IsRelease)
                        {
                            _FinishInitSemaphore.Release();
                            IsRelease = true;
                        }

                        // Blocks until DispatchBroadcastControlTask or Close releases a permit.
                        _BroadcastControlSemaphore.WaitOne();
                        Interlocked.Exchange(ref _ProcessingBroadcastControlTask, 1);
                        if (_BroadcastControlData != null)
                        {
                            switch (_BroadcastControlData.ControlType)
                            {
                                case BroadcastControlType.Broadcast:
                                    RequestBroadcast();
                                    break;
                                case BroadcastControlType.SpecifyTerminalBroadcast:
                                    // A null MAC list skips the task without a result event. The
                                    // task is still cleared and the busy flag reset.
                                    if (((SpecifyTerminalBroadcastControlData)_BroadcastControlData).SpecifiedTerminalMACs != null)
                                    {
                                        RequestSpecifyTerminalBroadcast();
                                    }
                                    break;
                                case BroadcastControlType.StopBroadcast:
                                    RequestStopBroadcast();
                                    break;
                                case BroadcastControlType.ControlBroadcastSound:
                                    RequestControlBroadcastSound();
                                    break;
                                case BroadcastControlType.ConfigurateBroadcast:
                                    RequestConfigurateBroadcast();
                                    break;
                            }
                        }
                    }
                        // Cleared after every run, including when the type matches no case, such
                        // as SetBroadcastParameter. This ensures the next wake-up cannot run the
                        // same task again.
                        _BroadcastControlData = null;
                }
                catch (Exception e)
                {
                }
                // Reset only after the whole exchange, including any blocking ReadLine. This keeps
                // DispatchBroadcastControlTask refusing new tasks until the service has answered.
                Interlocked.Exchange(ref _ProcessingBroadcastControlTask, 0);
            }
        }
        void InitThread()
        {
            _ReceiveBroadcastControlDataThread = new Thread(ReceiveBroadcastControlDataThread);
            _ReceiveBroadcastControlDataThread.IsBackground = true;
            _ReceiveBroadcastControlDataThread.Start();

            _BroadcastControlThread = new Thread(BroadcastControlThread);
            _BroadcastControlThread.IsBackground = true;
            _BroadcastControlThread.Start();


            // Two waits match the two worker releases, so FinishInit is raised only after both
            // threads have run. The order in which the workers release does not matter, because
            // the semaphore counts permits.
            _FinishInitSemaphore.WaitOne();



            _FinishInitSemaphore.WaitOne();

            OnFinishInit();
        }

        BroadcastControlResult ProcessBroadcastControlResultData(string data, BroadcastControlType Type)
        {
            // Turns one reply line into a result of the given Type. It needs Order "R" and a Key
            // that parses as ERROR or OK. For example, "R*OK*" gives a success, and "R*ERROR*busy"
            // gives a failure with FailureInfo "busy". A null line, a line without exactly three
            // fields, another Order, or another key gives null. Enum.TryParse also accepts a
            // numeric key, so "8" matches OK.
            BroadcastControlResult _BroadcastControlResult = null;
            if (data != null)
            {
                ProtocolData _ProtocolData = Protocol.DataAnalysis(data);
                if (_ProtocolData != null)
                {
                    if (_ProtocolData.Order == "R")
                    {
                        InstructionSet Ins = InstructionSet.Unknown;
                        if (Enum.TryParse<InstructionSet>(_ProtocolData.Key, out Ins))
                        {
                            switch (Ins)
                            {
                                case InstructionSet.ERROR:
                                    _BroadcastControlResult = new BroadcastControlResult();
                                    _BroadcastControlResult.Type = Type;
                                    _BroadcastControlResult.Success = false;
                                    _BroadcastControlResult.FailureInfo = _ProtocolData.Value;
                                    break;
                                case InstructionSet.OK:
                                    _BroadcastControlResult = new BroadcastControlResult();
                                    _BroadcastControlResult.Type = Type;
                                    _BroadcastControlResult.Success = true;
                                    break;
                            }
                        }
                    }
                }
            }
            return _BroadcastControlResult;
        }

        /// <summary>
        /// Returns false without queuing if a task is queued or running. Only one pending task fits.
        /// </summary>
        public bool DispatchBroadcastControlTask(BroadcastControlDataBase Data)
        {
            bool Result = false;
            try
            {
                // CompareExchange claims the busy flag atomically only when it is 0. Of two
                // concurrent callers, only one can queue a task.
                if (Interlocked.CompareExchange(ref _ProcessingBroadcastControlTask, 1, 0) == 0)
                {
                    lock (_BroadcastControlDataLock)
                    {
                        _BroadcastControlData = Data;
                    }
                    // The semaphore is released after the task is stored, so the worker finds the
                    // data when it wakes.
                    _BroadcastControlSemaphore.Release();
                    Result = true;
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception e)
            {

            }
            return Result;
        }
    }
}
