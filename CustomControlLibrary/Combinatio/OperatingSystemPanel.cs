/*
 * Shows operating system details as a header tag over four detail rows, and widens the header and
 * name rows when the panel's size changes.
 */
using System;
using System.Windows.Forms;
using MyImage = CustomControlLibrary.Properties.Resources;
namespace CustomControlLibrary.Combinatio
{
    /// <summary>
    /// 操作系统信息模块
    /// </summary>
    public partial class OperatingSystemPanel : UserControl
    {
        public OperatingSystemPanel()
        {
            InitializeComponent();
        }

        private void OperatingSystemPanel_SizeChanged(object sender, EventArgs e)
        {
            // At client width 800 with margins 3 and 3, the header becomes 794 wide.
            tag_OperatingSystem.Width = this.ClientRectangle.Width - tag_OperatingSystem.Margin.Left - tag_OperatingSystem.Margin.Right;
            // Subtracts the row's Left position, not its left margin: at width 800 with Left 22
            // and right margin 3, the width is 775.
            tag_OperatingSystemName.Width = this.ClientRectangle.Width - tag_OperatingSystemName.Margin.Right - tag_OperatingSystemName.Left;
        }
    }
}
