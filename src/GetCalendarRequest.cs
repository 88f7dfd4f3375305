/*
 * Base calendar query contract, shared by the BDE, head and PZE calendar requests, none of which
 * add members. It sends the session id, an optional team_leader_for number and a required von/bis
 * range. Serialization callbacks convert the nullable dates to and from strings, and these
 * callbacks also run for the derived types.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "GetCalendarRequest")]
    public class GetCalendarRequest : Request
    {
        [DataMember(Name = "sessionid", Order = 0, IsRequired = true)]
        public string sessionid { get; set; }

        /// <summary>
        /// This is optional, so an absent element leaves it 0.
        /// </summary>
        [DataMember(Name = "team_leader_for", Order = 1)]
        public int team_leader_for { get; set; }

        [IgnoreDataMember] public DateTime? von { get; set; }
        [DataMember(Order = 2, Name = "von", IsRequired = true)]
        public string XMLvon { get; set; }

        [IgnoreDataMember] public DateTime? bis { get; set; }
        [DataMember(Order = 3, Name = "bis", IsRequired = true)]
        public string XMLbis { get; set; }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // Datetime -> XMLstring
            XMLvon = Helper.DateTimeToXML(von);
            XMLbis = Helper.DateTimeToXML(bis);
        }

        [OnDeserialized]
        void OnDeserializing(StreamingContext context)
        {
            // XMLstring -> Datetime
            von = Helper.XMLtoDateTime(XMLvon, null);
            bis = Helper.XMLtoDateTime(XMLbis, null);
        }
    }
}
