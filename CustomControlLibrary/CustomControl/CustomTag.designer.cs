namespace CustomControl
{
    partial class CustomTag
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
            if (disposing)
            {
                _pen.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label_Text = new System.Windows.Forms.Label();
            this.label_SubText = new System.Windows.Forms.Label();
            this.pictureBox_Image = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Image)).BeginInit();
            this.SuspendLayout();
            // 
            // label_Text
            // 
            this.label_Text.AutoSize = true;
            this.label_Text.BackColor = System.Drawing.Color.Transparent;
            this.label_Text.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label_Text.Location = new System.Drawing.Point(53, 9);
            this.label_Text.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label_Text.Name = "label_Text";
            this.label_Text.Size = new System.Drawing.Size(0, 17);
            this.label_Text.TabIndex = 1;
            this.label_Text.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.label_Text.Move += new System.EventHandler(this.label_Text_Move);
            this.label_Text.Resize += new System.EventHandler(this.label_Text_Resize);
            // 
            // label_SubText
            // 
            this.label_SubText.AutoSize = true;
            this.label_SubText.BackColor = System.Drawing.Color.Transparent;
            this.label_SubText.Location = new System.Drawing.Point(427, 9);
            this.label_SubText.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label_SubText.Name = "label_SubText";
            this.label_SubText.Size = new System.Drawing.Size(0, 17);
            this.label_SubText.TabIndex = 1;
            this.label_SubText.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.label_SubText.Move += new System.EventHandler(this.label_Text_Move);
            this.label_SubText.Resize += new System.EventHandler(this.label_Text_Resize);
            // 
            // pictureBox_Image
            // 
            this.pictureBox_Image.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_Image.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox_Image.Name = "pictureBox_Image";
            this.pictureBox_Image.Size = new System.Drawing.Size(30, 30);
            this.pictureBox_Image.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_Image.TabIndex = 2;
            this.pictureBox_Image.TabStop = false;
            // 
            // CustomTag
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pictureBox_Image);
            this.Controls.Add(this.label_SubText);
            this.Controls.Add(this.label_Text);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CustomTag";
            this.Size = new System.Drawing.Size(719, 30);
            this.Load += new System.EventHandler(this.Tag_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Tag_Paint);
            this.Resize += new System.EventHandler(this.Tag_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Image)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_Text;
        private System.Windows.Forms.Label label_SubText;
        private System.Windows.Forms.PictureBox pictureBox_Image;
    }
}
