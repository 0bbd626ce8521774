/*
 * Synchronises one shared data type between the local data object and its document in a Firestore
 * collection. It reads the local records as a dictionary, fetches the server document, and passes
 * both to SyncLocalAndServerDataLists, which returns either a message or the lists to apply
 * locally and to send. The local list is updated and each sent record is logged. If there are
 * records to send and the user has edit access, the whole local dictionary is serialized,
 * compressed, encrypted and written back under a fresh timestamp. Otherwise only the timestamps
 * are reconciled, and the accumulated log text is returned.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector1 : ObservableObject
    {
    /// <summary>
    /// Returns the log text. Timestamp changes for the server are written into
    /// serverDataTimestampsUpdated under the key made of the type name plus "Timestamp", not
    /// returned.
    /// </summary>
    private async Task<string> SyncLocalSharedDataList(SharedDataTypes sharedDataType, long serverDataTimestamp, long newestDataTimestamp, Dictionary<string, long> serverDataTimestampsUpdated)
{
    string sharingLog = "";
    try
    {
        Dictionary<string, object> localDataDictionary = CongregationSharingHelpers.GetLocalDataDictionary(sharedDataType, JWSchedulerDataObject);
            
        // Database Data List
        var dataDocRef = _sharedDataCollectionReference.Document(CongregationSharingHelpers.GetCongregationSharingDataDocumentName(sharedDataType));
        DocumentSnapshot dataDocSnapshot = await dataDocRef.GetSnapshotAsync();

        (string message, List<object> syncedLocalDataList, List<object> syncedServerDataList) syncResult = SyncLocalAndServerDataLists(sharedDataType, dataDocSnapshot,
            localDataDictionary);
        var message = syncResult.message;
        var syncedLocalDataList = syncResult.syncedLocalDataList;
        var syncedServerDataList = syncResult.syncedServerDataList;
        // A non-blank message ends the sync before any local or server change, and that message is
        // the only log returned.
        if (!string.IsNullOrWhiteSpace(message))
        {
            sharingLog += message + Environment.NewLine;
            return sharingLog;
        }
        else
        {
            // Updating the local data list.
            sharingLog += CongregationSharingHelpers.AddUpdateLocalSharedDataList(sharedDataType,
                JWSchedulerDataObject, syncedLocalDataList);

            // Updating the server data list.
            foreach(dynamic obj in syncedServerDataList)
            {
            sharingLog += CongregationSharingLogCreator.CreateSharingDataSyncLog(sharedDataType,
                JWSchedulerDataObject, obj, sent: true);
            }

            bool userHasEditAccessToSharedData =
                CongregationSharingHelpers.HasEditUserAccessToThisSharedData(
                    JWSchedulerDataObject, sharedDataType);
            // update the database if userHasEditAccessToSharedData
            if (syncedServerDataList.Count > 0 && userHasEditAccessToSharedData)
            {
                // Formatting UTC time as yyyyMMddHHmmss and parsing it as a long gives a number
                // whose digits run from largest to smallest unit, so later times compare as larger
                // values.
                long newTimestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                // update local timestamp
                CongregationSharingHelpers.SetLocalDataTimestamp(
                    sharedDataType, JWSchedulerDataObject, newTimestamp);
                // Local and server timestamps receive the same value, so they compare as equal
                // afterwards.
                serverDataTimestampsUpdated[sharedDataType.ToString() + "Timestamp"] =
                    newTimestamp;

                // get json string
                var localRecords = localDataDictionary.Values.ToList();
                string jsonString = JsonConvert.SerializeObject(localRecords, jsonSettings);
                (bool Succeeded, string EncryptedValue) encryptionResult = CompressEncryptSharedData(jsonString);
                var encryptionSucceeded = encryptionResult.Succeeded;
                var encryptedValue = encryptionResult.EncryptedValue;
                if (encryptionSucceeded)
                {
                    var update = new Dictionary<string, object>
                    {
                        { "EncryptedValue", encryptedValue }
                    };
                    // SetAsync without merge options overwrites the whole document with this
                    // single field.
                    await dataDocRef.SetAsync(update);
                }
                else
                {
                    // This assignment replaces the log built so far instead of appending to it.
                    sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedValue;
                }
            }
            else // The shared data needs to update the timestamp.
            {
                // With nothing uploaded, the newer timestamp wins. If the server's value is older,
                // newestDataTimestamp is queued for the server; otherwise the local timestamp is
                // set to it.
                if (serverDataTimestamp < newestDataTimestamp)
                {
                    serverDataTimestampsUpdated[sharedDataType.ToString() + "Timestamp"] =
                        newestDataTimestamp;
                }
                else
                {
                    CongregationSharingHelpers.SetLocalDataTimestamp(
                        sharedDataType, JWSchedulerDataObject, newestDataTimestamp);
                }
            }
        }

        return sharingLog;
    }
    catch (Exception e)
    {
        // Any exception is written to the error log and returned in the log text, so failures
        // reach the caller as text rather than as a thrown exception.
        sharingLog += Environment.NewLine + "SyncLocalSharedDataList() " + sharedDataType.ToString() +
            " Error: " + e.ToString();
        LogWriter.WriteErrorLog(sharingLog);
        return sharingLog;
    }
}
    }
}
