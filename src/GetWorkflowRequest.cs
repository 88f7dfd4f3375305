/*
 * Request contract for the workflow query, carrying a session id, a from/to range and team_leader.
 * The nullable dates are skipped by the serializer and mapped to the from and to strings by
 * callbacks.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "GetWorkflowRequest")]
    public class GetWorkflowRequest : Request
    {
        [DataMember(Order = 0, IsRequired = true)]
        public string sessionid { get; set; }

        [IgnoreDataMember] public DateTime? from { get; set; }        
        [DataMember(Order = 1, Name = "from")]
        public string XMLfrom { get; set; }

        [IgnoreDataMember] public DateTime? to { get; set; }
        [DataMember(Order = 2, Name = "to")]
        public string XMLto { get; set; }

        [DataMember (Order = 3)]
        public int team_leader { get; set; }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // Datetime -> XMLstring
            XMLfrom = Helper.DateTimeToXML(from);
            XMLto = Helper.DateTimeToXML(to);
        }

        /// <summary>
        /// Unlike the other requests, the parse calls here get a second argument other than null.
        /// It is yesterday at midnight for from, and today at midnight for to, both in local time
        /// from DateTime.Today.
        /// </summary>
        [OnDeserialized]
        void OnDeserializing(StreamingContext context)
        {
            // XMLstring -> Datetime
            from = Helper.XMLtoDateTime(XMLfrom, DateTime.Today.AddDays(-1));
            to = Helper.XMLtoDateTime(XMLto, DateTime.Today);
        }
    }
}
