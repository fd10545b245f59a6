// Shared memory from the service to the user agents (the reader is ValraNia's FileMappingClient).
//
// Layout, the same on every platform: the mapping is Capacity (4096) bytes; one message at a time,
// starting at offset 0: the header ServiceMsg {int Type; (4 bytes padding) long NowTime;
// int ExternInfoLength; (4 bytes padding)} = 24 bytes, exactly ValraNia.ServiceMsg in sequential
// layout (Marshal.SizeOf), then ExternInfoLength bytes of data at offset 24. Type is MsgType
// (numbers as ValraNia.MsgType), NowTime is DateTime.Now.Ticks at the write.
// After each message the read event is signalled; every reader waiting at that moment wakes.
//
// Windows: a named mapping (CreateOrOpen(mappingName)) and a named manual-reset event
// (readEventName) that write() sets and resets at once, so all waiting readers are released.
// Both allow the named groups to read/wait.
//
// Off Windows (Mono has no cross-process named mappings or events), the convention is:
// - folder /tmp/Assistant (made if missing);
// - a name is used as a file name with '\' and '/' turned into '_', e.g.
//   "Global\PririVioBroadcastFileMappingObject" -> /tmp/Assistant/Global_PririVioBroadcastFileMappingObject;
// - the mapping is that file, Capacity bytes long, mapped shared (MemoryMappedFile.CreateFromFile
//   with no map name), layout as above;
// - the event is the file named after readEventName, 8 bytes: a little-endian Int64 counter that
//   write() increments after the message is in place ("signalled" = the counter changed). A reader
//   keeps the last value it saw and polls the file (e.g. every 50 ms); when the value differs it
//   reads the message from the mapping.
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Threading;

namespace Assistant.IO
{
    public class SharedFileMapping
    {
        public const int Capacity = 4096;

        public const string UnixFolder = "/tmp/Assistant";

        [StructLayout(LayoutKind.Sequential)]
        private struct ServiceMsg
        {
            public MsgType Type;
            public long NowTime;
            public int ExternInfoLength;
        }

        private readonly string _readEventName;
        private readonly string _mappingName;
        private readonly string[] _allowedGroups;
        private MemoryMappedFile _mapping;
        private MemoryMappedViewAccessor _view;
        private EventWaitHandle _readEvent;
        private MemoryMappedFile _eventMapping;
        private MemoryMappedViewAccessor _eventView;
        private readonly object _writeLock = new object();

        public SharedFileMapping(string readEventName, string mappingName, string[] allowedGroups)
        {
            _readEventName = readEventName;
            _mappingName = mappingName;
            _allowedGroups = allowedGroups;
        }

        public static string UnixPath(string name)
        {
            return Path.Combine(UnixFolder, name.Replace('\\', '_').Replace('/', '_'));
        }

        /// <summary>
        /// Creates the mapping and the read event.
        /// </summary>
        public bool init()
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    MemoryMappedFileSecurity mappingSecurity = new MemoryMappedFileSecurity();
                    EventWaitHandleSecurity eventSecurity = new EventWaitHandleSecurity();
                    foreach (string group in _allowedGroups)
                    {
                        if (!string.IsNullOrEmpty(group))
                        {
                            mappingSecurity.AddAccessRule(new AccessRule<MemoryMappedFileRights>(group, MemoryMappedFileRights.ReadWrite, AccessControlType.Allow));
                            eventSecurity.AddAccessRule(new EventWaitHandleAccessRule(group, EventWaitHandleRights.Synchronize | EventWaitHandleRights.Modify, AccessControlType.Allow));
                        }
                    }
                    _mapping = MemoryMappedFile.CreateOrOpen(_mappingName, Capacity, MemoryMappedFileAccess.ReadWrite, MemoryMappedFileOptions.None, mappingSecurity, HandleInheritability.None);
                    bool createdNew;
                    _readEvent = new EventWaitHandle(false, EventResetMode.ManualReset, _readEventName, out createdNew, eventSecurity);
                }
                else
                {
                    Directory.CreateDirectory(UnixFolder);
                    _mapping = MemoryMappedFile.CreateFromFile(UnixPath(_mappingName), FileMode.OpenOrCreate, null, Capacity, MemoryMappedFileAccess.ReadWrite);
                    _eventMapping = MemoryMappedFile.CreateFromFile(UnixPath(_readEventName), FileMode.OpenOrCreate, null, 8, MemoryMappedFileAccess.ReadWrite);
                    _eventView = _eventMapping.CreateViewAccessor(0, 8);
                }
                _view = _mapping.CreateViewAccessor(0, Capacity);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Puts one message for the user agents in the mapping and signals the read event.
        /// </summary>
        public bool write(MsgType type, byte[] data)
        {
            try
            {
                lock (_writeLock)
                {
                    ServiceMsg msg = new ServiceMsg();
                    msg.Type = type;
                    msg.NowTime = DateTime.Now.Ticks;
                    msg.ExternInfoLength = data.Length;
                    int headerSize = Marshal.SizeOf(typeof(ServiceMsg));
                    _view.Write(0, ref msg);
                    _view.WriteArray(headerSize, data, 0, data.Length);
                    _view.Flush();
                    if (_readEvent != null)
                    {
                        _readEvent.Set();
                        _readEvent.Reset();
                    }
                    else
                    {
                        _eventView.Write(0, _eventView.ReadInt64(0) + 1);
                        _eventView.Flush();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
