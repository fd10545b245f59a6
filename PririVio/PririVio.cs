/*
 * Windows service host: the service control manager's start, stop and session-change calls are
 * passed to one BroadcastManager, which is created and initialised on start and closed on stop.
 */
using System.ComponentModel;
using System.ServiceProcess;

namespace PririVio
{
    public class PririVio : ServiceBase
    {
        private IContainer components;

        public PririVio()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CanHandleSessionChangeEvent must be true, or OnSessionChange is never called.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanHandleSessionChangeEvent = true;
            this.ServiceName = "BRIRENEXService";
        }

        protected override void OnStart(string[] args)
        {
            _BroadcastManager = new BroadcastManager();
            _BroadcastManager.Init();
        }

        protected override void OnStop()
        {
            _BroadcastManager.Close();
        }

        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            // The null check skips session changes while no manager exists.
            if (_BroadcastManager != null)
            {
                _BroadcastManager.SesssionChange(changeDescription);
            }
        }

        BroadcastManager _BroadcastManager;
    }
}
