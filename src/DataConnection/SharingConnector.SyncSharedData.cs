/*
 * Syncs the congregation's shared data lists with Firestore. SyncSharedData walks the table from
 * SharedDataListSyncs and compares each list's local DataTimestamps value with the server field of
 * the same name. It runs that list's sync delegate only when the two differ or the server value is
 * 0. The delegates share one ExpandoObject of changed timestamps, which is merged into the
 * timestamps document once, after the loop. The log texts they return are collected, compressed
 * and encrypted, appended to the sharing logs document and written to disk. Progress texts,
 * SharingStatus and ErrorMessage report the run to the UI, and any exception ends it with an error
 * status.
 */
using Google.Cloud.Firestore;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        /// <summary>
        /// Syncs every shared data list whose server timestamp differs from the local one, with the Sync... method of its type
        /// (each merges the server's list and the local one and uploads the local changes), as SharingConnector1.SyncAllSharedData
        /// does per type. The server timestamps are the fields of the data timestamps document, named as the DataTimestamps
        /// properties; the Sync... methods put the timestamps they change into timestampsUpdated, which is merged into that document.
        /// Called by the listener of the data timestamps document (with its snapshot) and after local changes (snapshot null).
        /// </summary>
        public async Task SyncSharedData(string congregationID, DocumentSnapshot serverDataTimestampsDocumentSnapshot = null)
        {
            // An invalid ID ends the run before the status becomes Syncing, so the UI goes
            // straight from its previous state to ServerError.
            if (!HelperMethods.IsCongregationIDValid(congregationID))
            {
                ErrorMessage = "SharingConnector - SyncSharedData() Error: Congregation ID invalid. congregationID: " + congregationID;
                SharingStatus = SharingStatusTypes.ServerError;
                return;
            }

            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Syncing1;

                SharingStatus = SharingStatusTypes.Syncing;
                // Clearing ErrorMessage here lets the last line choose Connected or ServerError:
                // anything that sets ErrorMessage during the run without throwing makes the result
                // ServerError.
                ErrorMessage = "";

                if (serverDataTimestampsDocumentSnapshot == null)
                {
                    // With no snapshot from the listener, the current timestamps document is read
                    // once and used for every list below.
                    serverDataTimestampsDocumentSnapshot = await _dataTimestampsDocumentReference.GetSnapshotAsync();
                }

                List<SharingLog> sharingLogs = new List<SharingLog>();
                dynamic timestampsUpdated = new ExpandoObject();

                // Lists are synced one at a time, in table order, and each delegate is awaited
                // before the next starts.
                foreach ((string timestampName, SharedDataTypes sharedDataType, Func<long, dynamic, Task<string>> syncSharedDataList) in SharedDataListSyncs())
                {
                    JWSchedulerDataObject.SharingSyncProgressTextSecondary = CongregationSharingHelpers.GetSharedDataTypeName(sharedDataType, JWSchedulerDataObject);

                    // Read by reflection, so timestampName must exactly match a long property of
                    // DataTimestamps. Otherwise GetProperty gives null or the cast fails, and the
                    // general catch ends the run.
                    long localDataTimestamp = (long)typeof(DataTimestamps).GetProperty(timestampName).GetValue(JWSchedulerDataObject.DataTimestamps);
                    long serverDataTimestamp = CongregationSharingHelpers.GetServerTimestamp(serverDataTimestampsDocumentSnapshot, timestampName);
                    string sharingLogHeader = CongregationSharingLogCreator.GetSharedDataSyncTitle(JWSchedulerDataObject, sharedDataType);

                    // Example: local 1800 and server 1800 is skipped; server 1900 is synced;
                    // server 0 is synced even when local is also 0.
                    if (serverDataTimestamp == 0 || serverDataTimestamp != localDataTimestamp)
                    {
                        // The delegate receives the server timestamp and the shared
                        // timestampsUpdated object and returns its log text.
                        string sharingLog = await syncSharedDataList(serverDataTimestamp, timestampsUpdated);
                        // A list that changed nothing to report returns a blank log and adds no
                        // entry.
                        if (!string.IsNullOrWhiteSpace(sharingLog))
                        {
                            // The header is built before the sync and the date is taken after it,
                            // when the log is recorded.
                            sharingLogs.Add(new SharingLog { SharedDataType = sharedDataType, SharingLogHeader = sharingLogHeader, SharingLogText = sharingLog, Date = DateTime.Now });
                        }
                    }
                }

                if (SendSharedPersons)
                {
                    JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.SharedPersons;
                    // Shared persons are sent after every list has been synced, and only when the
                    // flag was set.
                    await ProcessSendSharedPersons();
                    // The flag is cleared only after the send completes; if it throws, the flag
                    // stays true and the next run sends again.
                    SendSharedPersons = false;
                }

                IDictionary<string, object> serverDataTimestampsUpdated = timestampsUpdated;
                // When no delegate changed a timestamp, the timestamps document is not written at
                // all.
                if (serverDataTimestampsUpdated.Count > 0)
                {
                    // MergeAll writes only the fields in this dictionary, so the timestamps of
                    // lists left unsynced stay as they are on the server.
                    await _dataTimestampsDocumentReference.SetAsync(new Dictionary<string, object>(serverDataTimestampsUpdated), SetOptions.MergeAll);
                }

                // All logs of this run are serialized together and stored as one compressed,
                // encrypted string.
                if (sharingLogs.Count > 0)
                {
                    (bool encryptionSucceeded, string sharingLogsCompressedEncrypted) = CompressEncryptSharedData(JsonConvert.SerializeObject(sharingLogs, jsonSettings));
                    if (encryptionSucceeded)
                    {
                        try
                        {
                            // ArrayUnion appends this run's string to the logs array. Each write
                            // also pushes expiryDate to DATA_EXPIRY_DAYS_SHARING_LOG days from
                            // now, in UTC.
                            await _sharingLogsDocumentReference.SetAsync(new
                            {
                                logs = FieldValue.ArrayUnion(sharingLogsCompressedEncrypted),
                                expiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARING_LOG).ToUniversalTime(),
                            }, SetOptions.MergeAll);
                        }
                        catch (Exception ex)
                        {
                            // An upload failure is only logged: the local copy is still written
                            // and the sync status is not changed.
                            LogWriter.WriteErrorLog("SharingConnector => Send Log File Error: " + ex);
                        }

                        // The local copy is written only when encryption succeeded, even if the
                        // upload failed.
                        JWSchedulerDataObject.FileWriter.WriteCongregationSharingLogsMyComputer(sharingLogs);
                    }
                    else
                    {
                        LogWriter.WriteErrorLog("SharingConnector => Send Log File Error: " + sharingLogsCompressedEncrypted);
                    }
                }

                // The secondary progress text is cleared only on this success path; the catch
                // blocks leave the last list's name showing.
                JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";
            }
            catch (RpcException ex)
            {
                // The exception text decides the status: text that IsInternetError recognises
                // gives InternetError, and anything else gives ConnectionError.
                SharingStatus = CongregationSharingHelpers.IsInternetError(ex.ToString()) ? SharingStatusTypes.InternetError : SharingStatusTypes.ConnectionError;
                ErrorMessage = "SyncSharedData Rpc Error: " + ex;
                // Returning skips the last line, so the error status set here stays in place.
                return;
            }
            catch (Exception ex)
            {
                // Reflection failures and local file or serialization errors also land here and
                // are reported as connection or internet errors.
                SharingStatus = CongregationSharingHelpers.IsInternetError(ex.ToString()) ? SharingStatusTypes.InternetError : SharingStatusTypes.ConnectionError;
                ErrorMessage = "SyncSharedData General Error: " + ex;
                return;
            }

            // Reached only when nothing threw; the result depends on whether ErrorMessage is still
            // blank.
            SharingStatus = string.IsNullOrWhiteSpace(ErrorMessage) ? SharingStatusTypes.Connected : SharingStatusTypes.ServerError;
        }

        /// <summary>
        /// The shared data lists that SharingConnector syncs: the DataTimestamps property (and server field) of each, its type and its Sync... method.
        /// </summary>
        private List<(string TimestampName, SharedDataTypes SharedDataType, Func<long, dynamic, Task<string>> Sync)> SharedDataListSyncs()
        {
            // Each row's first value names both the DataTimestamps property and the server field.
            // A new shared list needs a row here, a matching property and a delegate with this
            // signature.
            return new List<(string, SharedDataTypes, Func<long, dynamic, Task<string>>)>
            {
                ("CongregationTimestamp", SharedDataTypes.Congregation, SyncCongregation),
                ("CongregationAppTimestamp", SharedDataTypes.CongregationApp, SyncCongregationApp),
                ("CongregationScheduleTimestamp", SharedDataTypes.CongregationSchedule, SyncCongregationSchedule),
                ("CongregationTerritoryTimestamp", SharedDataTypes.CongregationTerritory, SyncCongregationTerritory),
                ("CongregationAnnouncementsTimestamp", SharedDataTypes.CongregationAnnouncement, SyncCongregationAnnouncements),
                ("CongregationDocumentsTimestamp", SharedDataTypes.CongregationDocument, SyncCongregationDocuments),
                ("CongregationEventsTimestamp", SharedDataTypes.CongregationEvent, SyncCongregationEvents),
                ("CongregationFieldServiceReportsTimestamp", SharedDataTypes.CongregationFieldServiceReport, SyncCongregationFieldServiceReports),
                ("FieldServiceGroupsTimestamp", SharedDataTypes.FieldServiceGroup, SyncFieldServiceGroups),
                ("OtherGroupsTimestamp", SharedDataTypes.OtherGroup, SyncOtherGroups),
                ("FamiliesTimestamp", SharedDataTypes.Family, SyncFamilies),
                ("CircuitsTimestamp", SharedDataTypes.Circuit, SyncCircuits),
                ("PublicSpeakerCongregationsTimestamp", SharedDataTypes.PublicSpeakerCongregation, SyncPublicSpeakerCongregations),
                ("PublicSpeakersTimestamp", SharedDataTypes.PublicSpeaker, SyncPublicSpeakers),
                ("PublicSpeakerRequestsTimestamp", SharedDataTypes.PublicSpeakerRequest, SyncPublicSpeakerRequests),
                ("MeetingAttendanceRecordsTimestamp", SharedDataTypes.MeetingAttendanceRecord, SyncMeetingAttendanceRecords),
                ("LiteratureRequestsTimestamp", SharedDataTypes.LiteratureRequest, SyncLiteratureRequests),
                ("LiteratureItemsTimestamp", SharedDataTypes.LiteratureItem, SyncLiteratureItems),
                ("PersonsTimestamp", SharedDataTypes.Person, SyncPersons),
                ("UnavailablePeriodsTimestamp", SharedDataTypes.AwayPeriod, SyncUnavailablePeriods),
                ("LocalNeedsTimestamp", SharedDataTypes.LocalNeed, SyncLocalNeeds),
                ("WeekendMeetingSchedulesTimestamp", SharedDataTypes.WeekendMeetingSchedule, SyncWeekendMeetingSchedules),
                ("AssignmentsPTTimestamp", SharedDataTypes.AssignmentPublicTalk, SyncAssignmentsPT),
                ("AssignmentsWeekendTimestamp", SharedDataTypes.AssignmentWeekend, SyncAssignmentsWeekend),
                ("AssignmentsFieldServiceTimestamp", SharedDataTypes.AssignmentFieldService, SyncAssignmentsFieldService),
                ("DutiesTimestamp", SharedDataTypes.Duty, SyncDuties),
                ("FieldServiceLocationsTimestamp", SharedDataTypes.FieldServiceLocation, SyncFieldServiceLocations),
                ("FieldServiceMeetingsTimestamp", SharedDataTypes.FieldServiceMeeting, SyncFieldServiceMeetings),
                ("FieldServiceTemplatesTimestamp", SharedDataTypes.FieldServiceTemplate, SyncFieldServiceTemplates),
                ("PublicWitnessingLocationsTimestamp", SharedDataTypes.PublicWitnessingLocation, SyncPublicWitnessingLocations),
                ("PublicWitnessingReservationsTimestamp", SharedDataTypes.PublicWitnessingReservation, SyncPublicWitnessingReservations),
                ("PublicWitnessingTemplatesTimestamp", SharedDataTypes.PublicWitnessingTemplate, SyncPublicWitnessingTemplates),
                ("MaintenanceTaskCategoriesTimestamp", SharedDataTypes.MaintenanceTaskCategory, SyncMaintenanceTaskCategories),
                ("MaintenanceTasksTimestamp", SharedDataTypes.MaintenanceTask, SyncMaintenanceTasks),
                ("COVisitActivitiesTimestamp", SharedDataTypes.COVisitActivity, SyncCOVisitActivities),
                ("Territories1Timestamp", SharedDataTypes.Territory1, SyncTerritories1),
                ("Territories2Timestamp", SharedDataTypes.Territory2, SyncTerritories2),
                ("Territories3Timestamp", SharedDataTypes.Territory3, SyncTerritories3),
                ("TerritoryAddresses1Timestamp", SharedDataTypes.TerritoryAddress1, SyncTerritoryAddresses1),
                ("TerritoryAddresses2Timestamp", SharedDataTypes.TerritoryAddress2, SyncTerritoryAddresses2),
                ("TerritoryAddresses3Timestamp", SharedDataTypes.TerritoryAddress3, SyncTerritoryAddresses3),
                ("TerritoryAddressApartments1Timestamp", SharedDataTypes.TerritoryAddressApartment1, SyncTerritoryAddressApartments1),
                ("TerritoryAddressApartments2Timestamp", SharedDataTypes.TerritoryAddressApartment2, SyncTerritoryAddressApartments2),
                ("TerritoryAddressApartments3Timestamp", SharedDataTypes.TerritoryAddressApartment3, SyncTerritoryAddressApartments3),
                ("TerritoryLabelsTimestamp", SharedDataTypes.TerritoryLabel, SyncTerritoryLabels),
                ("TasksUserTimestamp", SharedDataTypes.TaskUser, SyncTasksUser),
                ("EmailTemplatesTimestamp", SharedDataTypes.EmailTemplate, SyncEmailTemplates),
            };
        }
    }
}
