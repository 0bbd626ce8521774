/*
 * Reconciles the local public witnessing reservations and templates with their shared Firestore
 * documents, one private async method per list. Each method keys its local items by ID and hands
 * them, with the server snapshot, to SyncSpecificSharedDataList, which returns log text, error
 * text, items to apply locally and items to push. If no error text comes back, incoming items are
 * stored locally and log lines are built for both directions. When there is something to push and
 * the user has edit access, the whole list gets a fresh UTC timestamp, goes through
 * CompressEncryptSharedData and overwrites the server document; otherwise the local timestamp
 * takes the server's value. Every path returns the accumulated log, including caught exceptions.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using Microsoft.WindowsAPICodePack.Shell;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using JW_Scheduler.UI_Objects.Enums;
using static JW_Scheduler.UI_Objects.ProgramConstants;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        /// <summary>
        /// serverDataTimestamp is adopted locally only when nothing is uploaded; timestampsUpdated
        /// is written only on the upload path, so the caller can tell which lists this run changed.
        /// </summary>
        private async Task<string> SyncPublicWitnessingReservations(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";

            string errorMessagesLog = "";

            try
            {
                // ToDictionary throws on two reservations with the same ID; the catch below turns
                // that into log text instead of letting it escape.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.PublicWitnessingReservations
                .ToDictionary(x => x.ID.ToString(), x => (object)x);

                (sharingLog, errorMessagesLog, List<object> dataToUpdate, List<object> dataToUpload)
                    = SyncSpecificSharedDataList(await _sharedDataCollectionReference!.Document(CONGREGATION_SHARING_PUBLIC_WITNESSING_RESERVATIONS).GetSnapshotAsync(), localDataDictionary);

                // Ends the comparison output with a newline so the per-item entries appended below
                // start on their own line.
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += Environment.NewLine;
                }

                // Any error text stops the method from applying, uploading or touching timestamps;
                // only the log is returned.
                if (!string.IsNullOrWhiteSpace(errorMessagesLog))
                {
                    sharingLog = sharingLog + errorMessagesLog + Environment.NewLine;
                }
                else
                {
                    foreach (dynamic data in dataToUpdate)
                    {
                        // Incoming items are untyped, so they are converted to the model type by
                        // serializing to JSON and deserializing back.
                        string serializedItem = JsonConvert.SerializeObject(data);
                        PublicWitnessingReservation PublicWitnessingReservation = JsonConvert.DeserializeObject<PublicWitnessingReservation>(serializedItem)!;
                        JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(PublicWitnessingReservation, true, false);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicWitnessingReservation(JWSchedulerDataObject, PublicWitnessingReservation, false);
                    }

                    // The foreach casts each object to PublicWitnessingReservation, so a different
                    // type in dataToUpload throws and ends in the catch.
                    foreach (PublicWitnessingReservation PublicWitnessingReservation in dataToUpload)
                    {
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicWitnessingReservation(JWSchedulerDataObject, PublicWitnessingReservation, true);
                    }

                    // Both conditions are needed: local changes alone do not upload without edit
                    // access for reservations, and that case falls to the else branch.
                    if (dataToUpload.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.PublicWitnessingReservation))
                    {
                        // The "yyyyMMddHHmmss" text parses to a fourteen-digit number whose
                        // numeric order follows time order, so timestamps can be compared as
                        // longs.
                        JWSchedulerDataObject.DataTimestamps.PublicWitnessingReservationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.PublicWitnessingReservationsTimestamp = JWSchedulerDataObject.DataTimestamps.PublicWitnessingReservationsTimestamp;

                        (bool success, string result) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.PublicWitnessingReservations.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));

                        // On failure the log is replaced, not appended, by the encryption message,
                        // and the timestamps set above stay as they are.
                        if (success)
                        {
                            // Upload
                            await _sharedDataCollectionReference.Document(CONGREGATION_SHARING_PUBLIC_WITNESSING_RESERVATIONS).SetAsync(new { data = result });
                        }
                        else
                            sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {result}";
                    }
                    else
                    {
                        // Nothing is uploaded here, so the local timestamp is aligned with the
                        // server's.
                        JWSchedulerDataObject.DataTimestamps.PublicWitnessingReservationsTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception error)
            {
                // The exception text, including its stack trace, is appended and the whole log is
                // written to the error log before being returned.
                sharingLog += Environment.NewLine + $"SyncPublicWitnessingReservations Error: {error}";
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog!;
            }
        }

        /// <summary>
        /// Follows the same steps as SyncPublicWitnessingReservations, using the templates list,
        /// document, timestamp field and access type.
        /// </summary>
        private async Task<string> SyncPublicWitnessingTemplates(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string errorMessagesLog = "";

            try
            {
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.PublicWitnessingTemplates
                .ToDictionary(x => x.ID.ToString(), x => (object)x);

                (sharingLog, errorMessagesLog, List<object> dataToUpdate, List<object> dataToUpload)
                    = SyncSpecificSharedDataList(await _sharedDataCollectionReference!.Document(CONGREGATION_SHARING_PUBLIC_WITNESSING_TEMPLATES).GetSnapshotAsync(), localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += Environment.NewLine;
                }

                if (!string.IsNullOrWhiteSpace(errorMessagesLog))
                {
                    sharingLog = sharingLog + errorMessagesLog + Environment.NewLine;
                }
                else
                {
                    foreach (dynamic data in dataToUpdate)
                    {
                        string serializedItem = JsonConvert.SerializeObject(data);
                        PublicWitnessingTemplate PublicWitnessingTemplate = JsonConvert.DeserializeObject<PublicWitnessingTemplate>(serializedItem)!;
                        // Unlike the reservations call, this one passes a single flag after the
                        // item.
                        JWSchedulerDataObject.AddUpdatePublicWitnessingTemplate(PublicWitnessingTemplate, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicWitnessingTemplate(JWSchedulerDataObject, PublicWitnessingTemplate, false);
                    }

                    foreach (PublicWitnessingTemplate PublicWitnessingTemplate in dataToUpload)
                    {
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicWitnessingTemplate(JWSchedulerDataObject, PublicWitnessingTemplate, true);
                    }

                    // Upload needs local changes and edit access for templates, checked separately
                    // from reservations.
                    if (dataToUpload.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.PublicWitnessingTemplate))
                    {
                        JWSchedulerDataObject.DataTimestamps.PublicWitnessingTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.PublicWitnessingTemplatesTimestamp = JWSchedulerDataObject.DataTimestamps.PublicWitnessingTemplatesTimestamp;

                        (bool success, string result) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.PublicWitnessingTemplates.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));

                        if (success)
                        {
                            // Upload
                            await _sharedDataCollectionReference.Document(CONGREGATION_SHARING_PUBLIC_WITNESSING_TEMPLATES).SetAsync(new { data = result });
                        }
                        else
                            sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {result}";
                    }
                    else
                    {
                        // No upload, so the templates timestamp takes the server value.
                        JWSchedulerDataObject.DataTimestamps.PublicWitnessingTemplatesTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception error)
            {
                // The error is tagged with this method's name so template failures can be told
                // apart in the log.
                sharingLog += Environment.NewLine + $"SyncPublicWitnessingTemplates Error: {error}";
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog!;
            }
        }
    }
}
