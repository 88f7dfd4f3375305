/*
 * Infocenter record serialized with an empty namespace and sixteen elements in Order 0 to 15.
 * Three timestamps, LetzteBuchungsZeit, AuftragsBuchung and InfoDatum, are held as nullable
 * DateTime properties that the serializer skips, and they are exchanged as strings through the
 * callbacks. Before writing, the callback also turns empty text fields into null.
 */
using System;
using System.Runtime.Serialization;

namespace TXportalWS
{
    [DataContract(Name = "Infocenter", Namespace = "")]
    public class Infocenter
    {
        /// <summary>
        /// Personalnummer is an int, so unlike the text fields it has no empty-to-null step.
        /// </summary>
        [DataMember(Order = 0, Name = "Personalnummer")]
        public int Personalnummer { get; set; }

        [DataMember(Order = 1, Name = "Name")]
        public string Name { get; set; }

        [DataMember(Order = 2, Name = "Abteilung")]
        public string Abteilung { get; set; }

        [DataMember(Order = 3, Name = "Gruppe")]
        public string Gruppe { get; set; }

        [DataMember(Order = 4, Name = "Status")]
        public string Status { get; set; }

        [DataMember(Order = 5, Name = "FehlzeitId")]
        public string FehlzeitId { get; set; }

        [DataMember(Order = 6, Name = "FehlzeitName")]
        public string FehlzeitName { get; set; }

        /// <summary>
        /// Only its string twin, at Order 7, goes on the wire; the DateTime side is filled in after
        /// reading.
        /// </summary>
        [IgnoreDataMember] public DateTime? LetzteBuchungsZeit { get; set; }
        [DataMember(Order = 7, Name = "LetzteBuchungsZeit")]
        public string XMLLetzteBuchungsZeit { get; set; }

        [DataMember(Order = 8, Name = "LetzterBuchungsTyp")]
        public string LetzterBuchungsTyp { get; set; }

        /// <summary>
        /// The int fields here are not required, so any missing one reads as 0.
        /// </summary>
        [DataMember(Order = 9, Name = "AuftragAktiv")]
        public int AuftragAktiv { get; set; }

        [DataMember(Order = 10, Name = "AuftragsNummer")]
        public string AuftragsNummer { get; set; }

        [DataMember(Order = 11, Name = "AuftragsBezeichnung")]
        public string AuftragsBezeichnung { get; set; }

        [DataMember(Order = 12, Name = "AuftragsschrittNummer")]
        public int AuftragsschrittNummer { get; set; }

        [DataMember(Order = 13, Name = "AuftragsschrittBezeichnung")]
        public string AuftragsschrittBezeichnung { get; set; }

        [IgnoreDataMember] public DateTime? AuftragsBuchung { get; set; }
        [DataMember(Order = 14, Name = "AuftragsBuchung")]
        public string XMLAuftragsBuchung { get; set; }

        [IgnoreDataMember] public DateTime? InfoDatum { get; set; }
        [DataMember(Order = 15, Name = "InfoDatum")]
        public string XMLInfoDatum { get; set; }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // Datetime -> XMLstring
            XMLAuftragsBuchung = Helper.DateTimeToXML(AuftragsBuchung);
            XMLInfoDatum = Helper.DateTimeToXML(InfoDatum);            
            XMLLetzteBuchungsZeit = Helper.DateTimeToXML(LetzteBuchungsZeit);            

            // Empty strings become null, so those elements are written as nil instead of empty,
            // and the object keeps the nulls afterwards. FehlzeitId is not in this list and keeps
            // an empty value as is.
            if (Name == "")
                Name = null;
            if (Abteilung == "")
                Abteilung = null;
            if (Gruppe == "")
                Gruppe = null;
            if (Status == "")
                Status = null;
            if (FehlzeitName == "")
                FehlzeitName = null;
            if (LetzterBuchungsTyp == "")
                LetzterBuchungsTyp = null;
            if (AuftragsNummer == "")
                AuftragsNummer = null;
            if (AuftragsBezeichnung == "")
                AuftragsBezeichnung = null;
            if (AuftragsschrittBezeichnung == "")
                AuftragsschrittBezeichnung = null;
        }

        /// <summary>
        /// This runs once all members are read, so the string dates are present. Each parse gets
        /// null as its second argument.
        /// </summary>
        [OnDeserialized]
        void OnDeserializing(StreamingContext context)
        {
            // XMLstring -> Datetime
            AuftragsBuchung = Helper.XMLtoDateTime(XMLAuftragsBuchung, null);
            InfoDatum = Helper.XMLtoDateTime(XMLInfoDatum, null);           
            LetzteBuchungsZeit = Helper.XMLtoDateTime(XMLLetzteBuchungsZeit, null);            
        }
    }
}
