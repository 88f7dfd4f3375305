using System;
using System.Web;

/// <summary>
/// GetVersion Response
/// </summary> 
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des GetVersion-Response 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "GetVersionResponse")]
    public class GetVersionResponse : Response
    {
        /// <summary>
        /// Versionstring
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Version", Order = 0)]
        public string Version { get; set; }
    }
}
