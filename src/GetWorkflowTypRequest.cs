/*
 * Request contract for the workflow type query: a required session id plus an optional team_leader
 * int that reads as 0 when absent.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "GetWorkflowTypRequest")]
    public class GetWorkflowTypRequest : Request
    {
        [DataMember(Name = "sessionid", Order = 0, IsRequired = true)]
        public string sessionid { get; set; }

        [DataMember(Name = "team_leader", Order = 1)]
        public int team_leader { get; set; }
    }
}
