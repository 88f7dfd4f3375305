using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Xunit;

namespace TXportalWS.Tests
{
    /// <summary>Bookings of anna (1001), her team leader clara (1003) and dirk (1004) in March 2026.</summary>
    [Collection("database")]
    public class BookingTests
    {
        /// <summary>
        /// This fixture comes from the "database" collection, so every test class in that
        /// collection shares one store and bookings stay there between tests.
        /// </summary>
        readonly DatabaseFixture db;

        public BookingTests(DatabaseFixture db)
        {
            this.db = db;
        }

        /// <summary>
        /// Sends offline = 1 so the booking carries the time given here. In the
        /// communication-server tests, an online booking is instead stamped with the current time.
        /// </summary>
        CreateBuchungResponse Book(string sessionid, string type, string time, string info = null) =>
            db.Service.createBuchung(new CreateBuchungRequest { sessionid = sessionid, buchungsart = type, datetime = DateTime.Parse(time), offline = 1, info = info });

        ListOfBuchung Days(string sessionid, string von, string bis)
        {
            // Returns only after asserting statuscode 0, using the service's statustext as the
            // failure message, so callers can use the list directly. Both von and bis are
            // included, as the one-day reads with equal dates show.
            var response = db.Service.getBuchung(new GetBuchungRequest { sessionid = sessionid, von = DateTime.Parse(von), bis = DateTime.Parse(bis) });
            Assert.True(response.statuscode == 0, response.statustext);
            return response.Buchungen;
        }

        /// <summary>
        /// A team_leader_for of 0 books on the caller's own account. A personnel number books on
        /// that person's behalf, and the service checks that number against the caller's team.
        /// </summary>
        SetBookPeriodResponse Period(string sessionid, string type, string begin, string end, int teamLeaderFor = 0) =>
            db.Service.setBookPeriod(new SetBookPeriodRequest { sessionid = sessionid, book_type = type, book_beginn = begin, book_end = end, team_leader_for = teamLeaderFor });

        [Fact]
        public void CreateBuchungThenGetBuchungShowsEachDayWithBeginEndSumAndAbsence()
        {
            string anna = db.Login("anna@acme", "anna1");
            // This sets up two pairs on the first day: 08:00 to 12:00 closed by the P booking,
            // then 12:30 to 17:00.
            Assert.Equal(0, Book(anna, "K", "2026-03-02T08:00:00").statuscode);
            Assert.Equal(0, Book(anna, "P", "2026-03-02T12:00:00", "Arzt").statuscode);
            Assert.Equal(0, Book(anna, "K", "2026-03-02T12:30:00").statuscode);
            Assert.Equal(0, Book(anna, "G", "2026-03-02T17:00:00").statuscode);
            Assert.Equal(0, Book(anna, "K", "2026-03-03T08:00:00").statuscode);
            Assert.Equal(0, Book(anna, "G", "2026-03-03T12:00:00").statuscode);

            var days = Days(anna, "2026-03-02", "2026-03-03");

            // Both days of the inclusive range come back, one entry per day, in date order.
            Assert.Equal(2, days.Count);
            var first = days[0];
            Assert.Equal(new DateTime(2026, 3, 2), first.Datum);
            Assert.Equal("K", first.beginnart);
            Assert.Equal(new DateTime(2026, 3, 2, 8, 0, 0), first.beginn);
            Assert.Equal("G", first.endeart);
            Assert.Equal(new DateTime(2026, 3, 2, 17, 0, 0), first.ende);
            // 4:00 from 08:00 to 12:00 plus 4:30 from 12:30 to 17:00 gives 08:30. The gap from P
            // to K is not counted, and against the 08:00 target the difference is +00:30.
            Assert.Equal("08:30", first.Summe);
            Assert.Equal("08:00", first.soll);
            Assert.Equal("00:30", first.Diff);
            // The info text passed with the P booking becomes the day's info.
            Assert.Equal("Arzt", first.Tagesinfo);
            Assert.Null(first.FehlzeitID);
            // The second day has 08:00 to 12:00, which is 04:00 against the 08:00 target, hence
            // -04:00. Its absence 1 comes from the seed data, not from these bookings.
            var second = days[1];
            Assert.Equal("04:00", second.Summe);
            Assert.Equal("-04:00", second.Diff);
            Assert.Equal("1", second.FehlzeitID);
            Assert.Equal("Urlaub", second.FehlzeitName);
            Assert.Equal("65280", second.FehlzeitFarbe);
        }

        [Fact]
        public void CreateBuchungRefusesTypeTheUserMayNotBook()
        {
            string dirk = db.Login("dirk@acme", "dirk4");

            // Type D is refused for 1004, and the service answers with status 3 and a refusal text
            // naming the type.
            var response = Book(dirk, "D", "2026-03-04T08:00:00");

            Assert.Equal(3, response.statuscode);
            Assert.Equal("Buchungsart D ist nicht erlaubt.", response.statustext);
            // Reading the day back shows the refused booking was not stored.
            Assert.Empty(Days(dirk, "2026-03-04", "2026-03-04"));
        }

