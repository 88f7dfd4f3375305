using System.Drawing.Imaging;
using System.Web;

/// <summary>
/// SetPicture Response
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// Die Struktur des SetPicture-Response 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public class SetPictureResponse : Response
    {

    }
}
