/*
 * Reads, edits and deletes time models through a team leader's session against the shared database
 * fixture. xUnit makes a new instance per test, so the constructor logs in afresh each time.
 * Detail fetches one model and fails the test with the service's own statustext if the call is
 * refused. Edits persist in the shared fixture: model 2 is changed and model 3 is deleted by these
 * tests.
 */
using System;
using System.Linq;
using Xunit;

namespace TXportalWS.Tests
{
    [Collection("database")]
    public class TimeModelTests
    {
        readonly DatabaseFixture db;
        readonly string sessionid;

        public TimeModelTests(DatabaseFixture db)
        {
            this.db = db;
            sessionid = db.Login("clara", "clara3");
        }

        /// <summary>
        /// Single requires the answer to hold exactly one model detail for the id.
        /// </summary>
        TimeModelDetail Detail(int modelId)
        {
            var response = db.Service.getTimeModelDetail(new GetTimeModelDetailsRequest { SessionID = sessionid, ModelID = modelId });
            // statustext is the failure message, so a refusal shows the service's reason.
            Assert.True(response.statuscode == 0, response.statustext);
            return response.TimeModelDetails.Single();
        }

        [Fact]
        public void GetTimeModelListAnswersTheModels()
        {
            var response = db.Service.getTimeModelList(new GetTimeModelListRequest { SessionID = sessionid, hash = "h" });

            Assert.Equal(0, response.statuscode);
            Assert.Equal("h", response.hash);
            Assert.Contains(response.TimeModels, m => m.ID == 1 && m.Name == "Gleitzeit Vollzeit");
        }

        [Fact]
        public void GetTimeModelDetailAnswersFramesAndBreaks()
        {
            var model = Detail(1);

            Assert.Equal("Gleitzeit Vollzeit", model.ModelName);
            Assert.Equal(1, model.FrameCheckBegin);
            Assert.Equal(10, model.MaxHoursDay);
            Assert.Equal(0, model.ShortBreak);
            // Frames come back for weekdays 1 then 5. Times are strings on the date 1900-01-01,
            // and an unset second core time is answered as null.
            Assert.Equal(new[] { 1, 5 }, model.Frames.Select(f => f.WeekDay));
            var monday = model.Frames[0];
            Assert.Equal("1900-01-01T06:00:00", monday.FrameBegin);
            Assert.Equal("1900-01-01T20:00:00", monday.FrameEndS);
            Assert.Equal(8, monday.PlanTime);
            Assert.Equal("1900-01-01T15:00:00", monday.CoreTimeEnd2S);
            Assert.Null(model.Frames[1].CoreTimeBegin2S);
            // Breaks keep this order. Their plan times are DateTime values on the same 1900-01-01
            // base, and an unset begin is null.
            Assert.Equal(new[] { 0.5, 0.25 }, model.Breaks.Select(b => b.BreakValue));
            Assert.Equal(6, model.Breaks[0].BreakTreshold);
            Assert.Equal(new DateTime(1900, 1, 1, 12, 30, 0), model.Breaks[0].BreakEndPlan);
            Assert.Null(model.Breaks[1].BreakBeginPlan);
        }

        [Fact]
        public void UpdateTimeModelIsSeenInDetails()
        {
            // The model is read first and sent back whole, so fields not edited here, such as
            // RoundDay 15 checked below, must survive the update.
            var model = Detail(2);
            model.ModelName = "Teilzeit Nachmittag";
            model.FixHoursMonth = 80.25;
            model.Frames[0].FrameBegin = "1900-01-01T12:00:00";
            // The added frame has no Id; after the update it must come back with a non-zero Id.
            model.Frames.Add(new TimeModelFrame { WeekDay = 3, FrameBegin = "1900-01-01T08:00:00", FrameEndS = "1900-01-01T12:00:00", PlanTime = 3.5 });
            model.Breaks.Add(new TimeModelBreak { BreakValue = 0.25, BreakTreshold = 4, TresholdUnder = 1, BreakBeginPlan = new DateTime(1900, 1, 1, 10, 0, 0) });

            var response = db.Service.updateTimeModel(new UpdateTimeModelRequest { SessionID = sessionid, TimeModelData = model, hash = "h" });
            Assert.Equal(0, response.statuscode);
            Assert.Equal("OK", response.statustext);

            var stored = Detail(2);
            Assert.Equal("Teilzeit Nachmittag", stored.ModelName);
            Assert.Equal(80.25, stored.FixHoursMonth);
            Assert.Equal(15, stored.RoundDay);
            // The existing frame stays ahead of the added one in the stored order.
            Assert.Equal(new[] { "1900-01-01T12:00:00", "1900-01-01T08:00:00" }, stored.Frames.Select(f => f.FrameBegin));
            Assert.Equal(3, stored.Frames[1].WeekDay);
            Assert.Equal("1900-01-01T12:00:00", stored.Frames[1].FrameEndS);
            Assert.Equal(3.5, stored.Frames[1].PlanTime);
            Assert.NotEqual(0, stored.Frames[1].Id);
            // Single holds only because model 2 had no breaks before this edit.
            var added = stored.Breaks.Single();
            Assert.Equal(4, added.BreakTreshold);
            Assert.Equal(1, added.TresholdUnder);
            Assert.Equal(new DateTime(1900, 1, 1, 10, 0, 0), added.BreakBeginPlan);
            Assert.Contains(db.Service.getTimeModelList(new GetTimeModelListRequest { SessionID = sessionid }).TimeModels,
                m => m.ID == 2 && m.Name == "Teilzeit Nachmittag");
        }

        [Fact]
        public void DeleteTimeModelRemovesItFromTheList()
        {
            // Model 3 is gone from the shared fixture for the rest of the collection.
            var response = db.Service.deleteTimeModel(new DeleteTimeModelRequest { SessionID = sessionid, ModelID = 3 });

            Assert.Equal(0, response.statuscode);
            Assert.DoesNotContain(db.Service.getTimeModelList(new GetTimeModelListRequest { SessionID = sessionid }).TimeModels, m => m.ID == 3);
        }

        [Fact]
        public void UnknownModelIdIsRefused()
        {
            // An unknown id gets a German message naming the id and an empty, not null, detail
            // list.
            var detail = db.Service.getTimeModelDetail(new GetTimeModelDetailsRequest { SessionID = sessionid, ModelID = 999 });
            Assert.NotEqual(0, detail.statuscode);
            Assert.Equal("Zeitmodell 999 unbekannt.", detail.statustext);
            Assert.Empty(detail.TimeModelDetails);

            // Updating an unknown id is refused with the same message and must not create that
            // model.
            var update = db.Service.updateTimeModel(new UpdateTimeModelRequest { SessionID = sessionid, TimeModelData = new TimeModelDetail { ModelID = 999, ModelName = "Neu" } });
            Assert.Equal("Zeitmodell 999 unbekannt.", update.statustext);
            Assert.DoesNotContain(db.Service.getTimeModelList(new GetTimeModelListRequest { SessionID = sessionid }).TimeModels, m => m.ID == 999);
        }
    }
}
