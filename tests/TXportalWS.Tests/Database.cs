using System;
using Xunit;

namespace TXportalWS.Tests
{
    /// <summary>
    /// Starts the database stand-in once for all tests of the "database" collection, on the port of
    /// the connection settings, with the seed data of stubs/DbStandIn/data.xml.
    /// </summary>
    public sealed class DatabaseFixture : IDisposable
    {
        public readonly DbStandIn.Server Server;
        public readonly global::TXportalWS.TXportalWS Service = new global::TXportalWS.TXportalWS();

        public DatabaseFixture()
        {
            string dataSource = Helper.GetTXConnection("acme").dataSource;
            Server = DbStandIn.Server.Start(int.Parse(dataSource.Substring(dataSource.IndexOf(',') + 1)), null);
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
            Server.Dispose();
        }
    }

    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
