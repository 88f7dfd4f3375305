/*
 * Asks for the TL protocol entries of a session; archive may be omitted, and then reads as 0.
 */
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract(Name= "GetTLProtcolRequest")]
  public class GetTLProtcolRequest : Request
  {
		[DataMember(Name = "sessionid", Order = 0, IsRequired = true)]
		public string sessionid { get; set; }

    [DataMember(Name = "archive", Order = 1, IsRequired = false)]
    public int archive { get; set; }
  }
}
