/*
 * Reconciles one shared data type between the local copy and a Firestore document by comparing
 * records by ID and timestamp. The server document's "data" field is decrypted, parsed from JSON
 * and keyed by ID. Each server record is then matched against the local dictionary. The caller
 * receives an error string plus two lists: records to store locally and records to push to the
 * server.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector1 : ObservableObject
    {
        /// <summary>
        /// An empty ErrorMessage means success. The two lists hold the record objects themselves,
        /// not IDs, and are never null, even when an error is returned.
        /// </summary>
        private (string ErrorMessage, List<object> NewLocalDataList, List<object> KeyDataToAddToServer) SyncLocalAndServerDataLists(SharedDataTypes sharedDataType, DocumentSnapshot documentSnapshot, Dictionary<string, object> localDataDictionary)
        {
            var resultString = "";
            var ErrorString = "";
            var keyDataToAddToServer = new List<object>();
            var newLocalSharedDataList = new List<object>();

            // Any exception below is caught at the end of the method, and whatever the lists hold
            // at that point is returned together with the error text.
            try
            {
                // If document is empty just return all local data
                if (documentSnapshot.ContainsField("data") == false)
                {
                    // With no "data" field the server has nothing, so every local record is queued
                    // for upload and nothing is queued for local storage.
                    if (localDataDictionary.Count > 0)
                    {
                        keyDataToAddToServer.AddRange(localDataDictionary.Values);
                    }
                    return (ErrorString, newLocalSharedDataList, keyDataToAddToServer);
                }

                string encryptedData = documentSnapshot.GetValue<string>("data");
                (bool decryptionSuccessful, string decryptionResponse) = DecryptDecompressSharedData(encryptedData);
                resultString = decryptionResponse; // JSON String
                // When decryption fails, both lists are returned empty, so the caller neither
                // uploads nor overwrites anything for this type.
                if (decryptionSuccessful == false)
                {
                    ErrorString = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ": " + resultString;
                    return (ErrorString, newLocalSharedDataList, keyDataToAddToServer);
                }

                var serverDataList = JsonConvert.DeserializeObject<List<object>>(resultString);
                var serverDataDictionary = new Dictionary<string, object>();

                // Fill Server Data dictionary with data Files
                foreach (dynamic data in serverDataList)
                {
                    try
                    {
                        // A record with no ID fails at runtime on the dynamic access, and a
                        // repeated ID makes Add throw. In both cases the record is skipped, and
                        // for a duplicate ID the first occurrence is kept.
                        serverDataDictionary.Add(data.ID.ToString(), data);
                    }
                    catch
                    {
                        Debug.WriteLine("NO DATA ID - not adding. Data: " + data.ToString());
                    }
                }

                // Checking the Sync status of each dataFile of serverDataDictionary

                foreach (KeyValuePair<string, dynamic> kvp in serverDataDictionary)
                {
                    // Local values may be null, and a null value is treated the same as a missing
                    // key.
                    localDataDictionary.TryGetValue(kvp.Key, out dynamic localData);
                    if (localData != null)
                    {
                        // The newer timestamp wins. For example, local 500 against server 400
                        // queues the local record for upload, local 300 against server 400 takes
                        // the server record if it has not expired, and equal timestamps do
                        // nothing.
                        if ((long)localData.Timestamp > (long)kvp.Value.Timestamp)
                        {
                            // The local file is newer
                            keyDataToAddToServer.Add(localData);
                        }
                        else if ((long)localData.Timestamp < (long)kvp.Value.Timestamp)
                        {
                            // The server file is newer -> but only add if it has not expired
                            if (CongregationSharingHelpers.HasDataExpired((DateTime?)kvp.Value.ExpiryDate) == false)
                            {
                                newLocalSharedDataList.Add(kvp.Value);
                            }
                        } // else: both dataFiles are Synced
                    }
                    else
                    {
                        // Data is only on the Server
                        // But only add if it has not expired
                        if (CongregationSharingHelpers.HasDataExpired((DateTime?)kvp.Value.ExpiryDate) == false)
                        {
                            newLocalSharedDataList.Add(kvp.Value);
                        }
                    }
                }

                // Check if there is any other local dataFile which should be added to the server
                var additionalLocalDataFilesToBeSavedOnServer = localDataDictionary.Where(x => serverDataDictionary.ContainsKey(x.Key) == false);
                // These are local records whose IDs are absent from the parsed server data,
                // including records skipped above for a duplicate or missing ID.
                foreach (KeyValuePair<string, object> kvp in additionalLocalDataFilesToBeSavedOnServer)
                {
                    keyDataToAddToServer.Add(kvp.Value);
                }
            }
            catch (Exception ex)
            {
                StackTrace st = new StackTrace(ex, true);
                // The line number is read from the last frame of the exception's trace and depends
                // on debug symbols being present.
                var line = st.GetFrame(st.FrameCount - 1).GetFileLineNumber();
                ErrorString = "SyncLocalAndServerDataLists() sharedDataType: " + sharedDataType.ToString() + ", resultString: " + resultString + Environment.NewLine + "Error line: " + line.ToString() + ", Error:" + ex.ToString();
                LogWriter.WriteErrorLog(ErrorString);
            }

            // After an exception this may return partially filled lists alongside a non-empty
            // ErrorMessage.
            return (ErrorString, newLocalSharedDataList, keyDataToAddToServer);
        }
    }
}
