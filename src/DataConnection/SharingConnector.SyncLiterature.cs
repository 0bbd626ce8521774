/*
 * Keeps the congregation's literature items and literature requests in step with one shared
 * Firestore document per list. Each method builds a dictionary of local records keyed by ID, reads
 * the cloud document, and passes both to SyncSpecificSharedDataList, which returns a log, an error
 * message, records to apply locally and records to upload. Incoming records are merged into
 * JWSchedulerDataObject first. The whole local list is then compressed, encrypted and written
 * back, but only when there is something to upload and the user has edit rights. The list's local
 * timestamp and the caller's timestampsUpdated object record which side's copy now stands.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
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
        /// Returns a text log of what changed, and any exception is appended to that log instead of
        /// being thrown. serverDataTimestamp is the cloud copy's timestamp, which is taken over
        /// locally when nothing is uploaded.
        /// </summary>
        private async Task<string> SyncLiteratureItems(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = string.Empty, errorMessage = string.Empty;

            try
            {
                // Inbuilt items are left out, so only user-created items are compared with the
                // cloud copy. ToDictionary throws on a repeated ID, which ends in the catch block
                // and stops the sync for this list.
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.LiteratureItems
                    .Where(x => x.Inbuilt == false).ToDictionary(x => x.ID.ToString(), x => (dynamic)x);

                DocumentReference docRef = _sharedDataCollectionReference.Document(UI_Objects.ProgramConstants.CONGREGATION_SHARING_LITERATURE_ITEMS);
                DocumentSnapshot snapshot = await docRef.GetSnapshotAsync();
                (sharingLog, errorMessage, List<dynamic> dataToAdd, List<dynamic> dataToUpload) = SyncSpecificSharedDataList(snapshot, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog)) sharingLog += sharingLog + Environment.NewLine;
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog += errorMessage + Environment.NewLine;
                }
                else
                {
                    // Sync data from cloud to local
                    foreach (dynamic data in dataToAdd)
                    {
                        // The dynamic record is serialized and deserialized through JSON to turn
                        // it into a typed LiteratureItem.
                        LiteratureItem convertedData = JsonConvert.DeserializeObject<LiteratureItem>(JsonConvert.SerializeObject(data));
                        JWSchedulerDataObject.AddUpdateLiteratureItem(convertedData, true);

                        sharingLog += CongregationSharingLogCreator.CreateSharingLogLiteratureItem(JWSchedulerDataObject, convertedData, false);
                    }

                    // Sync data from local to cloud
                    foreach (dynamic data in dataToUpload)
                    {
                        // These entries are cast back to LiteratureItem, so they are expected to
                        // be the local objects placed in the dictionary. An entry of another type
                        // throws at runtime and is caught below.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogLiteratureItem(JWSchedulerDataObject, (LiteratureItem)data, true);
                    }

                    // Upload data
                    if (dataToUpload.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, UI_Objects.Enums.SharedDataTypes.LiteratureItem))
                    {
                        // Uploading needs both pending local records and edit access. Without edit
                        // access the local records are only logged, not sent. The new timestamp is
                        // the UTC time written as digits, largest unit first, so a later time
                        // gives a larger number; for example hours 14, minutes 05 and seconds 09
                        // end the number in 140509.
                        JWSchedulerDataObject.DataTimestamps.LiteratureItemsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.LiteratureItemsTimestamp = JWSchedulerDataObject.DataTimestamps.LiteratureItemsTimestamp;

                        (bool isSuccessful, string compressedDataBase64Encoded) =
                            CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.LiteratureItems
                            .GroupBy(x => x.ID)
                            .Select(x => x.First()).ToList(), jsonSettings));

                        // The payload is the full local list with one record per ID, the first one
                        // in list order, not just the changed records. On success it replaces the
                        // cloud document with a single data field.
                        if (isSuccessful)
                        {
                            await docRef.SetAsync(new { data = compressedDataBase64Encoded });
                        }
                        else
                        {
                            // On failure the second tuple value holds the error text, and it
                            // replaces the log built so far.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + compressedDataBase64Encoded;
                        }
                    }
                    else // Sync timestamp
                    {
                        // Nothing was uploaded, so the local list is marked current with the
                        // server's timestamp.
                        JWSchedulerDataObject.DataTimestamps.LiteratureItemsTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The log gathered so far and the exception text go to the error log and are also
                // returned to the caller.
                sharingLog += Environment.NewLine + "SyncLiteratureItems Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);

                return sharingLog;
            }
        }

        /// <summary>
        /// Follows the same flow as SyncLiteratureItems, but for literature requests, using their
        /// own cloud document, edit permission and timestamp field.
        /// </summary>
        private async Task<string> SyncLiteratureRequests(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = string.Empty, errorMessage = string.Empty;

            try
            {
                // Unlike items, every request is compared, because there is no Inbuilt filter. A
                // repeated ID throws and is caught below.
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.LiteratureRequests
                    .ToDictionary(x => x.ID.ToString(), x => (dynamic)x);

                DocumentReference docRef = _sharedDataCollectionReference
                    .Document(UI_Objects.ProgramConstants.CONGREGATION_SHARING_LITERATURE_REQUESTS);

                DocumentSnapshot snapshot = await docRef.GetSnapshotAsync();
                (sharingLog, errorMessage, List<dynamic> dataToAdd, List<dynamic> dataToUpload) =
                    SyncSpecificSharedDataList(snapshot, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog)) sharingLog = sharingLog + sharingLog + Environment.NewLine;
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog = sharingLog + errorMessage + Environment.NewLine;
                }
                else
                {
                    // Sync data from cloud to local
                    foreach (dynamic data in dataToAdd)
                    {
                        // A JSON round trip converts the dynamic cloud record into a typed
                        // LiteratureRequest before it is merged.
                        LiteratureRequest convertedData = JsonConvert.DeserializeObject<LiteratureRequest>(JsonConvert.SerializeObject(data));
                        JWSchedulerDataObject.AddUpdateLiteratureRequest(convertedData, true);

                        sharingLog = sharingLog + CongregationSharingLogCreator
                            .CreateSharingLogLiteratureRequest(JWSchedulerDataObject, convertedData, false);
                    }

                    // Sync data from local to cloud
                    foreach (dynamic data in dataToUpload)
                    {
                        sharingLog = sharingLog + CongregationSharingLogCreator
                            .CreateSharingLogLiteratureRequest(JWSchedulerDataObject, (LiteratureRequest)data, true);
                    }

                    // Upload data
                    if (dataToUpload.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(
                        JWSchedulerDataObject, UI_Objects.Enums.SharedDataTypes.LiteratureRequest))
                    {
                        // Uses the same digit-form UTC timestamp as for items, and the upload
                        // needs pending records plus edit access for literature requests.
                        JWSchedulerDataObject.DataTimestamps.LiteratureRequestsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.LiteratureRequestsTimestamp = JWSchedulerDataObject.DataTimestamps.LiteratureRequestsTimestamp;

                        (bool isSuccessful, string compressedDataBase64Encoded) =
                            CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.LiteratureRequests
                            .GroupBy(x => x.ID)
                            .Select(x => x.First()).ToList(), jsonSettings));

                        if (isSuccessful)
                        {
                            // The full request list, with one record kept per ID, overwrites the
                            // document's data field.
                            await docRef.SetAsync(new { data = compressedDataBase64Encoded });
                        }
                        else
                        {
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + compressedDataBase64Encoded;
                        }
                    }
                    else // Sync timestamp
                    {
                        // Nothing was uploaded, so the local request timestamp follows the
                        // server's.
                        JWSchedulerDataObject.DataTimestamps.LiteratureRequestsTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The error is logged and returned rather than rethrown, so the caller still gets
                // a log string.
                sharingLog += Environment.NewLine + "SyncLiteratureRequests Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);

                return sharingLog;
            }
        }
    }
}
