/*
 * Resets local shared data before a pull, deletes a congregation's shared data, logs and shared
 * persons through Firestore and a regional cloud function, requests verification and elder emails,
 * and reads back the encrypted sharing logs. The network methods follow one pattern: set
 * SharingStatus to Syncing and the progress text, do the remote work, then set Connected. Any
 * exception is sorted by CongregationSharingHelpers.IsInternetError into InternetError or
 * ConnectionError and given a prefixed ErrorMessage, and it is not rethrown. Because failures
 * surface only through SharingStatus, callers such as RemoveCongregationAndSharedData read that
 * property after awaiting to learn whether a step worked. Cloud function URLs are the
 * CloudFunction of the SharingRegions entry matching the configured server region, plus a path
 * constant for each action.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Auth;
using Firebase.Storage;
using Flurl.Http;
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.V1;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using Syncfusion.Windows.Controls;
using UnauthorizedAccessException = System.UnauthorizedAccessException;

namespace JW_Scheduler.DataConnection {
  public partial class SharingConnector1 : ObservableObject {
    /// <summary>
    /// Prepares local data for a pull of one shared type, or of every type when pullAllData is
    /// true. The four congregation-level types only have their stored timestamp set to -1, while
    /// every other type has its local collection cleared by the matching ClearAll method called
    /// with true. Some enum values share one clear. The three Territory, TerritoryAddress and
    /// TerritoryAddressApartment variants each map to a single method, so Territory2 clears all
    /// territories and not one numbered set. PublicWitnessingLocation and PublicWitnessingTemplate
    /// both call ClearAllPublicWitnessing.
    /// </summary>
    public void ProcessPullData(SharedDataTypes sharedDataType, bool pullAllData = false) {
      if (sharedDataType == SharedDataTypes.Congregation || pullAllData) { JWSchedulerDataObject.DataTimestamps.CongregationTimestamp = -1; }
      if (sharedDataType == SharedDataTypes.CongregationApp || pullAllData) { JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp = -1; }
      if (sharedDataType == SharedDataTypes.CongregationSchedule || pullAllData) { JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp = -1; }
      if (sharedDataType == SharedDataTypes.CongregationTerritory || pullAllData) { JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp = -1; }
      if (sharedDataType == SharedDataTypes.CongregationEvent || pullAllData) { JWSchedulerDataObject.ClearAllCongregationEvents(true); }
      if (sharedDataType == SharedDataTypes.CongregationAnnouncement || pullAllData) { JWSchedulerDataObject.ClearAllCongregationAnnouncements(true); }
      if (sharedDataType == SharedDataTypes.CongregationDocument || pullAllData) { JWSchedulerDataObject.ClearAllCongregationDocuments(true); }
      if (sharedDataType == SharedDataTypes.CongregationFieldServiceReport || pullAllData) { JWSchedulerDataObject.ClearAllCongregationFieldServiceReports(true); }
      if (sharedDataType == SharedDataTypes.FieldServiceGroup || pullAllData) { JWSchedulerDataObject.ClearAllFieldServiceGroups(true); }
      if (sharedDataType == SharedDataTypes.OtherGroup || pullAllData) { JWSchedulerDataObject.ClearAllOtherGroups(true); }
      if (sharedDataType == SharedDataTypes.Family || pullAllData) { JWSchedulerDataObject.ClearAllFamilies(true); }
      if (sharedDataType == SharedDataTypes.Circuit || pullAllData) { JWSchedulerDataObject.ClearAllCircuits(true); }
      if (sharedDataType == SharedDataTypes.PublicSpeakerCongregation || pullAllData) { JWSchedulerDataObject.ClearAllPublicSpeakerCongregations(true); }
      if (sharedDataType == SharedDataTypes.PublicSpeaker || pullAllData) { JWSchedulerDataObject.ClearAllPublicSpeakers(true); }
      if (sharedDataType == SharedDataTypes.PublicSpeakerRequest || pullAllData) { JWSchedulerDataObject.ClearAllPublicSpeakerRequests(true); }
      if (sharedDataType == SharedDataTypes.LiteratureRequest || pullAllData) { JWSchedulerDataObject.ClearAllLiteratureRequests(true); }
      if (sharedDataType == SharedDataTypes.LiteratureItem || pullAllData) { JWSchedulerDataObject.ClearAllLiteratureItems(true); }
      if (sharedDataType == SharedDataTypes.MeetingAttendanceRecord || pullAllData) { JWSchedulerDataObject.ClearAllMeetingAttendanceRecords(true); }
      if (sharedDataType == SharedDataTypes.Person || pullAllData) { JWSchedulerDataObject.ClearAllPersons(true); }
      if (sharedDataType == SharedDataTypes.AwayPeriod || pullAllData) { JWSchedulerDataObject.ClearAllUnavailablePeriods(true); }
      if (sharedDataType == SharedDataTypes.EmergencyContact || pullAllData) { JWSchedulerDataObject.ClearAllEmergencyContacts(true); }
      // Publisher reports are left in place whenever the congregation disables publisher report
      // sharing, even when pullAllData is true.
      if ((sharedDataType == SharedDataTypes.PublisherReport || pullAllData) && !JWSchedulerDataObject.Congregation.DisablePublisherReportsSharing) { JWSchedulerDataObject.ClearAllPublisherReports(true); }
      if (sharedDataType == SharedDataTypes.CLMSchedule || pullAllData) { JWSchedulerDataObject.ClearAllCLMSchedules(true); }
      if (sharedDataType == SharedDataTypes.CLMAssignment || pullAllData) { JWSchedulerDataObject.ClearAllCLMAssignments(true); }
      if (sharedDataType == SharedDataTypes.WeekendMeetingSchedule || pullAllData) { JWSchedulerDataObject.ClearAllWeekendMeetingSchedules(true); }
      if (sharedDataType == SharedDataTypes.AssignmentPublicTalk || pullAllData) { JWSchedulerDataObject.ClearAllAssignmentsPT(true); }
      if (sharedDataType == SharedDataTypes.AssignmentWeekend || pullAllData) {  JWSchedulerDataObject.ClearAllAssignmentsWeekend(true); }
      if (sharedDataType == SharedDataTypes.AssignmentFieldService || pullAllData) {  JWSchedulerDataObject.ClearAllAssignmentsFieldService(true); }
      if (sharedDataType == SharedDataTypes.Duty || pullAllData) { JWSchedulerDataObject.ClearAllDuties(true); }
      if (sharedDataType == SharedDataTypes.FieldServiceLocation || pullAllData) { JWSchedulerDataObject.ClearAllFieldServiceLocations(true); }
      if (sharedDataType == SharedDataTypes.FieldServiceMeeting || pullAllData) { JWSchedulerDataObject.ClearAllFieldService(true); }
      if (sharedDataType == SharedDataTypes.FieldServiceTemplate || pullAllData) { JWSchedulerDataObject.ClearAllFieldServiceTemplates(true); }
      if (sharedDataType == SharedDataTypes.PublicWitnessingLocation || pullAllData) { JWSchedulerDataObject.ClearAllPublicWitnessing(true); }
      if (sharedDataType == SharedDataTypes.PublicWitnessingTemplate || pullAllData) { JWSchedulerDataObject.ClearAllPublicWitnessing(true); }
      if (sharedDataType == SharedDataTypes.PublicWitnessingReservation || pullAllData) { JWSchedulerDataObject.ClearAllPublicWitnessingReservations(true); }
      if (sharedDataType == SharedDataTypes.MaintenanceTask || pullAllData) { JWSchedulerDataObject.ClearAllMaintenanceTasks(true); }
      if (sharedDataType == SharedDataTypes.MaintenanceTaskCategory || pullAllData) { JWSchedulerDataObject.ClearAllMaintenanceTaskCategories(true); }
      if (sharedDataType == SharedDataTypes.COVisitActivity || pullAllData) { JWSchedulerDataObject.ClearAllCOVisitActivities(true); }
      if (sharedDataType == SharedDataTypes.Territory1 || sharedDataType == SharedDataTypes.Territory2 || sharedDataType == SharedDataTypes.Territory3 || pullAllData) { JWSchedulerDataObject.ClearAllTerritories(true); }
      if (sharedDataType == SharedDataTypes.TerritoryAddress1 || sharedDataType == SharedDataTypes.TerritoryAddress2 || sharedDataType == SharedDataTypes.TerritoryAddress3 || pullAllData) { JWSchedulerDataObject.ClearAllTerritoryAddresses(true); }
      if (sharedDataType == SharedDataTypes.TerritoryAddressApartment1 || sharedDataType == SharedDataTypes.TerritoryAddressApartment2 || sharedDataType == SharedDataTypes.TerritoryAddressApartment3 || pullAllData) { JWSchedulerDataObject.ClearAllTerritoryAddressApartments(true); }
      if (sharedDataType == SharedDataTypes.TerritoryAssignment || pullAllData) { JWSchedulerDataObject.ClearAllTerritoryAssignments(true); }
      if (sharedDataType == SharedDataTypes.TerritoryCampaign || pullAllData) { JWSchedulerDataObject.ClearAllTerritoryCampaigns(true); }
      if (sharedDataType == SharedDataTypes.TerritoryCategory || pullAllData) { JWSchedulerDataObject.ClearAllTerritoryCategories(true); }
      if (sharedDataType == SharedDataTypes.TerritoryArea || pullAllData) { JWSchedulerDataObject.ClearAllTerritoryAreas(true); }
      if (sharedDataType == SharedDataTypes.TerritoryLabel || pullAllData) { JWSchedulerDataObject.ClearAllTerritoryLabels(true); }
      if (sharedDataType == SharedDataTypes.TaskUser || pullAllData) { JWSchedulerDataObject.ClearAllTasksUser(true); }
      if (sharedDataType == SharedDataTypes.EmailTemplate || pullAllData) { JWSchedulerDataObject.ClearAllEmailTemplates(true); }
    }

    /// <summary>
    /// Removes everything the congregation shared, then marks its Firestore congregation document
    /// as deleted. The congregationID argument is only passed to the validity check; both the
    /// removal and the document key use JWSchedulerDataObject.Congregation.ID. With an invalid ID
    /// or no Firebase session nothing remote happens and the status goes straight to Connected.
    /// </summary>
    public async Task RemoveCongregationAndSharedData(string congregationID) {
      try {
        SharingStatus = SharingStatusTypes.Syncing;
        JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Processing;
        if (HelperMethods.IsCongregationIDValid(congregationID) && firebaseAuth != null) {
          // RemoveSharedData catches its own exceptions, so a failure there does not stop this
          // method and shows up only in SharingStatus.
          await RemoveSharedData(JWSchedulerDataObject.Congregation.ID, true, true, true);
          // Saved here because RemoveSharedData ends by setting SharingStatus, and the deletion
          // marker below is written whatever that result was.
          SharingStatusTypes removeSharedDataStatus = SharingStatus;
          DocumentReference congregationIDDocRef = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID));
          // The document key is the hashed ID under collection c. The merge write blanks code,
          // sets deleted and sets an expiry DATA_EXPIRY_DAYS_SHARED_CONGREGATION days ahead in
          // UTC. Fields not named here keep their values.
          Dictionary<string, dynamic> data = new Dictionary<string, dynamic> {
            { "code", "" },
            { "expiryDate", DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARED_CONGREGATION).ToUniversalTime() },
            { "deleted", true }
          };
          await congregationIDDocRef.SetAsync(data, SetOptions.MergeAll);
          // Restores the failure status from the removal step so that the Connected assignment
          // below does not hide it.
          if (removeSharedDataStatus != SharingStatusTypes.Connected) {
            SharingStatus = removeSharedDataStatus;
            return;
          }
        }
        SharingStatus = SharingStatusTypes.Connected;
      }
      catch (RpcException ex) {
        // Both catch blocks classify the error the same way, by searching the exception text, and
        // differ only in the ErrorMessage prefix.
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "RemoveCongregation Rpc Error: " + ex;
      }
      catch (Exception ex) {
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "RemoveCongregation General Error: " + ex;
      }
    }

    /// <summary>
    /// Deletes the chosen parts of the congregation's shared data in a fixed order, each step gated
    /// by its flag: all shared data through the cloud function, then the logs subcollection, then
    /// the sP subcollection. The hash comes from JWSchedulerDataObject.Congregation.ID, and the
    /// parameter is used only in the validity check. A failure in one step skips the later steps
    /// and leaves the secondary progress text on the step that failed.
    /// </summary>
    public async Task RemoveSharedData(string congregationID, bool removeCongregationData, bool removeSharingLogs, bool removeSharedPersons) {
      try {
        SharingStatus = SharingStatusTypes.Syncing;
        if (HelperMethods.IsCongregationIDValid(congregationID) && firebaseAuth != null) {
          string congregationIDHash = HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID);

          if (removeCongregationData) {
            JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.DeletingAllSharedData;
            // The URL is the matching region's CloudFunction plus the remove-all path. If no
            // region matches, the null-conditional gives null and the concatenation leaves only
            // the path constant. ReceiveString awaits the response body, so with Flurl's default
            // settings a non-success HTTP status throws and lands in the general catch. Only the
            // ID hash is sent, authorised by the current Firebase token.
            await (JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.CloudFunction + ProgramConstants.CONGREGATION_SHARING_CLOUD_FUNCTION_REMOVE_ALL_SHARED_DATA1)
              .WithHeader("Content-Type", "application/json; charset=utf-8")
              .WithOAuthBearerToken(firebaseAuth.FirebaseToken)
              .PostJsonAsync(new { congregationIDHash })
              .ReceiveString();
          }

          if (removeSharingLogs) {
            JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.DeletingAllSharingLogs;
            // All log documents are read once and their deletes are queued in one batch, so the
            // commit removes them together or not at all. An empty subcollection commits an empty
            // batch.
            WriteBatch batch = db.StartBatch();
            QuerySnapshot allDeviceLogDocuments = await db.Collection("c").Document(congregationIDHash).Collection("logs").GetSnapshotAsync();
            foreach (DocumentSnapshot documentSnapshot in allDeviceLogDocuments.Documents) {
              batch.Delete(documentSnapshot.Reference);
            }

            await batch.CommitAsync();
          }

          if (removeSharedPersons) {
            JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.DeletingAllSharedPersons;
            WriteBatch batch = db.StartBatch();
            // Same batched delete as the logs step, applied to the sP subcollection; the variable
            // name is reused from that step.
            QuerySnapshot allDeviceLogDocuments = await db.Collection("c").Document(congregationIDHash).Collection("sP").GetSnapshotAsync();
            foreach (DocumentSnapshot documentSnapshot in allDeviceLogDocuments.Documents) {
              batch.Delete(documentSnapshot.Reference);
            }

            await batch.CommitAsync();
          }
        }

        // Reached on success and also when the ID or session check fails, so an invalid ID ends as
        // Connected with no work done.
        JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";
        SharingStatus = SharingStatusTypes.Connected;
      }
      catch (RpcException ex) {
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "RemoveData Rpc Error: " + ex;
      }
      catch (Exception ex) {
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "RemoveData General Error: " + ex;
      }
    }

    /// <summary>
    /// Asks the cloud function to resend the verification code for congregationID. The request
    /// token is the ID and the lowercased, trimmed email, joined by TOKEN_DELIMITER and encrypted
    /// with SHARING_TOKEN_CODE. No bearer token is attached. The token is built outside the try, so
    /// an exception there reaches the caller, and SharingStatus is changed only by the catch
    /// blocks.
    /// </summary>
    public void ResendVerificationCode(string congregationID) {
      string requestToken = TokenGenerator.Encrypt(congregationID + ProgramConstants.TOKEN_DELIMITER + JWSchedulerDataObject.Settings.Email.ToLower().Trim(), JWSchedulerDataObject.Config.SHARING_TOKEN_CODE);
      try {
        (JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.CloudFunction + ProgramConstants.CONGREGATION_SHARING_CLOUD_FUNCTION_RESEND_VERIFICATION_CODE1)
          .WithHeader("Content-Type", "application/json; charset=utf-8")
          .PostJsonAsync(new { requestToken });
      }
      catch (RpcException ex) {
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "ResendVerificationCode Rpc Error: " + ex;
      }
      catch (Exception ex) {
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "ResendVerificationCode General Error: " + ex;
      }
    }

    /// <summary>
    /// Posts a message for all elders to the cloud function, together with the plain congregation
    /// ID, the user and the region. Without a Firebase session the call is skipped, but the status
    /// still ends as Connected. Unlike RemoveSharedData, it awaits the POST without reading the
    /// response body.
    /// </summary>
    public async Task EmailAllElders(string message, string user, string region) {
      try {
        if (firebaseAuth != null) {
          SharingStatus = SharingStatusTypes.Syncing;
          JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Processing;
          JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.NotifyingAllElders;
          await (JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.CloudFunction + ProgramConstants.CONGREGATION_SHARING_CLOUD_FUNCTION_EMAIL_ALL_ELDERS1)
            .WithHeader("Content-Type", "application/json; charset=utf-8")
            .WithOAuthBearerToken(firebaseAuth.FirebaseToken)
            .PostJsonAsync(new { congregationID = JWSchedulerDataObject.Congregation.ID, message, user, region });
        }

        JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";
        SharingStatus = SharingStatusTypes.Connected;
      }
      catch (RpcException ex) {
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "EmailAllElders Rpc Error: " + ex;
      }
      catch (Exception ex) {
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "EmailAllElders General Error: " + ex;
      }
    }

    /// <summary>
    /// Builds a local receive-log entry for one downloaded document of the given type, stamped with
    /// the current local time and the document ID. The timestamp, pID, v and des fields are
    /// optional and copied only when present, so missing ones keep the defaults of SharedData.
    /// </summary>
    private SharedData CreateCongregationSharingLocalReceiveLogData(SharedDataTypes sharedDataType, DocumentSnapshot document) {
      SharedData sharedData = new SharedData {
        DataSendReceiveDate = DateTime.Now,
        DataID = document.Id,
        Type = sharedDataType
      };

      if (document.ContainsField("timestamp")) {
        // The timestamp is stored as a long whose digits follow yyyyMMddHHmmss, so it is turned
        // back into text and parsed exactly. If parsing fails, TryParseExact outputs
        // default(DateTime), which is still assigned.
        DateTime.TryParseExact(document.GetValue<long>("timestamp").ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dataChangeDateTime);
        sharedData.DataChangeDate = dataChangeDateTime;
      }

      if (document.ContainsField("pID")) {
        sharedData.SharedPersonID = document.GetValue<int>("pID");
      }

      if (document.ContainsField("v")) {
        sharedData.ProgramVersion = document.GetValue<string>("v");
      }

      if (document.ContainsField("des")) {
        sharedData.Description = document.GetValue<string>("des");
      }

      return sharedData;
    }

    /// <summary>
    /// Reads every document in the sharing logs collection and decrypts and decompresses each
    /// string in its logs array. Each result is deserialized as a list of SharingLog and its
    /// entries are appended to one list. On an Rpc or general error the method records the status
    /// and message and returns an empty list, so only SharingStatus tells a failure apart from a
    /// congregation with no logs.
    /// </summary>
    public async Task<List<SharingLog>> GetSharingLogsAllCongregation() {
      try {
        JWSchedulerDataObject.WaitingProgressPercent = 0;
        List<SharingLog> allSharingLogs = new List<SharingLog>();
        QuerySnapshot sharingLogsQuery = await _sharingLogsCollectionReference.GetSnapshotAsync();
        int documentCount = sharingLogsQuery.Documents.Count();
        // Integer division spreads the progress bar over the documents. With 4 documents each adds
        // 25 and the bar ends at 100; with 3 each adds 33 and it ends at 99. Zero documents gives
        // an increment of 0, so there is no division by zero.
        int progressIncrementNumber = documentCount > 0 ? (100 / documentCount) : 0;
        foreach (DocumentSnapshot documentSnapshot in sharingLogsQuery.Documents) {
          JWSchedulerDataObject.WaitingProgressPercent += progressIncrementNumber;
          List<string> encryptedLogs = new List<string>();
          if (documentSnapshot.ContainsField("logs")) {
            encryptedLogs = documentSnapshot.GetValue<List<string>>("logs");
          }

          // The null check covers a logs value that deserializes to null even though the field
          // exists.
          if (encryptedLogs != null) {
            foreach (string encryptedLog in encryptedLogs) {
              try {
                bool decryptStatus = false;
                string decryptResult = "";
                (decryptStatus, decryptResult) = DecryptDecompressSharedData(encryptedLog);
                if (decryptStatus) {
                  allSharingLogs.AddRange(JsonConvert.DeserializeObject<List<SharingLog>>(decryptResult));
                }
              }
              catch (Exception) {
                // ignored
              }
            }
          }
        }

        SharingStatus = SharingStatusTypes.Connected;
        return allSharingLogs;
      }
      catch (RpcException ex) {
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "GetSharingLogsAllCongregation Rpc Error: " + ex;
        return new List<SharingLog>();
      }
      catch (Exception ex) {
        if (CongregationSharingHelpers.IsInternetError(ex.ToString())) {
          SharingStatus = SharingStatusTypes.InternetError;
        }
        else {
          SharingStatus = SharingStatusTypes.ConnectionError;
        }

        ErrorMessage = "GetSharingLogsAllCongregation General Error: " + ex;
        return new List<SharingLog>();
      }
    }

    /// <summary>
    /// Notifies bindings only that CongregationSharingHasError may have changed.
    /// </summary>
    public void UpdateSharingStatus() {
      RaisePropertyChanged("CongregationSharingHasError");
    }

    /// <summary>
    /// Raises change notifications for the four status-derived properties, so bound icons and error
    /// state read their values again.
    /// </summary>
    private void RefreshSharingStatus() {
      RaisePropertyChanged("ShowSharingIcon");
      RaisePropertyChanged("ShowSharingConnectingIcon");
      RaisePropertyChanged("CongregationSharingHasError");
      RaisePropertyChanged("IsNotConnected");
    }

    /// <summary>
    /// Builds the encrypted request token from seven fields joined by TOKEN_DELIMITER in fixed
    /// order: congregation ID, authentication key, email, verification token, verification code,
    /// program version and build version. The email is lowercased and trimmed and spaces are
    /// removed from the code, so a code typed as 123 456 is sent as 123456. The leading empty
    /// interpolated string adds nothing to the result.
    /// </summary>
    private string CreateCongregationSharingRequestToken(string congregationID, string verificationCode) {
      return TokenGenerator.Encrypt($"" +
        $"{congregationID}{ProgramConstants.TOKEN_DELIMITER}" +
        $"{JWSchedulerDataObject.Settings.AuthenticationKey}{ProgramConstants.TOKEN_DELIMITER}" +
        $"{JWSchedulerDataObject.Settings.Email.ToLower().Trim()}{ProgramConstants.TOKEN_DELIMITER}" +
        $"{JWSchedulerDataObject.Settings.VerificationToken}{ProgramConstants.TOKEN_DELIMITER}" +
        $"{verificationCode.Replace(" ", "")}{ProgramConstants.TOKEN_DELIMITER}" +
        $"{ProgramConstants.PROGRAM_VERSION}{ProgramConstants.TOKEN_DELIMITER}" +
        $"{ProgramConstants.BUILD_VERSION}", JWSchedulerDataObject.Config.SHARING_TOKEN_CODE);
    }

    /// <summary>
    /// Delegates to EncryptionHelper with the data object and this connector's _congregationID. The
    /// tuple pairs a success flag with the resulting text, the same shape that
    /// DecryptDecompressSharedData returns when logs are read.
    /// </summary>
    private (bool, string) CompressEncryptSharedData(string serializedString) {
      return EncryptionHelper.CompressEncryptSharedData(JWSchedulerDataObject, _congregationID, serializedString);
    }
  }
}
