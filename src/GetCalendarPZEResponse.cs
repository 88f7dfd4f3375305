/*
 * Returns calendar entries of PZE type as a list of CalendarPZE items. Apart from the int id every
 * member is optional, including the date. The three times travel as strings that the callbacks
 * derive from, and parse back into, nullable DateTime properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TXportalWS
{
	[DataContract(Name = "GetCalendarPZEResponse")]
	public class GetCalendarPZEResponse : Response
	{
		[DataMember(Name = "ListOfCalendarPZE", Order = 0)]
		public ListOfCalendarPZE CalendarPZE = new ListOfCalendarPZE();
	}

	[CollectionDataContract(Name = "ListOfCalendarPZE", ItemName = "CalendarPZE", Namespace = "")]
	[KnownType(typeof(CalendarPZE))]
	public class ListOfCalendarPZE : List<CalendarPZE>
	{
	}

	[DataContract(Name = "CalendarPZE", Namespace = "")]
	public class CalendarPZE
	{
		/// <summary>
		/// The only member whose absence makes reading fail.
		/// </summary>
		[DataMember(Name = "id", Order = 0, IsRequired = true)]
		public int id { get; set; }

		[IgnoreDataMember]
		public DateTime? datum { get; set; }
		[DataMember(Name = "datum", Order = 1)]
		public string XMLdatum { get; set; }

		[DataMember(Name = "beginn_id", Order = 2)]
		public string beginn_id { get; set; }

		[IgnoreDataMember]
		public DateTime? beginn { get; set; }
		[DataMember(Name = "beginn", Order = 3)]
		public string XMLbeginn { get; set; }

		[DataMember(Name = "ende_id", Order = 4)]
		public string ende_id { get; set; }

		[IgnoreDataMember]
		public DateTime? ende { get; set; }
		[DataMember(Name = "ende", Order = 5)]
		public string XMLende { get; set; }

		[DataMember(Name = "kst_nummer", Order = 6)]
		public string kst_nummer { get; set; }

		[DataMember(Name = "color", Order = 7)]
		public string color { get; set; }

		[DataMember(Name = "info", Order = 8)]
		public string info { get; set; }

		[DataMember(Name = "notiz", Order = 9)]
		public string notiz { get; set; }

		/// <summary>
		/// Unlike the other calendar types, color is not passed through FarbeToHTML here; it is
		/// sent as set, with only an empty string becoming null. For example, a notiz of "" leaves
		/// as a nil element and is read back as null.
		/// </summary>
		[OnSerializing()]
		void OnSerializing(StreamingContext context)
		{
			XMLdatum = Helper.DateTimeToXML(datum);
			XMLbeginn = Helper.DateTimeToXML(beginn);
			XMLende = Helper.DateTimeToXML(ende);

			if (beginn_id == "") beginn_id = null;
			if (ende_id == "") ende_id = null;
			if (kst_nummer == "") kst_nummer = null;
			if (color == "") color = null;
			if (info == "") info = null;
			if (notiz == "") notiz = null;
		}

		[OnDeserialized()]
		void OnDeserializing(StreamingContext context)
		{
			datum = Helper.XMLtoDateTime(XMLdatum);
			beginn = Helper.XMLtoDateTime(XMLbeginn);
			ende = Helper.XMLtoDateTime(XMLende);
		}
	}
}
