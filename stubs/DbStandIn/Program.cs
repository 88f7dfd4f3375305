// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Usage: mono DbStandIn.exe [port] [datafile] [commport]   (defaults: 14330, data.xml beside the exe, 14331)
// commport is the communication-server stand-in (CommServer.cs), sharing the store.

using System;
using System.IO;
using System.Threading;

namespace DbStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml");
            int commPort = args.Length > 2 ? int.Parse(args[2]) : 14331;
            using (var server = Server.Start(port, dataFile))
            using (var comm = CommServer.Start(commPort, server.Store))
            {
                Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}, data from {1}", server.Port, Path.GetFullPath(dataFile));
                Console.WriteLine("Communication server stand-in listening on 127.0.0.1:{0}", comm.Port);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
