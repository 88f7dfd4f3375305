using System.Web;

/// <summary>
/// DeleteBooking Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des DeleteBooking-Request 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "DeleteBookingRequest")]
    public class DeleteBookingRequest : Request
    {
        /// <summary>
        /// id einer aktiven Session
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string sessionid { get; set; }
        /// <summary>
        /// Buchungstyp 'FZ' für Fehlzeit / 'AT' für Tagesauftrag
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string book_type { get; set; }
        /// <summary>
        /// Eindeutige Kennung der ersten Fehlzeit aus Elderia server
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string book_beginn_id { get; set; }
        /// <summary>
        /// Eindeutige Kennung der letzten Fehlzeit aus Elderia server
        /// </summary> 
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string book_end_id { get; set; }
        /// <summary>
        /// PNR des zu fragenden Teamleiters
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string team_leader_for { get; set; }

        /// <summary>
        /// Empty hook: all members are sent unchanged. team_leader_for is a string here, unlike the
        /// int in the other requests.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
        }
        /// <summary>
        /// No conversion after reading; the ids stay strings.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
        }
    }
}
