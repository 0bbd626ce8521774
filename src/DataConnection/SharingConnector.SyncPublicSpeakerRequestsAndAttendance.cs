/*
 * Synchronizes two shared lists, public speaker requests and meeting attendance records, between
 * the local data object and documents in the shared Firestore collection. Each method keys its
 * local items by ID, reads one document snapshot, and passes both to SyncSpecificSharedDataList.
 * That call returns a log, an error, items to take in from the server, and local items that
 * changed. Incoming items are merged locally. If local items changed and the user has edit access,
 * the whole list is compressed, encrypted and written back under a fresh UTC timestamp; otherwise
 * the server's timestamp is adopted. Both methods return the log text, and any exception is
 * appended to it and written to the error log.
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

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        /// <summary>
        /// Records a new timestamp on the dynamic timestampsUpdated object only when it uploads;
        /// serverDataTimestamp is used only when nothing is uploaded.
        /// </summary>
        private async Task<string> SyncPublicSpeakerRequests(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string sendSharingError = "";
            try
            {
                // ToDictionary throws on a duplicate ID, and the catch block below turns that into
                // a returned log entry.
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.PublicSpeakerRequests.ToDictionary(x => x.ID.ToString(), x => (dynamic)x);
                var snapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_PUBLIC_SPEAKER_REQUESTS).GetSnapshotAsync();
                (sharingLog, sendSharingError, List<dynamic> changedOrAddedData, List<dynamic> changedLocalData) = SyncSpecificSharedDataList(snapshot, localDataDictionary);

                // Puts a line break after any log text from the comparison, so the entries
                // appended next start on their own line.
                if (!String.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += Environment.NewLine;
                }

                // When the comparison reports an error, nothing is merged, uploaded or
                // re-timestamped, and the error is only logged.
                if (!String.IsNullOrWhiteSpace(sendSharingError))
                {
                    sharingLog += sendSharingError + Environment.NewLine;
                }
                else
                {
                    foreach (var data in changedOrAddedData)
                    {
                        // The JSON round trip turns the dynamic item from the comparison into a
                        // typed PublicSpeakerRequest before it is merged.
                        PublicSpeakerRequest updatedOrAddedData = JsonConvert.DeserializeObject<PublicSpeakerRequest>(JsonConvert.SerializeObject(data));
                        JWSchedulerDataObject.AddUpdatePublicSpeakerRequest(updatedOrAddedData, true);
                        // The false argument marks the entry as received; the local-change entries
                        // below pass true.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicSpeakerRequest(JWSchedulerDataObject, updatedOrAddedData, false);
                    }

                    foreach (var data in changedLocalData)
                    {
                        // The cast assumes each changed local item is one of the
                        // PublicSpeakerRequest objects supplied in localDataDictionary.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicSpeakerRequest(JWSchedulerDataObject, (PublicSpeakerRequest)data, true);
                    }

                    // Uploading needs both at least one local change and edit access for this data
                    // type.
                    if (changedLocalData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.PublicSpeakerRequest))
                    {
                        // Formats UTC now as year, month, day, hour, minute and second digits and
                        // parses them into a 14-digit number, so a later time gives a larger
                        // value.
                        JWSchedulerDataObject.DataTimestamps.PublicSpeakerRequestsTimestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // Copies the new timestamp to timestampsUpdated so the caller can see
                        // which lists were sent.
                        timestampsUpdated.PublicSpeakerRequestsTimestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakerRequestsTimestamp;

                        // Grouping by ID and taking the first of each group drops later
                        // duplicates, so each ID is uploaded once.
                        string speakingAssignmentsJson = JsonConvert.SerializeObject(JWSchedulerDataObject.PublicSpeakerRequests.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings);

                        (bool dataEncryptedSuccessfully, string sharedString) = CompressEncryptSharedData(speakingAssignmentsJson);

                        if (dataEncryptedSuccessfully)
                        {
                            // SetAsync replaces the whole document with a single data field that
                            // holds the encrypted text.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_PUBLIC_SPEAKER_REQUESTS).SetAsync(
                                new
                                {
                                    data = sharedString
                                });
                        }
                        else
                        {
                            // Here the log is replaced rather than appended, leaving only the
                            // encryption message and the text that came back from
                            // CompressEncryptSharedData.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + sharedString;
                        }
                    }
                    else
                    {
                        // With no upload, the local timestamp takes the server's value so both
                        // sides match.
                        JWSchedulerDataObject.DataTimestamps.PublicSpeakerRequestsTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // Keeps any log gathered before the failure and adds the full exception text.
                sharingLog = sharingLog + Environment.NewLine + "SyncPublicSpeakerRequests Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

        /// <summary>
        /// Follows the same steps as SyncPublicSpeakerRequests, using the meeting attendance
        /// document, model, access type and timestamp field.
        /// </summary>
        private async Task<string> SyncMeetingAttendanceRecords(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string sendSharingError = "";
            try
            {
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.MeetingAttendanceRecords.ToDictionary(x => x.ID.ToString(), x => (dynamic)x);
                var snapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_MEETING_ATTENDANCE_RECORDS).GetSnapshotAsync();
                (sharingLog, sendSharingError, List<dynamic> changedOrAddedData, List<dynamic> changedLocalData) = SyncSpecificSharedDataList(snapshot, localDataDictionary);

                if (!String.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += Environment.NewLine;
                }

                if (!String.IsNullOrWhiteSpace(sendSharingError))
                {
                    sharingLog += sendSharingError + Environment.NewLine;
                }
                else
                {
                    foreach (var data in changedOrAddedData)
                    {
                        // Converts the dynamic item to a typed MeetingAttendanceRecord before it
                        // is merged.
                        MeetingAttendanceRecord updatedOrAddedData = JsonConvert.DeserializeObject<MeetingAttendanceRecord>(JsonConvert.SerializeObject(data));
                        JWSchedulerDataObject.AddUpdateMeetingAttendanceRecord(updatedOrAddedData, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogMeetingAttendanceRecord(JWSchedulerDataObject, updatedOrAddedData, false);
                    }

                    foreach (var data in changedLocalData)
                    {
                        // The cast assumes the changed items are the MeetingAttendanceRecord
                        // objects supplied in localDataDictionary.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogMeetingAttendanceRecord(JWSchedulerDataObject, (MeetingAttendanceRecord)data, sent: true);
                    }

                    // Uploads only when local records changed and the user may edit attendance
                    // records.
                    if (changedLocalData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.MeetingAttendanceRecord))
                    {
                        JWSchedulerDataObject.DataTimestamps.MeetingAttendanceRecordsTimestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.MeetingAttendanceRecordsTimestamp = JWSchedulerDataObject.DataTimestamps.MeetingAttendanceRecordsTimestamp;

                        // Only the first record for each ID is serialized.
                        string meetingAttendanceRecordsJson = JsonConvert.SerializeObject(JWSchedulerDataObject.MeetingAttendanceRecords.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings);

                        (bool dataEncryptedSuccessfully, string sharedString) = CompressEncryptSharedData(meetingAttendanceRecordsJson);

                        if (dataEncryptedSuccessfully)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_MEETING_ATTENDANCE_RECORDS).SetAsync(
                                new
                                {
                                    data = sharedString
                                });
                        }
                        else
                        {
                            // Replaces the accumulated log with the encryption message.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + sharedString;
                        }
                    }
                    else
                    {
                        // Adopts the server timestamp when nothing was sent.
                        JWSchedulerDataObject.DataTimestamps.MeetingAttendanceRecordsTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The exception is logged together with the text collected before it.
                sharingLog = sharingLog + Environment.NewLine + "SyncMeetingAttendanceRecords Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
    }
}
