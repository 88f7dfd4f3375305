/*
 * BDE calendar query; its members and date callbacks come from GetCalendarRequest.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "GetCalendarBDERequest")]
    public class GetCalendarBDERequest : GetCalendarRequest
    {
    }
}
