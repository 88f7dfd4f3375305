/*
 * Response contract for the BDE query, carrying a two-level list: Auftrag entries, each with its
 * own list of Auftragsschritt entries. The collection contracts set the item element names. Two
 * orders therefore serialize as two Auftrag elements inside ListOfAuftrag, and their steps nest
 * the same way inside ListOfAuftragsschritt.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{
    [DataContract(Name = "GetBDEResponse")]
    public class GetBDEResponse : Response
    {
        /// <summary>
        /// The field initializer gives new instances an empty list. The serializer does not run the
        /// initializer when reading, so an absent list element leaves this field null.
        /// </summary>
        [DataMember(Name ="ListOfAuftrag", Order = 0)]
        public ListOfAuftrag Auftraege = new ListOfAuftrag();        
    }
    
    [CollectionDataContract(Name = "ListOfAuftrag", ItemName = "Auftrag", Namespace = "")]
    [KnownType(typeof(Auftrag))]    
    public class ListOfAuftrag : List<Auftrag>
    {
    }

    [DataContract(Name = "Auftrag", Namespace = "")]
    public class Auftrag
    {
        [DataMember(Name = "auftragsnummer", Order = 0, IsRequired = true)]
        public string auftragsnummer { get; set; }

        [DataMember(Name = "bezeichnung", Order = 1, IsRequired = true)]
        public string bezeichnung { get; set; }

        [DataMember(Name ="ListOfAuftragsschritt", Order = 2)]
        public ListOfAuftragsschritt Auftragsschritte = new ListOfAuftragsschritt();        
    }

    [CollectionDataContract(Name = "ListOfAuftragsschritt", ItemName = "Auftragsschritt", Namespace = "")]
    [KnownType(typeof(Auftragsschritt))]    
    public class ListOfAuftragsschritt : List<Auftragsschritt>
    {
    }

    [DataContract(Name = "Auftragsschritt", Namespace = "")]
    public class Auftragsschritt
    {
        /// <summary>
        /// The C# names differ from the wire names: nummer travels as schrittnummer and bezeichnung
        /// as schrittbezeichnung. The optional multiple reads as 0 when absent.
        /// </summary>
        [DataMember(Name = "schrittnummer", Order = 0, IsRequired = true)]
        public string nummer { get; set; }

        [DataMember(Name = "schrittbezeichnung", Order = 1, IsRequired = true)]
        public string bezeichnung { get; set; }

        [DataMember(Name = "multiple", Order = 2, IsRequired = false)]
        public int multiple { get; set; }
    }    
}
