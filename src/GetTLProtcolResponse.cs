/*
 * Returns TL protocol entries as a list of TLProtocol items, each with ids, a name, a type text,
 * the protocol text and two times, datum and confirmed. The times travel as strings that the
 * callbacks produce from, and parse back into, the nullable DateTime properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract( Name="GetTLProtcolResponse")]
  public class GetTLProtcolResponse : Response
  {
		[DataMember(Name = "ListOfTLProtocol", Order = 0)]
		public ListOfTLProtocol TlProtocol = new ListOfTLProtocol();
  }

	[CollectionDataContract(Name = "ListOfTLProtocol", ItemName = "TLProtocol", Namespace = "")]
	[KnownType(typeof(TLProtocol))]
	public class ListOfTLProtocol : List<TLProtocol>
	{
	}

  [DataContract(Name = "TLProtocol", Namespace = "")]
	public class TLProtocol
	{
		[DataMember(Name = "id", Order = 0, IsRequired = true)]
    public int id { get; set; }
    [DataMember(Name = "personalnummer", Order = 1, IsRequired = true)]
    public int personalnummer { get; set; }
    [DataMember(Name = "name", Order = 2, IsRequired = true)]
    public string name { get; set; }
    
    [IgnoreDataMember]
		public DateTime? datum { get; set; }
    [DataMember(Name = "datum", Order = 3, IsRequired = true)]
    public string XMLdatum { get; set; }
    
    [DataMember(Name = "art", Order = 4, IsRequired = true)]
    public string art { get; set; }
		[DataMember(Name = "protocoltext", Order = 5, IsRequired = true)]
    public string protocoltext { get; set; }

		/// <summary>
		/// Optional on the wire, unlike datum; a reply without confirmed leaves XMLconfirmed null
		/// when it is parsed.
		/// </summary>
		[IgnoreDataMember]
    public DateTime? confirmed { get; set; }

		[DataMember(Name = "confirmed", Order = 6)]
    public string XMLconfirmed { get; set; }

		/// <summary>
		/// Not required, so an absent data_id reads as 0.
		/// </summary>
		[DataMember(Name = "data_id", Order = 7)]
    public int data_id { get; set; }

		/// <summary>
		/// Fills both time strings and sends an empty name, art or protocoltext as nil; the int
		/// fields are written as they are.
		/// </summary>
		[OnSerializing()]
		void OnSerializing(StreamingContext context)
		{
			XMLdatum = Helper.DateTimeToXML(datum);
			XMLconfirmed = Helper.DateTimeToXML(confirmed);

			if (name == "") name = null;
			if (art == "") art = null;
			if (protocoltext == "") protocoltext = null;
		}

		[OnDeserialized()]
		void OnDeserializing(StreamingContext context)
		{
			datum = Helper.XMLtoDateTime(XMLdatum);
			confirmed = Helper.XMLtoDateTime(XMLconfirmed);
		}
	}
}
