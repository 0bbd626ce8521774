/*
 * Reconciles locally held shared data with encrypted copies kept in Firestore documents by
 * comparing per-record timestamps. SyncSpecificSharedDataList decrypts a snapshot's "data" field
 * into records keyed by ID, then sorts records into server changes to apply locally and local
 * changes to send; it writes nothing itself. SyncCongregation fetches the congregation document
 * and either adopts the server copy or, when the user may edit, stamps a new timestamp and writes
 * the encrypted local congregation back. Both report problems through returned strings instead of
 * throwing.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Google.Cloud.Firestore;
using System.Threading.Tasks;
using System.Collections.Generic;
using MicroMvvm;
using System.Linq;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        /// <summary>
        /// useful when opening or syncing a shared collection.
        /// </summary>
        /// <returns>sharingLog, errorMessage</returns>
        private (string, string, List<object>, List<object>) SyncSpecificSharedDataList(DocumentSnapshot documentSnapshot, Dictionary<string, dynamic> localDataDictionary)
        {

            string sharingLog = "";
            string errorMessage = "";

            // serverChanges collects server records to apply locally; localChanges collects local
            // records the server should receive.
            List<object> serverChanges = new();
            List<object> localChanges = new();

            try
            {
                // A document with no "data" field holds nothing shared yet, so every local record
                // is queued for upload.
                if (!documentSnapshot.ContainsField("data"))
                {
                    sharingLog += CongregationSharingLogCreator.CreateSendAllSharedDataLog(JWSchedulerDataObject, SharedDataTypes.Congregation);
                    if (localDataDictionary.Count > 0)
                    {
                        localChanges.AddRange(localDataDictionary.Values);
                    }
                }
                else
                {
                    // On failure the second value is not JSON; it is appended to the error message
                    // further down.
                    var (success, data) = DecryptDecompressSharedData(documentSnapshot.GetValue<string>("data"));
                    if (success)
                    {
                        List<dynamic> listToSync = JsonConvert.DeserializeObject<List<dynamic>>(data);

                        Dictionary<string, dynamic> serverDataDictionary = new();
                        foreach (var item in listToSync)
                        {
                            try
                            {
                                // Add throws on a repeated ID or an item whose ID can't be read;
                                // the empty catch drops such items, so the first record with a
                                // given ID wins.
                                serverDataDictionary.Add(item.ID.ToString(), item);
                            }
                            catch
                            { }
                        }

                        foreach (var item in serverDataDictionary)
                        {
                            // Timestamps compare as longs, and equal values add nothing. With
                            // local 5 and server 3 the local record is queued for upload; with
                            // local 3 and server 5 the server record is applied unless it has
                            // expired.
                            if (localDataDictionary.TryGetValue(item.Key, out dynamic localData) && localData != null)
                            {
                                if ((long)localData.Timestamp > (long)item.Value.Timestamp)
                                {
                                    localChanges.Add(localData);
                                }
                                else if ((long)localData.Timestamp < (long)item.Value.Timestamp)
                                {
                                    if (!CongregationSharingHelpers.HasDataExpired((DateTime?)item.Value.ExpiryDate))
                                    {
                                        serverChanges.Add(item.Value);
                                    }
                                }
                            }
                            else
                            {
                                // Records known only to the server, or whose local entry is null,
                                // are pulled unless expired.
                                if (!CongregationSharingHelpers.HasDataExpired((DateTime?)item.Value.ExpiryDate))
                                {
                                    serverChanges.Add(item.Value);
                                }
                            }
                        }

                        // Local records missing from the server are queued for upload.
                        foreach (var item in localDataDictionary.Where(x => !serverDataDictionary.ContainsKey(x.Key)))
                        {
                            localChanges.Add(item.Value);
                        }
                    }
                    else
                    {
                        errorMessage = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ": " + data;
                    }
                }
            }
            catch (Exception ex)
            {
                StackTrace trace = new StackTrace(ex, true);
                // The last frame of the exception's trace belongs to this method, so the line
                // points into it; it is 0 when no symbol information is available.
                int line = trace.GetFrame(trace.FrameCount - 1).GetFileLineNumber();
                errorMessage = "SyncSpecificSharedData() Error line: " + line + ", Error:" + ex;
            }

            return (sharingLog, errorMessage, serverChanges, localChanges);
        }

        /// <summary>
        /// timestampsUpdated receives the new congregation timestamp whenever the local copy is
        /// uploaded, so the caller can store it alongside the data.
        /// </summary>
        private async Task<string> SyncCongregation(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            bool updateServerCongregation = false;

            try
            {
                DocumentSnapshot serverCongregationDocument = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION).GetSnapshotAsync();

                // With no server data yet, the local congregation must be uploaded.
                if (!serverCongregationDocument.ContainsField("data"))
                {
                    updateServerCongregation = true;
                    sharingLog += CongregationSharingLogCreator.CreateSendAllSharedDataLog(JWSchedulerDataObject, SharedDataTypes.Congregation);
                }
                else
                {
                    var (success, data) = DecryptDecompressSharedData(serverCongregationDocument.GetValue<string>("data"));
                    if (success)
                    {
                        Congregation congregation = JsonConvert.DeserializeObject<Congregation>(data);

                        // A newer local copy is marked for upload; an older one is replaced by the
                        // server copy and takes serverDataTimestamp. Equal timestamps change
                        // nothing here.
                        if (JWSchedulerDataObject.Congregation.Timestamp > congregation.Timestamp)
                        {
                            sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregation(JWSchedulerDataObject, JWSchedulerDataObject.Congregation, true);
                            updateServerCongregation = true;
                        }
                        else if (JWSchedulerDataObject.Congregation.Timestamp < congregation.Timestamp)
                        {
                            JWSchedulerDataObject.UpdateCongregation(congregation, true);
                            JWSchedulerDataObject.DataTimestamps.CongregationTimestamp = serverDataTimestamp;
                            sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregation(JWSchedulerDataObject, JWSchedulerDataObject.Congregation, false);
                        }
                    }
                    else
                    {
                        // This assignment replaces any log text rather than appending to it.
                        sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ": " + data;
                    }
                }

                if (updateServerCongregation)
                {
                    // Without edit access a newer local copy is not uploaded, and the stored
                    // timestamp falls back to serverDataTimestamp.
                    if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Congregation))
                    {
                        // The UTC time written as yyyyMMddHHmmss digits parses to a long that
                        // orders numerically with time; a time of 14:05:09 ends in 140509.
                        JWSchedulerDataObject.DataTimestamps.CongregationTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.CongregationTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationTimestamp;

                        var (success, encryptedData) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.Congregation, jsonSettings));

                        if (success)
                        {
                            // SetAsync replaces the whole document with a single "data" field
                            // holding the encrypted congregation.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION).SetAsync(
                            new
                            {
                                data = encryptedData
                            }
                            );
                        }
                        else
                        {
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedData;
                        }
                    }
                    else
                    {
                        JWSchedulerDataObject.DataTimestamps.CongregationTimestamp = serverDataTimestamp;
                    }
                }
                else
                {
                    // Nothing to upload, so the local timestamp records the server's.
                    JWSchedulerDataObject.DataTimestamps.CongregationTimestamp = serverDataTimestamp;
                }
                return sharingLog;
            }

            catch (Exception ex)
            {
                // The error is appended to the log, written to the error log and returned instead
                // of rethrown.
                sharingLog += Environment.NewLine + "SyncCongregation Error: " + ex;
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
    }
}
