/*
 * Holds a header tag above a flow panel; callers put network entries in through Add and Remove,
 * and the panel stacks them top-down in one column without wrapping.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MyImage = CustomControlLibrary.Properties.Resources;
namespace CustomControlLibrary.Combinatio
{
    /// <summary>
    ///  网络信息模块
    /// </summary>
    public partial class NetworkInfoPanel : UserControl
    {
        public void Add(Control value)
        {
            flowLayoutPanel_NetworkInfo.Controls.Add(value);
        }
        public void Remove(Control value)
        {
            flowLayoutPanel_NetworkInfo.Controls.Remove(value);
        }
        public NetworkInfoPanel()
        {
            InitializeComponent();
        }
        private void NetworkInfoPanel_Layout(object sender, LayoutEventArgs e)
        {
        }
    }
}
