using System;
using System.Web;

/// <summary>
/// SetBookPeriod Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Struktur des SetBookPeriod Request
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "SetBookPeriodRequest")]
    public class SetBookPeriodRequest : Request
    {
        /// <summary>
        /// id einer aktiven Session
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string sessionid { get; set; }
        /// <summary>
        /// Typ der Mehrtage-Buchung "AB" bzw "AN" 
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string book_type { get; set; }
        /// <summary>
        /// Buchung der ersten Fehlzeit 
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string book_beginn { get; set; }
        /// <summary>
        /// Buchung der letzten Fehlzeit(nur bei Type AB notwendig), Zeitfomat „YYYY-MM-DD“ 
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string book_end { get; set; }
        /// <summary>
        /// Auftragsnummer 
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string auftrag_nummer { get; set; }
        /// <summary>
        /// Auftragsschritt 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string schritt_nummer { get; set; }
        /// <summary>
        /// Info Text 
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string info { get; set; }
        /// <summary>
        /// FehlzeitID 
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public int fehlzeit_id { get; set; }
        /// <summary>
        /// Kostenstellen-Nummer 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public int kst_nummer { get; set; } 
        /// <summary>
        /// PNR des zu fragenden Teamleiters
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public int team_leader_for { get; set; }


        /// <summary>
        /// Empty hook: the book_beginn and book_end dates are plain strings sent as given, with no
        /// date conversion.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
        }

        /// <summary>
        /// Nothing to rebuild after reading, because this request has no typed date fields.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
        }
    }
}
