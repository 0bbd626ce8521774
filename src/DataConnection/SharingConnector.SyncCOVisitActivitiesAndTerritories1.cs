/*
 * Reconciles two local collections, CO visit activities and the territories in group 1, with their
 * shared documents in a Firestore collection. Each method builds an ID-keyed dictionary of local
 * items, reads the shared document and passes both to SyncSpecificSharedDataList, which returns
 * log text, an error message, items new from the server and local items that were modified. If
 * there is no error, server items are applied locally and everything is logged. Local changes are
 * then uploaded compressed and encrypted when the user has edit access; otherwise the server
 * timestamp is adopted. New timestamps are also written onto the caller's dynamic
 * timestampsUpdated object so the caller can see them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MicroMvvm;
using Newtonsoft.Json;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        #region COVisitActivity
        /// <summary>
        /// Returns the accumulated log text rather than throwing, so the caller always gets a
        /// string, whether the sync succeeded or failed.
        /// </summary>
        private async Task<string> SyncCOVisitActivities(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog;
            string sharingErrorLogs;
            sharingLog = sharingErrorLogs = "";
            try
            {
                // Keys are the IDs as strings and values are the items boxed as object, the shape
                // SyncSpecificSharedDataList compares against the server document's contents.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.COVisitActivities.ToDictionary(x => x.ID.ToString(), x => (object)x);

                var firestoreSnap = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CO_VISIT_ACTIVITIES).GetSnapshotAsync();
                (string sharingLogText, string syncErrorMessage, List<dynamic> newServerItems, List<dynamic> modifiedLocalItems) = SyncSpecificSharedDataList(firestoreSnap, localDataDictionary);
                sharingLog = sharingLogText;
                sharingErrorLogs = syncErrorMessage;
                List<dynamic> serverItemsReceived = newServerItems;
                List<dynamic> modifiedLocalItemsToSend = modifiedLocalItems;
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += sharingLog + Environment.NewLine;
                }
                // When the comparison reports an error, only the error is logged and nothing is
                // applied, uploaded or re-timestamped.
                if (!string.IsNullOrWhiteSpace(sharingErrorLogs))
                {
                    sharingLog += sharingErrorLogs + Environment.NewLine;
                }
                else
                {
                    //Add new server items:
                    foreach (var serverItemReceived in serverItemsReceived)
                    {
                        // Round-tripping through JSON turns each dynamic server item into a typed
                        // COVisitActivity before it is stored.
                        COVisitActivity serverCOVisitActivity = JsonConvert.DeserializeObject<COVisitActivity>(JsonConvert.SerializeObject(serverItemReceived));
                        JWSchedulerDataObject.AddUpdateCOVisitActivity(serverCOVisitActivity, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogCOVisitActivity(JWSchedulerDataObject, serverCOVisitActivity, false);
                    }

                    //Log modified items:
                    foreach (var modifiedLocalItem in modifiedLocalItemsToSend)
                    {
                        // The cast assumes every modified item is a COVisitActivity, as all the
                        // dictionary values passed in are.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogCOVisitActivity(JWSchedulerDataObject, (COVisitActivity)modifiedLocalItem, true);
                    }

                    //So send data up to server:
                    if (modifiedLocalItemsToSend.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.COVisitActivity))
                    {
                        // The UTC time formatted as yyyyMMddHHmmss gives a 14-digit number ordered
                        // year, month, day, hour, minute, second, so a later time always yields a
                        // larger long.
                        JWSchedulerDataObject.DataTimestamps.COVisitActivitiesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.COVisitActivitiesTimestamp = JWSchedulerDataObject.DataTimestamps.COVisitActivitiesTimestamp;

                        // Grouping by ID and keeping each group's first entry removes duplicates;
                        // with two activities of ID 7, only the first is serialized.
                        var list = JWSchedulerDataObject.COVisitActivities.GroupBy(x => x.ID).Select(x => x.First()).ToList();
                        (bool succeeded, string encryptedValue) = CompressEncryptSharedData(JsonConvert.SerializeObject(list, jsonSettings));
                        if (succeeded)
                        {
                            // The whole deduplicated list replaces the document's data field, not
                            // just the modified items.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CO_VISIT_ACTIVITIES).SetAsync(
                                new { data = encryptedValue }
                            );
                        }
                        else
                        {
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedValue;
                        }
                    }
                    else
                    {
                        // With nothing uploaded, the local timestamp takes the server's value, so
                        // the local copy is marked as matching the server.
                        JWSchedulerDataObject.DataTimestamps.COVisitActivitiesTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // Appends the exception to whatever log text was gathered before the failure, so
                // that text is kept in both the error log and the return value.
                sharingLog += Environment.NewLine + "SyncCOVisitActivities Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion COVisitActivity
        #region Territory1
        /// <summary>
        /// Follows the same steps as SyncCOVisitActivities, but works only on territories whose IDs
        /// fall in group 1 and uses the Territories1 document, timestamp and access type.
        /// </summary>
        private async Task<string> SyncTerritories1(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog;
            string sharingErrorLogs;
            sharingLog = sharingErrorLogs = "";
            try
            {
                // Only territories in group 1 take part, so territories in other groups are never
                // compared against this document.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.Territories.Where(x => HelperMethods.IsIDInGroup(x.ID, 1)).ToDictionary(x => x.ID.ToString(), x => (object)x);

                var firestoreSnap = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORIES1).GetSnapshotAsync();
                (string sharingLogText, string syncErrorMessage, List<dynamic> newServerItems, List<dynamic> modifiedLocalItems) = SyncSpecificSharedDataList(firestoreSnap, localDataDictionary);
                sharingLog = sharingLogText;
                sharingErrorLogs = syncErrorMessage;
                List<dynamic> serverItemsReceived = newServerItems;
                List<dynamic> modifiedLocalItemsToSend = modifiedLocalItems;
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += sharingLog + Environment.NewLine;
                }
                if (!string.IsNullOrWhiteSpace(sharingErrorLogs))
                {
                    sharingLog += sharingErrorLogs + Environment.NewLine;
                }
                else
                {
                    //Add new server items:
                    foreach (var serverItemReceived in serverItemsReceived)
                    {
                        // Each dynamic server item is converted to a typed Territory through a
                        // JSON round trip before AddUpdateTerritory stores it.
                        Territory serverTerritory = JsonConvert.DeserializeObject<Territory>(JsonConvert.SerializeObject(serverItemReceived));
                        JWSchedulerDataObject.AddUpdateTerritory(serverTerritory, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritory(JWSchedulerDataObject, serverTerritory, false);
                    }

                    //Log modified items:
                    foreach (var modifiedLocalItem in modifiedLocalItemsToSend)
                    {
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritory(JWSchedulerDataObject, (Territory)modifiedLocalItem, true);
                    }

                    //So send data up to server:
                    if (modifiedLocalItemsToSend.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Territory1))
                    {
                        JWSchedulerDataObject.DataTimestamps.Territories1Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.Territories1Timestamp = JWSchedulerDataObject.DataTimestamps.Territories1Timestamp;

                        // The same group-1 filter as in the dictionary is applied again, so
                        // territories from other groups are not written into this document;
                        // duplicates by ID keep their first entry.
                        var list = JWSchedulerDataObject.Territories.Where(x => HelperMethods.IsIDInGroup(x.ID, 1)).GroupBy(x => x.ID).Select(x => x.First()).ToList();
                        (bool succeeded, string encryptedValue) = CompressEncryptSharedData(JsonConvert.SerializeObject(list, jsonSettings));
                        if (succeeded)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORIES1).SetAsync(
                                new { data = encryptedValue }
                            );
                        }
                        else
                        {
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedValue;
                        }
                    }
                    else
                    {
                        // Taking the server timestamp when nothing is uploaded keeps
                        // Territories1Timestamp in step with the shared document.
                        JWSchedulerDataObject.DataTimestamps.Territories1Timestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // Combines the partial log with the exception text, writes it to the error log and
                // returns it in place of a result.
                sharingLog += Environment.NewLine + "SyncTerritories1 Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion Territory1
    }
}
