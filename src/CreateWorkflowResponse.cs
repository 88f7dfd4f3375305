/*
 * Response contract for workflow creation that adds no members of its own to Response.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{
    [DataContract(Name = "CreateWorkflowResponse")]
    public class CreateWorkflowResponse : Response
    {        
    }
}
