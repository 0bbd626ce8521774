/*
 * Merges the congregation's shared persons and unavailable periods between the local data object
 * and their Firestore documents. Each method reads the stored document snapshot and builds a
 * dictionary of local items keyed by ID. It passes both to SyncSpecificSharedDataList, which
 * returns a log, an error message, the server items to apply locally and the local items to
 * report. The method applies and logs those items, then either uploads the whole deduplicated
 * local list with a fresh UTC timestamp or takes the server's timestamp. Both methods follow the
 * same steps and differ only in model type, document name, timestamp field and access type. Each
 * returns its log text instead of throwing.
 */
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.V1;
using Grpc.Core;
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
        #region Sync Person
        /// <summary>
        /// serverDataTimestamp becomes the local persons timestamp when nothing is uploaded. When
        /// an upload happens, the new timestamp is also written into the caller's dynamic
        /// timestampsUpdated object.
        /// </summary>
        private async Task<string> SyncPersons(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "", errorMessage = "";

            try
            {
                // Two persons with the same ID make ToDictionary throw, so the catch block ends
                // the sync with only the error log.
                var localDataDictionary = JWSchedulerDataObject.Persons.ToDictionary(x => x.ID.ToString(), x => (object)x);
                (sharingLog, errorMessage, List<dynamic> serverDataToAdd, List<dynamic> localDataToAdd)
                    = SyncSpecificSharedDataList(await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_PERSONS).GetSnapshotAsync(), localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += Environment.NewLine;
                }

                // When the comparison reports an error, neither list is applied and the local
                // timestamp is left unchanged.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog += errorMessage + Environment.NewLine;
                }
                else
                {
                    foreach (dynamic serverData in serverDataToAdd)
                    {
                        //convert to data object - because we are using dynamic insted of var it is needed to covert twice
                        var json = JsonConvert.SerializeObject(serverData);
                        Models.Person sharedPerson = JsonConvert.DeserializeObject<Models.Person>(json);

                        // Server persons are merged before any upload, so the list serialized
                        // below already contains them.
                        JWSchedulerDataObject.AddUpdatePerson(sharedPerson, true);			//don't mark as edit

                        //log
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPerson(JWSchedulerDataObject, sharedPerson, false);
                    }

                    ////send to cloud
                    foreach (dynamic localData in localDataToAdd)
                    {
                        // This implicit conversion from dynamic fails at runtime if the item is
                        // not a Person, and that failure lands in the catch block.
                        Models.Person localPerson = localData;

                        //log
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPerson(JWSchedulerDataObject, localPerson, true);
                    }

                    // Uploading needs at least one local item to report and edit access for
                    // persons. If local items exist but the user lacks access, the else branch
                    // still adopts the server timestamp.
                    if (localDataToAdd.Count > 0 && CongregationSharingHelpers
                        .HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Person))
                    {
                        //update timestamps
                        JWSchedulerDataObject.DataTimestamps.PersonsTimestamp
                        = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // The caller can read this to learn that the persons timestamp changed
                        // during this sync.
                        timestampsUpdated.PersonsTimestamp = JWSchedulerDataObject.DataTimestamps.PersonsTimestamp;

                        //write data
                        bool encryptionSuccessful = false;
                        string encriptedData = "";
                        (encryptionSuccessful, encriptedData) = CompressEncryptSharedData(
                            JsonConvert.SerializeObject(JWSchedulerDataObject.Persons.GroupBy(x => x.ID).Select(x => x.First()).ToList(),
                            jsonSettings));

                        if (encryptionSuccessful)
                        {
                            // SetAsync replaces the whole document with a single data field
                            // holding the compressed, encrypted text.
                            await _sharedDataCollectionReference
                                .Document(ProgramConstants.CONGREGATION_SHARING_PERSONS)
                                .SetAsync(new { data = encriptedData });
                        }
                        else
                        {
                            // This assignment replaces the log built so far with the failure
                            // message. The timestamps set above stay advanced even though nothing
                            // was written.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encriptedData;
                        }
                    }
                    else
                    {
                        // With nothing uploaded, the local timestamp matches the server's, so the
                        // next sync compares against the same version.
                        JWSchedulerDataObject.DataTimestamps.PersonsTimestamp = serverDataTimestamp;
                    }
                }
                
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The exception text is appended to the log gathered so far, written to the error
                // log and returned rather than rethrown.
                sharingLog += Environment.NewLine + "SyncPersons Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion

        #region Sync Unavailable Periods
        /// <summary>
        /// Follows the same steps as SyncPersons, but uses the unavailable periods document, the
        /// UnavailablePeriodsTimestamp field and the AwayPeriod access check.
        /// </summary>
        private async Task<string> SyncUnavailablePeriods(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "", errorMessage = "";
            try
            {
                // Duplicate period IDs make ToDictionary throw, which ends in the catch block.
                var localDataDictionary = JWSchedulerDataObject.UnavailablePeriods.ToDictionary(x => x.ID.ToString(), x => (object)x);
                (sharingLog, errorMessage, List<dynamic> serverDataToAdd, List<dynamic> localDataToAdd)
                    = SyncSpecificSharedDataList(await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_UNAVAILABLE_PERIODS).GetSnapshotAsync(), localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += Environment.NewLine;
                }

                // An error from the comparison skips applying, uploading and any timestamp change.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sharingLog += errorMessage + Environment.NewLine;
                }
                else 
                {
                    foreach (dynamic serverData in serverDataToAdd)
                    {
                        //convert to data object - because we are using dynamic insted of var it is needed to covert twice
                        var json = JsonConvert.SerializeObject(serverData);
                        Models.UnavailablePeriod sharedUnavailablePeriod = JsonConvert.DeserializeObject<Models.UnavailablePeriod>(json);

                        // Server periods are merged before the upload, so the list serialized
                        // below includes them.
                        JWSchedulerDataObject.AddUpdateUnavailablePeriod(sharedUnavailablePeriod, true);			//don't mark as edit

                        //log
                        sharingLog += CongregationSharingLogCreator
                            .CreateSharingLogUnavailablePeriod(JWSchedulerDataObject, sharedUnavailablePeriod, false);
                    }
                    ////send to cloud
                    foreach (dynamic localData in localDataToAdd)
                    {
                        // The dynamic item must be an UnavailablePeriod at runtime, or the
                        // conversion throws into the catch block.
                        Models.UnavailablePeriod localUnavailablePeriod = localData;

                        //log
                        sharingLog += CongregationSharingLogCreator
                            .CreateSharingLogUnavailablePeriod(JWSchedulerDataObject, localUnavailablePeriod, true);
                    }

                    // Edit access here is checked against AwayPeriod, the access type that governs
                    // unavailable periods.
                    if (localDataToAdd.Count > 0 && CongregationSharingHelpers
                        .HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.AwayPeriod))
                    {
                        //update timestamps
                        JWSchedulerDataObject.DataTimestamps.UnavailablePeriodsTimestamp
                        = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // This exposes the new timestamp to the caller through the dynamic object.
                        timestampsUpdated.UnavailablePeriodsTimestamp = JWSchedulerDataObject.DataTimestamps.UnavailablePeriodsTimestamp;

                        //write data
                        bool encryptionSuccessful = false;
                        string encriptedData = "";
                        (encryptionSuccessful, encriptedData) = CompressEncryptSharedData(
                            JsonConvert.SerializeObject(JWSchedulerDataObject.UnavailablePeriods.GroupBy(x => x.ID).Select(x => x.First()).ToList(),
                             jsonSettings));

                        // Only a successful compress-and-encrypt step overwrites the cloud
                        // document.
                        if (encryptionSuccessful)
                        {
                            await _sharedDataCollectionReference
                            .Document(ProgramConstants.CONGREGATION_SHARING_UNAVAILABLE_PERIODS)
                            .SetAsync(new { data = encriptedData });
                        }
                        else
                        {
                            // The log is replaced, not appended, and the timestamp set above stays
                            // advanced.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encriptedData;
                        }
                    }
                    else
                    {
                        // Adopting the server value keeps later syncs comparing against the
                        // version just read.
                        JWSchedulerDataObject.DataTimestamps.UnavailablePeriodsTimestamp = serverDataTimestamp;
                    }
                    
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The error is appended to the log gathered so far, logged to file and returned so
                // the caller can continue.
                sharingLog += Environment.NewLine + "SyncUnavailablePeriods Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion
    }
}
