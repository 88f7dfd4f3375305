/*
 * Response contract listing workflow groups inside ListOfWorkflowGroup. Each group is serialized
 * as a WorkflowGroup element with id, shortcut and name, in that order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{
    [DataContract(Name = "GetWfGroupsResponse")]
    public class GetWfGroupsResponse : Response
    {
        /// <summary>
        /// The field shares its name with its type. New instances start with an empty list, while a
        /// response deserialized without a ListOfWorkflowGroup element leaves it null.
        /// </summary>
        [DataMember(Name ="ListOfWorkflowGroup", Order = 0)]
        public ListOfWorkflowGroup ListOfWorkflowGroup = new ListOfWorkflowGroup();        
    }
    
    [CollectionDataContract(Name = "ListOfWorkflowGroup", ItemName = "WorkflowGroup", Namespace = "")]
    [KnownType(typeof(WorkflowGroup))]
    
    public class ListOfWorkflowGroup : List<WorkflowGroup>
    {
    }

    [DataContract(Name ="WorkflowGroup", Namespace ="")]
    public class WorkflowGroup
    {
        [DataMember(Name = "id", Order = 0)]
        public int id { get; set; }

        [DataMember(Name = "shortcut", Order = 1)]
        public string shortcut { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string name { get; set; }
    }
}
