// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Procedures on the <bookings> list. A booking row: id, persnr, time (ISO 8601), type, kst, auftrag,
// schritt, lat, lng, acc, info, platform, offline, barcode, timezone, pin, book_info, app_version, and
// error (the refusal text; only refused bookings have it, they are kept for the booking log).
// Types: K = Kommen, G = Gehen, P = Pause, D = Dienstgang. A day's bookings (refused ones left out), in
// time order, form pairs of each booking with the next one; Summe (time worked) adds up the pairs that
// begin with K or D. A period (spWebSetBookPeriod) is a begin booking of book_type and an end booking of
// the type that closes it (K after a pause, G otherwise), stored with consecutive ids. Buchung.BuchungsId
// is the id of the day's first booking, so a day booked as one period is the pair
// (BuchungsId, BuchungsId + 1) for spWebUpdateBooking and spWebDeleteBooking.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DbStandIn
{
    public static partial class Procedures
    {
        /// <summary>
        /// spWebCreateBuchung: stores a booking of the user. Offline bookings keep the client's time,
        /// online ones get the database's time. A type that is not among the user's booking types is
        /// refused, and the refusal is kept.
        /// </summary>
        public static void spWebCreateBuchung(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            Book(c, user, c.Str("@Buchungsart"), c.Int("@Offline") == 1 ? c.Date("@datetime") : null, c.Str("@Kostenstelle"), c.Int("@Offline"))
                .Put("auftrag", c.Str("@Auftragsnummer")).Put("schritt", c.Str("@Auftragsschritt"))
                .Put("lat", c.Str("@GeoLat")).Put("lng", c.Str("@GeoLng")).Put("acc", c.Str("@GeoAcc"))
                .Put("info", c.Str("@Info")).Put("platform", c.Str("@Platform"))
                .Put("barcode", c.Int("@Barcode")).Put("timezone", c.Str("@Timezone")).Put("pin", c.Int("@Pin"))
                .Put("book_info", c.Str("@book_info")).Put("app_version", c.Str("@app_version"));
        }

        /// <summary>
        /// spWebCreateBookingWithLogin: a booking like spWebCreateBuchung, for the user found by the
        /// known @LoginDomain and @UserName with @PasswordHash (the password as sent), or by @PinCode.
        /// </summary>
        public static void spWebCreateBookingWithLogin(Call c)
        {
            if (c.Store.Find("logindomains", "name", c.Str("@LoginDomain")) == null)
            {
                c.Status(1, "Login-Domain unbekannt.");
                return;
            }
            string name = c.Str("@UserName"), pin = c.Str("@PinCode");
            XElement user = !string.IsNullOrWhiteSpace(name)
                ? c.Store.Rows("users").FirstOrDefault(u => string.Equals(u.Str("login"), name.Split('@')[0].Trim(), StringComparison.OrdinalIgnoreCase)
                                                            && u.Str("password") == c.Str("@PasswordHash"))
                : string.IsNullOrWhiteSpace(pin) ? null : c.Store.Find("users", "pin", pin.Trim());
            if (user == null)
            {
                c.Status(2, "Anmeldedaten ungueltig.");
                return;
            }
            Book(c, user, c.Str("@BookType"), c.Int("@Offline") == 1 ? c.Date("@BookDate") : null, c.Str("@Kostenstelle"), c.Int("@Offline"));
        }

        /// <summary>Stores a booking (time null = now) and sets the status; a type the user may not book is refused and kept with its error.</summary>
        static XElement Book(Call c, XElement user, string type, DateTime? time, string kst, int? offline)
        {
            XElement row = Record(c.Store, user, type, time ?? DateTime.Now, kst).Put("offline", offline);
            if (row.Str("error") != null) c.Status(3, row.Str("error"));
            else c.Status(0, "OK");
            return row;
        }

        /// <summary>Stores a booking of the user; one of a type the user may not book gets its error.</summary>
        internal static XElement Record(Store store, XElement user, string type, DateTime time, string kst)
        {
            XElement row = store.Add("bookings", new XElement("booking"))
                .Put("id", store.NextId("bookings")).Put("persnr", user.Str("persnr")).Put("time", time).Put("type", type).Put("kst", kst);
            if (!Types(user).Contains(type)) row.Put("error", "Buchungsart " + type + " ist nicht erlaubt.");
            return row;
        }

        static string[] Types(XElement user) => (user.Str("buchungsarten") ?? "").Split(',');

        /// <summary>
        /// spWebGetBuchung(@Personalnummer, @von, @bis): one Buchung per day with bookings: first booking
        /// (beginn), last G (ende), Summe, soll, Diff (Summe - soll), Tagesinfo (the bookings' distinct infos) and
        /// the day's absence.
        /// </summary>
        public static void spWebGetBuchung(Call c)
        {
            XElement user = User(c);
            DateTime? von = c.Date("@von"), bis = c.Date("@bis");
            if (user == null) return;
            if (von == null || bis == null)
            {
                c.Status(8, "Zeitraum fehlt.");
                return;
            }
            int soll = user.Flag("soll");
            var result = new XElement("ListOfBuchung");
            foreach (var day in Valid(c, user).Where(b => b.Date("time").Value.Date >= von.Value.Date && b.Date("time").Value.Date <= bis.Value.Date)
                                              .GroupBy(b => b.Date("time").Value.Date).OrderBy(g => g.Key))
            {
                List<XElement> list = day.OrderBy(b => b.Date("time")).ToList();
                int summe = (int)Enumerable.Range(0, list.Count - 1).Where(i => list[i].Str("type") == "K" || list[i].Str("type") == "D")
                    .Sum(i => (list[i + 1].Date("time").Value - list[i].Date("time").Value).TotalMinutes);
                XElement go = list.LastOrDefault(b => b.Str("type") == "G");
                XElement absence = Absence(c.Store, user.Str("persnr"), day.Key);
                XElement fehlzeit = c.Store.Find("fehlzeiten", "id", absence?.Str("fehlzeit"));
                string info = string.Join("; ", list.Select(b => b.Str("info")).Where(i => !string.IsNullOrEmpty(i)).Distinct());
                result.Add(new XElement("Buchung",
                    new XElement("BuchungsId", list[0].Str("id")),
                    E("Datum", day.Key),
                    new XElement("soll", Hours(soll)),
                    new XElement("Diff", Hours(summe - soll)),
                    new XElement("Summe", Hours(summe)),
                    info == "" ? null : new XElement("Tagesinfo", info),
                    fehlzeit == null ? null : new[] { new XElement("FehlzeitID", fehlzeit.Str("id")), new XElement("FehlzeitName", fehlzeit.Str("name")),
                                                      new XElement("FehlzeitFarbe", fehlzeit.Str("farbe")) },
                    new XElement("beginnart", list[0].Str("type")),
                    E("beginn", list[0].Date("time")),
                    go == null ? null : new[] { new XElement("endeart", go.Str("type")), E("ende", go.Date("time")) }));
            }
            c.Xml(result);
            c.Status(0, "OK");
        }

        /// <summary>The user's bookings that were not refused.</summary>
        static IEnumerable<XElement> Valid(Call c, XElement user) =>
            c.Store.Rows("bookings").Where(b => b.Str("persnr") == user.Str("persnr") && b.Str("error") == null);

        static string Hours(int minutes) => (minutes < 0 ? "-" : "") + (Math.Abs(minutes) / 60).ToString("00") + ":" + (Math.Abs(minutes) % 60).ToString("00");

        /// <summary>spWebSetBookPeriod: stores the period's begin and end bookings, for the user or a team member (@team_leader_for).</summary>
        public static void spWebSetBookPeriod(Call c)
        {
            XElement user = Target(c);
            if (user == null || !Period(c, user)) return;
            int id = c.Store.NextId("bookings");
            PutPeriod(c, user, c.Store.Add("bookings", new XElement("booking")).Put("id", id), c.Store.Add("bookings", new XElement("booking")).Put("id", id + 1));
        }

        /// <summary>spWebUpdateBooking: sets the pair @book_beginn_id/@book_end_id of the user (or team member) to the given period.</summary>
        public static void spWebUpdateBooking(Call c)
        {
            XElement user = Target(c);
            if (user == null) return;
            XElement begin = Own(c, user, "@book_beginn_id"), end = begin == null ? null : Own(c, user, "@book_end_id");
            if (begin == null || end == null || !Period(c, user)) return;
            PutPeriod(c, user, begin, end);
        }

        /// <summary>spWebDeleteBooking: removes the pair @book_beginn_id/@book_end_id of the user (or team member); @book_type is not used.</summary>
        public static void spWebDeleteBooking(Call c)
        {
            XElement user = Target(c);
            if (user == null) return;
            XElement begin = Own(c, user, "@book_beginn_id"), end = begin == null ? null : Own(c, user, "@book_end_id");
            if (begin == null || end == null) return;
            begin.Remove();
            end.Remove();
            c.Status(0, "OK");
        }

        /// <summary>
        /// spWebGetBookProtocol(@Personalnummer, @team_leader_for, @Datum, @WithError): the day's bookings of
        /// the user (or team member) in time order, the refused ones with their error only when @WithError is 1.
        /// </summary>
        public static void spWebGetBookProtocol(Call c)
        {
            XElement user = Target(c);
            DateTime? day = c.Date("@Datum");
            if (user == null) return;
            if (day == null)
            {
                c.Status(8, "Datum fehlt.");
                return;
            }
            bool withError = c.Int("@WithError") == 1;
            c.Xml(new XElement("ListOfBookProtocol", c.Store.Rows("bookings")
                .Where(b => b.Str("persnr") == user.Str("persnr") && b.Date("time")?.Date == day.Value.Date && (withError || b.Str("error") == null))
                .OrderBy(b => b.Date("time"))
                .Select(b => new XElement("BookProtocol",
                    new XElement("Personalnummer", b.Str("persnr")),
                    E("BookDate", b.Date("time")),
                    new XElement("BookType", b.Str("type")),
                    b.Str("error") == null ? null : new XElement("BookError", b.Str("error"))))));
            c.Status(0, "OK");
        }

        /// <summary>The user's (not refused) booking with the id in the parameter; null (status set) otherwise.</summary>
        static XElement Own(Call c, XElement user, string idParameter)
        {
            XElement row = c.Store.Find("bookings", "id", c.Int(idParameter));
            if (row != null && row.Str("persnr") == user.Str("persnr") && row.Str("error") == null) return row;
            c.Status(5, "Buchung " + c.Str(idParameter) + " gehoert nicht zu Personalnummer " + user.Str("persnr") + ".");
            return null;
        }

        /// <summary>Checks @book_type (a type of the user other than G) and @book_beginn before @book_end; sets the status when wrong.</summary>
        static bool Period(Call c, XElement user)
        {
            string type = c.Str("@book_type");
            DateTime? begin = c.Date("@book_beginn"), end = c.Date("@book_end");
            if (type == "G" || !Types(user).Contains(type))
            {
                c.Status(3, "Buchungsart " + type + " ist nicht erlaubt.");
                return false;
            }
            if (begin == null || end == null || end <= begin)
            {
                c.Status(6, "Das Ende muss nach dem Beginn liegen.");
                return false;
            }
            return true;
        }

        /// <summary>Writes the period into its begin and end rows (order data and info on the begin row).</summary>
        static void PutPeriod(Call c, XElement user, XElement begin, XElement end)
        {
            string type = c.Str("@book_type");
            int? kst = c.Int("@kst_nummer");
            begin.Put("persnr", user.Str("persnr")).Put("time", c.Date("@book_beginn")).Put("type", type)
                .Put("kst", kst == 0 ? null : kst).Put("auftrag", c.Str("@auftrag_nummer")).Put("schritt", c.Str("@schritt_nummer")).Put("info", c.Str("@info"));
            end.Put("persnr", user.Str("persnr")).Put("time", c.Date("@book_end")).Put("type", type == "P" ? "K" : "G");
            c.Status(0, "OK");
        }
    }
}
