/*
 * Reply to an update; adds no members to Response.
 */
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract]
  public class UpdateTLProtocolResponse : Response
  {
  }
}
