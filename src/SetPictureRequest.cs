using System;
using System.IO;
using System.Web;

/// <summary>
/// SetPicture Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Ablageanforderung eines Photos mit zusaetzlichen Metainformationen
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "SetPictureRequest")]
    public class SetPictureRequest : Request
    {        

        /// <summary>
        /// id einer aktiven Session
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string sessionid { get; set; }
                
        /// <summary>
        /// Bild im base64 kodierten Bildformat
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string picData { get; set; }

        /// <summary>
        /// Typ des Bildes. zulaessig sind 'JPEG'. 'GIF', 'PNG'
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string picType { get; set; }

        /// <summary>
        /// von der App festgelegter Dateiname
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string filename { get; set; }

        /// <summary>
        /// im Bild gesetztes Metadatum
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? metaDate { get; set; }

        /// <summary>
        /// Wire form of metaDate. It is the only member with an explicit Order, so it is written
        /// after the other members.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "metaDate", Order = 4)]
        public string XMLmetaDate { get; set; }

        /// <summary>
        /// im Bild gesetzter Info-Text
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public string metaType { get; set; }

        /// <summary>
        /// im Bild gesetzte GPS-Daten 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public string metaGPS { get; set; }

        /// <summary>
        /// im Bild gesetzte Hashwert der Metadaten als SHA111-String
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string metaHash { get; set; }


        /// <summary>
        /// Base64-kodiertes PDF-File
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string pdfData { get; set; }

        /// <summary>
        /// metaDate is copied into its wire string just before writing.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
         {
            XMLmetaDate = Helper.DateTimeToXML(metaDate);
        }       

        /// <summary>
        /// metaDate is rebuilt from the received string after reading; it stays null until then.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            metaDate = Helper.XMLtoDateTime(XMLmetaDate);
        }
    }
}
