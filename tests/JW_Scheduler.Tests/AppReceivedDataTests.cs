/*
 * Seeds the congregation document with one midweek and one weekend attendance entry under rD, asks
 * the connector to delete the midweek entry, and reads the document back to check that only that
 * map went away. The connector's private db field is pointed at the test's own FirestoreDb, and
 * the document is addressed under the hash the private HelperMethods.GetCongregationIDHash gives.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Google.Cloud.Firestore;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// Deleting the data received from the phone app (AppConnector.DeleteReceivedAppData, which AppReceiveDataViewModel calls
    /// after an import or a delete) from the congregation object (c/{hash}/cO/data) in the Firestore stand-in.
    /// </summary>
    public class AppReceivedDataTests
    {
        private const string ProjectID = "nw-test-app-received";

        /// <summary>
        /// RunClassConstructor runs a static constructor at most once, so this is harmless when
        /// AppSendDataTests has already been initialised.
        /// </summary>
        static AppReceivedDataTests()
        {
            // AppSendDataTests sets the stand-in's folder (the process's variable) once: let it do so before these tests write.
            RuntimeHelpers.RunClassConstructor(typeof(AppSendDataTests).TypeHandle);
        }

        [Fact]
        public async Task DeletingReceivedMidweekAttendance_RemovesItFromTheServer()
        {
            var dataObject = TestData.CreateDataObject();
            // A new ID on each run gives a new hash, so this test never shares a document with
            // other runs.
            dataObject.Congregation.ID = "CONG-" + Guid.NewGuid().ToString("N");
            var appConnector = new AppConnector(dataObject);
            FirestoreDb db = FirestoreDb.Create(ProjectID, null);
            // Without this, the connector would not use the database instance the test seeds and
            // reads back.
            typeof(AppConnector).GetField("db", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(appConnector, db);
            string hash = (string)typeof(HelperMethods).GetMethod("GetCongregationIDHash", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { dataObject.Congregation.ID });
            DocumentReference congregationObject = db.Collection("c").Document(hash).Collection("cO").Document("data");
            // SetAsync without merge options replaces the whole document, so rD holds exactly
            // these two maps.
            await congregationObject.SetAsync(new Dictionary<string, object>
            {
                ["rD"] = new Dictionary<string, object> { ["midMA"] = new Dictionary<string, object> { ["2025-03-04|-2"] = "41" }, ["weMA"] = new Dictionary<string, object> { ["2025-03-08|-2"] = "55" } }
            });

            await appConnector.DeleteReceivedAppData(new List<AppDataToReceive> { new AppDataToReceive { Type = AppDataToReceiveTypes.MidweekMeetingAttendance, DataID = "2025-03-04|-2" } });

            // The cast throws if rD itself was removed, so the test also requires the rD map to
            // remain.
            var received = (Dictionary<string, object>)(await congregationObject.GetSnapshotAsync()).ToDictionary()["rD"];
            // The key must be gone, not left as an empty map.
            Assert.False(received.ContainsKey("midMA"));
            Assert.True(received.ContainsKey("weMA"));
        }
    }
}
