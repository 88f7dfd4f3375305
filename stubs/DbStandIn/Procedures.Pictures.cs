// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Procedures on the <pictures> and <tlprotocol> lists. A picture row: id (the data id), persnr, type,
// filename, created (database time), meta_date, meta_type, meta_gps, meta_hash, pic and pdf (base64).
// A tlprotocol row (an entry for a team leader): id, leader, persnr, datum, art, text, data_id, and once
// confirmed: confirmed (database time), check_result, notice.

using System;
using System.Linq;
using System.Xml.Linq;

namespace DbStandIn
{
    public static partial class Procedures
    {
        /// <summary>
        /// spWebSetPicture: stores the user's picture (type JPEG, GIF or PNG) with its PDF and meta data and
        /// files an entry naming its data id for the user's team leader, if there is one.
        /// </summary>
        public static void spWebSetPicture(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            string type = c.Str("@picType")?.Trim().ToUpperInvariant();
            if (!new[] { "JPEG", "GIF", "PNG" }.Contains(type))
            {
                c.Status(3, "Bildtyp " + c.Str("@picType") + " wird nicht unterstuetzt.");
                return;
            }
            if (string.IsNullOrEmpty(c.Str("@picData")) || string.IsNullOrWhiteSpace(c.Str("@filename")))
            {
                c.Status(1, "Bilddaten oder Dateiname fehlen.");
                return;
            }
            DateTime now = DateTime.Now;
            int dataId = c.Store.NextId("pictures");
            c.Store.Add("pictures", new XElement("picture")).Put("id", dataId).Put("persnr", user.Str("persnr")).Put("type", type)
                .Put("filename", c.Str("@filename")).Put("created", now).Put("meta_date", c.Date("@metaDate"))
                .Put("meta_type", c.Str("@metaType")).Put("meta_gps", c.Str("@metaGPS")).Put("meta_hash", c.Str("@metaHash"))
                .Put("pic", c.Str("@picData")).Put("pdf", c.Str("@pdfData"));
            if (!string.IsNullOrEmpty(user.Str("leader")))
                c.Store.Add("tlprotocol", new XElement("entry")).Put("id", c.Store.NextId("tlprotocol")).Put("leader", user.Str("leader"))
                    .Put("persnr", user.Str("persnr")).Put("datum", now).Put("art", "Foto")
                    .Put("text", "Foto " + c.Str("@filename") + " hochgeladen.").Put("data_id", dataId);
            c.Status(0, "OK");
        }

        /// <summary>spWebGetTlProtocol(@Personalnummer, @archive): the leader's open entries (archive 0) or confirmed ones (1).</summary>
        public static void spWebGetTlProtocol(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            bool archive = c.Int("@archive") == 1;
            c.Xml(new XElement("ListOfTLProtocol", c.Store.Rows("tlprotocol")
                .Where(e => e.Str("leader") == user.Str("persnr") && (e.Str("confirmed") != null) == archive)
                .Select(e => new XElement("TLProtocol",
                    new XElement("id", e.Str("id")),
                    new XElement("personalnummer", e.Str("persnr")),
                    new XElement("name", c.Store.Find("users", "persnr", e.Str("persnr"))?.Str("name") ?? ""),
                    E("datum", e.Date("datum")),
                    new XElement("art", e.Str("art")),
                    new XElement("protocoltext", e.Str("text")),
                    E("confirmed", e.Date("confirmed")),
                    E("data_id", e.Str("data_id"))))));
            c.Status(0, "OK");
        }

        /// <summary>
        /// spWebUpdateTlProtocol: the leader confirms (@set_confirmed 1, moves it to the archive) or reopens (0)
        /// an own entry (of type @prot_type, when given) with @check_result and @notice.
        /// </summary>
        public static void spWebUpdateTlProtocol(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            string art = c.Str("@prot_type");
            XElement entry = c.Store.Rows("tlprotocol").FirstOrDefault(e => e.Int("id") == c.Int("@id")
                && (string.IsNullOrEmpty(art) || string.Equals(e.Str("art"), art, StringComparison.OrdinalIgnoreCase)));
            if (entry == null)
            {
                c.Status(4, "Protokolleintrag nicht gefunden.");
                return;
            }
            if (entry.Str("leader") != user.Str("persnr"))
            {
                c.Status(5, "Der Protokolleintrag gehoert zu einem anderen Teamleiter.");
                return;
            }
            entry.Put("confirmed", c.Int("@set_confirmed") == 1 ? (object)DateTime.Now : null)
                .Put("check_result", c.Int("@check_result")).Put("notice", c.Str("@notice"));
            c.Status(0, "OK");
        }

        /// <summary>spWebGetFSReference: a stored picture's file name, date, picture (ref_data) and PDF (user_data), for its owner and the owner's leader only.</summary>
        public static void spWebGetFSReference(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            XElement picture = c.Store.Find("pictures", "id", c.Int("@userpic_data_id"));
            if (picture == null)
            {
                c.Status(4, "Datei nicht gefunden.");
                return;
            }
            string persnr = user.Str("persnr");
            if (picture.Str("persnr") != persnr && c.Store.Find("users", "persnr", picture.Str("persnr"))?.Str("leader") != persnr)
            {
                c.Status(5, "Kein Zugriff auf diese Datei.");
                return;
            }
            c.Set("@filename", picture.Str("filename"));
            c.Set("@filedate", picture.Date("created"));
            c.Set("@ref_data", picture.Str("pic"));
            c.Set("@user_data", picture.Str("pdf"));
            c.Status(0, "OK");
        }
    }
}
