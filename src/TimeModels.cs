/*
 * Defines the contracts for managing time models: listing them by id and name, fetching full
 * details, updating one from a supplied detail record, and deleting one by id. Each request
 * carries a session id. A detail record holds model-wide values plus lists of frames and breaks.
 * Frames and breaks pair nullable DateTime properties, which are not serialized, with string
 * members that are. Breaks convert between the two in serialization hooks, while the frame hooks
 * are empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IdentityModel.Claims;
using System.Data.SqlTypes;

namespace TXportalWS
{
    [DataContract( Name = "UpdateTimeModelRequest" )]
    public class UpdateTimeModelRequest : Request
    {
        /// <summary>
        /// Both members are required, so a message missing either sessionid or timemodel_data fails
        /// to deserialize.
        /// </summary>
        [DataMember( Name = "sessionid", Order = 0, IsRequired = true )]
        public String SessionID { get; set; }

        /// <summary>
        /// Uses the same TimeModelDetail type that the detail query returns, so an edited copy of a
        /// fetched record fits here unchanged.
        /// </summary>
        [DataMember( Name = "timemodel_data", Order = 1, IsRequired = true )]
        public TimeModelDetail TimeModelData { get; set; }
    }

    [DataContract( Name = "UpdateTimeModelResponse" )]
    public class UpdateTimeModelResponse : Response
    {
    }

    [DataContract( Name = "DeleteTimeModelRequest" )]
    public class DeleteTimeModelRequest : Request
    {
        [DataMember( Name = "sessionid", Order = 0, IsRequired = true )]
        public String SessionID { get; set; }

        /// <summary>
        /// Required because an absent Int32 would otherwise deserialize as 0, which cannot be told
        /// apart from a real model id of 0.
        /// </summary>
        [DataMember( Name = "model_id", Order = 1, IsRequired = true )]
        public Int32 ModelID { get; set; }

    }

    [DataContract( Name = "DeleteTimeModelResponse" )]
    public class DeleteTimeModelResponse : Response
    {
    }

    [DataContract( Name = "GetTimeModelListRequest" )]
    public class GetTimeModelListRequest : Request
    {
        [DataMember( Name = "sessionid", Order = 0, IsRequired = true )]
        public String SessionID { get; set; }
    }

    [DataContract( Name = "GetTimeModelListResponse" )]
    public class GetTimeModelListResponse : Response
    {
        /// <summary>
        /// Created inline, so a response built in code starts with an empty list.
        /// </summary>
        [DataMember( Name = "ListOfTimeModel", Order = 0)]
        public ListOfTimeModel TimeModels = new ListOfTimeModel();
    }

    #region Lists

    [CollectionDataContract( Name = "ListOfTimeModel", ItemName = "TimeModel", Namespace = "" )]
    [KnownType( typeof( TimeModel ) )]
    public class ListOfTimeModel : List<TimeModel>
    {
    }

    #endregion

    [DataContract( Name = "TimeModel", Namespace = "" )]
    public class TimeModel
    {
        [DataMember( Name = "model_id", Order = 0 )]
        public Int32 ID { get; set; }

        [DataMember( Name = "model_name", Order = 1 )]
        public String Name { get; set; }
    }

    [DataContract( Name = "GetTimeModelDetailRequest" )]
    public class GetTimeModelDetailsRequest : Request
    {
        [DataMember( Name = "sessionid", Order = 0, IsRequired = true )]
        public String SessionID { get; set; }

        [DataMember( Name = "model_id", Order = 1, IsRequired = true )]
        public Int32 ModelID { get; set; }
    }

    [DataContract( Name = "GetTimeModelDetailResponse" )]
    public class GetTimeModelDetailResponse : Response
    {
        /// <summary>
        /// Returned as a list, even though the request names a single model id.
        /// </summary>
        [DataMember( Name = "TimeModelDetails", Order = 0 )]
        public TimeModelDetails TimeModelDetails = new TimeModelDetails();
    }

    [CollectionDataContract( Name = "TimeModelDetails", ItemName = "TimeModelDetail", Namespace = "" )]
    [KnownType( typeof( TimeModelDetail ) )]
    public class TimeModelDetails : List<TimeModelDetail>
    {
    }

    #region Details

    [DataContract( Name = "TimeModelDetail", Namespace = "" )]
    public class TimeModelDetail
    {
        [DataMember( Name = "model_id", Order = 0 )]
        public Int32 ModelID { get; set; }

        [DataMember( Name = "name", Order = 1 )]
        public String ModelName { get; set; }

        [DataMember( Name = "type", Order = 2 )]
        public Int32 ModelType { get; set; }

        [DataMember( Name = "frame_check_k", Order = 3 )]
        public Int32 FrameCheckBegin { get; set; }

        [DataMember( Name = "frame_check_g", Order = 4 )]
        public Int32 FrameCheckEnd { get; set; }

        [DataMember( Name = "round_day", Order = 5 )]
        public Int32 RoundDay { get; set; }

        /// <summary>
        /// These hour values travel as doubles, so fractional hours such as 7.5 are kept.
        /// </summary>
        [DataMember( Name = "inclusiv_hours_val", Order = 6 )]
        public double InclusivHours { get; set; }

        [DataMember( Name = "inclusiv_type", Order = 7 )]
        public Int32 InclusivType { get; set; }

        [DataMember( Name = "max_hours_zk_val", Order = 8 )]
        public double MaxHoursZK { get; set; }

        [DataMember( Name = "max_hours_day_val", Order = 9 )]
        public double MaxHoursDay { get; set; }

        [DataMember( Name = "fix_hours_month_val", Order = 10 )]
        public double FixHoursMonth { get; set; }

        [DataMember( Name = "short_break", Order = 11 )]
        public Int32 ShortBreak { get; set; }

        /// <summary>
        /// Both lists are created inline so that a record built in code can take Add calls at once.
        /// A record read from the wire without these elements has them null, because the serializer
        /// does not run field initializers.
        /// </summary>
        [DataMember( Name = "ListOfModelFrame", Order = 12 )]
        public ListOfModelFrame Frames = new ListOfModelFrame();

        [DataMember( Name = "ListOfModelBreak", Order = 13 )]
        public ListOfModelBreak Breaks = new ListOfModelBreak();
    }

    [CollectionDataContract( Name = "ListOfModelFrame", ItemName = "ModelFrame", Namespace = "" )]
    [KnownType( typeof( TimeModelFrame ) )]
    public class ListOfModelFrame : List<TimeModelFrame>
    {
    }

    [CollectionDataContract( Name = "ListOfModelBreak", ItemName = "ModelBreak", Namespace = "" )]
    [KnownType( typeof( TimeModelBreak ) )]
    public class ListOfModelBreak : List<TimeModelBreak>
    {
    }

    [DataContract( Name = "ModelFrame", Namespace = "" )]
    public class TimeModelFrame
    {
        [DataMember( Name = "id", Order = 0 )]
        public Int32 Id { get; set; }

        [DataMember( Name = "weekday", Order = 1 )]
        public Int32 WeekDay { get; set; }

        /// <summary>
        /// Unlike the other times, frame_begin has no DateTime partner and is exchanged only as
        /// text.
        /// </summary>
        [DataMember( Name = "frame_begin", Order = 2 )]
        public String FrameBegin { get; set; }

        /// <summary>
        /// Not serialized; FrameEndS carries the value on the wire. The hooks below never copy
        /// between the two, so right after deserialization this is null.
        /// </summary>
        [IgnoreDataMember]
        public DateTime? FrameEnd { get; set; }

        [DataMember( Name = "frame_end", Order = 3 )]
        public String FrameEndS { get; set; }

        [DataMember( Name = "plan_time", Order = 4 )]
        public double PlanTime { get; set; }

        [IgnoreDataMember]
        public DateTime? CoreTimeBegin1 { get; set; }

        [DataMember( Name = "coretime1_begin", Order = 5 )]
        public String CoreTimeBegin1S { get; set; }

        [IgnoreDataMember]
        public DateTime? CoreTimeEnd1 { get; set; }

        [DataMember( Name = "coretime1_end", Order = 6 )]
        public String CoreTimeEnd1S { get; set; }

        [IgnoreDataMember]
        public DateTime? CoreTimeBegin2 { get; set; }

        [DataMember( Name = "coretime2_begin", Order = 7 )]
        public String CoreTimeBegin2S { get; set; }

        [IgnoreDataMember]
        public DateTime? CoreTimeEnd2 { get; set; }

        [DataMember( Name = "coretime2_end", Order = 8 )]
        public String CoreTimeEnd2S { get; set; }

        /// <summary>
        /// Empty, so the string members are sent exactly as set and the DateTime properties play no
        /// part in serialization.
        /// </summary>
        [OnSerializing()]
        private void OnSerializing(StreamingContext context)
        {
        }

        [OnDeserialized()]
        private void OnDeserializing(StreamingContext context)
        {
        }
    }

	/// <summary>
	/// Unlike TimeModelFrame, this type converts its plan times in hooks, so the DateTime
	/// properties are the ones to set before sending.
	/// </summary>
	[DataContract(Name = "TimeModelBreak", Namespace = "")]
	public class TimeModelBreak
	{
        [DataMember( Name = "id", Order = 0 )]
        public Int32 ID { get; set; }

        [DataMember( Name = "break_val", Order = 1 )]
        public double BreakValue { get; set; }

        [DataMember( Name = "break_treshold_val", Order = 2 )]
        public double BreakTreshold { get; set; }

        [DataMember( Name = "break_treshold_under", Order = 3 )]
        public Int32 TresholdUnder { get; set; }

        [IgnoreDataMember]
        public DateTime? BreakBeginPlan { get; set; }

        [DataMember( Name = "break_begin_plan", Order = 4 )]
        public String BreakBeginPlanS { get; set; }

        [IgnoreDataMember]
        public DateTime? BreakEndPlan { get; set; }

        [DataMember( Name = "break_end_plan", Order = 5 )]
        public String BreakEndPlanS { get; set; }

        [OnSerializing()]
        private void OnSerializing(StreamingContext context)
        {
            // Runs just before writing and overwrites the string members. A value set only on
            // BreakBeginPlanS or BreakEndPlanS is therefore lost.
            BreakBeginPlanS = Helper.DateTimeToXML( BreakBeginPlan );
            BreakEndPlanS = Helper.DateTimeToXML( BreakEndPlan );
        }

        [OnDeserialized()]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs after all members are read and rebuilds both DateTime properties from the
            // received strings through Helper.
            BreakBeginPlan = Helper.XMLtoDateTime( BreakBeginPlanS );
            BreakEndPlan = Helper.XMLtoDateTime( BreakEndPlanS );
        }
	}

    #endregion
}
