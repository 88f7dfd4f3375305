using System.Collections.Generic;
using System.Web;

/// <summary>
/// GetInfocenter Response
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Reponse des GetInfocenter-Request 
    /// </summary>
    public class GetInfocenterResponse : Response
    {

        /// <summary>
        /// Enthaelt die Liste der Infocenter
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ListOfInfocenter", Order = 0)]
        public ListOfInfocenter Infocenters = new ListOfInfocenter();

    }

    /// <summary>
    /// Liste Infocenter
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ListOfInfocenter", ItemName = "Infocenter", Namespace = "")]
    [System.Runtime.Serialization.KnownType(typeof(Infocenter))]
    public class ListOfInfocenter : List<global::TXportalWS.Infocenter>
    { }

}
