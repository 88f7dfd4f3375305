/*
 * Response contract for the calendar head query. It wraps a list whose entries are serialized as
 * CalendarHead elements inside ListOfCalendarHead.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{    
    [DataContract(Name = "GetCalendarHeadResponse")]
    public class GetCalendarHeadResponse : Response
    {        
        /// <summary>
        /// This starts empty for new instances. After deserialization it is null if the
        /// ListOfCalendarHead element was absent.
        /// </summary>
        [DataMember(Name = "ListOfCalendarHead", Order = 0)]
        public ListOfCalendarHead CalendarHead = new ListOfCalendarHead();
    }

    [CollectionDataContract(Name = "ListOfCalendarHead", ItemName = "CalendarHead", Namespace = "")]
    [KnownType(typeof(CalendarHead))]
    
    public class ListOfCalendarHead : List<CalendarHead>
    {
    }
}
