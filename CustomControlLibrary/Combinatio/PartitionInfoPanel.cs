/*
 * Shows one partition as an icon, a title, a progress bar and an info line, with properties
 * forwarding to those children. DriveName is held only in a field, and it is the key
 * DiskInfoPanel.Add sorts panels by.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CustomControlLibrary.Combinatio;

namespace CustomControlLibrary.Combinatio
{
    public partial class PartitionInfoPanel : UserControl
    {
        /// <summary>
        /// Used is stored in _used and also pushed to the bar's Value. Total does the same for the
        /// bar's Maximum.
        /// </summary>
        [DefaultValue(0),Category("DiskInfo"), Description("已经使用的空间")]
        public ulong Used
        {
            set
            {
                _used = value;
                linearProgressBar1.Value = _used;
            }
            get
            {
                return _used;
            }
        }

        [DefaultValue(100), Category("DiskInfo"), Description("总空间")]
        public ulong Total
        {
            set
            {
                _total = value;
                linearProgressBar1.Maximum = _total;
            }
            get
            {
                return _total;
            }
        }

        [DefaultValue(""), Category("DiskInfo"), Description("文本"), Browsable(true)]
        public override string Text
        {
            set
            {
                label_Text.Text = value;
            }
            get
            {
                return label_Text.Text;
            }
        }

        [DefaultValue(""), Category("DiskInfo"), Description("磁盘具体使用情况"), Browsable(true)]
        public string Info
        {
            set
            {
                label_Info.Text = value;
            }
            get
            {
                return label_Info.Text;
            }
        }

        /// <summary>
        /// The icon goes to a picture box in Zoom mode, so an image of any size is scaled to fit
        /// the 36 by 36 box while keeping its aspect ratio.
        /// </summary>
        [DefaultValue(null), Category("DiskInfo"), Description("图标"), Browsable(true)]
        public Image Image
        {
            set
            {
                pictureBox_Image.Image = value;
            }
            get
            {
                return pictureBox_Image.Image;
            }
        }

        public string DriveName
        {
            set
            {
                _driveName = value;
            }
            get
            {
                return _driveName;
            }
        }

        private ulong _used = 10;
        private ulong _total = 100;
        /// <summary>
        /// An empty drive name compares below any non-empty one in DiskInfoPanel.Add, so a panel
        /// added without a name goes before all named ones.
        /// </summary>
        private string _driveName = "";

        public PartitionInfoPanel()
        {
            InitializeComponent();
        }
    }
}
