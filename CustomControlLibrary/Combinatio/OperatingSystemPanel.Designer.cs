namespace CustomControlLibrary.Combinatio
{
    partial class OperatingSystemPanel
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tag_OperatingSystemKernelVersion = new CustomControl.CustomTag();
            this.tag_OperatingSystemVersion = new CustomControl.CustomTag();
            this.tag_OperatingSystemType = new CustomControl.CustomTag();
            this.tag_OperatingSystemName = new CustomControl.CustomTag();
            this.tag_OperatingSystem = new CustomControl.CustomTag();
            this.SuspendLayout();
            // 
            // tag_OperatingSystemKernelVersion
            // 
            this.tag_OperatingSystemKernelVersion.BackColor = System.Drawing.Color.Transparent;
            this.tag_OperatingSystemKernelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_OperatingSystemKernelVersion.Location = new System.Drawing.Point(22, 140);
            this.tag_OperatingSystemKernelVersion.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tag_OperatingSystemKernelVersion.Name = "tag_OperatingSystemKernelVersion";
            this.tag_OperatingSystemKernelVersion.Size = new System.Drawing.Size(691, 24);
            this.tag_OperatingSystemKernelVersion.SubText = "6.1.7601";
            this.tag_OperatingSystemKernelVersion.SubTextPosition = 220;
            this.tag_OperatingSystemKernelVersion.TabIndex = 1;
            this.tag_OperatingSystemKernelVersion.Text = "OperatingSystemKernelVersion";
            // 
            // tag_OperatingSystemVersion
            // 
            this.tag_OperatingSystemVersion.BackColor = System.Drawing.Color.Transparent;
            this.tag_OperatingSystemVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_OperatingSystemVersion.Location = new System.Drawing.Point(22, 110);
            this.tag_OperatingSystemVersion.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tag_OperatingSystemVersion.Name = "tag_OperatingSystemVersion";
            this.tag_OperatingSystemVersion.Size = new System.Drawing.Size(691, 24);
            this.tag_OperatingSystemVersion.SubText = "6.1.7601";
            this.tag_OperatingSystemVersion.SubTextPosition = 220;
            this.tag_OperatingSystemVersion.TabIndex = 1;
            this.tag_OperatingSystemVersion.Text = "OperatingSystemVersion";
            // 
            // tag_OperatingSystemType
            // 
            this.tag_OperatingSystemType.BackColor = System.Drawing.Color.Transparent;
            this.tag_OperatingSystemType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_OperatingSystemType.Location = new System.Drawing.Point(22, 80);
            this.tag_OperatingSystemType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tag_OperatingSystemType.Name = "tag_OperatingSystemType";
            this.tag_OperatingSystemType.Size = new System.Drawing.Size(691, 24);
            this.tag_OperatingSystemType.SubText = "x64";
            this.tag_OperatingSystemType.SubTextPosition = 220;
            this.tag_OperatingSystemType.TabIndex = 1;
            this.tag_OperatingSystemType.Text = "OperatingSystemType";
            // 
            // tag_OperatingSystemName
            // 
            this.tag_OperatingSystemName.BackColor = System.Drawing.Color.Transparent;
            this.tag_OperatingSystemName.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_OperatingSystemName.Location = new System.Drawing.Point(22, 50);
            this.tag_OperatingSystemName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tag_OperatingSystemName.Name = "tag_OperatingSystemName";
            this.tag_OperatingSystemName.Size = new System.Drawing.Size(691, 24);
            this.tag_OperatingSystemName.SubText = "SubText";
            this.tag_OperatingSystemName.SubTextPosition = 220;
            this.tag_OperatingSystemName.TabIndex = 1;
            this.tag_OperatingSystemName.Text = "OperatingSystemName";
            // 
            // tag_OperatingSystem
            // 
            this.tag_OperatingSystem.BackColor = System.Drawing.Color.Transparent;
            this.tag_OperatingSystem.DrawLine = true;
            this.tag_OperatingSystem.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_OperatingSystem.Image = global::CustomControlLibrary.Properties.Resources.Windows_Transparent_Background_Transparent_PNG;
            this.tag_OperatingSystem.Location = new System.Drawing.Point(10, 4);
            this.tag_OperatingSystem.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tag_OperatingSystem.Name = "tag_OperatingSystem";
            this.tag_OperatingSystem.Size = new System.Drawing.Size(781, 35);
            this.tag_OperatingSystem.SubTextPosition = 220;
            this.tag_OperatingSystem.TabIndex = 0;
            this.tag_OperatingSystem.Text = "OperatingSystem";
            // 
            // OperatingSystemPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tag_OperatingSystemKernelVersion);
            this.Controls.Add(this.tag_OperatingSystemVersion);
            this.Controls.Add(this.tag_OperatingSystemType);
            this.Controls.Add(this.tag_OperatingSystemName);
            this.Controls.Add(this.tag_OperatingSystem);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "OperatingSystemPanel";
            this.Size = new System.Drawing.Size(800, 182);
            this.SizeChanged += new System.EventHandler(this.OperatingSystemPanel_SizeChanged);
            this.ResumeLayout(false);

        }

        #endregion
        public CustomControl.CustomTag tag_OperatingSystem;
        public CustomControl.CustomTag tag_OperatingSystemName;
        public CustomControl.CustomTag tag_OperatingSystemType;
        public CustomControl.CustomTag tag_OperatingSystemVersion;
        public CustomControl.CustomTag tag_OperatingSystemKernelVersion;
    }
}
