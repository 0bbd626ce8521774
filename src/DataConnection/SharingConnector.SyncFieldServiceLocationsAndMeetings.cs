/*
 * Syncs two kinds of shared congregation data, field service locations and field service meetings,
 * between the local JWSchedulerDataObject and a Firestore shared-data collection, with one method
 * per kind that follow the same steps. Each method builds a dictionary of local items keyed by ID,
 * reads that kind's Firestore document, and passes both to SyncSpecificSharedDataList. That call
 * returns a message, a validation response, server items to apply locally, and local items to
 * report. Server items are applied locally and logged, and local items are logged; with edit
 * access, the whole list is compressed, encrypted and written back under a fresh UTC timestamp.
 * Otherwise the local timestamp takes the server's value, and either way the method returns the
 * accumulated sharing log.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using Spire.Doc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        #region Methods

        // Field Services Locations
        private async Task<string> SyncFieldServiceLocations(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string validationResponse = "";
            try
            {
                // GroupBy ID followed by First keeps only the first item for each ID, because
                // ToDictionary would throw on a duplicate key. Keys are ID strings and values are
                // boxed as object to fit the dictionary type passed to SyncSpecificSharedDataList.
                var localDataDictionary = JWSchedulerDataObject.FieldServiceLocations.GroupBy(p => p.ID).Select(g => g.First()).ToDictionary(x => x.ID.ToString(), x => (object)x);
                var snapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_LOCATIONS).GetSnapshotAsync();
                (string message, string validationResponse, List<object> serverDataList, List<object> newClientData) result = SyncSpecificSharedDataList(snapshot, localDataDictionary);
                // The message and validation response are kept apart because only a validation
                // response stops the merge below.
                sharingLog = result.message;
                validationResponse = result.validationResponse;

                var serverDataList = result.serverDataList;
                var newClientData = result.newClientData;

                // A non-empty message gets a trailing newline so the validation text or the
                // per-item log entries start on a new line.
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = sharingLog + Environment.NewLine;
                }
                // When a validation response is present, nothing is applied locally, nothing is
                // uploaded and no timestamp changes; only the log text is returned.
                if (!string.IsNullOrWhiteSpace(validationResponse))
                {
                    sharingLog = sharingLog + validationResponse + Environment.NewLine;
                }
                else
                {

                    // Update local field service locations based on new server version
                    foreach (var serverData in serverDataList)
                    {
                        // Server items arrive as plain objects, so a JSON round trip turns each
                        // one into a typed FieldServiceLocation before it is stored.
                        string jsonString = JsonConvert.SerializeObject(serverData);
                        var fieldServiceLocation = JsonConvert.DeserializeObject<FieldServiceLocation>(jsonString);

                        // Update program to have desired server version of field service location
                        JWSchedulerDataObject.AddUpdateFieldServiceLocation(fieldServiceLocation, true);


                        // Add to Congregation sharing log
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogFieldServiceLocation(JWSchedulerDataObject, fieldServiceLocation, false);
                    }


                    // Update server data based on new local data versions or deleted items
                    foreach (var clientData in newClientData)
                    {
                        // This cast throws if an entry is not a FieldServiceLocation, and the
                        // exception is then handled by the catch block below.
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogFieldServiceLocation(JWSchedulerDataObject, (FieldServiceLocation)clientData, true);
                    }
                    // Both checks are needed. Without edit access, local changes are still logged
                    // but never uploaded, and the else branch resets the local timestamp to the
                    // server's value.
                    if (newClientData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceLocation))
                    {
                        // Update timestamp and data in firebase
                        JWSchedulerDataObject.DataTimestamps.FieldServiceLocationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // The new timestamp is UTC time written as yyyyMMddHHmmss digits and
                        // parsed to a long, so numeric order matches time order. Copying it into
                        // the dynamic timestampsUpdated object requires that object to have a
                        // settable FieldServiceLocationsTimestamp member, or the runtime binder
                        // throws.
                        timestampsUpdated.FieldServiceLocationsTimestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceLocationsTimestamp;

                        // The whole local list is uploaded, not just the changed items, with
                        // duplicate IDs removed in the same way as for the dictionary.
                        string fieldServiceLocationJSON = JsonConvert.SerializeObject(JWSchedulerDataObject.FieldServiceLocations.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings);

                        (bool sucessfullEncryption, string encreptedFieldServiceLocationJSON) = CompressEncryptSharedData(fieldServiceLocationJSON);

                        // When encryption fails, the Firestore document is not overwritten, and
                        // the second tuple value is shown as the failure detail.
                        if (sucessfullEncryption)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_LOCATIONS).SetAsync(new { data = encreptedFieldServiceLocationJSON });
                        }
                        else
                        {
                            // This assignment replaces the accumulated log with only the
                            // encryption failure message.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encreptedFieldServiceLocationJSON;
                        }
                    }
                    else
                    {
                        // Taking the server timestamp records that the local copy now matches the
                        // server version that was just merged.
                        JWSchedulerDataObject.DataTimestamps.FieldServiceLocationsTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception e)
            {
                // Exception text is appended to whatever log has been built so far, then written
                // to the error log and returned, so callers get a string instead of an exception.
                sharingLog = sharingLog + Environment.NewLine + "SyncFieldServiceLocations Error: " + e.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

        // Field Services Meetings
        private async Task<string> SyncFieldServiceMeetings(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string validationResponse = "";
            try
            {
                // The same deduplication as for locations applies: the first meeting for each ID
                // wins and ToDictionary cannot meet a duplicate key.
                var localDataDictionary = JWSchedulerDataObject.FieldServiceMeetings.GroupBy(p => p.ID).Select(g => g.First()).ToDictionary(x => x.ID.ToString(), x => (object)x);
                var snapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_MEETINGS).GetSnapshotAsync();
                (string message, string validationResponse, List<object> serverDataList, List<object> newClientData) result = SyncSpecificSharedDataList(snapshot, localDataDictionary);
                sharingLog = result.message;
                validationResponse = result.validationResponse;

                var serverDataList = result.serverDataList;
                var newClientData = result.newClientData;

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = sharingLog + Environment.NewLine;
                }
                // As with locations, a validation response skips every local and server update for
                // meetings.
                if (!string.IsNullOrWhiteSpace(validationResponse))
                {
                    sharingLog = sharingLog + validationResponse + Environment.NewLine;
                }
                else
                {

                    // Update local field service meeting based on new server version
                    foreach (var serverData in serverDataList)
                    {
                        // The JSON round trip turns each generic server item into a typed
                        // FieldServiceMeeting.
                        string jsonString = JsonConvert.SerializeObject(serverData);
                        var fieldServiceMeeting = JsonConvert.DeserializeObject<FieldServiceMeeting>(jsonString);

                        // Update program to have desired server version of field service meeting
                        JWSchedulerDataObject.AddUpdateFieldServiceMeeting(fieldServiceMeeting, true);


                        // Add to Congregation sharing log
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogFieldServiceMeeting(JWSchedulerDataObject, fieldServiceMeeting, false);
                    }


                    // Update server data based on new local data versions or deleted items
                    foreach (var clientData in newClientData)
                    {
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogFieldServiceMeeting(JWSchedulerDataObject, (FieldServiceMeeting)clientData, true);
                    }
                    // Upload needs both local changes and edit access for meetings; otherwise the
                    // else branch adopts the server timestamp.
                    if (newClientData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceMeeting))
                    {
                        // Update timestamp and data in firebase
                        JWSchedulerDataObject.DataTimestamps.FieldServiceMeetingsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // The dynamic timestampsUpdated object must have a settable
                        // FieldServiceMeetingsTimestamp member to receive the new value.
                        timestampsUpdated.FieldServiceMeetingsTimestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceMeetingsTimestamp;

                        string fieldServiceMeetingJSON = JsonConvert.SerializeObject(JWSchedulerDataObject.FieldServiceMeetings.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings);

                        (bool sucessfullEncryption, string encreptedFieldServiceMeetingJSON) = CompressEncryptSharedData(fieldServiceMeetingJSON);

                        if (sucessfullEncryption)
                        {
                            // This write replaces the entire meetings document with a single
                            // encrypted data field.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_MEETINGS).SetAsync(new { data = encreptedFieldServiceMeetingJSON });
                        }
                        else
                        {
                            // As with locations, the encryption failure message replaces the whole
                            // log rather than being added to it.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encreptedFieldServiceMeetingJSON;
                        }
                    }
                    else
                    {
                        JWSchedulerDataObject.DataTimestamps.FieldServiceMeetingsTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception e)
            {
                // The meetings error path matches the locations one: it logs, writes to the error
                // log and returns the text instead of rethrowing.
                sharingLog = sharingLog + Environment.NewLine + "SyncFieldServiceMeetings Error: " + e.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

        #endregion Methodss
    }
}
