/*
 * Response contract for error logging; it adds no members to Response.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;

namespace TXportalWS
{
    [DataContract(Name = "LogErrorResponse")]
    public class LogErrorResponse : Response
    {
    }
}
