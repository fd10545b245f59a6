using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValraNia
{
    /// <summary>
    /// Full-screen top-most cover shown while the service locks the user's screen, with the hint
    /// the service sent. One instance is reused across locks.
    /// </summary>
    public class LockScreenForm : Form
    {
        private System.Windows.Forms.Label label_Hint;

        public LockScreenForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label_Hint = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // label_Hint
            this.label_Hint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_Hint.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 24F);
            this.label_Hint.ForeColor = System.Drawing.Color.White;
            this.label_Hint.Name = "label_Hint";
            this.label_Hint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // LockScreenForm
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label_Hint);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LockScreenForm";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LockScreenForm_FormClosing);
            this.ResumeLayout(false);
        }

        private void LockScreenForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only StopLockScreen ends the lock; the user cannot close it.
            e.Cancel = (e.CloseReason == CloseReason.UserClosing);
        }

        public void SetHint(string strHint)
        {
            this.label_Hint.Text = strHint;
        }

        /// <summary>
        /// Activate after Show gives the cover focus as well as bringing it on top.
        /// </summary>
        public void StartLockScreen()
        {
            this.Show();
            this.Activate();
        }

        /// <summary>
        /// Hiding keeps the instance for the next StartLockScreen. A close from code passes the
        /// FormClosing check and would end it.
        /// </summary>
        public void StopLockScreen()
        {
            this.Hide();
        }
    }
}
