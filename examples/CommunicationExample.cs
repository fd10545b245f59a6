using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using CommunicationModule;
using GroupCommunication;

namespace Examples
{
    // 010 CommunicationManager hands the bytes received on a TCP port to the handler
    // registered with Delegates; the handler parses them as an 011 MsgFields frame.
    //   mono Examples.exe Communication listen <port> [seconds]        (Ctrl+C ends it)
    //   mono Examples.exe Communication send <port> <name=content>...  (to 127.0.0.1)
    public static class CommunicationExample
    {
        public static void Run(string[] args)
        {
            int port = int.Parse(args[1]);
            if (args[0] == "send")
            {
                // The split keeps at most two parts, so "a=b=c" gives name "a" and content "b=c".
                // An argument without "=" gets empty content.
                MsgFields frame = new MsgFields(args.Skip(2).Select(a => a.Split(new[] { '=' }, 2))
                    .Select(p => new MsgField(p[0], p.Length > 1 ? p[1] : "")).ToList());
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    // The whole frame is written in one call. Disposing the client then closes the
                    // connection.
                    client.GetStream().Write(frame.MsgFileldbuffer, 0, frame.MsgFileldbuffer.Length);
                }
                Console.WriteLine("sent " + frame.MsgFileldbuffer.Length + " bytes");
                return;
            }

            // The handler is registered before Init, so data arriving as soon as listening starts
            // already finds it.
            Delegates.AppendGlobalCompletelyReceiveDataHandler(state =>
            {
                MsgFields frame = new MsgFields(state.data.ToArray());
                Console.WriteLine("frame of " + state.data.Count + " bytes from " + state.client.Client.RemoteEndPoint + ", "
                    + frame.MsgFileldList.Count + " field(s)");
                foreach (MsgField field in frame.MsgFileldList)
                {
                    Console.WriteLine("  " + field.FieldName + " = " + field.FieldContent);
                }
                // Each connection is closed after its first complete frame.
                state.client.Close();
            });
            CommunicationManager manager = new CommunicationManager(port);
            Console.WriteLine(manager.Init() ? "listening on port " + port : "cannot listen on port " + port);
            // The main thread only sleeps. Without a seconds argument it never returns.
            Thread.Sleep(args.Length > 2 ? int.Parse(args[2]) * 1000 : Timeout.Infinite);
        }
    }
}
