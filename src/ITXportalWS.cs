/*
 * Declares the WCF contract that the TXportalWS class implements, plus the status codes its
 * responses carry. WebInvoke binds each operation to a POST on its own path, with JSON bodies in
 * both directions. Apart from createSession, a caller sends the session id that createSession
 * returned. The implementation answers a null or unknown id with MissingSessionId,
 * MissingParameter or SessionNotFound before any database work. getVersion, logError,
 * getSessionsInfo and createBookingWithLogin are the operations that look up no session.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace TXportalWS
{
    /// <summary>
    /// Every operation takes a single request object and returns a response carrying hash,
    /// statuscode and statustext. The method names are the wire names, so renaming one breaks
    /// existing clients.
    /// </summary>
    /// <summary>
    /// Every operation is a JSON-in, JSON-out POST whose route is the UriTemplate, not the method
    /// name. Renaming a C# method is harmless to clients, but changing a UriTemplate breaks every
    /// caller that posts to the old path.
    /// </summary>
    [ServiceContract]
    public interface ITXportalWS
    {

		#region Common

		/// <summary>
		/// Entry point for all session-based calls. It returns the session id that the other
		/// operations need.
		/// </summary>
		/// <summary>
		/// Erstellt eine Session im TXoffline
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "createSession", RequestFormat = WebMessageFormat.Json)]
		CreateSessionResponse createSession(CreateSessionRequest request);

		/// <summary>
		/// In the implementation this only drops the id from the session store kept by Helper. It
		/// runs no stored procedure, and an id that is already gone answers SessionNotFound.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "deleteSession", RequestFormat = WebMessageFormat.Json)]
		DeleteSessionResponse deleteSession(DeleteSessionRequest request);

		#endregion

		#region Buchung
		/// <summary>
		/// Stores one booking for the session's employee. If the session's TX connection names a
		/// communication server, the booking goes there instead of to the database, so the
		/// statustext comes either from that server or from the stored procedure.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "createBuchung", RequestFormat = WebMessageFormat.Json)]
		CreateBuchungResponse createBuchung(CreateBuchungRequest request);

		/// <summary>
		/// Both von and bis are required by the implementation and go to the procedure unchanged.
		/// The employee comes from the session, never from the request.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getBuchung", RequestFormat = WebMessageFormat.Json)]
		GetBuchungResponse getBuchung(GetBuchungRequest request);
		#endregion

		#region Workflow
		/// <summary>
		/// The implementation requires von and Art. bis, Typ, TypNeu, BuchungsId, Notiz and
		/// KstNummer are passed through even when empty.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "createWorkflow", RequestFormat = WebMessageFormat.Json)]
		CreateWorkflowResponse createWorkflow(CreateWorkflowRequest request);
		/// <summary>
		/// A workflowid of 0 is rejected as MissingParameter, so 0 can never address a workflow
		/// through this operation.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "updateWorkflow", RequestFormat = WebMessageFormat.Json)]
		UpdateWorkflowResponse updateWorkflow(UpdateWorkflowRequest request);
		/// <summary>
		/// The from/to window and the team_leader flag are not validated here. The procedure
		/// receives them as sent.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getWorkflow", RequestFormat = WebMessageFormat.Json)]
		GetWorkflowResponse getWorkflow(GetWorkflowRequest request);
		#endregion

		#region BDE
		/// <summary>
		/// getBDE and getActiveBDE read only the session id from the request. Each fills its own
		/// list type from its own procedure.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getBDE", RequestFormat = WebMessageFormat.Json)]
		GetBDEResponse getBDE(GetBDERequest request);
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getActiveBDE", RequestFormat = WebMessageFormat.Json)]
		GetActiveBDEResponse getActiveBDE(GetActiveBDERequest request);
		/// <summary>
		/// The route is spelled getBdeBuchung while the method is getBDEBuchung. Clients must post
		/// to the route as it is written in the UriTemplate.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getBdeBuchung", RequestFormat = WebMessageFormat.Json)]
		GetBDEBuchungResponse getBDEBuchung(GetBDEBuchungRequest request);
		#endregion

		#region Kalender
		/// <summary>
		/// The three calendar operations share one request shape: team_leader_for plus a von/bis
		/// range. Only the procedure and the result list differ.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getCalendarHead", RequestFormat = WebMessageFormat.Json)]
		GetCalendarHeadResponse getCalendarHead(GetCalendarHeadRequest request);
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getCalendarPZE", RequestFormat = WebMessageFormat.Json)]
		GetCalendarPZEResponse getCalendarPZE(GetCalendarPZERequest request);
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getCalendarBDE", RequestFormat = WebMessageFormat.Json)]
		GetCalendarBDEResponse getCalendarBDE(GetCalendarBDERequest request);
		#endregion

		#region Metadata
		/// <summary>
		/// Unlike the other session-based lookups, the implementation sends only the team_leader
		/// flag to its procedure, not the session employee's number.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getWorkflowTyp", RequestFormat = WebMessageFormat.Json)]
		GetWorkflowTypResponse getWorkflowTyp(GetWorkflowTypRequest request);
		#endregion

		#region Saldo
		/// <summary>
		/// Only the session id is read from the request; the balances belong to the session's
		/// employee.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getSalden", RequestFormat = WebMessageFormat.Json)]
		GetSaldenResponse getSalden(GetSaldenRequest request);
		#endregion

		#region General Settings
		/// <summary>
		/// Only NewPassword and the session's employee number reach the procedure.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "updatePassword", RequestFormat = WebMessageFormat.Json)]
		UpdatePasswordResponse updatePassword(UpdatePasswordRequest request);
		#endregion
		
		#region TL_AUSWERTUNGEN	
	    /// <summary>
	    /// Sends the request's active flag together with the session employee's number.
	    /// </summary>
	    [OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "updateStellvertreter", RequestFormat = WebMessageFormat.Json)]
		UpdateStellvertreterResponse updateStellvertreter(UpdateStellvertreterRequest request);
		/// <summary>
		/// The route updateTLProtocol maps to the C# method updateTlProtocol; only the route
		/// matters to callers.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "updateTLProtocol", RequestFormat = WebMessageFormat.Json)]
		UpdateTLProtocolResponse updateTlProtocol(UpdateTLProtocolRequest request);
		/// <summary>
		/// Unlike setBookPeriod, both book_beginn and book_end are mandatory here. The stored
		/// entries are addressed by book_beginn_id and book_end_id.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "updateBooking", RequestFormat = WebMessageFormat.Json)]
		UpdateBookingResponse updateBooking(UpdateBookingRequest request);
		/// <summary>
		/// Only sessionid and book_type are required. The ids and team_leader_for reach the
		/// procedure unchecked.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "deleteBooking", RequestFormat = WebMessageFormat.Json)]
		DeleteBookingResponse deleteBooking(DeleteBookingRequest request);
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getInfocenter", RequestFormat = WebMessageFormat.Json)]
		GetInfocenterResponse getInfocenter(GetInfocenterRequest request);
		/// <summary>
		/// The archive flag is forwarded together with the session employee's number.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getTLProtocol", RequestFormat = WebMessageFormat.Json)]
		GetTLProtcolResponse getTlProtocol(GetTLProtcolRequest request);
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getUserInfo", RequestFormat = WebMessageFormat.Json)]
		GetUserInfoResponse getUserInfo(GetUserInfoRequest request);
		/// <summary>
		/// book_end may be missing unless book_type is "AB".
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "setBookPeriod", RequestFormat = WebMessageFormat.Json)]
		SetBookPeriodResponse setBookPeriod(SetBookPeriodRequest request);
		#endregion

		#region MA_AUSWERTUNGEN
				
		/// <summary>
		/// full_year and team_leader are forwarded as integer flags without checks.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getWfCalendar", RequestFormat = WebMessageFormat.Json)]
		GetWfCalendarResponse getWfCalendar(GetWfCalendarRequest request);
		#endregion


		#region Project Specific

		/// <summary>
		/// Empty output values come back as null in the response rather than as empty strings.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getFSReference", RequestFormat = WebMessageFormat.Json)]
		GetFSReferenceResponse getFSReference(GetFSReferenceRequest request);
		/// <summary>
		/// Cost centres for the session's employee, parsed from the XML that the procedure returns.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getKST", RequestFormat = WebMessageFormat.Json)]
		GetKSTResponse getKST(GetKSTRequest request);
		/// <summary>
		/// Besides the session, the implementation requires metaHash, picData, picType and
		/// filename; pdfData may be absent.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "setPicture", RequestFormat = WebMessageFormat.Json)]
		SetPictureResponse setPicture(SetPictureRequest request);
		/// <summary>
		/// Works without a session. The stored procedure checks the credentials itself.
		/// </summary>
		/// <summary>
		/// Unlike the other booking operations, this one takes its login in the same request as the
		/// booking. It therefore serves callers that hold no session from createSession.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "createBookingWithLogin", RequestFormat = WebMessageFormat.Json)]
		CreateBookingWithLoginResponse createBookingWithLogin(CreateBookingWithLoginRequest request);

		#endregion

		/// <summary>
		/// Needs no session and no database; it answers with the running assembly's version.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getVersion", RequestFormat = WebMessageFormat.Json)]
		GetVersionResponse getVersion(GetVersionRequest request);

		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getWfGroups", RequestFormat = WebMessageFormat.Json)]
		GetWfGroupsResponse getWfGroups(GetWfGroupsRequest request);

		/// <summary>
		/// Writes the client-reported error to the service log and answers OK; nothing is stored in
		/// the database.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "logError", RequestFormat = WebMessageFormat.Json)]
		LogErrorResponse logError(LogErrorRequest request);

		/// <summary>
		/// Confirms that the session exists and that its database can still be opened, without
		/// running a procedure.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "checkSession", RequestFormat = WebMessageFormat.Json)]
		CheckSessionResponse checkSession(CheckSessionRequest request);

		/// <summary>
		/// Guarded by a token in the request instead of a session.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getSessionsInfo", RequestFormat = WebMessageFormat.Json)]
		GetSessionsInfoResponse getSessionsInfo(GetSessionsInfoRequest request);

		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getBookProtocol", RequestFormat = WebMessageFormat.Json)]
		GetBookProtocolResponse getBookProtocol(GetBookProtocolRequest request);

		/// <summary>
		/// The request type is GetTimeModelDetailsRequest while the response type is
		/// GetTimeModelDetailResponse.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getTimeModelDetail", RequestFormat = WebMessageFormat.Json)]
		GetTimeModelDetailResponse getTimeModelDetail(GetTimeModelDetailsRequest request);

		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "getTimeModelList", RequestFormat = WebMessageFormat.Json)]
		GetTimeModelListResponse getTimeModelList(GetTimeModelListRequest request);

		[OperationContract]
		[WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = "deleteTimeModel", RequestFormat = WebMessageFormat.Json)]
		DeleteTimeModelResponse deleteTimeModel(DeleteTimeModelRequest request);

		/// <summary>
		/// The whole time model travels in TimeModelData and is serialized to XML for the
		/// procedure.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", UriTemplate = "updateTimeModel", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		UpdateTimeModelResponse updateTimeModel(UpdateTimeModelRequest request);
	}

    /// <summary>
    /// The members have no explicit values, so they are numbered from 0 in declaration order: OK is
    /// 0 and UsernameFormatWrong is 10. Inserting or reordering members changes the number of every
    /// later member.
    /// </summary>
    public enum ResponseStatuscode
    {
        /// <summary>
        /// Stored-procedure results share the statuscode field, and the implementation treats a
        /// procedure statuscode of 0 as success before it reads any results.
        /// </summary>
        OK,
        MissingSessionId,
        /// <summary>
        /// Some operations also report a null session id with this member, for example
        /// createBuchung, getWfCalendar and deleteTimeModel.
        /// </summary>
        MissingParameter,
        /// <summary>
        /// Set by createSession when the username is empty and pin and pindomain are not both
        /// given.
        /// </summary>
        MissingDomain,
        SessionNotFound,
        NotInitialized,
        /// <summary>
        /// Set by the catch blocks. Most of them also put the exception message into statustext.
        /// </summary>
        ErrorNotDefined,
        /// <summary>
        /// Reported when Helper.GetTXConnection finds no TX connection for the domain or connection
        /// id.
        /// </summary>
        ConnectionNotFound,
        /// <summary>
        /// Reported when Helper.CreateSQLConnection returns null.
        /// </summary>
        ConnectionNotOpen,
        /// <summary>
        /// Used by createBuchung when the communication server cannot be reached or its answer does
        /// not contain "OK".
        /// </summary>
        CommunicationServiceError,
        /// <summary>
        /// Set by createSession when the trimmed username holds more than one '@'.
        /// </summary>
        UsernameFormatWrong
    }
}
