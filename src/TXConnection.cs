using System;

namespace TXportalWS
{
    /// <summary>
    /// Eine Firmenverbindung aus TXConnections.config: die Domain (id), die Adresse der
    /// Firmendatenbank und die Einstellungen, die createSession und createBuchung lesen.
    /// </summary>
    public class TXConnection
    {
        public string id { get; set; }
        public string dataSource { get; set; }
        public string database { get; set; }
        public string userId { get; set; }
        public string password { get; set; }
        public string terminalVersion { get; set; }
        public string intranetVersion { get; set; }
        public string applicationMode { get; set; }
        /// <summary>
        /// "host:port" of the communication server, or "" when bookings go to the database.
        /// </summary>
        public string communicationServer { get; set; } = "";

        public string ConnectionString
        {
            get
            {
                return String.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};Encrypt=false;Enlist=false", dataSource, database, userId, password);
            }
        }
    }
}
