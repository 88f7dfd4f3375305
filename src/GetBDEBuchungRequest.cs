/*
 * Asks for the BDE bookings of a session between two points in time. The nullable bounds von and
 * bis stay off the wire, and the callbacks convert them to and from the required string members,
 * so callers set von and bis rather than the XML fields.
 */
using System;
using System.Runtime.Serialization;

namespace TXportalWS
{
  [DataContract(Name="GetBDEBuchungRequest")]
  public class GetBDEBuchungRequest : Request
  {
		[DataMember(Name = "sessionid", Order = 0, IsRequired = true)]
		public string sessionid { get; set; }

		[IgnoreDataMember]
		public DateTime? von { get; set; }
		[DataMember(Name = "von", Order = 1, IsRequired = true)]
		public string XMLvon { get; set; }
		
		[IgnoreDataMember]
		public DateTime? bis { get; set; }
		[DataMember(Name = "bis", Order = 2, IsRequired = true)]
		public string XMLbis { get; set; }

    [OnSerializing()]
    void OnSerializing(StreamingContext context)
    {
      XMLvon = Helper.DateTimeToXML(von);
      XMLbis = Helper.DateTimeToXML(bis);
    }

    [OnDeserialized()]
    void OnDeserializing(StreamingContext context)
    {
      von = Helper.XMLtoDateTime(XMLvon);
      bis = Helper.XMLtoDateTime(XMLbis);
    }
  }
}
