using System;
using System.Runtime.InteropServices;

namespace ValraNia
{
    /// <summary>
    /// Tells the shell that an item changed, so Explorer shows it again.
    /// </summary>
    internal class DesktopRefurbish
    {
        /// <summary>
        /// Declared with typed enums so callers pass the SHCNE and SHCNF values below instead of
        /// raw numbers.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern void SHChangeNotify(HChangeNotifyEventID wEventId, HChangeNotifyFlags uFlags, IntPtr dwItem1, IntPtr dwItem2);
    }

    /// <summary>
    /// SHCNE_* event values of shlobj_core.h.
    /// </summary>
    [Flags]
    internal enum HChangeNotifyEventID
    {
        /// <summary>
        /// The folder whose path is passed in dwItem1 changed.
        /// </summary>
        SHCNE_UPDATEDIR = 0x00001000
    }

    /// <summary>
    /// SHCNF_* values of shlobj_core.h: the type of dwItem1/dwItem2 and when the call returns.
    /// </summary>
    [Flags]
    internal enum HChangeNotifyFlags
    {
        /// <summary>
        /// dwItem1 and dwItem2 point to ANSI path strings.
        /// </summary>
        SHCNF_PATHA = 0x0001,
        /// <summary>
        /// Includes the SHCNF_FLUSH bit, so pending notifications are flushed without waiting for
        /// them to be handled.
        /// </summary>
        SHCNF_FLUSHNOWAIT = 0x3000
    }
}
