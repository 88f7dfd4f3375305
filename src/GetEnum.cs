/*
 * Defines the request and response for fetching one named enumeration. The request names a session
 * and the enumeration, and the response returns its entries as number-and-name pairs in an
 * EnumDetails list.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using log4net;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace TXportalWS
{
    [DataContract(Name = "getTXcloudEnumRequest")]
    public class GetTxcloudEnumRequest : Request
    {
        [DataMember(Name = "sessionID")]
        public String SessionID { get; set; }

        [DataMember(Name = "e_name")]
        public String EnumName { get; set; }
    }

    [DataContract(Name = "getTxcloudEnumResponse")]
    public class GetTxcloudEnumResponse : Response
    {
        /// <summary>
        /// Created inline, so a response built in code starts empty. Clients see only the wire name
        /// EnumDetails.
        /// </summary>
        [DataMember(Name = "EnumDetails", Order = 0)]
        public EnumDetails TimeModelDetails = new EnumDetails();
    }

    #region Details

    [CollectionDataContract(Name = "EnumDetails", ItemName = "EnumDetail", Namespace = "")]
    [KnownType(typeof(EnumDetail))]
    public class EnumDetails : List<EnumDetail>
    {
    }

    [DataContract(Name = "EnumDetail", Namespace = "")]
    public class EnumDetail
    {
        [DataMember(Name = "number", Order = 0)]
        public Int32 Number { get; set; }

        [DataMember(Name = "name", Order = 1)]
        public String Name { get; set; }
    }

    #endregion
}
