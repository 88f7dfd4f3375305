/*
 * Response contract listing workflow types inside ListOfWorkflowTyp. Each type is a WorkflowTyp
 * element with required nummer and bezeichnung strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{
    [DataContract(Name = "GetWorkflowTypResponse")]
    public class GetWorkflowTypResponse : Response
    {
         /// <summary>
         /// This is empty for new instances. A response deserialized without ListOfWorkflowTyp
         /// leaves it null, because the initializer does not run then.
         /// </summary>
         [DataMember(Name ="ListOfWorkflowTyp", Order = 0)]
        public ListOfWorkflowTyp Workflowtypen = new ListOfWorkflowTyp();        
    }
    
    [CollectionDataContract(Name = "ListOfWorkflowTyp", ItemName = "WorkflowTyp", Namespace = "")]
    [KnownType(typeof(WorkflowTyp))]
    public class ListOfWorkflowTyp : List<WorkflowTyp>
    {
    }

    [DataContract(Name = "WorkflowTyp", Namespace = "")]
    public class WorkflowTyp
    {
        [DataMember(Name = "nummer", Order = 0, IsRequired = true)]
        public string nummer { get; set; }

        [DataMember(Name = "bezeichnung", Order = 1, IsRequired = true)]
        public string bezeichnung { get; set; }        
    }    
}
