/*
 * Checks congregation sharing through Firestore between two data objects that share one random
 * congregation ID, so both point at the same collections. CreateComputer builds each data object.
 * It then writes the connector's private fields through reflection, as they would be after signing
 * in: the database, the data and log collections under c1/{hash of the ID}, and the congregation
 * ID. Each test calls SyncSharedData on one computer, then reads the written documents directly,
 * through the connector's private reader, or through the sharing-logs view model of the other
 * computer. Runs stay apart only through the congregation ID, since the project ID is fixed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Google.Cloud.Firestore;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// Congregation sharing between two computers (two data objects of one congregation) through the Firestore stand-in:
    /// computer A syncs its lists (SharingConnector.SyncSharedData), computer B reads them back as its sync reads them.
    /// The connectors are set as Connect sets them after signing in (database, document references, congregation ID).
    /// </summary>
    public class CongregationSharingTests
    {
        /// <summary>
        /// The project ID is the same in every test; separation comes from the random congregation
        /// ID hashed into each document path.
        /// </summary>
        private const string ProjectID = "nw-test-sharing";
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A static constructor runs once, before the first use of this class.
        /// </summary>
        static CongregationSharingTests()
        {
            // AppSendDataTests sets the stand-in's folder (the process's variable) once: let it do so before these tests write.
            RuntimeHelpers.RunClassConstructor(typeof(AppSendDataTests).TypeHandle);
        }

        private static JWSchedulerDataObject CreateComputer(string congregationID)
        {
            // Both computers get the same congregation ID, and the sharing settings get non-empty
            // values.
            var dataObject = TestData.CreateDataObject();
            dataObject.Congregation.ID = congregationID;
            dataObject.Settings.TransferKey = "transfer-key";
            dataObject.Config.SC_CODE = "sc-code";
            // Every writable string property of ProgramUI is set to its own name, so no UI text
            // read during a sync is null, and any text that appears can be traced to its property.
            foreach (PropertyInfo text in typeof(ProgramUI).GetProperties().Where(x => x.PropertyType == typeof(string) && x.CanWrite))
            {
                text.SetValue(dataObject.ProgramUI, text.Name);
            }
            // Every writable ViewAccessTypes property of UserAccess is set to Edit.
            foreach (PropertyInfo access in typeof(UserAccess).GetProperties().Where(x => x.PropertyType == typeof(ViewAccessTypes) && x.CanWrite))
            {
                access.SetValue(dataObject.UserAccess, ViewAccessTypes.Edit);
            }

            var connector = new SharingConnector(dataObject);
            // The second argument is the client; null lets the library create its default client.
            FirestoreDb db = FirestoreDb.Create(ProjectID, null);
            // GetCongregationIDHash is private and static, so it is invoked by reflection. The
            // same congregation ID gives the same hash, which is why computer B reads the
            // documents that computer A wrote.
            string hash = (string)typeof(HelperMethods).GetMethod("GetCongregationIDHash", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { congregationID });
            CollectionReference sharedData = db.Collection("c1").Document(hash).Collection("data");
            CollectionReference logs = db.Collection("c1").Document(hash).Collection("logs");
            // The keys must match SharingConnector's private field names exactly: GetField returns
            // null for a wrong name, and SetValue then throws NullReferenceException.
            var fields = new Dictionary<string, object>
            {
                ["db"] = db,
                ["_congregationID"] = congregationID,
                ["_sharedDataCollectionReference"] = sharedData,
                ["_dataTimestampsDocumentReference"] = sharedData.Document("_dataTimestamps"),
                ["_sharingLogsCollectionReference"] = logs,
                ["_sharingLogsDocumentReference"] = logs.Document(DateTime.UtcNow.ToString("yyyyMMdd")),
            };
            foreach (var field in fields)
            {
                typeof(SharingConnector).GetField(field.Key, Members).SetValue(connector, field.Value);
            }
            // The status is set to Connected and the connector is attached to the data object, as
            // after a real connection.
            connector.SharingStatus = SharingStatusTypes.Connected;
            dataObject.SharingConnector = connector;
            return dataObject;
        }

        // Lists that the connector's parts wrote under other field names than the "data" that every reader reads, with their documents.
        private static readonly Dictionary<string, string> SharedLists = new Dictionary<string, string>
        {
            ["Persons"] = ProgramConstants.CONGREGATION_SHARING_PERSONS,
            ["UnavailablePeriods"] = ProgramConstants.CONGREGATION_SHARING_UNAVAILABLE_PERIODS,
            ["PublicSpeakerRequests"] = ProgramConstants.CONGREGATION_SHARING_PUBLIC_SPEAKER_REQUESTS,
            ["OtherGroups"] = ProgramConstants.CONGREGATION_SHARING_OTHER_GROUPS,
            ["Families"] = ProgramConstants.CONGREGATION_SHARING_FAMILIES,
            ["Circuits"] = ProgramConstants.CONGREGATION_SHARING_CIRCUITS,
            ["FieldServiceGroups"] = ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_GROUPS,
            ["CongregationFieldServiceReports"] = ProgramConstants.CONGREGATION_SHARING_CONGREGATION_FIELD_SERVICE_REPORT,
            ["FieldServiceLocations"] = ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_LOCATIONS,
            ["FieldServiceMeetings"] = ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_MEETINGS,
            ["CongregationDocuments"] = ProgramConstants.CONGREGATION_SHARING_CONGREGATION_DOCUMENTS,
            ["CongregationEvents"] = ProgramConstants.CONGREGATION_SHARING_CONGREGATION_EVENTS,
            ["PublicSpeakerCongregations"] = ProgramConstants.CONGREGATION_SHARING_NEIGHBOR_CONGREGATIONS,
            ["PublicSpeakers"] = ProgramConstants.CONGREGATION_SHARING_PUBLIC_SPEAKERS,
        };

        /// <summary>
        /// Builds three groups of three digits separated by hyphens. Random.Next excludes its upper
        /// bound, so each group runs from 100 to 998. A fresh ID per test keeps documents from
        /// other tests and earlier runs out of the reads.
        /// </summary>
        private static string NewCongregationID()
        {
            var random = new Random();
            return random.Next(100, 999) + "-" + random.Next(100, 999) + "-" + random.Next(100, 999);
        }

        /// <summary>
        /// Computer A adds an item to each list and syncs; computer B reads each list's document as its sync does
        /// (SyncSpecificSharedDataList; adding the items to B's lists goes through the WPF dispatcher, which does not run here).
        /// </summary>
        [Fact]
        public async Task ListsChangedOnOneComputer_AreReadBackOnTheOther()
        {
            string congregationID = NewCongregationID();
            JWSchedulerDataObject computerA = CreateComputer(congregationID), computerB = CreateComputer(congregationID);
            // For each list, the property is read as an IList, and one item of its generic element
            // type is created; this needs a parameterless constructor. The item's ID or PersonID,
            // whichever is writable, is set to 5, as a string where the property is a string. A
            // list type without either property gets an item with no ID set.
            foreach (string name in SharedLists.Keys)
            {
                IList list = (IList)typeof(JWSchedulerDataObject).GetProperty(name).GetValue(computerA);
                object item = Activator.CreateInstance(list.GetType().GetGenericArguments()[0]);
                PropertyInfo id = new[] { "ID", "PersonID" }.Select(x => item.GetType().GetProperty(x)).FirstOrDefault(x => x?.CanWrite == true);
                id?.SetValue(item, id.PropertyType == typeof(string) ? "5" : (object)5);
                list.Add(item);
            }

            // One sync on computer A writes every list.
            await computerA.SharingConnector.SyncSharedData(congregationID);

            // Computer B's reference has the same path as A's, because both used the same
            // congregation ID.
            var sharedData = (CollectionReference)typeof(SharingConnector).GetField("_sharedDataCollectionReference", Members).GetValue(computerB.SharingConnector);
            MethodInfo read = typeof(SharingConnector).GetMethod("SyncSpecificSharedDataList", Members);
            var notReadBack = new List<string>();
            foreach (var sharedList in SharedLists)
            {
                // Each list's document is read and passed with an empty dictionary to the private
                // reader. Its tuple result is read dynamically, and Item3 holds the items it
                // parsed. Exactly one is expected: the single item that computer A added.
                dynamic result = read.Invoke(computerB.SharingConnector, new object[] { await sharedData.Document(sharedList.Value).GetSnapshotAsync(), new Dictionary<string, object>() });
                if (((List<object>)result.Item3).Count != 1)
                {
                    // Failing list names are collected instead of asserted one by one, so a
                    // failure reports every list that was not read back, not just the first.
                    notReadBack.Add(sharedList.Key);
                }
            }
            Assert.Equal(Array.Empty<string>(), notReadBack.ToArray());
        }

        /// <summary>Computer A, with a territory address apartment in ID group 2 and one in group 3, syncs.</summary>
        private static async Task<(string CongregationID, CollectionReference SharedData)> SyncApartmentsOfGroups2And3()
        {
            // Two apartments with IDs 5 and 8 are added before one sync on computer A. The method
            // returns the congregation ID and A's data collection for the callers to check.
            string congregationID = NewCongregationID();
            JWSchedulerDataObject computerA = CreateComputer(congregationID);
            computerA.TerritoryAddressApartments.Add(new TerritoryAddressApartment { ID = 5 });
            computerA.TerritoryAddressApartments.Add(new TerritoryAddressApartment { ID = 8 });

            await computerA.SharingConnector.SyncSharedData(congregationID);
            return (congregationID, (CollectionReference)typeof(SharingConnector).GetField("_sharedDataCollectionReference", Members).GetValue(computerA.SharingConnector));
        }

        [Fact]
        public async Task SyncSharedData_SyncsTheApartmentsOfIDGroups2And3()
        {
            (_, CollectionReference sharedData) = await SyncApartmentsOfGroups2And3();

            // Only the presence of the "data" field in each group's document is checked, not its
            // contents.
            Assert.True((await sharedData.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS2).GetSnapshotAsync()).ContainsField("data"));
            Assert.True((await sharedData.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS3).GetSnapshotAsync()).ContainsField("data"));
        }

        [Fact]
        public async Task SyncSharedData_SendsTheFieldServiceMeetingsAndLocalNeeds_WhenAnIDIsListedTwice()
        {
            // Each list holds two items with the same ID. The test passes only if the sync still
            // writes the "data" field of both documents.
            string congregationID = NewCongregationID();
            JWSchedulerDataObject computerA = CreateComputer(congregationID);
            computerA.FieldServiceMeetings.Add(new FieldServiceMeeting { ID = 5 });
            computerA.FieldServiceMeetings.Add(new FieldServiceMeeting { ID = 5 });
            computerA.LocalNeeds.Add(new LocalNeed { ID = 5 });
            computerA.LocalNeeds.Add(new LocalNeed { ID = 5 });

            await computerA.SharingConnector.SyncSharedData(congregationID);

            var sharedData = (CollectionReference)typeof(SharingConnector).GetField("_sharedDataCollectionReference", Members).GetValue(computerA.SharingConnector);
            Assert.True((await sharedData.Document(ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_MEETINGS).GetSnapshotAsync()).ContainsField("data"));
            Assert.True((await sharedData.Document(ProgramConstants.CONGREGATION_SHARING_LOCAl_NEEDS).GetSnapshotAsync()).ContainsField("data"));
        }

        [Fact]
        public async Task SharingLogsScreen_GetsTheLogsThatAnotherComputerSent()
        {
            (string congregationID, _) = await SyncApartmentsOfGroups2And3();
            // Computer B never syncs itself; it reads the logs that computer A's sync wrote.
            JWSchedulerDataObject computerB = CreateComputer(congregationID);
            Type viewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.CongregationSharingViewModels.CongregationSharingSharingLogsViewModel");
            // This Activator overload uses only public constructors; the view model is built with
            // computer B's data object.
            object viewModel = Activator.CreateInstance(viewModelType, computerB);

            // GetMethod without binding flags finds only a public method. The returned Task is
            // awaited so the logs are loaded before they are read.
            await (Task)viewModelType.GetMethod("LoadSharingLogsAllCongregation").Invoke(viewModel, null);

            var logs = (List<SharingLog>)viewModelType.GetProperty("SharingLogsAllCongregation").GetValue(viewModel);
            // At least one log entry of the Congregation data type is expected.
            Assert.Contains(logs, x => x.SharedDataType == SharedDataTypes.Congregation);
        }
    }
}
