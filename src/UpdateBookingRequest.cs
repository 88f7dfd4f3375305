using System.Web;

/// <summary>
/// UpdateBooking Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des UpdateBooking-Request 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "UpdateBookingRequest")]
    public class UpdateBookingRequest : Request
    {
        /// <summary>
        /// id einer aktiven Session
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string sessionid { get; set; }
        /// <summary>
        /// Typ der Mehrtage-Buchung "FZ" für Fehlzeit / "AT" für Tagesauftrag 
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string book_type { get; set; }
        /// <summary>
        /// Eindeutge Kennung der ersten Fehlzeit aus Elderia server
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public int book_beginn_id { get; set; }
        /// <summary>
        /// Eindeutge Kennung der letzten Fehlzeit aus Elderia server
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public int book_end_id { get; set; }
        /// <summary>
        ///  Änderungsdatum der ersten Fehlzeit, Zeitformat „YYYY - MM - DD“ 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)] 
        public string book_beginn { get; set; }
        /// <summary>
        ///  Änderungsdatum der letzten Fehlzeit, Zeitformat „YYYY - MM - DD“ 
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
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
        /// Empty hook: book_beginn and book_end are date strings passed through without conversion.
        /// The ids are int, unlike the string ids in DeleteBookingRequest.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
        }
        /// <summary>
        /// Nothing is derived after reading; all members arrive as sent.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
        }
    }
}
