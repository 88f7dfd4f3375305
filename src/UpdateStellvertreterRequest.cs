/*
 * Request contract carrying a required session id and a required active int.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract]    
    public class UpdateStellvertreterRequest : Request
    {
        /// <summary>
        /// With no Order set, sessionid is written before active, which has Order 1.
        /// </summary>
        [DataMember(Name = "sessionid", IsRequired = true)]
        public string sessionid { get; set; }

        [DataMember(Name = "active", Order = 1, IsRequired = true)]
        public int active { get; set; }
    }
}
