/*
 * Runs at most one screen broadcast at a time for the machine. Requests arrive as protocol strings
 * on two incoming named pipes, and delivery receipts arrive as UDP datagrams. Accepted requests
 * launch the broadcast process in the requesting session and open a control pipe to it. Eight
 * worker threads then repeat control packets, either to the UDP broadcast address or into a shared
 * file mapping, until a stop request, pipe failure or session disconnect stops them. Status, type,
 * session ID, user name and target sets each have their own lock, and _thisLock serializes start,
 * stop and parameter changes. Init must run after construction, and Close ends everything.
 */
using System;
using System.Collections.Generic;
using Assistant.Security;
using Assistant.CommonType;
using Assistant.IO;
using Assistant.Net;
using Assistant.Net.Sockets;
using System.Diagnostics;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Threading;

namespace PririVio
{
	/// <summary>
	/// Owns every endpoint and worker thread of the broadcast service and keeps the single current
	/// broadcast's state; one instance is expected per service process.
	/// </summary>
	public class BroadcastManager
	{
        private static string _BroadcastProcessName = "DesktopLive";

        private static string _PririVioPipeName = "PririVioPipe";

        private static string _BroadcastServiceCommunicateWithLansavelPipeName = "BroadcastServiceCommunicateWithLansavelPipe";

        private static string _ControlBroadcastPipeName = "ControlBroadcastPipe";

        private const string _BroadcastControlReadEventName = "Global\\PririVioBroadcastControlFileMappingReadEvent";

        private const string _BroadcastControlFileMappingName = "Global\\PririVioBroadcastFileMappingObject";

        /// <summary>
        /// Destination of every UDP control packet: the limited broadcast address, so each host on
        /// the local segment receives the packet and decides for itself whether it is addressed.
        /// </summary>
        private static string _BroadcastInstructionSentIP = "255.255.255.255";

        /// <summary>
        /// Local port of _udpServerNetwork, the socket used only for sending control packets.
        /// </summary>
        private static int _SendBroadcastCommandPort = 2349;

        /// <summary>
        /// Local port of _ReceiveUdpServerNetwork, the socket whose received datagrams feed
        /// OnReceiveSocketDataEvent.
        /// </summary>
        private static int _ReceiveDataPort = 2350;

        /// <summary>
        /// Value stored in _isExit by Close; every worker loop compares against it through
        /// Interlocked.Read before and after waiting.
        /// </summary>
        private const int ExitFlag = 1;

        /// <summary>
        /// Pipe to the launched broadcast process; created anew by each StartBroadcast and set to
        /// null by StopBroadcast, by a failed launch or by a failed sound command.
        /// </summary>
        private PipeBase _currentControlBroadcastPipe;

        private PipeBase _currentCommunicateWithLansavelPipe;

        private PipeBase _servicePipe;

        private SharedFileMapping _BroadcastControlSharedFileMapping;

        private UdpServerNetwork _udpServerNetwork;

        private UdpServerNetwork _ReceiveUdpServerNetwork;

        /// <summary>
        /// Shutdown flag, 0 until Close sets it to ExitFlag; only touched through Interlocked so
        /// the worker threads see the change without a lock.
        /// </summary>
        private long _isExit;

        /// <summary>
        /// Incremented once per successful start and written into every control and stop packet;
        /// receipts carrying any other ID are dropped, so stale replies from an earlier broadcast
        /// are ignored.
        /// </summary>
        private long _currentBroadcastID;

        /// <summary>
        /// Session the broadcast process runs in; stop, parameter and session-change handling
        /// compare the caller's session against it. 0 while idle.
        /// </summary>
        private uint _currentBroadcastSessionID;

        private BroadcastType _currentBroadcastType;

        private BroadcastStatus _BroadcastStatus;

        private BroadcastConfiguration _BroadcastConfiguration;

        private BroadcastParameter _BroadcastParameter;

        /// <summary>
        /// Terminal MACs that the SpecifyTerminal loop addresses one packet each; filled by
        /// terminal requests and by TerminalReceiveBroadcast receipts, cleared on stop.
        /// </summary>
        private System.Collections.Generic.HashSet<string> _SpecifyTerminalMACs;

        /// <summary>
        /// User names the SpecifyUser loop addresses one packet each; filled directly when refusal
        /// is off, otherwise only as UserReceiveBroadcast receipts arrive.
        /// </summary>
        private System.Collections.Generic.HashSet<string> _SpecifyUserNames;

        /// <summary>
        /// Target users of user broadcasts when AllowUserRefuse is on; the selected-user loop
        /// writes one mapping message per name.
        /// </summary>
        private System.Collections.Generic.HashSet<string> _UserSpecifyBroadcastSelectedUserNames;

        private string _currentBroadcastUserName = "";

        /// <summary>
        /// Held across PrepareStartBroadcast, PrepareStopBroadcast and SetBoradcastParameter, so a
        /// start, stop or parameter change never interleaves with another.
        /// </summary>
        private object _thisLock = new object();

        private object _BroadcastStatusLock = new object();

        private object _BroadcastConfigurationLock = new object();

        private object _SpecifyTerminalMACsLock = new object();

        private object _SpecifyUserNamesLock = new object();

        private object _BroadcastUserNameLock = new object();

        private object _BroadcastSessionIDLock = new object();

        private object _BroadcastTypeLock = new object();

        private object _UserSpecifyBroadcastSelectedUserNamesLock = new object();

        /// <summary>
        /// Period in milliseconds for the timer, login-terminal and not-login-terminal loops; the
        /// remaining intervals below each belong to one loop. All are timeouts of the loop's sleep
        /// event, so a Set can cut them short.
        /// </summary>
        private int _timeInterval = 1000;

        private int _BroadcastLoginTerminalInterval = 1000;

        private int _BroadcastNotLoginTerminalInterval = 1000;

        private int _SpecifyTerminalInterval = 1000;

        private int _SpecifyUserInterval = 1000;

        private int _UserBroadcastAllowTerminalRefuseInterval = 1000;

        private int _UserBroadcastAllowUserRefuseInterval = 1000;

        private int _UserSpecifyUserBroadcastAllowUserRefuseInterval = 1000;

        /// <summary>
        /// Each worker has a thread plus two ManualResetEvents: the first is the gate, left set
        /// while its broadcast mode runs and reset by StopBroadcast; the second is the sleep
        /// between rounds, which Set ends early.
        /// </summary>
        private System.Threading.Thread _timerThread;

        private System.Threading.ManualResetEvent _TimerThreadEvent;

        private System.Threading.ManualResetEvent _TimerThreadSleepEvent;

        private System.Threading.Thread _BroadcastLoginTerminalThread;

        private System.Threading.ManualResetEvent _BroadcastLoginTerminalThreadEvent;

        private System.Threading.ManualResetEvent _BroadcastLoginTerminalThreadSleepEvent;

        private System.Threading.Thread _BroadcastNotLoginTerminalThread;

        private System.Threading.ManualResetEvent _BroadcastNotLoginTerminalThreadEvent;

        private System.Threading.ManualResetEvent _BroadcastNotLoginTerminalThreadSleepEvent;

        private System.Threading.Thread _SpecifyTerminalThread;

        private System.Threading.ManualResetEvent _SpecifyTerminalEvent;

        private System.Threading.ManualResetEvent _SpecifyTerminalSleepEvent;

        private System.Threading.Thread _SpecifyUserThread;

        private System.Threading.ManualResetEvent _SpecifyUserEvent;

        private System.Threading.ManualResetEvent _SpecifyUserSleepEvent;

        private System.Threading.Thread _UserBroadcastAllowTerminalRefuseThread;

        private System.Threading.ManualResetEvent _UserBroadcastAllowTerminalRefuseEvent;

        private System.Threading.ManualResetEvent _UserBroadcastAllowTerminalRefuseSleepEvent;

        private System.Threading.Thread _UserBroadcastAllowUserRefuseThread;

        private System.Threading.ManualResetEvent _UserBroadcastAllowUserRefuseEvent;

        private System.Threading.ManualResetEvent _UserBroadcastAllowUserRefuseSleepEvent;

        private System.Threading.Thread _UserSpecifyUserBroadcastAllowUserRefuseThread;

        private System.Threading.ManualResetEvent _UserSpecifyUserBroadcastAllowUserRefuseEvent;

        private System.Threading.ManualResetEvent _UserSpecifyUserBroadcastAllowUserRefuseSleepEvent;

        /// <summary>
        /// Names of the built-in Users group and the LocalSystem account, passed to both service
        /// pipes, the control pipe and the file mapping as the parties allowed to connect.
        /// </summary>
        private string[] _AllowCommunicationUserGroupName;

