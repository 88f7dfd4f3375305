/*
 * Walks absence requests through the workflow calls. One user files them, her team leader lists
 * and decides them, and a user who leads nobody is refused. FileRequest files a request and
 * recovers its id by listing the requester's requests over the same dates and matching the note,
 * so every note must be unique in the fixture. A grant is checked in the service's answers, in the
 * fixture's absences rows read under the store's Sync lock, and in the team calendar.
 */
using System;
using System.Linq;
using DbStandIn;
using Xunit;

namespace TXportalWS.Tests
{
    /// <summary>Requests: anna (1001) files, clara (1003, her leader) decides, dirk (1004) leads nobody.</summary>
    [Collection("database")]
    public class WorkflowTests
    {
        readonly DatabaseFixture db;

        public WorkflowTests(DatabaseFixture db)
        {
            this.db = db;
        }

        /// <summary>Files an absence request of anna's and answers its id, read back from getWorkflow by its unique note.</summary>
        int FileRequest(string anna, string typ, DateTime von, DateTime bis, string notiz)
        {
            // The answer of createWorkflow is checked only for its status; the id comes from
            // getWorkflow.
            var created = db.Service.createWorkflow(new CreateWorkflowRequest { sessionid = anna, Art = "F", Typ = typ, von = von, bis = bis, Notiz = notiz });
            Assert.True(created.statuscode == 0, created.statustext);
            // Single fails if the note matches more than one request in the range.
            return db.Service.getWorkflow(new GetWorkflowRequest { sessionid = anna, from = von, to = bis }).Workflows.Single(w => w.NotizAntragssteller == notiz).id;
        }

        [Fact]
        public void FiledRequestIsListedForRequesterAndHerLeader()
        {
            string anna = db.Login("anna@acme", "anna1");
            int id = FileRequest(anna, "10", new DateTime(2026, 4, 6), new DateTime(2026, 4, 8), "Osterurlaub");

            // A range that starts on the request's last day still lists it, while one starting the
            // day after does not.
            var own = db.Service.getWorkflow(new GetWorkflowRequest { sessionid = anna, from = new DateTime(2026, 4, 8), to = new DateTime(2026, 4, 30), hash = "h" });
            Assert.Equal(0, own.statuscode);
            Assert.Equal("h", own.hash);
            var mine = own.Workflows.Single(w => w.id == id);
            // Eigener is 1 for the requester's own request, and Status is 0 right after filing.
            Assert.Equal(("F", "10", "Urlaubsantrag", 0, 1, "Anna Berger"), (mine.art, mine.typ, mine.Typname, mine.Status, mine.Eigener, mine.Name));
            Assert.Equal((new DateTime(2026, 4, 6), new DateTime(2026, 4, 8)), (mine.von, mine.bis));
            Assert.DoesNotContain(db.Service.getWorkflow(new GetWorkflowRequest { sessionid = anna, from = new DateTime(2026, 4, 9), to = new DateTime(2026, 4, 30) }).Workflows, w => w.id == id);

            string clara = db.Login("clara", "clara3");
            // The leader sees her team's requests, marked Eigener 0, only with team_leader set.
            // Without it she sees only her own requests.
            var team = db.Service.getWorkflow(new GetWorkflowRequest { sessionid = clara, from = new DateTime(2026, 4, 1), to = new DateTime(2026, 4, 30), team_leader = 1 });
            Assert.Equal(0, team.Workflows.Single(w => w.id == id).Eigener);
            Assert.DoesNotContain(db.Service.getWorkflow(new GetWorkflowRequest { sessionid = clara, from = new DateTime(2026, 4, 1), to = new DateTime(2026, 4, 30) }).Workflows, w => w.id == id);
        }

