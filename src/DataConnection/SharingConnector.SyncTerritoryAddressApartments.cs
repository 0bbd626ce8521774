/*
 * Syncs two groups of territory address apartments, group 2 and group 3 as chosen by
 * HelperMethods.IsIDInGroup, each with its own Firestore document. Each method puts the group's
 * local records in a dictionary keyed by ID string and fetches the remote snapshot. It then passes
 * both to SyncSpecificSharedDataList, which returns log text, error text, items to pull and items
 * to push. Pulled items are stored locally and all items are logged. If anything is to be pushed
 * and the user has edit access, the whole group is serialized, passed through
 * CompressEncryptSharedData and written back; otherwise the server timestamp is adopted.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    ///     This class will handle the Firestore FireBase realtime database and user Authentication. 
    ///     NOTES: 
    ///     Data Structure:
    ///         Documents Can't Contain Documents, Only Maps or Collections can contain documents.
    ///         Can't Create Empty Documents are created when using a map path, or adding a document with a map
    /// </summary>
    public partial class SharingConnector : ObservableObject
    {
        #region Add Methods
        /// <summary>
        /// Returns the accumulated sharing log; exceptions from the body are caught, written to the
        /// error log and returned inside that text. timestampsUpdated is dynamic and only gets
        /// TerritoryAddressApartments2Timestamp set on the push path.
        /// </summary>
        private async Task<String> SyncTerritoryAddressApartments2(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            String sharingLog = "", sharingError = "";

            try
            {
                // ToDictionary throws on duplicate IDs, which sends the method straight to the
                // catch block.
                var localDataDictionary = JWSchedulerDataObject.TerritoryAddressApartments.Where(x => HelperMethods.IsIDInGroup(x.ID, 2)).ToDictionary(x => x.ID.ToString(), x => (object)x);
                DocumentSnapshot? document = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS2).GetSnapshotAsync();
                (sharingLog, sharingError, List<dynamic> dataToSyncFromFirebase, List<dynamic> dataToSendToFirebase) = SyncSpecificSharedDataList(document, localDataDictionary);

                // A non-empty log gets a trailing newline so later entries start on their own
                // line.
                if (!String.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = sharingLog + Environment.NewLine;
                }
                // When the compare step reports an error, nothing is merged, pushed or
                // timestamped; only the log with the error is returned.
                if (!String.IsNullOrWhiteSpace(sharingError))
                {
                    sharingLog = sharingLog + sharingError + Environment.NewLine;
                }
                else
                {
                    foreach (var item in dataToSyncFromFirebase)
                    {
                        // Serializing and deserializing turns the dynamic item, whatever its
                        // runtime shape, into a typed TerritoryAddressApartment.
                        TerritoryAddressApartment territoryAddressApartment = JsonConvert.DeserializeObject<TerritoryAddressApartment>(JsonConvert.SerializeObject(item));
                        JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(territoryAddressApartment, true, false);
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject, territoryAddressApartment, false);
                    }

                    foreach (var item in dataToSendToFirebase)
                    {
                        // The cast holds as long as the returned items are the values of
                        // localDataDictionary, which are TerritoryAddressApartment objects stored
                        // as object.
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject, (TerritoryAddressApartment)item, true);
                    }

                    // Both conditions are needed to upload; a user without edit access who has
                    // local changes still falls to the else branch and takes the server timestamp.
                    if (dataToSendToFirebase.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.TerritoryAddressApartment2))
                    {
                        // The UTC time formatted as yyyyMMddHHmmss parses to a 14-digit number,
                        // for example a time of 13:05:09 ends in 130509, so a later moment gives a
                        // larger value.
                        JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments2Timestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // Copied onto the dynamic object so the caller can see which group
                        // timestamps changed in this run.
                        timestampsUpdated.TerritoryAddressApartments2Timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments2Timestamp;

                        Boolean success = false;
                        String data = "";
                        (success, data) = CompressEncryptSharedData(
                            JsonConvert.SerializeObject(JWSchedulerDataObject.TerritoryAddressApartments
                                .Where(x => HelperMethods.IsIDInGroup(x.ID, 2))
                                .GroupBy(x => x.ID)
                                .Select(x => x.First())
                                .ToList(), jsonSettings));

                        // SetAsync replaces the whole document with a single data field holding
                        // the encoded group.
                        if (success)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS2).SetAsync(new { data = data });
                        }
                        else
                        {
                            // On failure data holds the error text, and the log is replaced rather
                            // than appended, so earlier entries from this run are dropped.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + data;
                        }
                    }
                    else
                    {
                        // No upload happened, so the local timestamp is set to the one read from
                        // the server.
                        JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments2Timestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The partial log is kept ahead of the exception text so the error log shows how
                // far the sync got.
                sharingLog = sharingLog + Environment.NewLine + "SyncTerritoryAddressApartments2 Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }

        }
        /// <summary>
        /// Group 3 counterpart of SyncTerritoryAddressApartments2, using the APARTMENTS3 document,
        /// SharedDataTypes.TerritoryAddressApartment3 and TerritoryAddressApartments3Timestamp.
        /// </summary>
        private async Task<String> SyncTerritoryAddressApartments3(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            String sharingLog = "", sharingError = "";

            try
            {
                // Only IDs in group 3 are compared, so records of other groups in the same list
                // are neither sent nor overwritten here.
                var localDataDictionary = JWSchedulerDataObject.TerritoryAddressApartments.Where(x => HelperMethods.IsIDInGroup(x.ID, 3)).ToDictionary(x => x.ID.ToString(), x => (object)x);
                DocumentSnapshot? document = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS3).GetSnapshotAsync();
                (sharingLog, sharingError, List<dynamic> dataToSyncFromFirebase, List<dynamic> dataToSendToFirebase) = SyncSpecificSharedDataList(document, localDataDictionary);

                if (!String.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = sharingLog + Environment.NewLine;
                }
                if (!String.IsNullOrWhiteSpace(sharingError))
                {
                    sharingLog = sharingLog + sharingError + Environment.NewLine;
                }
                else
                {
                    foreach (var item in dataToSyncFromFirebase)
                    {
                        TerritoryAddressApartment territoryAddressApartment = JsonConvert.DeserializeObject<TerritoryAddressApartment>(JsonConvert.SerializeObject(item));
                        JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(territoryAddressApartment, true, false);
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject, territoryAddressApartment, false);
                    }

                    foreach (var item in dataToSendToFirebase)
                    {
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject, (TerritoryAddressApartment)item, true);
                    }

                    // The upload below sends the entire group, deduplicated by ID with the first
                    // record kept, not just the items in dataToSendToFirebase.
                    if (dataToSendToFirebase.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.TerritoryAddressApartment3))
                    {

                        JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments3Timestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.TerritoryAddressApartments3Timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments3Timestamp;

                        Boolean success = false;
                        String data = "";
                        (success, data) = CompressEncryptSharedData(
                            JsonConvert.SerializeObject(JWSchedulerDataObject.TerritoryAddressApartments
                                .Where(x => HelperMethods.IsIDInGroup(x.ID, 3))
                                .GroupBy(x => x.ID)
                                .Select(x => x.First())
                                .ToList(), jsonSettings));

                        if (success)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS3).SetAsync(new { data = data });
                        }
                        else
                        {
                            // As in group 2, a failed encode overwrites the log with the error
                            // message and data's error text.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + data;
                        }

                    }
                    else
                    {
                        JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments3Timestamp = serverDataTimestamp;
                    }

                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The method name in the message tells which group failed, since both methods log
                // to the same error log.
                sharingLog = sharingLog + Environment.NewLine + "SyncTerritoryAddressApartments3 Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

        #endregion Add Methods
    }
}
