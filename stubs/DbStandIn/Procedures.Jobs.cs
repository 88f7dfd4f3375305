// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Procedures for job bookings (BDE) and the calendars, computed from <orders>, <order_steps>, <bookings>
// and <absences>. A booking with auftrag and schritt starts that order step; the next such booking or the
// next go (G) of the same day ends it. An attendance pair runs from a come (K) while absent to the next go
// of the same day; without one it stays open.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DbStandIn
{
    public static partial class Procedures
    {
        /// <summary>spWebGetBDE(@Personalnummer) -> ListOfAuftrag: the orders the user may book, with their steps.</summary>
        public static void spWebGetBDE(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            c.Xml(new XElement("ListOfAuftrag", c.Store.Rows("orders")
                .Where(o => (o.Str("users") ?? "").Split(',').Contains(user.Str("persnr")))
                .Select(o => new XElement("Auftrag", E("auftragsnummer", o.Str("nummer")), E("bezeichnung", o.Str("name")),
                    new XElement("ListOfAuftragsschritt", c.Store.Rows("order_steps").Where(s => s.Str("auftrag") == o.Str("nummer"))
                        .Select(s => new XElement("Auftragsschritt", E("schrittnummer", s.Str("nummer")),
                            E("schrittbezeichnung", s.Str("name")), E("multiple", s.Flag("multiple")))))))));
            c.Status(0, "OK");
        }

        /// <summary>
        /// spWebGetActiveBDE(@Personalnummer) -> ListOfActiveBDE: the started, unended order steps with their
        /// start, target time and actual time (minutes of the user's ended bookings on that step).
        /// </summary>
        public static void spWebGetActiveBDE(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            var spans = OrderSpans(c.Store, user).ToList();
            c.Xml(new XElement("ListOfActiveBDE", spans.Where(s => s.end == null).Select(s =>
            {
                XElement order = Order(c.Store, s.begin);
                int ist = spans.Where(x => x.end != null && x.begin.Str("auftrag") == s.begin.Str("auftrag") && x.begin.Str("schritt") == s.begin.Str("schritt"))
                    .Sum(x => Minutes(x.begin, x.end));
                return new XElement("ActiveBDE", E("auftrag_id", order?.Str("id") ?? ""), OrderFields(c.Store, s.begin),
                    E("auftrag_start", s.begin.Date("time")), E("auftrag_zeit_soll", Step(c.Store, s.begin)?.Str("soll") ?? ""), E("auftrag_zeit_ist", ist));
            })));
            c.Status(0, "OK");
        }

        /// <summary>
        /// spWebGetBDEBuchung(@Personalnummer, @von, @bis) -> ListOfBDEBuchung: per day the first come and last
        /// go, the absence, the come's cost centre and one BDEDetail per order booking begun that day.
        /// </summary>
        public static void spWebGetBDEBuchung(Call c)
        {
            XElement user = User(c);
            if (user == null || !Days(c, out var days)) return;
            var pairs = Pairs(c.Store, user).ToList();
            var spans = OrderSpans(c.Store, user).ToList();
            c.Xml(new XElement("ListOfBDEBuchung", days.Select(day =>
            {
                var first = pairs.FirstOrDefault(p => On(p.begin, day));
                var last = pairs.LastOrDefault(p => On(p.begin, day));
                return new XElement("BDEBuchung", E("datum", day),
                    E("pze_beginn_id", first.begin?.Str("id")), E("pze_beginn", first.begin?.Date("time")),
                    E("pze_ende_id", last.end?.Str("id")), E("pze_ende", last.end?.Date("time")),
                    AbsenceFields(c.Store, user, day), E("kst_nummer", first.begin?.Str("kst")),
                    new XElement("ListOfBDEDetail", spans.Where(s => On(s.begin, day)).Select(s => new XElement("BDEDetail",
                        E("bde_id", s.begin.Str("id")), OrderFields(c.Store, s.begin).Take(2),
                        E("bde_beginn", s.begin.Date("time")), E("bde_ende", s.end?.Date("time")),
                        OrderFields(c.Store, s.begin).Skip(2), E("dauer_min", s.end == null ? "" : (object)Minutes(s.begin, s.end))))));
            })));
            c.Status(0, "OK");
        }

        /// <summary>spWebGetCalendarHead(@Personalnummer, @team_leader_for, @von, @bis): one CalendarHead per day with its absence.</summary>
        public static void spWebGetCalendarHead(Call c)
        {
            XElement user = Target(c);
            if (user == null || !Days(c, out var days)) return;
            c.Xml(new XElement("ListOfCalendarHead", days.Select(day => new XElement("CalendarHead",
                E("id", day.ToString("yyyyMMdd", CultureInfo.InvariantCulture)), E("datum", day), AbsenceFields(c.Store, user, day),
                E("fehlzeit_antrag", string.IsNullOrEmpty(Absence(c.Store, user.Str("persnr"), day)?.Str("workflow")) ? null : (object)1)))));
            c.Status(0, "OK");
        }

        /// <summary>spWebGetCalendarPZE(@Personalnummer, @team_leader_for, @von, @bis): one CalendarPZE per attendance pair begun in the range.</summary>
        public static void spWebGetCalendarPZE(Call c)
        {
            XElement user = Target(c);
            if (user == null || !Days(c, out var days)) return;
            c.Xml(new XElement("ListOfCalendarPZE", Pairs(c.Store, user).Where(p => days.Any(d => On(p.begin, d))).Select(p => new XElement("CalendarPZE",
                E("id", p.begin.Str("id")), E("datum", p.begin.Date("time").Value.Date), E("beginn_id", p.begin.Str("id")), E("beginn", p.begin.Date("time")),
                E("ende_id", p.end?.Str("id")), E("ende", p.end?.Date("time")), E("kst_nummer", p.begin.Str("kst"))))));
            c.Status(0, "OK");
        }

        /// <summary>spWebGetCalendarBDE(@Personalnummer, @team_leader_for, @von, @bis): one CalendarBDE per order booking begun in the range.</summary>
        public static void spWebGetCalendarBDE(Call c)
        {
            XElement user = Target(c);
            if (user == null || !Days(c, out var days)) return;
            c.Xml(new XElement("ListOfCalendarBDE", OrderSpans(c.Store, user).Where(s => days.Any(d => On(s.begin, d))).Select(s => new XElement("CalendarBDE",
                E("id", s.begin.Str("id")), E("datum", s.begin.Date("time").Value.Date), OrderFields(c.Store, s.begin).Take(2),
                E("beginn", s.begin.Date("time")), E("ende", s.end?.Date("time")), OrderFields(c.Store, s.begin).Skip(2),
                E("dauer_min", s.end == null ? "" : (object)Minutes(s.begin, s.end))))));
            c.Status(0, "OK");
        }

        static bool Days(Call c, out List<DateTime> days)
        {
            DateTime? von = c.Date("@von")?.Date, bis = c.Date("@bis")?.Date;
            days = new List<DateTime>();
            if (von == null || bis == null || bis < von)
            {
                c.Status(1, "Zeitraum von/bis fehlt oder ist ungueltig.");
                return false;
            }
            for (DateTime d = von.Value; d <= bis; d = d.AddDays(1)) days.Add(d);
            return true;
        }

        static bool On(XElement booking, DateTime day) => booking.Date("time").Value.Date == day;

        static int Minutes(XElement begin, XElement end) => (int)(end.Date("time").Value - begin.Date("time").Value).TotalMinutes;

        /// <summary>The user's stored (not refused) bookings in time order.</summary>
        static List<XElement> Bookings(Store store, XElement user) => store.Rows("bookings")
            .Where(b => b.Str("persnr") == user.Str("persnr") && b.Str("error") == null)
            .OrderBy(b => b.Date("time")).ThenBy(b => b.Int("id")).ToList();

        static bool IsOrder(XElement b) => !string.IsNullOrEmpty(b.Str("auftrag")) && !string.IsNullOrEmpty(b.Str("schritt"));

        static IEnumerable<(XElement begin, XElement end)> OrderSpans(Store store, XElement user)
        {
            var bookings = Bookings(store, user);
            for (int i = 0; i < bookings.Count; i++)
                if (IsOrder(bookings[i]))
                    yield return (bookings[i], bookings.Skip(i + 1).TakeWhile(b => On(b, bookings[i].Date("time").Value.Date)).FirstOrDefault(b => IsOrder(b) || b.Str("type") == "G"));
        }

        static IEnumerable<(XElement begin, XElement end)> Pairs(Store store, XElement user)
        {
            XElement open = null;
            foreach (XElement b in Bookings(store, user))
            {
                if (open != null && !On(b, open.Date("time").Value.Date))
                {
                    yield return (open, null);
                    open = null;
                }
                if (b.Str("type") == "K" && open == null) open = b;
                else if (b.Str("type") == "G" && open != null)
                {
                    yield return (open, b);
                    open = null;
                }
            }
            if (open != null) yield return (open, null);
        }

        static XElement Order(Store store, XElement booking) => store.Find("orders", "nummer", booking.Str("auftrag"));

        static XElement Step(Store store, XElement booking) => store.Rows("order_steps")
            .FirstOrDefault(s => s.Str("auftrag") == booking.Str("auftrag") && s.Str("nummer") == booking.Str("schritt"));

        /// <summary>auftrag_nummer, auftrag_name, schritt_nummer, schritt_name of an order booking (names "" when unknown).</summary>
        static XElement[] OrderFields(Store store, XElement booking) => new[]
        {
            E("auftrag_nummer", booking.Str("auftrag")), E("auftrag_name", Order(store, booking)?.Str("name") ?? ""),
            E("schritt_nummer", booking.Str("schritt")), E("schritt_name", Step(store, booking)?.Str("name") ?? "")
        };

        /// <summary>fehlzeit_id, fehlzeit_dauer (the user's daily target minutes), fehlzeit_name, fehlzeit_color of the day's absence.</summary>
        static XElement[] AbsenceFields(Store store, XElement user, DateTime day)
        {
            XElement absence = Absence(store, user.Str("persnr"), day);
            if (absence == null) return new XElement[0];
            XElement type = store.Find("fehlzeiten", "id", absence.Str("fehlzeit"));
            return new[] { E("fehlzeit_id", absence.Str("fehlzeit")), E("fehlzeit_dauer", user.Str("soll")), E("fehlzeit_name", type?.Str("name")), E("fehlzeit_color", type?.Str("farbe")) };
        }
    }
}
