/*
 * Runs as a hidden tray application that lets the user start a screen broadcast, start one to
 * chosen logged-on users, or stop it. It also reacts to requests that arrive through a
 * FileMappingClient. The constructor subscribes handlers to the client's events. Load sets the
 * idle menu state, calls Init and hides the form, and the tray icon appears only when FinishInit
 * fires. Each client event handler posts its work to the UI thread with BeginInvoke. Menu clicks
 * dispatch a BroadcastControlData only when no earlier control task is in progress, and
 * OnBroadcastControlResult switches the menu items when an outcome arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Principal;
using System.Net.NetworkInformation;

using System.DirectoryServices;

namespace ValraNia
{
    public class ValraNiaForm : Form
    {
        #region Private Fields

        /// <summary>
        /// Single client shared by all handlers. It is created in the constructor, so its handlers
        /// are attached before Load calls Init.
        /// </summary>
        private FileMappingClient  fileMappingClient;
        /// <summary>
        /// Created on the first lock request and reused for later ones.
        /// </summary>
        private LockScreenForm _lockScreenForm = null;
        /// <summary>
        /// Created on the first accept prompt and reused. ClickYes is subscribed only at creation,
        /// so the handler is attached once.
        /// </summary>
        private ManageMessageBoxDlg _MessageBox = null;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem UserBroadcast_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem UserSpecifyUserBroadcast_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem StopBroadcast_ToolStripMenuItem;

        #endregion

        #region Constructors

        public ValraNiaForm()
        {
            InitializeComponent();

            this.fileMappingClient = new FileMappingClient();
            this.fileMappingClient.LockScreen += OnLockScreen;
            this.fileMappingClient.UnlockScreen += OnUnlockScreen;
            this.fileMappingClient.WhetherAcceptBroadcast += OnWhetherAcceptBroadcast;
            this.fileMappingClient.StopBroadcast += OnStopBroadcast;
            this.fileMappingClient.BroadcastControlResult += OnBroadcastControlResult;
            this.fileMappingClient.FinishInit += OnFinishInit;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValraNiaForm));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.UserBroadcast_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UserSpecifyUserBroadcast_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.StopBroadcast_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // notifyIcon1
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "屏幕广播";
            // contextMenuStrip1
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UserBroadcast_ToolStripMenuItem,
            this.UserSpecifyUserBroadcast_ToolStripMenuItem,
            this.StopBroadcast_ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(149, 70);
            // UserBroadcast_ToolStripMenuItem
            this.UserBroadcast_ToolStripMenuItem.Name = "UserBroadcast_ToolStripMenuItem";
            this.UserBroadcast_ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.UserBroadcast_ToolStripMenuItem.Text = "屏幕广播";
            this.UserBroadcast_ToolStripMenuItem.Click += new System.EventHandler(this.UserBroadcast_ToolStripMenuItem_Click);
            // UserSpecifyUserBroadcast_ToolStripMenuItem
            this.UserSpecifyUserBroadcast_ToolStripMenuItem.Name = "UserSpecifyUserBroadcast_ToolStripMenuItem";
            this.UserSpecifyUserBroadcast_ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.UserSpecifyUserBroadcast_ToolStripMenuItem.Text = "指定用户广播";
            this.UserSpecifyUserBroadcast_ToolStripMenuItem.Click += new System.EventHandler(this.UserSpecifyUserBroadcast_ToolStripMenuItem_Click);
            // StopBroadcast_ToolStripMenuItem
            this.StopBroadcast_ToolStripMenuItem.Name = "StopBroadcast_ToolStripMenuItem";
            this.StopBroadcast_ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.StopBroadcast_ToolStripMenuItem.Text = "停止广播";
            this.StopBroadcast_ToolStripMenuItem.Click += new System.EventHandler(this.StopBroadcast_ToolStripMenuItem_Click);
            // ValraNiaForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "ValraNiaForm";
            this.Text = "ValraNiaForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.ValraNiaForm_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void ValraNiaForm_Load(object sender, EventArgs e)
        {
            // Idle state: both start items are enabled, and Stop stays disabled until a start
            // succeeds.
            this.UserBroadcast_ToolStripMenuItem.Enabled = true;
            this.UserSpecifyUserBroadcast_ToolStripMenuItem.Enabled = true;
            this.StopBroadcast_ToolStripMenuItem.Enabled = false;

            this.fileMappingClient.Init();

            // The form itself stays hidden; the user works through the tray icon's context menu.
            this.Hide();
        }

        /// <summary>
        /// These client event handlers may be raised off the UI thread. Each one posts its work
        /// with BeginInvoke and returns without waiting, and any exception from that call is caught
        /// and dropped.
        /// </summary>
        private void OnLockScreen(string strHint)
        {
            try
            {
                this.BeginInvoke(new EventHandler(delegate
                    {
                        if (this._lockScreenForm == null)
                        {
                            this._lockScreenForm = new LockScreenForm();
                        }
                        // The hint is set before StartLockScreen so the lock form shows the
                        // current text.
                        this._lockScreenForm.SetHint(strHint);

                        this._lockScreenForm.StartLockScreen();
                    }));

            }
            catch (Exception exc)
            {
            }
        }

        private void OnUnlockScreen()
        {
            try
            {
                this.BeginInvoke(new EventHandler(delegate
                {
                    // An unlock that arrives before any lock finds no form and does nothing.
                    if (this._lockScreenForm != null)
                    {
                        this._lockScreenForm.StopLockScreen();
                    }
                }));
            }
            catch (Exception exc)
            {
            }
        }

        private void OnWhetherAcceptBroadcast(string strHint)
        {
            try
            {
                this.BeginInvoke(new EventHandler(delegate
                    {
                        if (this._MessageBox == null)
                        {
                            this._MessageBox = new ManageMessageBoxDlg();
                            this._MessageBox.ClickYes += OnAcceptBroadcast;
                        }

                        this._MessageBox.ShowMessage(strHint);
                    }));

            }
            catch (Exception exc)
            {
            }
        }

        private void OnStopBroadcast()
        {
            try
            {
                this.BeginInvoke(new EventHandler(delegate
                    {
                        if (this._MessageBox != null)
                        {
                            // Only hides the prompt; the dialog object is kept for the next
                            // request.
                            this._MessageBox.Hide();
                        }
                    }));

            }
            catch (Exception exc)
            {
            }
        }

        private void OnAcceptBroadcast()
        {
            try
            {
                this.BeginInvoke(new EventHandler(delegate
                {
                    // Runs on the UI thread after the prompt raises ClickYes.
                    this.fileMappingClient.AcceptBroadcast();
                }));
            }
            catch (Exception exc)
            {

            }
        }

        private void OnBroadcastControlResult(BroadcastControlResult Result)
        {
            try
            {
                this.BeginInvoke(new EventHandler(delegate
                    {
                        // A failed result only shows its FailureInfo, and the menu keeps its
                        // current state.
                        if (Result.Success == false)
                        {
                            MessageBox.Show(Result.FailureInfo);
                            return;
                        }

                        // Both start types move the menu to the broadcasting state, with the
                        // starts disabled and Stop enabled. StopBroadcast returns it to the idle
                        // state, and any other type changes nothing.
                        switch (Result.Type)
                        {
                            case BroadcastControlType.UserBroadcast:
                                {
                                    this.UserBroadcast_ToolStripMenuItem.Enabled = false;
                                    this.UserSpecifyUserBroadcast_ToolStripMenuItem.Enabled = false;
                                    this.StopBroadcast_ToolStripMenuItem.Enabled = true;
                                }
                                break;

                            case BroadcastControlType.UserSpecifyUserBroadcast:
                                {
                                    this.UserBroadcast_ToolStripMenuItem.Enabled = false;
                                    this.UserSpecifyUserBroadcast_ToolStripMenuItem.Enabled = false;
                                    this.StopBroadcast_ToolStripMenuItem.Enabled = true;
                                }
                                break;

                            case BroadcastControlType.StopBroadcast:
                                {
                                    this.UserBroadcast_ToolStripMenuItem.Enabled = true;
                                    this.UserSpecifyUserBroadcast_ToolStripMenuItem.Enabled = true;
                                    this.StopBroadcast_ToolStripMenuItem.Enabled = false;
                                }
                                break;

                        }
                    }));

            }
            catch (Exception exc)
            {
            }
        }

        private void OnFinishInit()
        {
            try
            {
                this.BeginInvoke(new EventHandler(delegate
                    {
                        // The tray icon is shown once initialisation has finished.
                        this.notifyIcon1.Visible = true;
                    }));
            }
            catch (Exception exc)
            {
            }
        }

        private void UserBroadcast_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Refuses a new request while the previous control task is still being processed. A
            // false return from DispatchBroadcastControlTask is reported at once, and the menu
            // state changes only in OnBroadcastControlResult.
            if (this.fileMappingClient.IsProcessingBroadcastControlTask == false)
            {
                BroadcastControlData Data = new BroadcastControlData();
                Data.Type = BroadcastControlType.UserBroadcast;

                if (this.fileMappingClient.DispatchBroadcastControlTask(Data) == false)
                {
                    MessageBox.Show("派遣广播任务失败");
                }
            }
            else
            {
                MessageBox.Show("请等待上一个广播请求完成");
            }
        }

        private void UserSpecifyUserBroadcast_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.fileMappingClient.IsProcessingBroadcastControlTask == false)
            {
                // All items are disabled while the modal dialog is open. They are set back to the
                // idle state after it closes, whether or not anything was dispatched.
                this.UserBroadcast_ToolStripMenuItem.Enabled = false;
                this.UserSpecifyUserBroadcast_ToolStripMenuItem.Enabled = false;
                this.StopBroadcast_ToolStripMenuItem.Enabled = false;

                // The dialog pre-ticks the names stored in LastSelectUserNames and lists the names
                // returned by GetAllLogonUserNamesExceptCurrentUser.
                SetSpecificBroadcastDlg dlg = new SetSpecificBroadcastDlg(this.fileMappingClient.LastSelectUserNames, this.fileMappingClient.GetAllLogonUserNamesExceptCurrentUser());
                dlg.ShowDialog();

                if (dlg.IsOk)
                {
                    // Each SelectUserNames call returns a new copy, so the stored selection and
                    // the array sent in ExternInfo do not share a list.
                    this.fileMappingClient.LastSelectUserNames = dlg.SelectUserNames;

                    BroadcastControlData Data = new BroadcastControlData();
                    // ExternInfo carries the chosen names as a string array.
                    Data.ExternInfo = dlg.SelectUserNames.ToArray();
                    Data.Type = BroadcastControlType.UserSpecifyUserBroadcast;

                    if (this.fileMappingClient.DispatchBroadcastControlTask(Data) == false)
                    {
                        MessageBox.Show("派遣广播任务失败");
                    }
                }
                // ShowDialog does not dispose the form, so it is disposed here after its results
                // are read.
                dlg.Dispose();

                this.UserBroadcast_ToolStripMenuItem.Enabled = true;
                this.UserSpecifyUserBroadcast_ToolStripMenuItem.Enabled = true;
                this.StopBroadcast_ToolStripMenuItem.Enabled = false;
            }
            else
            {
                MessageBox.Show("请等待上一个广播请求完成");
            }

        }

        private void StopBroadcast_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Stopping uses the same busy check and dispatch path as the start items.
            if (this.fileMappingClient.IsProcessingBroadcastControlTask == false)
            {
                BroadcastControlData Data = new BroadcastControlData();
                Data.Type = BroadcastControlType.StopBroadcast;

                if (this.fileMappingClient.DispatchBroadcastControlTask(Data) == false)
                {
                    MessageBox.Show("派遣广播任务失败");
                }
            }
            else
            {
                MessageBox.Show("请等待上一个广播请求完成");
            }

        }

        #endregion

    }
}
