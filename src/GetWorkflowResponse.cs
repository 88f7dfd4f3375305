/*
 * Response contract for the workflow query, returning Workflow records inside ListOfWorkflow. Each
 * record carries ids, texts and a von/bis range. The nullable dates are skipped by the serializer,
 * converted to the von and bis strings before writing, and converted back after reading. Element
 * order comes from the Order values, not from where members appear in the class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{    
    public class GetWorkflowResponse : Response
    {        
        /// <summary>
        /// This is empty for new instances, and null after deserialization when ListOfWorkflow is
        /// absent.
        /// </summary>
        [DataMember(Name = "ListOfWorkflow", Order = 0)]
        public ListOfWorkflow Workflows = new ListOfWorkflow();
    }

    [CollectionDataContract(Name = "ListOfWorkflow", ItemName = "Workflow", Namespace = "")]
    [KnownType(typeof(Workflow))]
    
    public class ListOfWorkflow : List<Workflow>
    {
    }

    [DataContract(Name = "Workflow", Namespace = "")]
    public class Workflow
    {
        /// <summary>
        /// Order starts at 1 here. Only the relative order matters, so id is still the first
        /// element.
        /// </summary>
        [DataMember(Order = 1)]
        public int id { get; set; }

        [DataMember(Order = 2)]
        public string art { get; set; }

        [DataMember(Order = 3)]
        public string typ { get; set; }

        [DataMember(Order = 4)]
        public int Status { get; set; }

        [DataMember(Order = 5)]
        public string NotizAntragssteller { get; set; }

        [DataMember(Order = 6)]
        public string NotizAntragsbearbeiter { get; set; }

        [DataMember(Order = 7)]
        public string Name { get; set; }

        [DataMember(Order = 8)]
        public int Eigener { get; set; }

        [IgnoreDataMember] public DateTime? von { get; set; }
        [DataMember(Order = 9, Name = "von")]
        public string XMLvon { get; set; }

        [IgnoreDataMember] public DateTime? bis { get; set; }
        [DataMember(Order = 10, Name = "bis")]
        public string XMLbis { get; set; }       

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // Datetime -> XMLString
            XMLvon = Helper.DateTimeToXML(von);
            XMLbis = Helper.DateTimeToXML(bis);
        }

        [OnDeserialized]
        void OnDeserializing(StreamingContext context)
        {
            // XMLString -> Datetime
            von = Helper.XMLtoDateTime(XMLvon, null);
            bis = Helper.XMLtoDateTime(XMLbis, null);
        }

        /// <summary>
        /// These are declared after the callbacks but still serialize last because of Order 11 to
        /// 13. InfoLong travels as info.
        /// </summary>
        [DataMember(Order = 11)]
        public string Typname { get; set; }

        [DataMember(Order = 12)]
        public string Bearbeiter { get; set; }

        [DataMember(Name ="info", Order = 13)]
        public string InfoLong { get; set; }
    }
}
