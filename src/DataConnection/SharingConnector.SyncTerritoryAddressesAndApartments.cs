/*
 * Syncs two shared slices of territory data with Firestore: addresses whose IDs pass the group 3
 * check and apartments whose IDs pass the group 1 check. Each method keys the matching local
 * records by ID string, fetches one Firestore document and passes both to
 * SyncSpecificSharedDataList. That call returns log text, an error message and two lists of
 * records to merge in each direction. Server records are applied locally and logged, and local
 * records bound for the server are logged. If any local records are bound for the server and the
 * user may edit, the whole slice is encrypted and written back under a new timestamp; both methods
 * report through the returned log rather than by throwing.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// The partial class contains part of the logic for syncing the shared data between the server and the local data.
    /// </summary>
    public partial class SharingConnector
    {
        /// <summary>
        /// Returns the accumulated sharing log. timestampsUpdated is dynamic and receives the new
        /// timestamp only when data is uploaded.
        /// </summary>
        private async Task<string> SyncTerritoryAddresses3(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "", errorMessage = "";

            try
            {
                // ToDictionary throws on a repeated ID string, and that exception ends in the
                // catch block below.
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.TerritoryAddresses.Where(x => HelperMethods.IsIDInGroup(x.ID, 3)).ToDictionary(x => x.ID.ToString(), x => (dynamic)x);

                DocumentSnapshot serverData = await _sharedDataCollectionReference
                    .Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESSES3)
                    .GetSnapshotAsync();

                (sharingLog, errorMessage, List<dynamic> mergeIntoLocalData, List<dynamic> mergeIntoServerData) = SyncSpecificSharedDataList(serverData, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += sharingLog + Environment.NewLine;
                }

                // An error from the merge step stops the sync before any local or server data is
                // changed.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog += errorMessage + Environment.NewLine;
                    return sharingLog;
                }

                foreach (var serverDataItem in mergeIntoLocalData)
                {
                    // The server item is dynamic, so a JSON round trip turns it into a typed
                    // TerritoryAddress before it is stored locally.
                    TerritoryAddress serverTerritoryAddress = JsonConvert.DeserializeObject<TerritoryAddress>(JsonConvert.SerializeObject(serverDataItem));
                    JWSchedulerDataObject.AddUpdateTerritoryAddress(serverTerritoryAddress, true);
                    sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryAddress(JWSchedulerDataObject, serverTerritoryAddress, false);
                }

                // Local items are already TerritoryAddress objects, so a cast is enough and they
                // are only logged here; the upload below sends them.
                foreach (var localDataItem in mergeIntoServerData)
                {
                    TerritoryAddress localTerritoryAddresss = (TerritoryAddress)localDataItem;

                    sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryAddress(JWSchedulerDataObject, localTerritoryAddresss, true);
                }

                // When there is nothing to upload or the user lacks edit access, the else branch
                // only adopts the server timestamp.
                if (mergeIntoServerData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.TerritoryAddress3))
                {
                    // The UTC time formatted as yyyyMMddHHmmss parses to a 14-digit long whose
                    // digits run from year down to second. Later times therefore compare as larger
                    // numbers.
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddresses3Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    // Passes the new timestamp back through the dynamic parameter so the caller
                    // can see which slice changed.
                    timestampsUpdated.TerritoryAddresses3Timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses3Timestamp;

                    bool encryptionSuccessful = false;
                    string serializeResults = "";

                    (encryptionSuccessful, serializeResults) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.TerritoryAddresses.Where(x => HelperMethods.IsIDInGroup(x.ID, 3)).GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));

                    if (encryptionSuccessful)
                    {
                        // SetAsync without merge options replaces the whole document with a single
                        // data field holding the encrypted text.
                        await _sharedDataCollectionReference
                            .Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESSES3)
                            .SetAsync(new { data = serializeResults });
                    }
                    else
                    {
                        // On failure, serializeResults carries the message shown after the
                        // localized prefix.
                        sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + serializeResults;
                    }
                }
                else // Sync timestamps only.
                {
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddresses3Timestamp = serverDataTimestamp;
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The full exception text is added to the log and written to the error log, and
                // the method still returns normally.
                sharingLog += Environment.NewLine + "SyncTerritoryAddresses3 Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

        /// <summary>
        /// Same flow as SyncTerritoryAddresses3, applied to apartments whose IDs pass the group 1
        /// check and to their own document, access type and timestamp field.
        /// </summary>
        private async Task<string> SyncTerritoryAddressApartments1(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "", errorMessage = "";

            try
            {
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.TerritoryAddressApartments.Where(x => HelperMethods.IsIDInGroup(x.ID, 1)).ToDictionary(x => x.ID.ToString(), x => (dynamic)x);

                DocumentSnapshot serverData = await _sharedDataCollectionReference
                    .Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS1)
                    .GetSnapshotAsync();

                (sharingLog, errorMessage, List<dynamic> mergeIntoLocalData, List<dynamic> mergeIntoServerData) = SyncSpecificSharedDataList(serverData, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += sharingLog + Environment.NewLine;
                }

                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog += errorMessage + Environment.NewLine;
                    return sharingLog;
                }

                foreach (var serverDataItem in mergeIntoLocalData)
                {
                    // The JSON round trip converts the dynamic server item into a
                    // TerritoryAddressApartment.
                    TerritoryAddressApartment serverTerritoryAddressApartment = JsonConvert.DeserializeObject<TerritoryAddressApartment>(JsonConvert.SerializeObject(serverDataItem));
                    JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(serverTerritoryAddressApartment, true, false);
                    sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject, serverTerritoryAddressApartment, false);
                }

                foreach (var localDataItem in mergeIntoServerData)
                {
                    TerritoryAddressApartment localTerritoryAddressApartment = (TerritoryAddressApartment)localDataItem;
                    sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject, localTerritoryAddressApartment, true);
                }

                // Upload needs both pending local changes and edit access to this apartment slice.
                if (mergeIntoServerData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.TerritoryAddressApartment1))
                {
                    // The timestamp is built the same way as for addresses: a 14-digit UTC value
                    // from year to second.
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments1Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    timestampsUpdated.TerritoryAddressApartments1Timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments1Timestamp;

                    bool encryptionSuccessful = false;
                    string serializeResults = "";

                    (encryptionSuccessful, serializeResults) = CompressEncryptSharedData(JsonConvert.SerializeObject(
                        JWSchedulerDataObject.TerritoryAddressApartments.Where(x => HelperMethods.IsIDInGroup(x.ID, 1)).ToList().GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));

                    if (encryptionSuccessful)
                    {
                        await _sharedDataCollectionReference
                            .Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS1)
                            .SetAsync(new { data = serializeResults });
                    }
                    else
                    {
                        sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + serializeResults;
                    }
                }
                else // Sync timestamps only.
                {
                    // With no upload, the local timestamp takes the server value so the next sync
                    // compares against it.
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments1Timestamp = serverDataTimestamp;
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The exception is logged and returned rather than rethrown, so the caller
                // continues with the log text.
                sharingLog = sharingLog + Environment.NewLine + "SyncTerritoryAddressApartments1 Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
    }
}
