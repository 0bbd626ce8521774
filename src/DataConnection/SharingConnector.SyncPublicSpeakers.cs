/*
 * Reconciles two kinds of shared records, neighboring public speaker congregations and public
 * speakers, between the local data object and one Firestore document each. Each sync reads its
 * document and passes the snapshot and the local records, keyed by ID, to
 * SyncSpecificSharedDataList. That call returns a log, an error log, and lists of records to
 * download and to upload. Without an error, downloaded records are stored locally. If anything is
 * to be uploaded and the user has edit access, a fresh UTC timestamp is set locally and on
 * timestampsUpdated, and the whole deduplicated local list is compressed, encrypted and written
 * back; otherwise the local timestamp takes the server's value. Exceptions are reported in the
 * returned log string rather than thrown.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Class that handles the sharing between neighboring congregations by connecting to cloud database
    /// </summary>
    public partial class SharingConnector : ObservableObject
    {
        /// <summary>
        /// serverDataTimestamp becomes the local congregation timestamp when nothing is uploaded.
        /// timestampsUpdated is dynamic, so the caller's object must expose a writable
        /// PublicSpeakerCongregationsTimestamp property, which is bound only at runtime when an
        /// upload happens.
        /// </summary>
        private async Task<string> SyncPublicSpeakerCongregations(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string sharingErrorLog = "";

            try
            {
                // Keys are the IDs as strings; two local congregations sharing an ID make
                // ToDictionary throw, which lands in the catch below with nothing synced.
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.PublicSpeakerCongregations.ToDictionary(x => x.ID.ToString(), x => (object)x);
                List<object> uploadData, downloadData;

                // The comparison works on the server state read here, and the same document name
                // is written back further down.
                DocumentSnapshot sharedDataSnapshot = await _sharedDataCollectionReference.Document(UI_Objects.ProgramConstants.CONGREGATION_SHARING_NEIGHBOR_CONGREGATIONS).GetSnapshotAsync();

                (sharingLog, sharingErrorLog, downloadData, uploadData) = SyncSpecificSharedDataList(sharedDataSnapshot, localDataDictionary);

                // The newline separates the comparison log from whatever is appended after it.
                if(!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = $"{sharingLog}{Environment.NewLine}";
                }

                // Any error text from the comparison skips both download and upload, so local
                // records and timestamps stay untouched in that case.
                if (!string.IsNullOrWhiteSpace(sharingErrorLog))
                {
                    sharingLog += sharingErrorLog + Environment.NewLine;
                }
                else
                {
                    //Add downloaded data to local DB
                    foreach (var oData in downloadData)
                    {
                        // Serializing and then deserializing converts each downloaded entry,
                        // whatever object type the list holds, into a PublicSpeakerCongregation.
                        var publicSpeaker = JsonConvert.DeserializeObject<Models.PublicSpeakerCongregation>(JsonConvert.SerializeObject(oData));
                        //overwite the data. Because we compared the timestamps before so this data is deemed to be update to date
                        //and must be different than the local
                        JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(publicSpeaker, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicSpeakerCongregation(JWSchedulerDataObject, publicSpeaker, false);
                    }

                    //Log uploaded data
                    foreach (var oData in uploadData)
                    {
                        // The direct cast needs every upload entry to already be a
                        // PublicSpeakerCongregation; any other type throws into the catch.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicSpeakerCongregation(JWSchedulerDataObject, (Models.PublicSpeakerCongregation)oData, true);
                    }

                    //update shared timestamp before completing sharing process
                    if (uploadData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.PublicSpeakerCongregation))
                    {
                        //New Timestamp
                        JWSchedulerDataObject.DataTimestamps.PublicSpeakerCongregationsTimestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // The stamp is the current UTC time written as fixed-width year, month,
                        // day, hour, minute and second digits and parsed as a long, so a later
                        // time gives a larger number. It is copied to timestampsUpdated so the
                        // caller sees the new value.
                        timestampsUpdated.PublicSpeakerCongregationsTimestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakerCongregationsTimestamp;

                        //Upload New Data     
                        bool passedValidation = false;
                        // The upload sends the whole local list, not only uploadData, after
                        // GroupBy keeps the first record per ID; for example, two records with ID
                        // 5 upload as one.
                        string dataLoad = "";
                        (passedValidation, dataLoad) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.PublicSpeakerCongregations.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        // On failed validation nothing is written and the log is replaced by the
                        // encryption message, while the new local timestamp stays set.
                        if (passedValidation)
                        {
                            // SetAsync with an anonymous object stores a single field named data
                            // holding the encrypted string.
                            await _sharedDataCollectionReference.Document(UI_Objects.ProgramConstants.CONGREGATION_SHARING_NEIGHBOR_CONGREGATIONS).SetAsync(
                                    new { data = dataLoad });
                        }
                        else
                          sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {dataLoad}";
                    }
                    else
                        JWSchedulerDataObject.DataTimestamps.PublicSpeakerCongregationsTimestamp = serverDataTimestamp;
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The exception text is appended to the log, written to the error log and
                // returned, so callers receive failures as text rather than as exceptions.
                sharingLog += Environment.NewLine + "SyncPublicSpeakerCongregations Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

        /// <summary>
        /// Follows the same steps as SyncPublicSpeakerCongregations, but uses the public speakers
        /// document, Person records, PublicSpeakersTimestamp and the PublicSpeaker access check.
        /// </summary>
        private async Task<string> SyncPublicSpeakers(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";
            string sharingErrorLog = "";

            try
            {
                //Find array of shared data that is different from local data
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.PublicSpeakers.ToDictionary(x => x.ID.ToString(), x => (object)x);
                List<object> uploadData, downloadData;

                DocumentSnapshot sharedDataSnapshot = await _sharedDataCollectionReference.Document(UI_Objects.ProgramConstants.CONGREGATION_SHARING_PUBLIC_SPEAKERS).GetSnapshotAsync();

                (sharingLog, sharingErrorLog, downloadData, uploadData) = SyncSpecificSharedDataList(sharedDataSnapshot, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = $"{sharingLog}{Environment.NewLine}";
                }

                if (!string.IsNullOrWhiteSpace(sharingErrorLog))
                {
                    sharingLog += sharingErrorLog + Environment.NewLine;
                }
                else
                {
                    //Add downloaded data to local DB
                    foreach (var oData in downloadData)
                    {
                        // As above, the round trip turns each downloaded entry into a Person
                        // before it is stored locally and logged as a download.
                        var publicSpeaker = JsonConvert.DeserializeObject<Models.Person>(JsonConvert.SerializeObject(oData));
                        //overwite the data. Because we compared the timestamps before so this data is deemed to be update to date
                        //and must be different than the local
                        JWSchedulerDataObject.AddUpdatePublicSpeaker(publicSpeaker, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicSpeaker(JWSchedulerDataObject, publicSpeaker, false);
                    }

                    //Log uploaded data
                    foreach (var oData in uploadData)
                    {
                        // Every upload entry must already be a Person for this cast to succeed;
                        // otherwise the catch below reports the failure.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogPublicSpeaker(JWSchedulerDataObject, (Models.Person)oData, true);
                    }

                    //update shared timestamp before completing sharing process
                    if (uploadData.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.PublicSpeaker))
                    {
                        //New Timestamp
                        JWSchedulerDataObject.DataTimestamps.PublicSpeakersTimestamp = Int64.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // The caller's dynamic object must expose a writable
                        // PublicSpeakersTimestamp property, or binding fails at runtime here.
                        timestampsUpdated.PublicSpeakersTimestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakersTimestamp;

                        //Upload New Data     
                        bool passedValidation = false;
                        string dataLoad = "";
                        (passedValidation, dataLoad) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.PublicSpeakers.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        if (passedValidation)
                        {
                            // The deduplicated speaker list is written to this document only when
                            // encryption passes.
                            await _sharedDataCollectionReference.Document(UI_Objects.ProgramConstants.CONGREGATION_SHARING_PUBLIC_SPEAKERS).SetAsync(
                                    new { data = dataLoad });
                        }
                        else
                            sharingLog = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {dataLoad}";
                    }
                    else
                        JWSchedulerDataObject.DataTimestamps.PublicSpeakersTimestamp = serverDataTimestamp;
                }

                return sharingLog;
            }
            catch (Exception ex)
            {
                // The method name in the message tells which of the two syncs failed when the
                // error log is read.
                sharingLog += Environment.NewLine + "SyncPublicSpeakers Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }

    }
}
