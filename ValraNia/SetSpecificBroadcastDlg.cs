/*
 * Shows a modal checklist of user names and collects the ones the user ticks. The constructor
 * fills the list from the full set of names and pre-ticks any that appear in the previous
 * selection. The Check All, Uncheck All and Invert links only change the ticks on rows. OK gathers
 * the ticked names and closes only when at least one is ticked, setting IsOk; Cancel clears IsOk.
 * Callers read IsOk and SelectUserNames after ShowDialog returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Media;

using System.DirectoryServices;

#pragma warning disable 168

namespace ValraNia
{
    public class SetSpecificBroadcastDlg : System.Windows.Forms.Form
    {
        #region Private Fields

        private System.ComponentModel.IContainer components = null;
        private ValraNia.ListViewNF listView1;
        private System.Windows.Forms.ColumnHeader columnHeader_UserName;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.LinkLabel linkLabel_CheckAll;
        private System.Windows.Forms.LinkLabel linkLabel_UncheckAll;
        private System.Windows.Forms.LinkLabel linkLabel_InvertAll;

        /// <summary>
        /// Copy of the caller's previous selection, used only to decide which rows start ticked.
        /// </summary>
        private List<string> _lastSelectUserNames;
        /// <summary>
        /// Held by reference rather than copied; InitListView reads it once to build one row per
        /// name.
        /// </summary>
        private List<string> _allUserNames;

        /// <summary>
        /// Index of the sub-item holding the name. Index 0 is the narrow blank column beside the
        /// checkbox, so names sit in column 1.
        /// </summary>
        private const int USERNAME_COLUMN = 1;

        #endregion

        #region Public Fields

        /// <summary>
        /// True only after OK succeeds with at least one ticked name; closing through the window
        /// frame leaves it false.
        /// </summary>
        public bool _IsOk;

        #endregion

        #region Constructors

        public SetSpecificBroadcastDlg(List<string> lastSelectUserNames, List<string> allUserNames)
        {
            this.ShowInTaskbar = false;

            this.InitializeComponent();

            this._lastSelectUserNames = new List<string>(lastSelectUserNames);
            this._allUserNames = allUserNames;

            // Must run after InitializeComponent, which creates listView1.
            this.InitListView();

        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        private void InitializeComponent()
        {
            this.listView1 = new ValraNia.ListViewNF();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_UserName = new System.Windows.Forms.ColumnHeader();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.linkLabel_CheckAll = new System.Windows.Forms.LinkLabel();
            this.linkLabel_UncheckAll = new System.Windows.Forms.LinkLabel();
            this.linkLabel_InvertAll = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // listView1
            this.listView1.CheckBoxes = true;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader_UserName});
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 1);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(278, 388);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // columnHeader1
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 20;
            // columnHeader_UserName
            this.columnHeader_UserName.Text = "用户名称";
            this.columnHeader_UserName.Width = 212;
            // button_ok
            this.button_ok.Location = new System.Drawing.Point(6, 423);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(120, 20);
            this.button_ok.TabIndex = 1;
            this.button_ok.Text = "确定";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // button_Cancel
            this.button_Cancel.Location = new System.Drawing.Point(140, 423);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(120, 20);
            this.button_Cancel.TabIndex = 2;
            this.button_Cancel.Text = "取消";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // linkLabel_CheckAll
            this.linkLabel_CheckAll.AutoSize = true;
            this.linkLabel_CheckAll.Location = new System.Drawing.Point(6, 392);
            this.linkLabel_CheckAll.Name = "linkLabel_CheckAll";
            this.linkLabel_CheckAll.Size = new System.Drawing.Size(29, 12);
            this.linkLabel_CheckAll.TabIndex = 3;
            this.linkLabel_CheckAll.TabStop = true;
            this.linkLabel_CheckAll.Text = "全选";
            this.linkLabel_CheckAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_CheckAll_LinkClicked);
            // linkLabel_UncheckAll
            this.linkLabel_UncheckAll.AutoSize = true;
            this.linkLabel_UncheckAll.Location = new System.Drawing.Point(109, 392);
            this.linkLabel_UncheckAll.Name = "linkLabel_UncheckAll";
            this.linkLabel_UncheckAll.Size = new System.Drawing.Size(41, 12);
            this.linkLabel_UncheckAll.TabIndex = 4;
            this.linkLabel_UncheckAll.TabStop = true;
            this.linkLabel_UncheckAll.Text = "全不选";
            this.linkLabel_UncheckAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_UncheckAll_LinkClicked);
            // linkLabel_InvertAll
            this.linkLabel_InvertAll.AutoSize = true;
            this.linkLabel_InvertAll.Location = new System.Drawing.Point(231, 392);
            this.linkLabel_InvertAll.Name = "linkLabel_InvertAll";
            this.linkLabel_InvertAll.Size = new System.Drawing.Size(29, 12);
            this.linkLabel_InvertAll.TabIndex = 5;
            this.linkLabel_InvertAll.TabStop = true;
            this.linkLabel_InvertAll.Text = "反选";
            this.linkLabel_InvertAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_InvertAll_LinkClicked);
            // SetSpecificBroadcastDlg
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(278, 455);
            this.Controls.Add(this.linkLabel_InvertAll);
            this.Controls.Add(this.linkLabel_UncheckAll);
            this.Controls.Add(this.linkLabel_CheckAll);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.listView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetSpecificBroadcastDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "指定用户广播";
            this.Load += new System.EventHandler(this.SetSpecificBroadcastDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void InitListView()
        {
            this.listView1.BeginUpdate();

            ListViewItem item;
            // Example: all = {a, b, c} and last = {b, x} gives rows a, b and c with only b ticked.
            // The name x is ignored because only names in the full list get rows, and Contains
            // compares strings case-sensitively.
            foreach (string userName in this._allUserNames)
            {
                item = new ListViewItem(new string[] { "", userName });

                if (this._lastSelectUserNames.Contains(userName))
                {
                    item.Checked = true;
                }

                this.listView1.Items.Add(item);
            }

            this.listView1.EndUpdate();
        }

        /// <summary>
        /// Reassigns the same captions that InitializeComponent set, reaching the name column
        /// header through USERNAME_COLUMN.
        /// </summary>
        private void SetSpecificBroadcastDlg_Load(object sender, EventArgs e)
        {
            this.button_ok.Text = "确定";
            this.button_Cancel.Text = "取消";

            this.Text = "指定用户广播";
            this.listView1.Columns[USERNAME_COLUMN].Text = "用户名称";


            this.linkLabel_CheckAll.Text = "全选";
            this.linkLabel_UncheckAll.Text = "全不选";
            this.linkLabel_InvertAll.Text = "反选";
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Reads each ticked row's name from column 1, in list order.
            foreach (ListViewItem item in listView1.CheckedItems)
            {
                this._selectUserNames.Add(item.SubItems[USERNAME_COLUMN].Text);
            }

            // With nothing ticked the dialog stays open and IsOk keeps its value, so the user can
            // tick names and press OK again.
            if (this._selectUserNames.Count <= 0)
            {
                MessageBox.Show("请至少选择一个用户");
                return;
            }

            // Set before Close so the caller can read it once ShowDialog returns.
            this._IsOk = true;

            this.Close();

        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this._IsOk = false;

            this.Close();
        }

        private void linkLabel_CheckAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            foreach (ListViewItem lvItem in this.listView1.Items)
            {
                lvItem.Checked = true;
            }
        }

        private void linkLabel_UncheckAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            foreach (ListViewItem lvItem in this.listView1.Items)
            {
                lvItem.Checked = false;
            }
        }

        /// <summary>
        /// Flips each row on its own, so ticked rows become unticked and unticked rows become
        /// ticked.
        /// </summary>
        private void linkLabel_InvertAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            foreach (ListViewItem lvItem in this.listView1.Items)
            {
                lvItem.Checked = !lvItem.Checked;
            }
        }

        #endregion

        #region Public Properties

        public bool IsOk
        {
            get { return this._IsOk; }
        }

        /// <summary>
        /// Returns a fresh copy on each call, so callers cannot change the dialog's stored list.
        /// </summary>
        public List<string> SelectUserNames
        {
            get
            {
                return new List<string>(this._selectUserNames);
            }
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Filled only by button_ok_Click; it stays empty if the dialog is cancelled.
        /// </summary>
        private List<string> _selectUserNames = new List<string>();

        #endregion

    }
}
