/*
 * Runs a hidden window whose background thread listens on a per-user named pipe and starts
 * TSDaemon.exe when a client sends the StartDaemon line. Main lets only one instance per product
 * name run, and skips the window when the user is the Administrator account. Load starts
 * WorkerThread, which handles one client at a time: wait, read a line, maybe start the process,
 * disconnect, then repeat for the next client.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.IO.Pipes;
using Assistant.Security;
using System.Security.Principal;

namespace TSTwinDaemon
{
    public class TwinDaemon : Form
    {
        private string _userName = Environment.UserName;

        private NamedPipeServerStream _pipeServer;
        /// <summary>
        /// The name joins domain and user, so each account gets its own pipe; domain CORP and user
        /// ivan give TSTwinDaemon.CORP.ivan.
        /// </summary>
        private string _PipeName = "TSTwinDaemon." + Environment.UserDomainName + "." +
                                    Environment.UserName;

        private IContainer components;

        public TwinDaemon()
        {
            try
            {
                // At most one server instance of this name may exist; if creation fails the
                // exception is swallowed, _pipeServer stays null and WorkerThread leaves through
                // its general catch. Mono refuses message mode (PlatformNotSupportedException), so
                // off Windows the pipe is in byte mode; the reader takes one line in either mode.
                _pipeServer = new NamedPipeServerStream(
                        _PipeName, 
                        PipeDirection.InOut,
                        1,
                        Environment.OSVersion.Platform == PlatformID.Win32NT ? PipeTransmissionMode.Message : PipeTransmissionMode.Byte,
                        PipeOptions.Asynchronous);
            }
            catch (Exception)
            {
            }

            InitializeComponent();
        }

        private void TwinDaemon_Shown(object sender, EventArgs e)
        {
            this.Hide();
        }

        public void Stop()
        {
            // Disconnect releases the current client so this same server instance can accept the
            // next connection.
            _pipeServer.Disconnect();
        }

        const string _DaemonProcessName = "TSDaemon.exe";
        const string _strStartDaemon = "StartDaemon";

        private void OpenProcess(string strProcessName) 
        {
            try
            {
                Process pr = new Process();
                pr.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.FileName = strProcessName;
                pr.StartInfo.CreateNoWindow = true;
                pr.Start();
                // Dispose frees only this Process object, and the started program keeps running;
                // errors from Start are swallowed, so a missing TSDaemon.exe is not reported.
                pr.Dispose();
            }
            catch (Exception ex)
            {
            }
        }

        private void WorkerThread()
        {
            try
            {
                // Blocks until a client connects; any exception ends the worker through the catch
                // blocks below.
                _pipeServer.WaitForConnection();
            
                StreamReader reader = new StreamReader(_pipeServer);
            
                string strCommand;
                // Only the first line is read, and the match is exact, case included; any other
                // text, or null when the client closes without writing, just disconnects.
                strCommand = reader.ReadLine();
                if (strCommand == _strStartDaemon)
                {
                    OpenProcess(_DaemonProcessName);
                }
                Stop();
                // The next client is served by calling WorkerThread again, so each handled
                // connection adds one stack frame.
                WorkerThread();
            }
            catch (ThreadAbortException ex)
            {
                return;
            }
            catch (Exception ex)
            {
                return;
            }
            
            // Reached only after a nested call has returned from a catch; each enclosing frame
            // then waits five seconds in turn.
            Thread.Sleep(5000);
        }

        private void TwinDaemon_Load(object sender, EventArgs e)
        {
            // IsBackground lets the process exit when the message loop ends, even while
            // WaitForConnection is blocking.
            new Thread(WorkerThread) { IsBackground = true }.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(183, 3);
            this.Name = "TwinDaemon";
            this.Text = "Form1";
            this.Load += new EventHandler(this.TwinDaemon_Load);
            this.Shown += new EventHandler(this.TwinDaemon_Shown);
            this.ResumeLayout(false);
        }
    }

    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var mutexName = Application.ProductName;
            bool createdNew;
            // The using block keeps the mutex held until Application.Run returns, so a later
            // launch gets createdNew false.
            using (var mutex = new Mutex(true, mutexName, out createdNew))
            {
                if (createdNew)
                {

                    //Если пользователь Администратор, то модуль TSDaemon.exe не запускаем
                    if (Environment.UserName != SecurityIdentifiers.GetWellKnownName(WellKnownSidType.AccountAdministratorSid))
                    {
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new TwinDaemon());
                    }
                }
                else
                {
                    // A second instance shows nothing, waits one second and exits with code 1.
                    Thread.Sleep(1000);
                    Environment.Exit(1);
                }
            }
        }
    }
}
