/*
 * Runs SharingConnector.ProcessPushData and two PublicSpeakerSharingViewModel paths against an
 * in-memory test data object. Each test starts from CreateDataObject. The push tests give the
 * connector a Connected status, set access levels, set timestamps to 5, and then check which
 * timestamps the push renewed. The request tests fill requests and weekend schedules, then either
 * call the private schedule builder by reflection or run SendOutgoingRequestCommand and inspect
 * the request object the view model was given.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// SharingConnector.ProcessPushData (the old sharing server's push, which CongregationSharingViewModel runs when sharing is
    /// enabled). The connector is not signed in (no Firestore database), so
    /// PushSharedData sends nothing: what is tested is which shared data lists are pushed, seen in their renewed local timestamps.
    /// And the new request that PublicSpeakerSharingViewModel hands its connector (a request the connector sends is kept
    /// through the WPF dispatcher, which does not run here: this one names no congregations, and the connector refuses it).
    /// </summary>
    public class SharingViewModelsTests
    {
        /// <summary>
        /// Common starting point for every test here: the shared test data with the two push texts
        /// set to fixed values.
        /// </summary>
        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();

            dataObject.ProgramUI.PushData = "Push data";
            dataObject.ProgramUI.PushDataMessage2 = "";
            return dataObject;
        }

        private static SharingConnector CreateConnector(JWSchedulerDataObject dataObject)
        {
            // The status is set by hand; no sign-in happens.
            return new SharingConnector(dataObject) { SharingStatus = SharingStatusTypes.Connected };
        }

        [Fact]
        public async Task ProcessPushData_OneType_RenewsOnlyThatListsTimestamp()
        {
            var dataObject = CreateDataObject();
            dataObject.UserAccess.CongregationSharingAccess = ViewAccessTypes.Edit;
            dataObject.UserAccess.PersonInformationAccess = ViewAccessTypes.Edit;
            // The value 5 is far below any timestamp a push writes, so a renewed list is plain to
            // see.
            dataObject.DataTimestamps.CongregationTimestamp = 5;
            dataObject.DataTimestamps.CongregationAppTimestamp = 5;
            dataObject.DataTimestamps.PersonsTimestamp = 5;

            // Passing false pushes only the Congregation list, not all data.
            await CreateConnector(dataObject).ProcessPushData(SharedDataTypes.Congregation, false);

            // Timestamps are yyyyMMddHHmmss numbers in UTC, so the value for one minute before the
            // check is a lower bound that a fresh push stamp passes and 5 does not.
            Assert.True(dataObject.DataTimestamps.CongregationTimestamp >= long.Parse(DateTime.UtcNow.AddMinutes(-1).ToString("yyyyMMddHHmmss")));
            // This one stays 5 even though the user may edit the data, because only one type was
            // asked for.
            Assert.Equal(5, dataObject.DataTimestamps.CongregationAppTimestamp);
            Assert.Equal(5, dataObject.DataTimestamps.PersonsTimestamp);
        }

        [Fact]
        public async Task ProcessPushData_AllData_PushesEveryListTheUserMayEditAndNoOther()
        {
            var dataObject = CreateDataObject();
            dataObject.UserAccess.CongregationSharingAccess = ViewAccessTypes.Edit;
            dataObject.UserAccess.PersonInformationAccess = ViewAccessTypes.Edit;
            // With view access only, the all-data push skips territories, so their timestamp stays
            // 5.
            dataObject.UserAccess.TerritoriesAccess = ViewAccessTypes.View;
            dataObject.DataTimestamps.CongregationAppTimestamp = 5;
            dataObject.DataTimestamps.PersonsTimestamp = 5;
            dataObject.DataTimestamps.CongregationTerritoryTimestamp = 5;

            // Passing true asks for all data; which lists are pushed depends on the access levels
            // set above.
            await CreateConnector(dataObject).ProcessPushData(SharedDataTypes.Congregation, true);

            Assert.NotEqual(5, dataObject.DataTimestamps.CongregationAppTimestamp);
            Assert.NotEqual(5, dataObject.DataTimestamps.PersonsTimestamp);
            Assert.Equal(5, dataObject.DataTimestamps.CongregationTerritoryTimestamp);
        }

        [Fact]
        public void RequestWeeks_ShowAnOutgoingRequestOnTheWeekItAsksFor_AndNoRequestReceived()
        {
            var dataObject = CreateDataObject();
            // Our congregation ID; the requests below use it as requester or as requested, which
            // tells an outgoing request from an incoming one.
            dataObject.Congregation.ID = "111-222-333";
            dataObject.PublicSpeakerCongregations.Add(new PublicSpeakerCongregation { ID = "444-555-666", Name = "Other" });
            // Moves to the first Saturday on or after a month from today, so the week lies in the
            // future; starting on a Wednesday, for example, it moves three days forward.
            DateTime asked = DateTime.UtcNow.Date.AddMonths(1);
            while (asked.DayOfWeek != DayOfWeek.Saturday)
            {
                asked = asked.AddDays(1);
            }
            // One week later, the week the other congregation asks of us.
            DateTime askedOfUs = asked.AddDays(7);
            // Both weeks get a weekend schedule, so each has an entry to look for in the built
            // schedule.
            dataObject.WeekendMeetingSchedules = new ObservableCollection<WeekendMeetingSchedule> { new WeekendMeetingSchedule { Date = asked }, new WeekendMeetingSchedule { Date = askedOfUs } };
            // sent today, asking the other congregation for a speaker; and one the other congregation sent us
            dataObject.PublicSpeakerRequests.Add(new PublicSpeakerRequest { ID = 1, Date = DateTime.Now, RequesterCongregationID = "111-222-333", RequestedCongregationID = "444-555-666", RequestStatus = PublicSpeakerRequestStatuses.NewRequest, RequestedDates = new ObservableCollection<DateTime> { asked } });
            dataObject.PublicSpeakerRequests.Add(new PublicSpeakerRequest { ID = 2, Date = DateTime.Now, RequesterCongregationID = "444-555-666", RequestedCongregationID = "111-222-333", RequestStatus = PublicSpeakerRequestStatuses.NewRequest, RequestedDates = new ObservableCollection<DateTime> { askedOfUs } });
            var viewModel = new PublicSpeakerSharingViewModel(dataObject);

            // The private method builds PublicTalkIncomingSchedule; it is called directly rather
            // than through the view model's commands.
            typeof(PublicSpeakerSharingViewModel).GetMethod("ProcessSetLimitedPublicTalkIncomingSchedule", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewModel, null);

            // Our outgoing request marks its week with the other congregation's name and the
            // request's status.
            DisplayWeekendSchedule week = Assert.Single(viewModel.PublicTalkIncomingSchedule, x => x.Date == asked);
            Assert.Equal(("Other", PublicSpeakerRequestStatuses.NewRequest), (week.Congregation, week.PublicSpeakerSharingRequestStatus));
            week = Assert.Single(viewModel.PublicTalkIncomingSchedule, x => x.Date == askedOfUs);
            // The request sent to us leaves its week blank and NotRequested: only requests we send
            // show here.
            Assert.Equal(("", PublicSpeakerRequestStatuses.NotRequested), (week.Congregation, week.PublicSpeakerSharingRequestStatus));
        }

        [Fact]
        public void SendOutgoingRequest_SpeakerAndOutlineChosenInTheDialog_AreInTheRequestSent()
        {
            var dataObject = CreateDataObject();
            // Each status gets a display text, here the enum's own names.
            dataObject.CongregationLanguageUI.PublicSpeakerRequestStatuses = Enum.GetNames(typeof(PublicSpeakerRequestStatuses)).ToList();
            // This is the connector the view model hands the request to; with no congregations
            // named it refuses the send, which does not stop the request from being filled.
            dataObject.PublicSpeakerSharingConnector = new PublicSpeakerSharingConnector(dataObject);
            var request = new PublicSpeakerRequest { ID = 1, RequestStatus = PublicSpeakerRequestStatuses.NewRequest };
            // The view model edits this same request object, so the test reads the result from it.
            var viewModel = new PublicSpeakerSharingViewModel(dataObject) { NewEditOutgoingPublicSpeakerRequest = request };

            // The new request dialog: a speaker the request does not list, one of his outlines, OK.
            viewModel.SelectedPublicSpeaker = new Person { CongregationID = "444-555-666", PersonID = 7 };
            viewModel.SelectedOutline = new Outline { Number = 12 };
            // Adds the chosen speaker and outline to the request before handing it on.
            viewModel.SendOutgoingRequestCommand.Execute(null);

            PublicSpeakerRequestSpeakerAndOutlinePair requested = Assert.Single(request.RequestedSpeakersAndOutlines);
            // The speaker ID joins the congregation ID and the person ID with a dash: 444-555-666
            // and 7 give 444-555-666-7.
            Assert.Equal("444-555-666-7", requested.SpeakerID);
            // Only the chosen outline number, 12, is listed for that speaker.
            Assert.Equal(new[] { 12 }, requested.Outlines);
        }
    }
}
