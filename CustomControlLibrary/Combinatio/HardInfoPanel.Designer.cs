namespace CustomControlLibrary.Combinatio
{
    partial class HardInfoPanel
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
            this.tag_GraphicsCard = new CustomControl.CustomTag();
            this.tag_PhysicalMemory = new CustomControl.CustomTag();
            this.tag_Motherboard = new CustomControl.CustomTag();
            this.tag_CPU = new CustomControl.CustomTag();
            this.tag_HardInfo = new CustomControl.CustomTag();
            this.SuspendLayout();
            // 
            // tag_GraphicsCard
            // 
            this.tag_GraphicsCard.BackColor = System.Drawing.Color.Transparent;
            this.tag_GraphicsCard.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_GraphicsCard.Location = new System.Drawing.Point(23, 140);
            this.tag_GraphicsCard.Margin = new System.Windows.Forms.Padding(4, 4, 4, 0);
            this.tag_GraphicsCard.Name = "tag_GraphicsCard";
            this.tag_GraphicsCard.Size = new System.Drawing.Size(633, 24);
            this.tag_GraphicsCard.SubText = "SubText";
            this.tag_GraphicsCard.TabIndex = 1;
            this.tag_GraphicsCard.Text = "Graphics Card";
            // 
            // tag_PhysicalMemory
            // 
            this.tag_PhysicalMemory.BackColor = System.Drawing.Color.Transparent;
            this.tag_PhysicalMemory.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_PhysicalMemory.Location = new System.Drawing.Point(23, 110);
            this.tag_PhysicalMemory.Margin = new System.Windows.Forms.Padding(4);
            this.tag_PhysicalMemory.Name = "tag_PhysicalMemory";
            this.tag_PhysicalMemory.Size = new System.Drawing.Size(633, 24);
            this.tag_PhysicalMemory.SubText = "SubText";
            this.tag_PhysicalMemory.TabIndex = 1;
            this.tag_PhysicalMemory.Text = "Physical Memory";
            // 
            // tag_Motherboard
            // 
            this.tag_Motherboard.BackColor = System.Drawing.Color.Transparent;
            this.tag_Motherboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_Motherboard.Location = new System.Drawing.Point(23, 80);
            this.tag_Motherboard.Margin = new System.Windows.Forms.Padding(4);
            this.tag_Motherboard.Name = "tag_Motherboard";
            this.tag_Motherboard.Size = new System.Drawing.Size(633, 24);
            this.tag_Motherboard.SubText = "SubText";
            this.tag_Motherboard.TabIndex = 1;
            this.tag_Motherboard.Text = "Motherboard";
            // 
            // tag_CPU
            // 
            this.tag_CPU.BackColor = System.Drawing.Color.Transparent;
            this.tag_CPU.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_CPU.Location = new System.Drawing.Point(23, 50);
            this.tag_CPU.Margin = new System.Windows.Forms.Padding(4);
            this.tag_CPU.Name = "tag_CPU";
            this.tag_CPU.Size = new System.Drawing.Size(633, 24);
            this.tag_CPU.SubText = "SubText";
            this.tag_CPU.TabIndex = 1;
            this.tag_CPU.Text = "CPU";
            // 
            // tag_HardInfo
            // 
            this.tag_HardInfo.BackColor = System.Drawing.Color.Transparent;
            this.tag_HardInfo.DrawLine = true;
            this.tag_HardInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tag_HardInfo.Image = global::CustomControlLibrary.Properties.Resources.hard_info;
            this.tag_HardInfo.Location = new System.Drawing.Point(10, 4);
            this.tag_HardInfo.Margin = new System.Windows.Forms.Padding(4);
            this.tag_HardInfo.Name = "tag_HardInfo";
            this.tag_HardInfo.Size = new System.Drawing.Size(777, 35);
            this.tag_HardInfo.TabIndex = 0;
            this.tag_HardInfo.Text = "Hard Info";
            // 
            // HardInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tag_GraphicsCard);
            this.Controls.Add(this.tag_PhysicalMemory);
            this.Controls.Add(this.tag_Motherboard);
            this.Controls.Add(this.tag_CPU);
            this.Controls.Add(this.tag_HardInfo);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "HardInfoPanel";
            this.Size = new System.Drawing.Size(800, 173);
            this.Resize += new System.EventHandler(this.HardInfoPanel_Resize);
            this.ResumeLayout(false);
        }

        public CustomControl.CustomTag tag_HardInfo;
        public CustomControl.CustomTag tag_CPU;
        public CustomControl.CustomTag tag_Motherboard;
        public CustomControl.CustomTag tag_PhysicalMemory;
        public CustomControl.CustomTag tag_GraphicsCard;
    }
}
