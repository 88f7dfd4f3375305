using System;
using System.Drawing.Imaging;
using System.Web;

/// <summary>
/// GetFSReference Response
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des GetFSReference-Response 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public class GetFSReferenceResponse : Response
    {
        /// <summary>
        /// Generierter Dokumentname 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0, Name = "filename")]
        public string filename { get; set; }

        /// <summary>
        /// Erstellungsdatum der DMS Datei 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1, Name = "creation_date")]
        public DateTime? creation_date { get; set; }
        
        /// <summary>
        /// Kennung des FS-Projektes
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2, Name = "ref_data")]
        public string ref_data { get; set; }

        /// <summary>
        /// Kennung der Firmengruppe (Eintrag aus PROJ132.USER_DATA)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3, Name = "user_data")]
        public string user_data { get; set; }
   }
}
