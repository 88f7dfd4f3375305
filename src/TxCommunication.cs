using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace TXportalWS
{
    /// <summary>
    /// Client des Kommunikationsservers: sendet eine Buchung als eine Textzeile über TCP und liest
    /// eine Antwortzeile.
    /// </summary>
    public static class TxCommunication
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(TxCommunication));

        /// <summary>
        /// server is "host:port". The line is persnr;type;time;order;step;lat;lng;acc. Returns
        /// false with the error text when the server can't be reached.
        /// </summary>
        public static bool SendDataToComm(int persnr, string server, string type, DateTime time, string auftrag, string schritt, string lat, string lng, string acc, out string serverMessage)
        {
            try
            {
                int colon = server.LastIndexOf(':');
                using (var client = new TcpClient(server.Substring(0, colon), int.Parse(server.Substring(colon + 1))))
                using (var stream = client.GetStream())
                {
                    client.ReceiveTimeout = 10000;
                    var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" };
                    writer.WriteLine(String.Join(";", persnr, type, time.ToString("yyyy-MM-ddTHH:mm:ss"), auftrag, schritt, lat, lng, acc));
                    writer.Flush();
                    serverMessage = new StreamReader(stream, Encoding.UTF8).ReadLine() ?? "";
                }
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                serverMessage = ex.Message;
                return false;
            }
        }
    }
}
