/*
 * Shows a borderless, always-on-top strip of five buttons centred at the top of the primary screen
 * that stands in for a BRIRENEXUserFunc form. Clicks on the hand, message, send-file and size
 * buttons each hide this strip, show that form and call its matching handler. The strip can
 * collapse to the size button alone at its right edge, and a 500 ms timer can blink the message
 * button. Every button swaps images on hover and press. The size and send-file buttons also have
 * images for the collapsed and disabled states.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using LanguageManage;

namespace BRIRENEXSessionUserFuncDlg
{
    public partial class BRIRENEXUserFuncTopMost : Form
    {
        /// <summary>
        /// True while the strip is collapsed; ChangeMode reads it to pick the layout, and the
        /// size-button handlers read it to pick images 3 to 5 instead of 0 to 2.
        /// </summary>
        private bool _bMin;
        /// <summary>
        /// Captured once in Init with the location and size-button position, so leaving collapsed
        /// mode restores the top-centre layout.
        /// </summary>
        private Size _sizeOrg;
        private Point _ptOrg;
        private Point _ptBtnOrg;


        private Timer _flickerTimer; // Timer for flickering effect
        private int _currentFlickerState; // 0 for chat icon, 1 for no icon
        private bool _bIsFlicking; // Flag to start/stop flickering

        /// <summary>
        /// Must be assigned before any of the four click handlers runs, since each one dereferences
        /// it.
        /// </summary>
        private BRIRENEXUserFunc _BRIRENEXUserFunc;
        public BRIRENEXUserFunc BRIRENEXUserFunc
        {
            get { return _BRIRENEXUserFunc; }
            set { _BRIRENEXUserFunc = value; }
        }

     [DllImport("user32.dll", SetLastError=true)]
     static extern IntPtr FindWindowEx(IntPtr hP, IntPtr hC, string sC, string sW);

/// <summary>
/// Puts args[0] on the number button, so args needs at least one element.
/// </summary>
public BRIRENEXUserFuncTopMost(string[] args)
    {
        InitializeComponent();
        button_Num.Text = args[0];
        InitForm();
    }
    public BRIRENEXUserFuncTopMost()
        {
            InitializeComponent();
            InitForm();
        }

        protected override CreateParams CreateParams
        {
        get
        {
          CreateParams p = base.CreateParams;
          p.Style = 0x06010000; // (int) (WS_CLIPSIBLINGS | WS_CLIPCHILDREN | WS_TABSTOP)
          p.ExStyle = 0x00000108; // (int) (WS_EX_WINDOWEDGE | WS_EX_TOPMOST)

          // Parents the window to the top-level window with class Edit and this title; when none
          // exists FindWindowEx returns IntPtr.Zero and the form has no parent window.
          IntPtr hWnd = FindWindowEx(IntPtr.Zero, IntPtr.Zero, "Edit", "BRIRENEXUserFuncTopMostBand2");
          p.Parent = hWnd;

          return p;
        }
        }

        /// <summary>
        /// Must run after InitializeComponent, since it reads the designed width and size-button
        /// position. Example: a 1920-pixel screen and a 328-pixel form give X = (1920 - 328) / 2 =
        /// 796, Y = 0.
        /// </summary>
        private void Init()
        {
            _flickerTimer = new Timer();
            _flickerTimer.Interval = 500; // 500ms for flicker effect
            _flickerTimer.Tick += new EventHandler(FlickerTimerFunction);

            int nWidth;
            nWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            this.Location = new Point((nWidth - this.Width) / 2, 0);
            _sizeOrg = this.Size;
            _ptOrg = this.Location;
            _ptBtnOrg = button_ChangeSize.Location;
        }

        private void InitForm()
        {
            this.Init();

            toolTip1.InitialDelay = 200;
            toolTip1.AutoPopDelay = 10000;
            toolTip1.ReshowDelay = 200;
            toolTip1.ShowAlways = true;
            // Any language other than Chinese gets English tooltips; the number and size buttons
            // get none.
            if (ConfigurationManager.Configuration.GetLanguage() == LanguageEnum.Chinese.ToString())
            {
                toolTip1.SetToolTip(button_sendfile, "发送文件");
                toolTip1.SetToolTip(this.button_Msg, "发送消息");
                toolTip1.SetToolTip(this.button_HandsUp, "举手");
            }
            else
            {
                toolTip1.SetToolTip(button_sendfile, "Send File");
                toolTip1.SetToolTip(this.button_Msg, "Send Message");
                toolTip1.SetToolTip(this.button_HandsUp, "Hand up");
            }
        }

        private void ChangeMode()
        {
            if (_bMin)
            {
                button_Num.Visible = false;
                button_HandsUp.Visible = false;
                button_Msg.Visible = false;

                // With the 328-pixel form, 328 / 4 * 3 = 246, so moving right by 246 and shrinking
                // to 82 keeps the right edge where it was; this only lines up when starting from
                // full width.
                this.Location = new Point(this.Location.X + this.Width /4 * 3, this.Location.Y);

                this.Size = new Size(_sizeOrg.Width / 4, _sizeOrg.Height);

                // Puts the size button at x = 0, inside the 82-pixel window; the send-file button
                // at x = 192 falls outside it.
                button_ChangeSize.Location = new Point(button_Num.Location.X, button_Num.Location.Y);

            }
            else
            {
                // Uses the captured location rather than undoing the collapsed shift.
                this.Location = _ptOrg;
                this.Size =_sizeOrg;

                button_ChangeSize.Location = _ptBtnOrg;
                button_Num.Visible = true;
                button_HandsUp.Visible = true;
                button_Msg.Visible = true;
            }
        }

        private void button_HandsUp_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            BRIRENEXUserFunc.Visible = true;
            BRIRENEXUserFunc.button_HandsUp_Click(null, null);
        }

        private void button_Msg_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            BRIRENEXUserFunc.Visible = true;
            BRIRENEXUserFunc.button_Msg_Click(null, null);
        }

        private void button_sendfile_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            BRIRENEXUserFunc.Visible = true;
            BRIRENEXUserFunc.button_sendfile_Click(null, null);
        }

        private void button_ChangeSize_Click(object sender, EventArgs e)
        {
            // Toggles this strip's own layout before showing the other form and asking it to
            // change size.
            this.Visible = false;
            _bMin = !_bMin;
            ChangeMode();
            BRIRENEXUserFunc.Visible = true;
            BRIRENEXUserFunc.ChangeSize();
        }

        private void button_HandsUp_MouseDown(object sender, MouseEventArgs e)
        {
            button_HandsUp.ImageIndex = 2;
        }

        private void button_HandsUp_MouseEnter(object sender, EventArgs e)
        {
            button_HandsUp.ImageIndex = 1;
        }

        private void button_HandsUp_MouseLeave(object sender, EventArgs e)
        {
            button_HandsUp.ImageIndex = 0;
        }

        private void button_Msg_MouseDown(object sender, MouseEventArgs e)
        {
            // While blinking, hover and press images are skipped so they do not fight the timer.
            if (!_bIsFlicking)
                button_Msg.ImageIndex = 2;
        }

        private void button_Msg_MouseEnter(object sender, EventArgs e)
        {
            if (!_bIsFlicking)
                button_Msg.ImageIndex = 1;
        }

        private void button_Msg_MouseLeave(object sender, EventArgs e)
        {
            if (!_bIsFlicking)
                button_Msg.ImageIndex = 0;
        }

        private void button_ChangeSize_MouseDown(object sender, MouseEventArgs e)
        {
            // Images 0 to 2 are the up-arrow set for the full strip, 3 to 5 the down-arrow set for
            // the collapsed one.
            if (_bMin == false)
            {
                button_ChangeSize.ImageIndex = 2;
            }
            else
            {
                button_ChangeSize.ImageIndex = 5;
            }
        }

        private void button_ChangeSize_MouseEnter(object sender, EventArgs e)
        {
            if (_bMin == false)
            {
                button_ChangeSize.ImageIndex = 1;
            }
            else
            {
                button_ChangeSize.ImageIndex = 4;
            }
        }

        private void button_ChangeSize_MouseLeave(object sender, EventArgs e)
        {
            if (_bMin == false)
            {
                button_ChangeSize.ImageIndex = 0;
            }
            else
            {
                button_ChangeSize.ImageIndex = 3;
            }
        }

        private void button_sendfile_MouseDown(object sender, MouseEventArgs e)
        {
            button_sendfile.ImageIndex = 2;
        }

        private void button_sendfile_MouseEnter(object sender, EventArgs e)
        {
            button_sendfile.ImageIndex = 1;
        }

        private void button_sendfile_MouseLeave(object sender, EventArgs e)
        {
            button_sendfile.ImageIndex = 0;
        }

        private void button_sendfile_EnabledChanged(object sender, EventArgs e)
        {
            // Image 3 shows the disabled look; re-enabling returns to the normal image.
            if (button_sendfile.Enabled)
                button_sendfile.ImageIndex = 0;
            else
                button_sendfile.ImageIndex = 3;
        }

        /// <summary>
        /// Forces the full layout whatever the current state.
        /// </summary>
        public void SetMaxSize()
        {
            _bMin = false;
            this.ChangeMode();
        }

        /// <summary>
        /// Toggles the layout only, without hiding this form or calling BRIRENEXUserFunc as the
        /// size click does.
        /// </summary>
        public void ChangeSize()
        {
            _bMin = !_bMin;
            this.ChangeMode();
        }

        public void SetMsgBtnFlicker(bool enable)
        {
            _bIsFlicking = enable;
            if (_bIsFlicking)
                _flickerTimer.Start();
            else
            {
                _flickerTimer.Stop();
                button_Msg.ImageIndex = 0;
            }
            // Resetting to 0 makes the first tick after enabling hide the icon.
            _currentFlickerState = 0; // Reset state
        }

        // Timer function for flickering effect
        private void FlickerTimerFunction(object o, EventArgs e)
        {
            if (_currentFlickerState == 0)
            {
                // Index -1 shows no image; at 500 ms per tick the icon hides and returns once per
                // second.
                button_Msg.ImageIndex = -1; // Clear image index
                _currentFlickerState = 1;
            }
            else
            {
                button_Msg.ImageIndex = 0;
                _currentFlickerState = 0; // Switch back to chat icon
            }
        }

        private void BRIRENEXUserFuncTopMost_Load(object sender, EventArgs e)
        {
            // Applies _bMin, which is false unless ChangeSize ran first, so the form first appears
            // at full layout.
            this.ChangeMode();
        }
    }
}
