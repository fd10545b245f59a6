/*
 * Wraps a progress bar, a title label and two head/end label pairs behind designer-visible
 * properties, each reading and writing the matching child control. Used and Total feed the bar's
 * Value and Maximum, while the text properties pass straight through to labels.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CustomControlLibrary.Combinatio;
using CustomControlLibrary.Base;

namespace CustomControlLibrary.Combinatio
{
    public partial class MemoryInfo : UserControl
    {
        /// <summary>
        /// The value is stored in _used and also pushed to the bar, so the getter returns what was
        /// set rather than reading it back from the bar.
        /// </summary>
        [DefaultValue(0), Category("MemoryInfo"), Description("已经使用的内存")]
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

        [DefaultValue(100), Category("MemoryInfo"), Description("总内存")]
        public ulong Total
        {
            // Total changes only the bar's Maximum and leaves its Minimum at the designer's 0.
            // Like Used, it is also stored in its own field.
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

        /// <summary>
        /// Overriding Text sends the control's own caption to label_Text, so every read and write
        /// goes to that label. Browsable(true) shows it in the designer grid.
        /// </summary>
        [DefaultValue(""), Category("MemoryInfo"), Description("文本"), Browsable(true)]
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

        /// <summary>
        /// UsedText and AvailableText set the head part of each label pair, and UsedValue and
        /// AvailableValue set the end part.
        /// </summary>
        [DefaultValue(""), Category("MemoryInfo"), Description("已使用文本")]
        public string UsedText
        {
            set
            {
                doubleLabel_Used.HeadText = value;
            }
            get
            {
                return doubleLabel_Used.HeadText;
            }
        }

        [DefaultValue(""), Category("MemoryInfo"), Description("已使用")]
        public string UsedValue
        {
            set
            {
                doubleLabel_Used.EndText = value;
            }
            get
            {
                return doubleLabel_Used.EndText;
            }
        }

        [DefaultValue(""), Category("MemoryInfo"), Description("可用文本")]
        public string AvailableText
        {
            set
            {
                doubleLabel_Available.HeadText = value;
            }
            get
            {
                return doubleLabel_Available.HeadText;
            }
        }

        [DefaultValue(""), Category("MemoryInfo"), Description("可用")]
        public string AvailableValue
        {
            set
            {
                doubleLabel_Available.EndText = value;
            }
            get
            {
                return doubleLabel_Available.EndText;
            }
        }

        /// <summary>
        /// The starting values 10 and 100 match the designer's bar Value and Maximum, so the fields
        /// and the bar agree until the first set.
        /// </summary>
        private ulong _used = 10;
        private ulong _total = 100;

        public MemoryInfo()
        {
            InitializeComponent();
        }

        private void Caculate()
        {
            doubleLabel_Used.EndText = "66GB";
            doubleLabel_Available.EndText = "6GB";
        }

        private void MemoryInfo_Resize(object sender, EventArgs e)
        {
        }
    }
}
