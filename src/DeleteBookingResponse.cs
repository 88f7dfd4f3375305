using System.Web;

/// <summary>
/// DeleteBooking Response
/// </summary> 
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des DeleteBooking-Response 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "DeleteBookingResponse")]
    public class DeleteBookingResponse : Response
    {
        
    }
}
