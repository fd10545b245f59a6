namespace MonitorList
{
    partial class MonitorListControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitorListControl));
            this.panelView = new System.Windows.Forms.Panel();
            this.buttonOnlineState = new Assistant.Control.NoFocusCuesButton();
            this.imageList_OnlineState = new System.Windows.Forms.ImageList(this.components);
            this.buttonName = new Assistant.Control.NoFocusCuesButton();
            this.buttonLogonState = new Assistant.Control.NoFocusCuesButton();
            this.imageList_LogState = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.imageList_Back = new System.Windows.Forms.ImageList(this.components);
            this.panelView.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelView
            // 
            this.panelView.BackColor = System.Drawing.Color.Transparent;
            this.panelView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelView.BackgroundImage")));
            this.panelView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelView.Controls.Add(this.buttonOnlineState);
            this.panelView.Controls.Add(this.buttonName);
            this.panelView.Controls.Add(this.buttonLogonState);
            this.panelView.Location = new System.Drawing.Point(0, 0);
            this.panelView.Margin = new System.Windows.Forms.Padding(1);
            this.panelView.Name = "panelView";
            this.panelView.Size = new System.Drawing.Size(140, 27);
            this.panelView.TabIndex = 2;
            this.panelView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelView_MouseClick);
            this.panelView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.panelView_MouseDoubleClick);
            // 
            // buttonOnlineState
            // 
            this.buttonOnlineState.BackColor = System.Drawing.Color.Transparent;
            this.buttonOnlineState.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.buttonOnlineState.FlatAppearance.BorderSize = 0;
            this.buttonOnlineState.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.buttonOnlineState.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.buttonOnlineState.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOnlineState.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonOnlineState.ImageIndex = 0;
            this.buttonOnlineState.ImageList = this.imageList_OnlineState;
            this.buttonOnlineState.Location = new System.Drawing.Point(111, 1);
            this.buttonOnlineState.Margin = new System.Windows.Forms.Padding(0);
            this.buttonOnlineState.Name = "buttonOnlineState";
            this.buttonOnlineState.Size = new System.Drawing.Size(24, 24);
            this.buttonOnlineState.TabIndex = 7;
            this.buttonOnlineState.TabStop = false;
            this.buttonOnlineState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.buttonOnlineState, "Unassigned");
            this.buttonOnlineState.UseVisualStyleBackColor = false;
            this.buttonOnlineState.MouseClick += new System.Windows.Forms.MouseEventHandler(this.buttonOnlineState_MouseClick);
            // 
            // imageList_OnlineState
            // 
            this.imageList_OnlineState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_OnlineState.ImageStream")));
            this.imageList_OnlineState.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_OnlineState.Images.SetKeyName(0, "有线-off.png");
            this.imageList_OnlineState.Images.SetKeyName(1, "有线-on.png");
            // 
            // buttonName
            // 
            this.buttonName.BackColor = System.Drawing.Color.Transparent;
            this.buttonName.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.buttonName.FlatAppearance.BorderSize = 0;
            this.buttonName.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.buttonName.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.buttonName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonName.Font = new System.Drawing.Font("Segoe UI Symbol", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonName.ForeColor = System.Drawing.Color.Black;
            this.buttonName.ImageIndex = 1;
            this.buttonName.Location = new System.Drawing.Point(36, 1);
            this.buttonName.Margin = new System.Windows.Forms.Padding(0);
            this.buttonName.Name = "buttonName";
            this.buttonName.Size = new System.Drawing.Size(74, 24);
            this.buttonName.TabIndex = 10;
            this.buttonName.TabStop = false;
            this.buttonName.UseVisualStyleBackColor = false;
            this.buttonName.MouseClick += new System.Windows.Forms.MouseEventHandler(this.buttonName_MouseClick);
            // 
            // buttonLogonState
            // 
            this.buttonLogonState.BackColor = System.Drawing.Color.Transparent;
            this.buttonLogonState.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.buttonLogonState.FlatAppearance.BorderSize = 0;
            this.buttonLogonState.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.buttonLogonState.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.buttonLogonState.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLogonState.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonLogonState.ForeColor = System.Drawing.Color.Black;
            this.buttonLogonState.ImageIndex = 0;
            this.buttonLogonState.ImageList = this.imageList_LogState;
            this.buttonLogonState.Location = new System.Drawing.Point(12, 1);
            this.buttonLogonState.Margin = new System.Windows.Forms.Padding(0);
            this.buttonLogonState.Name = "buttonLogonState";
            this.buttonLogonState.Size = new System.Drawing.Size(24, 24);
            this.buttonLogonState.TabIndex = 6;
            this.buttonLogonState.TabStop = false;
            this.toolTip1.SetToolTip(this.buttonLogonState, "Not Logined");
            this.buttonLogonState.UseVisualStyleBackColor = false;
            this.buttonLogonState.Visible = false;
            this.buttonLogonState.MouseClick += new System.Windows.Forms.MouseEventHandler(this.buttonLogonState_MouseClick);
            // 
            // imageList_LogState
            // 
            this.imageList_LogState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_LogState.ImageStream")));
            this.imageList_LogState.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_LogState.Images.SetKeyName(0, "电脑-of.png");
            this.imageList_LogState.Images.SetKeyName(1, "电脑-on.png");
            // 
            // imageList_Back
            // 
            this.imageList_Back.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_Back.ImageStream")));
            this.imageList_Back.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_Back.Images.SetKeyName(0, "MoniotrListUS.png");
            this.imageList_Back.Images.SetKeyName(1, "MoniotrListS.png");
            // 
            // MonitorListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.panelView);
            this.Name = "MonitorListControl";
            this.Size = new System.Drawing.Size(140, 27);
            this.panelView.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelView;
        private Assistant.Control.NoFocusCuesButton buttonOnlineState;
        private System.Windows.Forms.ImageList imageList_OnlineState;
        private System.Windows.Forms.ToolTip toolTip1;
        private Assistant.Control.NoFocusCuesButton buttonName;
        private Assistant.Control.NoFocusCuesButton buttonLogonState;
        private System.Windows.Forms.ImageList imageList_LogState;
        private System.Windows.Forms.ImageList imageList_Back;
    }
}
