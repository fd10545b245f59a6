namespace CustomControlLibrary.Combinatio
{
    partial class SessionInfo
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
            this.doubleLabel_LogonUserCount = new CustomControlLibrary.Base.DoubleLabel();
            this.doubleLabel_ServerRuntime = new CustomControlLibrary.Base.DoubleLabel();
            this.SuspendLayout();
            // 
            // doubleLabel_LogonUserCount
            // 
            this.doubleLabel_LogonUserCount.BackColor = System.Drawing.Color.Transparent;
            this.doubleLabel_LogonUserCount.Font = new System.Drawing.Font("汉仪细圆简", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.doubleLabel_LogonUserCount.Location = new System.Drawing.Point(3, 22);
            this.doubleLabel_LogonUserCount.Name = "doubleLabel_LogonUserCount";
            this.doubleLabel_LogonUserCount.Size = new System.Drawing.Size(237, 16);
            this.doubleLabel_LogonUserCount.TabIndex = 0;
            // 
            // doubleLabel_ServerRuntime
            // 
            this.doubleLabel_ServerRuntime.BackColor = System.Drawing.Color.Transparent;
            this.doubleLabel_ServerRuntime.Font = new System.Drawing.Font("汉仪细圆简", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.doubleLabel_ServerRuntime.Location = new System.Drawing.Point(3, 3);
            this.doubleLabel_ServerRuntime.Name = "doubleLabel_ServerRuntime";
            this.doubleLabel_ServerRuntime.Size = new System.Drawing.Size(237, 16);
            this.doubleLabel_ServerRuntime.TabIndex = 0;
            // 
            // SessionInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.doubleLabel_LogonUserCount);
            this.Controls.Add(this.doubleLabel_ServerRuntime);
            this.Name = "SessionInfo";
            this.Size = new System.Drawing.Size(243, 44);
            this.Resize += new System.EventHandler(this.SessionInfo_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private CustomControlLibrary.Base.DoubleLabel doubleLabel_ServerRuntime;
        private CustomControlLibrary.Base.DoubleLabel doubleLabel_LogonUserCount;
    }
}
