/*
 * Response contract for workflow updates; it adds no members to Response.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{
    [DataContract(Name = "UpdateWorkflowResponse")]
    public class UpdateWorkflowResponse : Response
    {        
    }
}
