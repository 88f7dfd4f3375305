/*
 * Base result type for each service reply: a numeric status code, a German status text matched to
 * it, and an optional hash. The constructor marks each new response as not initialized, so a reply
 * whose status is never set still reports that state. ToString serializes the actual derived type
 * to an XML string.
 */
using System;
using System.Runtime.Serialization;
using System.IO;

namespace TXportalWS
{
	/// <summary>
	/// Parameter object for the response.
	/// </summary>
    [DataContract(Name="Response")]
	public class Response
	{
		private int _statuscode;

		[DataMember(Name = "statuscode", Order = 0, IsRequired = true)]
		public int statuscode
		{
			get
			{
				return _statuscode;
			}
			set 
			{
				_statuscode = value;
			}
		}

		[DataMember(Name = "statustext", Order = 1, IsRequired = true)]
		public string statustext { get; set; }

		[DataMember(Name = "hash", Order = 2, IsRequired = false)]
		public string hash { get; set; }


		public Response()
		{
			this.SetStatus(ResponseStatuscode.NotInitialized);
		}

		/// <summary>
		/// Sets the status code and the matching status text.
		/// </summary>
		public void SetStatus(ResponseStatuscode code)
		{
			// The code is stored before the switch. An enum value with no case therefore still
			// updates statuscode while statustext keeps its previous text.
			this._statuscode = (int)code;
			switch (code)
			{
				case ResponseStatuscode.OK:	this.statustext = "OK";	  
					break;
				case ResponseStatuscode.MissingParameter:
					this.statustext = "Es wurden benötigte Parameter nicht angegeben.";	
					break;
				case ResponseStatuscode.SessionNotFound:
					this.statustext = "Die Sitzung wurde nicht gefunden"; 
					break;
				case ResponseStatuscode.ConnectionNotOpen:
					this.statustext = "Die Datenbankverbindung konnte nicht hergestellt werden."; 
					break;
				case ResponseStatuscode.NotInitialized:
					this.statustext = "Status der Response wurde nicht definiert!";
					break;
				case ResponseStatuscode.MissingDomain:
					this.statustext = "Domain wurde nicht angegeben!";
					break;
				case ResponseStatuscode.MissingSessionId:
					this.statustext = "Die sessionid wurde nicht angegeben!";
					break;
				case ResponseStatuscode.ConnectionNotFound:
					this.statustext = "Die Domain wurde nicht in den Datenbankverbindungen gefunden.";
					break;
				case ResponseStatuscode.UsernameFormatWrong:
					this.statustext = "Das Format des Benutzernamens kann nicht eingelesen werden.";
					break;
				default:
					break;
			}			
		}

		public override String ToString()
		{
			using (MemoryStream stream = new System.IO.MemoryStream())
			{
				
				// Uses GetType rather than Response, so the members of the derived response are
				// written too.
				var ser = new System.Runtime.Serialization.DataContractSerializer(this.GetType());
				ser.WriteObject(stream, this);
				// Rewinds the stream, because writing leaves the position at the end and reading
				// from there would yield an empty string.
				stream.Seek(0, SeekOrigin.Begin);
				using (StreamReader reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}

		}

	}
}
