/*
 * Describes a booking request that carries its own login data (domain, user name, password and
 * PIN) instead of a session id. The nullable bookDate is excluded from the contract. XmlBookDate
 * carries it on the wire: the OnSerializing callback fills XmlBookDate from bookDate just before
 * writing, and the OnDeserialized callback sets bookDate from XmlBookDate after reading. Callers
 * therefore set bookDate, not the string.
 */
using System;
using System.Web;

/// <summary>
/// CreateBookingWithLogin Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des CreateBookingWithLogin-Request 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateBookingWithLoginRequest")]
    public class CreateBookingWithLoginRequest : Request
    {
        /// <summary>
        /// Login Domain
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Name = "loginDomain")]
        public string LoginDomain { get; set; }
        /// <summary>
        /// UserName
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Name = "userName")]
        public string UserName { get; set; }
        /// <summary>
        /// Kennwort
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Name = "password")]
        public string Password { get; set; }
        /// <summary>
        /// Pin-Code
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Name = "pinCode")]
        public string PinCode { get; set; }
        /// <summary>
        /// BookingType
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Name = "bookingType")]
        public string BookingType { get; set; }
        /// <summary>
        /// Datum der Buchung
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? bookDate { get; set; }

        /// <summary>
        /// Wire form of bookDate under the element name bookDate. A value assigned here directly is
        /// overwritten from bookDate when the object is serialized.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "bookDate", IsRequired = true)]
        public string XmlBookDate { get; set; }

        /// <summary>
        /// Optional member. If the element is absent, the string stays null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false, Name = "kostenstelle")]
        public string Kostenstelle { get; set; }

        /// <summary>
        /// Optional int. If the element is missing on input, it keeps its default of 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false, Name = "offline")]
        public int Offline { get; set; }


        /// <summary>
        /// Runs before the serializer writes any member, so the required bookDate element always
        /// reflects the current bookDate.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            XmlBookDate = Helper.DateTimeToXML(this.bookDate);
        }

        /// <summary>
        /// The OnDeserialized attribute, not the method name, sets the timing. This runs after
        /// every member has been read, so XmlBookDate is already populated here.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // bookDate is ignored by the serializer, so this is the only place it gets a value on
            // input.
            bookDate = Helper.XMLtoDateTime(this.XmlBookDate);
        }


    }
}
