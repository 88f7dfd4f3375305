/*
 * Returns booking days, each a BDEBuchung with begin and end times, absence fields, kst fields and
 * a nested list of BDEDetail entries. Every class keeps its dates as nullable DateTime properties
 * excluded from the contract, each paired with a string member that goes on the wire. Serializing
 * callbacks fill those strings, map empty texts to null and convert colors through
 * Helper.FarbeToHTML. Deserialized callbacks parse the strings back after all members are read,
 * and element order follows the Order values, not the source order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract(Name = "GetBDEBuchungResponse")]
  public class GetBDEBuchungResponse : Response
  {
    /// <summary>
    /// Initialized for objects built in code; a deserialized reply lacking this element leaves it
    /// null, because the initializer does not run then.
    /// </summary>
    [DataMember(Name = "ListOfBDEBuchung", Order = 0)]
    public ListOfBDEBuchung BDEBuchung = new ListOfBDEBuchung();
  }

  [CollectionDataContract(Name = "ListOfBDEBuchung", ItemName = "BDEBuchung", Namespace = "")]
  [KnownType(typeof(BDEBuchung))]
  public class ListOfBDEBuchung : List<BDEBuchung>
  {
  }

  [DataContract(Name = "BDEBuchung", Namespace = "")]
  public class BDEBuchung
  {
		/// <summary>
		/// Of the three dates only datum is required; pze_beginn and pze_ende may be absent.
		/// </summary>
		[IgnoreDataMember]
 		public DateTime? datum { get; set; }
		[DataMember(Order = 0, Name = "datum", IsRequired = true)]
		public string XMLdatum { get; set; }

		[DataMember(Order = 1, Name = "pze_beginn_id", IsRequired = false)]
    public string pze_beginn_id { get; set; }

		[IgnoreDataMember]
		public DateTime? pze_beginn { get; set; }
		[DataMember(Order = 2, Name = "pze_beginn", IsRequired = false)]
    public string XMLpze_beginn { get; set; }
		
		[DataMember(Order = 3, Name = "pze_ende_id", IsRequired = false)]
		public string pze_ende_id { get; set; }

		[IgnoreDataMember]
		public DateTime? pze_ende { get; set; }
		[DataMember(Order = 4, Name = "pze_ende", IsRequired = false)]
		public string XMLpze_ende { get; set; }

		[DataMember(Order = 5, Name = "pze_color")]
    public string pze_color { get; set; }
    
    [DataMember(Order = 6, Name = "pze_info")]
    public string pze_info { get; set; }
    
    [DataMember(Order = 7, Name = "fehlzeit_id")]
    public string fehlzeit_id { get; set; }
    
    [DataMember(Order = 8, Name = "fehlzeit_dauer")]
    public string fehlzeit_dauer { get; set; }

    [DataMember(Order = 9, Name = "fehlzeit_name")]
    public string fehlzeit_name { get; set; }
    
    [DataMember(Order = 10, Name = "fehlzeit_color")]
    public string fehlzeit_color { get; set; }
		
    [DataMember(Order = 11, Name = "kst_nummer")]
    public string kst_nummer { get; set; }
    
    [DataMember(Order = 12, Name = "kst_name")]
    public string kst_name { get; set; }

    /// <summary>
    /// Works on the object itself before writing: the ids and texts lose empty strings, both colors
    /// are replaced by their FarbeToHTML form, and the three dates are turned into strings. The
    /// object keeps all these values afterwards.
    /// </summary>
    [OnSerializing()]
    void OnSerializing(StreamingContext context)
    {
      XMLdatum = Helper.DateTimeToXML(datum);

      if (pze_beginn_id == "") pze_beginn_id = null;
      if (pze_ende_id == "") pze_ende_id = null;
      XMLpze_beginn = Helper.DateTimeToXML(pze_beginn);
      XMLpze_ende = Helper.DateTimeToXML(pze_ende);
      pze_color = Helper.FarbeToHTML(pze_color);
      if (pze_info == "") pze_info = null;

      if (fehlzeit_id == "") fehlzeit_id = null;
      if (fehlzeit_dauer == "") fehlzeit_dauer = null;
      if (fehlzeit_name == "") fehlzeit_name = null;
      fehlzeit_color = Helper.FarbeToHTML(fehlzeit_color);

      if (kst_nummer == "") kst_nummer = null;
      if (kst_name == "") kst_name = null;
    }

    /// <summary>
    /// The attribute is OnDeserialized, so this runs after every member has been read; an absent
    /// optional date leaves its string null before it is parsed.
    /// </summary>
    [OnDeserialized()]
    void OnDeserializing(StreamingContext context)
    {
      datum = Helper.XMLtoDateTime(XMLdatum);
      pze_beginn = Helper.XMLtoDateTime(XMLpze_beginn);
      pze_ende = Helper.XMLtoDateTime(XMLpze_ende);
    }

    /// <summary>
    /// Declared after the callbacks, but Order 13 puts it last inside each BDEBuchung element; it
    /// is null after reading if the element is missing.
    /// </summary>
    [DataMember(Name = "ListOfBDEDetail", Order = 13)]
    public ListOfBDEDetail BDEDetails = new ListOfBDEDetail();
  }

  /// <summary>
  /// Writes each detail as a BDEDetail element in the empty namespace.
  /// </summary>
  [CollectionDataContract(Name = "ListOfBDEDetail", ItemName = "BDEDetail", Namespace = "")]
  [KnownType(typeof(BDEDetail))]
  public class ListOfBDEDetail : List<BDEDetail>
  {
  }

  /// <summary>
  /// One detail row of a booking day, with its own begin and end pair and the same string-twin
  /// pattern for dates.
  /// </summary>
  [DataContract(Name = "BDEDetail", Namespace = "")]
  public class BDEDetail
  {
    [DataMember(Name = "bde_id", Order = 0, IsRequired = true)]
    public string bde_id { get; set; }

    [DataMember(Name = "auftrag_nummer", Order = 1, IsRequired = true)]
    public string auftrag_nummer { get; set; }

    [DataMember(Name = "auftrag_name", Order = 2, IsRequired = true)]
    public string auftrag_name { get; set; }

    [IgnoreDataMember]
    public DateTime? bde_beginn { get; set; }
    [DataMember(Order = 3, Name = "bde_beginn")]
    public string XMLbde_beginn { get; set; }

    [IgnoreDataMember]
    public DateTime? bde_ende { get; set; }
    [DataMember(Order = 4, Name = "bde_ende")]
    public string XMLbde_ende { get; set; }

    [DataMember(Name = "schritt_nummer", Order = 5, IsRequired = true)]
    public string schritt_nummer { get; set; }

    [DataMember(Name = "schritt_name", Order = 6, IsRequired = true)]
    public string schritt_name { get; set; }

    [DataMember(Name = "dauer_min", Order = 7, IsRequired = true)]
    public string dauer_min { get; set; }

    [DataMember(Name = "bde_color", Order = 8)]
    public string bde_color { get; set; }

    [DataMember(Name = "bde_info", Order = 9)]
    public string bde_info { get; set; }

    /// <summary>
    /// Turns begin and end into strings, nulls empty texts so they go out as nil elements, and
    /// replaces bde_color with its FarbeToHTML form in place.
    /// </summary>
    [OnSerializing()]
    void OnSerializing(StreamingContext context)
    {
      XMLbde_beginn = Helper.DateTimeToXML(bde_beginn);
      XMLbde_ende = Helper.DateTimeToXML(bde_ende);

      if (bde_id == "") bde_id = null;
      if (auftrag_nummer == "") auftrag_nummer = null;
      if (auftrag_name == "") auftrag_name = null;
      if (schritt_name == "") schritt_name = null;
      if (schritt_nummer == "") schritt_nummer = null;
      if (dauer_min == "") dauer_min = null;
      if (bde_info == "") bde_info = null;
      bde_color = Helper.FarbeToHTML(bde_color);
    }

    [OnDeserialized()]
    void OnDeserializing(StreamingContext context)
    {
      bde_beginn = Helper.XMLtoDateTime(XMLbde_beginn);
      bde_ende = Helper.XMLtoDateTime(XMLbde_ende);
    }
  }
}
