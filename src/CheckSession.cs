using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IdentityModel.Claims;
using log4net;
using System.Data.SqlTypes;

namespace TXportalWS
{
	/// <summary>
	/// Parameter object for the request.
	/// </summary>
	[DataContract]
	public class CheckSessionRequest : Request
	{
		/// <summary>
		/// The XML doc comment sits below the attribute, so the compiler does not attach it to the
		/// property as documentation.
		/// </summary>
		[DataMember(Name = "sessionid", IsRequired = true)]
		/// <summary>
		/// Session id
		/// </summary>
		public string sessionid { get; set; }                
	}

    /// <summary>
    /// Class containing the result parameters.
    /// </summary>
    [DataContract]
    public class CheckSessionResponse : Response
    {       
    }    
}
