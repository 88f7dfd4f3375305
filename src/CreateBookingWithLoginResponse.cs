using System.Web;

/// <summary>
/// CreateBookingWithLogin Response
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Struktur des CcreateBookingWithLogin-Response 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateBookingWithLoginResponse")]
    public class CreateBookingWithLoginResponse : Response
    {
        
    }
}