        /// <summary>
        /// Hands out and stores copies made by the copy constructor, so a caller holding the
        /// returned object cannot change the shared configuration, and later changes to the
        /// caller's object do not leak in.
        /// </summary>
        private BroadcastConfiguration CurrentBroadcastConfiguration
        {
            get
            {
                bool lockTaken = false;
                BroadcastConfiguration result;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastConfigurationLock, ref lockTaken);
                    result = new BroadcastConfiguration(this._BroadcastConfiguration);
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastConfigurationLock);
                    }
                }
                return result;
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastConfigurationLock, ref lockTaken);
                    this._BroadcastConfiguration = new BroadcastConfiguration(value);
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastConfigurationLock);
                    }
                }
            }
        }

        /// <summary>
        /// Idle or Active. StartBroadcast sets Active only after session, ID, user and type are
        /// stored; PrepareStopBroadcast sets Idle after StopBroadcast succeeds.
        /// </summary>
        private BroadcastStatus CurrentBroadcastStatus
        {
            get
            {
                bool lockTaken = false;
                BroadcastStatus result;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastStatusLock, ref lockTaken);
                    result = this._BroadcastStatus;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastStatusLock);
                    }
                }
                return result;
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastStatusLock, ref lockTaken);
                    this._BroadcastStatus = value;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastStatusLock);
                    }
                }
            }
        }

        private string CurrentBroadcastUserName
        {
            get
            {
                bool lockTaken = false;
                string result;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastUserNameLock, ref lockTaken);
                    // string.Copy returns a separate string instance, so the caller never holds
                    // the same object as the field.
                    result = string.Copy(this._currentBroadcastUserName);
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastUserNameLock);
                    }
                }
                return result;
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastUserNameLock, ref lockTaken);
                    this._currentBroadcastUserName = value;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastUserNameLock);
                    }
                }
            }
        }

        private uint CurrentBroadcastSessionID
        {
            get
            {
                bool lockTaken = false;
                uint result;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastSessionIDLock, ref lockTaken);
                    result = this._currentBroadcastSessionID;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastSessionIDLock);
                    }
                }
                return result;
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastSessionIDLock, ref lockTaken);
                    this._currentBroadcastSessionID = value;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastSessionIDLock);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a single flag under the configuration lock without copying the whole
        /// configuration; the next two properties work the same way.
        /// </summary>
        private bool AllowUserRefuse
        {
            get
            {
                bool lockTaken = false;
                bool result;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastConfigurationLock, ref lockTaken);
                    result = this._BroadcastConfiguration.AllowUserRefuse;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastConfigurationLock);
                    }
                }
                return result;
            }
        }

        private bool AllowTerminalRefuse
        {
            get
            {
                bool lockTaken = false;
                bool result;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastConfigurationLock, ref lockTaken);
                    result = this._BroadcastConfiguration.AllowTerminalRefuse;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastConfigurationLock);
                    }
                }
                return result;
            }
        }

        private bool AllowUserBroadcast
        {
            get
            {
                bool lockTaken = false;
                bool result;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastConfigurationLock, ref lockTaken);
                    result = this._BroadcastConfiguration.AllowUserBroadcast;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastConfigurationLock);
                    }
                }
                return result;
            }
        }

        private BroadcastType CurrentBroadcastType
        {
            get
            {
                bool lockTaken = false;
                BroadcastType result;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastTypeLock, ref lockTaken);
                    result = this._currentBroadcastType;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastTypeLock);
                    }
                }
                return result;
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(this._BroadcastTypeLock, ref lockTaken);
                    this._currentBroadcastType = value;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this._BroadcastTypeLock);
                    }
                }
            }
        }

        /// <summary>
        /// Builds every pipe, socket, mapping and thread and wires the receive and failure
        /// handlers, but opens nothing and starts no thread; Init does that.
        /// </summary>
        public BroadcastManager()
		{
			this._AllowCommunicationUserGroupName = new string[2]
			{
				SecurityIdentifiers.GetWellKnownName(System.Security.Principal.WellKnownSidType.BuiltinUsersSid),
				SecurityIdentifiers.GetWellKnownName(System.Security.Principal.WellKnownSidType.LocalSystemSid)
			};
			this._servicePipe = new PipeBase(BroadcastManager._PririVioPipeName, this._AllowCommunicationUserGroupName, true);
			this._currentCommunicateWithLansavelPipe = new PipeBase(BroadcastManager._BroadcastServiceCommunicateWithLansavelPipeName, this._AllowCommunicationUserGroupName, true);
			this._udpServerNetwork = new UdpServerNetwork(BroadcastManager._SendBroadcastCommandPort);
			this._ReceiveUdpServerNetwork = new UdpServerNetwork(BroadcastManager._ReceiveDataPort);
			this._BroadcastControlSharedFileMapping = new SharedFileMapping(BroadcastManager._BroadcastControlReadEventName, BroadcastManager._BroadcastControlFileMappingName, this._AllowCommunicationUserGroupName);
			// UDP datagrams go only to the receipt handler; the two pipes each have their own data
			// and failure handlers, which decide which broadcast types a pipe failure ends.
			this._ReceiveUdpServerNetwork.UploadDataReceiveEvent += this.OnReceiveSocketDataEvent;
			this._servicePipe.UploadDataReceiveEvent += this.OnReceivePipeDataEvent;
			this._servicePipe.PipeException += this.OnServicePipeException;
			this._currentCommunicateWithLansavelPipe.UploadDataReceiveEvent += this.OnReceiveLansavelPipeDataEvent;
			this._currentCommunicateWithLansavelPipe.PipeException += this.OnCommunicateWithLansavelPipeException;
			this._BroadcastConfiguration = new BroadcastConfiguration();
			this._SpecifyTerminalMACs = new System.Collections.Generic.HashSet<string>();
			this._SpecifyUserNames = new System.Collections.Generic.HashSet<string>();
			this._UserSpecifyBroadcastSelectedUserNames = new System.Collections.Generic.HashSet<string>();
			// Threads are background threads so a process exit does not wait for them; each blocks
			// on its gate event until a broadcast mode sets it.
			this._timerThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.TimerThreadFunction));
			this._timerThread.IsBackground = true;
			this._TimerThreadEvent = new System.Threading.ManualResetEvent(false);
			this._TimerThreadSleepEvent = new System.Threading.ManualResetEvent(false);
			this._BroadcastLoginTerminalThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.BroadcastLoginTerminalThreadFunction));
			this._BroadcastLoginTerminalThread.IsBackground = true;
			this._BroadcastLoginTerminalThreadEvent = new System.Threading.ManualResetEvent(false);
			this._BroadcastLoginTerminalThreadSleepEvent = new System.Threading.ManualResetEvent(false);
			this._BroadcastNotLoginTerminalThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.BroadcastNotLoginTerminalThreadFunction));
			this._BroadcastNotLoginTerminalThread.IsBackground = true;
			this._BroadcastNotLoginTerminalThreadEvent = new System.Threading.ManualResetEvent(false);
			this._BroadcastNotLoginTerminalThreadSleepEvent = new System.Threading.ManualResetEvent(false);
			this._SpecifyTerminalThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.SpecifyTerminalThreadFunction));
			this._SpecifyTerminalThread.IsBackground = true;
			this._SpecifyTerminalEvent = new System.Threading.ManualResetEvent(false);
			this._SpecifyTerminalSleepEvent = new System.Threading.ManualResetEvent(false);
			this._SpecifyUserThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.SpecifyUserThreadFunction));
			this._SpecifyUserThread.IsBackground = true;
			this._SpecifyUserEvent = new System.Threading.ManualResetEvent(false);
			this._SpecifyUserSleepEvent = new System.Threading.ManualResetEvent(false);
			this._UserBroadcastAllowTerminalRefuseThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.UserBroadcastAllowTerminalRefuseThreadFunction));
			this._UserBroadcastAllowTerminalRefuseThread.IsBackground = true;
			this._UserBroadcastAllowTerminalRefuseEvent = new System.Threading.ManualResetEvent(false);
			this._UserBroadcastAllowTerminalRefuseSleepEvent = new System.Threading.ManualResetEvent(false);
			this._UserBroadcastAllowUserRefuseThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.UserBroadcastAllowUserRefuseThreadFunction));
			this._UserBroadcastAllowUserRefuseThread.IsBackground = true;
			this._UserBroadcastAllowUserRefuseEvent = new System.Threading.ManualResetEvent(false);
			this._UserBroadcastAllowUserRefuseSleepEvent = new System.Threading.ManualResetEvent(false);
			this._UserSpecifyUserBroadcastAllowUserRefuseThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.UserSpecifyUserBroadcastAllowUserRefuseThreadFunction));
			this._UserSpecifyUserBroadcastAllowUserRefuseThread.IsBackground = true;
			this._UserSpecifyUserBroadcastAllowUserRefuseEvent = new System.Threading.ManualResetEvent(false);
			this._UserSpecifyUserBroadcastAllowUserRefuseSleepEvent = new System.Threading.ManualResetEvent(false);
		}

		/// <summary>
		/// Opens everything in order and starts the worker threads; if the send socket, receive
		/// socket or file mapping fails, Close runs and false is returned. Pipe Init results do not
		/// stop the sequence.
		/// </summary>
		public bool Init()
		{
			bool result = false;
			// Kills any broadcast process tree still running, so the fresh control pipe is not
			// contended by an old process.
			Assistant.Diagnostics.Process.RunCmd("TASKKILL /F /IM " + BroadcastManager._BroadcastProcessName + ".exe /T", 500);
			// Loads the refusal and user-broadcast flags from the registry before any pipe can
			// deliver a request that reads them.
			this.CurrentBroadcastConfiguration = BroadcastManager.ReadBroadcastConfiguration();
			result = this._servicePipe.Init();
			result = this._currentCommunicateWithLansavelPipe.Init();
			if (!this._udpServerNetwork.UdpServeNetworkInit(false, false))
			{
				this.Close();
				result = false;
			}
			else
			{
				// The two boolean arguments differ from the send socket's; the receive socket is
				// the one whose datagrams raise UploadDataReceiveEvent.
				if (this._ReceiveUdpServerNetwork.UdpServeNetworkInit(true, true))
				{
					if (!this._BroadcastControlSharedFileMapping.init())
					{
						this.Close();
						result = false;
					}
					else
					{
						// Each thread start is wrapped on its own so one failure does not prevent
						// the rest from starting. Starting them sends nothing yet, because every
						// loop first waits on its unset gate.
						try
						{
							this._timerThread.Start();
						}
						catch (System.Exception)
						{
						}
						try
						{
							this._BroadcastLoginTerminalThread.Start();
						}
						catch (System.Exception)
						{
						}
						try
						{
							this._BroadcastNotLoginTerminalThread.Start();
						}
						catch (System.Exception)
						{
						}
						try
						{
							this._SpecifyTerminalThread.Start();
						}
						catch (System.Exception)
						{
						}
						try
						{
							this._SpecifyUserThread.Start();
						}
						catch (System.Exception)
						{
						}
						try
						{
							this._UserBroadcastAllowTerminalRefuseThread.Start();
						}
						catch (System.Exception)
						{
						}
						try
						{
							this._UserBroadcastAllowUserRefuseThread.Start();
						}
						catch (System.Exception)
						{
						}
						try
						{
							this._UserSpecifyUserBroadcastAllowUserRefuseThread.Start();
						}
						catch (System.Exception)
						{
						}
					}
				}
				else
				{
					this.Close();
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Stops any broadcast, then sets the exit flag, closes pipes and sockets, and wakes and
		/// joins each worker. StopBroadcast is called directly, so the status, session and user
		/// fields are not reset here.
		/// </summary>
		public bool Close()
		{
			ProcessResult Result = new ProcessResult();
			this.StopBroadcast(ref Result);
			// The flag must be set before the events below: a thread woken from its gate checks it
			// immediately and would otherwise build and send one more packet.
			System.Threading.Interlocked.Exchange(ref this._isExit, BroadcastManager.ExitFlag);
			bool result = this._servicePipe.Close();
			result = this._currentCommunicateWithLansavelPipe.Close();
			this._udpServerNetwork.UdpServeNetworkColse();
			this._ReceiveUdpServerNetwork.UdpServeNetworkColse();
			try
			{
				// Both events are set because the thread may be parked on its gate or in its timed
				// sleep; after waking it sees the exit flag and leaves. After 2000 ms without
				// finishing it is aborted.
				this._TimerThreadEvent.Set();
				this._TimerThreadSleepEvent.Set();
				if (!this._timerThread.Join(2000))
				{
					this._timerThread.Abort();
				}
			}
			catch (System.Exception)
			{
			}
			try
			{
				this._BroadcastLoginTerminalThreadEvent.Set();
				this._BroadcastLoginTerminalThreadSleepEvent.Set();
				if (!this._BroadcastLoginTerminalThread.Join(2000))
				{
					this._BroadcastLoginTerminalThread.Abort();
				}
			}
			catch (System.Exception)
			{
			}
			try
			{
				this._BroadcastNotLoginTerminalThreadEvent.Set();
				this._BroadcastNotLoginTerminalThreadSleepEvent.Set();
				if (!this._BroadcastNotLoginTerminalThread.Join(2000))
				{
					this._BroadcastNotLoginTerminalThread.Abort();
				}
			}
			catch (System.Exception)
			{
			}
			try
			{
				this._SpecifyTerminalEvent.Set();
				this._SpecifyTerminalSleepEvent.Set();
				if (!this._SpecifyTerminalThread.Join(2000))
				{
					this._SpecifyTerminalThread.Abort();
				}
			}
			catch (System.Exception)
			{
			}
			try
			{
				this._SpecifyUserEvent.Set();
				this._SpecifyUserSleepEvent.Set();
				if (!this._SpecifyUserThread.Join(2000))
				{
					this._SpecifyUserThread.Abort();
				}
			}
			catch (System.Exception)
			{
			}
			try
			{
				this._UserBroadcastAllowTerminalRefuseEvent.Set();
				this._UserBroadcastAllowTerminalRefuseSleepEvent.Set();
				if (!this._UserBroadcastAllowTerminalRefuseThread.Join(2000))
				{
					this._UserBroadcastAllowTerminalRefuseThread.Abort();
				}
			}
			catch (System.Exception)
			{
			}
			try
			{
				this._UserBroadcastAllowUserRefuseEvent.Set();
				this._UserBroadcastAllowUserRefuseSleepEvent.Set();
				if (!this._UserBroadcastAllowUserRefuseThread.Join(2000))
				{
					this._UserBroadcastAllowUserRefuseThread.Abort();
				}
			}
			catch (System.Exception)
			{
			}
			try
			{
				this._UserSpecifyUserBroadcastAllowUserRefuseEvent.Set();
				this._UserSpecifyUserBroadcastAllowUserRefuseSleepEvent.Set();
				if (!this._UserSpecifyUserBroadcastAllowUserRefuseThread.Join(2000))
				{
					this._UserSpecifyUserBroadcastAllowUserRefuseThread.Abort();
				}
			}
			catch (System.Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Repeats the all-terminals control packet while its gate is set. Each round builds the
		/// packet from the current broadcast ID and user name, sends it to the broadcast address,
		/// then waits up to _timeInterval ms. Example: started at t=0, rounds follow about every
		/// 1000 ms until StopBroadcast resets the gate.
		/// </summary>
		private void TimerThreadFunction()
		{
			while (System.Threading.Interlocked.Read(ref this._isExit) != BroadcastManager.ExitFlag)
			{
				this._TimerThreadEvent.WaitOne();
				if (System.Threading.Interlocked.Read(ref this._isExit) == BroadcastManager.ExitFlag)
				{
					break;
				}
				byte[] dataPack = Protocol.CreateControl_Broadcast_DataPack(System.Threading.Interlocked.Read(ref this._currentBroadcastID), this.CurrentBroadcastUserName);
				this._udpServerNetwork.SendDataPack(BroadcastManager._BroadcastInstructionSentIP, dataPack, dataPack.Length);
				// StartBroadcast sets this sleep event before the gate. A wait still pending from
				// an earlier broadcast returns at once, so the new broadcast starts promptly.
				// Reset afterwards makes the next wait run its full interval.
				this._TimerThreadSleepEvent.WaitOne(this._timeInterval);
				this._TimerThreadSleepEvent.Reset();
			}
		}

		/// <summary>
		/// Same loop as the timer thread, but with the login-terminal packet; it runs only in
		/// UserBroadcast when terminal refusal alone is allowed.
		/// </summary>
		private void BroadcastLoginTerminalThreadFunction()
		{
			while (System.Threading.Interlocked.Read(ref this._isExit) != BroadcastManager.ExitFlag)
			{
				this._BroadcastLoginTerminalThreadEvent.WaitOne();
				if (System.Threading.Interlocked.Read(ref this._isExit) == BroadcastManager.ExitFlag)
				{
					break;
				}
				byte[] dataPack = Protocol.CreateControl_BroadcastLoginTerminal_DataPack(System.Threading.Interlocked.Read(ref this._currentBroadcastID), this.CurrentBroadcastUserName);
				this._udpServerNetwork.SendDataPack(BroadcastManager._BroadcastInstructionSentIP, dataPack, dataPack.Length);
				this._BroadcastLoginTerminalThreadSleepEvent.WaitOne(this._timeInterval);
				this._BroadcastLoginTerminalThreadSleepEvent.Reset();
			}
		}

		/// <summary>
		/// Same loop with the not-login-terminal packet; it runs only in UserBroadcast when user
		/// refusal alone is allowed.
		/// </summary>
		private void BroadcastNotLoginTerminalThreadFunction()
		{
			while (System.Threading.Interlocked.Read(ref this._isExit) != BroadcastManager.ExitFlag)
			{
				this._BroadcastNotLoginTerminalThreadEvent.WaitOne();
				if (System.Threading.Interlocked.Read(ref this._isExit) == BroadcastManager.ExitFlag)
				{
					break;
				}
				byte[] dataPack = Protocol.CreateControl_BroadcastNotLoginTerminal_DataPack(System.Threading.Interlocked.Read(ref this._currentBroadcastID), this.CurrentBroadcastUserName);
				this._udpServerNetwork.SendDataPack(BroadcastManager._BroadcastInstructionSentIP, dataPack, dataPack.Length);
				this._BroadcastNotLoginTerminalThreadSleepEvent.WaitOne(this._timeInterval);
				this._BroadcastNotLoginTerminalThreadSleepEvent.Reset();
			}
		}

		/// <summary>
		/// Sends one addressed packet per MAC in _SpecifyTerminalMACs each round. An empty set
		/// sends nothing but still sleeps the interval. The whole round is inside try/catch, so a
		/// failure is swallowed and the loop goes on.
		/// </summary>
		private void SpecifyTerminalThreadFunction()
		{
			while (System.Threading.Interlocked.Read(ref this._isExit) != BroadcastManager.ExitFlag)
			{
				try
				{
					this._SpecifyTerminalEvent.WaitOne();
					if (System.Threading.Interlocked.Read(ref this._isExit) == BroadcastManager.ExitFlag)
					{
						break;
					}
					bool lockTaken = false;
					try
					{
						// The MAC set stays locked for the whole round, so AddTerminal and
						// RemoveAllTerminal wait until every packet of the round is sent; this
						// also keeps the set from changing under the foreach.
						System.Threading.Monitor.Enter(this._SpecifyTerminalMACsLock, ref lockTaken);
						foreach (string terminalMAC in this._SpecifyTerminalMACs)
						{
							// Leaves the round early once the broadcast is no longer Active, so a
							// stop does not wait for packets to every remaining MAC.
							if (this.CurrentBroadcastStatus != BroadcastStatus.Active)
							{
								break;
							}
							byte[] dataPack = Protocol.CreateControl_SpecifyTerminalBroadcast_DataPack(System.Threading.Interlocked.Read(ref this._currentBroadcastID), this.CurrentBroadcastUserName, terminalMAC);
							this._udpServerNetwork.SendDataPack(BroadcastManager._BroadcastInstructionSentIP, dataPack, dataPack.Length);
						}
					}
					finally
					{
						if (lockTaken)
						{
							System.Threading.Monitor.Exit(this._SpecifyTerminalMACsLock);
						}
					}
					this._SpecifyTerminalSleepEvent.WaitOne(this._SpecifyTerminalInterval);
					this._SpecifyTerminalSleepEvent.Reset();
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// Same pattern as the terminal loop, over _SpecifyUserNames; each packet carries the
		/// broadcast ID and the target user name, not the broadcaster's name.
		/// </summary>
		private void SpecifyUserThreadFunction()
		{
			while (System.Threading.Interlocked.Read(ref this._isExit) != BroadcastManager.ExitFlag)
			{
				try
				{
					this._SpecifyUserEvent.WaitOne();
					if (System.Threading.Interlocked.Read(ref this._isExit) == BroadcastManager.ExitFlag)
					{
						break;
					}
					bool lockTaken = false;
					try
					{
						System.Threading.Monitor.Enter(this._SpecifyUserNamesLock, ref lockTaken);
						foreach (string userName in this._SpecifyUserNames)
						{
							if (this.CurrentBroadcastStatus != BroadcastStatus.Active)
							{
								break;
							}
							byte[] dataPack = Protocol.CreateControl_UserSpecifyUserBroadcast_DataPack(System.Threading.Interlocked.Read(ref this._currentBroadcastID), userName);
							this._udpServerNetwork.SendDataPack(BroadcastManager._BroadcastInstructionSentIP, dataPack, dataPack.Length);
						}
					}
					finally
					{
						if (lockTaken)
						{
							System.Threading.Monitor.Exit(this._SpecifyUserNamesLock);
						}
					}
					this._SpecifyUserSleepEvent.WaitOne(this._SpecifyUserInterval);
					this._SpecifyUserSleepEvent.Reset();
				}
				catch (System.Exception)
				{
				}
			}
		}

		private void UserBroadcastAllowTerminalRefuseThreadFunction()
		{
			while (System.Threading.Interlocked.Read(ref this._isExit) != BroadcastManager.ExitFlag)
			{
				this._UserBroadcastAllowTerminalRefuseEvent.WaitOne();
				if (System.Threading.Interlocked.Read(ref this._isExit) == BroadcastManager.ExitFlag)
				{
					break;
				}
				byte[] dataPack = Protocol.CreateControl_UserBroadcastAllowTerminalRefuse_DataPack(System.Threading.Interlocked.Read(ref this._currentBroadcastID), this.CurrentBroadcastUserName);
				this._udpServerNetwork.SendDataPack(BroadcastManager._BroadcastInstructionSentIP, dataPack, dataPack.Length);
				this._UserBroadcastAllowTerminalRefuseSleepEvent.WaitOne(this._UserBroadcastAllowTerminalRefuseInterval);
				this._UserBroadcastAllowTerminalRefuseSleepEvent.Reset();
			}
		}

		/// <summary>
		/// Runs only when user refusal is allowed. Instead of UDP, it writes the packet into the
		/// shared control file mapping, tagged with its message type, once per interval.
		/// </summary>
		private void UserBroadcastAllowUserRefuseThreadFunction()
		{
			while (System.Threading.Interlocked.Read(ref this._isExit) != BroadcastManager.ExitFlag)
			{
				this._UserBroadcastAllowUserRefuseEvent.WaitOne();
				if (System.Threading.Interlocked.Read(ref this._isExit) == BroadcastManager.ExitFlag)
				{
					break;
				}
				byte[] dataPack = Protocol.CreateControl_UserBroadcastAllowUserRefuse_DataPack(System.Threading.Interlocked.Read(ref this._currentBroadcastID), this.CurrentBroadcastUserName);
				this._BroadcastControlSharedFileMapping.write(Assistant.IO.MsgType.UserBroadcastAllowUserRefuse, dataPack);
				this._UserBroadcastAllowUserRefuseSleepEvent.WaitOne(this._UserBroadcastAllowUserRefuseInterval);
				this._UserBroadcastAllowUserRefuseSleepEvent.Reset();
			}
		}

		/// <summary>
		/// Writes one mapping message per name in _UserSpecifyBroadcastSelectedUserNames each
		/// round, holding that set's lock throughout, so AddSelectedUser waits for the round to
		/// end.
		/// </summary>
		private void UserSpecifyUserBroadcastAllowUserRefuseThreadFunction()
		{
			while (System.Threading.Interlocked.Read(ref this._isExit) != BroadcastManager.ExitFlag)
			{
				this._UserSpecifyUserBroadcastAllowUserRefuseEvent.WaitOne();
				if (System.Threading.Interlocked.Read(ref this._isExit) == BroadcastManager.ExitFlag)
				{
					break;
				}
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._UserSpecifyBroadcastSelectedUserNamesLock, ref lockTaken);
					foreach (string selectedUserName in this._UserSpecifyBroadcastSelectedUserNames)
					{
						byte[] aMessage = Protocol.CreateControl_UserSpecifyUserBroadcastAllowUserRefuse_DataPack(System.Threading.Interlocked.Read(ref this._currentBroadcastID), this.CurrentBroadcastUserName, selectedUserName);
						this._BroadcastControlSharedFileMapping.write(Assistant.IO.MsgType.UserSpecifyUserBroadcastAllowUserRefuse, aMessage);
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._UserSpecifyBroadcastSelectedUserNamesLock);
					}
				}
				this._UserSpecifyUserBroadcastAllowUserRefuseSleepEvent.WaitOne(this._UserSpecifyUserBroadcastAllowUserRefuseInterval);
				this._UserSpecifyUserBroadcastAllowUserRefuseSleepEvent.Reset();
			}
		}

		/// <summary>
		/// Handles datagrams from the receive socket. Null address or payload is ignored, and
		/// nothing is ever sent back over UDP; the Result filled by ReceivedDataProcessing is
		/// discarded.
		/// </summary>
		private void OnReceiveSocketDataEvent(string strIp, byte[] bytes)
		{
			ProcessResult Result = new ProcessResult();
			try
			{
				if (strIp != null)
				{
					if (bytes != null)
					{
						DeviceProtocolData deviceProtocolData = Protocol.DataAnalysis(strIp, bytes);
						InstructionSet instructionSet = InstructionSet.Unknown;
						if (deviceProtocolData != null)
						{
							// This port hears only the receipts of users' agents and terminals; every other instruction comes on the pipes.
							if (deviceProtocolData.IsReceiveOk && Enum.TryParse<InstructionSet>(deviceProtocolData.Key, out instructionSet) && (instructionSet == InstructionSet.UserReceiveBroadcast || instructionSet == InstructionSet.TerminalReceiveBroadcast))
							{
								this.ReceivedDataProcessing(deviceProtocolData, ref Result);
							}
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Handles requests on the service pipe. Every message gets exactly one reply: an OK
		/// packet, or an error packet built from Result in the current language. A parse failure or
		/// a configuration request both reply with InstructionSet_Unknown.
		/// </summary>
		private void OnReceivePipeDataEvent(string data)
		{
			ProcessResult Result = new ProcessResult();
			Result.Language = MultiLanguage.GetCurrentLanguage();
			try
			{
				if (data != null)
				{
					DeviceProtocolData deviceProtocolData = Protocol.DataAnalysis(data);
					InstructionSet instructionSet = InstructionSet.Unknown;
					// The broadcast policy is set by the console on its own pipe, not by users' agents.
					if (deviceProtocolData != null && deviceProtocolData.IsReceiveOk && !(Enum.TryParse<InstructionSet>(deviceProtocolData.Key, out instructionSet) && instructionSet == InstructionSet.ConfigurateBroadcast))
					{
						this.ReceivedDataProcessing(deviceProtocolData, ref Result);
					}
					else
					{
						Result.Error = ErrorCode.InstructionSet_Unknown;
					}
				}
				else
				{
					Result.Error = ErrorCode.ReceiveNullData;
				}
			}
			catch (System.Exception e)
			{
				Result.Error = ErrorCode.CatchException;
				Result.ExternFailureInfo = e.Message;
			}
			if (Result.Success)
			{
				this._servicePipe.SendData(Protocol.CreateResponse_Ok_DataPackString());
			}
			else
			{
				this._servicePipe.SendData(Protocol.CreateResponse_Error_DataPackString(ErrorFactory.GetErrorString(Result)));
			}
		}

		/// <summary>
		/// Handles requests on the second incoming pipe, which may also change the configuration.
		/// Data that fails to parse returns without any reply; processed data gets an OK or an
		/// error reply.
		/// </summary>
		private void OnReceiveLansavelPipeDataEvent(string data)
		{
			ProcessResult Result = new ProcessResult();
			try
			{
				if (data != null)
				{
					DeviceProtocolData deviceProtocolData = Protocol.DataAnalysis(data);
					if (deviceProtocolData == null || !deviceProtocolData.IsReceiveOk)
					{
						return;
					}
					this.ReceivedDataProcessing(deviceProtocolData, ref Result);
				}
				else
				{
					Result.Error = ErrorCode.ReceiveNullData;
				}
			}
			catch (System.Exception e)
			{
				Result.Error = ErrorCode.CatchException;
				Result.ExternFailureInfo = e.Message;
			}
			if (Result.Success)
			{
				this._currentCommunicateWithLansavelPipe.SendData(Protocol.CreateResponse_Ok_DataPackString());
				return;
			}
			this._currentCommunicateWithLansavelPipe.SendData(Protocol.CreateResponse_Error_DataPackString(ErrorFactory.GetErrorString(Result)));
		}

		/// <summary>
		/// A service pipe failure ends only the user-started kinds (UserBroadcast,
		/// UserSpecifyUserBroadcast); the other types are left running.
		/// </summary>
		private void OnServicePipeException(System.Exception e)
		{
			if (this.CurrentBroadcastStatus == BroadcastStatus.Active)
			{
				if (this.CurrentBroadcastType == BroadcastType.UserBroadcast || this.CurrentBroadcastType == BroadcastType.UserSpecifyUserBroadcast)
				{
					ProcessResult Result = new ProcessResult();
					this.PrepareStopBroadcast(this.CurrentBroadcastSessionID, ref Result);
				}
			}
		}

		/// <summary>
		/// A failure on the second pipe ends only Broadcast and SpecifyTerminalBroadcast, the kinds
		/// not covered by the service pipe handler.
		/// </summary>
		private void OnCommunicateWithLansavelPipeException(System.Exception e)
		{
			if (this.CurrentBroadcastStatus == BroadcastStatus.Active)
			{
				if (this.CurrentBroadcastType == BroadcastType.Broadcast || this.CurrentBroadcastType == BroadcastType.SpecifyTerminalBroadcast)
				{
					ProcessResult Result = new ProcessResult();
					this.PrepareStopBroadcast(this.CurrentBroadcastSessionID, ref Result);
				}
			}
		}

		/// <summary>
		/// Losing the control pipe ends any active broadcast, whatever its type. Passing the stored
		/// session ID makes the session check in PrepareStopBroadcast pass, and the service pipe is
		/// then disconnected as well.
		/// </summary>
		private void OnControlBroadcastProcessPipeException(System.Exception e)
		{
			if (this.CurrentBroadcastStatus == BroadcastStatus.Active)
			{
				ProcessResult Result = new ProcessResult();
				this.PrepareStopBroadcast(this.CurrentBroadcastSessionID, ref Result);
				this._servicePipe.Disconnect();
			}
		}

		/// <summary>
		/// Dispatches one parsed message by its Key. Messages whose Order is not "C", or whose Key
		/// is not an InstructionSet name, fall through with Result untouched. Any exception is
		/// recorded as CatchException with its message.
		/// </summary>
		private void ReceivedDataProcessing(DeviceProtocolData deviceProtocolData, ref ProcessResult Result)
		{
			try
			{
				if (deviceProtocolData.Order == "C")
				{
					InstructionSet instructionSet = InstructionSet.Unknown;

					if (Enum.TryParse<InstructionSet>(deviceProtocolData.Key, out instructionSet))
					{
						switch (instructionSet)
						{
							// The four request kinds differ only in how Value is parsed into
							// BroadcastData; a null result is skipped in BroadcastDataProcessing
							// without setting any error.
							case InstructionSet.RequestBroadcast:
								{
										BroadcastData Data = Protocol.RequestBroadcastStringToBroadcastData (deviceProtocolData.Value);
										BroadcastDataProcessing (Data, ref Result);
										break;
								}
							case InstructionSet.RequestSpecifyTerminalBroadcast:
								{
										BroadcastData Data = Protocol.RequestSpecifyTerminalBroadcastStringToBroadcastData (deviceProtocolData.Value);
										BroadcastDataProcessing (Data, ref Result);
								break;
								}
							case InstructionSet.RequestUserBroadcast:
								{
										BroadcastData Data = Protocol.RequestUserBroadcastStringToBroadcastData (deviceProtocolData.Value);
										BroadcastDataProcessing (Data, ref Result);
								break;
								}
							case InstructionSet.RequestUserSpecifyUserBroadcast:
								{
										BroadcastData Data = Protocol.RequestUserSpecifyUserBroadcastStringToBroadcastData (deviceProtocolData.Value);
										BroadcastDataProcessing (Data, ref Result);
								break;
								}
							case InstructionSet.SetBroadcastParameter:
								{
									uint SessionID = 0u;
									BroadcastParameter Parameter = Protocol.SetBroadcastParameterStringToBroadcastParameter(deviceProtocolData.Value, out SessionID);
									if (Parameter != null)
									{
											SetBoradcastParameter (SessionID, Parameter, ref Result);
									}
									else
									{
										Result.Error = ErrorCode.SetBroadcastParameterData_Error;
									}
									break;
								}
							// Only the Open flag is passed on; the sound command goes to whatever
							// control pipe currently exists.
							case InstructionSet.ControlBroadcastSound:
								{
									uint SessinID = 0u;
									bool Open = false;
									if (Protocol.ControlBroadcastSoundStringToEnableSound(deviceProtocolData.Value, out SessinID, out Open))
									{
											ControlBroadcastSound (Open, ref Result);
									}
									else
									{
										Result.Error = ErrorCode.ControlBroadcastSoundData_Error;
									}
									break;
								}
							case InstructionSet.RequestStopBroadcast:
								{
									uint SessinID = 0u;
									if (Protocol.RequestStopBroadcastStringToSessionID(deviceProtocolData.Value, out SessinID))
									{
											PrepareStopBroadcast (SessinID, ref Result);
									}
									else
									{
										Result.Error = ErrorCode.StopBroadcastData_Error;
									}
									break;
								}
							// A receipt counts only if it carries the current broadcast ID and the
							// broadcast is Active. Example: after two starts the ID is 2, so a
							// late receipt with ID 1 is dropped. The uint ID is widened to long
							// for the comparison.
							case InstructionSet.UserReceiveBroadcast:
								{
									uint BroadcastID = 0u;
									string UserName = "";
									if (Protocol.UserReceiveBroadcastStringTo(deviceProtocolData.Value, out BroadcastID, out UserName))
									{
										// A counted user receipt puts the name into
										// _SpecifyUserNames, after which the SpecifyUser loop
										// addresses that user directly every round.
										if (System.Threading.Interlocked.Read(ref this._currentBroadcastID) == BroadcastID)
										{
											if (this.CurrentBroadcastStatus == BroadcastStatus.Active)
											{
													AddUser (UserName);
											}
										}
									}
									break;
								}
							case InstructionSet.TerminalReceiveBroadcast:
								{
									uint BroadcastID = 0u;
									string TerminalMAC = "";
									if (Protocol.TerminalReceiveBroadcastStringTo(deviceProtocolData.Value, out BroadcastID, out TerminalMAC))
									{
										if (System.Threading.Interlocked.Read(ref this._currentBroadcastID) == BroadcastID)
										{
											if (this.CurrentBroadcastStatus == BroadcastStatus.Active)
											{
													// A counted terminal receipt adds the MAC, so the
													// SpecifyTerminal loop starts addressing that
													// terminal from its next round on.
													AddTerminal (TerminalMAC);
											}
										}
									}
									break;
								}
							case InstructionSet.ConfigurateBroadcast:
								{
									BroadcastConfiguration Configuration = Protocol.StringToBroadcastConfiguration(deviceProtocolData.Value);
									if (Configuration != null)
									{
										this.ModifyBroadcastConfiguration(Configuration, ref Result);
									}
									else
									{
										Result.Error = ErrorCode.BroadcastConfigurationDara_Error;
									}
									break;
								}
							case InstructionSet.Unknown:
								{
										Result.Error = ErrorCode.InstructionSet_Unknown;
									break;
								}
						}
					}
				}
			}
			catch (System.Exception e)
			{
				Result.Error = ErrorCode.CatchException;
				Result.ExternFailureInfo = e.Message;
			}
		}

		private void BroadcastDataProcessing(BroadcastData Data, ref ProcessResult Result)
		{
			if (Data != null)
			{
				this.PrepareStartBroadcast(Data, ref Result);
			}
		}

		/// <summary>
		/// Decides, under _thisLock, whether a request starts a new broadcast, joins the running
		/// one or is refused. Refusals set BroadcastStatusActive with the current owner's name, or
		/// ForbidUserBroadcast. Exceptions are swallowed and return false.
		/// </summary>
		private bool PrepareStartBroadcast(BroadcastData Data, ref ProcessResult Result)
		{
			bool result = false;
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._thisLock, ref lockTaken);
					switch (Data.BroadcastType)
					{
						// The all-terminals type can only start from Idle; it has no join path.
						case BroadcastType.Broadcast:
							if (this.CurrentBroadcastStatus == BroadcastStatus.Idle)
							{
								if (this.StartBroadcast(Data, ref Result))
								{
									result = true;
								}
							}
							else
							{
								Result.Error = ErrorCode.BroadcastStatusActive;
								Result.ExternFailureInfo = this.CurrentBroadcastUserName;
							}
							break;
						case BroadcastType.SpecifyTerminalBroadcast:
							if (this.CurrentBroadcastStatus == BroadcastStatus.Idle)
							{
								if (this.StartBroadcast(Data, ref Result))
								{
									this.AddTerminal(Data.TerminalMAC);
									result = true;
								}
							}
							else
							{
								// While busy, a request from the same session and the same user
								// only adds its terminal. Example: the user in session 3 asks for
								// terminal A (starts), then terminal B from session 3 (B is added,
								// no new process). From session 4 it is refused.
								if (Data.SessionID == this._currentBroadcastSessionID)
								{
									if (Data.UserName == this.CurrentBroadcastUserName)
									{
										this.AddTerminal(Data.TerminalMAC);
										result = true;
										Result.Success = true;
										break;
									}
								}
								Result.Error = ErrorCode.BroadcastStatusActive;
								Result.ExternFailureInfo = this.CurrentBroadcastUserName;
							}
							break;
						case BroadcastType.UserBroadcast:
							// Both user kinds require AllowUserBroadcast from the configuration.
							// The target goes to _SpecifyUserNames when refusal is off, and to the
							// selected-user set when it is on, where it reaches _SpecifyUserNames
							// only through a receipt.
							if (this.AllowUserBroadcast)
							{
							// Writes the current broadcast ID to trace output; nothing else reads
							// it.
							System.Diagnostics.Trace.WriteLine("UserBroadcast:"+this._currentBroadcastID);
								if (this.CurrentBroadcastStatus == BroadcastStatus.Idle)
								{
									if (this.StartBroadcast(Data, ref Result))
									{
										if (!this.AllowUserRefuse)
										{
											this.AddUser(Data.TargetUserName);
										}
										else
										{
											this.AddSelectedUser(Data.TargetUserName);
										}
										result = true;
									}
								}
								else
								{
									if (Data.SessionID == this._currentBroadcastSessionID)
									{
										if (Data.UserName == this.CurrentBroadcastUserName)
										{
											if (!this.AllowUserRefuse)
											{
												this.AddUser(Data.TargetUserName);
											}
											else
											{
												this.AddSelectedUser(Data.TargetUserName);
											}
											result = true;
											Result.Success = true;
											break;
										}
									}
									Result.Error = ErrorCode.BroadcastStatusActive;
									Result.ExternFailureInfo = this.CurrentBroadcastUserName;
								}
							}
							else
							{
								Result.Error = ErrorCode.ForbidUserBroadcast;
							}
							break;
						case BroadcastType.UserSpecifyUserBroadcast:
							if (this.AllowUserBroadcast)
							{
								if (this.CurrentBroadcastStatus == BroadcastStatus.Idle)
								{
									if (this.StartBroadcast(Data, ref Result))
									{
										if (!this.AllowUserRefuse)
										{
											this.AddUser(Data.TargetUserName);
										}
										else
										{
											this.AddSelectedUser(Data.TargetUserName);
										}
										result = true;
									}
								}
								else
								{
									if (Data.SessionID == this._currentBroadcastSessionID)
									{
										if (Data.UserName == this.CurrentBroadcastUserName)
										{
											if (!this.AllowUserRefuse)
											{
												this.AddUser(Data.TargetUserName);
											}
											else
											{
												this.AddSelectedUser(Data.TargetUserName);
											}
											result = true;
											Result.Success = true;
											break;
										}
									}
									Result.Error = ErrorCode.BroadcastStatusActive;
									Result.ExternFailureInfo = this.CurrentBroadcastUserName;
								}
							}
							else
							{
								Result.Error = ErrorCode.ForbidUserBroadcast;
							}
							break;
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._thisLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Stops only the broadcast owned by the given session and, on success, resets status to
		/// Idle, type to Unknown, user name to empty, session to 0 and clears the stored parameter.
		/// A mismatch or idle state only records an error.
		/// </summary>
		private bool PrepareStopBroadcast(uint SessinID, ref ProcessResult Result)
		{
			bool result = false;
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._thisLock, ref lockTaken);
					if (this.CurrentBroadcastStatus == BroadcastStatus.Active)
					{
						if (this.CurrentBroadcastSessionID == SessinID)
						{
							result = this.StopBroadcast(ref Result);
							if (result)
							{
								this.CurrentBroadcastStatus = BroadcastStatus.Idle;
								this.CurrentBroadcastType = BroadcastType.Unknown;
								this.CurrentBroadcastUserName = "";
								this.CurrentBroadcastSessionID = 0u;
								this._BroadcastParameter = null;
							}
						}
						else
						{
							Result.Error = ErrorCode.StopBroadcast_SessionIDMismatch;
						}
					}
					else
					{
						Result.Error = ErrorCode.StopBroadcast_BroadcastStatusIdle;
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._thisLock);
					}
				}
			}
			catch (System.Exception e)
			{
				Result.Error = ErrorCode.CatchException;
				Result.ExternFailureInfo = e.Message;
			}
			return result;
		}

		/// <summary>
		/// Launches the broadcast process and selects which worker loops run. Called only under
		/// _thisLock from PrepareStartBroadcast. On a failed launch the new control pipe is closed
		/// and no state field changes.
		/// </summary>
		private bool StartBroadcast(BroadcastData Data, ref ProcessResult Result)
		{
			bool result = false;
			try
			{
				// A leftover control pipe is detached from its failure handler before it is told
				// to end and closed, so its closing cannot run the stop logic against the
				// broadcast being started.
				if (this._currentControlBroadcastPipe != null)
				{
					this._currentControlBroadcastPipe.PipeException -= this.OnControlBroadcastProcessPipeException;
					this._currentControlBroadcastPipe.SendData("2");
					this._currentControlBroadcastPipe.Close();
					this._currentControlBroadcastPipe = null;
				}
				this._currentControlBroadcastPipe = new PipeBase(BroadcastManager._ControlBroadcastPipeName, this._AllowCommunicationUserGroupName, false);
				this._currentControlBroadcastPipe.PipeException += this.OnControlBroadcastProcessPipeException;
				this._currentControlBroadcastPipe.Init();
				// Runs the broadcast process in the requester's session. The control pipe is
				// created and listening first, so the process can connect as soon as it starts.
				if (Assistant.Diagnostics.Process.ProcessExecAsSystem(BroadcastManager._BroadcastProcessName, Data.SessionID, null, false))
				{
					// Waits for the process to connect, polling up to 1000 times with 1 ms sleeps;
					// Sleep(1) often lasts longer, so the wait can exceed one second. The start
					// goes ahead even if it never connects.
					for (int i = 0; i < 1000; i++)
					{
						if (this._currentControlBroadcastPipe.IsConnected())
						{
							break;
						}
						System.Threading.Thread.Sleep(1);
					}
					// Status becomes Active only after session, ID, user name and type are stored,
					// so code that sees Active also sees the new values.
					this.CurrentBroadcastSessionID = Data.SessionID;
					this._currentBroadcastID += 1L;
					this.CurrentBroadcastUserName = Data.UserName;
					this._currentBroadcastType = Data.BroadcastType;
					this.CurrentBroadcastStatus = BroadcastStatus.Active;
					switch (Data.BroadcastType)
					{
						// Modes and their loops: Broadcast uses the timer loop; SpecifyTerminal
						// uses the MAC loop; UserSpecifyUser always uses the user-name loop, plus
						// selected-user mapping writes when user refusal is on. In each pair the
						// sleep event is set before the gate.
						case BroadcastType.Broadcast:
							this._TimerThreadSleepEvent.Set();
							this._TimerThreadEvent.Set();
							break;
						case BroadcastType.SpecifyTerminalBroadcast:
							this._SpecifyTerminalSleepEvent.Set();
							this._SpecifyTerminalEvent.Set();
							break;
						case BroadcastType.UserBroadcast:
							// UserBroadcast with neither refusal uses the timer loop. With both,
							// it uses the MAC, terminal-refuse, user-refuse and user-name loops.
							// Terminal refusal alone uses the MAC, login-terminal and
							// terminal-refuse loops. User refusal alone uses the user-refuse,
							// user-name and not-login-terminal loops.
							if (this.AllowTerminalRefuse || this.AllowUserRefuse)
							{
								if (this.AllowTerminalRefuse && this.AllowUserRefuse)
								{
									this._SpecifyTerminalSleepEvent.Set();
									this._SpecifyTerminalEvent.Set();
									this._UserBroadcastAllowTerminalRefuseSleepEvent.Set();
									this._UserBroadcastAllowTerminalRefuseEvent.Set();
									this._UserBroadcastAllowUserRefuseSleepEvent.Set();
									this._UserBroadcastAllowUserRefuseEvent.Set();
									this._SpecifyUserSleepEvent.Set();
									this._SpecifyUserEvent.Set();
								}
								else
								{
									if (this.AllowTerminalRefuse && !this.AllowUserRefuse)
									{
										this._SpecifyTerminalSleepEvent.Set();
										this._SpecifyTerminalEvent.Set();
										this._BroadcastLoginTerminalThreadSleepEvent.Set();
										this._BroadcastLoginTerminalThreadEvent.Set();
										this._UserBroadcastAllowTerminalRefuseSleepEvent.Set();
										this._UserBroadcastAllowTerminalRefuseEvent.Set();
									}
									else
									{
										if (!this.AllowTerminalRefuse && this.AllowUserRefuse)
										{
											this._UserBroadcastAllowUserRefuseSleepEvent.Set();
											this._UserBroadcastAllowUserRefuseEvent.Set();
											this._SpecifyUserSleepEvent.Set();
											this._SpecifyUserEvent.Set();
											this._BroadcastNotLoginTerminalThreadSleepEvent.Set();
											this._BroadcastNotLoginTerminalThreadEvent.Set();
										}
									}
								}
							}
							else
							{
								this._TimerThreadSleepEvent.Set();
								this._TimerThreadEvent.Set();
							}
							break;
						case BroadcastType.UserSpecifyUserBroadcast:
							if (this.AllowUserRefuse)
							{
								this._UserSpecifyUserBroadcastAllowUserRefuseSleepEvent.Set();
								this._UserSpecifyUserBroadcastAllowUserRefuseEvent.Set();
							}
							this._SpecifyUserSleepEvent.Set();
							this._SpecifyUserEvent.Set();
							break;
						case BroadcastType.Unknown:
							break;
						// Any type value not named above records
						// StartBroadcast_BroadcastTypeUnknown and returns false.
						default:
							Result.Error = ErrorCode.StartBroadcast_BroadcastTypeUnknown;
							return result;
					}
					result = true;
					Result.Success = true;
				}
				else
				{
					Result.Error = ErrorCode.StartBroadcastProcess_Failure;
					this._currentControlBroadcastPipe.PipeException -= this.OnControlBroadcastProcessPipeException;
					this._currentControlBroadcastPipe.Close();
					this._currentControlBroadcastPipe = null;
				}
			}
			catch (System.Exception e)
			{
				Result.Error = ErrorCode.CatchException;
				Result.ExternFailureInfo = e.Message;
			}
			return result;
		}

		/// <summary>
		/// Forwards a parameter to the broadcast process, under the same Active-and-session gate as
		/// stopping. The text sent is "1," followed by the parameter's string form; the parameter
		/// is stored only if the send succeeded.
		/// </summary>
		private bool SetBoradcastParameter(uint SessinID, BroadcastParameter Parameter, ref ProcessResult Result)
		{
			bool result = false;
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._thisLock, ref lockTaken);
					if (this.CurrentBroadcastStatus == BroadcastStatus.Active)
					{
						if (this.CurrentBroadcastSessionID == SessinID)
						{
							result = this._currentControlBroadcastPipe.SendData("1," + Parameter);
							if (result)
							{
								this._BroadcastParameter = Parameter;
								Result.Success = true;
							}
							else
							{
								Result.Error = ErrorCode.SetBroadcastParameter_SendDataFailure;
							}
						}
						else
						{
							Result.Error = ErrorCode.SetBroadcastParameter_SessionIDMismatch;
						}
					}
					else
					{
						Result.Error = ErrorCode.SetBroadcastParameter_BroadcastStatusIdle;
					}
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._thisLock);
					}
				}
			}
			catch (System.Exception e)
			{
				Result.Error = ErrorCode.CatchException;
				Result.ExternFailureInfo = e.Message;
			}
			return result;
		}

		/// <summary>
		/// Sends "s," followed by '1' to enable sound or '0' to disable it. After a failed send the
		/// control pipe is closed and dropped, so later sound commands report
		/// ControlBroadcastSound_ControlBroadcastPipeNull until the next start.
		/// </summary>
		private bool ControlBroadcastSound(bool open, ref ProcessResult Result)
		{
			bool result = false;
			try
			{
				if (this._currentControlBroadcastPipe != null)
				{
					if (!this._currentControlBroadcastPipe.SendData("s," + (open ? '1' : '0')))
					{
						Result.Error = ErrorCode.ControlBroadcastSoundData_SendDataFailure;
						this._currentControlBroadcastPipe.Close();
						this._currentControlBroadcastPipe = null;
						return result;
					}
					Result.Success = true;
					result = true;
				}
				else
				{
					Result.Error = ErrorCode.ControlBroadcastSound_ControlBroadcastPipeNull;
				}
			}
			catch (System.Exception e)
			{
				Result.Error = ErrorCode.CatchException;
				Result.ExternFailureInfo = e.Message;
			}
			return result;
		}

		/// <summary>
		/// Ends the current broadcast: tells the process to end, parks every worker, clears all
		/// target sets, announces the stop, then kills the process. It returns true unless an
		/// exception occurs, even when the end message could not be sent.
		/// </summary>
		private bool StopBroadcast(ref ProcessResult Result)
		{
			bool result = false;
			try
			{
				if (this._currentControlBroadcastPipe != null)
				{
					// Detaching the failure handler first keeps this pipe's own close from
					// re-entering the stop path.
					this._currentControlBroadcastPipe.PipeException -= this.OnControlBroadcastProcessPipeException;
					if (!this._currentControlBroadcastPipe.SendData("2"))
					{
						result = false;
					}
					this._currentControlBroadcastPipe.Close();
					this._currentControlBroadcastPipe = null;
				}
				// Resetting the gates parks each loop at its next WaitOne. A loop already past its
				// gate finishes its current send and sleep first; the MAC and user-name loops also
				// stop early once the status leaves Active.
				this._TimerThreadEvent.Reset();
				this._BroadcastLoginTerminalThreadEvent.Reset();
				this._BroadcastNotLoginTerminalThreadEvent.Reset();
				this._SpecifyTerminalEvent.Reset();
				this._SpecifyUserEvent.Reset();
				this._UserBroadcastAllowTerminalRefuseEvent.Reset();
				this._UserBroadcastAllowUserRefuseEvent.Reset();
				this._UserSpecifyUserBroadcastAllowUserRefuseEvent.Reset();
				this.RemoveAllTerminal();
				this.RemoveAllUser();
				this.RemoveAllSelectedUser();
				// The stop packet carries the ID of the broadcast just ended; the ID is not
				// changed here, so receivers can match it to the packets they were getting.
				byte[] dataPack = Protocol.CreateControl_StopBroadcast_DataPack(this._currentBroadcastID);
				// Sent three times because UDP datagrams can be lost; it is also written to the
				// file mapping for readers of that channel.
				for (int i = 0; i < 3; i++)
				{
					this._udpServerNetwork.SendDataPack(BroadcastManager._BroadcastInstructionSentIP, dataPack, dataPack.Length);
				}
				this._BroadcastControlSharedFileMapping.write(Assistant.IO.MsgType.StopBroadcast, dataPack);
				// Gives the process 100 ms to act on the end message before its whole tree is
				// force-killed.
				System.Threading.Thread.Sleep(100);
				Assistant.Diagnostics.Process.RunCmd("TASKKILL /F /IM " + BroadcastManager._BroadcastProcessName + ".exe /T", 500);
				result = true;
				Result.Success = true;
			}
			catch (System.Exception e)
			{
				Result.Error = ErrorCode.CatchException;
				Result.ExternFailureInfo = e.Message;
			}
			return result;
		}

		/// <summary>
		/// Persists the three flags as 1/0 values under HKLM in the 64-bit registry view, creating
		/// the key if needed. The in-memory configuration changes only after all writes succeed. A
		/// null configuration leaves Result untouched.
		/// </summary>
		private void ModifyBroadcastConfiguration(BroadcastConfiguration Configuration, ref ProcessResult Result)
		{
			if (Configuration != null)
			{
				try
				{
					RegistryKey key = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
					RegistryKey registryKey = key.CreateSubKey("SOFTWARE\\Lansavel\\Broadcast Configuration");
					if (registryKey != null)
					{
						registryKey.SetValue("AllowTerminalRefuse", Configuration.AllowTerminalRefuse ? 1 : 0);
						registryKey.SetValue("AllowUserRefuse", Configuration.AllowUserRefuse ? 1 : 0);
						registryKey.SetValue("AllowUserBroadcast", Configuration.AllowUserBroadcast ? 1 : 0);
						this.CurrentBroadcastConfiguration = Configuration;
						Result.Success = true;
					}
				}
				catch (System.Exception e)
				{
					Result.Error = ErrorCode.CatchException;
					Result.ExternFailureInfo = e.Message;
				}
			}
		}

		/// <summary>
		/// Starts from the default configuration and overrides each flag that is present, where any
		/// nonzero value means true. A missing key or value keeps the default. A value that is not
		/// an int throws at the cast and is swallowed, so flags read before it keep their values.
		/// </summary>
		private static BroadcastConfiguration ReadBroadcastConfiguration()
		{
			BroadcastConfiguration result = new BroadcastConfiguration();
			try
			{
				RegistryKey key = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
				RegistryKey registryKey = key.OpenSubKey("SOFTWARE\\Lansavel\\Broadcast Configuration");
				int registryValue = 0;
				if (registryKey != null)
				{
					registryValue = (int)registryKey.GetValue("AllowTerminalRefuse", 0);
					result.AllowTerminalRefuse = (registryValue != 0);
					registryValue = (int)registryKey.GetValue("AllowUserRefuse", 0);
					result.AllowUserRefuse = (registryValue != 0);
					registryValue = (int)registryKey.GetValue("AllowUserBroadcast", 0);
					result.AllowUserBroadcast = (registryValue != 0);
				}
			}
			catch (System.Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// HashSet ignores a MAC already present, so repeated receipts do not duplicate packets.
		/// The call waits if the sending loop holds the set mid-round.
		/// </summary>
		private void AddTerminal(string TerminalMAC)
		{
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._SpecifyTerminalMACsLock, ref lockTaken);
					this._SpecifyTerminalMACs.Add(TerminalMAC);
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._SpecifyTerminalMACsLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Removing an absent MAC does nothing.
		/// </summary>
		private void RemoveTerminal(string TerminalMAC)
		{
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._SpecifyTerminalMACsLock, ref lockTaken);
					this._SpecifyTerminalMACs.Remove(TerminalMAC);
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._SpecifyTerminalMACsLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		private void RemoveAllTerminal()
		{
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._SpecifyTerminalMACsLock, ref lockTaken);
					this._SpecifyTerminalMACs.Clear();
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._SpecifyTerminalMACsLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Duplicates are ignored, the same as for terminals; the SpecifyUser loop picks up a new
		/// name from its next round.
		/// </summary>
		private void AddUser(string UserName)
		{
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._SpecifyUserNamesLock, ref lockTaken);
					this._SpecifyUserNames.Add(UserName);
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._SpecifyUserNamesLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		private void RemoveUser(string UserName)
		{
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._SpecifyUserNamesLock, ref lockTaken);
					this._SpecifyUserNames.Remove(UserName);
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._SpecifyUserNamesLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		private void RemoveAllUser()
		{
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._SpecifyUserNamesLock, ref lockTaken);
					this._SpecifyUserNames.Clear();
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._SpecifyUserNamesLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Adds a target to the set walked by the selected-user mapping loop; duplicates are
		/// ignored.
		/// </summary>
		private void AddSelectedUser(string UserName)
		{
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._UserSpecifyBroadcastSelectedUserNamesLock, ref lockTaken);
					this._UserSpecifyBroadcastSelectedUserNames.Add(UserName);
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._UserSpecifyBroadcastSelectedUserNamesLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		private void RemoveSelectedUser(string UserName)
		{
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._UserSpecifyBroadcastSelectedUserNamesLock, ref lockTaken);
					this._UserSpecifyBroadcastSelectedUserNames.Remove(UserName);
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._UserSpecifyBroadcastSelectedUserNamesLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		private void RemoveAllSelectedUser()
		{
			try
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(this._UserSpecifyBroadcastSelectedUserNamesLock, ref lockTaken);
					this._UserSpecifyBroadcastSelectedUserNames.Clear();
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(this._UserSpecifyBroadcastSelectedUserNamesLock);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// On a remote or console disconnect of the session hosting the broadcast, stops it and
		/// drops the service pipe connection. The int session ID and the uint field are both
		/// widened to long for the comparison.
		/// </summary>
		public void SesssionChange(SessionChangeDescription changeDescription)
		{
			if (changeDescription.Reason == System.ServiceProcess.SessionChangeReason.RemoteDisconnect || changeDescription.Reason == System.ServiceProcess.SessionChangeReason.ConsoleDisconnect)
			{
				// While idle the stored session is 0, so a disconnect of session 0 also enters
				// here; PrepareStopBroadcast then only records that status is idle, and the
				// service pipe is still disconnected.
				if (changeDescription.SessionId == this.CurrentBroadcastSessionID)
				{
					ProcessResult Result = new ProcessResult();
					this.PrepareStopBroadcast((uint)changeDescription.SessionId, ref Result);
					if (this._servicePipe != null)
					{
						this._servicePipe.Disconnect();
					}
				}
			}
		}
	}
}
