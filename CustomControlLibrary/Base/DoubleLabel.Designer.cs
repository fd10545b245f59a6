namespace CustomControlLibrary.Base
{
    partial class DoubleLabel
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
            this.label_Head = new System.Windows.Forms.Label();
            this.label_End = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_Head
            // 
            this.label_Head.AutoSize = true;
            this.label_Head.Dock = System.Windows.Forms.DockStyle.Left;
            this.label_Head.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label_Head.Location = new System.Drawing.Point(0, 0);
            this.label_Head.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label_Head.Name = "label_Head";
            this.label_Head.Size = new System.Drawing.Size(0, 17);
            this.label_Head.TabIndex = 0;
            // 
            // label_End
            // 
            this.label_End.AutoSize = true;
            this.label_End.Dock = System.Windows.Forms.DockStyle.Right;
            this.label_End.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label_End.Location = new System.Drawing.Point(316, 0);
            this.label_End.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.label_End.Name = "label_End";
            this.label_End.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label_End.Size = new System.Drawing.Size(0, 17);
            this.label_End.TabIndex = 1;
            // 
            // DoubleLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label_End);
            this.Controls.Add(this.label_Head);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DoubleLabel";
            this.Size = new System.Drawing.Size(316, 21);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Head;
        private System.Windows.Forms.Label label_End;
    }
}
