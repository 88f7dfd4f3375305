/*
 * Request contract for the workflow group query; only the required sessionid is sent.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "GetWfGroupsRequest")]
    public class GetWfGroupsRequest : Request
    {
        [DataMember(Name = "sessionid", Order = 0, IsRequired = true)]
        public string sessionid { get; set; }
    }
}
