/*
 * Returns the active BDE entries as a named list of ActiveBDE items. Each item carries order and
 * step data as strings, plus a start time whose nullable value the serialization callbacks map to
 * and from a string member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract(Name = "GetActiveBDEResponse")]
  public class GetActiveBDEResponse : Response
  {
    /// <summary>
    /// Starts empty when the object is built in code; deserialization skips field initializers, so
    /// a reply without this element leaves the field null.
    /// </summary>
    [DataMember(Name = "ListOfActiveBDE", Order = 0)]
    public ListOfActiveBDE ActiveBDE = new ListOfActiveBDE();
  }

  /// <summary>
  /// Gives the list its own contract name and writes each entry as an ActiveBDE element in the
  /// empty namespace.
  /// </summary>
  [CollectionDataContract(Name = "ListOfActiveBDE", ItemName = "ActiveBDE", Namespace = "")]
  [KnownType(typeof(ActiveBDE))]
  public class ListOfActiveBDE : List<ActiveBDE>
  {
  }

  [DataContract(Name = "ActiveBDE", Namespace = "")]
  public class ActiveBDE
  {
    [DataMember(Name = "auftrag_id", Order = 0, IsRequired = true)]
    public string auftrag_id { get; set; }

    [DataMember(Name = "auftrag_nummer", Order = 1, IsRequired = true)]
    public string auftrag_nummer { get; set; }

    [DataMember(Name = "auftrag_name", Order = 2, IsRequired = true)]
    public string auftrag_name { get; set; }

    [DataMember(Name = "schritt_nummer", Order = 3, IsRequired = true)]
    public string schritt_nummer { get; set; }

    [DataMember(Name = "schritt_name", Order = 4, IsRequired = true)]
    public string schritt_name { get; set; }

    [IgnoreDataMember]
    public DateTime? auftrag_start { get; set; }
    [DataMember(Order = 5, Name = "auftrag_start")]
    public string XMLauftrag_start { get; set; }

    [DataMember(Name = "auftrag_zeit_soll", Order = 6, IsRequired = true)]
    public string auftrag_zeit_soll { get; set; }

    [DataMember(Name = "auftrag_zeit_ist", Order = 7, IsRequired = true)]
    public string auftrag_zeit_ist { get; set; }

    /// <summary>
    /// Runs just before writing: fills the start string and turns each empty text into null, so the
    /// field goes out as a nil element rather than an empty one. These changes remain on the
    /// object.
    /// </summary>
    [OnSerializing()]
    void OnSerializing(StreamingContext context)
    {
      XMLauftrag_start = Helper.DateTimeToXML(auftrag_start);

      if (auftrag_id == "") auftrag_id = null;
      if (auftrag_nummer == "") auftrag_nummer = null;
      if (auftrag_name == "") auftrag_name = null;
      if (schritt_name == "") schritt_name = null;
      if (schritt_nummer == "") schritt_nummer = null;
      if (auftrag_zeit_soll == "") auftrag_zeit_soll = null;
      if (auftrag_zeit_ist == "") auftrag_zeit_ist = null;
    }

    [OnDeserialized()]
    void OnDeserializing(StreamingContext context)
    {
      auftrag_start = Helper.XMLtoDateTime(XMLauftrag_start);
    }
  }
}
