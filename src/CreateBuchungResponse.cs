using System.Web;
using System.Drawing.Imaging;

/// <summary>
/// CreateBooking Response
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des CreateBuchung-Response 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateBuchungResponse")]
    public class CreateBuchungResponse : Response
    {
    }
}
