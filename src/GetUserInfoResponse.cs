/*
 * Response contract returning user info records inside ListOfUserInfo, one UserInfo element each.
 * Before serialization, each record turns empty name, user_info and status strings into null.
 * Those members are required and nulls are still written, so an empty value goes out as a nil
 * element rather than an empty one.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Xml.Serialization;

namespace TXportalWS
{
    [DataContract(Name = "GetUserInfoResponse")]
    public class GetUserInfoResponse : Response
    {        
        [DataMember(Name = "ListOfUserInfo", Order = 0)]
        public ListOfUserInfo UserInfo = new ListOfUserInfo(); 
    }


    [CollectionDataContract(Name = "ListOfUserInfo", ItemName = "UserInfo", Namespace = "")]
    [KnownType(typeof(UserInfo))]

    public class ListOfUserInfo : List<UserInfo>
    {
    }

    [DataContract(Name = "UserInfo", Namespace = "")]
    public class UserInfo
    {
        [DataMember(Name = "personalnummer", Order = 0, IsRequired = true)]
        public int personalnummer { get; set; }

        [DataMember(Name = "name", Order = 1, IsRequired = true)]
        public string name { get; set; }

        [DataMember(Name = "user_info", Order = 2, IsRequired = true)]
        public string user_info { get; set; }

        [DataMember(Name = "status", Order = 3, IsRequired = true)]
        public string status { get; set; }

        /// <summary>
        /// This is optional and reads as 0 when absent on input.
        /// </summary>
        [DataMember(Name = "fs_control", Order = 4)]
        public int fs_control { get; set; }

        /// <summary>
        /// The change is made on the object itself, so after serializing, these properties read
        /// null where they held empty strings.
        /// </summary>
        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            if (name == "")
                name = null;
            if (user_info == "")
                user_info = null;
            if (status == "")
                status = null;
        }

        [OnDeserialized]
        void OnDeserializing(StreamingContext context)        
        {        
        }
    }
}
