/*
 * Response contract listing Kostenstelle entries. Each entry goes on the wire as a KST element
 * holding required nummer and bezeichnung strings, inside ListOfKST.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{
    [DataContract(Name = "GetKSTResponse")]
    public class GetKSTResponse : Response
    {
         /// <summary>
         /// This is empty for new instances. It is null after deserialization if ListOfKST is
         /// absent, because the initializer does not run there.
         /// </summary>
         [DataMember(Name ="ListOfKST", Order = 0)]
        public ListOfKST kostenstellen = new ListOfKST();        
    }
    
    [CollectionDataContract(Name = "ListOfKST", ItemName = "KST", Namespace = "")]
    [KnownType(typeof(Kostenstelle))]
    public class ListOfKST : List<Kostenstelle>
    {
    }

    [DataContract(Name = "KST", Namespace = "")]
    public class Kostenstelle
    {
        [DataMember(Name = "nummer", Order = 0, IsRequired = true)]
        public string nummer { get; set; }

        [DataMember(Name = "bezeichnung", Order = 1, IsRequired = true)]
        public string bezeichnung { get; set; }
    }    
}
