using System;
using System.Threading;
using BroadcastModule;

namespace Examples
{
    // 009 BroadcastClient, the console's control of the PririVio service (pipe
    // "BroadcastServiceCommunicateWithLansavelPipe"). Each argument is one command, run in order;
    // the results come back as BroadcastControlResult events. The pipe stays open between commands
    // (closing it stops a running broadcast), so "wait=N" keeps a broadcast going N seconds.
    //   mono Examples.exe BroadcastClient broadcast[=preset 0-2] | terminals=<mac>,<mac>... | stop
    //        | sound=on|off | policy=<user refuse 0/1>,<terminal refuse 0/1>,<user broadcast 0/1> | wait=N ...
    public static class BroadcastClientExample
    {
        public static void Run(string[] args)
        {
            BroadcastClient client = new BroadcastClient(new[] { "Administrators" });
            ManualResetEvent ready = new ManualResetEvent(false);
            AutoResetEvent answered = new AutoResetEvent(false);
            bool succeeded = false;
            client.FinishInit += () => ready.Set();
            client.BroadcastControlResult += result =>
            {
                Console.WriteLine("result: " + result.Type + " " + (result.Success ? "succeeded" : "failed: " + result.FailureInfo));
                succeeded = result.Success;
                answered.Set();
            };
            client.Init();
            // No command is sent before FinishInit. If it is never raised, this wait blocks
            // forever.
            ready.WaitOne();
            // Each task is tagged with this process's session and user as its source.
            uint session = (uint)System.Diagnostics.Process.GetCurrentProcess().SessionId;
            foreach (string command in args)
            {
                // The line is split on both separators, so "policy=1,0,1" gives ["policy", "1",
                // "0", "1"]. A bare "broadcast" has one part and uses preset 1.
                string[] part = command.Split('=', ',');
                BroadcastControlDataBase task = null;
                switch (part[0])
                {
                    // A wait sends nothing, so it also skips waiting for a result.
                    case "wait": Thread.Sleep(int.Parse(part[1]) * 1000); continue;
                    case "broadcast": task = new BroadcastControlData { Parameter = BroadcastParameter.BroadcastParameters[part.Length > 1 ? int.Parse(part[1]) : 1] }; break;
                    // Substring(10) drops "terminals=", so "terminals=a,b" gives the MACs ["a",
                    // "b"].
                    case "terminals": task = new SpecifyTerminalBroadcastControlData { Parameter = BroadcastParameter.BroadcastParameters[1], SpecifiedTerminalMACs = command.Substring(10).Split(',') }; break;
                    case "stop": task = new StopBroadcastControlData(); break;
                    case "sound": task = new ControlBroadcastSoundControlData { EnableSound = part[1] == "on" }; break;
                    case "policy":
                        task = new ConfigurateBroadcastControlData { Configuration = new BroadcastConfiguration
                            { AllowUserRefuse = part[1] == "1", AllowTerminalRefuse = part[2] == "1", AllowUserBroadcast = part[3] == "1" } };
                        break;
                }
                task.SourceSessionID = session;
                task.SourceUserName = Environment.UserName;
                Console.WriteLine("> " + command + ": dispatched " + client.DispatchBroadcastControlTask(task));
                // A broadcast that starts answers twice (start, then its parameters).
                if (answered.WaitOne(15000) && succeeded && (part[0] == "broadcast" || part[0] == "terminals")) answered.WaitOne(15000);
            }
            client.Close();
        }
    }
}
