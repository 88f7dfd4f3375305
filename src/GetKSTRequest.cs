/*
 * Request contract for the KST query; its only member is the required sessionid element.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "GetKSTRequest")]
    public class GetKSTRequest : Request
    {
        [DataMember(Name = "sessionid", Order = 0, IsRequired = true)]
        public string sessionid { get; set; }
    }
}
