/*
 * Describes a response that returns a list of booking-protocol entries. ListOfBookProtocol is a
 * collection contract that writes each item as a BookProtocol element in the empty namespace. Each
 * BookProtocol converts its nullable BookDate to the string XMLBookDate before it is written, and
 * back after it is read. The list field is initialised, so a response built in code starts with an
 * empty list that entries can be added to directly.
 */
using System;
using System.Collections.Generic;
using System.Web;

/// <summary>
/// GetBookProtocol Response
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Response-Schema fuer GetBookProtocol
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "GetBookProtocolResponse")]
    public class GetBookProtocolResponse : Response
    {
        /// <summary>
        /// Enthaelt die Liste der BookProtocol
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ListOfBookProtocol", Order = 0)]
        public ListOfBookProtocol BookProtocol = new ListOfBookProtocol();

    }


    /// <summary>
    /// Serialivable fuer eine ListOfBookProtocol
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ListOfBookProtocol", ItemName = "BookProtocol", Namespace = "")]
    [System.Runtime.Serialization.KnownType(typeof(BookProtocol))]
    public class ListOfBookProtocol : List<global::TXportalWS.BookProtocol>
    {}

    /// <summary>
    /// One protocol entry. Namespace "" keeps its elements unqualified, like the collection's item
    /// elements. Member Order puts Personalnummer, BookDate, BookType and BookError in that
    /// sequence.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "BookProtocol", Namespace = "")]
    public class BookProtocol
    {
        /// <summary>
        /// Persoalnummer des Zeitbuchungsprotokolls
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Personalnummer", Order = 0)]
        public int PersonalNummer { get; set; }
        /// <summary>
        /// Das Buchungsprotokolldatum
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? BookDate {get; set;}
        /// <summary>
        /// Carries BookDate on the wire under the element name BookDate, while the DateTime
        /// property itself is ignored. It is not required, so a missing element leaves it null
        /// before the OnDeserialized conversion runs.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BookDate", Order = 1)]
        public string XMLBookDate
        {
            get;
            set;
        }
        /// <summary>
        /// Der Buchungstyp
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BookType", Order = 2)]
        public string BookType { get; set; }
        /// <summary>
        /// Der Buchgungsfehler
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "BookError", Order = 3)]
        public string BookError { get; set; }

        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Called per entry as the list is serialized, so each item's string is current at
            // write time.
            XMLBookDate = Helper.DateTimeToXML(this.BookDate);
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Called per entry after it is read, turning the wire string back into BookDate.
            BookDate = Helper.XMLtoDateTime(XMLBookDate);
        }
    }


}
