namespace CustomControlLibrary.Combinatio
{
    partial class DiskInfoPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.flowLayoutPanel_PartitionInfos = new System.Windows.Forms.FlowLayoutPanel();
            this.tag_DiskInfosText = new CustomControl.CustomTag();
            this.SuspendLayout();
            // 
            // flowLayoutPanel_PartitionInfos
            // 
            this.flowLayoutPanel_PartitionInfos.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel_PartitionInfos.AutoSize = true;
            this.flowLayoutPanel_PartitionInfos.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel_PartitionInfos.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.flowLayoutPanel_PartitionInfos.Location = new System.Drawing.Point(46, 50);
            this.flowLayoutPanel_PartitionInfos.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.flowLayoutPanel_PartitionInfos.Name = "flowLayoutPanel_PartitionInfos";
            this.flowLayoutPanel_PartitionInfos.Size = new System.Drawing.Size(744, 17);
            this.flowLayoutPanel_PartitionInfos.TabIndex = 1;
            // 
            // tag_DiskInfosText
            // 
            this.tag_DiskInfosText.BackColor = System.Drawing.Color.Transparent;
            this.tag_DiskInfosText.DrawLine = true;
            this.tag_DiskInfosText.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_DiskInfosText.Location = new System.Drawing.Point(10, 4);
            this.tag_DiskInfosText.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tag_DiskInfosText.Name = "tag_DiskInfosText";
            this.tag_DiskInfosText.Size = new System.Drawing.Size(780, 37);
            this.tag_DiskInfosText.SubTextPosition = 220;
            this.tag_DiskInfosText.TabIndex = 0;
            this.tag_DiskInfosText.Text = "tag1";
            // 
            // DiskInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel_PartitionInfos);
            this.Controls.Add(this.tag_DiskInfosText);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("汉仪细圆简", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "DiskInfoPanel";
            this.Size = new System.Drawing.Size(800, 104);
            this.SizeChanged += new System.EventHandler(this.DiskInfosPanel_SizeChanged);
            this.Resize += new System.EventHandler(this.DiskInfoPanel_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public CustomControl.CustomTag tag_DiskInfosText;
        public System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_PartitionInfos;
    }
}
