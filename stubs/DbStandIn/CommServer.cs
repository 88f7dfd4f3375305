// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Also the stand-in for the communication server (a connection's communicationServer): a TCP listener
// on 127.0.0.1 that takes one line "persnr;type;yyyy-MM-ddTHH:mm:ss;auftrag;schritt;lat;lng;acc" per
// connection, records the booking in the store's <bookings> list (the row format of
// Procedures.Bookings.cs) and answers one line: "OK" or the refusal text. A type "KS<kst>" is a come
// with a cost centre and is stored as type "K" with kst "<kst>", like spWebCreateBuchung stores it.

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace DbStandIn
{
    public class CommServer : IDisposable
    {
        readonly TcpListener listener;
        readonly Store store;

        public int Port { get; }

        CommServer(TcpListener listener, Store store)
        {
            this.listener = listener;
            this.store = store;
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>Listens on 127.0.0.1:port, recording into the database stand-in's store, and returns.</summary>
        public static CommServer Start(int port, Store store)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            var server = new CommServer(listener, store);
            new Thread(server.AcceptLoop) { IsBackground = true, Name = "CommServer accept" }.Start();
            return server;
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; } // listener stopped
                new Thread(() => Serve(client)) { IsBackground = true, Name = "CommServer client" }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    string line = new StreamReader(stream, Encoding.UTF8).ReadLine();
                    string answer;
                    lock (store.Sync) answer = Book(line ?? "");
                    var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" };
                    writer.WriteLine(answer);
                    writer.Flush();
                }
                catch (IOException) { }
            }
        }

        /// <summary>Checks and records one line; the answer is "OK" or a German refusal text.</summary>
        string Book(string line)
        {
            string[] f = line.Split(';');
            if (f.Length != 8) return "Zeile ungueltig: 8 Felder erwartet.";
            XElement user = int.TryParse(f[0], out int persnr) ? store.Find("users", "persnr", persnr) : null;
            if (user == null) return "Personalnummer unbekannt.";
            if (f[1] == "") return "Buchungsart fehlt.";
            if (!DateTime.TryParseExact(f[2], "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time))
                return "Zeit fehlt oder ungueltig.";
            string type = f[1].StartsWith("KS") ? "K" : f[1];
            string kst = f[1].StartsWith("KS") ? Value(f[1].Substring(2)) : null;
            return Procedures.Record(store, user, type, time, kst)
                .Put("auftrag", Value(f[3])).Put("schritt", Value(f[4])).Put("lat", Value(f[5])).Put("lng", Value(f[6])).Put("acc", Value(f[7]))
                .Str("error") ?? "OK";
        }

        static string Value(string field) => field.Trim() == "" ? null : field.Trim();

        public void Dispose() => listener.Stop();
    }
}
