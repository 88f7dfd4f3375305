// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Procedures for the user's cost centres, balances, details, the info centre and the deputy switch.

using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DbStandIn
{
    public static partial class Procedures
    {
        /// <summary>spWebGetKST: the cost centres the user may book (none without the kst flag).</summary>
        public static void spWebGetKST(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            string persnr = user.Str("persnr");
            c.Xml(new XElement("ListOfKST", c.Store.Rows("kostenstellen")
                .Where(k => user.Flag("kst") == 1 && (string.IsNullOrEmpty(k.Str("users")) || k.Str("users").Split(',').Contains(persnr)))
                .Select(k => new XElement("KST", new XElement("nummer", k.Str("nummer")), new XElement("bezeichnung", k.Str("bezeichnung"))))));
            c.Status(0, "OK");
        }

        /// <summary>spWebGetSalden: the user's balance accounts.</summary>
        public static void spWebGetSalden(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            c.Xml(new XElement("ListOfSalden", c.Store.Rows("salden").Where(s => s.Str("persnr") == user.Str("persnr"))
                .Select(s => new XElement("Salden", E("wert", s.Str("wert")), E("konto", s.Str("konto")),
                    E("Kontodatum", s.Date("datum"))))));
            c.Status(0, "OK");
        }

        /// <summary>
        /// spWebGetUserInfo: the user's details (user_info = department / group, status = presence, as in the
        /// info centre); a team leader gets the team's details after their own.
        /// </summary>
        public static void spWebGetUserInfo(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            DateTime now = DateTime.Now;
            var team = c.Store.Rows("users").Where(u => u.Str("leader") == user.Str("persnr"));
            c.Xml(new XElement("ListOfUserInfo", new[] { user }.Concat(team).Select(u =>
            {
                XElement dept = c.Store.Find("departments", "persnr", u.Str("persnr"));
                return new XElement("UserInfo", new XElement("personalnummer", u.Str("persnr")), new XElement("name", u.Str("name")),
                    new XElement("user_info", dept == null ? "" : dept.Str("abteilung") + " / " + dept.Str("gruppe")),
                    new XElement("status", Presence(c.Store, u.Str("persnr"), now).Status), new XElement("fs_control", u.Flag("fscontrol")));
            })));
            c.Status(0, "OK");
        }

        /// <summary>
        /// A person's presence now: the latest accepted booking up to now gives the last booking and,
        /// when it is today's, the status (G = abwesend, P = Pause, D = Dienstgang, others = anwesend)
        /// and the active order; today's absence row gives the absence.
        /// </summary>
        static (string Status, XElement Booking, XElement Absence) Presence(Store store, string persnr, DateTime now)
        {
            XElement last = store.Rows("bookings")
                .Where(b => b.Str("persnr") == persnr && b.Str("error") == null && b.Date("time") <= now)
                .OrderBy(b => b.Date("time")).ThenBy(b => b.Int("id")).LastOrDefault();
            XElement absence = Absence(store, persnr, now);
            string type = last != null && last.Date("time").Value.Date == now.Date ? last.Str("type") : "G";
            string status = type == "G" ? "abwesend" : type == "P" ? "Pause" : type == "D" ? "Dienstgang" : "anwesend";
            return (status, last, absence);
        }

        /// <summary>spWebGetInfocenter: the presence of the user's colleagues (the others of the same department).</summary>
        public static void spWebGetInfocenter(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            string abteilung = c.Store.Find("departments", "persnr", user.Str("persnr"))?.Str("abteilung");
            DateTime now = DateTime.Now;
            var colleagues = c.Store.Rows("departments")
                .Where(d => abteilung != null && d.Str("abteilung") == abteilung && d.Str("persnr") != user.Str("persnr"));
            c.Xml(new XElement("ListOfInfocenter", colleagues.Select(d =>
            {
                var p = Presence(c.Store, d.Str("persnr"), now);
                XElement fehlzeit = c.Store.Find("fehlzeiten", "id", p.Absence?.Str("fehlzeit"));
                XElement order = p.Status != "abwesend" && !string.IsNullOrEmpty(p.Booking.Str("auftrag")) ? p.Booking : null;
                return new XElement("Infocenter",
                    new XElement("Personalnummer", d.Str("persnr")),
                    E("Name", c.Store.Find("users", "persnr", d.Str("persnr"))?.Str("name")),
                    E("Abteilung", d.Str("abteilung")),
                    E("Gruppe", d.Str("gruppe")),
                    new XElement("Status", p.Status),
                    E("FehlzeitId", p.Absence?.Str("fehlzeit")),
                    E("FehlzeitName", fehlzeit?.Str("name")),
                    E("LetzteBuchungsZeit", p.Booking?.Date("time")),
                    E("LetzterBuchungsTyp", p.Booking?.Str("type")),
                    new XElement("AuftragAktiv", order == null ? 0 : 1),
                    E("AuftragsNummer", order?.Str("auftrag")),
                    E("AuftragsBezeichnung", order == null ? null : Order(c.Store, order)?.Str("name")),
                    E("AuftragsschrittNummer", int.TryParse(order?.Str("schritt"), out int schritt) ? (object)schritt : null),
                    E("AuftragsschrittBezeichnung", order == null ? null : Step(c.Store, order)?.Str("name")),
                    E("AuftragsBuchung", order?.Date("time")));
            })));
            c.Status(0, "OK");
        }

        /// <summary>spWebUpdateStellvertreter(@Personalnummer, @active): switches the user's deputy on (1) or off (0).</summary>
        public static void spWebUpdateStellvertreter(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            int? active = c.Int("@active");
            if (active != 0 && active != 1)
            {
                c.Status(1, "Ungueltiger Wert fuer active.");
                return;
            }
            if (active == 1 && string.IsNullOrEmpty(user.Str("deputy")))
            {
                c.Status(3, "Es ist kein Stellvertreter hinterlegt.");
                return;
            }
            user.Put("deputy_active", active);
            c.Status(0, "OK");
        }
    }
}
