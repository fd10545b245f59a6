namespace BRIRENEXSessionUserFuncDlg
{
    partial class BRIRENEXUserFuncTopMost
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button button_Num;
        private System.Windows.Forms.Button button_Msg;
        private System.Windows.Forms.Button button_HandsUp;
        private System.Windows.Forms.Button button_ChangeSize;
        private System.Windows.Forms.ImageList imageList_Hand;
        private System.Windows.Forms.ImageList imageList_Msg;
        private System.Windows.Forms.ImageList imageList_Arrow;
        private System.Windows.Forms.ImageList imageList_SendFile;
        private System.Windows.Forms.Button button_sendfile;
        private System.Windows.Forms.ToolTip toolTip1;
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BRIRENEXUserFuncTopMost));
            this.button_Num = new System.Windows.Forms.Button();
            this.button_Msg = new System.Windows.Forms.Button();
            this.imageList_Msg = new System.Windows.Forms.ImageList(this.components);
            this.button_HandsUp = new System.Windows.Forms.Button();
            this.imageList_Hand = new System.Windows.Forms.ImageList(this.components);
            this.button_ChangeSize = new System.Windows.Forms.Button();
            this.imageList_Arrow = new System.Windows.Forms.ImageList(this.components);
            this.imageList_SendFile = new System.Windows.Forms.ImageList(this.components);
            this.button_sendfile = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // button_Num
            // 
            this.button_Num.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_Num.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_Num.FlatAppearance.BorderSize = 0;
            this.button_Num.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_Num.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_Num.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Num.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_Num.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.button_Num.Location = new System.Drawing.Point(0, 0);
            this.button_Num.Name = "button_Num";
            this.button_Num.Size = new System.Drawing.Size(64, 42);
            this.button_Num.TabIndex = 0;
            this.button_Num.Text = "C20";
            this.button_Num.UseVisualStyleBackColor = false;
            // 
            // button_Msg
            // 
            this.button_Msg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_Msg.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_Msg.FlatAppearance.BorderSize = 0;
            this.button_Msg.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_Msg.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_Msg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Msg.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_Msg.ForeColor = System.Drawing.Color.White;
            this.button_Msg.ImageIndex = 0;
            this.button_Msg.ImageList = this.imageList_Msg;
            this.button_Msg.Location = new System.Drawing.Point(128, 0);
            this.button_Msg.Name = "button_Msg";
            this.button_Msg.Size = new System.Drawing.Size(64, 42);
            this.button_Msg.TabIndex = 1;
            this.button_Msg.UseVisualStyleBackColor = false;
            this.button_Msg.Click += new System.EventHandler(this.button_Msg_Click);
            this.button_Msg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_Msg_MouseDown);
            this.button_Msg.MouseEnter += new System.EventHandler(this.button_Msg_MouseEnter);
            this.button_Msg.MouseLeave += new System.EventHandler(this.button_Msg_MouseLeave);
            // 
            // imageList_Msg
            // 
            this.imageList_Msg.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_Msg.ImageStream")));
            this.imageList_Msg.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_Msg.Images.SetKeyName(0, "消息.png");
            this.imageList_Msg.Images.SetKeyName(1, "消息hover.png");
            this.imageList_Msg.Images.SetKeyName(2, "消息press.png");
            // 
            // button_HandsUp
            // 
            this.button_HandsUp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_HandsUp.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_HandsUp.FlatAppearance.BorderSize = 0;
            this.button_HandsUp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_HandsUp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_HandsUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_HandsUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_HandsUp.ForeColor = System.Drawing.Color.White;
            this.button_HandsUp.ImageIndex = 0;
            this.button_HandsUp.ImageList = this.imageList_Hand;
            this.button_HandsUp.Location = new System.Drawing.Point(64, 0);
            this.button_HandsUp.Name = "button_HandsUp";
            this.button_HandsUp.Size = new System.Drawing.Size(64, 42);
            this.button_HandsUp.TabIndex = 2;
            this.button_HandsUp.UseVisualStyleBackColor = false;
            this.button_HandsUp.Click += new System.EventHandler(this.button_HandsUp_Click);
            this.button_HandsUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_HandsUp_MouseDown);
            this.button_HandsUp.MouseEnter += new System.EventHandler(this.button_HandsUp_MouseEnter);
            this.button_HandsUp.MouseLeave += new System.EventHandler(this.button_HandsUp_MouseLeave);
            // 
            // imageList_Hand
            // 
            this.imageList_Hand.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_Hand.ImageStream")));
            this.imageList_Hand.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_Hand.Images.SetKeyName(0, "举手.png");
            this.imageList_Hand.Images.SetKeyName(1, "handhover.png");
            this.imageList_Hand.Images.SetKeyName(2, "handpress.png");
            // 
            // button_ChangeSize
            // 
            this.button_ChangeSize.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_ChangeSize.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_ChangeSize.FlatAppearance.BorderSize = 0;
            this.button_ChangeSize.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_ChangeSize.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_ChangeSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_ChangeSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_ChangeSize.ForeColor = System.Drawing.Color.White;
            this.button_ChangeSize.ImageIndex = 0;
            this.button_ChangeSize.ImageList = this.imageList_Arrow;
            this.button_ChangeSize.Location = new System.Drawing.Point(256, 0);
            this.button_ChangeSize.Name = "button_ChangeSize";
            this.button_ChangeSize.Size = new System.Drawing.Size(64, 42);
            this.button_ChangeSize.TabIndex = 3;
            this.button_ChangeSize.UseVisualStyleBackColor = false;
            this.button_ChangeSize.Click += new System.EventHandler(this.button_ChangeSize_Click);
            this.button_ChangeSize.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_ChangeSize_MouseDown);
            this.button_ChangeSize.MouseEnter += new System.EventHandler(this.button_ChangeSize_MouseEnter);
            this.button_ChangeSize.MouseLeave += new System.EventHandler(this.button_ChangeSize_MouseLeave);
            // 
            // imageList_Arrow
            // 
            this.imageList_Arrow.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_Arrow.ImageStream")));
            this.imageList_Arrow.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_Arrow.Images.SetKeyName(0, "向上.png");
            this.imageList_Arrow.Images.SetKeyName(1, "向上hover.png");
            this.imageList_Arrow.Images.SetKeyName(2, "收缩press.png");
            this.imageList_Arrow.Images.SetKeyName(3, "向下.png");
            this.imageList_Arrow.Images.SetKeyName(4, "向下hover.png");
            this.imageList_Arrow.Images.SetKeyName(5, "向下press.png");
            // 
            // imageList_SendFile
            // 
            this.imageList_SendFile.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_SendFile.ImageStream")));
            this.imageList_SendFile.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_SendFile.Images.SetKeyName(0, "发送文件.png");
            this.imageList_SendFile.Images.SetKeyName(1, "发送文件-hover.png");
            this.imageList_SendFile.Images.SetKeyName(2, "发送文件-press.png");
            this.imageList_SendFile.Images.SetKeyName(3, "不能发送文件.png");
            // 
            // button_sendfile
            // 
            this.button_sendfile.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_sendfile.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_sendfile.FlatAppearance.BorderSize = 0;
            this.button_sendfile.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_sendfile.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.button_sendfile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_sendfile.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_sendfile.ForeColor = System.Drawing.Color.White;
            this.button_sendfile.ImageIndex = 0;
            this.button_sendfile.ImageList = this.imageList_SendFile;
            this.button_sendfile.Location = new System.Drawing.Point(192, 0);
            this.button_sendfile.Name = "button_sendfile";
            this.button_sendfile.Size = new System.Drawing.Size(64, 42);
            this.button_sendfile.TabIndex = 4;
            this.button_sendfile.TabStop = false;
            this.button_sendfile.UseVisualStyleBackColor = false;
            this.button_sendfile.EnabledChanged += new System.EventHandler(this.button_sendfile_EnabledChanged);
            this.button_sendfile.Click += new System.EventHandler(this.button_sendfile_Click);
            this.button_sendfile.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_sendfile_MouseDown);
            this.button_sendfile.MouseEnter += new System.EventHandler(this.button_sendfile_MouseEnter);
            this.button_sendfile.MouseLeave += new System.EventHandler(this.button_sendfile_MouseLeave);
            // 
            // BRIRENEXUserFuncTopMost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.ClientSize = new System.Drawing.Size(328, 43);
            this.Controls.Add(this.button_sendfile);
            this.Controls.Add(this.button_ChangeSize);
            this.Controls.Add(this.button_HandsUp);
            this.Controls.Add(this.button_Msg);
            this.Controls.Add(this.button_Num);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "BRIRENEXUserFuncTopMost";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.BRIRENEXUserFuncTopMost_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
