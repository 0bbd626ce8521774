/*
 * Three near-identical methods sync the other groups, families and circuits lists with one shared
 * Firestore document each. Each method reads its document and passes it with the local list to
 * SyncSpecificSharedDataList. Items that method reports as new are converted to the concrete type
 * and added locally, and every added or updated item gets a line in the returned log. If any local
 * item was reported as updated and the user has edit access to that data type, the method stamps a
 * fresh UTC timestamp and writes the whole local list back, compressed and encrypted; otherwise it
 * adopts the server's timestamp. Exceptions are not rethrown: they are appended to the returned
 * log and also written to the error log.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JW_Scheduler.Models;
using System.Collections.Generic;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Google.Cloud.Firestore;
using System.Text.RegularExpressions;
using ThinkGeo.Core;
using System.Windows;
using JW_Scheduler.UI_Objects;
using System.Windows.Media.Media3D;
using System.IO.Compression;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        #region Other Group Methods
        /// <summary>
        /// timestampsUpdated is accessed through dynamic, so at runtime it must have a writable
        /// OtherGroupsTimestamp member; if it does not, the binder exception ends up in the catch
        /// block below.
        /// </summary>
        private async Task<string> SyncOtherGroups(long serverDataTimestamp, object timestampsUpdated)
        {
            string sharingLog = "";
            string errorMessage = "";
            try
            {
                // ToDictionary throws on a duplicate ID, so two local groups sharing an ID abort
                // the whole sync through the catch block before any cloud read.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.OtherGroups.ToDictionary(x => x.ID.ToString(), x => (object)x);
                List<object> addDataObjects;
                List<object> updateDataObjects;
                // The entire other-groups list lives in this single document, which is read here
                // and, on upload, overwritten as a whole.
                DocumentSnapshot docSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_OTHER_GROUPS).GetSnapshotAsync();
                

                (sharingLog, errorMessage, addDataObjects, updateDataObjects) = SyncSpecificSharedDataList(docSnapshot, localDataDictionary);

                // The newline keeps the merge log apart from the per-item lines appended later.
                if (!string.IsNullOrWhiteSpace(sharingLog)) { sharingLog = sharingLog + Environment.NewLine; }
                // A merge error skips applying, uploading and the timestamp change, so the local
                // timestamp keeps its previous value.
                if (!string.IsNullOrWhiteSpace(errorMessage)) { sharingLog = sharingLog + errorMessage + Environment.NewLine; }
                else
                {
                    foreach (var addDataObject in addDataObjects)
                    {
                        // Serializing and then deserializing turns whatever object shape the merge
                        // returned into a real OtherGroup before it is stored.
                        OtherGroup otherGroup = JsonConvert.DeserializeObject<OtherGroup>(JsonConvert.SerializeObject(addDataObject));
                        JWSchedulerDataObject.AddUpdateOtherGroup(otherGroup, true);

                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogOtherGroup(JWSchedulerDataObject, otherGroup, false);
                    }

                    foreach (var updateDataObject in updateDataObjects)
                    {
                        // Unlike the added items, these are cast directly, so each must already be
                        // an OtherGroup instance; any other type throws InvalidCastException and
                        // lands in the catch block.
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogOtherGroup(JWSchedulerDataObject, (OtherGroup)updateDataObject, true);
                    }

                    // The new timestamp is the UTC time written as yyyyMMddHHmmss digits and
                    // parsed to a long, so a later time always gives a larger number. It is set
                    // locally and on timestampsUpdated before the upload, so both keep it even if
                    // encryption then fails.
                    if (updateDataObjects.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.OtherGroup))
                    {
                        //UPDATE TIMESTAMP TO CLOUD UPDATED COMPARED TO LOCAL
                        JWSchedulerDataObject.DataTimestamps.OtherGroupsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        ((dynamic)timestampsUpdated).OtherGroupsTimestamp = JWSchedulerDataObject.DataTimestamps.OtherGroupsTimestamp;

                        //UPDATE LOCAL UPDATED TO CLOUD AS WELL
                        (bool encryptedSuccess, string encryptedString) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.OtherGroups.GroupBy(x => x.ID).Select(x => x.First<OtherGroup>()).ToList(), jsonSettings));
                        // The list is grouped by ID and the first item kept, so the uploaded JSON
                        // holds at most one group per ID.
                        if (encryptedSuccess)
                        {
                            // SetAsync replaces the document with one field named data holding the
                            // encrypted string.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_OTHER_GROUPS).SetAsync(new { data = encryptedString });
                        }
                        else
                        {
                            // This assignment replaces the log built so far instead of appending
                            // to it, so only the encryption message is returned.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedString;
                        }
                    }
                    else
                    {
                        // When nothing was uploaded, the local timestamp is set to the one read
                        // from the server.
                        JWSchedulerDataObject.DataTimestamps.OtherGroupsTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The error is appended to whatever log had been built before the exception, and
                // the same text is both written to the error log and returned.
                sharingLog = sharingLog + System.Environment.NewLine + "SyncOtherGroups Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion

        #region Family Methods
        /// <summary>
        /// This method follows the same steps as SyncOtherGroups, applied to Families; the dynamic
        /// timestampsUpdated must expose FamiliesTimestamp.
        /// </summary>
        private async Task<string> SyncFamilies(long serverDataTimestamp, object timestampsUpdated)
        {
            string sharingLog = "";
            string errorMessage = "";
            try
            {
                // A duplicate family ID throws here and sends the sync straight to the catch
                // block.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.Families.ToDictionary(x => x.ID.ToString(), x => (object)x);
                List<object> addDataObjects;
                List<object> updateDataObjects;
                DocumentSnapshot docSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FAMILIES).GetSnapshotAsync();

                (sharingLog, errorMessage, addDataObjects, updateDataObjects) = SyncSpecificSharedDataList(docSnapshot, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog)) { sharingLog = sharingLog + Environment.NewLine; }
                // When the merge reports an error, no families are added or uploaded.
                if (!string.IsNullOrWhiteSpace(errorMessage)) { sharingLog = sharingLog + errorMessage + Environment.NewLine; }
                else
                {
                    foreach (var addDataObject in addDataObjects)
                    {
                        // The JSON round trip rebuilds each new item as a Family.
                        Family family = JsonConvert.DeserializeObject<Family>(JsonConvert.SerializeObject(addDataObject));
                        JWSchedulerDataObject.AddUpdateFamily(family, true);

                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogFamily(JWSchedulerDataObject, family, false);
                    }

                    foreach (var updateDataObject in updateDataObjects)
                    {
                        // Each updated entry must already be a Family, or the cast throws.
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogFamily(JWSchedulerDataObject, (Family)updateDataObject, true);
                    }

                    // An upload needs at least one updated family and edit access to family data;
                    // in every other case the server timestamp is adopted.
                    if (updateDataObjects.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Family))
                    {
                        //UPDATE TIMESTAMP TO CLOUD UPDATED COMPARED TO LOCAL
                        JWSchedulerDataObject.DataTimestamps.FamiliesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        ((dynamic)timestampsUpdated).FamiliesTimestamp = JWSchedulerDataObject.DataTimestamps.FamiliesTimestamp;

                        //UPDATE LOCAL UPDATED TO CLOUD AS WELL
                        (bool encryptedSuccess, string encryptedString) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.Families.GroupBy(x => x.ID).Select(x => x.First<Family>()).ToList(), jsonSettings));
                        // Before encryption, families are deduplicated by ID, keeping the first of
                        // each group.
                        if (encryptedSuccess)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FAMILIES).SetAsync(new { data = encryptedString });
                        }
                        else
                        {
                            // This overwrites rather than appends to the earlier family log lines.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedString;
                        }
                    }
                    else
                    {
                        // The server timestamp is adopted when no upload takes place.
                        JWSchedulerDataObject.DataTimestamps.FamiliesTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The partial log is kept ahead of the exception text.
                sharingLog = sharingLog + System.Environment.NewLine + "SyncFamilies Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion

        #region Circuit Methods
        /// <summary>
        /// This method repeats the same flow for Circuits; the dynamic timestampsUpdated must
        /// expose CircuitsTimestamp.
        /// </summary>
        private async Task<string> SyncCircuits(long serverDataTimestamp, object timestampsUpdated)
        {
            string sharingLog = "";
            string errorMessage = "";
            try
            {
                // Duplicate circuit IDs throw here and end in the catch block.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.Circuits.ToDictionary(x => x.ID.ToString(), x => (object)x);
                List<object> addDataObjects;
                List<object> updateDataObjects;
                DocumentSnapshot docSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CIRCUITS).GetSnapshotAsync();

                (sharingLog, errorMessage, addDataObjects, updateDataObjects) = SyncSpecificSharedDataList(docSnapshot, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog)) { sharingLog = sharingLog + Environment.NewLine; }
                // A merge error skips every step that follows.
                if (!string.IsNullOrWhiteSpace(errorMessage)) { sharingLog = sharingLog + errorMessage + Environment.NewLine; }
                else
                {
                    foreach (var addDataObject in addDataObjects)
                    {
                        // Each new circuit is rebuilt through JSON before it is added.
                        Circuit Circuit = JsonConvert.DeserializeObject<Circuit>(JsonConvert.SerializeObject(addDataObject));
                        JWSchedulerDataObject.AddUpdateCircuit(Circuit, true);

                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogCircuit(JWSchedulerDataObject, Circuit, false);
                    }

                    foreach (var updateDataObject in updateDataObjects)
                    {
                        // A direct cast, so the update list must hold Circuit instances.
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogCircuit(JWSchedulerDataObject, (Circuit)updateDataObject, true);
                    }

                    // An update with edit access triggers the upload; otherwise the server
                    // timestamp is adopted.
                    if (updateDataObjects.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Circuit))
                    {
                        //UPDATE TIMESTAMP TO CLOUD UPDATED COMPARED TO LOCAL
                        JWSchedulerDataObject.DataTimestamps.CircuitsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        ((dynamic)timestampsUpdated).CircuitsTimestamp = JWSchedulerDataObject.DataTimestamps.CircuitsTimestamp;

                        //UPDATE LOCAL UPDATED TO CLOUD AS WELL
                        (bool encryptedSuccess, string encryptedString) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.Circuits.GroupBy(x => x.ID).Select(x => x.First<Circuit>()).ToList(), jsonSettings));
                        // The uploaded circuit list keeps one entry per ID.
                        if (encryptedSuccess)
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CIRCUITS).SetAsync(new { data = encryptedString });
                        }
                        else
                        {
                            // This replaces the circuit log built so far.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedString;
                        }
                    }
                    else
                    {
                        // The server timestamp is copied locally.
                        JWSchedulerDataObject.DataTimestamps.CircuitsTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The partial log plus the exception is returned and also written to the error
                // log.
                sharingLog = sharingLog + System.Environment.NewLine + "SyncCircuits Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion
    }
}
