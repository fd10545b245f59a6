/*
 * Plain data holders that bundle a session's SessionData and DeviceData with per-terminal readings
 * and a selection flag, plus an enum of three monitor display modes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

using SessionManageModule;
using LanguageManage;
using DeviceManageModule;
using ConfigurationManager;

namespace MonitorView
{
    public class TerminalSessionData
    {
        private byte[] _im = null;
        /// <summary>
        /// CPU and memory are kept as strings, so no parsing or unit conversion happens in this
        /// class.
        /// </summary>
        private string _strCPU = null;
        private string _strMemory = null;

        public byte[] Im
        {
            // Returns the stored array reference itself, so changes to its contents show through
            // every holder of this object.
            get { return _im; }
            set { _im = value; }
        }

        public string CPU
        {
            get { return _strCPU; }
            set { _strCPU = value; }
        }

        public string Memory
        {
            get { return _strMemory; }
            set { _strMemory = value; }
        }

        public TerminalSessionData(byte[] im,
                                   string strCPU,
                                   string strMemory)
        {
            // References are stored as given, with no null checks and no copy of the array.
            _im = im;
            _strCPU = strCPU;
            _strMemory = strMemory;
        }
    }

    public class MonitorData
    {
        private bool _bSelected;
        private SessionData _sessionData;
        private DeviceData _deviceData;
        private TerminalSessionData _tsd;

        public bool Selected
        {
            get { return _bSelected; }
            set { _bSelected = value; }
        }

        public SessionData sessionData
        {
            get { return _sessionData; }
            set { _sessionData = value; }
        }

        public DeviceData deviceData
        {
            get { return _deviceData; }
            set { _deviceData = value; }
        }

        public TerminalSessionData terminalSessionData
        {
            get { return _tsd; }
            set { _tsd = value; }
        }

        public MonitorData(SessionData sessionData, DeviceData deviceData, TerminalSessionData terminalSessionData)
        {
            // Every new instance starts unselected whatever data it holds; the flag changes only
            // through the Selected setter.
            _bSelected = false;

            _tsd = terminalSessionData;

            _sessionData = sessionData;
            _deviceData = deviceData;
        }
    }

    public enum MonitorMode
    {
        /// <summary>
        /// Explicit values 0 to 2 keep each mode's integer fixed, so casts from stored numbers map
        /// to the same member.
        /// </summary>
        List = 0,
        Details = 1,
        Image = 2,
    }
}
