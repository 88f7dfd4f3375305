/*
 * Defines the request for changing a password, which carries a required session id and the new
 * password, and a response that adds nothing to the base status members.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IdentityModel.Claims;
using log4net;

namespace TXportalWS
{
    [DataContract]
    public class UpdatePasswordRequest : Request
    {
        [DataMember(Name = "sessionid", IsRequired = true)]
        public string sessionid { get; set; }

        [DataMember(Name = "NewPassword", Order = 1, IsRequired = true)]
        public string NewPassword { get; set; }
    }

	[DataContract]
	public class UpdatePasswordResponse : Response
	{
	}      

}
