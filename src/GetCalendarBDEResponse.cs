/*
 * Returns calendar entries of BDE type as a list of CalendarBDE items. Each item has a required
 * int id and date, required order and step texts, optional begin and end times, a color and info.
 * Date values are mapped between nullable DateTime properties and string members by the two
 * serialization callbacks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TXportalWS
{
	[DataContract(Name = "GetCalendarBDEResponse")]
	public class GetCalendarBDEResponse : Response
	{
		/// <summary>
		/// Empty for objects created in code; null after reading a reply that omits it.
		/// </summary>
		[DataMember(Name = "ListOfCalendarBDE", Order = 0)]
		public ListOfCalendarBDE CalendarBDE = new ListOfCalendarBDE();
	}

	[CollectionDataContract(Name = "ListOfCalendarBDE", ItemName = "CalendarBDE", Namespace = "")]
	[KnownType(typeof(CalendarBDE))]
	public class ListOfCalendarBDE : List<CalendarBDE>
	{
	}

	[DataContract(Name = "CalendarBDE", Namespace = "")]
	public class CalendarBDE
	{
		[DataMember(Name = "id", Order = 0, IsRequired = true)]
		public int id { get; set; }

		/// <summary>
		/// datum is required on the wire while beginn and ende are optional, so a missing beginn
		/// element leaves XMLbeginn null when the callback parses it.
		/// </summary>
		[IgnoreDataMember]
		public DateTime? datum { get; set; }
		[DataMember(Name = "datum", Order = 1, IsRequired = true)]
		public string XMLdatum { get; set; }

		[DataMember(Name = "auftrag_nummer", Order = 2, IsRequired = true)]
		public string auftrag_nummer { get; set; }

		[DataMember(Name = "auftrag_name", Order = 3, IsRequired = true)]
		public string auftrag_name { get; set; }

		[IgnoreDataMember]
		public DateTime? beginn { get; set; }
		[DataMember(Name = "beginn", Order = 4)]
		public string XMLbeginn { get; set; }

		[IgnoreDataMember]
		public DateTime? ende { get; set; }
		[DataMember(Name = "ende", Order = 5)]
		public string XMLende { get; set; }

		[DataMember(Name = "schritt_nummer", Order = 6, IsRequired = true)]
		public string schritt_nummer { get; set; }

		[DataMember(Name = "schritt_name", Order = 7, IsRequired = true)]
		public string schritt_name { get; set; }

		[DataMember(Name = "dauer_min", Order = 8, IsRequired = true)]
		public string dauer_min { get; set; }

		[DataMember(Name = "color", Order = 9)]
		public string color { get; set; }

		[DataMember(Name = "info", Order = 10)]
		public string info { get; set; }

		/// <summary>
		/// Fills the three date strings, turns empty texts into null and overwrites color with its
		/// FarbeToHTML result; id is an int and needs no such step.
		/// </summary>
		[OnSerializing()]
		void OnSerializing(StreamingContext context)
		{
			XMLdatum = Helper.DateTimeToXML(datum);
			XMLbeginn = Helper.DateTimeToXML(beginn);
			XMLende = Helper.DateTimeToXML(ende);

			if (auftrag_nummer == "") auftrag_nummer = null;
			if (auftrag_name == "") auftrag_name = null;
			if (schritt_name == "") schritt_name = null;
			if (schritt_nummer == "") schritt_nummer = null;
			if (dauer_min == "") dauer_min = null;
			if (info == "") info = null;
			color = Helper.FarbeToHTML(color);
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
