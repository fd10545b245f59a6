namespace CustomControlLibrary.Combinatio
{
    partial class RealtimeInfoPanel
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
            this.tag_RealtimeInfo = new CustomControl.CustomTag();
            this.memoryInfo1 = new CustomControlLibrary.Combinatio.MemoryInfo();
            this.circleProgressBar_CpuInfo = new CustomControl.CircleProgressBar();
            this.sessionInfo1 = new CustomControlLibrary.Combinatio.SessionInfo();
            this.SuspendLayout();
            // 
            // tag_RealtimeInfo
            // 
            this.tag_RealtimeInfo.BackColor = System.Drawing.Color.Transparent;
            this.tag_RealtimeInfo.DrawLine = true;
            this.tag_RealtimeInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_RealtimeInfo.Image = global::CustomControlLibrary.Properties.Resources.Audio_Frequency_Icon;
            this.tag_RealtimeInfo.Location = new System.Drawing.Point(10, 4);
            this.tag_RealtimeInfo.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.tag_RealtimeInfo.Name = "tag_RealtimeInfo";
            this.tag_RealtimeInfo.Size = new System.Drawing.Size(787, 35);
            this.tag_RealtimeInfo.SubTextPosition = 220;
            this.tag_RealtimeInfo.TabIndex = 3;
            this.tag_RealtimeInfo.Text = "实时信息";
            // 
            // memoryInfo1
            // 
            this.memoryInfo1.AutoSize = true;
            this.memoryInfo1.AvailableText = "可用内存";
            this.memoryInfo1.AvailableValue = "6GB";
            this.memoryInfo1.BackColor = System.Drawing.Color.Transparent;
            this.memoryInfo1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.memoryInfo1.Location = new System.Drawing.Point(117, 61);
            this.memoryInfo1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.memoryInfo1.Name = "memoryInfo1";
            this.memoryInfo1.Size = new System.Drawing.Size(302, 147);
            this.memoryInfo1.TabIndex = 1;
            this.memoryInfo1.Total = ((ulong)(100ul));
            this.memoryInfo1.Used = ((ulong)(80ul));
            this.memoryInfo1.UsedText = "已用内存";
            this.memoryInfo1.UsedValue = "66GB";
            // 
            // circleProgressBar_CpuInfo
            // 
            this.circleProgressBar_CpuInfo.AlarmValue = 0.8D;
            this.circleProgressBar_CpuInfo.BackColor = System.Drawing.Color.Transparent;
            this.circleProgressBar_CpuInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.circleProgressBar_CpuInfo.Location = new System.Drawing.Point(10, 61);
            this.circleProgressBar_CpuInfo.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.circleProgressBar_CpuInfo.Maximum = ((ulong)(100ul));
            this.circleProgressBar_CpuInfo.Minimum = ((ulong)(0ul));
            this.circleProgressBar_CpuInfo.MinimumSize = new System.Drawing.Size(14, 16);
            this.circleProgressBar_CpuInfo.Name = "circleProgressBar_CpuInfo";
            this.circleProgressBar_CpuInfo.Size = new System.Drawing.Size(108, 103);
            this.circleProgressBar_CpuInfo.TabIndex = 0;
            this.circleProgressBar_CpuInfo.Text = "CPU\r\n80%";
            this.circleProgressBar_CpuInfo.Value = ((ulong)(80ul));
            // 
            // sessionInfo1
            // 
            this.sessionInfo1.AutoSize = true;
            this.sessionInfo1.BackColor = System.Drawing.Color.Transparent;
            this.sessionInfo1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.sessionInfo1.Location = new System.Drawing.Point(442, 92);
            this.sessionInfo1.LogonUserCountText = "登录用户数";
            this.sessionInfo1.LogonUserCountValue = "10";
            this.sessionInfo1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.sessionInfo1.Name = "sessionInfo1";
            this.sessionInfo1.ServerTuntimeText = "服务器运行时间";
            this.sessionInfo1.ServerTuntimeValue = "00:02:30:25";
            this.sessionInfo1.Size = new System.Drawing.Size(338, 72);
            this.sessionInfo1.TabIndex = 2;
            // 
            // RealtimeInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tag_RealtimeInfo);
            this.Controls.Add(this.memoryInfo1);
            this.Controls.Add(this.circleProgressBar_CpuInfo);
            this.Controls.Add(this.sessionInfo1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("汉仪细圆简", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.Name = "RealtimeInfoPanel";
            this.Size = new System.Drawing.Size(800, 198);
            this.Resize += new System.EventHandler(this.RealtimeInfoPanel_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public CustomControl.CircleProgressBar circleProgressBar_CpuInfo;
        public Combinatio.MemoryInfo memoryInfo1;
        public SessionInfo sessionInfo1;
        public CustomControl.CustomTag tag_RealtimeInfo;
    }
}