        [Fact]
        public void SetBookPeriodThenGetBuchungShowsThePeriod()
        {
            string anna = db.Login("anna@acme", "anna1");

            // A period is one request carrying both begin and end. getBuchung shows it as a K/G
            // pair, so 08:00 to 16:00 gives 08:00 against the 08:00 target and a zero difference.
            Assert.Equal(0, Period(anna, "K", "2026-03-09T08:00:00", "2026-03-09T16:00:00").statuscode);

            var day = Days(anna, "2026-03-09", "2026-03-09").Single();
            Assert.Equal("K", day.beginnart);
            Assert.Equal(new DateTime(2026, 3, 9, 8, 0, 0), day.beginn);
            Assert.Equal("G", day.endeart);
            Assert.Equal(new DateTime(2026, 3, 9, 16, 0, 0), day.ende);
            Assert.Equal("08:00", day.Summe);
            Assert.Equal("00:00", day.Diff);

            // Type AN leaves out the last date; the request still reaches the procedure.
            var json = Encoding.UTF8.GetBytes("{\"sessionid\":\"" + anna + "\",\"book_type\":\"AN\",\"book_beginn\":\"2026-03-11\"}");
            // The request is read from JSON the way a client would send it, so book_end is never
            // assigned.
            var an = (SetBookPeriodRequest)new DataContractJsonSerializer(typeof(SetBookPeriodRequest)).ReadObject(new MemoryStream(json));
            Assert.Equal("Buchungsart AN ist nicht erlaubt.", db.Service.setBookPeriod(an).statustext);
        }

        [Fact]
        public void UpdateBookingChangesThePair()
        {
            string anna = db.Login("anna@acme", "anna1");
            Assert.Equal(0, Period(anna, "K", "2026-03-10T08:00:00", "2026-03-10T16:00:00").statuscode);
            // BuchungsId of the day is the begin booking, and the test takes id + 1 as the end
            // booking of the same period.
            int id = Days(anna, "2026-03-10", "2026-03-10").Single().BuchungsId;

            // One call rewrites both bookings of the pair: type D from 07:00 to 17:00, which
            // getBuchung then sums to 10:00.
            var response = db.Service.updateBooking(new UpdateBookingRequest { sessionid = anna, book_type = "D", book_beginn_id = id, book_end_id = id + 1,
                                                                               book_beginn = "2026-03-10T07:00:00", book_end = "2026-03-10T17:00:00" });

            Assert.True(response.statuscode == 0, response.statustext);
            var day = Days(anna, "2026-03-10", "2026-03-10").Single();
            Assert.Equal("D", day.beginnart);
            Assert.Equal(new DateTime(2026, 3, 10, 7, 0, 0), day.beginn);
            Assert.Equal(new DateTime(2026, 3, 10, 17, 0, 0), day.ende);
            Assert.Equal("10:00", day.Summe);
        }

        [Fact]
        public void DeleteBookingRemovesThePair()
        {
            string anna = db.Login("anna@acme", "anna1");
            Assert.Equal(0, Period(anna, "K", "2026-03-11T08:00:00", "2026-03-11T16:00:00").statuscode);
            int id = Days(anna, "2026-03-11", "2026-03-11").Single().BuchungsId;

            // Here the ids are passed as strings, unlike the ints updateBooking takes. Deleting
            // both ids of the pair leaves the day with no entry at all.
            var response = db.Service.deleteBooking(new DeleteBookingRequest { sessionid = anna, book_type = "K", book_beginn_id = id.ToString(), book_end_id = (id + 1).ToString() });

            Assert.True(response.statuscode == 0, response.statustext);
            Assert.Empty(Days(anna, "2026-03-11", "2026-03-11"));
        }

        [Fact]
        public void CreateBookingWithLoginBooksWithPasswordOrPinAndRefusesBadCredentials()
        {
            // Books without a session, using either domain, user and password, or domain and PIN
            // alone.
            CreateBookingWithLoginResponse BookWithLogin(string domain, string user, string password, string pin, string type, string time) =>
                db.Service.createBookingWithLogin(new CreateBookingWithLoginRequest { LoginDomain = domain, UserName = user, Password = password, PinCode = pin,
                                                                                      BookingType = type, bookDate = DateTime.Parse(time), Offline = 1 });

            // The first two calls form the pair 08:00 to 15:00, which is 07:00. The three failing
            // calls all use 09:00, so had any been stored, the day read at the end would not be
            // this single pair.
            Assert.Equal(0, BookWithLogin("acme", "anna", "anna1", null, "K", "2026-03-12T08:00:00").statuscode);
            Assert.Equal(0, BookWithLogin("acme", null, null, "1111", "G", "2026-03-12T15:00:00").statuscode);
            var wrongPassword = BookWithLogin("acme", "anna", "falsch", null, "K", "2026-03-12T09:00:00");
            var wrongPin = BookWithLogin("acme", null, null, "9999", "K", "2026-03-12T09:00:00");
            // The last call gives a domain the service does not know, and it gets its own text
            // rather than the credentials text.
            var unknownDomain = BookWithLogin("", "anna", "anna1", null, "K", "2026-03-12T09:00:00");

            Assert.Equal("Anmeldedaten ungueltig.", wrongPassword.statustext);
            Assert.Equal("Anmeldedaten ungueltig.", wrongPin.statustext);
            Assert.Equal("Login-Domain unbekannt.", unknownDomain.statustext);
            var day = Days(db.Login("anna@acme", "anna1"), "2026-03-12", "2026-03-12").Single();
            Assert.Equal(new DateTime(2026, 3, 12, 8, 0, 0), day.beginn);
            Assert.Equal(new DateTime(2026, 3, 12, 15, 0, 0), day.ende);
            Assert.Equal("07:00", day.Summe);
        }

