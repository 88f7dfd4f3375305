/*
 * Exercises order bookings and calendars for personnel number 1002, who logs in by PIN on the
 * terminal domain. An order booking is a K booking that names an order and a step; the next K or a
 * G ends it. The tests check the active order, the per-day minutes and the calendars built from
 * these pairs. Each test books on its own days. One test removes its bookings afterwards, so its
 * open bookings are not left in the shared store.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace TXportalWS.Tests
{
    /// <summary>Job bookings (BDE) and calendars of ben (1002) in May 2026; order bookings are K bookings with order and step.</summary>
    [Collection("database")]
    public class JobTests
    {
        readonly DatabaseFixture db;

        public JobTests(DatabaseFixture db)
        {
            this.db = db;
        }

        string LoginBen()
        {
            // PIN login needs no user name, because the PIN and its domain identify 1002.
            var response = db.Service.createSession(new CreateSessionRequest { pin = "2222", pindomain = "terminal" });
            Assert.True(response.statuscode == 0, response.statustext);
            return response.sessionid;
        }

        /// <summary>
        /// Asserts that each booking is accepted, so a later failure points at the read rather than
        /// at the booking.
        /// </summary>
        void Book(string sessionid, string type, string time, string auftrag = null, string schritt = null)
        {
            var response = db.Service.createBuchung(new CreateBuchungRequest
            {
                sessionid = sessionid, buchungsart = type, datetime = DateTime.Parse(time), offline = 1, auftragsnummer = auftrag, auftragsschritt = schritt
            });
            Assert.True(response.statuscode == 0, response.statustext);
        }

        [Fact]
        public void GetBDEListsTheOrdersTheUserMayBookWithTheirSteps()
        {
            var response = db.Service.getBDE(new GetBDERequest { sessionid = LoginBen() });

            Assert.Equal(0, response.statuscode);
            // Both orders come back, each with its steps. multiple is 0 for step 10 and 1 for step
            // 20 of A100.
            Assert.Equal(new[] { "A100", "A200" }, response.Auftraege.Select(a => a.auftragsnummer));
            var a100 = response.Auftraege[0];
            Assert.Equal("Montage Halle 3", a100.bezeichnung);
            Assert.Equal(new[] { "10 Vorbereitung 0", "20 Montage 1" }, a100.Auftragsschritte.Select(s => s.nummer + " " + s.bezeichnung + " " + s.multiple));
        }

        [Fact]
        public void OrderStartedByBookingIsActiveUntilTheGo()
        {
            string sessionid = LoginBen();
            // There are three K bookings: A100/10 from 08:00, A200/10 from 09:30, and A100/10
            // again from 10:00.
            Book(sessionid, "K", "2026-05-29T08:00:00", "A100", "10");
            Book(sessionid, "K", "2026-05-29T09:30:00", "A200", "10");
            Book(sessionid, "K", "2026-05-29T10:00:00", "A100", "10");

            var active = db.Service.getActiveBDE(new GetActiveBDERequest { sessionid = sessionid });

            Assert.Equal(0, active.statuscode);
            var bde = Assert.Single(active.ActiveBDE);
            Assert.Equal("1 A100 Montage Halle 3 10 Vorbereitung", string.Join(" ", bde.auftrag_id, bde.auftrag_nummer, bde.auftrag_name, bde.schritt_nummer, bde.schritt_name));
            // The active order is the last one started, A100 step 10 from 10:00. Its actual 90
            // minutes match the 08:00 to 09:30 span already booked on that step, and the target of
            // 60 comes from the seed data.
            Assert.Equal(new DateTime(2026, 5, 29, 10, 0, 0), bde.auftrag_start);
            Assert.Equal("60", bde.auftrag_zeit_soll);
            Assert.Equal("90", bde.auftrag_zeit_ist);

            // A G ends the running order, leaving nothing active.
            Book(sessionid, "G", "2026-05-29T12:00:00");
            Assert.Empty(db.Service.getActiveBDE(new GetActiveBDERequest { sessionid = sessionid }).ActiveBDE);
        }

        [Fact]
        public void GetBDEBuchungGivesEachDayWithItsOrderBookingsAndMinutes()
        {
            string sessionid = LoginBen();
            Book(sessionid, "K", "2026-05-11T08:00:00", "A100", "10");
            Book(sessionid, "K", "2026-05-11T08:45:00", "A100", "20");
            Book(sessionid, "G", "2026-05-11T16:00:00");

            // Both days of the range are included. The second day has no bookings but still gets
            // an entry with empty details.
            var response = db.Service.getBDEBuchung(new GetBDEBuchungRequest { sessionid = sessionid, von = new DateTime(2026, 5, 11), bis = new DateTime(2026, 5, 12) });

            Assert.Equal(0, response.statuscode);
            Assert.Equal(new DateTime?[] { new DateTime(2026, 5, 11), new DateTime(2026, 5, 12) }, response.BDEBuchung.Select(b => b.datum));
            var day = response.BDEBuchung[0];
            Assert.Equal(new DateTime(2026, 5, 11, 8, 0, 0), day.pze_beginn);
            Assert.Equal(new DateTime(2026, 5, 11, 16, 0, 0), day.pze_ende);
            // Step 10 runs from 08:00 to 08:45, which is 45 minutes. Step 20 runs from 08:45 until
            // the G at 16:00, which is 7:15 or 435 minutes.
            Assert.Equal(new[] { "A100 10 Vorbereitung 45", "A100 20 Montage 435" },
                day.BDEDetails.Select(d => string.Join(" ", d.auftrag_nummer, d.schritt_nummer, d.schritt_name, d.dauer_min)));
            Assert.Equal(new DateTime(2026, 5, 11, 8, 45, 0), day.BDEDetails[1].bde_beginn);
            Assert.Equal(new DateTime(2026, 5, 11, 16, 0, 0), day.BDEDetails[1].bde_ende);
            Assert.Empty(response.BDEBuchung[1].BDEDetails);
        }

        [Fact]
        public void ComeAndOrderBookingWithoutGoStayOpenAndTheNextDayPairsOnItsOwn()
        {
            string sessionid = LoginBen();
            // The first day has a come with an order but no G. The second day has its own pair
            // from 07:00 to 11:00.
            Book(sessionid, "K", "2026-05-18T07:00:00", "A100", "20");
            Book(sessionid, "K", "2026-05-19T07:00:00", "A200", "10");
            Book(sessionid, "G", "2026-05-19T11:00:00");
            DateTime von = new DateTime(2026, 5, 18), bis = new DateTime(2026, 5, 19);
            try
            {
                // Leader 1003 reads 1002's attendance calendar, while 1002 reads its own order
                // calendar and day.
                var pze = db.Service.getCalendarPZE(new GetCalendarPZERequest { sessionid = db.Login("clara@acme", "clara3"), team_leader_for = 1002, von = von, bis = bis });
                var bde = db.Service.getCalendarBDE(new GetCalendarBDERequest { sessionid = sessionid, von = von, bis = bis });
                var day = db.Service.getBDEBuchung(new GetBDEBuchungRequest { sessionid = sessionid, von = bis, bis = bis }).BDEBuchung.Single();

                // The first day's pair has no end, so nothing follows the dash. The second day's K
                // does not serve as the first day's end.
                Assert.Equal(new[] { "05-18 07:00-", "05-19 07:00-11:00" }, pze.CalendarPZE.Select(p => $"{p.beginn:MM-dd HH:mm}-{p.ende:HH:mm}"));
                // The A100 booking has no end and no minutes. A200 ends at 11:00 after 240
                // minutes.
                Assert.Equal(new[] { "A100 -", "A200 11:00-240" }, bde.CalendarBDE.Select(b => $"{b.auftrag_nummer} {b.ende:HH:mm}-{b.dauer_min}"));
                // Read alone, the second day pairs 07:00 with 11:00 and ignores the open booking
                // before it.
                Assert.Equal("07:00-11:00", $"{day.pze_beginn:HH:mm}-{day.pze_ende:HH:mm}");
            }
            finally
            {
                // Removes every 1002 booking whose stored time text starts with the given prefix,
                // which covers days 10 to 19 of the month. This includes the open come of the
                // first day.
                lock (db.Server.Store.Sync) db.Server.Store.List("bookings").Elements().Where(b => (string)b.Attribute("persnr") == "1002" && ((string)b.Attribute("time")).StartsWith("2026-05-1")).Remove();
            }
        }

        [Fact]
        public void CalendarsOverARangeShowAbsenceAttendanceAndOrderBookings()
        {
            string sessionid = LoginBen();
            // Books on the first day: A100/20 from 07:30, A200/10 from 09:30, and G at 12:00.
            Book(sessionid, "K", "2026-05-06T07:30:00", "A100", "20");
            Book(sessionid, "K", "2026-05-06T09:30:00", "A200", "10");
            Book(sessionid, "G", "2026-05-06T12:00:00");
            DateTime von = new DateTime(2026, 5, 6), bis = new DateTime(2026, 5, 8);

            var head = db.Service.getCalendarHead(new GetCalendarHeadRequest { sessionid = sessionid, von = von, bis = bis });
            var pze = db.Service.getCalendarPZE(new GetCalendarPZERequest { sessionid = sessionid, von = von, bis = bis });
            var bde = db.Service.getCalendarBDE(new GetCalendarBDERequest { sessionid = sessionid, von = von, bis = bis });

            Assert.Equal(new[] { 0, 0, 0 }, new[] { head.statuscode, pze.statuscode, bde.statuscode });
            // The head has one entry per day of the inclusive range, three here.
            Assert.Equal(new DateTime?[] { von, von.AddDays(1), bis }, head.CalendarHead.Select(h => h.datum));
            // The second and third days carry absence 1 from the seed data, which on the third day
            // has a duration of 240.
            Assert.Equal(new[] { null, "1", "1" }, head.CalendarHead.Select(h => h.fehlzeit_id));
            Assert.Equal("Urlaub 65280 240", string.Join(" ", head.CalendarHead[2].fehlzeit_name, head.CalendarHead[2].fehlzeit_color, head.CalendarHead[2].fehlzeit_dauer));
            // Only the first day has attendance: one pair from 07:30 to 12:00.
            var pair = Assert.Single(pze.CalendarPZE);
            Assert.Equal(new DateTime(2026, 5, 6, 7, 30, 0), pair.beginn);
            Assert.Equal(new DateTime(2026, 5, 6, 12, 0, 0), pair.ende);
            // A100/20 runs from 07:30 to 09:30, which is 120 minutes. A200/10 runs from 09:30 to
            // 12:00, which is 150 minutes.
            Assert.Equal(new[] { "A100 Montage Halle 3 20 Montage 120", "A200 Wartung Presse 10 Inspektion 150" },
                bde.CalendarBDE.Select(b => string.Join(" ", b.auftrag_nummer, b.auftrag_name, b.schritt_nummer, b.schritt_name, b.dauer_min)));
            Assert.Equal(new DateTime(2026, 5, 6, 9, 30, 0), bde.CalendarBDE[1].beginn);
        }

        [Fact]
        public void LeaderGetsMemberCalendarOthersAreRefused()
        {
            DateTime von = new DateTime(2026, 5, 7), bis = new DateTime(2026, 5, 8);
            string clara = db.Login("clara@acme", "clara3");
            string dirk = db.Login("dirk@acme", "dirk4");

            // Leader 1003 may read the calendar of 1002 but not of 1004, who is outside the team.
            // 1004 may not read the calendar of 1002.
            var member = db.Service.getCalendarHead(new GetCalendarHeadRequest { sessionid = clara, team_leader_for = 1002, von = von, bis = bis });
            var notHers = db.Service.getCalendarHead(new GetCalendarHeadRequest { sessionid = clara, team_leader_for = 1004, von = von, bis = bis });
            var refused = db.Service.getCalendarBDE(new GetCalendarBDERequest { sessionid = dirk, team_leader_for = 1002, von = von, bis = bis });

            Assert.Equal(0, member.statuscode);
            Assert.Equal(new[] { "Urlaub", "Urlaub" }, member.CalendarHead.Select(h => h.fehlzeit_name));
            Assert.Equal("Keine Berechtigung fuer Personalnummer 1004.", notHers.statustext);
            Assert.NotEqual(0, refused.statuscode);
            Assert.Equal("Keine Berechtigung fuer Personalnummer 1002.", refused.statustext);
            // A refused call still returns an empty list, not null.
            Assert.Empty(refused.CalendarBDE);
        }
    }
}
