using System.Web;

/// <summary>
/// GetFSReference Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Liefert die frei zugreifbaren Photos von Mitarbeitern dortiger Auftraege
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "GetFSReferenceRequest")]
    public class GetFSReferenceRequest : Request
    {
        /// <summary>
        /// id einer aktiven Session
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = true)]
        public string sessionid { get; set; }

        /// <summary>
        /// Personalnummer von Mitarbeitenden mit angeschlossenem Druckprotokoll
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = true)]
        public int personalnr { get; set; }        
        
        /// <summary>
        /// Photonummer
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = true)]
        public int data_id { get; set; }
    }
}
