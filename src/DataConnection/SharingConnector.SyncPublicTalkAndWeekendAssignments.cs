/*
 * Merges two shared assignment lists, public talk and weekend, between the local
 * JWSchedulerDataObject and encrypted Firestore documents. Each method filters local assignments
 * by type and passes them, with the fetched document, to SyncSpecificSharedDataList. It then adds
 * the remote-only entries locally and logs both the new entries and the locally changed ones. When
 * local changes exist and the user may edit that data type, it stamps a new timestamp, records it
 * in timestampsUpdated, and overwrites the document with the compressed, encrypted list; otherwise
 * it adopts the server timestamp. Both methods return a log string instead of throwing.
 */
using Google.Cloud.Firestore;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Cryptography;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Helpers;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        #region Public Talk Assignments
        /// <summary>
        /// PT = Public Talk
        /// </summary>
        private async Task<string> SyncAssignmentsPT(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";

            try
            {
                // Keys are assignment IDs as strings. Two local public talk assignments with the
                // same ID make ToDictionary throw, which lands in the catch below and ends the
                // sync with that error in the log.
                Dictionary<string, dynamic> localDataList = JWSchedulerDataObject.Assignments.Where(x => HelperMethods.IsAssignmentPublicTalk(x.Type)).ToDictionary(x => x.ID.ToString(), x => (dynamic)x);

                DocumentSnapshot sharingDocument = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_ASSIGNMENTS_PUBLIC_TALK).GetSnapshotAsync();
                (string sharingLog, string errorMessage, List<object> newDataList, List<object> changedLocalDataList) syncLogs = SyncSpecificSharedDataList(sharingDocument, localDataList);

                sharingLog = syncLogs.sharingLog;
                string errorMessage = syncLogs.errorMessage;
                List<dynamic> newDataList = syncLogs.newDataList;
                List<dynamic> changedLocalDataList = syncLogs.changedLocalDataList;

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = sharingLog + sharingLog + Environment.NewLine;
                }
                // An error from the comparison skips every local merge, timestamp change and
                // upload below, so local data and timestamps stay as they were.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog = sharingLog + errorMessage + Environment.NewLine;
                }
                else
                {
                    foreach (var data in newDataList)
                    {
                        // Serializing and then deserializing converts the dynamic entry from the
                        // shared list into a typed Assignment before it is stored.
                        string dataStr = JsonConvert.SerializeObject(data);
                        Assignment newData = JsonConvert.DeserializeObject<Assignment>(dataStr);

                        // Remote-only entries are stored locally and logged with the flag false.
                        // Entries in changedLocalDataList are only logged, with true, and are not
                        // written locally here.
                        JWSchedulerDataObject.AddUpdateAssignment(newData, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogAssignmentPublicTalk(JWSchedulerDataObject, newData, false);
                    }

                    foreach (var data in changedLocalDataList)
                    {
                        var changedLocalData = (Assignment)data;
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogAssignmentPublicTalk(JWSchedulerDataObject, changedLocalData, true);
                    }

                    // Both conditions must hold to upload. A user without edit access never
                    // overwrites the shared document, even when local entries differ.
                    if (changedLocalDataList.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.AssignmentPublicTalk))
                    {

                        // The UTC time is formatted as year-through-second digits and parsed,
                        // giving a 14-digit number whose numeric order follows time order, so
                        // timestamps can be compared as longs.
                        JWSchedulerDataObject.DataTimestamps.AssignmentsPTTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.AssignmentsPTTimestamp = JWSchedulerDataObject.DataTimestamps.AssignmentsPTTimestamp;

                        (bool isEncrytionSuccessful, string dataOrErrorMsg) encryptResponse = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.Assignments.Where(x => HelperMethods.IsAssignmentPublicTalk(x.Type)).GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        bool isEncryptionSuccessful = encryptResponse.isEncrytionSuccessful;
                        string encryptedDataList = encryptResponse.dataOrErrorMsg;

                        if (isEncryptionSuccessful)
                        {
                            // SetAsync replaces the whole document with a single data field, so
                            // each upload carries the full list, not only the changes.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_ASSIGNMENTS_PUBLIC_TALK).SetAsync(new { data = encryptedDataList });
                        }
                        else
                        {
                            // This assigns rather than appends, so earlier log text from this run
                            // is dropped. The timestamps set above stay advanced even though
                            // nothing is uploaded.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedDataList;
                        }
                    }
                    else
                    {
                        // With nothing to push, the local stamp takes the server's value, so the
                        // two are recorded as matching for later comparisons.
                        JWSchedulerDataObject.DataTimestamps.AssignmentsPTTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The exception text is appended to whatever log was gathered, written to the
                // error log and returned, so callers always get a string back.
                sharingLog = sharingLog + Environment.NewLine + "SyncAssignmentsPT Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion

        #region Weekend Assignments
        /// <summary>
        /// Weekend counterpart of SyncAssignmentsPT, with the same steps and order. It uses weekend
        /// assignments, the weekend sharing document, AssignmentWeekend edit access and
        /// AssignmentsWeekendTimestamp.
        /// </summary>
        private async Task<string> SyncAssignmentsWeekend(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";

            try
            {
                // Only assignments that IsAssignmentWeekend accepts take part. A duplicate ID
                // among them throws here and is reported through the catch.
                Dictionary<string, dynamic> localDataList = JWSchedulerDataObject.Assignments.Where(x => HelperMethods.IsAssignmentWeekend(x.Type)).ToDictionary(x => x.ID.ToString(), x => (dynamic)x);

                DocumentSnapshot sharingDocument = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_ASSIGNMENTS_WEEKEND).GetSnapshotAsync();
                (string sharingLog, string errorMessage, List<object> newDataList, List<object> changedLocalDataList) syncLogs = SyncSpecificSharedDataList(sharingDocument, localDataList);

                sharingLog = syncLogs.sharingLog;
                string errorMessage = syncLogs.errorMessage;
                List<dynamic> newDataList = syncLogs.newDataList;
                List<dynamic> changedLocalDataList = syncLogs.changedLocalDataList;

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = sharingLog + sharingLog + Environment.NewLine;
                }
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog = sharingLog + errorMessage + Environment.NewLine;
                }
                else
                {
                    // Each remote-only weekend entry goes through JSON into an Assignment and is
                    // stored locally before its log line is added.
                    foreach (var data in newDataList)
                    {
                        string dataStr = JsonConvert.SerializeObject(data);
                        Assignment newData = JsonConvert.DeserializeObject<Assignment>(dataStr);

                        JWSchedulerDataObject.AddUpdateAssignment(newData, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogAssignmentWeekend(JWSchedulerDataObject, newData, false);
                    }

                    foreach (var data in changedLocalDataList)
                    {
                        var changedLocalData = (Assignment)data;
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogAssignmentWeekend(JWSchedulerDataObject, changedLocalData, true);
                    }

                    // The upload needs at least one locally changed entry and edit rights for
                    // weekend assignments. Otherwise the server timestamp is adopted below.
                    if (changedLocalDataList.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.AssignmentWeekend))
                    {
                        JWSchedulerDataObject.DataTimestamps.AssignmentsWeekendTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // timestampsUpdated is dynamic, so the property name is resolved at
                        // runtime and must exist on whatever object the caller passes.
                        timestampsUpdated.AssignmentsWeekendTimestamp = JWSchedulerDataObject.DataTimestamps.AssignmentsWeekendTimestamp;

                        (bool isEncrytionSuccessful, string dataOrErrorMsg) encryptResponse = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.Assignments.Where(x => HelperMethods.IsAssignmentWeekend(x.Type)).GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        bool isEncryptionSuccessful = encryptResponse.isEncrytionSuccessful;
                        string encryptedDataList = encryptResponse.dataOrErrorMsg;

                        if (isEncryptionSuccessful)
                        {
                            // Overwrites the weekend document with the encrypted, ID-deduplicated
                            // list under the single data field.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_ASSIGNMENTS_WEEKEND).SetAsync(new { data = encryptedDataList });
                        }
                        else
                        {
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedDataList;
                        }
                    }
                    else
                    {
                        JWSchedulerDataObject.DataTimestamps.AssignmentsWeekendTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The method name in the message identifies which of the two syncs failed in the
                // shared error log.
                sharingLog = sharingLog + Environment.NewLine + "SyncAssignmentsWeekend Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion
    }
}
