using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace JW_Scheduler.DataConnection
{
	/// <summary>
	/// Responsible for the core logic of sharing congregation data between other systems.
	/// Sync logic order:
	///		1) Get updated server timestamps.
	///		2) Compare server timestamps to local timestamps - for any data that has been updated on the server, update local data.
	///		3) For any remaining data that is still not up-to-date (data that has changed local but not the server), overwrite the server with local data.
	/// </summary>
	public partial class SharingConnector : ObservableObject
	{
		#region First Level Methods

		#region Congregation Field Service Reports
		// Do syncing
		
		private async Task<string> SyncCongregationFieldServiceReports(long serverDataTimestamp, dynamic timestampsUpdated)
		{
			string sharingError;
			// Both strings start empty, so the concatenations below never work on null.
			string sharingLog = sharingError = "";
			try
			{
				//Compare the timestamps of the Shared data
				Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.CongregationFieldServiceReports.ToDictionary(x => x.ID, x => (object)x);

				List<object> sharedDataList, localDataList;
				#region Cloud (Shared) data sync - Call a Firestore document that represents all the Shared data for this data type
				// One Firestore document holds every shared report for the congregation.
				DocumentSnapshot documentSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_FIELD_SERVICE_REPORT).GetSnapshotAsync();

				(sharingLog, sharingError, sharedDataList, localDataList) = SyncSpecificSharedDataList(documentSnapshot, localDataDictionary);
				#endregion


				//Now update existing local data to match the server data that has changed
				if (!string.IsNullOrWhiteSpace(sharingLog))
				{
					sharingLog = sharingLog + sharingLog + Environment.NewLine;
				}
				// A non-empty error skips both merging and uploading, and leaves the timestamp as
				// it was, so the next sync repeats the comparison.
				if (!string.IsNullOrWhiteSpace(sharingError))
				{
					sharingLog = sharingLog + sharingError + Environment.NewLine;
				}
				else
				{
					CongregationFieldServiceReport sharedData;
                    foreach (dynamic dataObject in sharedDataList)
					{
						// Shared items are untyped; serialising and reading them back gives a
						// CongregationFieldServiceReport that AddUpdate can take.
						var sharedDataJsonVersion = JsonConvert.SerializeObject(dataObject);
						sharedData = JsonConvert.DeserializeObject<CongregationFieldServiceReport>(sharedDataJsonVersion);


						JWSchedulerDataObject.AddUpdateCongregationFieldServiceReport(sharedData, true);

                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogCongregationFieldServiceReport(JWSchedulerDataObject, sharedData, false);
					}

                    //Create logs for local data that has changed (Outgoing)
                    CongregationFieldServiceReport congregationFieldServiceReport;
                    // Items left in localDataList are the values of localDataDictionary, so they
                    // cast directly to the model type with no JSON step.
                    foreach (var localData in localDataList)
                    {
                        congregationFieldServiceReport = (CongregationFieldServiceReport)localData;
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogCongregationFieldServiceReport(JWSchedulerDataObject, congregationFieldServiceReport, true);
                    }

                    //At this point what's left is going to be data that has changed locally, and not the server (new local data, or updated local data)
                    //We'll want to save the server here so its up-to-date
                    if (localDataList.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject,SharedDataTypes.CongregationFieldServiceReport))
                    {
                        //Also: Update the Data Timestamps to reflect the server and local changes
                        JWSchedulerDataObject.DataTimestamps.CongregationFieldServiceReportsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        // The new timestamp is passed back through timestampsUpdated, resolved at
                        // runtime as a dynamic member.
                        timestampsUpdated.CongregationFieldServiceReportsTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationFieldServiceReportsTimestamp;


                        //Compress, Encrypt and save the shared data - In order to do this we have to serialize the list and save it as a JSON object in a single document.
                        //This is because encrypting and storing as an array field does not work let alone the encryption produces odd characters that cannot be saved w/in an array.
                        //We have to store as a JSON object and serialize it to String.
                        bool savingSucceeded = false;
						// Reports are deduplicated by ID, with the first kept, then serialised
						// with jsonSettings. The whole list is compressed and encrypted into one
						// string.
						var result = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.CongregationFieldServiceReports.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
						savingSucceeded = result.Item1;
						var encryptedSharedData = result.Item2;

                        if (savingSucceeded)
                        {
                            // The document is overwritten with just the encrypted "data" field;
                            // any other fields are dropped.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_FIELD_SERVICE_REPORT).SetAsync(new { data = encryptedSharedData });
                        }
                        else
                        {
                            // No write happens on this path; the log carries the encryption
                            // message.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedSharedData;
                        }
                    }
					else
					{
						// This makes the local timestamp equal the server's, marking reports as up
						// to date.
						JWSchedulerDataObject.DataTimestamps.CongregationFieldServiceReportsTimestamp = serverDataTimestamp;
					}
				}
				return sharingLog;
			}
			catch (Exception ex)
			{
				// This method never throws. The failure text is appended to the log, written to
				// the error log and returned.
				sharingLog = sharingLog + Environment.NewLine + "SyncCongregationFieldServiceReports Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);
				
				return sharingLog;
			}
		}
        #endregion
        #region Field Service Groups
        // Do syncing
        private async Task<string> SyncFieldServiceGroups(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingError;
            string sharingLog = sharingError = "";
            try
            {
                //Compare the timestamps of the Shared data
                Dictionary<string, object> localDataDictionary = JWSchedulerDataObject.FieldServiceGroups.ToDictionary(x => x.ID.ToString(), x => (object)x);

                List<object> sharedDataList, localDataList;
                #region Cloud (Shared) data sync - Call a Firestore document that represents all the Shared data for this data type
                // All field service groups are stored in this single shared document.
                DocumentSnapshot documentSnapshot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_GROUPS).GetSnapshotAsync();

                (sharingLog, sharingError, sharedDataList, localDataList) = SyncSpecificSharedDataList(documentSnapshot, localDataDictionary);
                #endregion


                //Now update existing local data to match the server data that has changed
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog = sharingLog + sharingLog + Environment.NewLine;
                }
                // An error from the comparison stops the merge and the upload alike.
                if (!string.IsNullOrWhiteSpace(sharingError))
                {
                    sharingLog = sharingLog + sharingError + Environment.NewLine;
                }
                else
                {
                    FieldServiceGroup sharedData;
                    foreach (dynamic dataObject in sharedDataList)
                    {
                        // A JSON round trip turns each untyped server entry into a
                        // FieldServiceGroup.
                        var sharedDataJsonVersion = JsonConvert.SerializeObject(dataObject);
                        sharedData = JsonConvert.DeserializeObject<FieldServiceGroup>(sharedDataJsonVersion);


                        JWSchedulerDataObject.AddUpdateFieldServiceGroup(sharedData, true);

                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogFieldServiceGroup(JWSchedulerDataObject, sharedData, false);
                    }

                    //Create logs for local data that has changed (Outgoing)
                    FieldServiceGroup fieldServiceGroup;
                    // Outgoing changes are logged even if the access check below prevents
                    // uploading them.
                    foreach (var localData in localDataList)
                    {
                        fieldServiceGroup = (FieldServiceGroup)localData;
                        sharingLog = sharingLog + CongregationSharingLogCreator.CreateSharingLogFieldServiceGroup(JWSchedulerDataObject, fieldServiceGroup, true);
                    }

                    //At this point what's left is going to be data that has changed locally, and not the server (new local data, or updated local data)
                    //We'll want to save the server here so its up-to-date
                    if (localDataList.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceGroup))
                    {
                        //Also: Update the Data Timestamps to reflect the server and local changes
                        JWSchedulerDataObject.DataTimestamps.FieldServiceGroupsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.FieldServiceGroupsTimestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceGroupsTimestamp;


                        //Compress, Encrypt and save the shared data - In order to do this we have to serialize the list and save it as a JSON object in a single document.
                        //This is because encrypting and storing as an array field does not work let alone the encryption produces odd characters that cannot be saved w/in an array.
                        //We have to store as a JSON object and serialize it to String.
                        bool savingSucceeded = false;
                        // The full group list, deduplicated with the first item per ID kept, is
                        // sent as one encrypted JSON string.
                        var result = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.FieldServiceGroups.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));
                        savingSucceeded = result.Item1;
                        var encryptedSharedData = result.Item2;

                        if (savingSucceeded)
                        {
                            // SetAsync replaces the whole document.
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_GROUPS).SetAsync(new { data = encryptedSharedData });
                        }
                        else
                        {
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedSharedData;
                        }
                    }
                    else
                    {
                        // With no upload, the local group timestamp takes the server's value.
                        JWSchedulerDataObject.DataTimestamps.FieldServiceGroupsTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception ex)
            {
                // The exception is converted to log text and returned, never rethrown.
                sharingLog = sharingLog + Environment.NewLine + "SyncFieldServiceGroups Error: " + ex.ToString();
                LogWriter.WriteErrorLog(sharingLog);

                return sharingLog;
            }
        }
        #endregion

        #endregion
    }
}
