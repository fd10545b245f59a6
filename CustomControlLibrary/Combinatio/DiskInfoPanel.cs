/*
 * Keeps partition panels in a flow panel ordered by DriveName. Add walks the current children and
 * stops at the first whose name sorts after the new one, then inserts there through Extern.Insert
 * or appends when none does. Remove just detaches the control.
 */
using CustomControlLibrary.Combinatio;
using CustomControlLibrary.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CustomControlLibrary.Combinatio
{
    public partial class DiskInfoPanel : UserControl
    {
        public DiskInfoPanel()
        {
            InitializeComponent();
        }

        private void DiskInfoPanel_Resize(object sender, EventArgs e)
        {
        }

        private void DiskInfosPanel_SizeChanged(object sender, EventArgs e)
        {
        }

        public void Add(Control value)
        {
            int index = -1;
            int count = 0;
            foreach (Control item in flowLayoutPanel_PartitionInfos.Controls)
            {
                // Both sides are cast to PartitionInfoPanel, so any other control throws
                // InvalidCastException. With children C: and E: and a new D:, E: is the first to
                // compare greater, so index becomes 1. An equal name never compares greater, so it
                // lands after the existing one.
                if (string.Compare(((PartitionInfoPanel)item).DriveName, ((PartitionInfoPanel)value).DriveName) > 0)
                {
                    index = count;
                    break;
                }
                count++;
            }
            if (index < 0)
            {
                flowLayoutPanel_PartitionInfos.Controls.Add(value);
            }
            else
            {
                Extern.Insert(flowLayoutPanel_PartitionInfos, index, value);
            }
        }

        public void Remove(Control value)
        {
            flowLayoutPanel_PartitionInfos.Controls.Remove(value);
        }
    }
}
