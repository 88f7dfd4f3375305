/*
 * Keeps the state every service operation shares: an in-memory table of logged-in sessions and a
 * table of company connections that is built from TXConnections.config on first use. A connection
 * id leads to a TXConnection, then to an opened SqlConnection, and finally to stored-procedure
 * commands that already carry the status outputs the procedures fill. The conversion helpers turn
 * dates into XML text and back, and turn stored colour numbers into HTML colour strings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

// log4net liest seine Konfiguration aus der Web.config der Web-Anwendung.
[assembly: log4net.Config.XmlConfigurator(Watch = true)]

namespace TXportalWS
{
    /// <summary>
    /// Sitzungen, Firmenverbindungen, Datenbankbefehle und Umwandlungen, die alle Operationen teilen.
    /// </summary>
    public static class Helper
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(Helper));

        /// <summary>
        /// Keyed by session id. The concurrent dictionary lets parallel requests add, find and
        /// remove sessions without an explicit lock.
        /// </summary>
        static readonly ConcurrentDictionary<string, TXSession> sessions = new ConcurrentDictionary<string, TXSession>();

        /// <summary>
        /// The company connections, read once from TXConnections.config in the web root.
        /// </summary>
        static readonly Lazy<Dictionary<string, TXConnection>> connections = new Lazy<Dictionary<string, TXConnection>>(() =>
            XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TXConnections.config")).Root.Elements("connection")
                .Select(e => new TXConnection
                {
                    id = (string)e.Attribute("id") ?? "",
                    dataSource = (string)e.Attribute("dataSource"),
                    database = (string)e.Attribute("database"),
                    userId = (string)e.Attribute("userId"),
                    password = (string)e.Attribute("password"),
                    terminalVersion = (string)e.Attribute("terminalVersion"),
                    intranetVersion = (string)e.Attribute("intranetVersion"),
                    applicationMode = (string)e.Attribute("applicationMode"),
                    communicationServer = (string)e.Attribute("communicationServer") ?? ""
                })
                .ToDictionary(c => c.id, StringComparer.OrdinalIgnoreCase));

        #region Connections

        /// <summary>
        /// A null id returns null instead of reaching TryGetValue, which throws on a null key. Ids
        /// match without regard to case, because the dictionary uses OrdinalIgnoreCase.
        /// </summary>
        public static TXConnection GetTXConnection(string id)
        {
            TXConnection con;
            return id != null && connections.Value.TryGetValue(id, out con) ? con : null;
        }

        public static int GetConnectionsCount()
        {
            // The first call to this method or to GetTXConnection reads the config file. Two
            // entries with the same id make ToDictionary throw at that point.
            return connections.Value.Count;
        }

        /// <summary>
        /// Returns an open connection to the company database, or null when it can't be opened.
        /// </summary>
        public static SqlConnection CreateSQLConnection(TXConnection txcon)
        {
            if (txcon == null)
            {
                return null;
            }
            // The caller owns the returned open connection and must dispose it.
            SqlConnection con = new SqlConnection(txcon.ConnectionString);
            try
            {
                con.Open();
                return con;
            }
            catch (Exception ex)
            {
                // A failed open is logged and the half-made connection is disposed, so callers
                // only have to check for null.
                log.Error("Datenbankverbindung " + txcon.id + " konnte nicht geöffnet werden", ex);
                con.Dispose();
                return null;
            }
        }

        public static SqlConnection CreateSQLConnection(string connectionId)
        {
            // An unknown or null id gives null, through GetTXConnection.
            return CreateSQLConnection(GetTXConnection(connectionId));
        }

        /// <summary>
        /// A stored-procedure command with the outputs @statuscode, @statustext and, for lists,
        /// @XMLResult.
        /// </summary>
        public static SqlCommand CreateCommandWithParameters(string procName, bool xmlResult)
        {
            // No connection is set here; the caller must assign cmd.Connection before executing.
            SqlCommand cmd = new SqlCommand(procName) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add(CreateParameter("@statuscode", SqlDbType.Int, ParameterDirection.Output));
            // Output strings need an explicit size. A size of 0 would make SqlClient reject the
            // parameter.
            cmd.Parameters.Add(CreateParameter("@statustext", SqlDbType.NVarChar, ParameterDirection.Output, 255));
            if (xmlResult)
            {
                // Size -1 maps to nvarchar(max), so long XML lists are not cut off.
                cmd.Parameters.Add(CreateParameter("@XMLResult", SqlDbType.NVarChar, ParameterDirection.Output, -1));
            }
            return cmd;
        }

        public static SqlParameter CreateParameter(string name, SqlDbType type, ParameterDirection direction, int size = 0, object value = null)
        {
            // A null value is sent as DBNull.Value, which is SQL NULL.
            return new SqlParameter(name, type, size) { Direction = direction, Value = value ?? DBNull.Value };
        }

        #endregion

        #region Sessions

        public static void AddSession(string id, TXSession session)
        {
            // The indexer replaces any session already stored under the same id.
            sessions[id] = session;
        }

        public static bool RemoveSession(string id)
        {
            TXSession session;
            return sessions.TryRemove(id, out session);
        }

        public static bool TryGetSession(string id, out TXSession session)
        {
            session = null;
            // A null id returns false with session null, because the dictionary throws on a null
            // key.
            return id != null && sessions.TryGetValue(id, out session);
        }

        public static int GetSessionsCount()
        {
            return sessions.Count;
        }

        public static ListOfSessionDetail SessionDetails()
        {
            ListOfSessionDetail list = new ListOfSessionDetail();
            // Builds the list from a snapshot of the values taken at this moment, so sessions
            // added during the loop may be missing.
            list.AddRange(sessions.Values.Select(s => new SessionDetail { Id = s.id, Username = s.username, ConnectionId = s.connectionId, Persnr = s.ElvoTixPersonalnummer, LoginDate = s.loginDate }));
            return list;
        }

        #endregion

        #region Conversions

        public static string DateTimeToXML(DateTime? value)
        {
            // Unspecified mode writes the time with no zone offset. Null stays null.
            return value.HasValue ? XmlConvert.ToString(value.Value, XmlDateTimeSerializationMode.Unspecified) : null;
        }

        public static DateTime? XMLtoDateTime(string value)
        {
            return XMLtoDateTime(value, null);
        }

        /// <summary>
        /// Null, empty or unparsable text gives defaultValue.
        /// </summary>
        public static DateTime? XMLtoDateTime(string value, DateTime? defaultValue)
        {
            if (String.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            try
            {
                // Text with a zone offset is still accepted, but the resulting kind is dropped to
                // Unspecified.
                return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// A stored colour number (Windows colour 0x00BBGGRR) as "#RRGGBB". Text that is no number,
        /// such as an already converted "#RRGGBB", stays as it is.
        /// </summary>
        public static string FarbeToHTML(string farbe)
        {
            if (String.IsNullOrEmpty(farbe))
            {
                return null;
            }
            int color;
            // Text that is not an integer, such as "#FF0000", is returned unchanged.
            if (!Int32.TryParse(farbe, NumberStyles.Integer, CultureInfo.InvariantCulture, out color))
            {
                return farbe;
            }
            // The low byte becomes red and the third byte becomes blue. For example, 255 gives
            // "#FF0000", and 16711680 (0xFF0000) gives R=0, G=0, B=255, so "#0000FF". The masks
            // ignore the top byte.
            return String.Format("#{0:X2}{1:X2}{2:X2}", color & 0xFF, (color >> 8) & 0xFF, (color >> 16) & 0xFF);
        }

        #endregion
    }
}
