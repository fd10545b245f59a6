/*
 * Groups a CPU ring gauge and the memory and session blocks under a header tag, and keeps the
 * header as wide as the panel.
 */
using System;
using System.Windows.Forms;
using MyImage = CustomControlLibrary.Properties.Resources;
namespace CustomControlLibrary.Combinatio
{
    /// <summary>
    /// 实时信息模块
    /// </summary>
    public partial class RealtimeInfoPanel : UserControl
    {
        public RealtimeInfoPanel()
        {
            InitializeComponent();
        }

        private void RealtimeInfoPanel_Resize(object sender, EventArgs e)
        {
            // At client width 800 with margins 3 and 3, the tag becomes 794 wide.
            tag_RealtimeInfo.Width = this.ClientRectangle.Width - tag_RealtimeInfo.Margin.Left - tag_RealtimeInfo.Margin.Right;
        }
    }
}
