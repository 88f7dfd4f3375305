// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Procedures on the <workflows> list (requests), with the seeded <workflowtypen> and <workflowgroups>.
// A request row: id, persnr, art, typ, typneu, buchung, von, bis, notiz, kst, status (0 open, 1 granted,
// 2 refused), notiz_bearbeiter, bearbeiter (persnr of the leader who decided).

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DbStandIn
{
    public static partial class Procedures
    {
        const int WfOpen = 0, WfGranted = 1, WfRefused = 2;

        /// <summary>An item element with the members in the order given; null members are left out.</summary>
        static XElement WfItem(string name, params (string Name, object Value)[] members) =>
            new XElement(name, members.Select(m => E(m.Name, m.Value)));

        static IEnumerable<DateTime> WfDays(XElement wf)
        {
            for (DateTime d = wf.Date("von").Value.Date; d <= wf.Date("bis").Value.Date; d = d.AddDays(1))
                yield return d;
        }

        /// <summary>spWebCreateWorkflow: stores an open request of the user; bis defaults to von. Unknown types are refused.</summary>
        public static void spWebCreateWorkflow(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            if (c.Store.Find("workflowtypen", "nummer", c.Str("@Typ")) == null)
            {
                c.Status(3, "Antragstyp " + c.Str("@Typ") + " ist unbekannt.");
                return;
            }
            DateTime? von = c.Date("@von"), bis = c.Date("@bis") ?? von;
            if (von == null || bis < von)
            {
                c.Status(4, "Der Zeitraum des Antrags ist ungueltig.");
                return;
            }
            c.Store.Add("workflows", new XElement("workflow"))
                .Put("id", c.Store.NextId("workflows")).Put("persnr", user.Str("persnr")).Put("art", c.Str("@Art"))
                .Put("typ", c.Str("@Typ")).Put("typneu", c.Str("@TypNeu")).Put("buchung", c.Int("@BuchungsID"))
                .Put("von", von).Put("bis", bis).Put("notiz", c.Str("@Notiz")).Put("kst", c.Int("@Kst_Nummer")).Put("status", WfOpen);
            c.Status(0, "OK");
        }

        /// <summary>
        /// spWebUpdateWorkflow: the requester's team leader grants (1) or refuses (2) an open request.
        /// Granting an absence request writes the request's days into the absences list.
        /// </summary>
        public static void spWebUpdateWorkflow(Call c)
        {
            XElement wf = c.Store.Find("workflows", "id", c.Int("@workflowid"));
            if (wf == null)
            {
                c.Status(2, "Antrag unbekannt.");
                return;
            }
            int? leader = c.Int("@Personalnummer");
            if (leader == null || c.Store.Find("users", "persnr", wf.Int("persnr")).Int("leader") != leader)
            {
                c.Status(3, "Nur der Teamleiter des Antragstellers darf ueber den Antrag entscheiden.");
                return;
            }
            int? status = c.Int("@status");
            if (status != WfGranted && status != WfRefused)
            {
                c.Status(4, "Status " + status + " ist ungueltig (1 = genehmigt, 2 = abgelehnt).");
                return;
            }
            if (wf.Int("status") != WfOpen)
            {
                c.Status(5, "Ueber den Antrag wurde schon entschieden.");
                return;
            }
            wf.Put("status", status).Put("notiz_bearbeiter", c.Str("@notiz")).Put("bearbeiter", leader);
            string fehlzeit = c.Store.Find("workflowtypen", "nummer", wf.Str("typ")).Str("fehlzeit");
            if (status == WfGranted && !string.IsNullOrEmpty(fehlzeit))
                foreach (DateTime day in WfDays(wf))
                {
                    string date = day.ToString("yyyy-MM-dd");
                    c.Store.Rows("absences").Where(a => a.Str("persnr") == wf.Str("persnr") && a.Str("date") == date).Remove();
                    c.Store.Add("absences", new XElement("absence"))
                        .Put("persnr", wf.Str("persnr")).Put("date", date).Put("fehlzeit", fehlzeit).Put("workflow", wf.Str("id"));
                }
            c.Status(0, "OK");
        }

        /// <summary>The user's row and, with team_leader 1, the rows of the users the user leads.</summary>
        static List<XElement> WfPeople(Call c, XElement user) => c.Store.Rows("users")
            .Where(u => u == user || (c.Int("@team_leader") == 1 && u.Int("leader") == user.Int("persnr"))).ToList();

        /// <summary>spWebGetWorkflow: the requests of the user (and with team_leader 1 of the team) overlapping [von, bis], by day.</summary>
        public static void spWebGetWorkflow(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            DateTime von = (c.Date("@von") ?? DateTime.MinValue).Date, bis = (c.Date("@bis") ?? DateTime.MaxValue).Date;
            var people = WfPeople(c, user);
            c.Xml(new XElement("ListOfWorkflow", c.Store.Rows("workflows")
                .Where(wf => wf.Date("von").Value.Date <= bis && wf.Date("bis").Value.Date >= von)
                .Select(wf => (wf, who: people.FirstOrDefault(p => p.Str("persnr") == wf.Str("persnr"))))
                .Where(x => x.who != null)
                .Select(x => WfItem("Workflow", ("id", x.wf.Str("id")), ("art", x.wf.Str("art")), ("typ", x.wf.Str("typ")),
                    ("Status", x.wf.Str("status")), ("NotizAntragssteller", x.wf.Str("notiz")),
                    ("NotizAntragsbearbeiter", x.wf.Str("notiz_bearbeiter")), ("Name", x.who.Str("name")),
                    ("Eigener", x.who == user ? 1 : 0), ("von", x.wf.Date("von")), ("bis", x.wf.Date("bis")),
                    ("Typname", c.Store.Find("workflowtypen", "nummer", x.wf.Str("typ")).Str("bezeichnung")),
                    ("Bearbeiter", c.Store.Find("users", "persnr", x.wf.Int("bearbeiter"))?.Str("name"))))));
            c.Status(0, "OK");
        }

        /// <summary>spWebGetWorkflowTypen: the request types; the leaders-only ones with team_leader 1.</summary>
        public static void spWebGetWorkflowTypen(Call c)
        {
            c.Xml(new XElement("ListOfWorkflowTyp", c.Store.Rows("workflowtypen")
                .Where(t => t.Flag("leader") == 0 || c.Int("@team_leader") == 1)
                .Select(t => WfItem("WorkflowTyp", ("nummer", t.Str("nummer")), ("bezeichnung", t.Str("bezeichnung"))))));
            c.Status(0, "OK");
        }

        /// <summary>spWebGetWfGroups: the request groups.</summary>
        public static void spWebGetWfGroups(Call c)
        {
            if (User(c) == null) return;
            c.Xml(new XElement("ListOfWorkflowGroup", c.Store.Rows("workflowgroups")
                .Select(g => WfItem("WorkflowGroup", ("id", g.Str("id")), ("shortcut", g.Str("shortcut")), ("name", g.Str("name"))))));
            c.Status(0, "OK");
        }

        /// <summary>
        /// spWebGetWfCalendar: per person (the user, with team_leader 1 also the team) the days of the
        /// open and granted absence requests in the current month (the current year with full_year 1).
        /// </summary>
        public static void spWebGetWfCalendar(Call c)
        {
            XElement user = User(c);
            if (user == null) return;
            DateTime now = DateTime.Now;
            DateTime begin = c.Int("@full_year") == 1 ? new DateTime(now.Year, 1, 1) : new DateTime(now.Year, now.Month, 1);
            DateTime end = (c.Int("@full_year") == 1 ? begin.AddYears(1) : begin.AddMonths(1)).AddDays(-1);
            c.Xml(new XElement("ListOfWfCalendar", WfPeople(c, user).Select(p => WfItem("WfCalendar",
                ("personalnr", p.Str("persnr")), ("name", p.Str("name")), ("begin_date", begin), ("end_date", end),
                ("ListOfDateItem", c.Store.Rows("workflows")
                    .Where(wf => wf.Str("persnr") == p.Str("persnr") && wf.Int("status") != WfRefused)
                    .SelectMany(wf => WfDays(wf).Where(d => d >= begin && d <= end).Select(d => (wf, d,
                        fz: c.Store.Find("fehlzeiten", "id", c.Store.Find("workflowtypen", "nummer", wf.Str("typ")).Str("fehlzeit")))))
                    .Where(x => x.fz != null)
                    .Select(x => WfItem("DateItem", ("calendar_id", x.wf.Str("id")), ("datum", x.d),
                        ("fehlzeit_id", x.fz.Str("id")), ("fehlzeit_name", x.fz.Str("name")), ("fehlzeit_color", x.fz.Str("farbe")),
                        ("table_text", x.fz.Str("name") + (x.wf.Int("status") == WfOpen ? " (beantragt)" : "")))))))));
            c.Status(0, "OK");
        }
    }
}
