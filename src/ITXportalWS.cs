using System.ServiceModel;

namespace TXportalWS
{
    /// <summary>
    /// Every operation takes a single request object and returns a response carrying hash,
    /// statuscode and statustext. The method names are the wire names, so renaming one breaks
    /// existing clients.
    /// </summary>
    [ServiceContract]
    public interface ITXportalWS
    {

		#region Common

		/// <summary>
		/// Entry point for all session-based calls. It returns the session id that the other
		/// operations need.
		/// </summary>
		[OperationContract]
		CreateSessionResponse createSession(CreateSessionRequest request);

		[OperationContract]
		DeleteSessionResponse deleteSession(DeleteSessionRequest request);

		#endregion

		#region Buchung
		/// <summary>
		/// Either forwards the booking to a communication server or writes it to the company
		/// database, depending on the connection setup.
		/// </summary>
		[OperationContract]
		CreateBuchungResponse createBuchung(CreateBuchungRequest request);

		[OperationContract]
		GetBuchungResponse getBuchung(GetBuchungRequest request);
		#endregion

		#region Workflow
		[OperationContract]
		CreateWorkflowResponse createWorkflow(CreateWorkflowRequest request);
		[OperationContract]
		UpdateWorkflowResponse updateWorkflow(UpdateWorkflowRequest request);
		[OperationContract]
		GetWorkflowResponse getWorkflow(GetWorkflowRequest request);
		#endregion

		#region BDE
		[OperationContract]
		GetBDEResponse getBDE(GetBDERequest request);
		[OperationContract]
		GetActiveBDEResponse getActiveBDE(GetActiveBDERequest request);
		[OperationContract]
		GetBDEBuchungResponse getBDEBuchung(GetBDEBuchungRequest request);
		#endregion

		#region Kalender
		[OperationContract]
		GetCalendarHeadResponse getCalendarHead(GetCalendarHeadRequest request);
		[OperationContract]
		GetCalendarPZEResponse getCalendarPZE(GetCalendarPZERequest request);
		[OperationContract]
		GetCalendarBDEResponse getCalendarBDE(GetCalendarBDERequest request);
		#endregion

		#region Metadata
		[OperationContract]
		GetWorkflowTypResponse getWorkflowTyp(GetWorkflowTypRequest request);
		#endregion

		#region Saldo
		[OperationContract]
		GetSaldenResponse getSalden(GetSaldenRequest request);
		#endregion

		#region General Settings
		[OperationContract]
		UpdatePasswordResponse updatePassword(UpdatePasswordRequest request);
		#endregion
		
		#region TL_AUSWERTUNGEN	
	    /// <summary>
	    /// Team-leader operations. Several of them accept team_leader_for to act on another
	    /// employee.
	    /// </summary>
	    [OperationContract]
		UpdateStellvertreterResponse updateStellvertreter(UpdateStellvertreterRequest request);
		[OperationContract]
		UpdateTLProtocolResponse updateTlProtocol(UpdateTLProtocolRequest request);
		[OperationContract]
		UpdateBookingResponse updateBooking(UpdateBookingRequest request);
		[OperationContract]
		DeleteBookingResponse deleteBooking(DeleteBookingRequest request);
		[OperationContract]
		GetInfocenterResponse getInfocenter(GetInfocenterRequest request);
		[OperationContract]
		GetTLProtcolResponse getTlProtocol(GetTLProtcolRequest request);
		[OperationContract]
		GetUserInfoResponse getUserInfo(GetUserInfoRequest request);
		[OperationContract]
		SetBookPeriodResponse setBookPeriod(SetBookPeriodRequest request);
		#endregion

		#region MA_AUSWERTUNGEN
				
		[OperationContract]
		GetWfCalendarResponse getWfCalendar(GetWfCalendarRequest request);
		#endregion


		#region Project Specific

		[OperationContract]
		GetFSReferenceResponse getFSReference(GetFSReferenceRequest request);
		[OperationContract]
		GetKSTResponse getKST(GetKSTRequest request);
		[OperationContract]
		SetPictureResponse setPicture(SetPictureRequest request);
		/// <summary>
		/// Works without a session. The stored procedure checks the credentials itself.
		/// </summary>
		[OperationContract]
		CreateBookingWithLoginResponse createBookingWithLogin(CreateBookingWithLoginRequest request);

		#endregion

		/// <summary>
		/// Needs no session. It returns the assembly version.
		/// </summary>
		[OperationContract]
		GetVersionResponse getVersion(GetVersionRequest request);

		[OperationContract]
		GetWfGroupsResponse getWfGroups(GetWfGroupsRequest request);

		[OperationContract]
		LogErrorResponse logError(LogErrorRequest request);

		[OperationContract]
		CheckSessionResponse checkSession(CheckSessionRequest request);

		/// <summary>
		/// Guarded by a token carried in the request, not by a session.
		/// </summary>
		[OperationContract]
		GetSessionsInfoResponse getSessionsInfo(GetSessionsInfoRequest request);

		[OperationContract]
		GetBookProtocolResponse getBookProtocol(GetBookProtocolRequest request);

		[OperationContract]
		GetTimeModelDetailResponse getTimeModelDetail(GetTimeModelDetailsRequest request);

		[OperationContract]
		GetTimeModelListResponse getTimeModelList(GetTimeModelListRequest request);

		[OperationContract]
		DeleteTimeModelResponse deleteTimeModel(DeleteTimeModelRequest request);
	}
}
