using System.Web;

/// <summary>
/// SetBookPeriod Response
/// </summary>
namespace TXportalWS
{
    /// <summary>
    /// struktur des SetBookPeriod Response
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "SetBookPeriodResponse")]
    public class SetBookPeriodResponse : Response
    {
        
    }
}
