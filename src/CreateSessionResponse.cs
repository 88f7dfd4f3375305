/*
 * Carries the result of creating a session: the new session id, the user's name and personnel
 * number, and a set of integer settings. These are serialized after the base status members, in
 * the sequence given by each Order value.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IdentityModel.Claims;
using System.Data.SqlTypes;

namespace TXportalWS
{
	/// <summary>
	/// Class containing the result parameters.
	/// </summary>
	[DataContract]
	public class CreateSessionResponse : Response
	{
		/// <summary>
		/// DataContractSerializer writes and expects members in this order. Base-class members come
		/// first, then this class's members.
		/// </summary>
		[DataMember(Name = "sessionid", Order = 0)]
		public String sessionid { get; set;}

		[DataMember(Name = "Buchungsarten", Order = 1)]
		public String Buchungsarten { get; set; }

		[DataMember(Name = "Name", Order = 2)]
		public String Name { get; set; }

		/// <summary>
		/// Kept as Int32, so these values go on the wire as numbers rather than true or false.
		/// </summary>
		[DataMember(Name = "Kommen", Order = 3)]
		public Int32 Kommen { get; set; }

		[DataMember(Name = "Pause", Order = 4)]
		public Int32 Pause { get; set; }

		[DataMember(Name = "Workflow", Order = 5)]
		public Int32 Workflow { get; set; }

		[DataMember(Name = "Dienstgang", Order = 6)]
		public Int32 Dienstgang { get; set; }

		[DataMember(Name = "KST", Order = 7)]
		public Int32 KST { get; set; }

		[DataMember(Name = "BDE", Order = 8)]
		public Int32 BDE { get; set; }

		[DataMember(Name = "personalnr", Order = 9)]
		public Int32 personalnr { get; set; }

		[DataMember(Name = "team_leader", Order = 10)]
		public Int32 team_leader { get; set; }

		[DataMember(Name = "stellvertreter_aktiv", Order = 11)]
		public Int32 stellvertreter_aktiv { get; set; }

		[DataMember(Name = "stellvertreter_name", Order = 12)]
		public String stellvertreter_name { get; set; }

		[DataMember(Name = "calendar", Order = 13)]
		public Int32 calendar { get; set; }

		[DataMember(Name = "calendar_pze", Order = 14)]
		public Int32 calendar_pze { get; set; }

		[DataMember(Name = "calendar_bde", Order = 15)]
		public Int32 calendar_bde { get; set; }

		[DataMember(Name = "fscontrol", Order = 16)]
		public Int32 fscontrol { get; set; }

		[DataMember(Name = "appMode", Order = 17)]
		public String appMode { get; set; }

		[DataMember(Name = "barcode", Order = 18)]
		public Int32 barcode { get; set; }

		[DataMember(Name = "always_online", Order = 19)]
		public Int32 always_online { get; set; }

		[DataMember(Name = "terminal_mode", Order = 20)]
		public Int32 terminal_mode { get; set; }

		[DataMember(Name = "workflow_version", Order = 21)]
		public Int32 workflow_version { get; set; }

		/// <summary>
		/// Shares its wire name with the iun member of Request, so the same element name appears in
		/// both directions.
		/// </summary>
		[DataMember(Name = "iun", Order = 22)]
		public String iun { get; set; }

		/// <summary>
		/// Has no Order, so DataContractSerializer places it before every ordered member of this
		/// class. As a result, reset_pw is written ahead of sessionid, not after iun.
		/// </summary>
		[DataMember(Name = "reset_pw")]
		public Int32 ResetPW { get; set; }
	}
}
