// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Procedures on the <bookings> list. A booking row: id, persnr, time (ISO 8601), type, kst, auftrag,
// schritt, lat, lng, acc, info, platform, offline, barcode, timezone, pin, book_info, app_version, and
// error (the refusal text; only refused bookings have it, they are kept for the booking log).

using System;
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
            XElement user = c.Store.Find("users", "persnr", c.Int("@Personalnummer"));
            if (user == null)
            {
                c.Status(2, "Personalnummer unbekannt.");
                return;
            }
            string type = c.Str("@Buchungsart");
            DateTime time = c.Int("@Offline") == 1 && c.Date("@datetime").HasValue ? c.Date("@datetime").Value : DateTime.Now;
            XElement row = c.Store.Add("bookings", new XElement("booking"))
                .Put("id", c.Store.NextId("bookings")).Put("persnr", user.Str("persnr")).Put("time", time).Put("type", type)
                .Put("kst", c.Str("@Kostenstelle")).Put("auftrag", c.Str("@Auftragsnummer")).Put("schritt", c.Str("@Auftragsschritt"))
                .Put("lat", c.Str("@GeoLat")?.Trim()).Put("lng", c.Str("@GeoLng")?.Trim()).Put("acc", c.Str("@GeoAcc")?.Trim())
                .Put("info", c.Str("@Info")).Put("platform", c.Str("@Platform")).Put("offline", c.Int("@Offline"))
                .Put("barcode", c.Int("@Barcode")).Put("timezone", c.Str("@Timezone")).Put("pin", c.Int("@Pin"))
                .Put("book_info", c.Str("@book_info")).Put("app_version", c.Str("@app_version"));
            if (!(user.Str("buchungsarten") ?? "").Split(',').Contains(type))
            {
                string error = "Buchungsart " + type + " ist nicht erlaubt.";
                row.Put("error", error);
                c.Status(3, error);
                return;
            }
            c.Status(0, "OK");
        }
    }
}
