/*
 * Shows one host's live information as a vertical stack of child panels, fed by the events of a
 * HostInfoManager. Bind subscribes the event handlers, and Init or ContinueUpdate then start the
 * manager; without a bound manager those calls do nothing. Each handler uses Invoke to run on the
 * control's UI thread, where it creates, refreshes or removes a child panel. Three dictionaries
 * map network adapters, disks and partitions to their panels, so later update and remove events
 * can find them. A hint label is shown until HostInfoInitComplete arrives and swaps it for the
 * flow panel, and StopUpdate closes the manager and unbinds it.
 */
using GetHostInfo;
using LanguageManage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CustomControlLibrary.Combinatio
{
    /// <summary>
    /// CustomControlLibrary.Combinatio
    /// ManagerPanel
    /// 綜合面板
    /// </summary>
    public class ManagerPanel : UserControl
    {
        #region 屬性

        /// <summary>
        /// Set only by Bind and cleared by Unbind. While it is null, Init, ContinueUpdate,
        /// PauseUpdate and StopUpdate do nothing, and GetHostName and GetHostMac fall back to a
        /// random value.
        /// </summary>
        private HostInfoManager _hostInfoManager;
        /// <summary>
        /// 當前主機
        /// </summary>
        public HostInfoManager CurrentHostInfoManager
        {
            // Returns the manager passed to the last Bind, or null after Unbind or StopUpdate.
            get { return _hostInfoManager; }
        }

        #endregion

        #region 公共函數

        /// <summary>
        /// 添加面板
        /// </summary>
        public void Add(Control value)
        {
            //添加網絡狀態
            if (typeof(NetworkInfoPanel) == value.GetType())
            {
                // The count is taken before the caller records the new panel in
                // _networkInfoPanels, because OnAddingNetworkInfo calls Add first. So count is 0
                // for the first adapter, and the new panel is not yet among the existing ones used
                // as the anchor.
                int count = _networkInfoPanels.Count;
                int index = -1;
                //添加到其它網絡面板底部
                if (count > 0)
                {
                    // Puts the new network panel just below the panel that comes last in the
                    // dictionary's enumeration. With that anchor at child index 3, the new panel
                    // goes in at index 4.
                    index = flowLayoutPanel_Panels.Controls.GetChildIndex(_networkInfoPanels.Values.Last(), false) + 1;
                }
                else//第一個網絡面板則添加其在硬盤面板上方
                {
                    // With no network panel yet, this assumes the disk panels fill the tail of the
                    // flow, since they are appended at the bottom. Example: 5 children, 2 of them
                    // disk panels, gives index 3, the slot just above the first disk panel.
                    index = flowLayoutPanel_Panels.Controls.Count - _diskInfoPanels.Count;
                }

                // Clamps a negative result to the top slot. This can happen only when the
                // subtraction above gives less than zero. A missing anchor makes GetChildIndex
                // return -1, which the +1 turns into 0.
                if (index < 0) { index = 0; }
                //添加到指定的位置
                Common.Extern.Insert(flowLayoutPanel_Panels, index, value);
            }
            //其它的直接添加在面板底部
            else
            {
                // Realtime, operating system, hardware and disk panels are appended at the end of
                // the flow in the order their events arrive. After appending, the panel's width is
                // set to fill the flow panel minus its margins.
                flowLayoutPanel_Panels.Controls.Add(value);
            }

            //設置長度充滿面板
            value.Width = flowLayoutPanel_Panels.ClientRectangle.Width - flowLayoutPanel_Panels.Margin.Left - flowLayoutPanel_Panels.Margin.Right;
        }

        /// <summary>
        /// 移除面板
        /// </summary>
        public void Remove(Control value)
        {
            // The control is removed from the flow and then disposed, so callers must not touch it
            // afterwards. The handlers that call this drop their dictionary entry in the next
            // step.
            flowLayoutPanel_Panels.Controls.Remove(value);
            value.Dispose();
        }

        /// <summary>
        /// 綁定主機
        /// </summary>
        public void Bind(HostInfoManager hostInfoManager)
        {
            // Wires fourteen manager events to this control's handlers. Unbind detaches the same
            // fourteen, so any event added here must also be added there.
            _hostInfoManager = hostInfoManager;
            _hostInfoManager.HostInfoInitComplete += OnHostInfoInitComplete;
            _hostInfoManager.AddingRealtimeInfo += OnAddingRealtimeInfo;
            _hostInfoManager.UpdateRealtimeInfo += OnUpdateRealtimeInfo;
            _hostInfoManager.AddingSystemInfo += OnAddingSystemInfo;
            _hostInfoManager.AddingHardwareInfo += OnAddingHardInfo;
            _hostInfoManager.AddingNetworkInfo += OnAddingNetworkInfo;
            _hostInfoManager.UpdateNetworkInfo += OnUpdateNetworkInfo;
            _hostInfoManager.RemoveNetworkInfo += OnRemoveNetworkInfo;
            _hostInfoManager.AddingDiskInfo += OnAddingDiskInfo;
            _hostInfoManager.UpdateDiskInfo += OnUpdateDiskInfo;
            _hostInfoManager.RemoveDiskInfo += OnRemoveDiskInfo;
            _hostInfoManager.AddingPartitionInfo += OnAddingPartitionInfo;
            _hostInfoManager.UpdatePartitionInfo += OnUpdatePartitionInfo;
            _hostInfoManager.RemovePartitionInfo += OnRemovePartitionInfo;
        }

        /// <summary>
        /// 解除綁定
        /// </summary>
        public void Unbind()
        {
            // The null check lets Unbind be called more than once, for example by StopUpdate and
            // again by a caller, without error.
            if (_hostInfoManager != null)
            {
                _hostInfoManager.HostInfoInitComplete -= OnHostInfoInitComplete;
                _hostInfoManager.AddingRealtimeInfo -= OnAddingRealtimeInfo;
                _hostInfoManager.UpdateRealtimeInfo -= OnUpdateRealtimeInfo;
                _hostInfoManager.AddingSystemInfo -= OnAddingSystemInfo;
                _hostInfoManager.AddingHardwareInfo -= OnAddingHardInfo;
                _hostInfoManager.AddingNetworkInfo -= OnAddingNetworkInfo;
                _hostInfoManager.UpdateNetworkInfo -= OnUpdateNetworkInfo;
                _hostInfoManager.RemoveNetworkInfo -= OnRemoveNetworkInfo;
                _hostInfoManager.AddingDiskInfo -= OnAddingDiskInfo;
                _hostInfoManager.UpdateDiskInfo -= OnUpdateDiskInfo;
                _hostInfoManager.RemoveDiskInfo -= OnRemoveDiskInfo;
                _hostInfoManager.AddingPartitionInfo -= OnAddingPartitionInfo;
                _hostInfoManager.UpdatePartitionInfo -= OnUpdatePartitionInfo;
                _hostInfoManager.RemovePartitionInfo -= OnRemovePartitionInfo;
                // Dropping the reference turns later control calls into no-ops until Bind is
                // called again.
                _hostInfoManager = null;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // _init is set even when no manager is bound. An Init call made before Bind therefore
            // uses up the one-time start, and a later Init will not call the manager's Init.
            if (!_init)
            {
                _init = true;
                if (_hostInfoManager != null)
                {
                    _hostInfoManager.Init();
                }
            }
        }

        /// <summary>
        /// 繼續獲取信息
        /// </summary>
        public void ContinueUpdate()
        {
            //因當前面板不一定要在頁面初始化時就有數據，所以特意設置函數主動初始化當前主機
            if (!_init)
            {
                // Uses the same _init flag as Init, so whichever of the two runs first starts the
                // manager, and it is started at most once per control instance.
                _init = true;
                if (_hostInfoManager != null)
                {
                    _hostInfoManager.Init();
                }
            }

            if (_hostInfoManager != null)
            {
                // Runs after the start-up step, so on the first call the manager is initialized
                // and then told to continue fetching.
                _hostInfoManager.ContinueUpdate();
            }
        }

        /// <summary>
        /// 暫停獲取信息
        /// </summary>
        public void PauseUpdate()
        {
            if (_hostInfoManager != null)
            {
                // Forwards the pause to the manager, and ContinueUpdate resumes it. Nothing here
                // tracks whether the manager is currently paused.
                _hostInfoManager.PauseUpdate();
            }
        }

        /// <summary>
        /// 停止信息更新
        /// </summary>
        public void StopUpdate()
        {
            if (_hostInfoManager != null)
            {
                //異步關閉
                _hostInfoManager.AsyncClose();
                // Unbind runs right after the asynchronous close is requested, so events the
                // manager raises while shutting down no longer reach these handlers. _init stays
                // true, so binding again and calling ContinueUpdate skips the manager's Init.
                Unbind();
            }
        }

        /// <summary>
        /// 獲取主機名
        /// </summary>
        /// <returns></returns>
        public string GetHostName()
        {
            // Starts empty so the fallback below covers both a missing manager and a manager that
            // reports an empty name.
            string hostName = "";

            if (_hostInfoManager != null)
            {
                //為本地
                if (!_hostInfoManager.Remote)
                {
                    // A local host returns the localized "Local" text instead of the machine's
                    // name.
                    hostName = Language.MapLanguages["Local"];
                }
                //為遠程
                else
                {
                    hostName = _hostInfoManager.HostName;
                }
            }

            //不管哪個情況都必須返回非空的數據
            if (string.IsNullOrEmpty(hostName))
            {
                // A new GUID is made on every call, so the result is never empty but also not
                // stable. Two calls on an unbound control return two different strings.
                hostName = Guid.NewGuid().ToString();
            }

            return hostName;
        }

        /// <summary>
        /// 獲取主機Mac地址
        /// </summary>
        /// <returns></returns>
        public string GetHostMac()
        {
            string hostMac = "";

            if (_hostInfoManager != null)
            {
                //為本地
                if (!_hostInfoManager.Remote)
                {
                    // A local host returns a fixed literal that is not looked up in
                    // Language.MapLanguages, unlike GetHostName.
                    hostMac = "本机";
                }
                //為遠程
                else
                {
                    hostMac = _hostInfoManager.HostMac;
                }
            }

            //不管哪個情況都必須返回非空的數據
            if (string.IsNullOrEmpty(hostMac))
            {
                // Same fallback as GetHostName: a random GUID for each call when there is no
                // manager or the MAC is empty.
                hostMac = Guid.NewGuid().ToString();
            }

            return hostMac;
        }

        /// <summary>
        /// True when this control or any ancestor is sited in a designer in design mode.
        /// </summary>
        public bool IsDesignerHosted
        {
            get
            {
                // Walks up the parent chain because a nested control in the designer may have no
                // site of its own. Only an ancestor's Site then shows that design mode is active.
                for (Control ctrl = this; ctrl != null; ctrl = ctrl.Parent)
                {
                    if (ctrl.Site != null && ctrl.Site.DesignMode)
                        return true;
                }

                return false;
            }
        }
        #endregion

        #region 私有成員

        /// <summary>
        /// Set by OnAddingRealtimeInfo. OnUpdateRealtimeInfo writes into it and expects it to
        /// exist.
        /// </summary>
        private RealtimeInfoPanel _realtimeInfoPanel;
        private OperatingSystemPanel _operatingSystemPanel;
        private HardInfoPanel _hardInfoPanel;
        /// <summary>
        /// Keyed by adapter MAC. Add reads its count and last value to place new network panels,
        /// and the update and remove handlers look panels up by MAC.
        /// </summary>
        private Dictionary<string, NetworkInfoPanel> _networkInfoPanels;
        /// <summary>
        /// Keyed by PNPDeviceID. Add reads its count to find where the disk panels start, and the
        /// partition handlers use it to find the parent disk panel.
        /// </summary>
        private Dictionary<string, DiskInfoPanel> _diskInfoPanels;
        /// <summary>
        /// Keyed by partition Name alone, not by disk, so a name seen on one disk blocks a
        /// partition with the same name on another disk.
        /// </summary>
        private Dictionary<string, PartitionInfoPanel> _partitionInfoPanels;
        /// <summary>
        /// One-time start flag shared by Init and ContinueUpdate.
        /// </summary>
        private bool _init;

        private IContainer components;
        /// <summary>
        /// Holds every child panel top-down without wrapping. It stays hidden until
        /// OnHostInfoInitComplete shows it.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel_Panels;
        /// <summary>
        /// Shows the waiting text until the host's basic information is ready.
        /// </summary>
        private Label label_InitHint;

        #endregion
        #region 構造函數

        /// <summary>
        /// The dictionaries are created here, so all handlers can assume they are not null.
        /// </summary>
        public ManagerPanel()
        {
            InitializeComponent();

            _networkInfoPanels = new Dictionary<string, NetworkInfoPanel>();
            _diskInfoPanels = new Dictionary<string, DiskInfoPanel>();
            _partitionInfoPanels = new Dictionary<string, PartitionInfoPanel>();
        }

        #endregion

        #region 事件

        #region 控件事件
        private void ManagerPanel_Load(object sender, EventArgs e)
        {
            // Moves the label to the top-left corner, offset by its own margins, replacing the
            // designer location.
            this.label_InitHint.Location = new Point(label_InitHint.Margin.Left, label_InitHint.Margin.Top);
            // In the designer the English text is used directly, so the language map is not read
            // at design time.
            if (IsDesignerHosted)
            {
                label_InitHint.Text = "Getting the host info,please wait...";
            }
            else
            {
                label_InitHint.Text = Language.MapLanguages["Getting the host info,please wait..."];
            }
        }

        /// <summary>
        /// Subscribed in InitializeComponent but empty, so layout passes add no behaviour here.
        /// </summary>
        private void ManagerPanel_Layout(object sender, LayoutEventArgs e)
        {
        }
        #endregion

        #region 主機事件

        /// <summary>
        /// 主機基礎信息初始化完成
        /// </summary>
        void OnHostInfoInitComplete()
        {
            // Invoke runs the delegate on the UI thread and blocks the raising thread until it
            // ends. The empty catch swallows any failure, for example when the control's handle
            // does not exist yet or is already gone.
            try
            {
                this.Invoke(new EventHandler(delegate
                {
                    label_InitHint.Visible = false;
                    flowLayoutPanel_Panels.Visible = true;
                }));
            }
            catch
            { }

        }

        /// <summary>
        /// 主機添加實時資料
        /// </summary>
        /// <param name="realtimeInfo"></param>
        void OnAddingRealtimeInfo(RealtimeInfo realtimeInfo)
        {
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    // A new panel is created for each AddingRealtimeInfo event, and the field then
                    // points at the newest one. A second event would stack a second realtime panel
                    // in the flow.
                    _realtimeInfoPanel = new RealtimeInfoPanel();
                    //添加到面板
                    this.Add(_realtimeInfoPanel);

                    // Captions are localized once here. The update handler only rewrites the
                    // values.
                    _realtimeInfoPanel.tag_RealtimeInfo.Text = Language.MapLanguages["Realtime Info"];

                    //CPU
                    _realtimeInfoPanel.circleProgressBar_CpuInfo.Value = realtimeInfo.CpuUsage;
                    _realtimeInfoPanel.circleProgressBar_CpuInfo.Text = realtimeInfo.CpuUsageText;

                    //物理內存
                    _realtimeInfoPanel.memoryInfo1.Text = Language.MapLanguages["Physical Memory"];
                    _realtimeInfoPanel.memoryInfo1.Total = realtimeInfo.TotalPhysicalMemory;
                    _realtimeInfoPanel.memoryInfo1.AvailableText = Language.MapLanguages["Available"];
                    _realtimeInfoPanel.memoryInfo1.AvailableValue = realtimeInfo.FreePhysicalMemoryText;
                    _realtimeInfoPanel.memoryInfo1.UsedText = Language.MapLanguages["Used"];
                    _realtimeInfoPanel.memoryInfo1.Used = realtimeInfo.UsedPhysicalMemory;
                    _realtimeInfoPanel.memoryInfo1.UsedValue = realtimeInfo.UsedPhysicalMemoryText;

                    //服務器狀態
                    _realtimeInfoPanel.sessionInfo1.ServerTuntimeText = Language.MapLanguages["Server Runtime"];
                    _realtimeInfoPanel.sessionInfo1.ServerTuntimeValue = realtimeInfo.ServerRuntimText;
                    _realtimeInfoPanel.sessionInfo1.LogonUserCountText = Language.MapLanguages["Logon User Count"];
                    _realtimeInfoPanel.sessionInfo1.LogonUserCountValue = realtimeInfo.LogonUserCountText;
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 刷新實時資料
        /// </summary>
        /// <param name="realtimeInfo"></param>
        void OnUpdateRealtimeInfo(RealtimeInfo realtimeInfo)
        {
            // Writes into the panel created by OnAddingRealtimeInfo. If that has not run yet, the
            // null reference inside the delegate surfaces through Invoke and the catch below
            // swallows it.
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    //CPU
                    _realtimeInfoPanel.circleProgressBar_CpuInfo.Value = realtimeInfo.CpuUsage;
                    _realtimeInfoPanel.circleProgressBar_CpuInfo.Text = realtimeInfo.CpuUsageText;

                    //物理內存
                    _realtimeInfoPanel.memoryInfo1.Total = realtimeInfo.TotalPhysicalMemory;
                    _realtimeInfoPanel.memoryInfo1.AvailableValue = realtimeInfo.FreePhysicalMemoryText;
                    _realtimeInfoPanel.memoryInfo1.Used = realtimeInfo.UsedPhysicalMemory;
                    _realtimeInfoPanel.memoryInfo1.UsedValue = realtimeInfo.UsedPhysicalMemoryText;

                    //服務器狀態
                    _realtimeInfoPanel.sessionInfo1.ServerTuntimeValue = realtimeInfo.ServerRuntimText;
                    _realtimeInfoPanel.sessionInfo1.LogonUserCountValue = realtimeInfo.LogonUserCountText;
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 主機添加系統資訊
        /// </summary>
        /// <param name="systemInfo"></param>
        void OnAddingSystemInfo(SystemInfo systemInfo)
        {
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    // Like the realtime panel, each event appends a new operating system panel and
                    // replaces the field's reference.
                    _operatingSystemPanel = new OperatingSystemPanel();
                    //添加到面板
                    this.Add(_operatingSystemPanel);

                    // Each caption is localized, and each SubText is copied from the SystemInfo
                    // fields.
                    _operatingSystemPanel.tag_OperatingSystem.Text = Language.MapLanguages["Operate System"];
                    _operatingSystemPanel.tag_OperatingSystemName.Text = Language.MapLanguages["System Name"];
                    _operatingSystemPanel.tag_OperatingSystemName.SubText = systemInfo.Name;
                    _operatingSystemPanel.tag_OperatingSystemType.Text = Language.MapLanguages["System Type"];
                    _operatingSystemPanel.tag_OperatingSystemType.SubText = systemInfo.Type;
                    _operatingSystemPanel.tag_OperatingSystemVersion.Text = Language.MapLanguages["System Version"];
                    _operatingSystemPanel.tag_OperatingSystemVersion.SubText = systemInfo.Version;
                    _operatingSystemPanel.tag_OperatingSystemKernelVersion.Text = Language.MapLanguages["Kernel Version"];
                    _operatingSystemPanel.tag_OperatingSystemKernelVersion.SubText = systemInfo.Version;
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 主機添加硬件信息
        /// </summary>
        /// <param name="hardInfo"></param>
        void OnAddingHardInfo(HardwareInfo hardInfo)
        {
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    // Each hardware event appends a new panel, and the graphics card tags are
                    // rebuilt from the current DisplayCard array.
                    _hardInfoPanel = new HardInfoPanel();
                    //添加到面板
                    this.Add(_hardInfoPanel);

                    _hardInfoPanel.tag_HardInfo.Text = Language.MapLanguages["Hardware Info"];

                    _hardInfoPanel.tag_CPU.Text = Language.MapLanguages["Processer"];
                    _hardInfoPanel.tag_CPU.SubText = hardInfo.Processor;
                    _hardInfoPanel.tag_Motherboard.Text = Language.MapLanguages["Motherboard"];
                    _hardInfoPanel.tag_Motherboard.SubText = hardInfo.Mainboard;
                    _hardInfoPanel.tag_PhysicalMemory.Text = Language.MapLanguages["Memory"];
                    _hardInfoPanel.tag_PhysicalMemory.SubText = hardInfo.Memory;

                    _hardInfoPanel.tag_GraphicsCard.Text = Language.MapLanguages["Graphics Card"];
                    // An empty DisplayCard array leaves the designer tag with empty text. This
                    // reads Length, so the array itself must not be null.
                    if (hardInfo.DisplayCard.Length == 0)
                    {
                        _hardInfoPanel.tag_GraphicsCard.SubText = "";
                    }
                    else
                    {
                        // The first card goes into the designer tag. Every later card becomes an
                        // extra tag with an empty caption, so ["A","B","C"] shows A in the
                        // labelled row and B and C in two rows under it.
                        int i = 0;
                        foreach (string one in hardInfo.DisplayCard)
                        {
                            i++;
                            //有別的顯示號卡
                            if (i > 1)
                            {
                                CustomControl.CustomTag graphicsCard = new CustomControl.CustomTag();
                                graphicsCard.Text = "";
                                graphicsCard.SubText = one;
                                _hardInfoPanel.AddGraphicsCard(graphicsCard);
                            }
                            else
                            {
                                _hardInfoPanel.tag_GraphicsCard.SubText = hardInfo.DisplayCard[0];
                            }
                        }
                    }
                }));
            }
            catch
            { }

        }

        /// <summary>
        /// 主機添加網絡信息
        /// </summary>
        /// <param name="networkInfos"></param>
        void OnAddingNetworkInfo(NetworkInfo[] networkInfos)
        {
            // Returns before Invoke, so a null array costs no thread switch.
            if (networkInfos == null)
            {
                return;
            }

            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {

                    // Only adapters whose MAC is not yet mapped get a panel. Known MACs are
                    // skipped here and refreshed by OnUpdateNetworkInfo.
                    foreach (NetworkInfo one in networkInfos)
                    {
                        if (!_networkInfoPanels.ContainsKey(one.Mac))
                        {
                            // The panel is added to the flow before it is stored in the
                            // dictionary, so Add places it using only the network panels already
                            // present.
                            NetworkInfoPanel panel = new NetworkInfoPanel();
                            //添加到面板
                            this.Add(panel);
                            //添加到列表映射
                            _networkInfoPanels.Add(one.Mac, panel);
                            //創建顯示元素
                            panel.tag_NetworkInfoText.Text = one.Description;
                            CustomControl.CustomTag tag = null;

                            tag = new CustomControl.CustomTag();
                            tag.Text = Language.MapLanguages["Network Name"];
                            tag.SubText = one.Name;
                            // Each tag's Name is the key that OnUpdateNetworkInfo searches for
                            // with Controls.Find. Renaming one here means its values stop
                            // refreshing.
                            tag.Name = "NetworkName";
                            panel.Add(tag);

                            tag = new CustomControl.CustomTag();
                            tag.Text = Language.MapLanguages["Physical Address"];
                            tag.SubText = one.Mac;
                            tag.Name = "MAC";
                            panel.Add(tag);

                            tag = new CustomControl.CustomTag();
                            tag.Text = Language.MapLanguages["Speed"];
                            tag.SubText = one.SpeedText;
                            tag.Name = "Speed";
                            panel.Add(tag);

                            tag = new CustomControl.CustomTag();
                            tag.Text = Language.MapLanguages["IPv4 Address"];
                            tag.SubText = one.Address;
                            tag.Name = "Ipv4";
                            panel.Add(tag);

                            tag = new CustomControl.CustomTag();
                            tag.Text = Language.MapLanguages["Subnet Mask"];
                            tag.SubText = one.SubMask;
                            tag.Name = "SubMask";
                            // An empty subnet mask hides the row. The update handler can show it
                            // again once a value arrives.
                            if (tag.SubText == "")
                            {
                                tag.Visible = false;
                            }
                            panel.Add(tag);

                            tag = new CustomControl.CustomTag();
                            tag.Text = Language.MapLanguages["Gateway"];
                            tag.SubText = one.GatewayAddress;
                            tag.Name = "GatewayAddress";
                            if (tag.SubText == "")
                            {
                                tag.Visible = false;
                            }
                            panel.Add(tag);

                            // Exactly two DNS tags, DNS1 and DNS2, are always created. With one
                            // address, DNS1 shows it with the caption, and DNS2 gets empty text
                            // and is hidden. Addresses past the second are not shown.
                            int count = one.DnsAddresses == null ? 0 : one.DnsAddresses.Count;
                            for (int i = 1; i < 3; i++)
                            {
                                tag = new CustomControl.CustomTag();
                                string subtext = "";
                                if (count >= i)
                                {
                                    subtext = one.DnsAddresses[i - 1];
                                }
                                if (i == 1)
                                {
                                    tag.Text = Language.MapLanguages["DNS Server"];
                                }
                                else
                                {
                                    tag.Text = "";
                                }
                                tag.SubText = subtext;
                                tag.Name = "DNS" + i.ToString();
                                if (tag.SubText == "")
                                {
                                    tag.Visible = false;
                                }
                                panel.Add(tag);
                            }

                            // Sent and received traffic come as preformatted text from NetworkInfo
                            // and are shown as is.
                            tag = new CustomControl.CustomTag();
                            tag.Text = Language.MapLanguages["Sent Datas"];
                            tag.SubText = one.SentText;
                            tag.Name = "Sent";
                            panel.Add(tag);

                            tag = new CustomControl.CustomTag();
                            tag.Text = Language.MapLanguages["Received Datas"];
                            tag.SubText = one.ReceiveText;
                            tag.Name = "Receive";
                            panel.Add(tag);

                            tag = new CustomControl.CustomTag();
                            tag.Text = Language.MapLanguages["Connect Status"];
                            tag.Name = "Status";
                            // Status maps true to the localized "Normal" text and false to
                            // "Abnormal".
                            if (one.Status)
                            {
                                tag.SubText = Language.MapLanguages["Normal"];
                            }
                            else
                            {
                                tag.SubText = Language.MapLanguages["Abnormal"];
                            }
                            panel.Add(tag);
                        }
                    }
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 刷新網絡信息
        /// </summary>
        /// <param name="networkInfos"></param>
        void OnUpdateNetworkInfo(NetworkInfo[] networkInfos)
        {
            // Same early return as the adding handler, before any UI work.
            if (networkInfos == null)
            {
                return;
            }

            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    // Only adapters already mapped by MAC are refreshed. Unknown MACs are ignored,
                    // so a new adapter needs an AddingNetworkInfo event first. The NetworkName tag
                    // is not looked up here.
                    foreach (NetworkInfo one in networkInfos)
                    {
                        if (_networkInfoPanels.ContainsKey(one.Mac))
                        {
                            NetworkInfoPanel panel = _networkInfoPanels[one.Mac];
                            panel.tag_NetworkInfoText.Text = one.Description;
                            Control[] controls = null;

                            // Find searches all descendants by Name and the first match is used. A
                            // missing tag is skipped instead of throwing.
                            controls = panel.Controls.Find("MAC", true);
                            if (controls.Length > 0)
                            {
                                ((CustomControl.CustomTag)controls[0]).SubText = one.Mac;
                            }

                            controls = panel.Controls.Find("Speed", true);
                            if (controls.Length > 0)
                            {
                                ((CustomControl.CustomTag)controls[0]).SubText = one.SpeedText;
                            }

                            controls = panel.Controls.Find("Ipv4", true);
                            if (controls.Length > 0)
                            {
                                ((CustomControl.CustomTag)controls[0]).SubText = one.Address;
                            }

                            controls = panel.Controls.Find("SubMask", true);
                            if (controls.Length > 0)
                            {
                                // Visibility follows the current value, so a mask that appears
                                // later shows its row and one that disappears hides it.
                                if (one.SubMask == "")
                                {
                                    controls[0].Visible = false;
                                }
                                else
                                {
                                    controls[0].Visible = true;
                                }
                                ((CustomControl.CustomTag)controls[0]).SubText = one.SubMask;
                            }

                            controls = panel.Controls.Find("GatewayAddress", true);
                            if (controls.Length > 0)
                            {
                                if (one.GatewayAddress == "")
                                {
                                    controls[0].Visible = false;
                                }
                                else
                                {
                                    controls[0].Visible = true;
                                }
                                ((CustomControl.CustomTag)controls[0]).SubText = one.GatewayAddress;
                            }

                            // DNS1 is visible only when the list has an entry and the first entry
                            // is not empty. Otherwise it is hidden with empty text.
                            controls = panel.Controls.Find("DNS1", true);
                            if (controls.Length > 0)
                            {
                                string subtext = "";
                                if (one.DnsAddresses != null && one.DnsAddresses.Count > 0)
                                {
                                    if ((subtext = one.DnsAddresses[0]) != "")
                                    {
                                        controls[0].Visible = true;
                                    }
                                    else
                                    {
                                        controls[0].Visible = false;
                                    }
                                }
                                else
                                {
                                    controls[0].Visible = false;
                                }
                                ((CustomControl.CustomTag)controls[0]).SubText = subtext;
                            }

                            // DNS2 uses the second entry and is hidden when the list has fewer
                            // than two items. When DnsAddresses is null only the text is cleared,
                            // and the tag keeps its current visibility.
                            controls = panel.Controls.Find("DNS2", true);
                            if (controls.Length > 0)
                            {
                                string subtext = "";
                                if (one.DnsAddresses != null)
                                {
                                    if (one.DnsAddresses.Count > 1)
                                    {
                                        if ((subtext = one.DnsAddresses[1]) != "")
                                        {
                                            controls[0].Visible = true;
                                        }
                                        else
                                        {
                                            controls[0].Visible = false;
                                        }
                                    }
                                    else
                                    {
                                        controls[0].Visible = false;
                                    }
                                }
                                ((CustomControl.CustomTag)controls[0]).SubText = subtext;
                            }

                            controls = panel.Controls.Find("Sent", true);
                            if (controls.Length > 0)
                            {
                                ((CustomControl.CustomTag)controls[0]).SubText = one.SentText;
                            }

                            controls = panel.Controls.Find("Receive", true);
                            if (controls.Length > 0)
                            {
                                ((CustomControl.CustomTag)controls[0]).SubText = one.ReceiveText;
                            }

                            // Status is refreshed with the same mapping used when the panel was
                            // created.
                            controls = panel.Controls.Find("Status", true);
                            if (controls.Length > 0)
                            {
                                if (one.Status)
                                {
                                    ((CustomControl.CustomTag)controls[0]).SubText = Language.MapLanguages["Normal"];
                                }
                                else
                                {
                                    ((CustomControl.CustomTag)controls[0]).SubText = Language.MapLanguages["Abnormal"];
                                }
                            }
                        }
                    }
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 移除網絡信息
        /// </summary>
        /// <param name="networkInfos"></param>
        void OnRemoveNetworkInfo(NetworkInfo[] networkInfos)
        {
            // Same null guard as the other network handlers.
            if (networkInfos == null)
            {
                return;
            }

            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    foreach (NetworkInfo one in networkInfos)
                    {
                        // Unknown MACs are ignored, so removing an adapter twice does nothing the
                        // second time.
                        if (_networkInfoPanels.ContainsKey(one.Mac))
                        {
                            NetworkInfoPanel panel = _networkInfoPanels[one.Mac];

                            //從面板移除
                            Remove(panel);
                            // The mapping is dropped after the panel is disposed, so a later add
                            // for the same MAC builds a new panel.
                            _networkInfoPanels.Remove(one.Mac);
                        }
                    }
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 添加新的硬盤信息
        /// </summary>
        /// <param name="diskInfos"></param>
        void OnAddingDiskInfo(DiskInfo[] diskInfos)
        {
            // Unlike the network handlers, there is no null check before Invoke. A null array
            // fails inside the delegate and the catch swallows it.
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    foreach (DiskInfo one in diskInfos)
                    {
                        // Disks are keyed by PNPDeviceID. A disk already mapped is skipped, and
                        // its text is refreshed by OnUpdateDiskInfo.
                        if (!_diskInfoPanels.ContainsKey(one.PNPDeviceID))
                        {
                            // Disk panels are not NetworkInfoPanel, so Add appends them at the
                            // bottom. That keeps them at the tail of the flow, which Add relies on
                            // when placing the first network panel.
                            DiskInfoPanel panel = new DiskInfoPanel();
                            //添加到面板
                            this.Add(panel);

                            //添加到列表映射
                            _diskInfoPanels.Add(one.PNPDeviceID, panel);
                            //設置名稱
                            panel.tag_DiskInfosText.Text = one.Name + "(" + one.FreeSpaceText + " " + Language.MapLanguages["Available"] + ")";

                            // The icon depends on DiskType. Fixed, Removable and External each get
                            // their own image, and any other type keeps the panel's default image.
                            if (one.Type == DiskType.Fixed)
                            {
                                panel.tag_DiskInfosText.Image = CustomControlLibrary.Properties.Resources.hard_disk;
                            }
                            else if (one.Type == DiskType.Removable)
                            {
                                panel.tag_DiskInfosText.Image = CustomControlLibrary.Properties.Resources.flash_disk;
                            }
                            else if (one.Type == DiskType.External)
                            {
                                panel.tag_DiskInfosText.Image = CustomControlLibrary.Properties.Resources.Generic_Carry_Disk_USB_128px_1128529_easyicon_net;
                            }
                        }
                    }
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 移除硬盤信息
        /// </summary>
        /// <param name="diskInfos"></param>
        void OnRemoveDiskInfo(DiskInfo[] diskInfos)
        {
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    // Only mapped disks are removed, so an unknown PNPDeviceID is ignored.
                    foreach (DiskInfo one in diskInfos)
                    {
                        if (_diskInfoPanels.ContainsKey(one.PNPDeviceID))
                        {
                            //獲取硬盤面板
                            DiskInfoPanel diskPanel = _diskInfoPanels[one.PNPDeviceID];

                            // Remove disposes the disk panel together with the partition panels it
                            // contains.
                            Remove(diskPanel);

                            //同時移除映射
                            _diskInfoPanels.Remove(one.PNPDeviceID);
                        }
                    }
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 刷新硬盤信息
        /// </summary>
        /// <param name="diskInfos"></param>
        void OnUpdateDiskInfo(DiskInfo[] diskInfos)
        {
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    foreach (DiskInfo one in diskInfos)
                    {
                        // Only the header text is refreshed, built as Name(FreeSpaceText
                        // Available). For example, Disk0 with "10 GB" free shows "Disk0(10 GB
                        // Available)", using the localized word. The icon stays as set when the
                        // disk was added.
                        if (_diskInfoPanels.ContainsKey(one.PNPDeviceID))
                        {
                            //設置名稱
                            _diskInfoPanels[one.PNPDeviceID].tag_DiskInfosText.Text = one.Name + "(" + one.FreeSpaceText + " " + Language.MapLanguages["Available"] + ")";
                        }
                    }
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 添加新的硬盤分區
        /// </summary>
        /// <param name="partitionInfos"></param>
        void OnAddingPartitionInfo(PartitionInfo[] partitionInfos)
        {
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    // A partition is added only if its disk panel already exists and its name is
                    // not mapped yet. A partition reported before its disk is skipped, and this
                    // handler does not retry it.
                    foreach (PartitionInfo one in partitionInfos)
                    {
                        //檢驗該分區盤符是否已經有映射
                        if (_diskInfoPanels.ContainsKey(one.DiskPNPDeviceID) && !_partitionInfoPanels.ContainsKey(one.Name))
                        {
                            //獲取硬盤面板
                            DiskInfoPanel diskPanel = _diskInfoPanels[one.DiskPNPDeviceID];

                            PartitionInfoPanel panel = new PartitionInfoPanel();
                            // DriveName is set before the panel is inserted into its disk panel.
                            panel.DriveName = one.Name;
                            //插入分區
                            diskPanel.Add(panel);
                            //添加映射
                            _partitionInfoPanels.Add(one.Name, panel);

                            //設置圖片
                            string diskType = "";

                            // The system drive check comes first, so a system partition gets the
                            // system icon and the Local Disk type whatever its DiskType.
                            if (one.IsSystemDrive)
                            {
                                panel.pictureBox_Image.Image = CustomControlLibrary.Properties.Resources.system_Disk;
                                diskType = Language.MapLanguages["Local Disk"];
                            }
                            else
                            {
                                if (one.Type == DiskType.Fixed)
                                {
                                    panel.pictureBox_Image.Image = CustomControlLibrary.Properties.Resources.Hard_Drive;
                                    diskType = Language.MapLanguages["Local Disk"];
                                }
                                else if (one.Type == DiskType.Removable)
                                {
                                    panel.pictureBox_Image.Image = CustomControlLibrary.Properties.Resources.USB;
                                    diskType = Language.MapLanguages["Removable Disk"];
                                }
                                else if (one.Type == DiskType.External)
                                {
                                    panel.pictureBox_Image.Image = CustomControlLibrary.Properties.Resources.Hard_Drive;
                                    diskType = Language.MapLanguages["Extern Disk"];
                                }
                            }

                            //設置內容
                            string volumeLabel = "";

                            // With no volume label, the localized type is shown with the name, so
                            // a fixed system drive C: reads "Local Disk(C:)". With label "Data" it
                            // reads "Data(C:)".
                            if (one.VolumeLabel == "")
                            {
                                volumeLabel = diskType + "(" + one.Name + ")";
                            }
                            else
                            {
                                volumeLabel = one.VolumeLabel + "(" + one.Name + ")";
                            }

                            panel.label_Text.Text = volumeLabel;

                            //設置進度條
                            panel.linearProgressBar1.Maximum = one.TotalSize;
                            // Maximum is assigned first, then Value, so the used amount is applied
                            // against this partition's total size.
                            panel.linearProgressBar1.Value = one.Used;

                            //使用信息
                            panel.label_Info.Text = string.Format(Language.MapLanguages["{0} avilable,total {1}"], one.TotalFreeSpaceText, one.TotalSizeText);
                        }
                    }
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// 移除硬盤分區
        /// </summary>
        /// <param name="partitionInfos"></param>
        void OnRemovePartitionInfo(PartitionInfo[] partitionInfos)
        {
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    foreach (PartitionInfo one in partitionInfos)
                    {
                        //判斷該分區盤符是否存在
                        if (_partitionInfoPanels.ContainsKey(one.Name))
                        {
                            //獲取分區面板
                            PartitionInfoPanel partitionPanel = _partitionInfoPanels[one.Name];

                            //獲取硬盤面板
                            if (_diskInfoPanels.ContainsKey(one.DiskPNPDeviceID))
                            {
                                // The partition panel is removed through its disk panel. If that
                                // disk panel is already gone, only the mapping below is dropped.
                                _diskInfoPanels[one.DiskPNPDeviceID].Remove(partitionPanel);
                            }

                            //同時移除映射
                            _partitionInfoPanels.Remove(one.Name);
                        }
                    }
                }));
            }
            catch
            { }

        }

        /// <summary>
        /// 刷新硬盤分區
        /// </summary>
        /// <param name="partitionInfos"></param>
        void OnUpdatePartitionInfo(PartitionInfo[] partitionInfos)
        {
            try
            {
                //執行委託
                this.Invoke(new EventHandler(delegate
                {
                    foreach (PartitionInfo one in partitionInfos)
                    {
                        //判斷該分區盤符是否存在
                        if (_partitionInfoPanels.ContainsKey(one.Name))
                        {
                            //獲取分區面板
                            PartitionInfoPanel partitionPanel = _partitionInfoPanels[one.Name];

                            //設置圖片
                            string diskType = "";

                            // Same priority as adding: the system drive icon wins over the
                            // DiskType icons.
                            if (one.IsSystemDrive)
                            {
                                partitionPanel.pictureBox_Image.Image = CustomControlLibrary.Properties.Resources.system_Disk;
                                diskType = Language.MapLanguages["Local Disk"];
                            }
                            else
                            {
                                if (one.Type == DiskType.Fixed)
                                {
                                    partitionPanel.pictureBox_Image.Image = CustomControlLibrary.Properties.Resources.Hard_Drive;
                                    diskType = Language.MapLanguages["Local Disk"];
                                }
                                else if (one.Type == DiskType.Removable)
                                {
                                    partitionPanel.pictureBox_Image.Image = CustomControlLibrary.Properties.Resources.USB;
                                    diskType = Language.MapLanguages["Removable Disk"];
                                }
                                else if (one.Type == DiskType.External)
                                {
                                    partitionPanel.pictureBox_Image.Image = CustomControlLibrary.Properties.Resources.Hard_Drive;
                                    diskType = Language.MapLanguages["Extern Disk"];
                                }
                            }

                            //設置內容
                            string volumeLabel = "";

                            // Label rule repeated from OnAddingPartitionInfo. Both must change
                            // together to keep added and refreshed partitions looking the same.
                            if (one.VolumeLabel == "")
                            {
                                volumeLabel = diskType + "(" + one.Name + ")";
                            }
                            else
                            {
                                volumeLabel = one.VolumeLabel + "(" + one.Name + ")";
                            }

                            partitionPanel.label_Text.Text = volumeLabel;

                            //設置進度條
                            partitionPanel.linearProgressBar1.Maximum = one.TotalSize;
                            // The bar is updated in the same order as when adding: Maximum first,
                            // then Value.
                            partitionPanel.linearProgressBar1.Value = one.Used;

                            //使用信息
                            partitionPanel.label_Info.Text = string.Format(Language.MapLanguages["{0} avilable,total {1}"], one.TotalFreeSpaceText, one.TotalSizeText);
                        }
                    }
                }));
            }
            catch
            { }
        }
        #endregion
        #endregion

        #region 設計器

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when it exists. Child controls are disposed by
            // the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two children. The flow panel fills the control, stacks top-down without
        /// wrapping, scrolls, and starts hidden. The hint label is the only visible child until
        /// initialization completes.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel_Panels = new FlowLayoutPanel();
            this.label_InitHint = new Label();
            this.SuspendLayout();
            // 
            // flowLayoutPanel_Panels
            // 
            this.flowLayoutPanel_Panels.AutoScroll = true;
            this.flowLayoutPanel_Panels.AutoSize = true;
            this.flowLayoutPanel_Panels.BackColor = SystemColors.Control;
            this.flowLayoutPanel_Panels.Dock = DockStyle.Fill;
            this.flowLayoutPanel_Panels.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel_Panels.Location = new Point(0, 0);
            this.flowLayoutPanel_Panels.Margin = new Padding(4);
            this.flowLayoutPanel_Panels.Name = "flowLayoutPanel_Panels";
            this.flowLayoutPanel_Panels.Size = new Size(800, 345);
            this.flowLayoutPanel_Panels.TabIndex = 0;
            this.flowLayoutPanel_Panels.Visible = false;
            this.flowLayoutPanel_Panels.WrapContents = false;
            // 
            // label_InitHint
            // 
            this.label_InitHint.AutoSize = true;
            this.label_InitHint.Font = new Font("Microsoft Sans Serif", 10F);
            this.label_InitHint.Location = new Point(4, 127);
            this.label_InitHint.Margin = new Padding(4, 0, 4, 0);
            this.label_InitHint.Name = "label_InitHint";
            this.label_InitHint.Size = new Size(46, 17);
            this.label_InitHint.TabIndex = 1;
            this.label_InitHint.Text = "label1";
            // 
            // ManagerPanel
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.label_InitHint);
            this.Controls.Add(this.flowLayoutPanel_Panels);
            this.DoubleBuffered = true;
            this.Font = new Font("Microsoft Sans Serif", 10F);
            this.Margin = new Padding(4);
            this.Name = "ManagerPanel";
            this.Size = new Size(800, 345);
            this.Load += new EventHandler(this.ManagerPanel_Load);
            this.Layout += new LayoutEventHandler(this.ManagerPanel_Layout);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
