/*
 * Asks for the active BDE entries of the session given by sessionid.
 */
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract(Name = "GetActiveBDERequest")]
  public class GetActiveBDERequest : Request
  {
    [DataMember(Name = "sessionid", Order = 0, IsRequired = true)]
    public string sessionid { get; set; }
  }
}
