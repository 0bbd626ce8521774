/*
 * Reconciles the local field service assignments and duties with shared congregation documents,
 * and returns a text log of what changed. Each method keys local items by ID and reads the shared
 * document snapshot. It passes both to SyncSpecificSharedDataList, which returns a log, read
 * errors, and lists of outdated and missing items. Outdated items are copied from the shared data
 * into local storage, while missing items are only logged. When there are missing items and the
 * user may edit, the local list is timestamped, compressed, encrypted and written back; otherwise
 * the local timestamp takes the server's value.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;


namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        /// <summary>
        /// timestampsUpdated is dynamic and supplied by the caller, which receives the new
        /// timestamp here whenever the shared document is rewritten.
        /// </summary>
        private async Task<string> SyncAssignmentsFieldService(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string readErrors = "";
            try
            {
                // Only field service assignments are compared. ToDictionary throws on a duplicate
                // ID, and the catch block turns that into a logged error.
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.Assignments.Where(x => HelperMethods.IsAssignmentFieldService(x.Type)).ToDictionary(x => x.ID.ToString(), x => (dynamic)x);
                List<dynamic> outdatedItems, missingItems;
                (sharingLog, readErrors, outdatedItems, missingItems) = SyncSpecificSharedDataList(await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_ASSIGNMENTS_FIELD_SERVICE).GetSnapshotAsync(), localDataDictionary);
                // Separates the comparison log from whatever this method appends next.
                if (!string.IsNullOrWhiteSpace(sharingLog))
                    sharingLog += Environment.NewLine;

                // Any read error skips all local updates and uploads, so a failed read never
                // changes local data or timestamps.
                if (!string.IsNullOrWhiteSpace(readErrors))
                    sharingLog += readErrors + Environment.NewLine;
                else
                {
                    foreach (var item in outdatedItems)
                    {
                        // Serialising the dynamic item and deserialising it again turns it into a
                        // typed Assignment before it is stored.
                        Assignment sharedItem = JsonConvert.DeserializeObject<Assignment>(JsonConvert.SerializeObject(item));
                        JWSchedulerDataObject.AddUpdateAssignment(sharedItem, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogAssignmentFieldService(JWSchedulerDataObject, sharedItem, false);
                    }

                    foreach (var item in missingItems)
                    {
                        // The true flag marks these entries as missing, unlike the outdated
                        // entries logged above. They are cast directly to Assignment rather than
                        // converted through JSON.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogAssignmentFieldService(JWSchedulerDataObject, (Assignment)item, true);
                    }

                    // The upload needs both missing items and edit access. In every other case
                    // nothing is written, and the local timestamp is set to serverDataTimestamp.
                    if (missingItems.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.AssignmentFieldService))
                    {
                        // The yyyyMMddHHmmss format gives a 14-digit number, so comparing two
                        // timestamps as numbers matches their order in time.
                        JWSchedulerDataObject.DataTimestamps.AssignmentsFieldServiceTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.AssignmentsFieldServiceTimestamp = JWSchedulerDataObject.DataTimestamps.AssignmentsFieldServiceTimestamp;
                        (bool success, string compressedEncryptedString) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.Assignments.Where(x => HelperMethods.IsAssignmentFieldService(x.Type)).GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        // On failure, the second tuple value holds the message, and it replaces
                        // the log built so far instead of being added to it.
                        if (success)
                        {
                            // The document is overwritten with a single data field holding the
                            // encrypted list, which is de-duplicated by ID so each ID is uploaded
                            // once.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_ASSIGNMENTS_FIELD_SERVICE).SetAsync(new { data = compressedEncryptedString });
                        }
                        else
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + compressedEncryptedString;
                    }
                    else
                        JWSchedulerDataObject.DataTimestamps.AssignmentsFieldServiceTimestamp = serverDataTimestamp;
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown. The error and the log so far are written to the
                // error log and also returned to the caller.
                sharingLog = sharingLog + Environment.NewLine + "SyncAssignmentsFieldService Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

        /// <summary>
        /// Follows the same steps as the assignment sync, but works on every duty without a type
        /// filter and uses the duty document, timestamp and access type.
        /// </summary>
        private async Task<string> SyncDuties(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string readErrors = "";
            try
            {
                // All duties are included. A duplicate ID throws here and ends up in the catch
                // block.
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.Duties.ToDictionary(x => x.ID.ToString(), x => (dynamic)x);
                List<dynamic> outdatedItems, missingItems;
                (sharingLog, readErrors, outdatedItems, missingItems) = SyncSpecificSharedDataList(await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_DUTIES).GetSnapshotAsync(), localDataDictionary);
                if (!string.IsNullOrWhiteSpace(sharingLog))
                    sharingLog += Environment.NewLine;

                // A read error leaves the local duties and DutiesTimestamp unchanged.
                if (!string.IsNullOrWhiteSpace(readErrors))
                    sharingLog += readErrors + Environment.NewLine;
                else
                {
                    foreach (var item in outdatedItems)
                    {
                        // The shared item goes through JSON to become a typed Duty before
                        // AddUpdateDuty stores it.
                        Duty sharedItem = JsonConvert.DeserializeObject<Duty>(JsonConvert.SerializeObject(item));
                        JWSchedulerDataObject.AddUpdateDuty(sharedItem, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogDuty(JWSchedulerDataObject, sharedItem, false);
                    }

                    foreach (var item in missingItems)
                    {
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogDuty(JWSchedulerDataObject, (Duty)item, true);
                    }

                    // Without missing items or edit access, DutiesTimestamp takes the server's
                    // value instead of a new one.
                    if (missingItems.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Duty))
                    {
                        // The new UTC timestamp is also copied to the caller's timestamps object
                        // on the next line.
                        JWSchedulerDataObject.DataTimestamps.DutiesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.DutiesTimestamp = JWSchedulerDataObject.DataTimestamps.DutiesTimestamp;
                        (bool success, string compressedEncryptedString) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.Duties.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        if (success)
                        {
                            // The upload happens only after encryption succeeds, so the shared
                            // document is never replaced with unencrypted data.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_DUTIES).SetAsync(new { data = compressedEncryptedString });
                        }
                        else
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + compressedEncryptedString;

                    }
                    else
                        JWSchedulerDataObject.DataTimestamps.DutiesTimestamp = serverDataTimestamp;
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed upload, is logged and returned rather than
                // thrown.
                sharingLog = sharingLog + Environment.NewLine + "SyncDuties Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
    }
}
