/*
 * Keeps the local field service templates and public witnessing locations in step with a shared
 * Firestore collection, one document per list. Each sync reads the server document and passes it,
 * with the local items keyed by ID, to SyncSpecificSharedDataList. It applies the server items
 * returned to the local store and logs every change. When local items were created or updated and
 * the user has edit access, it stamps the list with a new UTC timestamp, then compresses, encrypts
 * and writes back the whole list; otherwise the local timestamp takes the server's value. The
 * returned string is the sharing log, which callers receive even when an exception occurs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using MicroMvvm;
using JW_Scheduler.Models;
using System.Windows.Controls;
using WPFControl = System.Windows.Controls;
using System.Net.Http;
using Google.Cloud.Firestore;
using Newtonsoft.Json;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using System.IO.Compression;
using Syncfusion.Windows.Shared;

namespace JW_Scheduler.DataConnection
{
    #region Public Partial Class SharingConnector
    public partial class SharingConnector : ObservableObject
    {
        #region Sync FieldServiceTemplates
        /// <summary>
        /// Returns the accumulated sharing log; timestampsUpdated must have a
        /// FieldServiceTemplatesTimestamp property because it is set through dynamic binding.
        /// </summary>
        private async Task<string> SyncFieldServiceTemplates(long serverDataTimestamp, object timestampsUpdated)
        {
            string sharingLog = "";
            string errorMessage = "";
            try
            {
                // Keys are the IDs as strings; two local templates with the same ID make
                // ToDictionary throw, and the catch block below turns that into a log entry.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.FieldServiceTemplates.ToDictionary(x => x.ID.ToString(), x => (object)x);

                // The server copy is read first so that its changes are merged before anything is
                // uploaded.
                DocumentSnapshot documentSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_TEMPLATES).GetSnapshotAsync();
                (string, string, List<object>, List<object>) syncResult = SyncSpecificSharedDataList(documentSnapshot, localDataDictionary);
                sharingLog = syncResult.Item1;
                errorMessage = syncResult.Item2;
                // Item3 items arrive untyped and need conversion below, while Item4 items are
                // local FieldServiceTemplate objects, since they are cast directly.
                List<object> updatedList = syncResult.Item3;
                List<object> createUpdateList = syncResult.Item4;

                // Log crash
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = sharingLog + sharingLog + Environment.NewLine;
                }

                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog = sharingLog + errorMessage + Environment.NewLine;
                }
                else
                {
                    foreach (object itemToDeserialize in updatedList)
                    {
                        // The JSON round trip turns each untyped server item into a
                        // FieldServiceTemplate before it is added or updated locally.
                        string json = JsonConvert.SerializeObject(itemToDeserialize);
                        FieldServiceTemplate obj = JsonConvert.DeserializeObject<FieldServiceTemplate>(json);
                        JWSchedulerDataObject.AddUpdateFieldServiceTemplate(obj, true);
                        // The last argument is false for items applied from the server here and
                        // true for the local items in the next loop.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogFieldServiceTemplate(JWSchedulerDataObject, obj, false);
                    }

                    foreach (object itemToDeserialize in createUpdateList)
                    {
                        // These local objects are only logged here; they reach the server through
                        // the full-list upload below.
                        FieldServiceTemplate obj = (FieldServiceTemplate)itemToDeserialize;

                        sharingLog += CongregationSharingLogCreator.CreateSharingLogFieldServiceTemplate(JWSchedulerDataObject, obj, true);
                    }

                    // Uploading needs both local changes and edit access; without access, local
                    // changes stay unsent and the server timestamp is adopted.
                    if (createUpdateList.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, Enums.SharedDataTypes.FieldServiceTemplate))
                    {
                        // The UTC time becomes a 14-digit number ordered as year, month, day,
                        // hour, minute and second, so a later second gives a larger value. The
                        // same value is copied to timestampsUpdated through dynamic binding, which
                        // throws at run time if that object lacks the property.
                        JWSchedulerDataObject.DataTimestamps.FieldServiceTemplatesTimestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        ((dynamic)timestampsUpdated).FieldServiceTemplatesTimestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceTemplatesTimestamp;

                        // Keeps only the first template for each ID, so if two entries share ID 7,
                        // only the earlier one is uploaded.
                        List<FieldServiceTemplate> documentData = JWSchedulerDataObject.FieldServiceTemplates.GroupBy(x => x.ID).Select(x => x.First()).ToList();

                        (bool result, string data) encryptedSharedData = CompressEncryptSharedData(JsonConvert.SerializeObject(documentData, jsonSettings));
                        if (encryptedSharedData.result)
                        {
                            // SetAsync replaces the whole document with a single data field
                            // holding the compressed, encrypted JSON of the full list.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_TEMPLATES).SetAsync(
                                new
                                {
                                    data = encryptedSharedData.data
                                });
                        }
                        else
                        {
                            // When compression or encryption fails, nothing is written and the
                            // message returned by CompressEncryptSharedData is reported.
                            sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {encryptedSharedData.data}";
                        }
                    }
                    else
                    {
                        // No upload happened, so the local record carries the server's timestamp
                        // for this list.
                        JWSchedulerDataObject.DataTimestamps.FieldServiceTemplatesTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown: the message is appended to the log gathered so far,
                // written to the error log and returned like a normal result.
                sharingLog = $"{sharingLog}{Environment.NewLine}SyncFieldServiceTemplates Error: {ex.ToString()}";
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }

        }
        #endregion

        #region Sync PublicWitnessingLocations
        /// <summary>
        /// Follows the same flow as SyncFieldServiceTemplates, but for public witnessing locations,
        /// with their own document, timestamp and access check; timestampsUpdated must have a
        /// PublicWitnessingLocationsTimestamp property.
        /// </summary>
        private async Task<string> SyncPublicWitnessingLocations(long serverDataTimestamp, object timestampsUpdated)
        {
            string sharingLog = "";
            string errorMessage = "";
            try
            {
                // Duplicate location IDs make ToDictionary throw, which ends the sync in the catch
                // block.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.PublicWitnessingLocations.ToDictionary(x => x.ID.ToString(), x => (object)x);

                DocumentSnapshot documentSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_PUBLIC_WITNESSING_LOCATIONS).GetSnapshotAsync();
                (string, string, List<object>, List<object>) syncResult = SyncSpecificSharedDataList(documentSnapshot, localDataDictionary);

                sharingLog = syncResult.Item1;
                errorMessage = syncResult.Item2;
                List<object> updatedList = syncResult.Item3;
                List<object> createUpdateList = syncResult.Item4;

                // Log crash
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = sharingLog + sharingLog + Environment.NewLine;
                }

                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog = sharingLog + errorMessage + Environment.NewLine;
                }
                else
                {
                    foreach (object itemToDeserialize in updatedList)
                    {
                        string json = JsonConvert.SerializeObject(itemToDeserialize);
                        // The JSON round trip turns each untyped server item into a
                        // PublicWitnessingLocation before it is stored locally.
                        PublicWitnessingLocation obj = JsonConvert.DeserializeObject<PublicWitnessingLocation>(json);
                        JWSchedulerDataObject.AddUpdatePublicWitnessingLocation(obj, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicWitnessingLocation(JWSchedulerDataObject, obj, false);
                    }

                    foreach (object itemToDeserialize in createUpdateList)
                    {
                        // These local objects are only logged; they reach the server through the
                        // full-list upload below.
                        PublicWitnessingLocation obj = (PublicWitnessingLocation)itemToDeserialize;

                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicWitnessingLocation(JWSchedulerDataObject, obj, true);
                    }

                    // An upload happens only when there are local changes and the user has edit
                    // access for locations.
                    if (createUpdateList.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, Enums.SharedDataTypes.PublicWitnessingLocation))
                    {
                        JWSchedulerDataObject.DataTimestamps.PublicWitnessingLocationsTimestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        ((dynamic)timestampsUpdated).PublicWitnessingLocationsTimestamp = JWSchedulerDataObject.DataTimestamps.PublicWitnessingLocationsTimestamp;
                        
                        // Deduplicates by ID, keeping the first occurrence, so the uploaded
                        // document holds one entry per ID.
                        List<PublicWitnessingLocation> documentData = JWSchedulerDataObject.PublicWitnessingLocations.GroupBy(x => x.ID).Select(x => x.First()).ToList();

                        (bool result, string data) encryptedSharedData = CompressEncryptSharedData(JsonConvert.SerializeObject(documentData, jsonSettings));
                        if(encryptedSharedData.result)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_PUBLIC_WITNESSING_LOCATIONS).SetAsync(
                                new
                                {
                                    data = encryptedSharedData.data
                                });
                        }
                        else
                        {
                            sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {encryptedSharedData.data}";
                        }
                    }
                    else
                    {
                        // Without an upload, the local location timestamp takes the server's
                        // value.
                        JWSchedulerDataObject.DataTimestamps.PublicWitnessingLocationsTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The exception text is appended to the log, written to the error log and returned
                // instead of rethrown.
                sharingLog = $"{sharingLog}{Environment.NewLine}SyncPublicWitnessingLocations Error: {ex.ToString()}";
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }

        }
        #endregion
    }
    #endregion
}
