/*
 * Describes a request for the bookings of a session between two dates, von and bis. Both dates are
 * nullable DateTime properties that the serializer ignores. Each is mirrored into a string member
 * that the contract writes instead: XMLvon and XMLbis are filled before serializing and converted
 * back after deserializing.
 */
using System;
using System.Web;

/// <summary>
/// GetBooking Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des GetBuchung-Request 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "GetBuchungRequest")]
    public class GetBuchungRequest : Request
    {
        /// <summary>
        /// id einer aktiven Session
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string sessionid { get; set; }
        /// <summary>
        /// Startdatum
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? von { get; set; }

        /// <summary>
        /// Wire form of von. Order 1 places it right after sessionid. As a required member, its
        /// absence fails deserialization.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 1, Name = "von")]
        public string XMLvon { get; set; }

        /// <summary>
        /// Enddatum
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? bis { get; set; }

        /// <summary>
        /// Wire form of bis, written as the third element (Order 2).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 2, Name = "bis")]
        public string XMLbis { get; set; }


        /// <summary>
        /// Fills both string members from their DateTime counterparts before any member is written.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Values set on XMLvon or XMLbis directly are replaced here.
            XMLvon = Helper.DateTimeToXML(this.von);
            XMLbis = Helper.DateTimeToXML(this.bis);
        }

        /// <summary>
        /// Runs after every member has been read, so both strings are available for conversion.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Restores the DateTime properties that callers use, since the serializer never sets
            // them itself.
            von = Helper.XMLtoDateTime(this.XMLvon);
            bis = Helper.XMLtoDateTime(this.XMLbis);
        }
    }
}
