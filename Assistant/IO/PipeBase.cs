// Named-pipe server of text messages, one client at a time. A message is one line of text
// (UTF-8, ended by a newline): the clients (BroadcastModule.BroadcastClient, ValraNia's
// FileMappingClient, DesktopLive) write and read lines on a NamedPipeClientStream.
// The pipe runs in byte mode everywhere (Mono has no message mode).
//
// Access: on Windows the pipe's ACL allows read/write to the named groups. Off Windows Mono makes
// the pipe a Unix socket, /tmp/CoreFxPipe_<name>; the named groups stand for the local users, so
// that socket file is made readable and writable for all.
using System;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Threading;

namespace Assistant.IO
{
    public class PipeBase
    {
        public delegate void UploadDataReceive(string data);
        /// <summary>
        /// Raised on the pipe's thread for each message (line) received.
        /// </summary>
        public event UploadDataReceive UploadDataReceiveEvent;

        public delegate void PipeExceptionHandler(Exception e);
        /// <summary>
        /// Raised when the pipe breaks: the client went away or a read failed. Not raised by
        /// Close or Disconnect.
        /// </summary>
        public event PipeExceptionHandler PipeException;

        private readonly string _pipeName;
        private readonly string[] _allowedGroups;
        private readonly bool _reconnect;
        private NamedPipeServerStream _pipe;
        private StreamWriter _writer;
        private Thread _thread;
        private volatile bool _closing;
        private volatile bool _disconnecting;
        private readonly object _sendLock = new object();

        /// <param name="reconnect">true: after a client leaves, wait for the next one; false: serve
        /// one client only.</param>
        public PipeBase(string pipeName, string[] allowedGroups, bool reconnect)
        {
            _pipeName = pipeName;
            _allowedGroups = allowedGroups;
            _reconnect = reconnect;
        }

        /// <summary>
        /// Creates the pipe and starts waiting for a client on a background thread.
        /// </summary>
        public bool Init()
        {
            try
            {
                _closing = false;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    PipeSecurity security = new PipeSecurity();
                    foreach (string group in _allowedGroups)
                    {
                        if (!string.IsNullOrEmpty(group))
                        {
                            security.AddAccessRule(new PipeAccessRule(group, PipeAccessRights.ReadWrite, AccessControlType.Allow));
                        }
                    }
                    _pipe = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 0, 0, security);
                }
                else
                {
                    _pipe = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                    chmod(Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + _pipeName), 0x1B6); // 0666
                }
                _thread = new Thread(PipeThreadFunction);
                _thread.IsBackground = true;
                _thread.Start();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int chmod(string path, uint mode);

        public bool Close()
        {
            _closing = true;
            try
            {
                if (_pipe != null)
                {
                    _pipe.Dispose();
                }
            }
            catch (Exception)
            {
            }
            if (_thread != null && _thread != Thread.CurrentThread)
            {
                _thread.Join(1000);
            }
            return true;
        }

        public bool SendData(string data)
        {
            try
            {
                lock (_sendLock)
                {
                    if (_writer == null || !_pipe.IsConnected)
                    {
                        return false;
                    }
                    _writer.WriteLine(data);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsConnected()
        {
            try
            {
                return _writer != null && _pipe.IsConnected;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Drops the current client; a pipe made with reconnect then waits for the next one.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                lock (_sendLock)
                {
                    _disconnecting = true;
                    _writer = null;
                    _pipe.Disconnect();
                }
            }
            catch (Exception)
            {
            }
        }

        private void PipeThreadFunction()
        {
            do
            {
                try
                {
                    _pipe.WaitForConnection();
                    _disconnecting = false;
                    StreamReader reader = new StreamReader(_pipe, new UTF8Encoding(false));
                    lock (_sendLock)
                    {
                        _writer = new StreamWriter(_pipe, new UTF8Encoding(false));
                        _writer.AutoFlush = true;
                    }
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        UploadDataReceiveEvent?.Invoke(line);
                    }
                    throw new IOException("Pipe " + _pipeName + " is broken.");
                }
                catch (Exception e)
                {
                    if (_closing)
                    {
                        return;
                    }
                    bool disconnecting = _disconnecting;
                    Disconnect();
                    if (!disconnecting)
                    {
                        PipeException?.Invoke(e);
                    }
                }
            }
            while (_reconnect && !_closing);
        }
    }
}
