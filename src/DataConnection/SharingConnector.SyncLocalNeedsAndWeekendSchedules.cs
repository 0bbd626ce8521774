/*
 * Merges two shared collections, local needs and weekend meeting schedules, with their Firestore
 * documents, one method per collection, each following the same steps. Each method keys the local
 * items by ID string, reads the server document and hands both to SyncSpecificSharedDataList,
 * which returns a log, an error message, the items added from the server and the items changed
 * locally. Items added from the server are stored locally; locally changed items are logged and,
 * when the user has edit access, the whole list is compressed, encrypted and written back with a
 * new UTC timestamp. Otherwise the local timestamp takes the server's value, and any exception
 * ends up in the returned log and the error log.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using Newtonsoft.Json;
using JW_Scheduler.UI_Objects;

#endregion

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : MicroMvvm.ObservableObject
    {
        #region "Sharing Local Needs and Weekend Schedule"

        /// <summary>
        /// Syncing Local Needs
        /// </summary>
        private async Task<string> SyncLocalNeeds(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string errorMessage = "";
            try
            {
                // Grouping by ID and keeping the first item of each group removes duplicate IDs,
                // which would otherwise make ToDictionary throw; values are typed as object so the
                // same comparison helper can take either collection.
                var localDataDictionary = JWSchedulerDataObject.LocalNeeds.GroupBy(p => p.ID).Select(g => g.First()).ToDictionary(x => x.ID.ToString(), x => (object)x);

                // Reads the current server copy of the shared local needs, which the helper
                // compares against the local dictionary.
                var snapshotLocalNeeds = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_LOCAl_NEEDS).GetSnapshotAsync();

                (string sharingLog, string errorMessage, List<object> addedSharedData, List<object> changedLocalData) localNeedsSyncedInfo =
                    SyncSpecificSharedDataList(snapshotLocalNeeds, localDataDictionary);
                sharingLog = localNeedsSyncedInfo.sharingLog;
                errorMessage = localNeedsSyncedInfo.errorMessage; 
                var addedSharedData = localNeedsSyncedInfo.addedSharedData;
                var changedLocalData = localNeedsSyncedInfo.changedLocalData;


                if (!String.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += sharingLog + Environment.NewLine;
                }

                // When the helper reports an error, nothing is applied or uploaded and the local
                // timestamp is left as it was.
                if (!String.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog += errorMessage + Environment.NewLine;
                }
                else
                {
                    foreach (var sharedData in addedSharedData)
                    {
                        // Round-tripping through JSON turns the untyped shared object into a
                        // LocalNeed before it is stored.
                        var strSharedData = JsonConvert.SerializeObject(sharedData);

                        LocalNeed localNeed = JsonConvert.DeserializeObject<LocalNeed>(strSharedData);

                        JWSchedulerDataObject.AddUpdateLocalNeed(localNeed, true);

                        // Passing false here and true for the locally changed items below lets the
                        // log creator tell server additions from local changes.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogLocalNeed(JWSchedulerDataObject, localNeed, false);
                    }

                    foreach (var sharedData in changedLocalData)
                    {
                        // The changed items come from the local dictionary's values, so each one
                        // can be cast back to LocalNeed.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogLocalNeed(JWSchedulerDataObject, (LocalNeed)sharedData, true);
                    }

                    // An upload happens only when something changed locally and the user may edit
                    // this data type; read-only users never write to the server.
                    if (changedLocalData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, UI_Objects.Enums.SharedDataTypes.LocalNeed))
                    {
                        // The UTC time is formatted as digits and parsed as a number, so later
                        // times give larger values; for example, 14:05:09 supplies 140509 as the
                        // last six digits.
                        JWSchedulerDataObject.DataTimestamps.LocalNeedsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // timestampsUpdated is dynamic, so this property is bound at run time; a
                        // binding failure is caught below and reported in the log.
                        timestampsUpdated.LocalNeedsTimestamp = JWSchedulerDataObject.DataTimestamps.LocalNeedsTimestamp;

                        bool dataIsEncrypted = false;
                        string dataBeingSynced = "";

                        // The whole deduplicated list is serialized, not just the changes, so the
                        // write below replaces the server's full contents.
                        string updatedLocalNeedsAsString = JsonConvert.SerializeObject(JWSchedulerDataObject.LocalNeeds.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings);

                        (dataIsEncrypted, dataBeingSynced) = CompressEncryptSharedData(updatedLocalNeedsAsString);

                        // SetAsync overwrites the document with a single data field holding the
                        // compressed, encrypted text.
                        if (dataIsEncrypted)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_LOCAl_NEEDS)
                                       .SetAsync(new { data = dataBeingSynced });
                        }
                        else
                        {
                            // On encryption failure the upload is skipped, the log becomes the
                            // failure message, and the new local timestamp stays in place.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + dataBeingSynced;
                        }
                    }

                    else
                    {
                        // With no local changes or no edit access, the local copy is taken to
                        // match the server, so it adopts the server's timestamp.
                        JWSchedulerDataObject.DataTimestamps.LocalNeedsTimestamp = serverDataTimestamp;
                    }
                }


                return sharingLog;
            }
            catch (Exception ex)
            {
                // The exception text is added to whatever log was built so far, written to the
                // error log and also returned to the caller.
                sharingLog += Environment.NewLine + "SyncLocalNeeds Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

        /// <summary>
        /// Syncing WeekendMeetingSchedule
        /// </summary>
        private async Task<string> SyncWeekendMeetingSchedules(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string errorMessage = "";
            try
            {
                // Same deduplication by ID as for local needs, so ToDictionary never sees a
                // repeated key.
                var localDataDictionary = JWSchedulerDataObject.WeekendMeetingSchedules.GroupBy(p => p.ID)
                                       .Select(g => g.First())
                                       .ToDictionary(x => x.ID.ToString(), x => (object)x);

                // Reads the server's weekend meeting schedules document for comparison.
                var snapshotLocalNeeds = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_WEEKEND_MEETING_SCHEDULES).GetSnapshotAsync();

                (string sharingLog, string errorMessage, List<object> addedSharedData, List<object> changedLocalData) weekendMeetingScheduleInfo =
                    SyncSpecificSharedDataList(snapshotLocalNeeds, localDataDictionary);
                sharingLog = weekendMeetingScheduleInfo.sharingLog;
                errorMessage = weekendMeetingScheduleInfo.errorMessage;
                var addedSharedData = weekendMeetingScheduleInfo.addedSharedData;
                var changedLocalData = weekendMeetingScheduleInfo.changedLocalData;

                if (!String.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += sharingLog + Environment.NewLine;
                }

                // Any error from the comparison skips applying, logging and uploading for this
                // collection.
                if (!String.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog += errorMessage + Environment.NewLine;
                }
                else
                {

                    foreach (var sharedData in addedSharedData)
                    {
                        var strSharedData = JsonConvert.SerializeObject(sharedData);

                        // The JSON round trip converts the shared object into a typed
                        // WeekendMeetingSchedule.
                        WeekendMeetingSchedule weekendMeetingSchedule = JsonConvert.DeserializeObject<WeekendMeetingSchedule>(strSharedData);

                        // Server additions go through the same add-or-update call with true as the
                        // second argument, as local needs do.
                        JWSchedulerDataObject.AddUpdateWeekendMeetingSchedule(weekendMeetingSchedule, true);

                        sharingLog += CongregationSharingLogCreator.CreateSharingLogWeekendMeetingSchedule(JWSchedulerDataObject, weekendMeetingSchedule, false);
                    }

                    foreach (var sharedData in changedLocalData)
                    {
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogWeekendMeetingSchedule(JWSchedulerDataObject, (WeekendMeetingSchedule)sharedData, true);
                    }

                    // Upload requires both local changes and edit access for the weekend meeting
                    // schedule data type.
                    if (changedLocalData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, UI_Objects.Enums.SharedDataTypes.WeekendMeetingSchedule))
                    {
                        // Same yyyyMMddHHmmss numeric UTC timestamp, also copied into
                        // timestampsUpdated on the next line.
                        JWSchedulerDataObject.DataTimestamps.WeekendMeetingSchedulesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.WeekendMeetingSchedulesTimestamp = JWSchedulerDataObject.DataTimestamps.WeekendMeetingSchedulesTimestamp;

                        bool dataIsEncrypted = false;
                        string dataBeingSynced = "";

                        // Serializes the full deduplicated schedule list, so the server document
                        // is replaced as a whole.
                        string updatedWeekendMeetingScheduleAsString = JsonConvert.SerializeObject(JWSchedulerDataObject.WeekendMeetingSchedules.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings);
                       
                        (dataIsEncrypted, dataBeingSynced) = CompressEncryptSharedData(updatedWeekendMeetingScheduleAsString);
                        // Writes only when CompressEncryptSharedData reports success; on failure
                        // the log carries the returned text instead.
                        if (dataIsEncrypted)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_WEEKEND_MEETING_SCHEDULES)
                                       .SetAsync(new { data = dataBeingSynced });
                        }
                        else
                        {
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + dataBeingSynced;
                        }
                    }

                    else
                    {
                        // Without an upload, the local timestamp follows the server's.
                        JWSchedulerDataObject.DataTimestamps.WeekendMeetingSchedulesTimestamp = serverDataTimestamp;
                    }
                }


                return sharingLog;
            }
            catch (Exception ex)
            {
                // Errors are appended to the log, written to the error log and returned, so
                // callers get text instead of an exception.
                sharingLog += Environment.NewLine + "SyncWeekendMeetingSchedules Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

        #endregion
    }
}
