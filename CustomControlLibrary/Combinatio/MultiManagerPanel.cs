/*
 * Shows one tab per host, each holding a ManagerPanel that is found again through the tab's Tag.
 * Add replaces any tab with the same MAC, and Remove drops a tab by MAC. ResetUpdate lets only the
 * selected tab's panel keep updating and pauses the rest. The shared _suspendUpdate flag can pause
 * the selected panel too, and the check is reapplied on every selection change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CustomControlLibrary.Base;

namespace CustomControlLibrary.Combinatio
{
    public partial class MultiManagerPanel : UserControl
    {
        /// <summary>
        /// A value of 0 lets the selected panel run and 1 pauses all panels; it is written with
        /// Interlocked.Exchange and read with Interlocked.Read.
        /// </summary>
        public long _suspendUpdate = 0;

        public MultiManagerPanel()
        {
            InitializeComponent();
        }

        public bool Add(ManagerPanel managerPanel)
        {
            // A null panel, or any exception thrown while adding, leaves this false; the exception
            // is swallowed.
            bool result = false;
            try
            {
                if (managerPanel != null)
                {
                    string hostName = managerPanel.GetHostName();
                    string hostMac = managerPanel.GetHostMac();

                    // Dropping an earlier tab with this MAC first keeps at most one tab per host
                    // when tabs come only through Add.
                    this.Remove(hostMac);

                    TabPage tabPage = new TabPage(hostName);
                    tabPage.Tag = managerPanel;
                    tabPage.AutoScroll = true;
                    managerPanel.Dock = DockStyle.Fill;
                    tabPage.Controls.Add(managerPanel);
                    tabControl_ManagerPanel.TabPages.Add(tabPage);
                    Refresh();
                    result = true;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        public bool Remove(string hostMac)
        {
            bool result = false;
            try
            {
                // A null or empty MAC returns false without looking at any tab.
                if (!string.IsNullOrEmpty(hostMac))
                {
                    foreach (TabPage tabPage in this.tabControl_ManagerPanel.TabPages)
                    {
                        ManagerPanel managerPanel = tabPage.Tag as ManagerPanel;
                        if (managerPanel != null && managerPanel.GetHostMac() == hostMac)
                        {
                            managerPanel.StopUpdate();
                            // The tab is removed and disposed inside the foreach, so the break
                            // just after keeps the loop from going on over the changed collection.
                            this.tabControl_ManagerPanel.TabPages.Remove(tabPage);
                            tabPage.Dispose();
                            result = true;
                            // Selection goes back to the first tab. When this changes the index,
                            // SelectedIndexChanged runs ResetUpdate.
                            this.tabControl_ManagerPanel.SelectedIndex = 0;
                            Refresh();
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }


        /// <summary>
        /// Clearing the flag and then reapplying lets the selected tab's panel run again.
        /// PauseUpdate sets the flag to 1 instead, which pauses every panel.
        /// </summary>
        public void ContinueUpdate()
        {
            Interlocked.Exchange(ref _suspendUpdate, 0);
            ResetUpdate();
        }
        public void PauseUpdate()
        {
            Interlocked.Exchange(ref _suspendUpdate, 1);
            ResetUpdate();
        }

        public void StopUpdate()
        {
            foreach (TabPage tabPage in tabControl_ManagerPanel.TabPages)
            {
                ManagerPanel managerPanel = tabPage.Tag as ManagerPanel;
                if (managerPanel != null)
                {
                    managerPanel.StopUpdate();
                    tabControl_ManagerPanel.TabPages.Remove(tabPage);
                }
            }
        }

        private void tabControl_ManagerPanel_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetUpdate();
        }

        private void tabControl_ManagerPanel_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The control calls this once per tab under OwnerDrawFixed, and the loop acts only
            // when i equals e.Index, so each call paints that one tab. The tab gets a blue fill
            // when selected and light grey otherwise, then its text is centred on one line within
            // GetTabRect.
            for (int i = 0; i < tabControl_ManagerPanel.TabCount; i++)
            {
                if (e.Index == i)
                {
                    Brush brush = null;
                    if (i == tabControl_ManagerPanel.SelectedIndex)
                    {
                        brush = new SolidBrush(Color.FromArgb(0, 153, 204));
                    }
                    else
                    {
                        brush = new SolidBrush(Color.FromArgb(240, 240, 240));
                    }
                    e.Graphics.FillRectangle(brush, e.Bounds);
                    brush.Dispose();
                    TabPage tabPage = this.tabControl_ManagerPanel.TabPages[i];
                    StringFormat stringFormat = new StringFormat();
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                    e.Graphics.DrawString(tabPage.Text, tabPage.Font, Brushes.Black, this.tabControl_ManagerPanel.GetTabRect(i), stringFormat);
                    stringFormat.Dispose();
                }
            }
        }

        private void ResetUpdate()
        {
            // tabPageIndex counts only tabs that hold a ManagerPanel, which lines up with
            // SelectedIndex when every tab came from Add. With three tabs, selection 1 and flag 0,
            // tab 1 continues and tabs 0 and 2 pause; with flag 1, all three pause.
            int selectIndex = tabControl_ManagerPanel.SelectedIndex;
            int tabPageIndex = 0;
            foreach (TabPage tabPage in this.tabControl_ManagerPanel.TabPages)
            {
                ManagerPanel managerPanel = tabPage.Tag as ManagerPanel;
                if (managerPanel == null)
                {
                    continue;
                }
                if (tabPageIndex++ == selectIndex && Interlocked.Read(ref _suspendUpdate) == 0)
                {
                    managerPanel.ContinueUpdate();
                }
                else
                {
                    managerPanel.PauseUpdate();
                }
            }
        }
    }
}
