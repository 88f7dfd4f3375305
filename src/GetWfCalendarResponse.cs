using System;
using System.Collections.Generic;
using System.Web;

/// <summary>
/// GetWfCalendar Response
/// </summary> 
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des GetWfCalendar-Response 
    /// </summary> 
    public class GetWfCalendarResponse : Response
    {
        /// <summary>
        /// Enthaelt die Liste der WfCalendar
        /// </summary> 
        [System.Runtime.Serialization.DataMember(Name="ListOfWfCalendar", Order = 0)]
        public ListOfWfCalendar WfCalendar = new ListOfWfCalendar();

    }

    /// <summary>
    /// Liste von WfCalendar
    /// </summary> 
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ListOfWfCalendar", ItemName = "WfCalendar", Namespace = "")]
    [System.Runtime.Serialization.KnownType(typeof(WfCalendar))]
    public class ListOfWfCalendar : List<global::TXportalWS.WfCalendar>
    {}

    /// <summary>  
    /// Serialivable für einen Eintrag im WfCalendar
    /// </summary>  
    [System.Runtime.Serialization.DataContractAttribute(Name = "WfCalendar", Namespace = "")]
    public class WfCalendar
    {
        /// <summary>
        /// Persoalnummer des Mitarbeiters
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 0)]
        public int personalnr { get; set; }

        /// <summary>
        /// Name des Mitarbeiters
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public string name { get; set; }

        /// <summary>
        /// Startdatum für den Abwesenheitszeitraum
        /// </summary> 
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? begin_date{ get; set; }

        /// <summary>
        /// Wire form of begin_date. DataContract cannot carry the nullable DateTime the way the
        /// contract wants, so the date travels as this string and begin_date is ignored by the
        /// serializer.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 2, Name = "begin_date")]
        public string XMLDatumB
        {
            // Plain auto-property: it is only kept in step with begin_date by the serialization
            // callbacks below, so setting begin_date alone leaves this stale until the next
            // serialization.
            get;
            set;
        }

        /// <summary>
        /// Enddatum für den Abwesenheitszeitraum
        /// </summary> 
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? end_date { get; set; }

        /// <summary>
        /// Wire form of end_date, filled and read the same way as XMLDatumB.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 3, Name = "end_date")]
        public string XMLDatumE
        {
            get;
            set;
        }

        /// <summary>
        /// Infotext, welcher den hinterlegten Tabellentext im Terminalserver übergibt
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 4)]
        public string info { get; set; }

        /// <summary>
        /// Datenobjekt DateItems, enthaät alle Tage / Daten für den ausgewählten Benutzer
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="ListOfDateItem", Order = 6)]
        public ListOfDateItem DateItems = new ListOfDateItem();

        /// <summary>
        /// Workflowgruppe den die Abwesenheit zugeordnet ist
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 5)]
        public int workflow_group { get; set; }


        /// <summary>
        /// Runs before the members are written, so the string dates must be refreshed here or the
        /// previous values would be sent.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            XMLDatumB = Helper.DateTimeToXML(begin_date);
            XMLDatumE = Helper.DateTimeToXML(end_date);

            // Empty strings are turned into null so the element is omitted or sent as nil rather
            // than as an empty element; this changes the object itself, not just the output.
            if (name == "") { name = null; }
            if (info == "") { info = null; }
        }

        /// <summary>
        /// Runs after all members are read, so XMLDatumB and XMLDatumE already hold the received
        /// strings when they are parsed back.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            begin_date = Helper.XMLtoDateTime(XMLDatumB);
            end_date = Helper.XMLtoDateTime(XMLDatumE);
        }
    }

    /// <summary>
    /// Liste von DateItem
    /// </summary> 
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ListOfDateItem", ItemName = "DateItem", Namespace = "")]
    [System.Runtime.Serialization.KnownType(typeof(DateItem))]
    public class ListOfDateItem : List<global::TXportalWS.DateItem>
    {}

    /// <summary>
    /// Serialisierbare Struktur für einen Eintrag im DateItems
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "DateItem", Namespace = "")]
    public class DateItem
    {
        /// <summary>
        /// Datensatzkennung aus WFCALENDAR.CALENDAR_ID
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 0, IsRequired=true)]
        public int calendar_id { get; set; }

        /// <summary>
        /// Entsprechendes Datum für den einzelnen Abwesenheitstag.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? datum { get; set; }


        /// <summary>
        /// Wire form of datum; datum itself is ignored by the serializer and only rebuilt from this
        /// string after deserialization.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 1, Name = "datum")]
        public string XMLDatum
        {
            get;
            set;
        }

        /// <summary>
        /// Fehlzeitcode für den einzelnen Tag
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order= 2)]
        public string fehlzeit_id { get; set; }

        /// <summary>
        /// Bezeichnung für den Fehlzeitcode
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 3)]
        public string fehlzeit_name { get; set; }

        /// <summary>
        /// Farbe für den Abwesenheitstag
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 4)]
        public string fehlzeit_color { get; set; }

        /// <summary>
        /// Tabellentext für den Abwesenheitseintrag.Falls kein Text vorhanden - Anzeige Datum
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 5)]
        public string table_text { get; set; }

        /// <summary>
        /// Fehlerkennzeichen 1 bedeutet der user hat diesen Tag im BDE gebucht, 0 ist kein Fehler
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 6)]
        public int isError { get; set; }
                
        /// <summary>
        /// Order matters: the string date must be refreshed before the members are written.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            XMLDatum = Helper.DateTimeToXML(datum);

            // The stored colour is replaced by its HTML form in place, so serializing the same
            // object twice converts an already converted value again.
            fehlzeit_color = Helper.FarbeToHTML(fehlzeit_color);
            
            // Empty codes and texts go out as null instead of empty elements.
            if (fehlzeit_id == "") { fehlzeit_id = null; }
            if (fehlzeit_name == "") { fehlzeit_name = null; }
            if (table_text == "") { table_text = null; }
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // datum stays null until this runs, so code reading a freshly received item must not
            // use datum before deserialization completes.
            datum = Helper.XMLtoDateTime(XMLDatum);
        }
    }
}
