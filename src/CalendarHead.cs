/*
 * Describes one calendar day with its absence data, as exchanged through DataContractSerializer.
 * The nullable datum stays off the wire and is carried by the string XMLdatum. The serializing
 * callback fills that string and tidies the other fields just before writing. The deserialized
 * callback parses it back once every member has been read.
 */
using System;
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract(Name = "CalendarHead", Namespace = "")]
  public class CalendarHead
  {
    
    [IgnoreDataMember]
    public DateTime? datum { get; set; }
    
    [DataMember(Name = "id", Order = 0, IsRequired = true)]
    public int id { get; set; }
    
    [DataMember(Name = "datum", Order = 1, IsRequired = true)]
    public string XMLdatum { get; set; }
    
    [DataMember(Name = "fehlzeit_id", Order = 2)]
    public string fehlzeit_id { get; set; }
         
    [DataMember(Name = "fehlzeit_dauer", Order = 3)]
    public string fehlzeit_dauer { get; set; }

    [DataMember(Name = "fehlzeit_name", Order = 4)]
    public string fehlzeit_name { get; set; }
      
    [DataMember(Name = "fehlzeit_color", Order = 5)]
    public string fehlzeit_color { get; set; }
    
    [DataMember(Name = "info", Order = 6)]
    public string info { get; set; }
    
    [DataMember(Name = "fehlzeit_antrag", Order = 7)]
    public int FehlzeitAntrag { get; set; }
    
    /// <summary>
    /// Changes the object itself: empty texts become null and the color is replaced by its
    /// FarbeToHTML form, and both stay that way afterwards. For example, an info of "" goes out as
    /// a nil element and reads back as null.
    /// </summary>
    [OnSerializing()]
    void OnSerializing(StreamingContext context)
    {
      XMLdatum = Helper.DateTimeToXML(datum);
      fehlzeit_color = Helper.FarbeToHTML(fehlzeit_color);
      
      if (fehlzeit_id == "") fehlzeit_id = null;
      if (fehlzeit_name == "") fehlzeit_name = null;
      if (fehlzeit_dauer == "") fehlzeit_dauer = null;
      if (info == "") info = null;
    }
    
    [OnDeserialized()]
    void OnDeserializing(StreamingContext context)
    {
      datum = Helper.XMLtoDateTime(XMLdatum);
    }
  }
}
