/*
 * Shows two pieces of text on one line, with one label docked to the left edge and one to the
 * right, leaving the gap between them empty. HeadText and EndText pass straight through to those
 * labels, so callers and the Windows Forms designer set the text without reaching the private
 * labels.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CustomControlLibrary.Base
{
    /// <summary>
    /// 头尾文本控件
    /// </summary>
    public partial class DoubleLabel : UserControl
    {
        #region 属性
        /// <summary>
        /// 头文本
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("DoubleLabel")]
        [Description("头文本")]
        public string HeadText
        {
            get
            {
                return label_Head.Text;
            }
            set
            {
                // Assigns only when the text differs, so setting the same string again leaves the
                // label untouched.
                if (value != label_Head.Text)
                {
                    label_Head.Text = value;
                }
            }
        }

        /// <summary>
        /// 尾文本
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("DoubleLabel")]
        [Description("尾文本")]
        public string EndText
        {
            get
            {
                return label_End.Text;
            }
            set
            {
                // Same guard as HeadText: an equal string is not assigned again.
                if (value != label_End.Text)
                {
                    label_End.Text = value;
                }
            }
        }

        #endregion
        /// <summary>
        /// InitializeComponent must run before HeadText or EndText is used, because both read and
        /// write the labels it creates.
        /// </summary>
        public DoubleLabel()
        {
            InitializeComponent();
        }
    }
}
