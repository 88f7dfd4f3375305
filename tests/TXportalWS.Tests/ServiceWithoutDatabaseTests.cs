/*
 * Checks the service calls that answer from the request alone: the version echo, error logging,
 * the early refusals of session requests and the token check of the sessions overview. No database
 * fixture is used, and xUnit makes a new class instance for each test, so each test gets its own
 * service.
 */
using TXportalWS;
using Xunit;

namespace TXportalWS.Tests
{
    /// <summary>
    /// The jobs that answer without the company database.
    /// </summary>
    public class ServiceWithoutDatabaseTests
    {
        /// <summary>
        /// The global:: prefix is needed because inside TXportalWS.Tests the bare name TXportalWS
        /// binds to the class, not the namespace, so TXportalWS.TXportalWS would not resolve.
        /// </summary>
        readonly global::TXportalWS.TXportalWS service = new global::TXportalWS.TXportalWS();

        [Fact]
        public void GetVersionEchoesHashAndAnswersAssemblyVersion()
        {
            var response = service.getVersion(new GetVersionRequest { hash = "h1" });

            Assert.Equal(0, response.statuscode);
            Assert.Equal("h1", response.hash);
            // The expected version is read from the service's own assembly, so no version number
            // is fixed in the test.
            Assert.Equal(typeof(global::TXportalWS.TXportalWS).Assembly.GetName().Version.ToString(), response.Version);
        }

        [Fact]
        public void LogErrorAnswersOk()
        {
            var response = service.logError(new LogErrorRequest { e_date = new System.DateTime(2024, 3, 5, 14, 7, 9), e_message = "boom", e_stack = "at x" });

            Assert.Equal((int)ResponseStatuscode.OK, response.statuscode);
        }

        [Fact]
        public void CreateSessionRefusesBadNamesMissingDomainAndUnknownDomain()
        {
            // A username with two @ signs is refused on its format alone.
            Assert.Equal((int)ResponseStatuscode.UsernameFormatWrong, service.createSession(new CreateSessionRequest { username = "a@b@c", password = "x" }).statuscode);
            // A PIN without pindomain names no connection, so the answer is MissingDomain.
            Assert.Equal((int)ResponseStatuscode.MissingDomain, service.createSession(new CreateSessionRequest { pin = "1234" }).statuscode);
            // A well-formed name whose domain has no connection still has its hash echoed, but it
            // gets no session id.
            var unknown = service.createSession(new CreateSessionRequest { username = "anna@nowhere", password = "x", hash = "h2" });
            Assert.Equal((int)ResponseStatuscode.ConnectionNotFound, unknown.statuscode);
            Assert.Equal("h2", unknown.hash);
            Assert.Null(unknown.sessionid);
        }

        [Fact]
        public void CheckAndDeleteSessionTellMissingFromUnknownId()
        {
            // Both session calls tell an absent id apart from one that matches no live session.
            Assert.Equal((int)ResponseStatuscode.MissingSessionId, service.checkSession(new CheckSessionRequest()).statuscode);
            Assert.Equal((int)ResponseStatuscode.SessionNotFound, service.checkSession(new CheckSessionRequest { sessionid = "no-such-session" }).statuscode);
            Assert.Equal((int)ResponseStatuscode.MissingSessionId, service.deleteSession(new DeleteSessionRequest()).statuscode);
            Assert.Equal((int)ResponseStatuscode.SessionNotFound, service.deleteSession(new DeleteSessionRequest { sessionid = "no-such-session" }).statuscode);
        }

        [Fact]
        public void GetSessionsInfoRefusesWrongToken()
        {
            // A wrong token gets MissingParameter, a fixed text and an empty detail list, not a
            // null one.
            var response = service.getSessionsInfo(new GetSessionsInfoRequest { token = "wrong" });

            Assert.Equal((int)ResponseStatuscode.MissingParameter, response.statuscode);
            Assert.Equal("Unknown security token!", response.statustext);
            Assert.Empty(response.SessionDetails);
        }
    }
}
