namespace BRIRENEXSessionUserFuncDlg
{
    partial class BRIRENEXUserFunc
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button button_HandsUp;
        private System.Windows.Forms.Button button_Msg;
        private System.Windows.Forms.Button button_sendfile;
        private System.Windows.Forms.Label label_HandsUp;
        private System.Windows.Forms.Label label_File;
        private System.Windows.Forms.Panel panel_Msg;
        private System.Windows.Forms.ListBox listBox_Msg;
        private System.Windows.Forms.TextBox textBox_Msg;
        private System.Windows.Forms.Button button_Send;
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
            this.button_HandsUp = new System.Windows.Forms.Button();
            this.button_Msg = new System.Windows.Forms.Button();
            this.button_sendfile = new System.Windows.Forms.Button();
            this.label_HandsUp = new System.Windows.Forms.Label();
            this.label_File = new System.Windows.Forms.Label();
            this.panel_Msg = new System.Windows.Forms.Panel();
            this.listBox_Msg = new System.Windows.Forms.ListBox();
            this.textBox_Msg = new System.Windows.Forms.TextBox();
            this.button_Send = new System.Windows.Forms.Button();
            this.panel_Msg.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_HandsUp
            // 
            this.button_HandsUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_HandsUp.ForeColor = System.Drawing.Color.White;
            this.button_HandsUp.Location = new System.Drawing.Point(64, 0);
            this.button_HandsUp.Name = "button_HandsUp";
            this.button_HandsUp.Size = new System.Drawing.Size(64, 42);
            this.button_HandsUp.TabIndex = 0;
            this.button_HandsUp.Text = "Hand up";
            this.button_HandsUp.Click += new System.EventHandler(this.button_HandsUp_Click);
            // 
            // button_Msg
            // 
            this.button_Msg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Msg.ForeColor = System.Drawing.Color.White;
            this.button_Msg.Location = new System.Drawing.Point(128, 0);
            this.button_Msg.Name = "button_Msg";
            this.button_Msg.Size = new System.Drawing.Size(64, 42);
            this.button_Msg.TabIndex = 1;
            this.button_Msg.Text = "Message";
            this.button_Msg.Click += new System.EventHandler(this.button_Msg_Click);
            // 
            // button_sendfile
            // 
            this.button_sendfile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_sendfile.ForeColor = System.Drawing.Color.White;
            this.button_sendfile.Location = new System.Drawing.Point(192, 0);
            this.button_sendfile.Name = "button_sendfile";
            this.button_sendfile.Size = new System.Drawing.Size(64, 42);
            this.button_sendfile.TabIndex = 2;
            this.button_sendfile.Text = "Send File";
            this.button_sendfile.Click += new System.EventHandler(this.button_sendfile_Click);
            // 
            // label_HandsUp
            // 
            this.label_HandsUp.ForeColor = System.Drawing.Color.White;
            this.label_HandsUp.Location = new System.Drawing.Point(8, 48);
            this.label_HandsUp.Name = "label_HandsUp";
            this.label_HandsUp.Size = new System.Drawing.Size(312, 16);
            this.label_HandsUp.Text = "Hand raised";
            this.label_HandsUp.Visible = false;
            // 
            // label_File
            // 
            this.label_File.AutoEllipsis = true;
            this.label_File.ForeColor = System.Drawing.Color.White;
            this.label_File.Location = new System.Drawing.Point(8, 66);
            this.label_File.Name = "label_File";
            this.label_File.Size = new System.Drawing.Size(312, 16);
            // 
            // panel_Msg
            // 
            this.panel_Msg.Controls.Add(this.listBox_Msg);
            this.panel_Msg.Controls.Add(this.textBox_Msg);
            this.panel_Msg.Controls.Add(this.button_Send);
            this.panel_Msg.Location = new System.Drawing.Point(0, 86);
            this.panel_Msg.Name = "panel_Msg";
            this.panel_Msg.Size = new System.Drawing.Size(328, 160);
            this.panel_Msg.Visible = false;
            // 
            // listBox_Msg
            // 
            this.listBox_Msg.BackColor = System.Drawing.SystemColors.Window;
            this.listBox_Msg.Location = new System.Drawing.Point(8, 0);
            this.listBox_Msg.Name = "listBox_Msg";
            this.listBox_Msg.Size = new System.Drawing.Size(312, 120);
            this.listBox_Msg.TabIndex = 3;
            // 
            // textBox_Msg
            // 
            this.textBox_Msg.Location = new System.Drawing.Point(8, 128);
            this.textBox_Msg.Name = "textBox_Msg";
            this.textBox_Msg.Size = new System.Drawing.Size(248, 21);
            this.textBox_Msg.TabIndex = 4;
            // 
            // button_Send
            // 
            this.button_Send.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Send.ForeColor = System.Drawing.Color.White;
            this.button_Send.Location = new System.Drawing.Point(262, 127);
            this.button_Send.Name = "button_Send";
            this.button_Send.Size = new System.Drawing.Size(58, 23);
            this.button_Send.TabIndex = 5;
            this.button_Send.Text = "Send";
            this.button_Send.Click += new System.EventHandler(this.button_Send_Click);
            // 
            // BRIRENEXUserFunc
            // 
            this.AcceptButton = this.button_Send;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.ClientSize = new System.Drawing.Size(328, 250);
            this.Controls.Add(this.panel_Msg);
            this.Controls.Add(this.label_File);
            this.Controls.Add(this.label_HandsUp);
            this.Controls.Add(this.button_sendfile);
            this.Controls.Add(this.button_Msg);
            this.Controls.Add(this.button_HandsUp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "BRIRENEXUserFunc";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "BRIRENEXUserFunc";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BRIRENEXUserFunc_FormClosing);
            this.panel_Msg.ResumeLayout(false);
            this.panel_Msg.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
