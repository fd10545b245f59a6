namespace CustomControlLibrary.Combinatio
{
    partial class NetworkInfoPanel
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
            this.flowLayoutPanel_NetworkInfo = new System.Windows.Forms.FlowLayoutPanel();
            this.tag_NetworkInfoText = new CustomControl.CustomTag();
            this.SuspendLayout();
            // 
            // flowLayoutPanel_NetworkInfo
            // 
            this.flowLayoutPanel_NetworkInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel_NetworkInfo.AutoSize = true;
            this.flowLayoutPanel_NetworkInfo.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel_NetworkInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.flowLayoutPanel_NetworkInfo.Location = new System.Drawing.Point(0, 50);
            this.flowLayoutPanel_NetworkInfo.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel_NetworkInfo.Name = "flowLayoutPanel_NetworkInfo";
            this.flowLayoutPanel_NetworkInfo.Size = new System.Drawing.Size(780, 50);
            this.flowLayoutPanel_NetworkInfo.TabIndex = 1;
            this.flowLayoutPanel_NetworkInfo.WrapContents = false;
            // 
            // tag_NetworkInfoText
            // 
            this.tag_NetworkInfoText.BackColor = System.Drawing.Color.Transparent;
            this.tag_NetworkInfoText.DrawLine = true;
            this.tag_NetworkInfoText.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_NetworkInfoText.Image = global::CustomControlLibrary.Properties.Resources.Network;
            this.tag_NetworkInfoText.Location = new System.Drawing.Point(10, 4);
            this.tag_NetworkInfoText.Margin = new System.Windows.Forms.Padding(4);
            this.tag_NetworkInfoText.Name = "tag_NetworkInfoText";
            this.tag_NetworkInfoText.Size = new System.Drawing.Size(770, 35);
            this.tag_NetworkInfoText.SubTextPosition = 220;
            this.tag_NetworkInfoText.TabIndex = 0;
            this.tag_NetworkInfoText.Text = "tag1";
            // 
            // NetworkInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel_NetworkInfo);
            this.Controls.Add(this.tag_NetworkInfoText);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "NetworkInfoPanel";
            this.Size = new System.Drawing.Size(800, 100);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.NetworkInfoPanel_Layout);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public CustomControl.CustomTag tag_NetworkInfoText;
        public System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_NetworkInfo;
    }
}
