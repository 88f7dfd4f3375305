/*
 * Request contract for the BDE query; it sends only the required session id, as the element
 * sessionid.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "GetBDERequest")]
    public class GetBDERequest : Request
    {
        [DataMember(Name = "sessionid", Order = 0, IsRequired = true)]
        public string sessionid { get; set; }
    }
}
