namespace CustomControlLibrary.Combinatio
{
    partial class MultiManagerPanel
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
            this.tabControl_ManagerPanel = new System.Windows.Forms.TabControl();
            this.SuspendLayout();
            // 
            // tabControl_ManagerPanel
            // 
            this.tabControl_ManagerPanel.Appearance = System.Windows.Forms.TabAppearance.Buttons;
            this.tabControl_ManagerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_ManagerPanel.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControl_ManagerPanel.Location = new System.Drawing.Point(0, 0);
            this.tabControl_ManagerPanel.Name = "tabControl_ManagerPanel";
            this.tabControl_ManagerPanel.SelectedIndex = 0;
            this.tabControl_ManagerPanel.Size = new System.Drawing.Size(889, 431);
            this.tabControl_ManagerPanel.TabIndex = 0;
            this.tabControl_ManagerPanel.TabStop = false;
            this.tabControl_ManagerPanel.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControl_ManagerPanel_DrawItem);
            this.tabControl_ManagerPanel.SelectedIndexChanged += new System.EventHandler(this.tabControl_ManagerPanel_SelectedIndexChanged);
            // 
            // MultiManagerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tabControl_ManagerPanel);
            this.DoubleBuffered = true;
            this.Name = "MultiManagerPanel";
            this.Size = new System.Drawing.Size(889, 431);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tabControl_ManagerPanel;
    }
}
