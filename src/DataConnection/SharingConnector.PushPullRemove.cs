/*
 * Moves congregation data between this program and a Firestore-backed sharing service. It can push
 * one encrypted data document together with its timestamps and sharing logs, reset local data for
 * a pull, delete a congregation's shared data, logs and persons, and ask a cloud function to
 * resend a verification code. The push and remove methods drive the shared SharingStatus property:
 * Syncing while working, Connected on success, and InternetError or ConnectionError on failure,
 * with ErrorMessage filled from the exception text. Exceptions raised inside their try blocks are
 * caught rather than passed to callers, so callers read SharingStatus afterwards.
 * RemoveCongregationAndSharedData depends on this by reading the status that RemoveSharedData
 * leaves behind.
 */
using Firebase.Auth;
using Flurl.Http;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.V1;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using RandomNameGeneratorLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static JW_Scheduler.Helpers.HelperMethods;
using static JW_Scheduler.UI_Objects.ProgramConstants;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        /// <summary>
        /// Uploads one shared data document, merges its timestamp entry, and then appends the
        /// encrypted sharing logs. dataDocument names the document in the shared-data collection,
        /// dataObject is serialized to JSON as its content, and timestampObject is merged into the
        /// timestamps document. When db is null nothing is sent, and SharingStatus is left
        /// unchanged.
        /// </summary>
        public async Task PushSharedData(string dataName, string dataDocument, dynamic dataObject, dynamic timestampObject, List<SharingLog> sharingLogs)
        {
            // Shows which data set is being pushed. It is cleared again at the end of the try
            // block, but an exception skips that clearing.
            JWSchedulerDataObject.SharingSyncProgressTextSecondary = dataName;

            try
            {
                if (db is not null)
                {
                    SharingStatus = SharingStatusTypes.Syncing;

                    // The logs are encrypted first. If that fails, the method stops before any
                    // batch is built, so no server or local write happens.
                    string sharingLogsJson = JsonConvert.SerializeObject(sharingLogs.ToList(), jsonSettings);

                    // Both values are placeholders only; the deconstructing assignment below
                    // replaces them.
                    var isEncryptionSuccessfulLog = false;
                    var sharingLogsCompressedEncrypted = "";
                    (isEncryptionSuccessfulLog, sharingLogsCompressedEncrypted) = CompressEncryptSharedData(sharingLogsJson);

                    if (isEncryptionSuccessfulLog)
                    {

                        // The delete, the data write and the timestamp merge are queued in one
                        // write batch. Firestore applies all three together, or none of them, when
                        // CommitAsync runs.
                        WriteBatch batch = db.StartBatch();
                        // The Delete and the Set target the same document in the same batch, so
                        // afterwards the document holds only the new data field.
                        batch.Delete(_sharedDataCollectionReference.Document(dataDocument));

                        // dataObject is dynamic, so the JSON follows its runtime type. It uses the
                        // same jsonSettings as the logs.
                        string dataObjectJson = JsonConvert.SerializeObject(dataObject, jsonSettings);

                        var isEncryptionSuccessful = false;
                        var sharedDataCompressedEncrypted = "";
                        (isEncryptionSuccessful, sharedDataCompressedEncrypted) = CompressEncryptSharedData(dataObjectJson);

                        // If the data itself cannot be encrypted, the batch built above is dropped
                        // without being committed, so the queued Delete never reaches the server.
                        if (isEncryptionSuccessful)
                        {

                            // The stored document has a single field, data, which holds the
                            // compressed and encrypted JSON string.
                            batch.Set(_sharedDataCollectionReference.Document(dataDocument), new { data = sharedDataCompressedEncrypted });

                            // MergeAll writes only the fields present in timestampObject, so the
                            // timestamps of other data types in the same document are kept.
                            batch.Set(_dataTimestampsDocumentReference, timestampObject, SetOptions.MergeAll);

                            // The batched writes are sent only here. A failed commit applies none
                            // of them and lands in the catch blocks below.
                            await batch.CommitAsync();

                            // Save Sharing Logs Local Copy
                            JWSchedulerDataObject.FileWriter.WriteCongregationSharingLogsMyComputer(sharingLogs.ToList());

                            // Save Sharing Logs
                            try
                            {
                                // The logs are written outside the batch, after the commit, in
                                // their own try. A failure here only goes to the error log, and
                                // the push still ends as Connected. FieldValue.ArrayUnion adds the
                                // encrypted string to the logs array only if an equal element is
                                // not already there. MergeAll keeps the document's other fields,
                                // and expiryDate moves to DATA_EXPIRY_DAYS_SHARING_LOG days from
                                // now, in UTC, on every push.
                                await _sharingLogsDocumentReference.SetAsync(new
                                {
                                    logs = FieldValue.ArrayUnion(sharingLogsCompressedEncrypted),
                                    expiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARING_LOG).ToUniversalTime(),
                                }, SetOptions.MergeAll);
                            }
                            catch (Exception ex)
                            {
                                LogWriter.WriteErrorLog("SharingConnector => Send Push Log File Error: " + ex);
                            }

                            // Reached only after the data commit succeeded, whatever happened to
                            // the log write.
                            SharingStatus = SharingStatusTypes.Connected;
                        }
                        else
                        {
                            // The data could not be encrypted although the logs could; the
                            // uncommitted batch is abandoned.
                            SharingStatus = SharingStatusTypes.ConnectionError;
                            ErrorMessage = "PushSharedData Error. " + JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + sharingLogsCompressedEncrypted;
                        }
                    }
                    else
                    {
                        // The logs could not be encrypted; nothing was written remotely or
                        // locally.
                        SharingStatus = SharingStatusTypes.ConnectionError;
                        ErrorMessage = "PushSharedData Error. " + JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + sharingLogsCompressedEncrypted;
                    }
                }

                // Cleared on every path that leaves the try normally, including when db is null.
                JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";

            }
            catch (RpcException e)
            {
                // Both catches classify the failure by passing the exception's text to
                // IsInternetError. A network failure wrapped in any exception type can therefore
                // still be reported as InternetError, while ErrorMessage keeps the full text.
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "PushSharedData Rpc Error: " + e.ToString();
            }
            catch (Exception e)
            {
                // Any other exception gets the same text-based classification, for example a
                // serialization failure or the ArgumentNullException that ToList throws for a null
                // sharingLogs.
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "PushSharedData General Error: " + e.ToString();
            }
        }

        /// <summary>
        /// Resets local state for one shared data type, or for every type when pullAllData is true.
        /// The checks are independent ifs rather than else-ifs, so with pullAllData every branch
        /// runs, and with a single type only the branches naming it run. Nothing here touches the
        /// network or SharingStatus.
        /// </summary>
        public void ProcessPullData(SharedDataTypes sharedDataType, bool pullAllData = false)
        {
            if (sharedDataType == SharedDataTypes.Congregation || pullAllData)
            {
                // The four congregation-level types keep a timestamp, which is set to -1 here
                // instead of clearing a collection.
                JWSchedulerDataObject.DataTimestamps.CongregationTimestamp = -1;
            }

            if (sharedDataType == SharedDataTypes.CongregationApp || pullAllData)
            {
                JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp = -1;
            }

            if (sharedDataType == SharedDataTypes.CongregationSchedule || pullAllData)
            {
                JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp = -1;
            }

            if (sharedDataType == SharedDataTypes.CongregationTerritory || pullAllData)
            {
                JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp = -1;
            }

            if (sharedDataType == SharedDataTypes.CongregationEvent || pullAllData)
            {
                // The list-based types are reset through their ClearAll methods, each called with
                // true.
                JWSchedulerDataObject.ClearAllCongregationEvents(true);
            }

            if (sharedDataType == SharedDataTypes.CongregationAnnouncement || pullAllData)
            {
                JWSchedulerDataObject.ClearAllCongregationAnnouncements(true);
            }

            if (sharedDataType == SharedDataTypes.CongregationDocument || pullAllData)
            {
                JWSchedulerDataObject.ClearAllCongregationDocuments(true);
            }

            if (sharedDataType == SharedDataTypes.CongregationFieldServiceReport || pullAllData)
            {
                JWSchedulerDataObject.ClearAllCongregationFieldServiceReports(true);
            }

            if (sharedDataType == SharedDataTypes.FieldServiceGroup || pullAllData)
            {
                JWSchedulerDataObject.ClearAllFieldServiceGroups(true);
            }

            if (sharedDataType == SharedDataTypes.OtherGroup || pullAllData)
            {
                JWSchedulerDataObject.ClearAllOtherGroups(true);
            }

            if (sharedDataType == SharedDataTypes.Family || pullAllData)
            {
                JWSchedulerDataObject.ClearAllFamilies(true);
            }

            if (sharedDataType == SharedDataTypes.Circuit || pullAllData)
            {
                JWSchedulerDataObject.ClearAllCircuits(true);
            }

            if (sharedDataType == SharedDataTypes.PublicSpeakerCongregation || pullAllData)
            {
                JWSchedulerDataObject.ClearAllPublicSpeakerCongregations(true);
            }

            if (sharedDataType == SharedDataTypes.PublicSpeaker || pullAllData)
            {
                JWSchedulerDataObject.ClearAllPublicSpeakers(true);
            }

            if (sharedDataType == SharedDataTypes.PublicSpeakerRequest || pullAllData)
            {
                JWSchedulerDataObject.ClearAllPublicSpeakerRequests(true);
            }

            if (sharedDataType == SharedDataTypes.LiteratureRequest || pullAllData)
            {
                JWSchedulerDataObject.ClearAllLiteratureRequests(true);
            }

            if (sharedDataType == SharedDataTypes.LiteratureItem || pullAllData)
            {
                JWSchedulerDataObject.ClearAllLiteratureItems(true);
            }

            if (sharedDataType == SharedDataTypes.MeetingAttendanceRecord || pullAllData)
            {
                JWSchedulerDataObject.ClearAllMeetingAttendanceRecords(true);
            }

            if (sharedDataType == SharedDataTypes.Person || pullAllData)
            {
                JWSchedulerDataObject.ClearAllPersons(true);
            }

            if (sharedDataType == SharedDataTypes.AwayPeriod || pullAllData)
            {
                JWSchedulerDataObject.ClearAllUnavailablePeriods(true);
            }

            if (sharedDataType == SharedDataTypes.EmergencyContact || pullAllData)
            {
                JWSchedulerDataObject.ClearAllEmergencyContacts(true);
            }

            // Publisher reports are left alone whenever the congregation disables publisher report
            // sharing, even when pullAllData is true.
            if ((sharedDataType == SharedDataTypes.PublisherReport || pullAllData) && !JWSchedulerDataObject.Congregation.DisablePublisherReportsSharing)
            {
                JWSchedulerDataObject.ClearAllPublisherReports(true);
            }

            if (sharedDataType == SharedDataTypes.CLMSchedule || pullAllData)
            {
                JWSchedulerDataObject.ClearAllCLMSchedules(true);
            }

            if (sharedDataType == SharedDataTypes.CLMAssignment || pullAllData)
            {
                JWSchedulerDataObject.ClearAllCLMAssignments(true);
            }

            if (sharedDataType == SharedDataTypes.WeekendMeetingSchedule || pullAllData)
            {
                JWSchedulerDataObject.ClearAllWeekendMeetingSchedules(true);
            }

            if (sharedDataType == SharedDataTypes.AssignmentPublicTalk || pullAllData)
            {
                JWSchedulerDataObject.ClearAllAssignmentsPT(true);
            }

            if (sharedDataType == SharedDataTypes.AssignmentWeekend || pullAllData)
            {
                JWSchedulerDataObject.ClearAllAssignmentsWeekend(true);
            }

            if (sharedDataType == SharedDataTypes.AssignmentFieldService || pullAllData)
            {
                JWSchedulerDataObject.ClearAllAssignmentsFieldService(true);
            }

            if (sharedDataType == SharedDataTypes.Duty || pullAllData)
            {
                JWSchedulerDataObject.ClearAllDuties(true);
            }

            if (sharedDataType == SharedDataTypes.FieldServiceLocation || pullAllData)
            {
                JWSchedulerDataObject.ClearAllFieldServiceLocations(true);
            }

            if (sharedDataType == SharedDataTypes.FieldServiceMeeting || pullAllData)
            {
                JWSchedulerDataObject.ClearAllFieldService(true);
            }

            if (sharedDataType == SharedDataTypes.FieldServiceTemplate || pullAllData)
            {
                JWSchedulerDataObject.ClearAllFieldServiceTemplates(true);
            }

            if (sharedDataType == SharedDataTypes.PublicWitnessingLocation || pullAllData)
            {
                JWSchedulerDataObject.ClearAllPublicWitnessing(true);
            }

            if (sharedDataType == SharedDataTypes.PublicWitnessingTemplate || pullAllData)
            {
                // The template type calls the same ClearAllPublicWitnessing as the location type,
                // so a full pull runs that clear twice in a row.
                JWSchedulerDataObject.ClearAllPublicWitnessing(true);
            }

            if (sharedDataType == SharedDataTypes.PublicWitnessingReservation || pullAllData)
            {
                JWSchedulerDataObject.ClearAllPublicWitnessingReservations(true);
            }

            if (sharedDataType == SharedDataTypes.MaintenanceTask || pullAllData)
            {
                JWSchedulerDataObject.ClearAllMaintenanceTasks(true);
            }

            if (sharedDataType == SharedDataTypes.MaintenanceTaskCategory || pullAllData)
            {
                JWSchedulerDataObject.ClearAllMaintenanceTaskCategories(true);
            }

            if (sharedDataType == SharedDataTypes.COVisitActivity || pullAllData)
            {
                JWSchedulerDataObject.ClearAllCOVisitActivities(true);
            }

            // The three numbered territory types share one ClearAllTerritories call. The address
            // and apartment groups below follow the same pattern: for example, TerritoryAddress2
            // clears every territory address, not only the second set.
            if (sharedDataType == SharedDataTypes.Territory1 || 
                sharedDataType == SharedDataTypes.Territory2 ||
                sharedDataType == SharedDataTypes.Territory3 ||
                pullAllData)
            {
                JWSchedulerDataObject.ClearAllTerritories(true);
            }

            if (sharedDataType == SharedDataTypes.TerritoryAddress1 ||
                sharedDataType == SharedDataTypes.TerritoryAddress2 ||
                sharedDataType == SharedDataTypes.TerritoryAddress3 ||
                pullAllData)
            {
                JWSchedulerDataObject.ClearAllTerritoryAddresses(true);
            }

            if (sharedDataType == SharedDataTypes.TerritoryAddressApartment1 ||
                sharedDataType == SharedDataTypes.TerritoryAddressApartment2 ||
                sharedDataType == SharedDataTypes.TerritoryAddressApartment3 ||
                pullAllData)
            {
                JWSchedulerDataObject.ClearAllTerritoryAddressApartments(true);
            }

            if (sharedDataType == SharedDataTypes.TerritoryAssignment || pullAllData)
            {
                JWSchedulerDataObject.ClearAllTerritoryAssignments(true);
            }

            if (sharedDataType == SharedDataTypes.TerritoryCampaign || pullAllData)
            {
                JWSchedulerDataObject.ClearAllTerritoryCampaigns(true);
            }

            if (sharedDataType == SharedDataTypes.TerritoryCategory || pullAllData)
            {
                JWSchedulerDataObject.ClearAllTerritoryCategories(true);
            }

            if (sharedDataType == SharedDataTypes.TerritoryArea || pullAllData)
            {
                JWSchedulerDataObject.ClearAllTerritoryAreas(true);
            }

            if (sharedDataType == SharedDataTypes.TerritoryLabel || pullAllData)
            {
                JWSchedulerDataObject.ClearAllTerritoryLabels(true);
            }

            if (sharedDataType == SharedDataTypes.TaskUser || pullAllData)
            {
                JWSchedulerDataObject.ClearAllTasksUser(true);
            }

            if (sharedDataType == SharedDataTypes.EmailTemplate || pullAllData)
            {
                JWSchedulerDataObject.ClearAllEmailTemplates(true);
            }
        }

        /// <summary>
        /// Deletes the congregation's shared data, sharing logs and shared persons, then marks the
        /// congregation's c1 document as deleted. When the ID is invalid or firebaseAuth is null,
        /// nothing is removed and the status is still set to Connected.
        /// </summary>
        public async Task RemoveCongregationAndSharedData(string congregationID)
        {
            try
            {
                SharingStatus = SharingStatusTypes.Syncing;
                // The main progress text is set here; RemoveSharedData updates the secondary text
                // for each of its steps.
                JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Processing;

                if (IsCongregationIDValid(congregationID) && firebaseAuth is not null)
                {
                    // RemoveSharedData catches its own exceptions and reports through
                    // SharingStatus, so its failures do not reach this method's catch blocks. The
                    // status it leaves is captured just below. It receives the loaded
                    // congregation's ID rather than the congregationID argument.
                    await RemoveSharedData(JWSchedulerDataObject.Congregation.ID,
                        removeCongregationData: true,
                        removeSharingLogs: true,
                        removeSharedPersons: true);

                    SharingStatusTypes removeSharedDataStatus = SharingStatus;

                    // The c1 document keyed by the ID hash is marked even when the removal above
                    // failed. code is emptied, deleted is set to true, and expiryDate moves
                    // DATA_EXPIRY_DAYS_SHARED_CONGREGATION days ahead in UTC. MergeAll leaves the
                    // document's other fields untouched.
                    await db.Collection("c1").Document(GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                    .SetAsync(new Dictionary<string, object>
                        {
                            { "code", "" },
                            { "expiryDate", DateTime.Now.AddDays(DATA_EXPIRY_DAYS_SHARED_CONGREGATION).ToUniversalTime() },
                            { "deleted", true },
                        }, SetOptions.MergeAll);

                    // A failed removal status takes precedence over the Connected set below, so
                    // callers see that failure even though the marking write succeeded.
                    if (removeSharedDataStatus != SharingStatusTypes.Connected)
                    {
                        SharingStatus = removeSharedDataStatus;
                        return;
                    }
                }

                // Also reached when the validity check fails.
                SharingStatus = SharingStatusTypes.Connected;
            }
            catch (RpcException e)
            {
                // Failures of the marking write land here and are classified the same way as in
                // the other methods.
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "RemoveCongregation Rpc Error: " + e.ToString();
            }
            catch (Exception e)
            {
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "RemoveCongregation General Error: " + e.ToString();
            }
        }

        /// <summary>
        /// Deletes remote data for the congregation in up to three independent steps chosen by the
        /// flags, always in this order: all shared data through a cloud function, then the logs
        /// subcollection, then the sP subcollection. An exception in one step skips the later steps
        /// and leaves an error status.
        /// </summary>
        public async Task RemoveSharedData(string congregationID, bool removeCongregationData, bool removeSharingLogs, bool removeSharedPersons)
        {
            try
            {
                SharingStatus = SharingStatusTypes.Syncing;

                if (IsCongregationIDValid(congregationID) && firebaseAuth is not null)
                {
                    // All three steps address the congregation by this hash of the loaded
                    // congregation's ID, never by the raw ID.
                    string CongregationIDHash = GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID);

                    if (removeCongregationData)
                    {
                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.DeletingAllSharedData;
                        // The cloud function base URL comes from the sharing region whose ID
                        // equals the selected region setting. If no region matches, the
                        // null-conditional yields null, string concatenation treats it as empty,
                        // and the URL is only the constant suffix.
                        var deleteURL = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.CloudFunction + CONGREGATION_SHARING_CLOUD_FUNCTION_REMOVE_ALL_SHARED_DATA;

                        // The request carries the Firebase token as a bearer token and the ID hash
                        // in its JSON body. ReceiveString awaits the response. Flurl throws on a
                        // non-success status by default, and the general catch turns that into an
                        // error status.
                        await deleteURL
                            .WithHeader("Content-Type", "application/json; charset=utf-8")
                            .WithOAuthBearerToken(firebaseAuth.FirebaseToken)
                            .PostJsonAsync(new { id = CongregationIDHash})
                            .ReceiveString();
                    }

                    if (removeSharingLogs)
                    {
                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.DeletingAllSharingLogs;

                        // The snapshot lists the documents present when it is read. Each one is
                        // queued for deletion in a single batch, so the set is removed together on
                        // commit, and documents added after the read remain.
                        var batch = db.StartBatch();
                        foreach (var doc in (await db.Collection("c1")
                            .Document(CongregationIDHash)
                            .Collection("logs")
                            .GetSnapshotAsync()).Documents)
                        {
                            batch.Delete(doc.Reference);
                        }

                        await batch.CommitAsync();
                    }

                    if (removeSharedPersons)
                    {
                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.DeletingAllSharedPersons;

                        // Same snapshot-then-batch deletion, applied to the sP subcollection.
                        var batch = db.StartBatch();
                        foreach (var doc in (await db.Collection("c1")
                            .Document(CongregationIDHash)
                            .Collection("sP")
                            .GetSnapshotAsync()).Documents)
                        {
                            batch.Delete(doc.Reference);
                        }

                        await batch.CommitAsync();
                    }
                }

                // Reached only when every requested step finished without an exception.
                JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";
                SharingStatus = SharingStatusTypes.Connected;
            }
            catch (RpcException e)
            {
                // Classified by exception text, as in the other methods.
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }


                ErrorMessage = "RemoveData Rpc Error: " + e.ToString();
            }
            catch (Exception e)
            {
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "RemoveData General Error: " + e.ToString();
            }
        }

        /// <summary>
        /// Asks the sharing cloud function to send the verification code again for the email in
        /// Settings. The payload is the congregation ID and the email joined by TOKEN_DELIMITER,
        /// encrypted with SHARING_TOKEN_CODE; the email is lowercased and trimmed first, so
        /// mixed-case input with surrounding spaces is sent in lowercase without them. The
        /// encryption runs before the try, so its exceptions are not caught here.
        /// </summary>
        public void ResendVerificationCode(string congregationID)
        {
            // Encryption
            string emailEncryptedFirebase = TokenGenerator.Encrypt(congregationID + TOKEN_DELIMITER + JWSchedulerDataObject.Settings.Email.ToLower().Trim(), JWSchedulerDataObject.Config.SHARING_TOKEN_CODE);

            try
            {
                // Same region lookup as the delete URL, but with the resend function's suffix.
                var resendURL = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.CloudFunction + CONGREGATION_SHARING_CLOUD_FUNCTION_RESEND_VERIFICATION_CODE;

                // The returned task is discarded, so the method returns before the request
                // completes and the response is never read. Unlike the delete request, no bearer
                // token is attached.
                _ = resendURL.WithHeader("Content-Type", "application/json; charset=utf-8")
                    .PostJsonAsync(new { data = emailEncryptedFirebase }); // Firebase HttpsCallable onCall() requires the json parameter to be called "data". Otherwise the function recieves null
            }
            catch (RpcException e)
            {
                // For exceptions raised inside this try block, status and ErrorMessage are set as
                // in the other methods.
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "ResendVerificationCode Rpc Error: " + e.ToString();
            }
            catch (Exception e)
            {
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "ResendVerificationCode General Error: " + e.ToString();
            }
        }
    }
}
