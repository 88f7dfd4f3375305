using System;
using System.Web;
using System.Xml.Serialization;

/// <summary>
/// CreateBooking Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des CreateBuchung-Request 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateBuchungRequest")]
    public class CreateBuchungRequest : Request
    {
        /// <summary>
        /// id einer aktiven Session
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string sessionid { get; set; }
        /// <summary>
        /// Buchungsart
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string buchungsart { get; set; }
        /// <summary>
        /// Die Kostenstelle
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string kostenstelle { get; set; }
        /// <summary>
        /// Der Auftrag
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string auftragsnummer { get; set; }
        /// <summary>
        /// Schritt des Auftrages
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string auftragsschritt { get; set; }
        /// <summary>
        /// Datum der Buchung
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? datetime { get; set; }
        /// <summary>
        /// Required wire form of datetime. Only this member has an explicit Order, so it is placed
        /// after the members without one, which DataContract writes first in alphabetical order.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 2, Name = "datetime")]
        public string XMLdatetime { get; set; }
        /// <summary> 
        /// Breitengrad
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string latitude { get; set; }
        /// <summary>
        /// Längengrad
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string longitude { get; set; }
        /// <summary>
        /// Genauigkeit in Meter
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string accuracy { get; set; }
        /// <summary>
        /// Info
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string info { get; set; } 
        /// <summary>
        /// clientseitig gesetzter Wert. Pflichtfeld.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string platform { get; set; }
        /// <summary>
        /// Buchung stammt aus dem Offline Modus. 1 = ja
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public int offline { get; set; }
        /// <summary>
        /// 1 = der Barcode-Scan ist Teil der Buchungsinformation
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public int barcode { get; set; }
        /// <summary>
        /// Zeitzone
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string timezone { get; set; }
        /// <summary>
        /// Sent as a number, so a leading zero in a PIN is lost, and an absent pin reads as 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public int pin { get; set; }
        /// <summary>
        /// Bemerkung
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string notice { get; set; }

        /// <summary>
        /// Keeps the wire string in step with datetime before writing.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            XMLdatetime = Helper.DateTimeToXML(this.datetime);
        }

        /// <summary>
        /// Parses the received string back into datetime after reading.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            datetime = Helper.XMLtoDateTime(this.XMLdatetime);
        }


    }
}
