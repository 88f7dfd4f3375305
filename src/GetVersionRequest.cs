using System.Web;

/// <summary>
/// GetVersion Request
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des GetVersion-Request 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "GetVersionRequest")]
    public class GetVersionRequest : Request
    {
        /// <summary>
        /// constructor
        /// </summary>
        public GetVersionRequest()
        {
        }
    }
}