        [Fact]
        public void GetBookProtocolListsRefusedBookingsOnlyWithErrors()
        {
            string anna = db.Login("anna@acme", "anna1");
            // The X booking is refused. Its answer is not checked here, only its trace in the
            // protocol.
            Book(anna, "K", "2026-03-13T08:00:00");
            Book(anna, "X", "2026-03-13T08:01:00");
            GetBookProtocolResponse Protocol(string sessionid, int withError, int teamLeaderFor = 0) =>
                db.Service.getBookProtocol(new GetBookProtocolRequest { SessionID = sessionid, BookDate = new DateTime(2026, 3, 13), WithError = withError, Teamleader_for = teamLeaderFor });

            var without = Protocol(anna, 0);
            // The protocol with errors is read by team leader 1003 on behalf of 1001.
            var with = Protocol(db.Login("clara@acme", "clara3"), 1, 1001);

            Assert.True(without.statuscode == 0, without.statustext);
            // Without errors, the protocol lists only the accepted K booking, which has no error
            // text.
            var booked = Assert.Single(without.BookProtocol);
            Assert.Equal(1001, booked.PersonalNummer);
            Assert.Equal("K", booked.BookType);
            Assert.Equal(new DateTime(2026, 3, 13, 8, 0, 0), booked.BookDate);
            Assert.Null(booked.BookError);
            Assert.True(with.statuscode == 0, with.statustext);
            // With errors, both attempts appear in time order, and the refused one carries the
            // same text createBuchung gives for a refused type.
            Assert.Equal(new[] { "K", "X" }, with.BookProtocol.Select(p => p.BookType));
            Assert.Equal("Buchungsart X ist nicht erlaubt.", with.BookProtocol[1].BookError);
        }

        [Fact]
        public void TeamLeaderBooksForTeamMemberOthersAreRefused()
        {
            string clara = db.Login("clara@acme", "clara3");
            string dirk = db.Login("dirk@acme", "dirk4");
            string anna = db.Login("anna@acme", "anna1");

            // The leader books the period for 1001, so the pair appears among 1001's own days.
            Assert.Equal(0, Period(clara, "K", "2026-03-16T08:00:00", "2026-03-16T12:00:00", 1001).statuscode);
            int id = Days(anna, "2026-03-16", "2026-03-16").Single().BuchungsId;

            // 1004 may not act for 1001: setBookPeriod, deleteBooking and getBookProtocol on
            // 1001's behalf are all refused, the latter two with status 4.
            Assert.Equal("Keine Berechtigung fuer Personalnummer 1001.", Period(dirk, "K", "2026-03-16T13:00:00", "2026-03-16T14:00:00", 1001).statustext);
            Assert.Equal(4, db.Service.deleteBooking(new DeleteBookingRequest { sessionid = dirk, book_type = "K", book_beginn_id = id.ToString(), book_end_id = (id + 1).ToString(), team_leader_for = "1001" }).statuscode);
            Assert.Equal(4, db.Service.getBookProtocol(new GetBookProtocolRequest { SessionID = dirk, BookDate = new DateTime(2026, 3, 16), Teamleader_for = 1001 }).statuscode);
            // Without team_leader_for, updateBooking checks the booking against the caller's own
            // number, 1004, and refuses it.
            Assert.Equal($"Buchung {id} gehoert nicht zu Personalnummer 1004.",
                db.Service.updateBooking(new UpdateBookingRequest { sessionid = dirk, book_type = "K", book_beginn_id = id, book_end_id = id + 1,
                                                                    book_beginn = "2026-03-16T07:00:00", book_end = "2026-03-16T12:00:00" }).statustext);
            // The day still shows the leader's 08:00 to 12:00 and 04:00, so none of the refused
            // calls changed or removed it.
            var day = Days(anna, "2026-03-16", "2026-03-16").Single();
            Assert.Equal(new DateTime(2026, 3, 16, 8, 0, 0), day.beginn);
            Assert.Equal("04:00", day.Summe);
        }
    }
}
