/*
 * Request contract reporting an error with e_message, e_spec, a date and e_stack, all optional and
 * with no session id. The nullable e_date is skipped by the serializer. Callbacks copy it into the
 * string sent as e_date and parse it back after reading.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "LogErrorRequest")]
    public class LogErrorRequest : Request
    {
        [DataMember(Name = "e_message", Order = 0, IsRequired = false)]
        public string e_message { get; set; }

        [DataMember(Name = "e_spec", Order = 1, IsRequired = false)]
        public string e_spec { get; set; }

        [IgnoreDataMember] public DateTime? e_date { get; set; }

        /// <summary>
        /// The C# name is XMLdate and the wire name is e_date; Order 2 places it third.
        /// </summary>
        [DataMember(Order = 2, Name = "e_date", IsRequired = false)]
        public string XMLdate { get; set; }

        [DataMember(Order = 3, Name = "e_stack", IsRequired = false)]
        public string e_stack { get; set; }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // Datetime -> XMLstring
            XMLdate = Helper.DateTimeToXML(e_date);
        }

        [OnDeserialized]
        void OnDeserializing(StreamingContext context)
        {
            // XMLstring -> Datetime
            e_date = Helper.XMLtoDateTime(XMLdate, null);
        }

    }
}
