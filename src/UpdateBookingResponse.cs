using System.Web;

/// <summary>
/// UpdateBooking Response
/// </summary> 
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des UpdateBooking-Response 
    /// </summary> 
    [System.Runtime.Serialization.DataContractAttribute(Name = "UpdateBookingResponse")]
    public class UpdateBookingResponse : Response
    {
    }
}
