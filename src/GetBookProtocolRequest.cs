/*
 * Describes a request for a booking protocol by session id, optionally for a team leader's
 * personnel number, for one booking date, with a withError flag. The Order values fix the element
 * sequence: sessionid, team_leader_for, bookDate, withError. The nullable BookDate is not
 * serialized; XMLBookDate stands in for it, filled before writing and converted back after
 * reading.
 */
using System;
using System.Web;
using System.Xml.Serialization;

/// <summary>
/// GetBookProtocol Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des GetBookProtocol-Request 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "GetBookProtocolRequest")]
    public class GetBookProtocolRequest : Request
    {
        /// <summary>
        /// Die SessionID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "sessionid", Order = 0, IsRequired = true)]
        public string SessionID { get; set; }
        /// <summary>
        /// PNR des zu fragenden Teamleiters
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "team_leader_for", Order = 1, IsRequired = false)]
        public int Teamleader_for { get; set; }
        /// <summary>
        /// Buchungsdatum
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? BookDate { get; set; }
        /// <summary>
        /// String form of BookDate under the element name bookDate. It is required, so incoming XML
        /// without it fails deserialization.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "bookDate", IsRequired = true, Order = 2)]
        public string XMLBookDate { get; set; }

        /// <summary>
        /// Optional int. It stays 0 when the element is absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "withError", IsRequired = false, Order = 3)]
        public int WithError { get; set; } 


        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Overwrites whatever was stored in XMLBookDate with the conversion of BookDate.
            XMLBookDate = Helper.DateTimeToXML(this.BookDate);
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Runs after all members are read and restores the DateTime value callers use.
            BookDate = Helper.XMLtoDateTime(XMLBookDate);
        }


    }
}
