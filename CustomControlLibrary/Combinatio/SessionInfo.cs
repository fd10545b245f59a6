/*
 * Shows two caption-and-value rows, server running time and logged-on user count, each held by a
 * DoubleLabel. The four string properties store nothing themselves. Each one reads and writes the
 * head or end text of one of the two labels, so the designer and callers can set captions and
 * values without reaching the private labels. The caption sits at the left of its row and the
 * value at the right.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CustomControlLibrary.Combinatio
{
    /// <summary>
    /// 会话信息
    /// </summary>
    public partial class SessionInfo : UserControl
    {
        #region 属性
        /// <summary>
        /// 会话运行时间文本
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Category("SessionInfo")]
        [Description("服务器运行时间文本")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ServerTuntimeText
        {
            // The caption goes to the head text of the runtime row, which is docked to the left.
            get { return doubleLabel_ServerRuntime.HeadText; }
            set { doubleLabel_ServerRuntime.HeadText = value; }
        }
        /// <summary>
        /// 会话运行时间
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Category("SessionInfo")]
        [Description("服务器运行时间")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ServerTuntimeValue
        {
            // The value goes to the end text, which is docked to the right, so it lines up at the
            // row's right edge.
            get { return doubleLabel_ServerRuntime.EndText; }
            set { doubleLabel_ServerRuntime.EndText = value; }
        }
        /// <summary>
        /// 登录用户数文本
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Category("SessionInfo")]
        [Description("已登录用户数文本")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string LogonUserCountText
        {
            // The caption goes to the head text of the user-count row.
            get { return doubleLabel_LogonUserCount.HeadText; }
            set { doubleLabel_LogonUserCount.HeadText = value; }
        }
        /// <summary>
        /// 登录用户数
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Category("SessionInfo")]
        [Description("已登录用户数")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string LogonUserCountValue
        {
            // The count is a string, so any text shown here is passed through as given, with no
            // number check.
            get { return doubleLabel_LogonUserCount.EndText; }
            set
            {
                doubleLabel_LogonUserCount.EndText = value;
            }
        }
        #endregion
        /// <summary>
        /// The properties depend on the labels that InitializeComponent creates, so it must run
        /// first; the containing panel's designer code sets them after construction.
        /// </summary>
        public SessionInfo()
        {
            InitializeComponent();
        }

        private void SessionInfo_Resize(object sender, EventArgs e)
        {
        }
    }
}
