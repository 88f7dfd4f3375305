/*
 * Names the session to close; reading fails if the sessionid element is missing.
 */
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract(Name="DeleteSessionRequest")]
  public class DeleteSessionRequest : Request
  {
    [DataMember( Name = "sessionid", IsRequired = true)]
    public string sessionid { get; set; }
  }
}
