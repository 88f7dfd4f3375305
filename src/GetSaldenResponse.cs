/*
 * Response contract holding a list of Salden entries, each with wert and konto strings and a
 * Kontodatum date. The date is kept as a nullable DateTime that the serializer skips. Callbacks on
 * each entry convert it to the string sent as Kontodatum before writing, and back after reading.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{
    [DataContract(Name = "GetSaldenResponse")]
    public class GetSaldenResponse : Response
    {
         /// <summary>
         /// This is an empty list for new instances; an absent ListOfSalden element leaves it null
         /// after deserialization.
         /// </summary>
         [DataMember(Name ="ListOfSalden", Order = 0)]
        public ListOfSalden salden = new ListOfSalden();        
    }
    
    [CollectionDataContract(Name = "ListOfSalden", ItemName = "Salden", Namespace = "")]
    [KnownType(typeof(Salden))]
    public class ListOfSalden : List<Salden>
    {
    }

    [DataContract(Name = "Salden", Namespace = "")]
    public class Salden
    {
        /// <summary>
        /// Neither string is required, so a missing element leaves it null.
        /// </summary>
        [DataMember(Name = "wert", Order = 0)]
        public string wert { get; set; }

        [DataMember(Name = "konto", Order = 1)]
        public string konto { get; set; }

        [IgnoreDataMember] public DateTime? Kontodatum { get; set; }
        [DataMember(Order = 2, Name = "Kontodatum")]
        public string XMLKontodatum { get; set; }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            XMLKontodatum = Helper.DateTimeToXML(Kontodatum);
        }

        [OnDeserialized]
        void OnDeserializing(StreamingContext context)
        {
            Kontodatum = Helper.XMLtoDateTime(XMLKontodatum, null);
        }
    }    
}
