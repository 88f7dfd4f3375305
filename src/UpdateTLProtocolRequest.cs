/*
 * Updates one TL protocol entry, chosen by id within the session. The contract takes the class
 * name and the default namespace, and optional int members that are left out read as 0, optional
 * strings as null.
 */
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract]
  public class UpdateTLProtocolRequest : Request
  {
		[DataMember(Name = "sessionid", Order = 0, IsRequired = true)]
		public string sessionid { get; set; }

		[DataMember(Name = "id", Order = 1, IsRequired = true)]
		public int id { get; set; }

		[DataMember(Name = "set_confirmed", Order = 2, IsRequired = false)]
		public int set_confirmed { get; set; }

		[DataMember(Name = "prot_type", Order = 3, IsRequired = false)]
		public string prot_type { get; set; }
		
		[DataMember(Name = "check_result", Order = 4, IsRequired = false)]
		public int check_result { get; set; }

		[DataMember(Name = "notice", Order = 5, IsRequired = false)]
		public string notice { get; set; }
	}
}
