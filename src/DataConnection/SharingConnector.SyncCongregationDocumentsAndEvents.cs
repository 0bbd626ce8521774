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
        private async Task<string> SyncCongregationDocuments(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = ""; string fileExchangeLog = "";
            try
            {
                var localDataDictionary = JWSchedulerDataObject.CongregationDocuments.ToDictionary(x => x.ID.ToString(), x => (object)x);
                var firestoreDataItem = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_DOCUMENTS).GetSnapshotAsync();
                (sharingLog, fileExchangeLog, var itemListA, var itemListB) = SyncSpecificSharedDataList(firestoreDataItem, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                    sharingLog += Environment.NewLine;
                if (!string.IsNullOrWhiteSpace(fileExchangeLog))
                {
                    sharingLog += fileExchangeLog + Environment.NewLine;
                }
                else
                {
                    foreach (var itemB in itemListA)
                    {
                        var parsedBJson = JsonConvert.SerializeObject(itemB);
                        CongregationDocument documentB = JsonConvert.DeserializeObject<CongregationDocument>(parsedBJson);
                        JWSchedulerDataObject.AddUpdateCongregationDocument(documentB, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationDocument(JWSchedulerDataObject, documentB, false);
                    }


                    foreach (CongregationDocument documentA in itemListB)
                    {
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogCongregationDocument(JWSchedulerDataObject, documentA, true);
                    }

                    if (itemListB.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationDocument))
                    {
                        JWSchedulerDataObject.DataTimestamps.CongregationDocumentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.CongregationDocumentsTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationDocumentsTimestamp;
                        var (success, encryptedItems) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.CongregationDocuments.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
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
                        JWSchedulerDataObject.DataTimestamps.CongregationDocumentsTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception e)
            {
                sharingLog = sharingLog + Environment.NewLine + "SyncCongregationDocuments Error: " + e.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion
        #region CongregationEvents
        private async Task<string> SyncCongregationEvents(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = ""; string fileExchangeLog = "";
            try
            {
                var localDataDictionary = JWSchedulerDataObject.CongregationEvents.ToDictionary(x => x.ID.ToString(), x => (object)x);
                var firestoreDataItem = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_EVENTS).GetSnapshotAsync();
                (sharingLog, fileExchangeLog, var itemListA, var itemListB) = SyncSpecificSharedDataList(firestoreDataItem, localDataDictionary);

                if (!string.IsNullOrWhiteSpace(sharingLog))
                    sharingLog += Environment.NewLine;
                if (!string.IsNullOrWhiteSpace(fileExchangeLog))
                {
                    sharingLog += fileExchangeLog + Environment.NewLine;
                }
                else
                {
                    foreach (var itemB in itemListA)
                    {
                        var parsedBJson = JsonConvert.SerializeObject(itemB);
                        CongregationEvent eventB = JsonConvert.DeserializeObject<CongregationEvent>(parsedBJson);
                        JWSchedulerDataObject.AddUpdateCongregationEvent(eventB, true);
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationEvent(JWSchedulerDataObject, eventB, false);
                    }

                    foreach (CongregationEvent eventA in itemListB)
                    {
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogCongregationEvent(JWSchedulerDataObject, eventA, true);
                    }

                    if (itemListB.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationEvent))
                    {
                        JWSchedulerDataObject.DataTimestamps.CongregationEventsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.CongregationEventsTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationEventsTimestamp;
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
                        JWSchedulerDataObject.DataTimestamps.CongregationEventsTimestamp = serverDataTimestamp;
                    }
                }

                return sharingLog;
            }
            catch (Exception e)
            {
                sharingLog = sharingLog + Environment.NewLine + "SyncCongregationEvents Error: " + e.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion
    }
}
