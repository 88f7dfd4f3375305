/*
 * Runs the session calls against the database fixture: login by domain or by PIN, refusal of a
 * wrong password, checking and deleting a session, the token-guarded overview and a password
 * change. The fixture is shared, so sessions opened by other tests stay open. Counts are therefore
 * compared with the answer itself and not with fixed numbers. Session ids come from db.Login or
 * from createSession.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Xunit;

namespace TXportalWS.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection share the one DatabaseFixture passed to the constructor
    /// and do not run in parallel with each other.
    /// </summary>
    [Collection("database")]
    public class SessionTests
    {
        readonly DatabaseFixture db;

        public SessionTests(DatabaseFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void CreateSessionWithDomainAnswersUserFlagsAndConnectionSettings()
        {
            // The padded username is still accepted. The answer carries the user's flags and the
            // acme connection's settings, with Buchungsarten and iun as comma-joined strings.
            var response = db.Service.createSession(new CreateSessionRequest { username = " clara@acme ", password = "clara3", hash = "h" });

            Assert.Equal(0, response.statuscode);
            Assert.False(string.IsNullOrEmpty(response.sessionid));
            Assert.Equal("h", response.hash);
            Assert.Equal(1003, response.personalnr);
            Assert.Equal("Clara Vogt", response.Name);
            Assert.Equal("K,G,P,D", response.Buchungsarten);
            Assert.Equal(1, response.team_leader);
            Assert.Equal(1, response.stellvertreter_aktiv);
            Assert.Equal("Dirk Hahn", response.stellvertreter_name);
            Assert.Equal(1, response.calendar_bde);
            Assert.Equal("1001,1002", response.iun);
            Assert.Equal("normal", response.appMode);
            Assert.Equal(1, response.always_online);
            Assert.Equal(0, response.terminal_mode);
            Assert.Equal(0, response.ResetPW);
        }

        [Fact]
        public void CreateSessionWithPinOnTerminalConnection()
        {
            // In the sessions overview checked below, a PIN login's username is the PIN followed
            // by pindomain. It gets the terminal connection's mode flags.
            var response = db.Service.createSession(new CreateSessionRequest { pin = "2222", pindomain = "@terminal" });

            Assert.Equal(0, response.statuscode);
            Assert.Equal(1002, response.personalnr);
            Assert.Equal(1, response.terminal_mode);
            Assert.Equal("terminal", response.appMode);
            Assert.Equal(1, response.barcode);
            Assert.Contains(db.Service.getSessionsInfo(new GetSessionsInfoRequest { token = "<SESSIONS_INFO_TOKEN>" }).SessionDetails,
                d => d.Id == response.sessionid && d.Username == "2222@terminal" && d.ConnectionId == "terminal");
        }

        [Fact]
        public void CreateSessionRefusesWrongPasswordWithoutSession()
        {
            // A wrong password gets a non-zero code, the German message and no session id.
            var response = db.Service.createSession(new CreateSessionRequest { username = "anna@acme", password = "wrong" });

            Assert.NotEqual(0, response.statuscode);
            Assert.Equal("Benutzername oder Passwort falsch.", response.statustext);
            Assert.Null(response.sessionid);
        }

        [Fact]
        public void SessionIsLiveUntilDeleted()
        {
            string sessionid = db.Login("anna", "anna1");

            // The id checks as 0 until deleteSession, and afterwards the same id is
            // SessionNotFound.
            Assert.Equal(0, db.Service.checkSession(new CheckSessionRequest { sessionid = sessionid }).statuscode);
            Assert.Equal(0, db.Service.deleteSession(new DeleteSessionRequest { sessionid = sessionid }).statuscode);
            Assert.Equal((int)ResponseStatuscode.SessionNotFound, db.Service.checkSession(new CheckSessionRequest { sessionid = sessionid }).statuscode);
        }

        [Fact]
        public void GetSessionsInfoWithTokenCountsSessionsAndConnections()
        {
            string sessionid = db.Login("dirk@acme", "dirk4");

            var response = db.Service.getSessionsInfo(new GetSessionsInfoRequest { token = "<SESSIONS_INFO_TOKEN>" });

            Assert.Equal(0, response.statuscode);
            // The fixture's database holds four connections. SessionsCount is compared only with
            // the list length, because other tests in the collection leave sessions open.
            Assert.Equal(4, response.ConnectionsCount);
            Assert.Equal(response.SessionDetails.Count, response.SessionsCount);
            var detail = response.SessionDetails.Single(d => d.Id == sessionid);
            Assert.Equal("dirk@acme", detail.Username);
            Assert.Equal("acme", detail.ConnectionId);
            Assert.Equal(1004, detail.Persnr);
            Assert.NotNull(detail.LoginDate);
            // Serializing with DataContractJsonSerializer pins the JSON member names, their order
            // and the written null hash. Only the prefix is compared because the details depend on
            // which sessions are open.
            var json = new MemoryStream();
            new DataContractJsonSerializer(typeof(GetSessionsInfoResponse)).WriteObject(json, response);
            Assert.StartsWith("{\"statuscode\":0,\"statustext\":\"OK\",\"hash\":null,\"sessionsCount\":" + response.SessionsCount + ",\"connectionsCount\":4,\"sessionDetails\":[",
                              Encoding.UTF8.GetString(json.ToArray()));
        }

        [Fact]
        public void UpdatePasswordLetsNewPasswordInAndOldOneNot()
        {
            // This user's start password is flagged for reset, so ResetPW is 1.
            var first = db.Service.createSession(new CreateSessionRequest { username = "ben", password = "start" });
            Assert.Equal(1, first.ResetPW);
            string sessionid = first.sessionid;

            Assert.Equal(0, db.Service.updatePassword(new UpdatePasswordRequest { sessionid = sessionid, NewPassword = "ben-neu" }).statuscode);
            // An empty new password is refused after the first change succeeded.
            Assert.NotEqual(0, db.Service.updatePassword(new UpdatePasswordRequest { sessionid = sessionid, NewPassword = "" }).statuscode);

            // After the change the old password fails, the new one logs in and the reset flag is
            // cleared.
            Assert.NotEqual(0, db.Service.createSession(new CreateSessionRequest { username = "ben", password = "start" }).statuscode);
            var response = db.Service.createSession(new CreateSessionRequest { username = "ben", password = "ben-neu" });
            Assert.Equal(0, response.statuscode);
            Assert.Equal(0, response.ResetPW);
        }
    }
}
