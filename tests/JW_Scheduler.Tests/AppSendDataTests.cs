/*
 * xUnit tests for sending congregation data to the app, run against a folder-backed Firestore
 * chosen through an environment variable. Each test builds a data object with a fresh congregation
 * ID, gives an AppConnector its db by reflection instead of calling Connect, sends, then opens the
 * written document with a second FirestoreDb and reverses the encryption with the matching key.
 * Other tests call AppObjectCreator directly or drive a view model command through reflection, and
 * one leaves db unset to check the error path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Google.Cloud.Firestore;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The send of the congregation's data to the app (AppSendDataViewModel -> AppConnector.UpdateCongregationObject) through the
    /// Firestore stand-in, which keeps each document as a JSON file in the folder named by NW_FIRESTORE_FOLDER. The documents are
    /// read back through a second FirestoreDb on the same folder and each field is decrypted with the congregation's app key.
    /// The data object is made without its constructor (WPF DispatcherTimers), as in FileReaderWriterTests.
    /// </summary>
    public class AppSendDataTests
    {
        /// <summary>
        /// The writer and the reader both use this project ID, so they see the same documents.
        /// </summary>
        private const string ProjectID = "nw-test-project";

        // One fresh folder for the stand-in, set once (the variable is the process's); each test has its own congregation ID.
        static AppSendDataTests()
        {
            // ToString("N") writes the GUID as 32 hex digits with no hyphens, which keeps the
            // folder name plain.
            Environment.SetEnvironmentVariable("NW_FIRESTORE_FOLDER", Path.Combine(Path.GetTempPath(), "nw-firestore-tests-" + Guid.NewGuid().ToString("N")));
        }

        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();

            // The ID is hashed into the document path that ReadCongregationObject reads, so a
            // fresh ID gives each test its own document.
            dataObject.Congregation.ID = "CONG-" + Guid.NewGuid().ToString("N");
            dataObject.Settings.CongregationPIN = "482913";
            return dataObject;
        }

        /// <summary>An AppConnector of the data object, connected to the stand-in (its db is set as Connect would).</summary>
        private static AppConnector Connect(JWSchedulerDataObject dataObject)
        {
            var appConnector = new AppConnector(dataObject);
            // Connect would normally set the private db field; here the field is found by name and
            // set directly, so renaming that field makes these tests fail at run time.
            typeof(AppConnector).GetField("db", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(appConnector, FirestoreDb.Create(ProjectID, null));
            return appConnector;
        }

        private static Dictionary<string, object> ReadCongregationObject(JWSchedulerDataObject dataObject)
        {
            // GetCongregationIDHash is reached by reflection with both public and non-public
            // flags, so the lookup works whatever its access level is.
            string hash = (string)typeof(HelperMethods).GetMethod("GetCongregationIDHash", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                                                       .Invoke(null, new object[] { dataObject.Congregation.ID });
            // The document lives at c/{hash}/cO/data. .Result blocks until the read is done, and
            // the assert fails the test early if nothing was written.
            DocumentSnapshot snapshot = FirestoreDb.Create(ProjectID, null).Collection("c").Document(hash).Collection("cO").Document("data").GetSnapshotAsync().Result;
            Assert.True(snapshot.Exists);
            return snapshot.ToDictionary();
        }

        private static JToken Decrypt(JWSchedulerDataObject dataObject, object field)
        {
            // Reverses the send in order: decrypt with the congregation key, gunzip, then parse
            // the JSON.
            return JToken.Parse(StringCompressor.DecompressGZip(StringCipher.DecryptAppDataLight((string)field, dataObject.AppCongregationDataKey)));
        }

        /// <summary>
        /// Passed in place of each list of weeks when no week should be sent.
        /// </summary>
        private static readonly List<(DateTime WeekOf, int OtherID)> None = new List<(DateTime WeekOf, int OtherID)>();

        [Fact]
        public async Task UpdateCongregationObject_WritesTheAskedKinds_EncryptedWithTheCongregationKey()
        {
            var dataObject = CreateDataObject();
            // Announcement 2 is deleted, and event 8 lies in the past without SendToApp, so only
            // the first of each is expected in the app data.
            dataObject.CongregationAnnouncements = new ObservableCollection<CongregationAnnouncement>
            {
                new CongregationAnnouncement { ID = 1, Title = "Hall cleaning", Announcement = "Saturday at nine", SendToApp = true },
                new CongregationAnnouncement { ID = 2, Title = "Old news", Deleted = true },
            };
            dataObject.CongregationEvents = new ObservableCollection<CongregationEvent>
            {
                new CongregationEvent { ID = 7, Name = "Circuit assembly", Type = EventTypes.Assembly, StartDate = DateTime.Now.AddDays(10), SendToApp = true },
                new CongregationEvent { ID = 8, Name = "Memorial last year", Type = EventTypes.Memorial, StartDate = DateTime.Now.AddDays(-200) },
            };
            var appConnector = Connect(dataObject);

            // Only the second and third flags are true here; the next test shows that the second
            // writes iB1 and the third writes cE1.
            await appConnector.UpdateCongregationObject(false, true, true, None, None, None, None, false, false, new List<Duty>());

            Assert.Equal(AppStatus.Connected, appConnector.AppStatus);
            var document = ReadCongregationObject(dataObject);
            // Kinds that were not asked for must not appear as fields at all.
            Assert.False(document.ContainsKey("cI1"));
            Assert.False(document.ContainsKey("fSS1"));

            JToken informationBoard = Decrypt(dataObject, document["iB1"]);
            Assert.Equal(new[] { "Hall cleaning" }, informationBoard["cA"].Select(x => (string)x["a"]).ToArray());
            Assert.Equal("Saturday at nine", (string)informationBoard["cA"][0]["b"]);

            JToken events = Decrypt(dataObject, document["cE1"]);
            Assert.Equal(new[] { "Circuit assembly" }, events.Select(x => (string)x["b"]).ToArray());

            // the app key is the congregation's: another PIN does not open the data
            Assert.ThrowsAny<Exception>(() => StringCompressor.DecompressGZip(StringCipher.DecryptAppDataLight((string)document["iB1"], "another key")));
        }

        [Fact]
        public async Task UpdateCongregationObject_MergesIntoTheDocument_KeepingTheKindsNotSent()
        {
            var dataObject = CreateDataObject();
            dataObject.CongregationAnnouncements = new ObservableCollection<CongregationAnnouncement>
            {
                new CongregationAnnouncement { ID = 1, Title = "First" },
            };
            var appConnector = Connect(dataObject);

            // The first send writes only iB1; the events added afterwards are then sent alone by
            // the second call.
            await appConnector.UpdateCongregationObject(false, true, false, None, None, None, None, false, false, new List<Duty>());
            dataObject.CongregationEvents = new ObservableCollection<CongregationEvent>
            {
                new CongregationEvent { ID = 3, Name = "Special talk", Type = EventTypes.Other, StartDate = DateTime.Now.AddDays(3) },
            };
            await appConnector.UpdateCongregationObject(false, false, true, None, None, None, None, false, false, new List<Duty>());

            var document = ReadCongregationObject(dataObject);
            // iB1 from the first call still decrypts after the second call, so the write merges
            // fields into the document rather than replacing it.
            Assert.Equal("First", (string)Decrypt(dataObject, document["iB1"])["cA"][0]["a"]);
            Assert.Equal("Special talk", (string)Decrypt(dataObject, document["cE1"])[0]["b"]);
        }

        [Fact]
        public async Task MidweekScheduleAssignments_SendThisWeeksSchedule_AndTimestampOnlyTheUpdatedWeek()
        {
            var dataObject = CreateDataObject();
            // The Monday found from six days back, so the first schedule is this week's and the
            // second is next week's.
            DateTime thisMonday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday).Date;
            dataObject.CLMSchedules = new ObservableCollection<CLMSchedule>
            {
                new CLMSchedule { Date = thisMonday, LanguageGroupID = -2 },
                new CLMSchedule { Date = thisMonday.AddDays(7), LanguageGroupID = -2 },
            };
            var appConnector = Connect(dataObject);

            // Only next week is listed as updated, yet both weeks are expected in mMA1; only the
            // listed week gets a timestamp t.
            await appConnector.UpdateCongregationObject(false, false, false, new List<(DateTime WeekOf, int OtherID)> { (thisMonday.AddDays(7), -2) },
                                                        None, None, None, false, false, new List<Duty>());

            Assert.Equal(AppStatus.Connected, appConnector.AppStatus);
            JToken schedules = Decrypt(dataObject, ReadCongregationObject(dataObject)["mMA1"]);
            Assert.Equal(new[] { thisMonday.ToString("yyyy-MM-dd"), thisMonday.AddDays(7).ToString("yyyy-MM-dd") }, schedules.Select(x => (string)x["wd"]).ToArray());
            Assert.True(string.IsNullOrEmpty((string)schedules[0]["t"]));
            Assert.False(string.IsNullOrEmpty((string)schedules[1]["t"]));
        }

        [Fact]
        public void WeekendScheduleAssignments_AWeekWithoutMeetingOfTheCongregation_IsSentAsNoMeeting()
        {
            var dataObject = CreateDataObject();
            DateTime saturday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Saturday).Date;
            // The schedule stores LanguageGroupID as the string "-2", while the assignment below
            // uses the int -2.
            dataObject.WeekendMeetingSchedules = new ObservableCollection<WeekendMeetingSchedule>
            {
                new WeekendMeetingSchedule { Date = saturday, LanguageGroupID = "-2", NoMeeting = true },
            };
            dataObject.Assignments = new ObservableCollection<Assignment>
            {
                new Assignment { Type = AssignmentTypes.LocalPublicTalk, Date = saturday, LanguageGroupID = -2, OutlineName = "Talk" },
            };

            (_, string data) = AppObjectCreator.CreateWeekendScheduleAssignmentsObjects(dataObject, None);

            // Of the pair returned above, only the data string is decrypted. A NoMeeting week must
            // carry nM true and an empty pTT, even though a local talk is assigned that week.
            JToken week = Decrypt(dataObject, data).First(x => (string)x["wd"] == saturday.ToString("yyyy-MM-dd"));
            Assert.True((bool?)week["nM"] == true);
            Assert.True(string.IsNullOrEmpty((string)week["pTT"]));
        }

        [Fact]
        public void CLMAssignments_AreTaggedAsMidweekAssignments_NotAsLocalPublicTalks()
        {
            var dataObject = CreateDataObject();
            DateTime thisMonday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday).Date;
            var assignments = new List<CLMAssignment>
            {
                new CLMAssignment { ID = 1, PersonID = 4, Date = thisMonday, PartType = PartTypes.TreasuresTalk, LanguageGroupID = -2 },
            };
            dataObject.CLMAssignments = new ObservableCollection<CLMAssignment>(assignments);
            // (CongregationApp's constructor creates a WPF BrushConverter)
            dataObject.CongregationApp = (CongregationApp)RuntimeHelpers.GetUninitializedObject(typeof(CongregationApp));

            // With CongregationApp uninitialized, AppShowContactDetailsOnCLM is false. Person ID
            // "4" matches the assignment's PersonID, and the same ID selects the key used to
            // decrypt below.
            string data = AppObjectCreator.CreateCLMAssignmentsObject(dataObject, assignments, "4");

            JToken sent = JToken.Parse(StringCompressor.DecompressGZip(StringCipher.DecryptAppDataLight(data, dataObject.AppPersonDataKey("4"))));
            // the app's assignment types (HelperMethods.GetAppAssignmentType): 5 a midweek (CLM) assignment, 0 a local public talk
            Assert.Equal(5, (int)sent[0]["tp"]);
        }

        [Fact]
        public async Task UpdateCongregationObject_WithoutConnection_ReportsAnError()
        {
            var dataObject = CreateDataObject();
            // Connect is not called, so db stays null.
            var appConnector = new AppConnector(dataObject);

            // Every flag is true, so every kind would be sent; the call must end in
            // AppStatus.Error, with a message naming the null db, instead of throwing.
            await appConnector.UpdateCongregationObject(true, true, true, None, None, None, None, true, true, new List<Duty>());

            Assert.Equal(AppStatus.Error, appConnector.AppStatus);
            Assert.Contains("db is null", appConnector.ErrorMessage);
        }

        // The field service schedule shown in the app again after its weeks were sent: each week is marked to send, once.
        [Fact]
        public void ShowFieldServiceScheduleAgain_MarksEachWeekToSendOnce()
        {
            var dataObject = CreateDataObject();
            // Only AppShowFieldServiceSchedule is set; every other field keeps its default value.
            dataObject.CongregationApp = (CongregationApp)RuntimeHelpers.GetUninitializedObject(typeof(CongregationApp));
            dataObject.CongregationApp.AppShowFieldServiceSchedule = true;
            Type viewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.AppViewModels.AppSettingsViewModel", true);
            object viewModel = Activator.CreateInstance(viewModelType, dataObject);
            // The private command method is invoked by reflection twice: once to mark the weeks,
            // and once more after every mark has been cleared.
            MethodInfo showFieldServiceSchedule = viewModelType.GetMethod("EnableDisableShowFieldServiceScheduleExecute", BindingFlags.Instance | BindingFlags.NonPublic);

            showFieldServiceSchedule.Invoke(viewModel, null);
            int weeks = dataObject.FieldServiceSchedules.Count;
            // Clearing SendToApp lets the second call show that it marks the existing weeks again;
            // the unchanged count shows that it adds no duplicate weeks.
            dataObject.FieldServiceSchedules.ForEach(x => x.SendToApp = false);
            showFieldServiceSchedule.Invoke(viewModel, null);

            Assert.Equal(weeks, dataObject.FieldServiceSchedules.Count);
            Assert.All(dataObject.FieldServiceSchedules, x => Assert.True(x.SendToApp));
        }
    }
}
