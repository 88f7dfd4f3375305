/*
 * Implements each operation of the portal contract as an adapter: it turns a JSON request into a
 * stored-procedure call on a customer database, then turns the procedure's output parameters back
 * into a response. A typical call echoes the request hash and checks the required fields. It then
 * resolves the session id through Helper to a TXSession, opens a SqlConnection for that session's
 * connection id, adds the parameters, runs ExecuteNonQuery and copies @statuscode and @statustext.
 * Read operations also deserialize the @XMLResult text into a data-contract list. createSession is
 * where sessions are created through Helper.AddSession; from then on, the session's connectionId
 * picks the database and ElvoTixPersonalnummer picks the employee.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Activation;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace TXportalWS
{ 
    /// <summary>
    /// The Required mode makes WCF refuse to host this service unless ASP.NET compatibility is
    /// enabled in the hosting configuration. Calls then run through the ASP.NET pipeline.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class TXportalWS: ITXportalWS
    {
        /// <summary>
        /// One static logger serves all instances and calls. Most operations log START and END
        /// markers and their final response object at Debug level, and failures at Error level.
        /// </summary>
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(TXportalWS));

        /// <summary>
        /// CreateSession 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public CreateSessionResponse createSession(CreateSessionRequest request)
        {
            // The response is created before the try, so the catch and finally blocks can fill and
            // log it whichever way the call ends.
            CreateSessionResponse response = new CreateSessionResponse();
            log.Debug("START createSession");
            // companyDomain selects the TX connection. username is the name stored in the new
            // session, which for PIN logins is built from pin and domain instead of being taken
            // from the request.
            string companyDomain;
            string username;
            // Declared outside the try so finally can see it. It stays null on every early return
            // before the connection is opened.
            SqlConnection con = null;
            try
            {
                // The hash is echoed unchanged so the client can match this answer to its request;
                // every later return carries it.
                response.hash = request.hash;

                #region Username check
                // Username login takes precedence: when a non-empty username is sent, pin and
                // pindomain play no part in choosing the domain.
                if (request.username != null && request.username != "")
                {
                    // The trimmed value is written back into the request, so spWebLoginUser also
                    // receives it as @Username. A name made only of spaces trims to "", splits
                    // into one element and takes the first branch below.
                    request.username = request.username.Trim();
                    username = request.username;
                    log.Debug("username:" + request.username);

                    // Split never returns an empty array for a non-null string, so count is at
                    // least 1. "anna" gives 1, "anna@acme" gives 2, and "a@b@c" gives 3, which
                    // falls through to UsernameFormatWrong.
                    string[] arguments = request.username.Split('@');

                    int count = arguments.Count();

                    // Since count cannot be 0, this condition is the same as count == 1.
                    if (count < 2 && count >= 1)
                    {
                        // nur username wurde eingegeben
                        companyDomain = "";
                    }
                    else if (count == 2)
                    {
                        // username@domain eingegeben
                        // The part after '@' selects the company connection. For example,
                        // "anna@acme" gives companyDomain "acme".
                        companyDomain = arguments[1];
                    }
                    else
                    {
                        // Returns before any lookup or connection, so finally has nothing to
                        // close.
                        response.SetStatus(ResponseStatuscode.UsernameFormatWrong);
                        return response;
                    }
                }
                else
                {
                    #region Pin login
                    // Both pin and pindomain must be non-empty. If either is missing while the
                    // username is empty, the call answers MissingDomain.
                    if (request.pin != null && request.pin != "" && request.pindomain != null && request.pindomain != "")
                    {
                        // The domain is accepted with or without a leading '@': "@acme" and "acme"
                        // both give "acme". Only the first character is removed, so "@@acme"
                        // leaves "@acme".
                        if(request.pindomain.StartsWith("@"))
                        {
                            companyDomain = request.pindomain.Remove(0,1);
                        }
                        else
                        {
                            companyDomain = request.pindomain;
                        }

                        // For pin 1234 and domain acme, the session username becomes "1234@acme".
                        // request.username stays null on this path.
                        username = String.Format("{0}@{1}", request.pin, companyDomain);
                    } 
                    else
                    {
                        // Reached when the username is empty and the pin pair is incomplete.
                        response.SetStatus(ResponseStatuscode.MissingDomain);
                        return response;
                    }
                    #endregion
                }

                #endregion

                // check if the TX-Setup connection for the requested company is available
                TXConnection tmpTxcon = Helper.GetTXConnection(companyDomain);
                
                // An unknown domain ends the call before any database access.
                if (tmpTxcon == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotFound);
                    return response;
                }

                #region Datenbankverbindung herstellen

                // This call passes the TXConnection object itself. The later operations reopen the
                // database from the session's connection id instead.
                con = Helper.CreateSQLConnection(tmpTxcon);

                // A null connection is reported as ConnectionNotOpen and no command is built.
                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                #region TXS Mode
                // terminalVersion decides txsMode: "2" gives 2, while a missing or non-numeric
                // value gives 0, because TryParse writes 0 to its out value on failure.
                int txsMode = 0;
                if(!String.IsNullOrEmpty(tmpTxcon.terminalVersion))
                {
                    int.TryParse(tmpTxcon.terminalVersion, out txsMode);
                }
                // Set before the login runs, so the client learns the terminal mode even when the
                // login is refused.
                response.terminal_mode = txsMode;
                #endregion

                #region TX Proc für Login auf Kundendatenbank aufrufen

                // false is passed by the methods that do not read @XMLResult. @statuscode and
                // @statustext are read after execution without being added here, so they come with
                // the command this helper builds.
                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebLoginUser", false);

                cmd.Connection = con;

                // The password goes to the procedure exactly as received, so the credential check
                // happens inside spWebLoginUser.
                cmd.Parameters.Add(Helper.CreateParameter("@Username", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.username));
                cmd.Parameters.Add(Helper.CreateParameter("@Password", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.password));

                // The pin parameters are only sent for a positive txsMode. With 0, the procedure
                // gets username and password alone.
                if (txsMode > 0)
                {
                    cmd.Parameters.Add(Helper.CreateParameter("@pin", SqlDbType.NVarChar, ParameterDirection.Input, 4, request.pin));
                    cmd.Parameters.Add(Helper.CreateParameter("@pin_domain", SqlDbType.NVarChar, ParameterDirection.Input, 100, companyDomain));
                }

                // Everything from here on is an output that the procedure fills. None of them is
                // read unless statuscode is 0.
                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@Buchungsarten", SqlDbType.NVarChar, ParameterDirection.Output, 255));
                cmd.Parameters.Add(Helper.CreateParameter("@Name", SqlDbType.NVarChar, ParameterDirection.Output, 100));
                cmd.Parameters.Add(Helper.CreateParameter("@Kommen", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@Pause", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@Workflow", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@Dienstgang", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@KST", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@BDE", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@team_leader", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@stellvertreter_aktiv", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@stellvertreter_name", SqlDbType.NVarChar, ParameterDirection.Output, 100));
                cmd.Parameters.Add(Helper.CreateParameter("@calendar", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@calendar_pze", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@calendar_bde", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@fscontrol", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@barcode", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@workflow_version", SqlDbType.Int, ParameterDirection.Output));
                cmd.Parameters.Add(Helper.CreateParameter("@checked_user", SqlDbType.NVarChar, ParameterDirection.Output, 100));
                cmd.Parameters.Add(Helper.CreateParameter("@reset_pw", SqlDbType.Int, ParameterDirection.Output));

                // ExecuteNonQuery is enough because every result comes back through output
                // parameters rather than a result set.
                cmd.ExecuteNonQuery();

                // A DBNull or non-numeric @statuscode becomes an empty or unparsable string.
                // TryParse then fails and statuscode keeps the value it already had.
                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                // Only a procedure statuscode of 0 creates a session. Any other code returns the
                // procedure's statustext with no session id.
                if (response.statuscode == 0)
                {
                    // -1 is kept when @Personalnummer does not parse, so the session is still
                    // created, with -1 as its employee number.
                    int pnr = -1;
                    if (Int32.TryParse(cmd.Parameters["@Personalnummer"].Value.ToString(), out sc)) { pnr = sc; }

                    // Session vor Rückgabe merken
                    TXSession session = new TXSession(username, tmpTxcon.id, pnr);
                    // From here on, every session-checked operation accepts the id until
                    // deleteSession removes it.
                    Helper.AddSession(session.id, session);

                    // Rückgabeparameter füllen
                    response.sessionid = session.id;
                    // String outputs are copied through ToString, so a DBNull value becomes an
                    // empty string rather than null.
                    response.Buchungsarten = cmd.Parameters["@Buchungsarten"].Value.ToString();
                    response.Name = cmd.Parameters["@Name"].Value.ToString();
                    response.personalnr = pnr;
                    response.stellvertreter_name = cmd.Parameters["@stellvertreter_name"].Value.ToString();

                    // Each integer flag is set only when it parses. Otherwise the response field
                    // keeps whatever value it had before.
                    if (Int32.TryParse(cmd.Parameters["@Kommen"].Value.ToString(), out sc)) { response.Kommen = sc; }
                    if (Int32.TryParse(cmd.Parameters["@Pause"].Value.ToString(), out sc)) { response.Pause = sc; }
                    if (Int32.TryParse(cmd.Parameters["@Workflow"].Value.ToString(), out sc)) { response.Workflow = sc; }
                    if (Int32.TryParse(cmd.Parameters["@Dienstgang"].Value.ToString(), out sc)) { response.Dienstgang = sc; }
                    if (Int32.TryParse(cmd.Parameters["@KST"].Value.ToString(), out sc)) { response.KST = sc; }
                    if (Int32.TryParse(cmd.Parameters["@BDE"].Value.ToString(), out sc)) { response.BDE = sc; }
                    if (Int32.TryParse(cmd.Parameters["@team_leader"].Value.ToString(), out sc)) { response.team_leader = sc; }
                    if (Int32.TryParse(cmd.Parameters["@stellvertreter_aktiv"].Value.ToString(), out sc)) { response.stellvertreter_aktiv = sc; }
                    if (Int32.TryParse(cmd.Parameters["@calendar"].Value.ToString(), out sc)) { response.calendar = sc; }
                    if (Int32.TryParse(cmd.Parameters["@calendar_pze"].Value.ToString(), out sc)) { response.calendar_pze = sc; }
                    if (Int32.TryParse(cmd.Parameters["@calendar_bde"].Value.ToString(), out sc)) { response.calendar_bde = sc; }
                    if (Int32.TryParse(cmd.Parameters["@fscontrol"].Value.ToString(), out sc)) { response.fscontrol = sc; }

                    #region AppMode
                    // The application mode comes from the connection configuration, not from the
                    // procedure. It falls back to "normal" when not set.
                    if (!String.IsNullOrEmpty(tmpTxcon.applicationMode))
                    {
                            response.appMode = tmpTxcon.applicationMode;
                    }
                    else
                    {
                        response.appMode = "normal";
                    }
                    #endregion

                    if (Int32.TryParse(cmd.Parameters["@Barcode"].Value.ToString(), out sc)) { response.barcode = sc; }
                    if (Int32.TryParse(cmd.Parameters["@workflow_version"].Value.ToString(), out sc)) { response.workflow_version = sc; }

                    #region Always Online
                    // intranetVersion is read as the always_online value by the same rule as
                    // terminalVersion: missing or non-numeric gives 0.
                    int always_online = 0;
                    if (!String.IsNullOrEmpty(tmpTxcon.intranetVersion))
                    {
                        int.TryParse(tmpTxcon.intranetVersion, out always_online);
                    }
                    response.always_online = always_online;
                    #endregion

                    // Liste der offline erlaubten PEZ-Benutzer
                    response.iun = cmd.Parameters["@checked_user"].Value.ToString();

                    // PW-Reset für Login mit Initialpasswort erzwingen
                    if (Int32.TryParse(cmd.Parameters["@reset_pw"].Value.ToString(), out sc)) { response.ResetPW = sc; }
                }

                #endregion

                // On this normal path the connection is closed here; after an exception the
                // finally block closes it.
                cmd = null;
                con.Close();
                con = null;

                return response;

                #endregion
            }
            catch (Exception ex)
            {
                // The catch returns an ordinary response instead of a fault, so clients must
                // inspect statuscode. The exception message is exposed in statustext.
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                // Runs on every exit, including early returns, so each call logs its final
                // response and an exception still closes the connection.
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END createSession");
            }
        }
        /// <summary>
        /// Session löschen
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public DeleteSessionResponse deleteSession(DeleteSessionRequest request)
        {
            // Ends a session by dropping it from Helper's session store. It opens no database
            // connection, so there is no connection to close in finally.
            log.Debug("START deleteSession");
            DeleteSessionResponse response = new DeleteSessionResponse();
            try
            {
                response.hash = request.hash;

                // Only a null id is rejected here; any other string is handed to RemoveSession.
                if (request.sessionid == null) 
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                } 
                // false means the id was not present, which also covers a second deleteSession for
                // the same id.
                if (!Helper.RemoveSession(request.sessionid))
                {
                    log.Debug("Session nicht gefunden");
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                log.Debug("Session gelöscht");
                response.SetStatus(ResponseStatuscode.OK);
                return response;
            }
            catch (Exception ex)
            {
                // This catch logs the request object together with the exception; most other catch
                // blocks log only the exception.
                log.Error(request, ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                log.Debug(response);
                log.Debug("END deleteSession");
            }
        }

        public GetKSTResponse getKST(GetKSTRequest request)
        {
            log.Debug("START getKST");
            var response = new GetKSTResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                // A null id stops the call before the session store is consulted.
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                // The TXSession found here supplies both connectionId, which selects the database,
                // and ElvoTixPersonalnummer, which identifies the employee. The client never sends
                // the employee number itself.
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                // true is passed by each method in this class that later reads @XMLResult.
                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetKST", true);

                cmd.Connection = con;

                // Size 0 is used for fixed-size types such as Int and DateTime throughout this
                // class; only string parameters carry a length.
                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    // A DBNull XML result becomes "" through ToString and is skipped below,
                    // leaving kostenstellen unset while the status stays the procedure's.
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        // ReadObject with verifyObjectName true requires the XML root element to
                        // match ListOfKST's data-contract name and namespace. A mismatch throws
                        // SerializationException, which the catch reports as ErrorNotDefined with
                        // the serializer's message.
                        var ser = new DataContractSerializer(typeof(ListOfKST));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var lk = (ListOfKST)ser.ReadObject(reader, true);
                        response.kostenstellen = lk;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getKST");
            }
        }

        /// <summary>
        /// 1. Prüfung ob die Connection verfügbar ist
        /// 2. Prüfung ob die DB über die Connection erreicht werden kann
        /// 3. Prüfung der Request-Parameter
        /// 3. Durch spWebCreateBuchung persistieren
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public CreateBuchungResponse createBuchung(CreateBuchungRequest request)
        {
            // Stores one time booking. Depending on the session's TX connection, it either
            // forwards the booking to a communication server through
            // TxCommunication.SendDataToComm or calls spWebCreateBuchung on the customer database.
            // Only the database path opens a SqlConnection.
            log.Debug("START createBuchung");
            CreateBuchungResponse response = new CreateBuchungResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                // buchungsart and datetime are required on both paths, even though the
                // communication-server path uses datetime only for offline bookings.
                if (request.sessionid == null || request.buchungsart == null || request.datetime == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    // These BOOK ERROR lines are written at Error level, so they appear even when
                    // Debug logging is off.
                    log.Error("BOOK ERROR (MISSING PARAMETER)");
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    // Empty or null string fields print as "null". For example, a booking without
                    // order and step prints "Projekt/AS:null/null", so each rejected booking can
                    // still be identified in the log.
                    string lt = string.Format("BOOK ERROR (SESSION NOT FOUND) -- Type:{0}, Date:{1}, Offline:{2},PortalLogin:{3}, Projekt/AS:{4}/{5}, Speed:{6}",
                                                                        (String.IsNullOrEmpty(request.buchungsart) ? "null" : request.buchungsart),
                                                                        (request.datetime != null ? request.datetime.ToString() : "null"),
                                                                        request.offline.ToString(),
                                                                        (String.IsNullOrEmpty(request.iun) ? "null" : request.iun),
                                                                        (String.IsNullOrEmpty(request.auftragsnummer) ? "null" : request.auftragsnummer),
                                                                        (String.IsNullOrEmpty(request.auftragsschritt) ? "null" : request.auftragsschritt),
                                                                        (String.IsNullOrEmpty(request.connectionspeed) ? "null" : request.connectionspeed));

                    log.Error(lt);
                    return response;
                }

                // The TXConnection is looked up from the session's connection id. Besides
                // existing, it decides below which path the booking takes.
                TXConnection txcon = Helper.GetTXConnection(session.connectionId);

                if (txcon == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotFound);

                    string lt = string.Format("BOOK ERROR (CONNECTION NOT FOUND) -- Type:{0}, Date:{1}, Offline:{2},PortalLogin:{3}, Projekt/AS:{4}/{5}, Speed:{6} ",
                                                                        (String.IsNullOrEmpty(request.buchungsart) ? "null" : request.buchungsart),
                                                                        (request.datetime != null ? request.datetime.ToString() : "null"),
                                                                        request.offline.ToString(),
                                                                        (String.IsNullOrEmpty(request.iun) ? "null" : request.iun),
                                                                        (String.IsNullOrEmpty(request.auftragsnummer) ? "null" : request.auftragsnummer),
                                                                        (String.IsNullOrEmpty(request.auftragsschritt) ? "null" : request.auftragsschritt),
                                                                        (String.IsNullOrEmpty(request.connectionspeed) ? "null" : request.connectionspeed));
                    log.Error(lt);
                    return response;
                }

                // A non-empty communicationServer moves the booking away from the database
                // entirely. spWebCreateBuchung is not called, and info, platform, timezone,
                // notice, barcode, pin and AppVersion are not sent.
                if (txcon.communicationServer.Length > 0)
                {

                    string serverMessage = "";
                    string typeWork ="";
                    // buchungsart "K" with a non-empty kostenstelle is sent as "KS" plus the
                    // centre, so "K" with "4711" becomes "KS4711". Every other case sends
                    // buchungsart unchanged, and kostenstelle is not sent.
                    if (request.buchungsart == "K" && request.kostenstelle != "" && request.kostenstelle != null)
                    {
                        //submit data to the communication server
                        typeWork = "KS" + request.kostenstelle;

                    }
                    else {
                        typeWork = request.buchungsart;
                    }

                    DateTime tm;
                    // Only offline bookings keep the client's time. Online bookings are stamped
                    // with the server's local clock at the moment of sending, whatever datetime
                    // was sent.
                    if (request.offline ==1 && request.datetime!= null) {
                        tm = Convert.ToDateTime(request.datetime);
                    } else
                    {
                        tm = DateTime.Now;
                    }

                    // SendDataToComm reports transport success through its return value and the
                    // server's answer through serverMessage. Status OK needs both.
                    if(TxCommunication.SendDataToComm(session.ElvoTixPersonalnummer,txcon.communicationServer,typeWork,tm,request.auftragsnummer,request.auftragsschritt,request.latitude,request.longitude,request.accuracy,out serverMessage))
                    {
                        // The check is a substring test, so any message containing "OK" counts as
                        // success. The message is passed back as statustext on both outcomes.
                        if (serverMessage.Contains("OK")) {
                            response.SetStatus(ResponseStatuscode.OK);
                            response.statustext =serverMessage;
                        } else {
                            response.SetStatus(ResponseStatuscode.CommunicationServiceError);
                            response.statustext = serverMessage;
                        }
                    }
                    else
                    {
                        
                        // serverMessage is passed back here as well, so the client sees the
                        // communication layer's text.
                        response.SetStatus(ResponseStatuscode.CommunicationServiceError);
                        response.statustext = serverMessage;
                    }
                }
                else
                {
                    // The database path is the only place this method opens a connection. On the
                    // communication-server path con stays null, and finally has nothing to close.
                    con = Helper.CreateSQLConnection(session.connectionId);

                    if (con == null)
                    {
                        response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                        return response;
                    }

                    #region SQL Proc aufrufen

                    SqlCommand cmd = Helper.CreateCommandWithParameters("spWebCreateBuchung", false);

                    cmd.Connection = con;

                    // All booking fields go to the procedure as given. Type, cost centre, order
                    // and step are limited to 50 characters, the geo values to 100, and info,
                    // platform, notice and app version to 255.
                    cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                    cmd.Parameters.Add(Helper.CreateParameter("@datetime", SqlDbType.DateTime, ParameterDirection.Input, 0, request.datetime));
                    cmd.Parameters.Add(Helper.CreateParameter("@Buchungsart", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.buchungsart));
                    cmd.Parameters.Add(Helper.CreateParameter("@Kostenstelle", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.kostenstelle));
                    cmd.Parameters.Add(Helper.CreateParameter("@Auftragsnummer", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.auftragsnummer));
                    cmd.Parameters.Add(Helper.CreateParameter("@Auftragsschritt", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.auftragsschritt));
                    cmd.Parameters.Add(Helper.CreateParameter("@GeoLat", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.latitude));
                    cmd.Parameters.Add(Helper.CreateParameter("@GeoLng", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.longitude));
                    cmd.Parameters.Add(Helper.CreateParameter("@GeoAcc", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.accuracy));
                    cmd.Parameters.Add(Helper.CreateParameter("@Info", SqlDbType.NVarChar, ParameterDirection.Input, 255, request.info));
                    cmd.Parameters.Add(Helper.CreateParameter("@Platform", SqlDbType.NVarChar, ParameterDirection.Input, 255, request.platform));
                    cmd.Parameters.Add(Helper.CreateParameter("@Offline", SqlDbType.Int, ParameterDirection.Input, 0, request.offline));
                    cmd.Parameters.Add(Helper.CreateParameter("@Barcode", SqlDbType.Int, ParameterDirection.Input, 0, request.barcode));
                    cmd.Parameters.Add(Helper.CreateParameter("@Timezone", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.timezone));
                    cmd.Parameters.Add(Helper.CreateParameter("@Pin", SqlDbType.Int, ParameterDirection.Input, 0, request.pin));
                    cmd.Parameters.Add(Helper.CreateParameter("@book_info", SqlDbType.NVarChar, ParameterDirection.Input, 255, request.notice));
                    cmd.Parameters.Add(Helper.CreateParameter("@app_version", SqlDbType.NVarChar, ParameterDirection.Input, 255, request.AppVersion));

                    cmd.ExecuteNonQuery();

                    // Only the database path reads a procedure status; the communication path set
                    // its status above.
                    if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                    response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                    cmd = null;
                    con.Close();
                    con = null;
                    #endregion
                }

                // Both paths meet here, each having set the status itself.
                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END createBuchung");
            }
        }

        /// <summary>
        /// Books a period rather than a single time stamp, through spWebSetBookPeriod. Its checks
        /// differ from updateBooking only in when book_end is required, and it sends no booking
        /// ids.
        /// </summary>
        public SetBookPeriodResponse setBookPeriod(SetBookPeriodRequest request)
        {
            log.Debug("START setBookPeriod");
            SetBookPeriodResponse response = new SetBookPeriodResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                // The type and start must be present, the end only for type AB. The order, cost
                // centre and absence fields are optional.
                if (request.sessionid == null || request.book_type == null || request.book_beginn == null || (request.book_end == null && request.book_type == "AB"))
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if(!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                // Checks that the session's connection id still resolves to a TX connection before
                // opening it, so a missing configuration is reported as ConnectionNotFound.
                if (Helper.GetTXConnection(session.connectionId) == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                #region SQL Proc aufrufen

                    SqlCommand cmd = Helper.CreateCommandWithParameters("spWebSetBookPeriod", false);

                    cmd.Connection = con;

                    cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                    cmd.Parameters.Add(Helper.CreateParameter("@book_type", SqlDbType.NVarChar, ParameterDirection.Input, 10, request.book_type));
                    // book_end is sent as given, which for types other than "AB" may be null.
                    cmd.Parameters.Add(Helper.CreateParameter("@book_beginn", SqlDbType.DateTime, ParameterDirection.Input, 0, request.book_beginn));
                    cmd.Parameters.Add(Helper.CreateParameter("@book_end", SqlDbType.DateTime, ParameterDirection.Input, 0, request.book_end));
                    // The order number is limited to 30 characters and the step to 50. The absence
                    // id and cost-centre number travel as integers.
                    cmd.Parameters.Add(Helper.CreateParameter("@auftrag_nummer", SqlDbType.NVarChar, ParameterDirection.Input, 30, request.auftrag_nummer));
                    cmd.Parameters.Add(Helper.CreateParameter("@schritt_nummer", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.schritt_nummer));
                    cmd.Parameters.Add(Helper.CreateParameter("@info", SqlDbType.NVarChar, ParameterDirection.Input, 255, request.info));
                    cmd.Parameters.Add(Helper.CreateParameter("@fehlzeit_id", SqlDbType.Int, ParameterDirection.Input, 0, request.fehlzeit_id));
                    cmd.Parameters.Add(Helper.CreateParameter("@kst_nummer", SqlDbType.Int, ParameterDirection.Input, 0, request.kst_nummer));
                    // team_leader_for is passed unchecked, alongside the session's own employee
                    // number.
                    cmd.Parameters.Add(Helper.CreateParameter("@team_leader_for", SqlDbType.Int, ParameterDirection.Input, 0, request.team_leader_for));

                    cmd.ExecuteNonQuery();

                    if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                    response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                    cmd = null;
                    con.Close();
                    con = null;
                    #endregion

                    return response;
                }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END setBookPeriod");
            }
        }
        /// <summary>
        /// Changes a stored pair of bookings, identified by book_beginn_id and book_end_id, by
        /// sending new times and attributes to spWebUpdateBooking.
        /// </summary>
        public UpdateBookingResponse updateBooking(UpdateBookingRequest request)
        {
            log.Debug("START updateBooking");
            UpdateBookingResponse response = new UpdateBookingResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                // Both times are required here for every book_type, unlike setBookPeriod. The ids
                // themselves are not checked.
                if (request.sessionid == null || request.book_type == null || request.book_beginn == null || request.book_end == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                if (Helper.GetTXConnection(session.connectionId) == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                #region SQL Proc aufrufen

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebUpdateBooking", false);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@book_type", SqlDbType.NVarChar, ParameterDirection.Input, 10, request.book_type));
                // The ids locate the stored begin and end entries. The times that follow are their
                // new values.
                cmd.Parameters.Add(Helper.CreateParameter("@book_beginn_id", SqlDbType.Int, ParameterDirection.Input, 0, request.book_beginn_id));
                cmd.Parameters.Add(Helper.CreateParameter("@book_end_id", SqlDbType.Int, ParameterDirection.Input, 0, request.book_end_id));
                cmd.Parameters.Add(Helper.CreateParameter("@book_beginn", SqlDbType.DateTime, ParameterDirection.Input, 0, request.book_beginn));
                cmd.Parameters.Add(Helper.CreateParameter("@book_end", SqlDbType.DateTime, ParameterDirection.Input, 0, request.book_end));
                cmd.Parameters.Add(Helper.CreateParameter("@auftrag_nummer", SqlDbType.NVarChar, ParameterDirection.Input, 30, request.auftrag_nummer));
                cmd.Parameters.Add(Helper.CreateParameter("@schritt_nummer", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.schritt_nummer));
                cmd.Parameters.Add(Helper.CreateParameter("@info", SqlDbType.NVarChar, ParameterDirection.Input, 255, request.info));
                cmd.Parameters.Add(Helper.CreateParameter("@fehlzeit_id", SqlDbType.Int, ParameterDirection.Input, 0, request.fehlzeit_id));
                cmd.Parameters.Add(Helper.CreateParameter("@kst_nummer", SqlDbType.Int, ParameterDirection.Input, 0, request.kst_nummer));
                cmd.Parameters.Add(Helper.CreateParameter("@team_leader_for", SqlDbType.Int, ParameterDirection.Input, 0, request.team_leader_for));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();
              
                cmd = null;
                con.Close();
                con = null;
                #endregion

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END updateBooking");
            }
        }
        /// <summary>
        /// Removes bookings by id through spWebDeleteBooking. No times are sent, only type, the two
        /// ids and team_leader_for.
        /// </summary>
        public DeleteBookingResponse deleteBooking(DeleteBookingRequest request)
        {
            log.Debug("START deleteBooking");
            DeleteBookingResponse response = new DeleteBookingResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                // The ids are not validated, so whatever was sent, including unset ids, reaches
                // the procedure.
                if (request.sessionid == null || request.book_type == null )
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                if (Helper.GetTXConnection(session.connectionId) == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                #region SQL Proc aufrufen

                    SqlCommand cmd = Helper.CreateCommandWithParameters("spWebDeleteBooking", false);

                    cmd.Connection = con;

                    cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                    cmd.Parameters.Add(Helper.CreateParameter("@book_type", SqlDbType.NVarChar, ParameterDirection.Input, 10, request.book_type));
                    cmd.Parameters.Add(Helper.CreateParameter("@book_beginn_id", SqlDbType.Int, ParameterDirection.Input, 0, request.book_beginn_id));
                    cmd.Parameters.Add(Helper.CreateParameter("@book_end_id", SqlDbType.Int, ParameterDirection.Input, 0, request.book_end_id));
                    cmd.Parameters.Add(Helper.CreateParameter("@team_leader_for", SqlDbType.Int, ParameterDirection.Input, 0, request.team_leader_for));

                    cmd.ExecuteNonQuery();

                    if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                    response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                    cmd = null;
                    con.Close();
                    con = null;
                    #endregion

                    return response;
                }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END deleteBooking");
            }
        }

        /// <summary>
        /// Reads the session employee's bookings for the von to bis range and fills Buchungen from
        /// the procedure's XML.
        /// </summary>
        public GetBuchungResponse getBuchung(GetBuchungRequest request)
        {
            log.Debug("START getBuchung");
            var response = new GetBuchungResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                // Both range bounds must be present; their order is not checked here.
                if (request.sessionid == null || request.von == null || request.bis == null )
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetBuchung", true);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@von", SqlDbType.DateTime, ParameterDirection.Input, 0, request.von));
                cmd.Parameters.Add(Helper.CreateParameter("@bis", SqlDbType.DateTime, ParameterDirection.Input, 0, request.bis));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                // When the procedure reports a non-zero code, @XMLResult is not read at all, so
                // Buchungen stays unset.
                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        // The XML must carry ListOfBuchung as its root contract. Otherwise
                        // deserialization throws and the call answers ErrorNotDefined with the
                        // serializer's message.
                        var ser = new DataContractSerializer(typeof(ListOfBuchung));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfBuchung)ser.ReadObject(reader, true);
                        response.Buchungen = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getBuchung");
            }
        }

        /// <summary>
        /// Submits a new workflow for the session's employee through spWebCreateWorkflow. The
        /// procedure's status and text are the only result.
        /// </summary>
        public CreateWorkflowResponse createWorkflow(CreateWorkflowRequest request)
        {
            log.Debug("START createWorkflow");
            CreateWorkflowResponse response = new CreateWorkflowResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                // bis and the remaining fields may be null and are passed as they are.
                if (request.sessionid == null || request.von == null || request.Art == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebCreateWorkflow", false);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@Art", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.Art));
                cmd.Parameters.Add(Helper.CreateParameter("@Typ", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.Typ));
                // Typ and TypNeu are sent side by side, each limited to 50 characters.
                cmd.Parameters.Add(Helper.CreateParameter("@TypNeu", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.TypNeu));
                cmd.Parameters.Add(Helper.CreateParameter("@BuchungsID", SqlDbType.Int, ParameterDirection.Input, 0, request.BuchungsId));
                cmd.Parameters.Add(Helper.CreateParameter("@von", SqlDbType.DateTime, ParameterDirection.Input, 0, request.von));
                cmd.Parameters.Add(Helper.CreateParameter("@bis", SqlDbType.DateTime, ParameterDirection.Input, 0, request.bis));
                // Notiz is sent with length 255, whereas updateWorkflow sends its notiz with
                // length 100.
                cmd.Parameters.Add(Helper.CreateParameter("@Notiz", SqlDbType.NVarChar, ParameterDirection.Input, 255, request.Notiz));
                cmd.Parameters.Add(Helper.CreateParameter("@Kst_Nummer", SqlDbType.Int, ParameterDirection.Input, 0, request.KstNummer));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END createWorkflow");
            }
        }

        /// <summary>
        /// Changes the status of one workflow, with an optional note, through spWebUpdateWorkflow.
        /// </summary>
        public UpdateWorkflowResponse updateWorkflow(UpdateWorkflowRequest request)
        {
            log.Debug("START updateWorkflow");
            UpdateWorkflowResponse response = new UpdateWorkflowResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.sessionid == null || request.workflowid == 0 || request.status == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebUpdateWorkflow", false);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@workflowid", SqlDbType.Int, ParameterDirection.Input, 0, request.workflowid));
                // status is sent as Int; notiz is limited to 100 characters.
                cmd.Parameters.Add(Helper.CreateParameter("@status", SqlDbType.Int, ParameterDirection.Input, 0, request.status));
                cmd.Parameters.Add(Helper.CreateParameter("@notiz", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.notiz));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END updateWorkflow");
            }
        }

        /// <summary>
        /// Lists workflows for the session's employee in the from/to window, passing the
        /// team_leader flag with it. The result XML becomes ListOfWorkflow.
        /// </summary>
        public GetWorkflowResponse getWorkflow(GetWorkflowRequest request)
        {
            log.Debug("START getWorkflow");
            var response = new GetWorkflowResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }
                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetWorkflow", true);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                // The request's from and to map to the procedure's @von and @bis.
                cmd.Parameters.Add(Helper.CreateParameter("@von", SqlDbType.DateTime, ParameterDirection.Input, 0, request.from));
                cmd.Parameters.Add(Helper.CreateParameter("@bis", SqlDbType.DateTime, ParameterDirection.Input, 0, request.to));
                cmd.Parameters.Add(Helper.CreateParameter("@team_leader", SqlDbType.Int, ParameterDirection.Input, 0, request.team_leader));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfWorkflow));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfWorkflow)ser.ReadObject(reader, true);
                        response.Workflows = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getWorkflow");
            }
        }

        /// <summary>
        /// Lists the entries returned by spWebGetBDE as ListOfAuftrag. No filter comes from the
        /// request beyond the session.
        /// </summary>
        public GetBDEResponse getBDE(GetBDERequest request)
        {
            log.Debug("START getBDE");
            var response = new GetBDEResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }
                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetBDE", true);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfAuftrag));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfAuftrag)ser.ReadObject(reader, true);
                        response.Auftraege = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getBDE");
            }
        }

        /// <summary>
        /// Same flow as getBDE, but reads spWebGetActiveBDE into ListOfActiveBDE.
        /// </summary>
        public GetActiveBDEResponse getActiveBDE(GetActiveBDERequest request)
        {
            log.Debug("START getActiveBDE");
            var response = new GetActiveBDEResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }
                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetActiveBDE", true);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfActiveBDE));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfActiveBDE)ser.ReadObject(reader, true);
                        response.ActiveBDE = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getActiveBDE");
            }
        }

        /// <summary>
        /// Order bookings for a von/bis window. Unlike getBuchung, this method does not require the
        /// bounds; they go to the procedure as sent.
        /// </summary>
        public GetBDEBuchungResponse getBDEBuchung(GetBDEBuchungRequest request)
        {
            log.Debug("START getBDEBuchung");
            var response = new GetBDEBuchungResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }
                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetBDEBuchung", true);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@von", SqlDbType.DateTime, ParameterDirection.Input, 0, request.von));
                cmd.Parameters.Add(Helper.CreateParameter("@bis", SqlDbType.DateTime, ParameterDirection.Input, 0, request.bis));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfBDEBuchung));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfBDEBuchung)ser.ReadObject(reader, true);
                        response.BDEBuchung = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getBDEBuchung");
            }
        }

        /// <summary>
        /// Header rows for the calendar. team_leader_for and the range are sent with the session's
        /// employee number, and none of them is checked here.
        /// </summary>
        public GetCalendarHeadResponse getCalendarHead(GetCalendarHeadRequest request)
        {
            log.Debug("START getCalendarHead");
            var response = new GetCalendarHeadResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }
                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetCalendarHead", true);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@team_leader_for", SqlDbType.Int, ParameterDirection.Input, 0, request.team_leader_for));
                cmd.Parameters.Add(Helper.CreateParameter("@von", SqlDbType.DateTime, ParameterDirection.Input, 0, request.von));
                cmd.Parameters.Add(Helper.CreateParameter("@bis", SqlDbType.DateTime, ParameterDirection.Input, 0, request.bis));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfCalendarHead));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfCalendarHead)ser.ReadObject(reader, true);
                        response.CalendarHead = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getCalendarHead");
            }
        }

        /// <summary>
        /// Same request shape as getCalendarHead; the data comes from spWebGetCalendarPZE into
        /// ListOfCalendarPZE.
        /// </summary>
        public GetCalendarPZEResponse getCalendarPZE(GetCalendarPZERequest request)
        {
            log.Debug("START getCalendarPZE");
            var response = new GetCalendarPZEResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }
                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetCalendarPZE", true);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@team_leader_for", SqlDbType.Int, ParameterDirection.Input, 0, request.team_leader_for));
                cmd.Parameters.Add(Helper.CreateParameter("@von", SqlDbType.DateTime, ParameterDirection.Input, 0, request.von));
                cmd.Parameters.Add(Helper.CreateParameter("@bis", SqlDbType.DateTime, ParameterDirection.Input, 0, request.bis));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfCalendarPZE));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfCalendarPZE)ser.ReadObject(reader, true);
                        response.CalendarPZE = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getCalendarPZE");
            }
        }

        /// <summary>
        /// Same request shape as getCalendarHead; the data comes from spWebGetCalendarBDE into
        /// ListOfCalendarBDE.
        /// </summary>
        public GetCalendarBDEResponse getCalendarBDE(GetCalendarBDERequest request)
        {
            log.Debug("START getCalendarBDE");
            var response = new GetCalendarBDEResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }
                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetCalendarBDE", true);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@team_leader_for", SqlDbType.Int, ParameterDirection.Input, 0, request.team_leader_for));
                cmd.Parameters.Add(Helper.CreateParameter("@von", SqlDbType.DateTime, ParameterDirection.Input, 0, request.von));
                cmd.Parameters.Add(Helper.CreateParameter("@bis", SqlDbType.DateTime, ParameterDirection.Input, 0, request.bis));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfCalendarBDE));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfCalendarBDE)ser.ReadObject(reader, true);
                        response.CalendarBDE = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getCalendarBDE");
            }
        }

        /// <summary>
        /// Lists workflow types. Unlike the other session-based calls, it does not send the
        /// employee number: only team_leader reaches spWebGetWorkflowTypen, and the session serves
        /// to pick the database.
        /// </summary>
        public GetWorkflowTypResponse getWorkflowTyp(GetWorkflowTypRequest request)
        {
            log.Debug("START getWorkflowTyp");
            var response = new GetWorkflowTypResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }
                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }
                
                    con = Helper.CreateSQLConnection(session.connectionId);

                    if (con == null)
                    {
                        response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                        return response;
                    }

                    SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetWorkflowTypen", true);
                    // Adding a parameter before assigning the connection makes no difference,
                    // because both are only used when the command executes.
                    cmd.Parameters.Add(Helper.CreateParameter("@team_leader", SqlDbType.Int, ParameterDirection.Input, 0, request.team_leader));
                    cmd.Connection = con;

                    cmd.ExecuteNonQuery();

                    if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                    response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                    if (response.statuscode == 0)
                    {
                        string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                        if (xmlstring.Length > 0)
                        {
                            var ser = new DataContractSerializer(typeof(ListOfWorkflowTyp));
                            var reader = XmlReader.Create(new StringReader(xmlstring));
                            var ls = (ListOfWorkflowTyp)ser.ReadObject(reader, true);
                            response.Workflowtypen = ls;
                        }
                    }
                    cmd = null;
                    con.Close();
                    con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getWorkflowTyp");
            }
        }

        /// <summary>
        /// Returns ListOfSalden for the session's employee. Only the employee number is sent.
        /// </summary>
        public GetSaldenResponse getSalden(GetSaldenRequest request)
        {
            log.Debug("START getSalden");
            var response = new GetSaldenResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetSalden", true);
                cmd.Connection = con;

                // The employee number is the procedure's only input.
                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfSalden));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfSalden)ser.ReadObject(reader, true);
                        response.salden = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getSalden");
            }
        }

        /// <summary>
        /// Stores a new password for the session's employee through spWebUpdateUserPW. Only
        /// NewPassword is sent, with no null check in this method.
        /// </summary>
        public UpdatePasswordResponse updatePassword(UpdatePasswordRequest request)
        {
            log.Debug("START updatePassword");
            var response = new UpdatePasswordResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebUpdateUserPW", false);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                // Limited to 100 characters, the same size as @Password in createSession.
                cmd.Parameters.Add(Helper.CreateParameter("@NewPassword", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.NewPassword));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END updatePassword");
            }
        }

        /// <summary>
        /// Sends request.active for the session's employee to spWebUpdateStellvertreter and returns
        /// the procedure's status.
        /// </summary>
        public UpdateStellvertreterResponse updateStellvertreter(UpdateStellvertreterRequest request)
        {
            log.Debug("START updateStellvertreter");
            var response = new UpdateStellvertreterResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebUpdateStellvertreter", false);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@active", SqlDbType.Int, ParameterDirection.Input, 0, request.active));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END updateStellvertreter");
            }
        }

        /// <summary>
        /// Updates one TL protocol entry, identified by id, with the confirmation flag, protocol
        /// type, check result and notice.
        /// </summary>
        public UpdateTLProtocolResponse updateTlProtocol(UpdateTLProtocolRequest request)
        {
            log.Debug("START updateTLProtocol");
            var response = new UpdateTLProtocolResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }
                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebUpdateTlProtocol", false);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@id", SqlDbType.Int, ParameterDirection.Input, 0, request.id));
                cmd.Parameters.Add(Helper.CreateParameter("@set_confirmed", SqlDbType.Int, ParameterDirection.Input, 0, request.set_confirmed));
                // prot_type and notice are VarChar, unlike the NVarChar strings elsewhere, so
                // their text is converted to the database's code page.
                cmd.Parameters.Add(Helper.CreateParameter("@prot_type", SqlDbType.VarChar, ParameterDirection.Input, 10, request.prot_type));
                cmd.Parameters.Add(Helper.CreateParameter("@check_result", SqlDbType.Int, ParameterDirection.Input, 0, request.check_result));
                cmd.Parameters.Add(Helper.CreateParameter("@notice", SqlDbType.VarChar, ParameterDirection.Input, 255, request.notice));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                cmd = null;
                con.Close();
                con = null;


                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END updateTLProtocol");
            }
        }

        /// <summary>
        /// Reads ListOfInfocenter for the session's employee. Only the employee number is sent.
        /// </summary>
        public GetInfocenterResponse getInfocenter(GetInfocenterRequest request)
        {
            log.Debug("START getInfocenter");
            var response = new GetInfocenterResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetInfocenter", true);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfInfocenter));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfInfocenter)ser.ReadObject(reader, true);
                        response.Infocenters = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getInfocenter");
            }
        }

        /// <summary>
        /// Reads the TL protocol list. The archive flag goes to the procedure together with the
        /// employee number.
        /// </summary>
        public GetTLProtcolResponse getTlProtocol(GetTLProtcolRequest request)
        {
            log.Debug("START getTlProtocol");
            var response = new GetTLProtcolResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetTlProtocol", true);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@archive", SqlDbType.Int, ParameterDirection.Input, 0, request.archive));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfTLProtocol));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfTLProtocol)ser.ReadObject(reader, true);
                        response.TlProtocol = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getTlProtocol");
            }
        }

        /// <summary>
        /// Reads ListOfUserInfo for the session's employee. The XML is deserialized only when the
        /// procedure reports 0 and the text is non-empty.
        /// </summary>
        public GetUserInfoResponse getUserInfo(GetUserInfoRequest request)
        {
            log.Debug("START getUserInfo");
            var response = new GetUserInfoResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetUserInfo", true);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfUserInfo));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfUserInfo)ser.ReadObject(reader, true);
                        response.UserInfo = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getUserInfo");
            }
        }

        /// <summary>
        /// Reads the workflow calendar. full_year and team_leader are forwarded as integer flags.
        /// </summary>
        public GetWfCalendarResponse getWfCalendar(GetWfCalendarRequest request)
        {
            log.Debug("START getWfCalendar");
            var response = new GetWfCalendarResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                // A null session id is reported as MissingParameter here, not as MissingSessionId
                // as in most lookups.
                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetWfCalendar", true);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@full_year", SqlDbType.Int, ParameterDirection.Input, 0, request.full_year));
                cmd.Parameters.Add(Helper.CreateParameter("@team_leader", SqlDbType.Int, ParameterDirection.Input, 0, request.team_leader));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfWfCalendar));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfWfCalendar)ser.ReadObject(reader, true);
                        response.WfCalendar = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getWfCalendar");
            }
        }

        /// <summary>
        /// Reads a stored file reference and user data through dedicated output parameters instead
        /// of an XML result. Empty outputs are mapped to null.
        /// </summary>
        public GetFSReferenceResponse getFSReference(GetFSReferenceRequest request)
        {
            log.Debug("START getFSReference");
            var response = new GetFSReferenceResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                if (request.sessionid == null)
                {
                    // A null session id is reported as MissingParameter, as in getWfCalendar.
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                // false here because the results arrive in named output parameters rather than in
                // @XMLResult.
                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetFSReference", false);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer)); //Pers-nr
                // The request's data_id is sent as @userpic_data_id.
                cmd.Parameters.Add(Helper.CreateParameter("@userpic_data_id", SqlDbType.Int, ParameterDirection.Input, 0, request.data_id));
                cmd.Parameters.Add(Helper.CreateParameter("@filename", SqlDbType.VarChar, ParameterDirection.Output, 100));
                // Size -1 declares the VarChar outputs as varchar(max), so long reference and user
                // data come back whole. For the DateTime output the size has no effect.
                cmd.Parameters.Add(Helper.CreateParameter("@filedate", SqlDbType.DateTime, ParameterDirection.Output, -1));
                cmd.Parameters.Add(Helper.CreateParameter("@ref_data", SqlDbType.VarChar, ParameterDirection.Output, -1));
                cmd.Parameters.Add(Helper.CreateParameter("@user_data", SqlDbType.VarChar, ParameterDirection.Output, -1));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    // DBNull and an empty string both become "" through ToString. Either way the
                    // response field is set to null, so clients see null rather than "".
                    if (String.IsNullOrEmpty(cmd.Parameters["@filename"].Value.ToString()))
                    {
                        response.filename = null;
                    }
                    else
                    {
                        response.filename = cmd.Parameters["@filename"].Value.ToString();
                    }

                    DateTime fileDateTime;
                    // The DateTime output is turned into text and parsed back with the current
                    // culture. DBNull gives "", which fails to parse and leaves creation_date
                    // null.
                    if (DateTime.TryParse(cmd.Parameters["@filedate"].Value.ToString(), out fileDateTime))
                    {
                        response.creation_date = fileDateTime;
                    }
                    else
                    {
                        response.creation_date = null;
                    }

                    if (String.IsNullOrEmpty(cmd.Parameters["@ref_data"].Value.ToString()))
                    {
                        response.ref_data = null;
                    }
                    else
                    {
                        response.ref_data = cmd.Parameters["@ref_data"].Value.ToString();
                    }

                    if (String.IsNullOrEmpty(cmd.Parameters["@user_data"].Value.ToString()))
                    {
                        response.user_data = null;
                    }
                    else
                    {
                        response.user_data = cmd.Parameters["@user_data"].Value.ToString();
                    }
                }

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getFSReference");
            }
        }

        /// <summary>
        /// Uploads a picture, an optional PDF and their metadata for the session's employee through
        /// spWebSetPicture.
        /// </summary>
        public SetPictureResponse setPicture(SetPictureRequest request)
        {
            log.Debug("START setPicture");
            var response = new SetPictureResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                // pdfData, metaDate, metaType and metaGPS may be null; the fields listed here may
                // not.
                if (request.sessionid == null || request.metaHash == null || request.picData == null || request.picType == null || request.filename == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                if (Helper.GetTXConnection(session.connectionId) == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebSetPicture", false);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));

                cmd.Parameters.Add(Helper.CreateParameter("@picType", SqlDbType.VarChar, ParameterDirection.Input, 10, request.picType));
                // picData and pdfData are sent as varchar(max) text; size -1 removes the length
                // limit.
                cmd.Parameters.Add(Helper.CreateParameter("@picData", SqlDbType.VarChar, ParameterDirection.Input, -1, request.picData));
                cmd.Parameters.Add(Helper.CreateParameter("@pdfData", SqlDbType.VarChar, ParameterDirection.Input, -1, request.pdfData));
                cmd.Parameters.Add(Helper.CreateParameter("@metaDate", SqlDbType.DateTime, ParameterDirection.Input, 0, request.metaDate));
                cmd.Parameters.Add(Helper.CreateParameter("@metaType", SqlDbType.VarChar, ParameterDirection.Input, 255, request.metaType));
                cmd.Parameters.Add(Helper.CreateParameter("@metaGPS", SqlDbType.VarChar, ParameterDirection.Input, 255, request.metaGPS));
                cmd.Parameters.Add(Helper.CreateParameter("@metaHash", SqlDbType.VarChar, ParameterDirection.Input, 255, request.metaHash));
                cmd.Parameters.Add(Helper.CreateParameter("@filename", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.filename));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END setPicture");
            }
        }

        /// <summary>
        /// Books without a session: the login and the booking arrive in one request. Nothing is
        /// read from or written to the session store, and the database is chosen from LoginDomain
        /// alone.
        /// </summary>
        public CreateBookingWithLoginResponse createBookingWithLogin(CreateBookingWithLoginRequest request)
        {
            CreateBookingWithLoginResponse response = new CreateBookingWithLoginResponse();
            log.Debug("START CreateBookingWithLogin");
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;
                // Either UserName or PinCode is enough, and the password is not required here.
                // Only null is rejected, so empty strings pass this check.
                if (request.LoginDomain == null || request.BookingType == null || (request.UserName == null && request.PinCode == null))
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                // Here the connection is chosen by the LoginDomain value rather than by a
                // session's connection id. No ConnectionNotFound check comes first.
                con = Helper.CreateSQLConnection(request.LoginDomain);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebCreateBookingWithLogin", false);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@LoginDomain", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.LoginDomain));
                cmd.Parameters.Add(Helper.CreateParameter("@UserName", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.UserName));
                // The request's Password is sent under the name @PasswordHash, in whatever form
                // the client put into that field.
                cmd.Parameters.Add(Helper.CreateParameter("@PasswordHash", SqlDbType.NVarChar, ParameterDirection.Input, 100, request.Password));
                cmd.Parameters.Add(Helper.CreateParameter("@PinCode", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.PinCode));
                // bookDate and Offline are sent as given. Unlike createBuchung, there is no
                // communication-server branch here.
                cmd.Parameters.Add(Helper.CreateParameter("@BookDate", SqlDbType.DateTime, ParameterDirection.Input, 0, request.bookDate));
                cmd.Parameters.Add(Helper.CreateParameter("@BookType", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.BookingType));
                cmd.Parameters.Add(Helper.CreateParameter("@Kostenstelle", SqlDbType.NVarChar, ParameterDirection.Input, 50, request.Kostenstelle));
                cmd.Parameters.Add(Helper.CreateParameter("@Offline", SqlDbType.Int, ParameterDirection.Input, 0, request.Offline));
                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END createBookingWithLogin");
            }
        }

        /// <summary>
        /// Request ohne security
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetVersionResponse getVersion(GetVersionRequest request)
        {

            // Needs neither a session nor a database and has no try block. The version is the
            // four-part version in the executing assembly's metadata.
            GetVersionResponse response = new GetVersionResponse();
            response.hash = request.hash;
            String version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            response.Version = version;
            // statustext is then set to "OK" explicitly.
            response.SetStatus(ResponseStatuscode.OK);
            response.statustext = "OK";
            return response;
        }

        /// <summary>
        /// Lists workflow groups for the session's employee from spWebGetWfGroups into
        /// ListOfWorkflowGroup.
        /// </summary>
        public GetWfGroupsResponse getWfGroups(GetWfGroupsRequest request)
        {
            log.Debug("START getTlProtocol");
            var response = new GetWfGroupsResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetWfGroups", true);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfWorkflowGroup));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfWorkflowGroup)ser.ReadObject(reader, true);
                        response.ListOfWorkflowGroup = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getTlProtocol");
            }
        }

        /// <summary>
        /// Writes a client-side error report to the service log at Error level and answers OK. It
        /// uses no session or database and does not set hash on the response.
        /// </summary>
        public LogErrorResponse logError (LogErrorRequest request)
        {
            log.Debug("StartLogError");
            LogErrorResponse response = new LogErrorResponse();

            //Start Output via error log to service/app.log
            string outputString = "APP ERROR LOG: ";

            // e_date is formatted as dd.MM.yyyy HH:mm:ss and appended directly after the prefix.
            if (request.e_date != null)
            {
            DateTime dateTime = Convert.ToDateTime(request.e_date);
                outputString = outputString + dateTime.ToString("dd.MM.yyyy HH:mm:ss");
            }
            // Each non-empty field is appended with its label. With only e_message "x", the line
            // reads "APP ERROR LOG:  MESSAGE: x", with two spaces, because the prefix already ends
            // in one.
            if (!String.IsNullOrEmpty(request.e_message)) { outputString = outputString + " MESSAGE: "+request.e_message; }
            if (!String.IsNullOrEmpty(request.e_spec)) { outputString = outputString + " SPEC: " +request.e_spec; }
            if (!String.IsNullOrEmpty(request.e_stack)) { outputString = outputString + " STACK: " + request.e_stack; }

            log.Error(outputString);
            response.SetStatus(ResponseStatuscode.OK);
            return response;
        }

        /// <summary>
        /// Checks that a session id is known and that its database can still be opened. There is no
        /// finally block and no START/END logging.
        /// </summary>
        public CheckSessionResponse checkSession(CheckSessionRequest request)
        {
            CheckSessionResponse response = new CheckSessionResponse();
            try
            {
                response.hash = request.hash;

                if (request.sessionid == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.sessionid, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                // The connection is opened only as a reachability test; no command runs on it.
                SqlConnection con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                // Dispose closes the connection right away, so the check keeps no connection open.
                con.Dispose();
                con = null;

                response.SetStatus(ResponseStatuscode.OK);
                return response;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and statustext is left unset, unlike the
                // catch blocks that copy ex.Message.
                log.Error(String.Format("Error on executing Endpoint checkSession - Error Message:{0}", ex.Message));
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                return response;
            }
        }

        /// <summary>
        /// Reports session statistics from Helper: the session and connection counts plus
        /// per-session details. Access is controlled by comparing request.token with a fixed
        /// literal instead of by a session.
        /// </summary>
        public GetSessionsInfoResponse getSessionsInfo(GetSessionsInfoRequest request)
        {
            GetSessionsInfoResponse response = new GetSessionsInfoResponse();
            try
            {
                // A wrong or missing token answers MissingParameter with the text "Unknown
                // security token!", and nothing is counted.
                if (request.token == "<SESSIONS_INFO_TOKEN>")
                {
                    //Sessions, Connections count
                    response.SessionsCount = Helper.GetSessionsCount();
                    response.ConnectionsCount = Helper.GetConnectionsCount();

                    //Session details
                    response.SessionDetails = Helper.SessionDetails();
                    response.SetStatus(ResponseStatuscode.OK);
                }
                else
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    response.statustext = "Unknown security token!";
                }

                return response;
            }
            catch (Exception ex)
            {
                log.Error(String.Format("Error on executing Endpoint getSessionsInfo - Error Message:{0}", ex.Message));
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                return response;
            }
        }

        #region AUSWERTUNGEN

        /// <summary>
        /// Reads the booking protocol for one date. Teamleader_for and WithError are forwarded with
        /// the session's employee number, and this request names its id SessionID rather than
        /// sessionid.
        /// </summary>
        public GetBookProtocolResponse getBookProtocol(GetBookProtocolRequest request)
        {
            log.Debug("START getBookProtocol");
            var response = new GetBookProtocolResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.SessionID == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.SessionID, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetBookProtocol", true);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@team_leader_for", SqlDbType.Int, ParameterDirection.Input, 0, request.Teamleader_for));
                // BookDate is sent as @Datum, a single DateTime rather than a von/bis pair.
                cmd.Parameters.Add(Helper.CreateParameter("@Datum", SqlDbType.DateTime, ParameterDirection.Input, 0, request.BookDate));
                cmd.Parameters.Add(Helper.CreateParameter("@WithError", SqlDbType.Int, ParameterDirection.Input, 0, request.WithError));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfBookProtocol));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfBookProtocol)ser.ReadObject(reader, true);
                        response.BookProtocol = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getBookProtocol");
            }
        }



        /// <summary>
        /// Loads one time model by ModelID. Unlike the list reads, the XML holds a single
        /// TimeModelDetails object rather than a list.
        /// </summary>
        public GetTimeModelDetailResponse getTimeModelDetail(GetTimeModelDetailsRequest request)
        {
            log.Debug("START getTimeModelDetail");
            var response = new GetTimeModelDetailResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.SessionID == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.SessionID, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetTimeModelDetails", true);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                cmd.Parameters.Add(Helper.CreateParameter("@model_id", SqlDbType.Int, ParameterDirection.Input, 0, request.ModelID));
                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        // ReadObject with name verification needs the XML root to match the
                        // TimeModelDetails contract. Otherwise it throws, and the catch answers.
                        var ser = new DataContractSerializer(typeof(TimeModelDetails));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (TimeModelDetails)ser.ReadObject(reader, true);
                        response.TimeModelDetails = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getBookProtocol");
            }
        }

        /// <summary>
        /// Lists time models for the session's employee. The result XML becomes ListOfTimeModel.
        /// </summary>
        public GetTimeModelListResponse getTimeModelList(GetTimeModelListRequest request)
        {
            log.Debug("START getTimeModelList");
            var response = new GetTimeModelListResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.SessionID == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingSessionId);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.SessionID, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebGetTimeModelList", true);
                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                if (response.statuscode == 0)
                {
                    string xmlstring = cmd.Parameters["@XMLResult"].Value.ToString();

                    if (xmlstring.Length > 0)
                    {
                        var ser = new DataContractSerializer(typeof(ListOfTimeModel));
                        var reader = XmlReader.Create(new StringReader(xmlstring));
                        var ls = (ListOfTimeModel)ser.ReadObject(reader, true);
                        response.TimeModels = ls;
                    }
                }

                cmd = null;
                con.Close();
                con = null;
                return response;

            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END getBookProtocol");
            }
        }

        /// <summary>
        /// Deletes a time model through spDeleteTimeModel, after checking the session, the
        /// connection configuration and the database.
        /// </summary>
        public DeleteTimeModelResponse deleteTimeModel(DeleteTimeModelRequest request)
        {
            log.Debug("START deleteTimeModel");
            DeleteTimeModelResponse response = new DeleteTimeModelResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.SessionID == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.SessionID, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                if (Helper.GetTXConnection(session.connectionId) == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                #region SQL Proc aufrufen

                SqlCommand cmd = Helper.CreateCommandWithParameters("spDeleteTimeModel", false);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                // ModelID is sent here as NVarChar of length 10, while getTimeModelDetail and
                // updateTimeModel send @model_id as Int.
                cmd.Parameters.Add(Helper.CreateParameter("@model_id", SqlDbType.NVarChar, ParameterDirection.Input, 10, request.ModelID));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                cmd = null;
                con.Close();
                con = null;
                #endregion

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END deleteTimeModel");
            }
        }
        /// <summary>
        /// Saves a whole time model: the request's TimeModelData is serialized to XML and passed to
        /// spWebUpdateTimeModel together with its ModelID.
        /// </summary>
        public UpdateTimeModelResponse updateTimeModel(UpdateTimeModelRequest request)
        {
            log.Debug("START updateTimeModel");
            UpdateTimeModelResponse response = new UpdateTimeModelResponse();
            SqlConnection con = null;
            try
            {
                response.hash = request.hash;

                if (request.SessionID == null)
                {
                    response.SetStatus(ResponseStatuscode.MissingParameter);
                    return response;
                }

                TXSession session;
                if (!Helper.TryGetSession(request.SessionID, out session))
                {
                    response.SetStatus(ResponseStatuscode.SessionNotFound);
                    return response;
                }

                if (Helper.GetTXConnection(session.connectionId) == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotFound);
                    return response;
                }

                con = Helper.CreateSQLConnection(session.connectionId);

                if (con == null)
                {
                    response.SetStatus(ResponseStatuscode.ConnectionNotOpen);
                    return response;
                }

                #region SQL Proc aufrufen

                // Serialization happens before the command is built. A failure there lands in the
                // catch before the procedure runs.
                var xml = new StringWriter();
                // OmitXmlDeclaration leaves out the XML header, so the string starts with the root
                // element. The writer is flushed when the using block disposes it, which is why
                // xml.ToString() is called only after the block.
                using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    // The object is written under TimeModelDetail's data-contract name and
                    // namespace. That XML shape is what the procedure receives.
                    new DataContractSerializer(typeof(TimeModelDetail)).WriteObject(writer, request.TimeModelData);
                }

                SqlCommand cmd = Helper.CreateCommandWithParameters("spWebUpdateTimeModel", false);

                cmd.Connection = con;

                cmd.Parameters.Add(Helper.CreateParameter("@Personalnummer", SqlDbType.Int, ParameterDirection.Input, 0, session.ElvoTixPersonalnummer));
                // ModelID is read from inside TimeModelData, so a null TimeModelData throws here
                // and the call answers ErrorNotDefined.
                cmd.Parameters.Add(Helper.CreateParameter("@model_id", SqlDbType.Int, ParameterDirection.Input, 0, request.TimeModelData.ModelID));
                // Size -1 sends the XML as nvarchar(max), so large models are not cut short.
                cmd.Parameters.Add(Helper.CreateParameter("@model_data", SqlDbType.NVarChar, ParameterDirection.Input, -1, xml.ToString()));

                cmd.ExecuteNonQuery();

                if (Int32.TryParse(cmd.Parameters["@statuscode"].Value.ToString(), out int sc)) { response.statuscode = sc; }
                response.statustext = cmd.Parameters["@statustext"].Value.ToString();

                cmd = null;
                con.Close();
                con = null;
                #endregion

                return response;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                response.SetStatus(ResponseStatuscode.ErrorNotDefined);
                response.statustext = ex.Message;
                return response;
            }
            finally
            {
                if (con != null) { con.Close(); }
                log.Debug(response);
                log.Debug("END deleteTimeModel");
            }
        }

        #endregion

    }
}
