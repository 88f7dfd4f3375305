/*
 * Defines the wire contracts for a sessions-info query: a request with a required token, and a
 * response that adds session and connection counts and a list of per-session details to the base
 * status members. Each SessionDetail keeps its login time as a nullable DateTime that is not
 * serialized and mirrors it in a string member that is. Serialization hooks keep the two in step
 * through Helper conversions.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IdentityModel.Claims;
using log4net;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace TXportalWS
{
    [DataContract]
    public class GetSessionsInfoRequest : Request
    {
        [DataMember(Name = "token", IsRequired = true)]
        public string token { get; set; }
    }

    /// <summary>
    /// Class containing the result parameters.
    /// </summary>
    [DataContract]
    public class GetSessionsInfoResponse : Response
    {
        [DataMember(Name = "sessionsCount", Order = 0)]
        public int SessionsCount { get; set; }

        [DataMember(Name = "connectionsCount", Order = 1)]
        public int ConnectionsCount { get; set; }

        /// <summary>
        /// Created inline, so a response built in code starts with an empty list.
        /// DataContractSerializer does not run field initializers when it reads, so a received
        /// response that lacks this element has null here.
        /// </summary>
        [DataMember(Name = "sessionDetails", Order = 2)]
        public ListOfSessionDetail SessionDetails = new ListOfSessionDetail();
    }

    #region Details

    /// <summary>
    /// A list of session details
    /// </summary>
    [CollectionDataContract(Name = "ListOfSessionDetail", ItemName = "SessionDetail", Namespace = "")]
    [KnownType(typeof(SessionDetail))]
    public class ListOfSessionDetail : List<SessionDetail>
    {
    }

    [DataContract(Name = "SessionDetail", Namespace = "")]
    public class SessionDetail
    {
        [DataMember(Name = "id", Order = 0)]
        public string Id { get; set; }

        [DataMember(Name = "username", Order = 1)]
        public string Username { get; set; }

        [DataMember(Name = "connectionID", Order = 2)]
        public string ConnectionId { get; set; }

        [DataMember(Name = "persnr", Order = 3)]
        public int Persnr { get; set; }

        /// <summary>
        /// Kept off the wire. XMlLoginDate carries it and is filled from this value just before
        /// writing.
        /// </summary>
        [IgnoreDataMember]
        public DateTime? LoginDate { get; set; }

        [DataMember(Name = "loginDate", Order = 4)]
        public string XMlLoginDate { get; set; }

        /// <summary>
        /// Runs before the object is written, so the string member follows LoginDate and any value
        /// set directly on XMlLoginDate is overwritten.
        /// </summary>
        [OnSerializing()]
        private void OnSerializing(StreamingContext context)
        {
            XMlLoginDate = Helper.DateTimeToXML(LoginDate);
        }

        /// <summary>
        /// Runs after all members are read and rebuilds LoginDate from the received string through
        /// Helper.
        /// </summary>
        [OnDeserialized()]
        private void OnDeserializing(StreamingContext context)
        {
            LoginDate = Helper.XMLtoDateTime(XMlLoginDate);
        }
    }
    #endregion
}
