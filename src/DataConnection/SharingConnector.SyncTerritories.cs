/*
 * Synchronises two groups of territories (ID groups 2 and 3) with one Firestore document per
 * group, using two methods that differ only in group number, document, access type and timestamp
 * field. Each method puts the local territories in a dictionary keyed by ID string, reads the
 * server snapshot, and hands both to SyncSpecificSharedDataList, which returns a sharing log, an
 * error log, the items that changed on the server and the items that changed locally. Server
 * changes are turned into Territory objects and stored locally, while local changes are only
 * logged. If there are local changes and the user has edit access, the whole group is serialised,
 * compressed, encrypted and written back under a new timestamp; otherwise the local timestamp
 * takes the server's value. Exceptions are appended to the returned log and also written to the
 * error log.
 */
using CsvHelper;
using Firebase.Auth;
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        /// <summary>
        /// Returns the accumulated log text; timestampsUpdated is dynamic, so the member assigned
        /// below is only resolved at run time. If two group-2 territories share an ID, ToDictionary
        /// throws and the catch block handles it.
        /// </summary>
        private async Task<string> SyncTerritories2(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            var sharingLog = "";
            try
            {

                // Get the dictionary and pass it in to the methods
                var localDataDictionary = JWSchedulerDataObject.Territories.Where(x => HelperMethods.IsIDInGroup(x.ID, 2)).ToDictionary(x => x.ID.ToString(), x => (object)x);

                // Get the document snapshot
                var serverDataSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORIES2).GetSnapshotAsync();

                // Get the comparison data
                (string sharingLog, string errorLog, List<object> serverUpdatedData, List<object> localUpdatedData) comparisonDataTuple = SyncSpecificSharedDataList(serverDataSnapshot, localDataDictionary);

                // Set the revert logs
                sharingLog = comparisonDataTuple.sharingLog;
                var sharingErrorLog = comparisonDataTuple.errorLog;
                var serverUpdatedData = comparisonDataTuple.serverUpdatedData;
                var localUpdatedData = comparisonDataTuple.localUpdatedData;

                // Add the shared log if any
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    // Adds a separator so the entries appended next start on their own line.
                    sharingLog += Environment.NewLine;
                }

                // Check for error in the log and short cut the sync if there is an error
                if (!string.IsNullOrWhiteSpace(sharingErrorLog))
                {
                    sharingLog += sharingErrorLog + Environment.NewLine;
                    // Returns before any server data is applied or anything is uploaded, so the
                    // stored timestamp keeps its old value.
                    return sharingLog;
                }

                // Each server item is serialised back to JSON and then deserialised, which turns
                // the untyped server object into a Territory.
                foreach (dynamic newData in serverUpdatedData)
                {
                    // Parse the new data into the Object
                    var json = JsonConvert.SerializeObject(newData);
                    Territory updatedTerritoryObject = JsonConvert.DeserializeObject<Territory>(json);

                    // Save the data and create a log
                    JWSchedulerDataObject.AddUpdateTerritory(updatedTerritoryObject, true);
                    // The false flag marks an entry as coming from the server; the local loop
                    // below passes true.
                    sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritory(JWSchedulerDataObject, updatedTerritoryObject, false);
                }

                // Loop through the local data and create a log for each one
                foreach (dynamic localData in localUpdatedData)
                {
                    // Local changes are already in the local store, so they are only logged here
                    // and sent to the server in the block below.
                    sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritory(JWSchedulerDataObject, (Territory)localData, true);
                }

                // Send the data to the server
                if (localUpdatedData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Territory2))
                {
                    //createTimeStamp
                    JWSchedulerDataObject.DataTimestamps.Territories2Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    // The format yields a 14-digit number, for example 20240102153005 for 15:30:05
                    // UTC on 2 January 2024. Later times give larger values. The caller sees the
                    // new value through timestampsUpdated.
                    timestampsUpdated.Territories2Timestamp = JWSchedulerDataObject.DataTimestamps.Territories2Timestamp;

                    (bool isSuccess, string encryptedStr) encryptCompress = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.Territories.Where(x => HelperMethods.IsIDInGroup(x.ID, 2)).GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                    // The payload above keeps only the first territory for each ID, so the
                    // uploaded list has no duplicate IDs even when the local store does.
                    var success = encryptCompress.isSuccess;
                    var encryptedString = encryptCompress.encryptedStr;

                    if (success)
                    {
                        // SetAsync replaces the whole document with a single data field that holds
                        // the encrypted string.
                        await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORIES2).SetAsync(new { data = encryptedString });
                    }
                    else
                    {
                        // This assignment replaces the log instead of appending to it, so the
                        // earlier entries are dropped and only the failure text from encryptedStr
                        // is returned.
                        sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {encryptedString}";
                    }
                }
                else
                {
                    // With nothing uploaded, the local timestamp takes the server's value so both
                    // sides record the same version.
                    JWSchedulerDataObject.DataTimestamps.Territories2Timestamp = serverDataTimestamp;
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // ex.ToString() includes the stack trace; the text is written to the error log and
                // is also returned to the caller.
                sharingLog += Environment.NewLine + "SyncTerritories2 Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        /// <summary>
        /// Same flow as SyncTerritories2, but for ID group 3, the TERRITORIES3 document,
        /// SharedDataTypes.Territory3 and Territories3Timestamp.
        /// </summary>
        private async Task<string> SyncTerritories3(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            var sharingLog = "";
            try
            {
                // Get the dictionary and pass it in to the methods
                var localDataDictionary = JWSchedulerDataObject.Territories.Where(x => HelperMethods.IsIDInGroup(x.ID, 3)).ToDictionary(x => x.ID.ToString(), x => (object)x);

                // Get the document snapshot
                var serverDataSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORIES3).GetSnapshotAsync();

                // Get the comparison data
                (string sharingLog, string errorLog, List<object> serverUpdatedData, List<object> localUpdatedData) comparisonDataTuple = SyncSpecificSharedDataList(serverDataSnapshot, localDataDictionary);

                // Set the revert logs
                sharingLog = comparisonDataTuple.sharingLog;
                var sharingErrorLog = comparisonDataTuple.errorLog;
                var serverUpdatedData = comparisonDataTuple.serverUpdatedData;
                var localUpdatedData = comparisonDataTuple.localUpdatedData;

                // Add the shared log if any
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += Environment.NewLine;
                }

                // Check for error in the log and short cut the sync if there is an error
                if (!string.IsNullOrWhiteSpace(sharingErrorLog))
                {
                    // As in group 2, an error from the comparison ends the sync with no local or
                    // server writes.
                    sharingLog += sharingErrorLog + Environment.NewLine;
                    return sharingLog;
                }

                // Server items are stored through AddUpdateTerritory with the same true flag used
                // for group 2.
                foreach (dynamic newData in serverUpdatedData)
                {
                    // Parse the new data into the Object
                    var json = JsonConvert.SerializeObject(newData);
                    Territory updatedTerritoryObject = JsonConvert.DeserializeObject<Territory>(json);

                    // Save the data and create a log
                    JWSchedulerDataObject.AddUpdateTerritory(updatedTerritoryObject, true);
                    sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritory(JWSchedulerDataObject, updatedTerritoryObject, false);
                }

                // Loop through the local data and create a log for each one
                foreach (dynamic localData in localUpdatedData)
                {
                    sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritory(JWSchedulerDataObject, (Territory)localData, true);
                }

                // Send the data to the server
                if (localUpdatedData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Territory3))
                {
                    //createTimeStamp
                    JWSchedulerDataObject.DataTimestamps.Territories3Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    // The new timestamp is recorded in timestampsUpdated before encryption is
                    // attempted.
                    timestampsUpdated.Territories3Timestamp = JWSchedulerDataObject.DataTimestamps.Territories3Timestamp;

                    (bool isSuccess, string encryptedStr) encryptCompress = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.Territories.Where(x => HelperMethods.IsIDInGroup(x.ID, 3)).GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                    var success = encryptCompress.isSuccess;
                    var encryptedString = encryptCompress.encryptedStr;

                    if (success)
                    {
                        await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORIES3).SetAsync(new { data = encryptedString });
                    }
                    else
                    {
                        sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {encryptedString}";
                    }
                }
                else
                {
                    // The server timestamp is adopted here when there are no local changes or the
                    // user lacks edit access.
                    JWSchedulerDataObject.DataTimestamps.Territories3Timestamp = serverDataTimestamp;
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The error is labelled SyncTerritories3 so group-3 failures can be told apart
                // from group-2 failures in the shared error log.
                sharingLog += Environment.NewLine + "SyncTerritories3 Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
    }
}
