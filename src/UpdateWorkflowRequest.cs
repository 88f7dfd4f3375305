/*
 * Request contract updating a workflow by id, with a required status string, optional notiz and
 * the session id.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "UpdateWorkflowRequest")]
    public class UpdateWorkflowRequest : Request
    {
        /// <summary>
        /// Without Order values, members go out alphabetically: notiz, sessionid, status,
        /// workflowid.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string sessionid { get; set; }

        [DataMember(IsRequired = true)]
        public int workflowid { get; set; }

        [DataMember(IsRequired = true)]
        public string status { get; set; }

        [DataMember]
        public string notiz { get; set; }
    }
}
