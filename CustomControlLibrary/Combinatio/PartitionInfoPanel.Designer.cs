namespace CustomControlLibrary.Combinatio
{
    partial class PartitionInfoPanel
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
            this.label_Text = new System.Windows.Forms.Label();
            this.label_Info = new System.Windows.Forms.Label();
            this.pictureBox_Image = new System.Windows.Forms.PictureBox();
            this.linearProgressBar1 = new CustomControl.LinearProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Image)).BeginInit();
            this.SuspendLayout();
            // 
            // label_Text
            // 
            this.label_Text.AutoSize = true;
            this.label_Text.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label_Text.Location = new System.Drawing.Point(42, -1);
            this.label_Text.Name = "label_Text";
            this.label_Text.Size = new System.Drawing.Size(46, 17);
            this.label_Text.TabIndex = 1;
            this.label_Text.Text = "label1";
            // 
            // label_Info
            // 
            this.label_Info.AutoSize = true;
            this.label_Info.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label_Info.Location = new System.Drawing.Point(42, 40);
            this.label_Info.Name = "label_Info";
            this.label_Info.Size = new System.Drawing.Size(46, 17);
            this.label_Info.TabIndex = 1;
            this.label_Info.Text = "label1";
            // 
            // pictureBox_Image
            // 
            this.pictureBox_Image.Location = new System.Drawing.Point(3, 2);
            this.pictureBox_Image.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBox_Image.Name = "pictureBox_Image";
            this.pictureBox_Image.Size = new System.Drawing.Size(36, 36);
            this.pictureBox_Image.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_Image.TabIndex = 3;
            this.pictureBox_Image.TabStop = false;
            // 
            // linearProgressBar1
            // 
            this.linearProgressBar1.AlarmValue = 0.8D;
            this.linearProgressBar1.BackColor = System.Drawing.Color.Transparent;
            this.linearProgressBar1.Location = new System.Drawing.Point(45, 18);
            this.linearProgressBar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.linearProgressBar1.Maximum = ((ulong)(100ul));
            this.linearProgressBar1.Minimum = ((ulong)(0ul));
            this.linearProgressBar1.MinimumSize = new System.Drawing.Size(14, 13);
            this.linearProgressBar1.Name = "linearProgressBar1";
            this.linearProgressBar1.Size = new System.Drawing.Size(225, 20);
            this.linearProgressBar1.TabIndex = 0;
            this.linearProgressBar1.Value = ((ulong)(10ul));
            // 
            // PartitionInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pictureBox_Image);
            this.Controls.Add(this.label_Info);
            this.Controls.Add(this.label_Text);
            this.Controls.Add(this.linearProgressBar1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "PartitionInfoPanel";
            this.Size = new System.Drawing.Size(340, 64);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Image)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public CustomControl.LinearProgressBar linearProgressBar1;
        public System.Windows.Forms.Label label_Text;
        public System.Windows.Forms.PictureBox pictureBox_Image;
        public System.Windows.Forms.Label label_Info;
    }
}
