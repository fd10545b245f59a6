using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BRIRENEXSessionUserFuncDlg
{
    /// <summary>
    /// The full panel behind the topmost strip: hand up, the message view with its chat history,
    /// the file chosen to send, collapsed and expanded in step with the strip.
    /// </summary>
    public partial class BRIRENEXUserFunc : Form
    {
        /// <summary>
        /// True while the panel is collapsed to its button row.
        /// </summary>
        private bool _bMin;
        /// <summary>
        /// The full client size is saved once in the constructor, and expanding always returns to
        /// it.
        /// </summary>
        private Size _sizeOrg;

        private bool _bHandsUp;
        private List<ChatMsg> _listChatMsg = new List<ChatMsg>();

        public BRIRENEXUserFunc()
        {
            InitializeComponent();

            // Centred at the top of the primary screen, like the strip.
            int nWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            this.Location = new Point((nWidth - this.Width) / 2, 0);
            _sizeOrg = this.ClientSize;
        }

        public void button_HandsUp_Click(object sender, EventArgs e)
        {
            // Each click raises or lowers the hand.
            _bHandsUp = !_bHandsUp;
            label_HandsUp.Visible = _bHandsUp;
        }

        public void button_Msg_Click(object sender, EventArgs e)
        {
            panel_Msg.Visible = true;
            textBox_Msg.Focus();
        }

        public void button_sendfile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    label_File.Text = dlg.FileName;
            }
        }

        public void ChangeSize()
        {
            // This flag is kept apart from the strip's own flag. The strip calls this once per
            // toggle, and that call is what keeps the two in step.
            _bMin = !_bMin;
            if (_bMin)
            {
                // Only the button row stays.
                this.ClientSize = new Size(_sizeOrg.Width, button_HandsUp.Bottom);
            }
            else
            {
                this.ClientSize = _sizeOrg;
            }
        }

        private void button_Send_Click(object sender, EventArgs e)
        {
            // An empty box adds nothing, but text made only of spaces is still added.
            if (textBox_Msg.Text.Length == 0)
                return;

            // Sent here, so not by HManager.
            ChatMsg msg = new ChatMsg(DateTime.Now.ToString("HH:mm:ss"), textBox_Msg.Text, false);
            _listChatMsg.Add(msg);
            // Each entry reads like "14:05:09 Me: hello" with a 24-hour clock. The text is kept
            // both in _listChatMsg and in the list box.
            listBox_Msg.Items.Add(msg.Time + (msg.HManagerSent ? " HManager: " : " Me: ") + msg.Msg);
            textBox_Msg.Clear();
        }

        private void BRIRENEXUserFunc_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The strip keeps handing clicks to this panel, so closing only hides it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                // Other close reasons, such as Windows shutting down or Application.Exit, are not
                // cancelled.
                this.Visible = false;
            }
        }
    }
}
