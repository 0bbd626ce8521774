/*
 * Merges the locally held territory addresses with two shared Firestore documents, one per ID
 * group, and returns a readable log of what changed. Each sync method reads its group's document
 * and lets SyncSpecificSharedDataList compare it with the local entries. It then applies the
 * entries reported as modified to the local data object and logs the added ones. When there are
 * added entries and the user may edit that data type, the whole local group is compressed,
 * encrypted and written back with a fresh timestamp; otherwise the local timestamp takes the
 * server's value. The two methods differ only in group number, document constant, timestamp field
 * and shared data type.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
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
        #region Sync Territory Addresses 1
        /// <summary>
        /// Takes the server's stored timestamp for group 1 and a dynamic object that receives the
        /// new timestamp when this client uploads; exceptions are not rethrown but become the
        /// returned log text and are written to the error log.
        /// </summary>
        private async Task<string> SyncTerritoryAddresses1(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string syncErrorMessage = "";

            try
            {
                // Keys are the IDs as strings; ToDictionary throws on a repeated ID, which lands
                // in the catch below and ends the sync for this group.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.TerritoryAddresses.Where(x => HelperMethods.IsIDInGroup(x.ID, 1)).ToDictionary(x => x.ID.ToString(), x => (object)x);
                List<object> modifiedList, addedList;
                DocumentSnapshot snapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESSES1).GetSnapshotAsync();
                (sharingLog, syncErrorMessage, modifiedList, addedList) = SyncSpecificSharedDataList(snapshot, localDataDictionary);
                // Separates the comparison log from the lines appended below, only when there is
                // something to separate.
                if (!string.IsNullOrWhiteSpace(sharingLog))
                    sharingLog = sharingLog + Environment.NewLine;

                // A comparison error skips both applying changes and every timestamp update, so
                // the local timestamp keeps its old value.
                if (!string.IsNullOrWhiteSpace(syncErrorMessage))
                {
                    sharingLog += syncErrorMessage + Environment.NewLine;
                }
                else
                {
                    foreach (dynamic item in modifiedList)
                    {
                        // Modified items arrive as untyped objects, so a JSON round trip turns
                        // them into TerritoryAddress instances before they are stored.
                        dynamic itemJson = JsonConvert.SerializeObject(item);
                        TerritoryAddress modifiedTerritoryAddress = JsonConvert.DeserializeObject<TerritoryAddress>(itemJson);
                        JWSchedulerDataObject.AddUpdateTerritoryAddress(modifiedTerritoryAddress, true, false);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryAddress(JWSchedulerDataObject, modifiedTerritoryAddress, false);
                    }

                    // Added items are cast directly, so they must already be TerritoryAddress
                    // objects; they are only logged here, not stored again.
                    foreach (dynamic item in addedList)
                    {
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryAddress(JWSchedulerDataObject, (TerritoryAddress)item, true);
                    }

                    // Added entries trigger an upload of the local group; without edit access the
                    // else branch runs instead, even when entries were added.
                    if (addedList.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.TerritoryAddress1))
                    {
                        // Stamps the current UTC time as a 14-digit number laid out as year,
                        // month, day, hour, minute and second, so later times compare as larger
                        // values, and passes it to the caller through timestampsUpdated.
                        JWSchedulerDataObject.DataTimestamps.TerritoryAddresses1Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.TerritoryAddresses1Timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses1Timestamp;
                        (bool isSuccess, string compressedAndEncryptedData) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.TerritoryAddresses.Where(x => HelperMethods.IsIDInGroup(x.ID, 1)).GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        if (isSuccess)
                        {
                            // The payload keeps one address per ID, the first in list order, and
                            // SetAsync replaces the document with a single data field holding the
                            // encrypted text.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESSES1).SetAsync(new { data = compressedAndEncryptedData });
                        }
                        else
                        {
                            // On failure this message replaces the whole log built so far, nothing
                            // is uploaded, and the local timestamp set above is kept.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + compressedAndEncryptedData;
                        }
                    }
                    else
                    {
                        // Adopting the server's timestamp marks the local group as matching the
                        // server version.
                        JWSchedulerDataObject.DataTimestamps.TerritoryAddresses1Timestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The method name in the message tells the two groups apart in the error log.
                sharingLog += Environment.NewLine + "SyncTerritoryAddresses1 Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion

        #region Sync Territory Addresses 2
        /// <summary>
        /// Same flow as SyncTerritoryAddresses1 for ID group 2, using the second shared document,
        /// TerritoryAddresses2Timestamp and SharedDataTypes.TerritoryAddress2.
        /// </summary>
        private async Task<string> SyncTerritoryAddresses2(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string syncErrorMessage = "";

            try
            {
                // Only group 2 IDs are compared, so group 1 entries never reach this document.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.TerritoryAddresses.Where(x => HelperMethods.IsIDInGroup(x.ID, 2)).ToDictionary(x => x.ID.ToString(), x => (object)x);
                List<object> modifiedList, addedList;
                DocumentSnapshot snapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESSES2).GetSnapshotAsync();
                (sharingLog, syncErrorMessage, modifiedList, addedList) = SyncSpecificSharedDataList(snapshot, localDataDictionary);
                if (!string.IsNullOrWhiteSpace(sharingLog))
                    sharingLog = sharingLog + Environment.NewLine;

                if (!string.IsNullOrWhiteSpace(syncErrorMessage))
                {
                    sharingLog += syncErrorMessage + Environment.NewLine;
                }
                else
                {
                    foreach (dynamic item in modifiedList)
                    {
                        dynamic itemJson = JsonConvert.SerializeObject(item);
                        TerritoryAddress modifiedTerritoryAddress = JsonConvert.DeserializeObject<TerritoryAddress>(itemJson);
                        JWSchedulerDataObject.AddUpdateTerritoryAddress(modifiedTerritoryAddress, true, false);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryAddress(JWSchedulerDataObject, modifiedTerritoryAddress, false);
                    }

                    foreach (dynamic item in addedList)
                    {
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryAddress(JWSchedulerDataObject, (TerritoryAddress)item, true);
                    }

                    // As in group 1, an upload needs both added entries and edit access, here for
                    // TerritoryAddress2.
                    if (addedList.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.TerritoryAddress2))
                    {
                        JWSchedulerDataObject.DataTimestamps.TerritoryAddresses2Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.TerritoryAddresses2Timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses2Timestamp;
                        (bool isSuccess, string compressedAndEncryptedData) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.TerritoryAddresses.Where(x => HelperMethods.IsIDInGroup(x.ID, 2)).GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        if (isSuccess)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESSES2).SetAsync(new { data = compressedAndEncryptedData });
                        }
                        else
                        {
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + compressedAndEncryptedData;
                        }
                    }
                    else
                    {
                        // Without an upload, group 2 takes the server's timestamp.
                        JWSchedulerDataObject.DataTimestamps.TerritoryAddresses2Timestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                sharingLog += Environment.NewLine + "SyncTerritoryAddresses2 Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion
    }
}
