using System.Web;

/// <summary>
/// GetWfCalendar Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Liefert die für den gerufenen Web Service freigegebenen Teamleader-Kalender-Einträge.
    /// Gleichzeitig wird auch der eigene Kalender zurückgegeben.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "GetWfCalendarRequest")]
    public class GetWfCalendarRequest : Request
    {
        /// <summary>
        /// id einer aktiven Session
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired=true)]
        public string sessionid { get; set; } 

        /// <summary>
        /// 4-stelliges Jahr
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = true)]
        public int full_year { get; set; }
        
        /// <summary>
        /// optional, Personalnummer eines Teamleiters.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int team_leader { get; set; }
    }
}
