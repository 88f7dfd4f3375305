using System.Web;
using System.Runtime.Serialization;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Web;
using log4net;
using System.Security.Cryptography;

namespace TXportalWS
{
	/// <summary>
	/// The XML doc comment sits below the attribute, so the compiler does not attach it to the
	/// class as documentation.
	/// </summary>
	[DataContract(Name = "Request")]
    /// <summary>
    /// Base class for all requests looking at the session.
    /// </summary>
	public class Request
	{
        /// <summary>
        /// The hash over specific fields.
        /// </summary>
		[DataMember(Name = "hash", IsRequired = false)]
		public string hash { get; set; }

        /// <summary>
        /// The client session id.
        /// </summary>
		[DataMember(Name = "iun", IsRequired = false)]
		public string iun { get; set; }

        /// <summary>
        /// Bytes per second.
        /// </summary>
        [DataMember(Name = "connectionspeed", IsRequired = false)]
        public string connectionspeed { get; set; }

        /// <summary>
        /// This member is optional like the others here, so older clients that leave it out still
        /// deserialize.
        /// </summary>
        [DataMember( Name = "app_version", IsRequired = false )]
        public string AppVersion { get; set; }
	}
}
