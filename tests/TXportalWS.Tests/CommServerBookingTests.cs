using System;
using System.Linq;
using System.Xml.Linq;
using DbStandIn;
using Xunit;

namespace TXportalWS.Tests
{
    /// <summary>createBuchung on the "comm" connection, whose bookings go to the communication server.</summary>
    [Collection("database")]
    public class CommServerBookingTests
    {
        readonly DatabaseFixture db;

        public CommServerBookingTests(DatabaseFixture db)
        {
            this.db = db;
        }

        /// <summary>
        /// Logs in anew for every call. Location, accuracy and hash are sent each time, and the
        /// hash comes back in the response.
        /// </summary>
        CreateBuchungResponse Book(string type, DateTime time, int offline, string auftrag, string kst = null)
        {
            return db.Service.createBuchung(new CreateBuchungRequest
            {
                sessionid = db.Login("dirk@comm", "dirk4"), buchungsart = type, datetime = time, offline = offline,
                auftragsnummer = auftrag, kostenstelle = kst, latitude = "50.1", longitude = "8.6", accuracy = "12", hash = "h"
            });
        }

        XElement[] DirksBookings(string auftrag)
        {
            // Reads the rows under the store's Sync lock, the same lock the tests take whenever
            // they touch the store directly.
            lock (db.Server.Store.Sync)
                return db.Server.Store.Rows("bookings").Where(r => r.Str("persnr") == "1004" && r.Str("auftrag") == auftrag).ToArray();
        }

        [Fact]
        public void BookingThroughServerIsShownByGetBuchungAtClientTimeOnlyWhenOffline()
        {
            var come = Book("K", new DateTime(2026, 7, 6, 7, 30, 0), 1, "comm-offline");
            var go = Book("G", new DateTime(2026, 7, 6, 16, 30, 0), 1, "comm-offline");
            // An online booking is expected to carry the server's current time, so the window is
            // taken around the call and widened by one second on each side.
            DateTime before = DateTime.Now.AddSeconds(-1);
            var online = Book("K", new DateTime(2026, 7, 7, 8, 0, 0), 0, "comm-online");
            DateTime after = DateTime.Now.AddSeconds(1);

            Assert.Equal(0, come.statuscode);
            Assert.Equal("OK", go.statustext);
            Assert.Equal("h", go.hash);
            var days = db.Service.getBuchung(new GetBuchungRequest { sessionid = db.Login("dirk@comm", "dirk4"), von = new DateTime(2026, 7, 6), bis = new DateTime(2026, 7, 6, 23, 59, 0) });
            var day = Assert.Single(days.Buchungen);
            Assert.Equal("K", day.beginnart);
            Assert.Equal(new DateTime(2026, 7, 6, 7, 30, 0), day.beginn);
            Assert.Equal(new DateTime(2026, 7, 6, 16, 30, 0), day.ende);
            // 07:30 to 16:30 is 09:00. Both times are the ones the client sent, because offline
            // was 1.
            Assert.Equal("09:00", day.Summe);
            Assert.Equal("50.1", DirksBookings("comm-offline")[0].Str("lat"));

            Assert.Equal(0, online.statuscode);
            // The stored time falls inside the window rather than on the 08:00 the client sent.
            DateTime time = Assert.Single(DirksBookings("comm-online")).Date("time").Value;
            Assert.InRange(time, before, after);
        }

        [Fact]
        public void ComeWithCostCentreIsSentAsKsAndRecordedAsComeWithItsCostCentre()
        {
            var response = Book("K", new DateTime(2026, 7, 8, 7, 45, 0), 1, "comm-kst", "4711");

            Assert.Equal(0, response.statuscode);
            var row = Assert.Single(DirksBookings("comm-kst"));
            // The stored row keeps type K and holds the cost centre in its kst attribute.
            Assert.Equal("K", row.Str("type"));
            Assert.Equal("4711", row.Str("kst"));
        }

        [Fact]
        public void RefusalAnswersCommunicationServiceErrorWithServersText()
        {
            var response = Book("D", new DateTime(2026, 7, 9, 9, 0, 0), 1, "comm-refused");

            // A refusal by the server becomes CommunicationServiceError, with the server's own
            // text passed through.
            Assert.Equal((int)ResponseStatuscode.CommunicationServiceError, response.statuscode);
            Assert.Equal("Buchungsart D ist nicht erlaubt.", response.statustext);
        }

        [Fact]
        public void ServerDownAnswersCommunicationServiceError()
        {
            // The port is kept so that the restart in finally listens where the connection
            // settings point. The fixture is shared, so later tests need the server back.
            int port = db.Comm.Port;
            db.Comm.Dispose();
            CreateBuchungResponse down;
            try
            {
                down = Book("G", new DateTime(2026, 7, 9, 17, 0, 0), 1, "comm-down");
            }
            finally
            {
                db.Comm = CommServer.Start(port, db.Server.Store);
            }

            // With no server listening, the booking fails with CommunicationServiceError and some
            // text, and no row is stored for its order.
            Assert.Equal((int)ResponseStatuscode.CommunicationServiceError, down.statuscode);
            Assert.False(string.IsNullOrEmpty(down.statustext));
            Assert.Empty(DirksBookings("comm-down"));
        }
    }
}
