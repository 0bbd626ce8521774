/*
 * Reconciles congregation documents and congregation events between the local data object and a
 * shared Firestore collection. Each method builds an ID-keyed dictionary of local items, reads the
 * matching Firestore document, and passes both to SyncSpecificSharedDataList, which returns a log,
 * an error message, server items to add and local items to upload. Server items are merged
 * locally, and if anything needs uploading and the user has edit access, a fresh UTC timestamp is
 * stored and the deduplicated list is compressed, encrypted and written back; otherwise the local
 * timestamp takes the server's value. Both methods catch exceptions and return the accumulated log
 * text.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.Win32;
using MimeKit;
using Newtonsoft.Json;
using System;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : MicroMvvm.ObservableObject
    {
        #region CongregationDocument
        /// <summary>
        /// serverDataTimestamp becomes the local documents timestamp when nothing is uploaded;
        /// timestampsUpdated is a shared dynamic object that receives the new timestamp only when
        /// an upload is attempted.
        /// </summary>
        private async Task<string> SyncCongregationDocuments(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = ""; string errorMessage = "";
            try
            {
                // ToDictionary throws if two local documents share an ID; that exception is caught
                // below and ends up in the returned log instead of the sync continuing.
                var localDataDictionary = JWSchedulerDataObject.CongregationDocuments.ToDictionary(x => x.ID.ToString(), x => (object)x);
                var firestoreDataItem = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_DOCUMENTS).GetSnapshotAsync();
                (sharingLog, errorMessage, var dataToAdd, var dataToUpload) = SyncSpecificSharedDataList(firestoreDataItem, localDataDictionary);

                // Adds a separator only when the merge step already produced log text, so an empty
                // log stays empty.
                if (!string.IsNullOrWhiteSpace(sharingLog))
                    sharingLog += Environment.NewLine;
                // When the merge reports an error, nothing is added, uploaded or re-timestamped;
                // only the error is logged.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog += errorMessage + Environment.NewLine;
                }
                else
                {
                    foreach (var item in dataToAdd)
                    {
                        // Each server item arrives untyped, so it is serialized and deserialized
                        // again to obtain a real CongregationDocument before merging.
                        var itemJson = JsonConvert.SerializeObject(item);
                        CongregationDocument serverDocument = JsonConvert.DeserializeObject<CongregationDocument>(itemJson);
                        JWSchedulerDataObject.AddUpdateCongregationDocument(serverDocument, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationDocument(JWSchedulerDataObject, serverDocument, false);
                    }


                    // Upload entries are logged even when the upload below is skipped for lack of
                    // edit access.
                    foreach (CongregationDocument localDocument in dataToUpload)
                    {
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogCongregationDocument(JWSchedulerDataObject, localDocument, true);
                    }

                    if (dataToUpload.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationDocument))
                    {
                        // Formatting as yyyyMMddHHmmss and parsing gives a 14-digit number that
                        // grows with time, for example 14:07:09 becomes the trailing digits
                        // 140709.
                        JWSchedulerDataObject.DataTimestamps.CongregationDocumentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.CongregationDocumentsTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationDocumentsTimestamp;
                        // GroupBy on ID keeps only the first document per ID, so the uploaded list
                        // never carries duplicate IDs; the whole local list is sent, not just the
                        // changed items.
                        var (success, encryptedItems) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.CongregationDocuments.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        // On failure the log is replaced, not appended, so earlier entries are
                        // dropped in favour of the encryption error text.
                        if (success)
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_DOCUMENTS).SetAsync(new
                            {
                                data = encryptedItems
                            });
                        else
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedItems;
                    }
                    else
                    {
                        // Adopting the server timestamp marks local data as matching the shared
                        // copy.
                        JWSchedulerDataObject.DataTimestamps.CongregationDocumentsTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception e)
            {
                // The partial log collected so far is kept and the full exception text appended
                // before it is written to the error log.
                sharingLog = sharingLog + Environment.NewLine + "SyncCongregationDocuments Error: " + e.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion
        #region CongregationEvents
        /// <summary>
        /// Mirrors the documents sync for congregation events, using the events Firestore document,
        /// edit-access type and timestamp field.
        /// </summary>
        private async Task<string> SyncCongregationEvents(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = ""; string errorMessage = "";
            try
            {
                // Duplicate event IDs make ToDictionary throw, which lands in the catch below.
                var localDataDictionary = JWSchedulerDataObject.CongregationEvents.ToDictionary(x => x.ID.ToString(), x => (object)x);
                var firestoreDataItem = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_EVENTS).GetSnapshotAsync();
                (sharingLog, errorMessage, var dataToAdd, var dataToUpload) = SyncSpecificSharedDataList(firestoreDataItem, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                    sharingLog += Environment.NewLine;
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog += errorMessage + Environment.NewLine;
                }
                else
                {
                    foreach (var item in dataToAdd)
                    {
                        // Round-tripping through JSON turns the untyped server item into a
                        // CongregationEvent.
                        var itemJson = JsonConvert.SerializeObject(item);
                        CongregationEvent serverEvent = JsonConvert.DeserializeObject<CongregationEvent>(itemJson);
                        JWSchedulerDataObject.AddUpdateCongregationEvent(serverEvent, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationEvent(JWSchedulerDataObject, serverEvent, false);
                    }

                    foreach (CongregationEvent localEvent in dataToUpload)
                    {
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogCongregationEvent(JWSchedulerDataObject, localEvent, true);
                    }

                    // Uploads only when there are local changes and the user may edit shared
                    // events; a read-only user just takes the server timestamp.
                    if (dataToUpload.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationEvent))
                    {
                        JWSchedulerDataObject.DataTimestamps.CongregationEventsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.CongregationEventsTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationEventsTimestamp;
                        // Deduplicates by ID, keeping the first event, before serializing with
                        // jsonSettings and encrypting.
                        var (success, encryptedItems) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.CongregationEvents.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        if (success)
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_EVENTS).SetAsync(new
                            {
                                data = encryptedItems
                            });
                        else
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedItems;
                    }
                    else
                    {
                        // No upload happened, so the local events timestamp is aligned with the
                        // server's.
                        JWSchedulerDataObject.DataTimestamps.CongregationEventsTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception e)
            {
                // Exceptions become log text prefixed with the method name and are also written to
                // the error log.
                sharingLog = sharingLog + Environment.NewLine + "SyncCongregationEvents Error: " + e.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion
    }
}
