/*
 * Shows one entry from an int-keyed set of MonitorData: only the entry at the current key
 * (_nCurKey) is drawn, as a selection background, a device name, an online icon and a logon icon.
 * Callers fill the set with AddData, choose the entry with SetCurKey, then call UpdateData to show
 * or hide the control and refresh all three parts. The SetDataAt overloads change a stored entry
 * and redraw only when that key is the current one. Clicks toggle the current entry's selection
 * and raise MonitorClicked. Double clicks raise MonitorDoubleClicked. Both events pass the current
 * key and _nID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SessionManageModule;
using DeviceManageModule;
using MonitorView;

namespace MonitorList
{
    public partial class MonitorListControl : UserControl
    {
        /// <summary>
        /// Handlers receive the current data key and the control's id taken from _nID.
        /// </summary>
        public delegate void MonitorClickHandle(int key, int nId);
        public delegate void MonitorDoubleClickHandle(int key, int nId);
        public event MonitorClickHandle MonitorClicked;
        public event MonitorDoubleClickHandle MonitorDoubleClicked;
        
        // 选择按钮选择状态值
        private const int UNSELECTED = 0;
        /// <summary>
        /// Indexes into imageList_Back, which holds the unselected background at 0 and the selected
        /// one at 1.
        /// </summary>
        private const int SELECTED = 1;
        // 登录状态值
        private const int LOGOFF = 0;
        /// <summary>
        /// Indexes into imageList_LogState: 0 is the off image, 1 the on image.
        /// </summary>
        private const int LOGON = 1;
        private const int LOGCUT = 2;
        // 连接状态值
        private const int DEVICEONLINE = 1;
        /// <summary>
        /// Indexes into imageList_OnlineState, whose images are keyed off at 0 and on at 1.
        /// </summary>
        private const int DEVICEOFFLINE = 0;

        // 数据集
        private Dictionary<int, MonitorData> _dataDic = new Dictionary<int, MonitorData>();
        // 本窗口名
        private int _nID = -1;
        // 当前key
        private int _nCurKey = -1;
        // 双击检测
        bool _bIsErewhileClicked = false;
        /// <summary>
        /// Time and point of the pending first click that JudgeDoubleClick compares the next click
        /// against.
        /// </summary>
        DateTime _clickTime = DateTime.Now;
        Point _clickPoint;

        public MonitorListControl()
        {
            InitializeComponent();
            // Turned off for the two state buttons, whose ImageIndex is set by UpdateSessionData
            // and UpdateDeviceData.
            buttonLogonState.AutoChangeImageIndex = false;
            buttonOnlineState.AutoChangeImageIndex = false;
        }

        /// <summary>
        /// 得到本控件的名字
        /// </summary>
        /// <returns></returns>
        public int GetID()
        {
            // Gives the id passed to the most recent successful AddData, or -1 if none has
            // succeeded.
            return _nID;
        }

        /// <summary>
        /// 控件中是否含有xx键
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(int key)
        {
            bool bSuccess = false;
            if (_dataDic.ContainsKey(key))
            {
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// 设置XX键为当前key
        /// </summary>
        /// <param name="key"></param>
        public void SetCurKey(int key)
        {
            // Only stores the key; nothing is redrawn or hidden until UpdateData or SetVisible
            // runs, and the key need not exist in the set.
            _nCurKey = key;
        }

        /// <summary>
        /// 添加控件管理数据
        /// </summary>
        /// <param name="key">控件数据唯一id</param>
        /// <param name="id">控件名字id</param>
        /// <param name="md">数据</param>
        /// <returns></returns>
        public bool AddData(int key, int id, MonitorData md)
        {
            // A duplicate key returns false and leaves both the stored entry and _nID as they
            // were; a new key overwrites _nID, so the last successful add decides the id.
            bool bSuccess = false;
            if (!_dataDic.ContainsKey(key))
            {
                _dataDic.Add(key, md);
                _nID = id;
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// 得到XX键对应的数据
        /// </summary>
        /// <param name="key">xx值</param>
        /// <param name="md">输出数据</param>
        /// <returns></returns>
        public bool GetDataAt(int key, out MonitorData md)
        {
            bool bSuccess = false;
            md = null;
            if (_dataDic.ContainsKey(key))
            {
                md = _dataDic[key];
                bSuccess = true;
            }

            return bSuccess;
        }
        /// <summary>
        /// 获取数据在控件中的位置
        /// </summary>
        /// <param name="sessionData"></param>
        /// <param name="md"></param>
        /// <returns></returns>
        public bool GetDataAt(SessionData sessionData, out MonitorData md)
        {
            // Linear search in dictionary enumeration order; the first entry whose session
            // IsSameUser matches is returned and the search stops.
            bool bSuccess = false;
            md = null;
            foreach (KeyValuePair<int, MonitorData> kp in _dataDic)
            {
                if (sessionData.IsSameUser(kp.Value.sessionData))
                {
                    md = kp.Value;
                    bSuccess = true;
                    break;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// 设置XX键对应的数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bSelect"></param>
        /// <returns></returns>
        public bool SetDataAt(int key, bool bSelect)
        {
            // Returns true whenever the key exists, even if the value was already equal; the
            // background is redrawn only when the value changed and the key is current.
            bool bSuccess = false;
            if (_dataDic.ContainsKey(key))
            {
                if (_dataDic[key].Selected != bSelect)
                {
                    _dataDic[key].Selected = bSelect;
                    if (key == _nCurKey)
                    {
                        UpdateSelectState(key);
                    }
                }
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// 设置XX键对应的数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="sessionData"></param>
        /// <returns></returns>
        public bool SetDataAt(int key, SessionData sessionData)
        {
            // A null session is refused with false and leaves the entry untouched.
            bool bSuccess = false;
            if (sessionData == null)
                return bSuccess;
            if (_dataDic.ContainsKey(key))
            {
                _dataDic[key].sessionData = sessionData;
                if (key == _nCurKey)
                {
                    UpdateSessionData(key);
                }
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// 设置XX键对应的数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="deviceData"></param>
        /// <returns></returns>
        public bool SetDataAt(int key, DeviceData deviceData)
        {
            // A null device is refused with false and leaves the entry untouched.
            bool bSuccess = false;
            if (deviceData == null)
                return bSuccess;
            if (_dataDic.ContainsKey(key))
            {
                _dataDic[key].deviceData = deviceData;
                if (key == _nCurKey)
                {
                    UpdateDeviceData(key);
                }
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// 移除XX键对应的数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool RemoveDataAt(int key)
        {
            // Removing the current key does not hide the control or clear its display; SetVisible
            // or UpdateData has to follow.
            bool bSuccess = false;
            if (_dataDic.ContainsKey(key))
            {
                _dataDic.Remove(key);
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// 清空数据集
        /// </summary>
        public void ClearData()
        {
            // Like RemoveDataAt, the display stays as it was until UpdateData or SetVisible is
            // called.
            _dataDic.Clear();
        }

        /// <summary>
        /// 观察对应key值是否存在，若不存在则不显示
        /// </summary>
        public bool SetVisible()
        {
            // Returns true only when the current key is in the set, so callers can skip redrawing
            // a hidden control.
            bool bSuccess = false;

            if (!_dataDic.ContainsKey(_nCurKey))
            {
                this.Visible = false;
            }
            else
            {
                this.Visible = true;
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// 数据集有变化时，即时UI也更新
        /// </summary>
        public void UpdateData()
        {
            // A hidden control is not refreshed, so its buttons keep their last values until the
            // current key is present again.
            if (SetVisible())
            {
                UpdateSelectState(_nCurKey);
                UpdateSessionData(_nCurKey);
                UpdateDeviceData(_nCurKey);
            }
        }

        /// <summary>
        /// 即时更新选择状态
        /// </summary>
        /// <param name="key"></param>
        private void UpdateSelectState(int key)
        {
            // For example, an entry with Selected true draws imageList_Back image 1, one with
            // false draws image 0.
            if (_dataDic.ContainsKey(key))
            {
                MonitorData md = _dataDic[key];
                if (md != null)
                {
                    if (md.Selected)
                    {
                        this.panelView.BackgroundImage = this.imageList_Back.Images[SELECTED];
                    }
                    else
                    {
                        this.panelView.BackgroundImage = this.imageList_Back.Images[UNSELECTED];
                    }
                }
            }
        }
        /// <summary>
        /// 即时更新设备信息
        /// </summary>
        /// <param name="key"></param>
        private void UpdateDeviceData(int key)
        {
            if (_dataDic.ContainsKey(key))
            {
                MonitorData md = _dataDic[key];
                // Each property is written only when it differs from what is shown, so repeated
                // calls with the same data change nothing.
                if (md != null && md.deviceData != null)
                {
                    if (this.buttonName.Text != md.deviceData.DeviceName)
                    {
                        this.buttonName.Text = md.deviceData.DeviceName;
                    }

                    string sToolTip = this.toolTip1.GetToolTip(this.buttonOnlineState);
                    if (md.deviceData.IsConnectNetwork)
                    {//连接
                        if (this.buttonOnlineState.ImageIndex != DEVICEONLINE)
                        {
                            this.buttonOnlineState.ImageIndex = DEVICEONLINE;
                        }
                        // The tooltip text is looked up by key in
                        // LanguageManage.Language.MapLanguages each time.
                        if (sToolTip != LanguageManage.Language.MapLanguages["Online"])
                        {
                            this.toolTip1.SetToolTip(this.buttonOnlineState, LanguageManage.Language.MapLanguages["Online"]);
                        }
                    }
                    else
                    {//断开连接
                        if (this.buttonOnlineState.ImageIndex != DEVICEOFFLINE)
                        {
                            this.buttonOnlineState.ImageIndex = DEVICEOFFLINE;
                        }
                        if (sToolTip != LanguageManage.Language.MapLanguages["Offline"])
                        {
                            this.toolTip1.SetToolTip(this.buttonOnlineState, LanguageManage.Language.MapLanguages["Offline"]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 即时更新会话显现状态
        /// </summary>
        /// <param name="key"></param>
        private void UpdateSessionData(int key)
        {
            if (_dataDic.ContainsKey(key))
            {
                MonitorData md = _dataDic[key];
                // The logon button is only touched when the entry also has device data; without it
                // the button keeps its previous visibility, icon and tooltip.
                if (md != null && md.deviceData != null)
                {
                    if (md.sessionData == null)
                    {
                        // No session means no logon state to show, so the button is hidden rather
                        // than shown as logged off.
                        this.buttonLogonState.Visible = false;
                    }
                    else
                    {
                        if (md.sessionData != null)
                        {
                            this.buttonLogonState.Visible = true;

                            string sToolTip = this.toolTip1.GetToolTip(this.buttonLogonState);
                            // A session without UserSessionInfo is shown the same way as a
                            // disconnected one: off icon and the "Not Logined" text.
                            if (md.sessionData.UserSessionInfo == null)
                            {
                                if (this.buttonLogonState.ImageIndex != LOGOFF)
                                {
                                    this.buttonLogonState.ImageIndex = LOGOFF;
                                }
                                if (sToolTip != LanguageManage.Language.MapLanguages["Not Logined"])
                                {
                                    this.toolTip1.SetToolTip(this.buttonLogonState, LanguageManage.Language.MapLanguages["Not Logined"]);
                                }
                            }
                            else
                            {
                                // Only WTSActive and WTSDisconnected are handled; any other
                                // connect state leaves the icon and tooltip as they were.
                                if (md.sessionData.UserSessionInfo.ConnectState == WTS_CONNECTSTATE_CLASS.WTSActive)
                                {
                                    if (this.buttonLogonState.ImageIndex != LOGON)
                                    {
                                        this.buttonLogonState.ImageIndex = LOGON;
                                    }
                                    if (sToolTip != LanguageManage.Language.MapLanguages["Logined"])
                                    {
                                        this.toolTip1.SetToolTip(this.buttonLogonState, LanguageManage.Language.MapLanguages["Logined"]);
                                    }
                                }
                                else if (md.sessionData.UserSessionInfo.ConnectState == WTS_CONNECTSTATE_CLASS.WTSDisconnected)
                                {
                                    if (this.buttonLogonState.ImageIndex != LOGOFF)
                                    {
                                        this.buttonLogonState.ImageIndex = LOGOFF;
                                    }
                                    if (sToolTip != LanguageManage.Language.MapLanguages["Not Logined"])
                                    {
                                        this.toolTip1.SetToolTip(this.buttonLogonState, LanguageManage.Language.MapLanguages["Not Logined"]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 得到xx.bSelect
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bSelect"></param>
        /// <returns></returns>
        public bool GetSelectState(int key, out bool bSelect)
        {
            // Returns false with bSelect false when the key is missing or its entry is null.
            bool bSuccess = false;
            bSelect = false;

            if (!_dataDic.ContainsKey(key))
                return bSuccess;
            MonitorData md = _dataDic[key];
            if (md != null)
            {
                bSelect = md.Selected;
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// 得到控件text
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            // This is the last DeviceName written by UpdateDeviceData, or the designer's initial
            // text if none was written.
            return this.buttonName.Text;
        }

        /// <summary>
        /// 判断是否为双击，是则触发双击事件
        /// </summary>
        /// <param name="pt"></param>
        private void JudgeDoubleClick(Point pt)
        {
            // Worked example with a 500 ms system double-click time: a click at (5,5) at t=0 arms
            // the check; another at (5,5) at t=300 raises the double-click event and disarms; one
            // at t=600 or at (6,5) becomes the new pending click instead. The points come from
            // e.Location, which is relative to whichever button was clicked.
            if (_bIsErewhileClicked)
            {
                TimeSpan ts = DateTime.Now - _clickTime;
                // A click too late or at another point takes the pending click's place.
                if (ts.TotalMilliseconds >= SystemInformation.DoubleClickTime || pt != _clickPoint)
                {
                    _clickTime = DateTime.Now;
                    _clickPoint = new Point(pt.X, pt.Y);
                    _bIsErewhileClicked = true;
                    return;
                }
                // Reached only when the click is within the double-click time at the pending
                // point.
                if (ts.TotalMilliseconds < SystemInformation.DoubleClickTime && pt.X == _clickPoint.X && pt.Y == _clickPoint.Y)
                {
                    _bIsErewhileClicked = false;        
                    if (MonitorDoubleClicked != null)
                    {
                        // Disarming first means a third quick click starts a new pair instead of
                        // raising a second double click.
                        MonitorDoubleClicked(_nCurKey, _nID);
                    }
                }
            }
            else
            {
                _clickTime = DateTime.Now;
                _clickPoint = new Point(pt.X, pt.Y);
                _bIsErewhileClicked = true;
            }
        }
        /// <summary>
        /// 点击控件时切换选择状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClicked(object sender, EventArgs e)
        {
            // -1 means no current key has been set; no selection change and no event.
            if (_nCurKey == -1)
                return;

            bool bSelect;
            if (GetSelectState(_nCurKey, out bSelect))
            {
                // The key is current, so SetDataAt also redraws the background.
                SetDataAt(_nCurKey, !bSelect);
                if (MonitorClicked != null)
                {
                    MonitorClicked(_nCurKey, _nID);
                }
            }
        }

        /// <summary>
        /// UI event并调用无UI控件OnClicked和JudgeDoubleClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonLogonState_MouseClick(object sender, MouseEventArgs e)
        {
            // Detection runs before the toggle, so a double click on a button raises
            // MonitorClicked, then MonitorDoubleClicked, then MonitorClicked again, and the
            // selection ends where it started.
            JudgeDoubleClick(e.Location);
            OnClicked(sender, e);
        }

        private void buttonName_MouseClick(object sender, MouseEventArgs e)
        {
            JudgeDoubleClick(e.Location);
            OnClicked(sender, e);
        }

        private void buttonOnlineState_MouseClick(object sender, MouseEventArgs e)
        {
            JudgeDoubleClick(e.Location);
            OnClicked(sender, e);
        }

        private void panelView_MouseClick(object sender, MouseEventArgs e)
        {
            // Panel clicks skip JudgeDoubleClick; the panel's double clicks come from its own
            // MouseDoubleClick event instead.
            OnClicked(sender, e);
        }

        private void panelView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Unlike OnClicked there is no check of _nCurKey here, so -1 can be passed to
            // handlers.
            if (MonitorDoubleClicked != null)
            {
                MonitorDoubleClicked(_nCurKey, _nID);
            }
        }

    }
}
