// Shared memory from the service to the user agents (the reader is ValraNia's FileMappingClient).
//
// Layout, the same on every platform: the mapping is Capacity (65536) bytes of SlotSize (512) byte
// slots. The first slot's place holds only a little-endian Int64 at offset 0: the number of messages
// written so far. Message n (counting from 0) is at SlotOffset(n) = SlotSize * (1 + n % Slots), so the
// last Slots (127) messages stay in place: the header ServiceMsg {int Type; (4 bytes padding)
// long NowTime; int ExternInfoLength; (4 bytes padding)} = 24 bytes, exactly ValraNia.ServiceMsg in
// sequential layout (Marshal.SizeOf), then ExternInfoLength bytes of data (at most SlotSize - 24)
// right after it. Type is MsgType (numbers as ValraNia.MsgType), NowTime is DateTime.Now.Ticks at the
// write. write() puts the message in its slot and only then raises the counter.
// A reader keeps the last counter value it saw and, whenever it looks, reads every message from that
// value up to the current one (at most the last Slots), so messages written back to back all arrive.
//
// Windows: a named mapping (CreateOrOpen(mappingName)) and a named manual-reset event
// (readEventName) that write() sets and resets at once after each message, so all waiting readers
// wake and look at the counter. Both allow the named groups to read/wait.
//
// Off Windows (Mono has no cross-process named mappings or events), the convention is:
// - folder /tmp/Assistant (made if missing);
// - a name is used as a file name with '\' and '/' turned into '_', e.g.
//   "Global\PririVioBroadcastFileMappingObject" -> /tmp/Assistant/Global_PririVioBroadcastFileMappingObject;
// - the mapping is that file, Capacity bytes long, mapped shared (MemoryMappedFile.CreateFromFile
//   with no map name), layout as above;
// - there is no event: a reader polls the counter in the mapping (e.g. every 50 ms).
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
        public const int Capacity = 65536;

        public const int SlotSize = 512;

        public const int Slots = Capacity / SlotSize - 1;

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

        public static long SlotOffset(long count)
        {
            return SlotSize * (1 + count % Slots);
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
                    if (headerSize + data.Length > SlotSize)
                    {
                        return false;
                    }
                    long count = _view.ReadInt64(0);
                    _view.Write(SlotOffset(count), ref msg);
                    _view.WriteArray(SlotOffset(count) + headerSize, data, 0, data.Length);
                    _view.Write(0, count + 1);
                    _view.Flush();
                    if (_readEvent != null)
                    {
                        _readEvent.Set();
                        _readEvent.Reset();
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
