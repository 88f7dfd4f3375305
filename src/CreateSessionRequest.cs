/*
 * Carries login data for opening a session; username and password must be present when read, while
 * pin and pindomain may be absent and then stay null.
 */
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract(Name="CreateSessionRequest")]
  public class CreateSessionRequest : Request
  {
		[DataMember(Name = "username", Order = 0, IsRequired = true)]
		public string username { get; set; }
		[DataMember(Name = "password", Order = 1, IsRequired = true)]
		public string password { get; set; }
		[DataMember(Name = "pin", Order = 2, IsRequired = false)]
		public string pin { get; set; }
		[DataMember(Name = "pindomain", Order = 3, IsRequired = false)]
		public string pindomain { get; set; }
	}
}
