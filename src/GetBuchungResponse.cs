using System;
using System.Collections.Generic;
using System.Web;

/// <summary>
/// GetBooking Response
/// </summary>

namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des GetBuchung-Response 
    /// </summary>
    public class GetBuchungResponse : Response
    {
        /// <summary>
        /// Enthaelt die Liste der zu liefernden Buchungen
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ListOfBuchung", Order = 0)]
        public ListOfBuchung Buchungen = new ListOfBuchung();
    }

    /// <summary>
    /// Liste von Buchungen
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ListOfBuchung", ItemName = "Buchung", Namespace = "")]
    [System.Runtime.Serialization.KnownType(typeof(Buchung))]
    public class ListOfBuchung : List<global::TXportalWS.Buchung>
    {
    }


    /// <summary>  
    /// Serialivable fuer eine Buchung
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "Buchung", Namespace = "")]
    public class Buchung
    {
        /// <summary>
        /// Id der Tagesbuchung 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public int BuchungsId { get; set; }
        /// <summary>
        /// Gebuchtes TagesDatum 
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? Datum { get; set; }
        /// <summary>
        /// Wire form of Datum, written by the callbacks below.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1, Name = "Datum")]
        public string XMLDatum { get; set; }


        /// <summary>
        /// txt Sollzeit 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string soll { get; set; }

        /// <summary>
        /// txt Differenz 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string Diff { get; set; }

        /// <summary>
        /// txt Summe
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string Summe { get; set; }

        /// <summary>
        /// Tagesinfotext 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string Tagesinfo { get; set; }

        /// <summary>
        /// Fehlzeit-ID, Schlüssel 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string FehlzeitID { get; set; }
        /// <summary>
        /// Fehlzeit-Name 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public string FehlzeitName { get; set; }
        /// <summary>
        /// Fehlzeit-Farbcode 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
        public string FehlzeitFarbe { get; set; } 

        /// <summary>
        /// Bruttoarbeitszeit
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 13)]
        public string bde_sum { get; set; }

        /// <summary>
        /// Beginnart, nur bei einteiliger Buchung
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 9)]
        public string beginnart { get; set; }
        /// <summary>
        /// Beginnzeit hh:nn, nur bei einteiliger Buchung
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? beginn { get; set; }

        /// <summary>
        /// Wire form of beginn. Only the time of day matters here, but it travels through the same
        /// date converter as the other dates.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 10, Name = "beginn")]
        public string XMLbeginn { get; set; }

        /// <summary>
        /// Endeart, nur bei einteiliger Buchung
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 11)]
        public string endeart { get; set; }
        /// <summary>
        /// Endezeit hh:nn, nur bei einteiliger Buchung
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? ende { get; set; }

        /// <summary>
        /// Wire form of ende, converted the same way as XMLbeginn.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 12, Name = "ende")]
        public string XMLende { get; set; }
        

        /// <summary>
        /// Runs before writing. The wire order is Datum, soll, Diff, Summe, Tagesinfo, the absence
        /// fields, beginn and ende, then bde_sum (Order 13), regardless of where the members are
        /// declared.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            XMLDatum = Helper.DateTimeToXML(Datum);
            XMLbeginn = Helper.DateTimeToXML(beginn);
            XMLende = Helper.DateTimeToXML(ende);

            // Converts the colour in place, so a second serialization of the same object converts
            // it again.
            FehlzeitFarbe = Helper.FarbeToHTML(FehlzeitFarbe);

            // Blank texts go out as null rather than empty elements; bde_sum is not normalised
            // this way.
            if (beginnart == "") { beginnart = null; }
            if (endeart == "") { endeart = null; }

            if (FehlzeitName == "") { FehlzeitName = null; }
            if (FehlzeitID == "") { FehlzeitID = null; }
            if (Tagesinfo == "") { Tagesinfo = null; }
            if (Summe == "") { Summe = null; }
            if (Diff == "") { Diff = null; }
            if (soll == "") { soll = null; }
        }

        /// <summary>
        /// After reading, all three wire strings are parsed back into their typed fields.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            Datum = Helper.XMLtoDateTime(XMLDatum);
            beginn = Helper.XMLtoDateTime(XMLbeginn);
            ende = Helper.XMLtoDateTime(XMLende);
        }
    }

}
