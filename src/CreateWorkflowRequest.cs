/*
 * Request contract for creating a workflow entry. The nullable von and bis dates are skipped by
 * the serializer. A callback before writing turns them into the strings sent as von and bis, and a
 * callback after reading parses those strings back into the dates.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "CreateWorkflowRequest")]
    public class CreateWorkflowRequest : Request
    {
        /// <summary>
        /// No member sets Order, so elements follow the alphabetical order of their names, for
        /// example Art before BuchungsId. If a required element is missing on input,
        /// deserialization fails.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string sessionid { get; set; }

        [DataMember(IsRequired = true)]
        public string Art { get; set; }

        [DataMember(IsRequired = true)]
        public string Typ { get; set; }

        [DataMember]
        public string TypNeu { get; set; }

        /// <summary>
        /// This int is optional, so it stays 0 when the element is absent.
        /// </summary>
        [DataMember]
        public int BuchungsId { get; set; }

        [IgnoreDataMember] public DateTime? von { get; set; }
        [DataMember(Name = "von")]
        public string XMLvon { get; set; }

        [IgnoreDataMember] public DateTime? bis { get; set; }
        [DataMember(Name = "bis")]
        public string XMLbis { get; set; }

        [DataMember]
        public string Notiz { get; set; }

        [DataMember(Name = "kst_nummer")]
        public int KstNummer { get; set; }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // Datetime -> XMLstring            
            XMLbis = Helper.DateTimeToXML(bis);
            XMLvon = Helper.DateTimeToXML(von);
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
