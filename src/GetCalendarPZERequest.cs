/*
 * PZE calendar query; all of its members and date callbacks are inherited from GetCalendarRequest.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "GetCalendarPZERequest")]
    public class GetCalendarPZERequest : GetCalendarRequest
    {
    }
}
