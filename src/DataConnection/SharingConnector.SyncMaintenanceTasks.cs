/*
 * Synchronizes maintenance task categories and maintenance tasks between the local data object and
 * a shared Firestore collection, with one document for each list. Each method keys the local items
 * by ID and reads the cloud document. It passes both to SyncSpecificSharedDataList, which returns
 * a log, an error and lists of objects to update locally and in the cloud. Local updates are
 * applied first. Then, if the cloud needs changes and the user has edit access, the whole local
 * list is compressed, encrypted and written back under a fresh timestamp; otherwise the local
 * timestamp takes the server's value. Exceptions are never rethrown: each method returns its log
 * text.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        #region Private Methods

        /// <summary>
        /// timestampsUpdated is a dynamic object whose MaintenanceTaskCategoriesTimestamp is set
        /// only when an upload is attempted. serverDataTimestamp is stored locally only when no
        /// upload happens.
        /// </summary>
        private async Task<string> SyncMaintenanceTaskCategories(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "", error = "";

            try
            {
                // ToDictionary throws on duplicate IDs, and the catch block below turns that into
                // a logged error string.
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.MaintenanceTaskCategories.ToDictionary(x => x.ID.ToString(), x => (object)x);

                // Get data from cloud
                DocumentSnapshot documentSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_MAINTENANCE_CATEGORIES)
                    .GetSnapshotAsync();

                (sharingLog, error, List<dynamic> objectsToUpdateLocally, List<dynamic> objectsToUpdateCloud)
                    = SyncSpecificSharedDataList(documentSnapshot, localDataDictionary);

                // A non-empty comparison log gets a trailing newline, so the per-item log lines
                // appended below start on their own line.
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = $"{sharingLog}{Environment.NewLine}";
                }

                // A comparison error ends the sync before any local or cloud change, leaving the
                // stored timestamp as it was.
                if (!string.IsNullOrWhiteSpace(error))
                {
                    sharingLog = $"{sharingLog}{error}{Environment.NewLine}";
                    return sharingLog;
                }

                foreach (dynamic objectToUpdateLocally in objectsToUpdateLocally)
                {
                    // Round-tripping through JSON turns the dynamic cloud object into a typed
                    // MaintenanceTaskCategory. Because data is dynamic, the generic
                    // DeserializeObject call is bound at runtime.
                    dynamic data = JsonConvert.SerializeObject(objectToUpdateLocally);
                    MaintenanceTaskCategory dataObject = JsonConvert.DeserializeObject<MaintenanceTaskCategory>(data);
                    JWSchedulerDataObject.AddUpdateMaintenanceTaskCategory(dataObject, true);

                    sharingLog += CongregationSharingLogCreator.CreateSharingLogMaintenanceTaskCategory(JWSchedulerDataObject, dataObject, false);
                }

                foreach (dynamic objectToUpdateCloud in objectsToUpdateCloud)
                {
                    // The cast needs each entry to be a MaintenanceTaskCategory. Any other type
                    // throws at runtime and ends in the catch block.
                    sharingLog += CongregationSharingLogCreator.CreateSharingLogMaintenanceTaskCategory(JWSchedulerDataObject, (MaintenanceTaskCategory)objectToUpdateCloud, true);
                }
                // Uploading needs both a pending cloud change and edit access for this data type.
                // If either is missing, nothing is written.
                if (objectsToUpdateCloud.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.MaintenanceTaskCategory))
                {
                    // Update timestamp locally
                    JWSchedulerDataObject.DataTimestamps.MaintenanceTaskCategoriesTimestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    // The new timestamp is the UTC time written as yyyyMMddHHmmss digits and
                    // parsed as a long, so a later time always gives a larger number.
                    timestampsUpdated.MaintenanceTaskCategoriesTimestamp = JWSchedulerDataObject.DataTimestamps.MaintenanceTaskCategoriesTimestamp;

                    // Update the cloud with new data
                    var validObjectsToUpdateCloud = JWSchedulerDataObject.MaintenanceTaskCategories
                        .GroupBy(x => x.ID)
                        .Select(x => x.First())
                        .ToList();

                    (bool didCompress, string data) dataToUpload = CompressEncryptSharedData(JsonConvert.SerializeObject(validObjectsToUpdateCloud, jsonSettings));
                    // The full local list is uploaded, not only the changed items, with one entry
                    // kept per ID (the first in list order).
                    if (dataToUpload.didCompress)
                    {
                        // SetAsync without merge options replaces the whole document with a single
                        // data field.
                        await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_MAINTENANCE_CATEGORIES)
                            .SetAsync(new { data = dataToUpload.data });
                    }
                    else
                    {
                        // This assignment replaces the accumulated log rather than appending to
                        // it. The local timestamp has already been changed even though nothing was
                        // uploaded.
                        sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {dataToUpload.data}";
                    }
                }
                else
                {
                    // With no upload, the local timestamp adopts the value supplied by the caller.
                    JWSchedulerDataObject.DataTimestamps.MaintenanceTaskCategoriesTimestamp = serverDataTimestamp;
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // Any failure, including the cloud read or write, is logged and returned as text.
                // Items already applied locally stay applied.
                sharingLog = $"{sharingLog}{Environment.NewLine}SyncMaintenanceTaskCategories Error: {ex.ToString()}";
                LogWriter.WriteErrorLog(sharingLog);

                return sharingLog;
            }
        }


        /// <summary>
        /// Follows the same steps as SyncMaintenanceTaskCategories, but for MaintenanceTask items,
        /// the maintenance tasks document and the MaintenanceTasksTimestamp field.
        /// </summary>
        private async Task<string> SyncMaintenanceTasks(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "", error = "";

            try
            {
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.MaintenanceTasks.ToDictionary(x => x.ID.ToString(), x => (object)x);

                // Get data from cloud
                DocumentSnapshot documentSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_MAINTENANCE_TASKS)
                    .GetSnapshotAsync();

                (sharingLog, error, List<dynamic> objectsToUpdateLocally, List<dynamic> objectsToUpdateCloud)
                    = SyncSpecificSharedDataList(documentSnapshot, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = $"{sharingLog}{Environment.NewLine}";
                }

                if (!string.IsNullOrWhiteSpace(error))
                {
                    sharingLog = $"{sharingLog}{error}{Environment.NewLine}";
                    return sharingLog;
                }

                // Each cloud object is converted through JSON into a MaintenanceTask before it is
                // added or updated locally.
                foreach (dynamic objectToUpdateLocally in objectsToUpdateLocally)
                {
                    dynamic data = JsonConvert.SerializeObject(objectToUpdateLocally);
                    MaintenanceTask dataObject = JsonConvert.DeserializeObject<MaintenanceTask>(data);
                    JWSchedulerDataObject.AddUpdateMaintenanceTask(dataObject, true);

                    sharingLog += CongregationSharingLogCreator.CreateSharingLogMaintenanceTask(JWSchedulerDataObject, dataObject, false);
                }

                foreach (dynamic objectToUpdateCloud in objectsToUpdateCloud)
                {
                    sharingLog += CongregationSharingLogCreator.CreateSharingLogMaintenanceTask(JWSchedulerDataObject, (MaintenanceTask)objectToUpdateCloud, true);
                }
                // The access check uses SharedDataTypes.MaintenanceTask, which is separate from
                // the category permission.
                if (objectsToUpdateCloud.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.MaintenanceTask))
                {
                    // Update timestamp locally
                    JWSchedulerDataObject.DataTimestamps.MaintenanceTasksTimestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    timestampsUpdated.MaintenanceTasksTimestamp = JWSchedulerDataObject.DataTimestamps.MaintenanceTasksTimestamp;

                    // Update the cloud with new data
                    var validObjectsToUpdateCloud = JWSchedulerDataObject.MaintenanceTasks
                        .GroupBy(x => x.ID)
                        .Select(x => x.First())
                        .ToList();

                    (bool didCompress, string data) dataToUpload = CompressEncryptSharedData(JsonConvert.SerializeObject(validObjectsToUpdateCloud, jsonSettings));
                    if (dataToUpload.didCompress)
                    {
                        // The write overwrites the entire tasks document with the encrypted list.
                        await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_MAINTENANCE_TASKS)
                            .SetAsync(new { data = dataToUpload.data });
                    }
                    else
                    {
                        sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {dataToUpload.data}";
                    }
                }
                else
                {
                    JWSchedulerDataObject.DataTimestamps.MaintenanceTasksTimestamp = serverDataTimestamp;
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The method name in the message tells the two methods' error logs apart.
                sharingLog = $"{sharingLog}{Environment.NewLine}SyncMaintenanceTasks Error: {ex.ToString()}";
                LogWriter.WriteErrorLog(sharingLog);

                return sharingLog;
            }
        }
        #endregion
    }
}
