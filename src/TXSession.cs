/*
 * Holds one login's user, connection id, personnel number and login time, all fixed at
 * construction.
 */
using System;

namespace TXportalWS
{
    /// <summary>
    /// Eine angemeldete Sitzung; sie lebt im Speicher, bis deleteSession sie entfernt.
    /// </summary>
    public class TXSession
    {
        public string id { get; private set; }
        public string username { get; private set; }
        public string connectionId { get; private set; }
        public int ElvoTixPersonalnummer { get; private set; }
        public DateTime loginDate { get; private set; }

        public TXSession(string username, string connectionId, int personalnummer)
        {
            // A new random Guid for each session, so ids don't repeat.
            this.id = Guid.NewGuid().ToString();
            this.username = username;
            this.connectionId = connectionId;
            this.ElvoTixPersonalnummer = personalnummer;
            // Local server time.
            this.loginDate = DateTime.Now;
        }
    }
}
