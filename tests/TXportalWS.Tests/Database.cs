using System;
using Xunit;

namespace TXportalWS.Tests
{
    /// <summary>
    /// Starts the database stand-in once for all tests of the "database" collection, on the port of
    /// the connection settings, with the seed data of stubs/DbStandIn/data.xml, and beside it the
    /// communication-server stand-in on the port of the "comm" connection's communicationServer.
    /// </summary>
    public sealed class DatabaseFixture : IDisposable
    {
        public readonly DbStandIn.Server Server;
        /// <summary>A test may stop it, but must start it again on the same port.</summary>
        public DbStandIn.CommServer Comm;
        public readonly global::TXportalWS.TXportalWS Service = new global::TXportalWS.TXportalWS();

        public DatabaseFixture()
        {
            string dataSource = Helper.GetTXConnection("acme").dataSource;
            Server = DbStandIn.Server.Start(int.Parse(dataSource.Substring(dataSource.IndexOf(',') + 1)), null);
            string comm = Helper.GetTXConnection("comm").communicationServer;
            Comm = DbStandIn.CommServer.Start(int.Parse(comm.Substring(comm.LastIndexOf(':') + 1)), Server.Store);
        }

        /// <summary>createSession for a seeded user; fails the test unless it answers OK.</summary>
        public string Login(string username, string password)
        {
            var response = Service.createSession(new CreateSessionRequest { username = username, password = password });
            Assert.True(response.statuscode == 0, response.statustext);
            return response.sessionid;
        }

        public void Dispose()
        {
            Comm.Dispose();
            Server.Dispose();
        }
    }

    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
