namespace CustomControlLibrary.Combinatio
{
    partial class MemoryInfo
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
            this.doubleLabel_Available = new CustomControlLibrary.Base.DoubleLabel();
            this.doubleLabel_Used = new CustomControlLibrary.Base.DoubleLabel();
            this.linearProgressBar1 = new CustomControl.LinearProgressBar();
            this.SuspendLayout();
            // 
            // label_Text
            // 
            this.label_Text.AutoSize = true;
            this.label_Text.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label_Text.Location = new System.Drawing.Point(4, 9);
            this.label_Text.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label_Text.Name = "label_Text";
            this.label_Text.Size = new System.Drawing.Size(46, 17);
            this.label_Text.TabIndex = 1;
            this.label_Text.Text = "label1";
            // 
            // doubleLabel_Available
            // 
            this.doubleLabel_Available.BackColor = System.Drawing.Color.Transparent;
            this.doubleLabel_Available.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.doubleLabel_Available.Location = new System.Drawing.Point(19, 103);
            this.doubleLabel_Available.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.doubleLabel_Available.Name = "doubleLabel_Available";
            this.doubleLabel_Available.Size = new System.Drawing.Size(172, 20);
            this.doubleLabel_Available.TabIndex = 2;
            // 
            // doubleLabel_Used
            // 
            this.doubleLabel_Used.BackColor = System.Drawing.Color.Transparent;
            this.doubleLabel_Used.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.doubleLabel_Used.Location = new System.Drawing.Point(19, 75);
            this.doubleLabel_Used.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.doubleLabel_Used.Name = "doubleLabel_Used";
            this.doubleLabel_Used.Size = new System.Drawing.Size(172, 20);
            this.doubleLabel_Used.TabIndex = 2;
            // 
            // linearProgressBar1
            // 
            this.linearProgressBar1.AlarmValue = 0.8D;
            this.linearProgressBar1.BackColor = System.Drawing.Color.Transparent;
            this.linearProgressBar1.Location = new System.Drawing.Point(7, 33);
            this.linearProgressBar1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.linearProgressBar1.Maximum = ((ulong)(100ul));
            this.linearProgressBar1.Minimum = ((ulong)(0ul));
            this.linearProgressBar1.MinimumSize = new System.Drawing.Size(13, 17);
            this.linearProgressBar1.Name = "linearProgressBar1";
            this.linearProgressBar1.Size = new System.Drawing.Size(275, 32);
            this.linearProgressBar1.TabIndex = 0;
            this.linearProgressBar1.Value = ((ulong)(10ul));
            // 
            // MemoryInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.doubleLabel_Available);
            this.Controls.Add(this.doubleLabel_Used);
            this.Controls.Add(this.label_Text);
            this.Controls.Add(this.linearProgressBar1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("汉仪细圆简", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "MemoryInfo";
            this.Size = new System.Drawing.Size(300, 142);
            this.Resize += new System.EventHandler(this.MemoryInfo_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CustomControl.LinearProgressBar linearProgressBar1;
        private System.Windows.Forms.Label label_Text;
        private CustomControlLibrary.Base.DoubleLabel doubleLabel_Used;
        private CustomControlLibrary.Base.DoubleLabel doubleLabel_Available;
    }
}