        [Fact]
        public void GrantedRequestIsTheDaysAbsenceAndShownInTheCalendar()
        {
            DateTime today = DateTime.Today;
            // The day lies in the current month because the calendar below begins on the month's
            // first day. It moves to the 14th when today is the 13th, so it never falls on today.
            DateTime day = new DateTime(today.Year, today.Month, today.Day == 13 ? 14 : 13);
            string anna = db.Login("anna", "anna1");
            string clara = db.Login("clara", "clara3");
            int id = FileRequest(anna, "10", day, day, "Urlaub am " + day.ToString("d"));

            // The status goes as the string "1". The grant records the leader as Bearbeiter
            // together with her note.
            var granted = db.Service.updateWorkflow(new UpdateWorkflowRequest { sessionid = clara, workflowid = id, status = "1", notiz = "Genehmigt" });
            Assert.True(granted.statuscode == 0, granted.statustext);

            var listed = db.Service.getWorkflow(new GetWorkflowRequest { sessionid = anna, from = day, to = day }).Workflows.Single(w => w.id == id);
            Assert.Equal((1, "Genehmigt", "Clara Vogt"), (listed.Status, listed.NotizAntragsbearbeiter, listed.Bearbeiter));
            // Direct reads of the fixture's store take its Sync lock. The grant must have written
            // exactly one absence row for that day, linked to the request through its workflow
            // column.
            lock (db.Server.Store.Sync)
                Assert.Single(db.Server.Store.Rows("absences"), a => a.Str("persnr") == "1001" && a.Str("date") == day.ToString("yyyy-MM-dd") && a.Str("fehlzeit") == "1" && a.Int("workflow") == id);

            var calendar = db.Service.getWfCalendar(new GetWfCalendarRequest { sessionid = clara, team_leader = 1 });
            Assert.Equal(0, calendar.statuscode);
            var annas = calendar.WfCalendar.Single(w => w.personalnr == 1001);
            Assert.Equal("Anna Berger", annas.name);
            Assert.Equal(new DateTime(today.Year, today.Month, 1), annas.begin_date);
            // The item carries the request id as calendar_id. The stored color is turned into HTML
            // form with Helper.FarbeToHTML before the comparison.
            var item = annas.DateItems.Single(d => d.calendar_id == id);
            Assert.Equal((day, "1", "Urlaub", "#00FF00", "Urlaub"), (item.datum, item.fehlzeit_id, item.fehlzeit_name, Helper.FarbeToHTML(item.fehlzeit_color), item.table_text));
            // The leader's calendar also holds her own row. Without team_leader, the requester's
            // calendar holds only herself.
            Assert.Contains(calendar.WfCalendar, w => w.personalnr == 1003);
            Assert.Equal(new[] { 1001 }, db.Service.getWfCalendar(new GetWfCalendarRequest { sessionid = anna }).WfCalendar.Select(w => w.personalnr));
        }

        [Fact]
        public void DecisionIsRefusedToAllButTheLeaderOfAnOpenRequest()
        {
            string anna = db.Login("anna", "anna1");
            string dirk = db.Login("dirk", "dirk4");
            string clara = db.Login("clara", "clara3");
            int id = FileRequest(anna, "11", new DateTime(2026, 4, 20), new DateTime(2026, 4, 20), "Gleittag Ende April");

            // Neither a user who leads nobody nor the requester herself may decide, and both get
            // code 3. An unknown id gets 2.
            foreach (string sessionid in new[] { dirk, anna })
                Assert.Equal(3, db.Service.updateWorkflow(new UpdateWorkflowRequest { sessionid = sessionid, workflowid = id, status = "1" }).statuscode);
            Assert.Equal(2, db.Service.updateWorkflow(new UpdateWorkflowRequest { sessionid = clara, workflowid = 999999, status = "1" }).statuscode);
            // Status "2" rejects the request. A second decision on it then gets 5, and its status
            // stays 2.
            Assert.Equal(0, db.Service.updateWorkflow(new UpdateWorkflowRequest { sessionid = clara, workflowid = id, status = "2", notiz = "Zu viele fehlen" }).statuscode);
            Assert.Equal(5, db.Service.updateWorkflow(new UpdateWorkflowRequest { sessionid = clara, workflowid = id, status = "1" }).statuscode);

            Assert.Equal(2, db.Service.getWorkflow(new GetWorkflowRequest { sessionid = anna, from = new DateTime(2026, 4, 20), to = new DateTime(2026, 4, 20) }).Workflows.Single(w => w.id == id).Status);
            lock (db.Server.Store.Sync)
                Assert.DoesNotContain(db.Server.Store.Rows("absences"), a => a.Int("workflow") == id);
            // An unknown request type is refused with code 3.
            Assert.Equal(3, db.Service.createWorkflow(new CreateWorkflowRequest { sessionid = anna, Art = "F", Typ = "99", von = new DateTime(2026, 4, 21) }).statuscode);
        }

        [Fact]
        public void TypeListHidesLeaderTypesUnlessAskedAsLeaderAndGroupsAreListed()
        {
            string anna = db.Login("anna", "anna1");

            var types = db.Service.getWorkflowTyp(new GetWorkflowTypRequest { sessionid = anna });
            Assert.Equal(0, types.statuscode);
            // Without team_leader only these three types are listed, in this order. Type 12
            // appears when a leader asks with team_leader 1.
            Assert.Equal(new[] { "10 Urlaubsantrag", "11 Gleittagantrag", "20 Buchungskorrektur" }, types.Workflowtypen.Select(t => t.nummer + " " + t.bezeichnung));
            Assert.Contains(db.Service.getWorkflowTyp(new GetWorkflowTypRequest { sessionid = db.Login("clara", "clara3"), team_leader = 1 }).Workflowtypen, t => t.nummer == "12");

            var groups = db.Service.getWfGroups(new GetWfGroupsRequest { sessionid = anna });
            Assert.Equal(0, groups.statuscode);
            // Groups are compared as id, shortcut and name joined by spaces.
            Assert.Equal(new[] { "1 ABW Abwesenheiten", "2 KOR Korrekturen" }, groups.ListOfWorkflowGroup.Select(g => g.id + " " + g.shortcut + " " + g.name));
        }
    }
}
