using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValraNia
{
    /// <summary>
    /// Top-most Yes/No prompt. Yes raises ClickYes; both buttons and the close box only hide it,
    /// so the same instance is shown again by the next ShowMessage.
    /// </summary>
    public class ManageMessageBoxDlg : Form
    {
        /// <summary>
        /// Raised only by Yes, and only after the dialog is already hidden.
        /// </summary>
        public event Action ClickYes;

        private System.Windows.Forms.Label label_Message;
        private System.Windows.Forms.Button button_Yes;
        private System.Windows.Forms.Button button_No;

        public ManageMessageBoxDlg()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label_Message = new System.Windows.Forms.Label();
            this.button_Yes = new System.Windows.Forms.Button();
            this.button_No = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // label_Message
            this.label_Message.Location = new System.Drawing.Point(12, 12);
            this.label_Message.Name = "label_Message";
            this.label_Message.Size = new System.Drawing.Size(296, 60);
            this.label_Message.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // button_Yes
            this.button_Yes.Location = new System.Drawing.Point(60, 84);
            this.button_Yes.Name = "button_Yes";
            this.button_Yes.Size = new System.Drawing.Size(80, 24);
            this.button_Yes.TabIndex = 0;
            this.button_Yes.Text = "是";
            this.button_Yes.UseVisualStyleBackColor = true;
            this.button_Yes.Click += new System.EventHandler(this.button_Yes_Click);
            // button_No
            this.button_No.Location = new System.Drawing.Point(180, 84);
            this.button_No.Name = "button_No";
            this.button_No.Size = new System.Drawing.Size(80, 24);
            this.button_No.TabIndex = 1;
            this.button_No.Text = "否";
            this.button_No.UseVisualStyleBackColor = true;
            this.button_No.Click += new System.EventHandler(this.button_No_Click);
            // ManageMessageBoxDlg
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 120);
            this.Controls.Add(this.button_No);
            this.Controls.Add(this.button_Yes);
            this.Controls.Add(this.label_Message);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ManageMessageBoxDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "屏幕广播";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ManageMessageBoxDlg_FormClosing);
            this.ResumeLayout(false);
        }

        public void ShowMessage(string strMessage)
        {
            this.label_Message.Text = strMessage;
            this.Show();
            this.Activate();
        }

        private void button_Yes_Click(object sender, EventArgs e)
        {
            // Hide runs before ClickYes, so a handler that shows the dialog again is not undone by
            // this hide.
            this.Hide();
            if (this.ClickYes != null)
            {
                this.ClickYes();
            }
        }

        private void button_No_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Only user closes are turned into a hide. Closes from code or system shutdown go through
        /// and end the instance.
        /// </summary>
        private void ManageMessageBoxDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
