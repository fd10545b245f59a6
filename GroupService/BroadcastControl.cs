/*
 * Starts a helper process in the console session and repeats a UDP command to the limited
 * broadcast address while that process runs. Init reads the command and four numeric parameters
 * from a file, splits the command into packets that fit a size limit, starts a sender thread and
 * calls StartBroadcast. StartBroadcast launches the helper, waits for it to connect to a named
 * pipe and sends it the parameters. Close, a pipe error or a logoff of that session sends "2" over
 * the pipe, pauses the sender and broadcasts a stop packet ten times.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Security.Principal;
using System.Net.Sockets;
using System.IO;
using System.ServiceProcess;

using Assistant;
using Assistant.Diagnostics;
using Assistant.Net.Sockets;
using Assistant.Security;

using Assistant.IO;
using Assistant.CommonType;

namespace GroupService
{
    /// <summary>
    /// Starts as Idle, because that is the default value 0. StartBroadcast sets Active once the
    /// pipe connects. PrepareStopBroadcast sets Idle again.
    /// </summary>
    enum BroadcastStatus
    {
        Idle,
        Active
    }

    public class BroadcastControl
    {
        /// <summary>
        /// This is the executable name without ".exe". Init kills any running copy by this name,
        /// and StartBroadcast launches it.
        /// </summary>
        private static string _BroadcastProcessName = "DesktopLive";
        /// <summary>
        /// The pipe server is created under this name, and the launched process is expected to
        /// connect to it.
        /// </summary>
        private static string _ControlBroadcastPipeName = "ControlBroadcastPipe";

        private PipeBase _currentControlBroadcastPipe = null;

        /// <summary>
        /// The limited broadcast address. Both command packets and stop packets go here.
        /// </summary>
        private static string _BroadcastInstructionSentIP = "255.255.255.255";
        /// <summary>
        /// The largest character length of a command string before Init splits it into several
        /// packets.
        /// </summary>
        private static int udpsize = 1464;
        /// <summary>
        /// Holds the packets built by Init. The timer thread sends all of them on each cycle.
        /// </summary>
        List<string> _strsendlist = new List<string>();

        /// <summary>
        /// The stop payload: the first two characters of the command string followed by "2".
        /// </summary>
        private string _stringstop = "";
        /// <summary>
        /// The time in milliseconds between send cycles of the timer thread. A Set on
        /// _TimerThreadSleepEvent cuts the wait short.
        /// </summary>
        int _timeInterval = 3000;

        private UdpServerNetwork _udpServerNetwork = null;

        private static int _SendBroadcastCommandPort = 2349;



        /// <summary>
        /// Serializes SetBoradcastParameter and PrepareStopBroadcast, so that sending parameters
        /// and stopping cannot overlap.
        /// </summary>
        private object _thisLock = new Object();

        private object _BroadcastStatusLock = new Object();
        private object _BroadcastSessionIDLock = new Object();

        /// <summary>
        /// Init replaces this with the active console session. Session-change and stop checks
        /// compare against it.
        /// </summary>
        private uint _currentBroadcastSessionID = 0xFFFFFFFF;

        /// <summary>
        /// Set to ExitFlag by Close through Interlocked. The timer thread reads it to leave its
        /// loop.
        /// </summary>
        private long _isExit = 0;

        private const int ExitFlag = 1;

        /// <summary>
        /// A background thread, so it cannot keep the service process alive. A Thread can be
        /// started only once, which limits Init to one call per instance.
        /// </summary>
        private Thread _timerThread;
        /// <summary>
        /// Gates sending. StartBroadcast sets it, StopBroadcast resets it, and Close sets it so the
        /// blocked thread can see the exit flag.
        /// </summary>
        private ManualResetEvent _TimerThreadEvent;
        /// <summary>
        /// Cuts the 3000 ms pause short. The thread resets it after each wait so the next pause
        /// runs in full.
        /// </summary>
        private ManualResetEvent _TimerThreadSleepEvent;

        private BroadcastStatus _BroadcastStatus;

        private BroadcastStatus CurrentBroadcastStatus
        {
            get
            {
                lock (_BroadcastStatusLock)
                {
                    return _BroadcastStatus;
                }
            }
  
            set
            {
                lock (_BroadcastStatusLock)
                {
                    this._BroadcastStatus = value;
                }
            }
        }

        private uint CurrentBroadcastSessionID
        {
            get
            {
                lock (_BroadcastSessionIDLock)
                {
                    return _currentBroadcastSessionID;
                }
            }

            set
            {
                lock (_BroadcastSessionIDLock)
                {
                    this._currentBroadcastSessionID = value;
                }
            }
        }

        private BroadcastParameter _Parameter;

        /// <summary>
        /// Names the Builtin Users group and LocalSystem. These are handed to PipeBase as the
        /// accounts allowed on the control pipe.
        /// </summary>
        string[] _AllowCommunicationUserGroupName;

        public BroadcastControl()
        {
            _AllowCommunicationUserGroupName = new string[2];
            _AllowCommunicationUserGroupName[0] = SecurityIdentifiers.GetWellKnownName(WellKnownSidType.BuiltinUsersSid);
            _AllowCommunicationUserGroupName[1] = SecurityIdentifiers.GetWellKnownName(WellKnownSidType.LocalSystemSid);

            _udpServerNetwork = new UdpServerNetwork(_SendBroadcastCommandPort);
            _timerThread = new Thread(TimerThreadFunction);
            _timerThread.IsBackground = true;
            _TimerThreadEvent = new ManualResetEvent(false);
            _TimerThreadSleepEvent = new ManualResetEvent(false);
        }

        public bool Init()
        {

            bool ret = false;

            // Clears any helper process left from an earlier run, together with its child
            // processes (/T), before a new one is launched.
            Process.RunCmd("TASKKILL /F /IM " + _BroadcastProcessName + ".exe /T", 500);

            CurrentBroadcastSessionID = Process.GetActiveConsoleSessionId();

            using (StreamWriter log_get = new StreamWriter("GroupService_log.txt", true))
            {
                log_get.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "GetActiveConsoleSessionId CurrentBroadcastSessionID:" + CurrentBroadcastSessionID);
            }

            // If UDP setup fails, the socket is closed and Init returns false before the file is
            // read or the thread is started.
            if (!_udpServerNetwork.UdpServeNetworkInit(false, false))
            {
                _udpServerNetwork.UdpServeNetworkColse();
                return ret;
            }


            //read broadcast data from file
            StreamReader file = new StreamReader(Environment.GetEnvironmentVariable("systemdrive") + "\\Windows\\BroadcastParameter.txt", System.Text.Encoding.Default);

            string strtmp = "";
            try
            {
                strtmp = file.ReadToEnd();
            }
            catch (Exception ee)
            {
                using (StreamWriter log_1 = new StreamWriter("GroupService_log.txt", true))
                {
                    log_1.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "read file" + ee.ToString());
                }
                file.Close();
                _udpServerNetwork.UdpServeNetworkColse();

                return ret;
            }
            file.Close();

            // The file is expected as "<command fields>/<a>|<b>|<c>|<d>". The part before '/' has
            // its spaces removed and becomes the command. The four numbers after '/' become the
            // BroadcastParameter.
            string[] splitstr = strtmp.Split('/');
            strtmp = splitstr[0].Replace(" ", "");

            splitstr = splitstr[1].Split('|');

            _Parameter = new BroadcastParameter(
                UInt32.Parse(splitstr[0]),
                UInt32.Parse(splitstr[1]),
                UInt32.Parse(splitstr[2]),
                UInt32.Parse(splitstr[3])
                );

            _stringstop = strtmp;
            // Keeps the first two characters of the command and appends "2" to form the stop
            // payload. This throws if the command is shorter than two characters.
            _stringstop = _stringstop.Substring(0, 2) + "2";

            // Command fields are separated by '|'. Field 2 is the address and field 3 is the port
            // passed to the helper. Field 4 is the list that gets split.
            splitstr = strtmp.Split('|');
            BroadcastData sendData = new BroadcastData();
            sendData.udpip = splitstr[2];
            sendData.udpport = uint.Parse(splitstr[3]);

            int len = strtmp.Length;

            _strsendlist = new List<string>();
            // The split treats field 4 as the last field, made of 17-character entries each
            // followed by a one-character separator, 18 characters per entry. Each packet repeats
            // everything before field 4 and carries as many whole entries as fit in udpsize.
            if (len > udpsize)
            {
                string entryField = splitstr[4];
                int underlen = entryField.Length;
                int starlen = len - underlen;
                string leadingFields = strtmp.Substring(0, starlen);
                
                // Example: a 40-character prefix and 100 entries give underlen 1799 and len 1839.
                // outindex is (1799+1)/18 = 100, and divideindex is (1464-1839+1799+1)/18 = 79.
                // messageCount is then 100/79 = 1, and the remainder raises it to 2.
                int outindex = (underlen + 1) / 18;
                int divideindex = (udpsize - len + underlen + 1) / 18 ;
                long messageCount = outindex / divideindex;
                if (outindex % divideindex != 0)
                {
                    messageCount++;
                }

                for (int i = 0; i < messageCount; i++)
                {
                    string message = leadingFields;
                    if (i < messageCount - 1)
                    {
                        // A non-final packet takes divideindex*18-1 characters, which drops the
                        // trailing separator. Removing divideindex*18 characters also discards
                        // that separator. In the example, the first packet is 40+1421 = 1461
                        // characters, and the second holds the remaining 377 characters.
                        message += entryField.Substring(0, divideindex * 18 - 1);
                        entryField = entryField.Remove(0, divideindex * 18 );
                    }
                    else
                    {
                        message += entryField;
                    }
                    _strsendlist.Add(message);
                }
            }
            else
            {
                _strsendlist.Add(strtmp);
                using (StreamWriter log_get6 = new StreamWriter("GroupService_log.txt", true))
                {
                    log_get6.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "strsend:" + strtmp);
                }
            }
            
            try
            {
                // The thread starts here but blocks on _TimerThreadEvent until StartBroadcast sets
                // it. A second Init call lands in this catch, because the thread is already
                // started.
                _timerThread.Start();
            }
            catch (Exception ee)
            {
                using (StreamWriter log_y_9 = new StreamWriter("GroupService_log.txt", true))
                {
                    log_y_9.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + ee.ToString());
                }
                return ret;
            }

            ProcessResult Result = new ProcessResult();

            ret = StartBroadcast(sendData, ref Result);
            if (!ret)
            {
                // A failed start is fully undone: the stop packets are sent, the exit flag is
                // raised, the socket is closed and the thread is ended.
                Close();
            }

            return ret;
        }

        public bool Close()
        {
            ProcessResult Result = new ProcessResult();
            StopBroadcast(ref Result);
            // The exit flag is raised before the events are set, so the woken thread sees it right
            // after WaitOne and breaks out without sending.
            Interlocked.Exchange(ref _isExit, ExitFlag);

            _udpServerNetwork.UdpServeNetworkColse();

            try
            {
                _TimerThreadEvent.Set();
                _TimerThreadSleepEvent.Set();
                // Waits up to 2 seconds for the thread to leave its loop before aborting it. Any
                // exception here is swallowed, and Close reports true in every case.
                if (!_timerThread.Join(2000)) _timerThread.Abort();
            }
            catch (Exception o)
            {

            }
            return true;
        }

        

        private bool StartBroadcast(BroadcastData Data, ref ProcessResult Result)
        {
            bool ret = false;
            try
            {
                // Any earlier helper is told "2" and its pipe closed first. The handler is removed
                // beforehand, so errors during this shutdown do not trigger PrepareStopBroadcast.
                if (_currentControlBroadcastPipe != null)
                {
                    _currentControlBroadcastPipe.PipeException -= OnControlBroadcastProcessPipeException;
                    _currentControlBroadcastPipe.SendData("2");
                    _currentControlBroadcastPipe.Close();
                    _currentControlBroadcastPipe = null;
                }


                // The pipe server is created and initialised before the process is launched, so
                // the pipe exists when the helper tries to connect.
                _currentControlBroadcastPipe = new PipeBase(_ControlBroadcastPipeName, _AllowCommunicationUserGroupName, false);
                _currentControlBroadcastPipe.PipeException += OnControlBroadcastProcessPipeException;
                _currentControlBroadcastPipe.Init();

                string param = Data.udpip + " " + Data.udpport;
  
                // The helper gets the address and port as two space-separated arguments and runs
                // in the recorded console session.
                if (Process.ProcessExecAsSystem(_BroadcastProcessName, CurrentBroadcastSessionID, param, false))
                {
                    int i = 0;
                    // Polls up to 1000 times with 3 ms sleeps, which is at least about 3 seconds
                    // of waiting, for the helper to connect.
                    for (i = 0; i < 1000; i++)
                    {
                        if (_currentControlBroadcastPipe.IsConnected())
                        {
                            break;
                        }    
                        Thread.Sleep(3);
                    }

                    // If the helper never connects, this returns false but leaves the pipe open.
                    // Init's Close call then sends "2" and closes it.
                    if (!_currentControlBroadcastPipe.IsConnected())
                    {
                        using (StreamWriter log_error_connect = new StreamWriter("GroupService_log.txt", true))
                        {
                            log_error_connect.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "Pipe not connected");
                        }

                        return ret;
                    }

                    using (StreamWriter log_ok_connect = new StreamWriter("GroupService_log.txt", true))
                    {
                        log_ok_connect.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "Pipe connected");
                    }

                    // The status must be Active before SetBoradcastParameter runs, because that
                    // method refuses to send while Idle.
                    CurrentBroadcastStatus = BroadcastStatus.Active;
                    ret = SetBoradcastParameter(_Parameter, ref Result);

                    // Waking both events makes the timer thread send the packets at once instead
                    // of after the pause.
                    _TimerThreadSleepEvent.Set();
                    _TimerThreadEvent.Set();

                    // Success reports that the helper was launched and connected. The return value
                    // separately carries whether the parameters were sent.
                    Result.Success = true;
                }
                else
                {
                    using (StreamWriter log_error_PROCESS = new StreamWriter("GroupService_log.txt", true))
                    {
                        log_error_PROCESS.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "StartBroadcastProcess_Failure");
                    }

                    //清理资源
                    _currentControlBroadcastPipe.PipeException -= OnControlBroadcastProcessPipeException;
                    _currentControlBroadcastPipe.Close();
                    _currentControlBroadcastPipe = null;

                    return ret;
                }
            }
            catch (Exception o)
            {
                using (StreamWriter log_error_pipe = new StreamWriter("GroupService_log.txt", true))
                {
                    log_error_pipe.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "CatchException" + o.Message);
                }
            }

            return ret;
        }

        private bool SetBoradcastParameter(BroadcastParameter Parameter, ref ProcessResult Result)
        {
            bool ret = false;
            try
            {
                lock (_thisLock)
                {
                    if (CurrentBroadcastStatus == BroadcastStatus.Active)
                    {
                        // Sends "1," followed by the parameter's string form over the pipe. The
                        // SendData result becomes the method's return value.
                        ret = _currentControlBroadcastPipe.SendData("1," + Parameter);
                        if (ret)
                        {
                            Result.Success = true;
                        }
                        else
                        {
                            using (StreamWriter log_error_sendpara = new StreamWriter("GroupService_log.txt", true))
                            {
                                log_error_sendpara.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "Pipe SendData fail");
                            }
                        }
                    }
                    else
                    {
                        using (StreamWriter log_idle = new StreamWriter("GroupService_log.txt", true))
                        { 
                            log_idle.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "SetBroadcastParameter_BroadcastStatusIdle");
                        }

                    }
                }
            }
            catch (Exception o)
            {
                using (StreamWriter log_o = new StreamWriter("GroupService_log.txt", true))
                {
                    log_o.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "SetBoradcastParameter" + o.Message);
                }
            }

            return ret;
        }

        /// <summary>
        /// Sending "2" over the pipe is best effort. The UDP stop packets are sent even when there
        /// is no pipe or the send fails.
        /// </summary>
        private bool StopBroadcast(ref ProcessResult Result)
        {
            bool ret = false;
            try
            {
                using (StreamWriter log_stop = new StreamWriter("GroupService_log.txt", true))
                {
                    log_stop.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "StopBroadcast SendDataPack stop");
                }

                if (_currentControlBroadcastPipe != null)
                {
                    _currentControlBroadcastPipe.PipeException -= OnControlBroadcastProcessPipeException;

                    if (!_currentControlBroadcastPipe.SendData("2"))
                    {
                        using (StreamWriter log_pipe = new StreamWriter("GroupService_log.txt", true))
                        {
                            log_pipe.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "pipe SendData fail");
                        }
                        ret = false;
                    }

                    _currentControlBroadcastPipe.Close();
                    _currentControlBroadcastPipe = null;
                }

                // Pauses sending after the current cycle, so stop packets are not followed by new
                // command packets.
                _TimerThreadEvent.Reset();

                Thread.Sleep(100);
                byte[] datastop = Encoding.UTF8.GetBytes("C*SpecificBroadcast*" + _stringstop);
                // Broadcasts the stop payload 10 times, 100 ms apart, which takes about one
                // second.
                for (int j = 0;j < 10; j++)
                {
                    _udpServerNetwork.SendDataPack(_BroadcastInstructionSentIP, datastop, datastop.Length);
                    Thread.Sleep(100);
                }

                ret = true;
                Result.Success = true;
            
            }
            catch (Exception o)
            {
                using (StreamWriter log_o_stopbroadcast = new StreamWriter("GroupService_log.txt", true))
                {
                    log_o_stopbroadcast.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "StopBroadcast" + o.Message);
                }
            }

            return ret;
        }

        /// <summary>
        /// The stop runs only when the broadcast is Active and belongs to the given session. The
        /// lock keeps parameter sends and stops from interleaving.
        /// </summary>
        private bool PrepareStopBroadcast(uint SessinID, ref ProcessResult Result)
        {
            bool ret = false;
            try
            {
                lock (_thisLock)
                {
                    if (CurrentBroadcastStatus == BroadcastStatus.Active && CurrentBroadcastSessionID == SessinID)
                    {
                        StopBroadcast(ref Result);
                        CurrentBroadcastStatus = BroadcastStatus.Idle;
                    }
                }
            }
            catch (Exception o)
            {
                using (StreamWriter log_close = new StreamWriter("GroupService_log.txt", true))
                {
                    log_close.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "PrepareStopBroadcast" + o.Message);
                }
            }

            return ret;
        }

        /// <summary>
        /// Raised by the pipe. The handler is detached before deliberate closes, so this path
        /// handles only failures while Active.
        /// </summary>
        private void OnControlBroadcastProcessPipeException(Exception e)
        {
            if (CurrentBroadcastStatus == BroadcastStatus.Active)
            {
                using (StreamWriter log_e = new StreamWriter("GroupService_log.txt", true))
                {
                    log_e.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "OnControlBroadcastProcessPipeException" + e.Message);
                }
                ProcessResult _Result = new ProcessResult();
                PrepareStopBroadcast(CurrentBroadcastSessionID, ref _Result);
            }
        }

        /// <summary>
        /// Returns 1 only when the session running the broadcast logs off, after stopping the
        /// broadcast. GroupService then stops the whole service.
        /// </summary>
        public int SesssionChange(SessionChangeDescription changeDescription)
        {
            int result = 0;

            using (StreamWriter log_ea = new StreamWriter("GroupService_log.txt", true))
            {
                log_ea.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + "******changeDescription.SessionId=" + changeDescription.SessionId + " , CurrentBroadcastSessionID=" + CurrentBroadcastSessionID + " ,reason" + changeDescription.Reason);
            }

            if (changeDescription.Reason == SessionChangeReason.SessionLogoff && changeDescription.SessionId == CurrentBroadcastSessionID)
            { 
                result = 1;
                ProcessResult _Result = new ProcessResult();
                PrepareStopBroadcast(CurrentBroadcastSessionID, ref _Result);
            }

            return result;
        }

        /// <summary>
        /// Each cycle waits on the gate, checks the exit flag, broadcasts every packet once, then
        /// pauses up to _timeInterval. The pause ends early if _TimerThreadSleepEvent is set.
        /// </summary>
        private void TimerThreadFunction()
        {
            while (Interlocked.Read(ref _isExit) != ExitFlag)
            {
                _TimerThreadEvent.WaitOne();
                if (Interlocked.Read(ref _isExit) == ExitFlag)
                {
                    break;
                }
                foreach (string strsend in _strsendlist)
                {
                    byte[] data = Encoding.UTF8.GetBytes("C*SpecificBroadcast*" + strsend);
                    _udpServerNetwork.SendDataPack(_BroadcastInstructionSentIP, data, data.Length);
                }
                _TimerThreadSleepEvent.WaitOne(_timeInterval);
                _TimerThreadSleepEvent.Reset();
            }
        }
    }

    /// <summary>
    /// Carries the outcome flag that the start, parameter and stop methods set by reference.
    /// </summary>
    public class ProcessResult
    {
        public string ExternFailureInfo = "";
        public bool Success = false;

        public ProcessResult()
        {

        }
    }
}
