using System.Web;

/// <summary>
/// GetInfocenter Request
/// </summary> 
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des GetInfocenter-Request 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "GetInfocenterRequest")]
    public class GetInfocenterRequest : Request
    {
        /// <summary>
        /// id einer aktiven Session
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public string sessionid { get; set; }
    }
}
