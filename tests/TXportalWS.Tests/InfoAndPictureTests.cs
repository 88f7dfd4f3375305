/*
 * Checks the lookup methods (cost centres, balances, user info and the infocenter), the deputy
 * switch, and the picture upload that a team leader reads and confirms. Tests log in as seeded
 * users and compare the answers with the seed data. Where a test changes shared state, it puts it
 * back in a finally block, either by removing an added absence or by switching the deputy back on.
 * The picture tests use a fresh file name on each run and find the leader's protocol entry by that
 * name.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DbStandIn;
using Xunit;

namespace TXportalWS.Tests
{
    [Collection("database")]
    public class InfoAndPictureTests
    {
        readonly DatabaseFixture db;

        public InfoAndPictureTests(DatabaseFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void GetKSTListsTheCostCentresTheUserMayBook()
        {
            var response = db.Service.getKST(new GetKSTRequest { sessionid = db.Login("anna@acme", "anna1") });

            Assert.Equal(0, response.statuscode);
            // Each cost centre is compared as number and name joined, in the order the service
            // returns them.
            Assert.Equal(new[] { "100 Verwaltung", "200 Montage" }, response.kostenstellen.Select(k => k.nummer + " " + k.bezeichnung));
        }

        [Fact]
        public void GetSaldenAnswersTheUsersBalancesWithDates()
        {
            var response = db.Service.getSalden(new GetSaldenRequest { sessionid = db.Login("anna@acme", "anna1") });

            Assert.Equal(0, response.statuscode);
            Assert.Equal(new[] { "Gleitzeit 12:30", "Resturlaub 14,5" }, response.salden.Select(s => s.konto + " " + s.wert));
            // Every balance carries the same account date.
            Assert.All(response.salden, s => Assert.Equal(new DateTime(2026, 6, 30), s.Kontodatum));
        }

        [Fact]
        public void GetUserInfoAnswersTheUserAndForALeaderTheTeam()
        {
            var user = db.Service.getUserInfo(new GetUserInfoRequest { sessionid = db.Login("anna@acme", "anna1") });
            var leader = db.Service.getUserInfo(new GetUserInfoRequest { sessionid = db.Login("clara@acme", "clara3") });

            Assert.Equal(0, user.statuscode);
            var anna = Assert.Single(user.UserInfo);
            Assert.Equal(1001, anna.personalnummer);
            Assert.Equal("Anna Berger", anna.name);
            Assert.Equal("Verwaltung / Team Vogt", anna.user_info);
            Assert.NotNull(anna.status);
            Assert.Equal(0, leader.statuscode);
            // A leader's list starts with the leader, 1003, followed by team members 1001 and
            // 1002. fs_control is 1 on the leader's own entry.
            Assert.Equal(new[] { 1003, 1001, 1002 }, leader.UserInfo.Select(u => u.personalnummer));
            Assert.Equal(1, leader.UserInfo[0].fs_control);
        }

        [Fact]
        public void GetInfocenterShowsAColleaguesLatestBookingOrderAndAbsenceToday()
        {
            // The window starts one second early because the booking is made at the current time.
            DateTime before = DateTime.Now.AddSeconds(-1);
            // No offline flag is set, so the booking is made at the current time, naming order
            // A200 and step 10.
            var booking = db.Service.createBuchung(new CreateBuchungRequest
            {
                sessionid = db.Login("dirk@acme", "dirk4"), buchungsart = "K", datetime = DateTime.Now,
                auftragsnummer = "A200", auftragsschritt = "10"
            });
            Assert.Equal(0, booking.statuscode);
            string anna = db.Login("anna@acme", "anna1");

            // 1001 looks up 1004, who has just booked, through the infocenter.
            var dirk = db.Service.getInfocenter(new GetInfocenterRequest { sessionid = anna }).Infocenters.Single(i => i.Personalnummer == 1004);

            Assert.Equal("Dirk Hahn", dirk.Name);
            Assert.Equal("Empfang", dirk.Gruppe);
            // The K booking makes 1004 present, and its order and step appear as the active order
            // with their names.
            Assert.Equal("anwesend", dirk.Status);
            Assert.Equal("K", dirk.LetzterBuchungsTyp);
            Assert.InRange(dirk.LetzteBuchungsZeit.Value, before, DateTime.Now);
            Assert.Equal(1, dirk.AuftragAktiv);
            Assert.Equal("A200 Wartung Presse 10 Inspektion", string.Join(" ", dirk.AuftragsNummer, dirk.AuftragsBezeichnung, dirk.AuftragsschrittNummer, dirk.AuftragsschrittBezeichnung));
            Assert.Null(dirk.FehlzeitName);

            // An absence for 1004 dated today is added straight into the shared store under its
            // lock. It is removed in finally so later tests do not see it.
            var absence = new XElement("absence", new XAttribute("persnr", 1004), new XAttribute("date", DateTime.Today.ToString("yyyy-MM-dd")), new XAttribute("fehlzeit", 1));
            lock (db.Server.Store.Sync) db.Server.Store.Add("absences", absence);
            try
            {
                var response = db.Service.getInfocenter(new GetInfocenterRequest { sessionid = anna });
                Assert.Equal("Urlaub", response.Infocenters.Single(i => i.Personalnummer == 1004).FehlzeitName);
                // The asking user, 1001, is not listed in its own infocenter.
                Assert.DoesNotContain(response.Infocenters, i => i.Personalnummer == 1001);
            }
            finally
            {
                lock (db.Server.Store.Sync) absence.Remove();
            }
        }

        [Fact]
        public void UpdateStellvertreterIsSeenAtTheNextLogin()
        {
            string clara = db.Login("clara@acme", "clara3");
            try
            {
                // Switching the deputy off shows at the next createSession as stellvertreter_aktiv
                // 0.
                Assert.Equal(0, db.Service.updateStellvertreter(new UpdateStellvertreterRequest { sessionid = clara, active = 0 }).statuscode);
                Assert.Equal(0, db.Service.createSession(new CreateSessionRequest { username = "clara@acme", password = "clara3" }).stellvertreter_aktiv);
            }
            finally
            {
                // The switch is restored in finally because other tests log in as 1003 against the
                // same store.
                Assert.Equal(0, db.Service.updateStellvertreter(new UpdateStellvertreterRequest { sessionid = clara, active = 1 }).statuscode);
            }
            Assert.Equal(1, db.Service.createSession(new CreateSessionRequest { username = "clara@acme", password = "clara3" }).stellvertreter_aktiv);

            // 1004 has no deputy, so the switch is refused with a text.
            var refused = db.Service.updateStellvertreter(new UpdateStellvertreterRequest { sessionid = db.Login("dirk@acme", "dirk4"), active = 1 });
            Assert.Equal("Es ist kein Stellvertreter hinterlegt.", refused.statustext);
        }

        /// <summary>
        /// Builds an upload with small fixed picture and PDF bytes sent as base64, plus fixed
        /// metadata. Only the file name varies.
        /// </summary>
        SetPictureRequest Picture(string sessionid, string filename) => new SetPictureRequest
        {
            sessionid = sessionid, picType = "JPEG", picData = Convert.ToBase64String(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }),
            pdfData = Convert.ToBase64String(new byte[] { 0x25, 0x50, 0x44, 0x46 }), filename = filename,
            metaDate = new DateTime(2026, 6, 15, 9, 30, 0), metaType = "Baustelle", metaGPS = "48.1,11.5", metaHash = "abc123"
        };

        /// <summary>
        /// Finds the leader's open entry (archive 0) whose text contains the file name.
        /// SingleOrDefault gives null when there is none, which the confirm check relies on, and
        /// throws if two entries match.
        /// </summary>
        TLProtocol OpenEntryOf(string leader, string filename) =>
            db.Service.getTlProtocol(new GetTLProtcolRequest { sessionid = leader, archive = 0 }).TlProtocol.SingleOrDefault(e => e.protocoltext.Contains(filename));

        [Fact]
        public void PictureOfAUserIsSeenReadAndConfirmedByTheLeader()
        {
            // A new file name per run keeps OpenEntryOf to one match, since uploads remain in the
            // shared store.
            string filename = "anna-" + Guid.NewGuid().ToString("N") + ".jpg";
            var upload = Picture(db.Login("anna@acme", "anna1"), filename);
            // creation_date is set on upload rather than sent, so it is checked against a window
            // around the call.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Assert.Equal(0, db.Service.setPicture(upload).statuscode);
            string clara = db.Login("clara@acme", "clara3");

            var entry = OpenEntryOf(clara, filename);
            Assert.Equal(1001, entry.personalnummer);
            Assert.Equal("Anna Berger", entry.name);
            Assert.Equal("Foto", entry.art);
            Assert.Null(entry.confirmed);

            var file = db.Service.getFSReference(new GetFSReferenceRequest { sessionid = clara, personalnr = 1001, data_id = entry.data_id });
            Assert.Equal(0, file.statuscode);
            Assert.Equal(filename, file.filename);
            Assert.InRange(file.creation_date.Value, before, DateTime.Now);
            // The leader gets the data back exactly as uploaded: the picture as ref_data and the
            // PDF as user_data, both still base64.
            Assert.Equal(upload.picData, file.ref_data);
            Assert.Equal(upload.pdfData, file.user_data);

            // Confirming moves the entry out of the open list into the archive, where confirmed is
            // then set.
            var confirm = db.Service.updateTlProtocol(new UpdateTLProtocolRequest { sessionid = clara, id = entry.id, set_confirmed = 1, prot_type = "Foto", check_result = 1, notice = "geprueft" });
            Assert.Equal(0, confirm.statuscode);
            Assert.Null(OpenEntryOf(clara, filename));
            var archived = db.Service.getTlProtocol(new GetTLProtcolRequest { sessionid = clara, archive = 1 }).TlProtocol.Single(e => e.id == entry.id);
            Assert.NotNull(archived.confirmed);
        }

        [Fact]
        public void OthersAreRefusedThePictureAndTheLeadersEntry()
        {
            string filename = "anna-" + Guid.NewGuid().ToString("N") + ".jpg";
            Assert.Equal(0, db.Service.setPicture(Picture(db.Login("anna@acme", "anna1"), filename)).statuscode);
            var entry = OpenEntryOf(db.Login("clara@acme", "clara3"), filename);
            string dirk = db.Login("dirk@acme", "dirk4");

            var read = db.Service.getFSReference(new GetFSReferenceRequest { sessionid = dirk, personalnr = 1001, data_id = entry.data_id });
            var confirm = db.Service.updateTlProtocol(new UpdateTLProtocolRequest { sessionid = dirk, id = entry.id, set_confirmed = 1 });

            // 1004 is neither the owner nor the owner's leader. The read is refused with no file
            // data, and the confirm is refused as another leader's entry.
            Assert.Equal("Kein Zugriff auf diese Datei.", read.statustext);
            Assert.Null(read.filename);
            Assert.Null(read.ref_data);
            Assert.Equal("Der Protokolleintrag gehoert zu einem anderen Teamleiter.", confirm.statustext);
            // The entry is still open for the leader, so the refused confirm changed nothing.
            Assert.NotNull(OpenEntryOf(db.Login("clara@acme", "clara3"), filename));
        }
    }
}
