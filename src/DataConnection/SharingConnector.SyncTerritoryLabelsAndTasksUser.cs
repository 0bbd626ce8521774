/*
 * Synchronises two shared lists, territory labels and user tasks, with their Firestore documents.
 * Each method builds a dictionary of local items keyed by ID text and reads the matching document
 * snapshot. SyncSpecificSharedDataList compares the two and returns log text, an error text, items
 * to apply locally and local items to upload. Without an error, downloaded items are applied and
 * logged, and local items are logged. If any local items remain to upload, a new UTC timestamp
 * goes into both the local data and the shared timestampsUpdated object, and the whole list is
 * compressed, encrypted and written back; otherwise the server timestamp is kept locally.
 * Exceptions are caught, written to the error log and returned inside the log text.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
	public partial class SharingConnector : ObservableObject
	{
		#region Upload Scheduler Data
		/// <summary>
		/// Returns the accumulated log text rather than throwing. timestampsUpdated is dynamic, so
		/// the property written to it is resolved only at run time.
		/// </summary>
		private async Task<string> SyncTerritoryLabels(long serverDataTimestamp, dynamic timestampsUpdated)
		{
			string sharingLog = "", sharingErr = "";
			try
			{
				// Part 1: Check Firestore Database for changes that can be downloaded to the local device.
				var localDataDictionary = JWSchedulerDataObject.TerritoryLabels
																.ToDictionary(x => x.ID.ToString(), x => (dynamic)x);

				(string newLogMessages, string errMessage, List<dynamic> firestoreObjectsToUpsert, List<dynamic> localObjectsToUpload) =
					SyncSpecificSharedDataList(await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_LABELS).GetSnapshotAsync(), localDataDictionary); ;
				sharingLog = newLogMessages;
				sharingErr = errMessage;

				// Add or replace the objects that need updating.
				if (!string.IsNullOrWhiteSpace(sharingLog))
					sharingLog = sharingLog + sharingLog + Environment.NewLine;

				// When the compare step reports an error, nothing is applied or uploaded and the
				// local timestamp is left unchanged.
				if (!string.IsNullOrWhiteSpace(sharingErr))
					sharingLog = sharingLog + sharingErr + Environment.NewLine;
				else
				{
					foreach (var item in firestoreObjectsToUpsert)
					{
						// Serialising the dynamic Firestore object and reading it back as a
						// TerritoryLabel turns it into the concrete type that
						// AddUpdateTerritoryLabel takes.
						var json = JsonConvert.SerializeObject(item);
						var firestoreItem = (TerritoryLabel)JsonConvert.DeserializeObject<TerritoryLabel>(json);

						JWSchedulerDataObject.AddUpdateTerritoryLabel(firestoreItem, true);
						sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryLabel(JWSchedulerDataObject, firestoreItem, false);
					}

					foreach (var item in localObjectsToUpload)
					{
						// These items were only logged here; their upload happens below, as part
						// of the full list.
						sharingLog += CongregationSharingLogCreator.CreateSharingLogTerritoryLabel(JWSchedulerDataObject, (TerritoryLabel)item, true);
					}

					// Part 2: Check Local Data for changes that need to be uploaded to the Firestore Database.
					// Update Timestamps (do this before encrypting or compressing)
					if (localObjectsToUpload.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.TerritoryLabel))
					{
						// The "yyyyMMddHHmmss" format gives a 14-digit number that fits in a long,
						// and a later time always gives a larger number.
						JWSchedulerDataObject.DataTimestamps.TerritoryLabelsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
						// Update Timestamps Object.
						timestampsUpdated.TerritoryLabelsTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryLabelsTimestamp;

						(bool encryptionSuccess, string encryptionResult) = CompressEncryptSharedData(
							JsonConvert.SerializeObject(
								JWSchedulerDataObject.TerritoryLabels.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));

						// Only a successful compress and encrypt step overwrites the document, and
						// the write replaces it with a single data field.
						if (encryptionSuccess)
						{
							await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TERRITORY_LABELS).SetAsync(new { data = encryptionResult });
						}
						else
						{
							// On failure the returned log holds only this message, and the new
							// timestamp set above stays in place.
							sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptionResult;
						}
					}
					else
					{
						// Covers both no pending uploads and no edit access: the local timestamp
						// takes the server's value.
						JWSchedulerDataObject.DataTimestamps.TerritoryLabelsTimestamp = serverDataTimestamp;
					}
				}

				return sharingLog;
			}
			catch (Exception ex)
			{
				sharingLog = sharingLog + Environment.NewLine + "SyncTerritoryLabels Error: " + ex.ToString();
				LogWriter.WriteErrorLog(sharingLog);
				return sharingLog;
			}
		}

		/// <summary>
		/// Works like SyncTerritoryLabels, with two differences. Tasks for which IsMyLocalTask is
		/// true are left out of both the comparison and the upload, and no edit-access check guards
		/// the upload.
		/// </summary>
		private async Task<string> SyncTasksUser(long serverDataTimestamp, dynamic timestampsUpdated)
		{
			string sharingLog = "", sharingErr = "";
			try
			{
				// Part 1: Check Firestore Database for changes that can be downloaded to the local device.
				var localDataDictionary = JWSchedulerDataObject.TasksUser.Where(x => x.IsMyLocalTask(JWSchedulerDataObject.Settings.SharedPersonID) == false)
																.ToDictionary(x => x.ID.ToString(), x => (dynamic)x);

				(string newLogMessages, string errMessage, List<dynamic> firestoreObjectsToUpsert, List<dynamic> localObjectsToUpload) =
					SyncSpecificSharedDataList(await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TASKS_USER).GetSnapshotAsync(), localDataDictionary); ;
				sharingLog = newLogMessages;
				sharingErr = errMessage;

				// Add or replace the objects that need updating.
				if (!string.IsNullOrWhiteSpace(sharingLog))
					sharingLog = sharingLog + sharingLog + Environment.NewLine;

				if (!string.IsNullOrWhiteSpace(sharingErr))
					sharingLog = sharingLog + sharingErr + Environment.NewLine;
				else
				{
					foreach (var item in firestoreObjectsToUpsert)
					{
						var json = JsonConvert.SerializeObject(item);
						// The JSON round trip turns the dynamic Firestore object into a TaskUser,
						// as it does for territory labels.
						var firestoreItem = (TaskUser)JsonConvert.DeserializeObject<TaskUser>(json);

						JWSchedulerDataObject.AddUpdateTaskUser(firestoreItem, true);
						sharingLog += CongregationSharingLogCreator.CreateSharingLogTaskUser(JWSchedulerDataObject, firestoreItem, false);
					}

					foreach (var item in localObjectsToUpload)
					{
						sharingLog += CongregationSharingLogCreator.CreateSharingLogTaskUser(JWSchedulerDataObject, (TaskUser)item, true);
					}

					// Part 2: Check Local Data for changes that need to be uploaded to the Firestore Database.
					if (localObjectsToUpload.Count > 0)
					{
						// Update Timestamps (do this before encrypting or compressing)
						JWSchedulerDataObject.DataTimestamps.TasksUserTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
						// Update Timestamps Object.
						timestampsUpdated.TasksUserTimestamp = JWSchedulerDataObject.DataTimestamps.TasksUserTimestamp;

						// Don't upload my local tasks. This causes migration errors when / if 
						//changes are made to the task model.
						(bool encryptionSuccess, string encryptionResult) = CompressEncryptSharedData(
							JsonConvert.SerializeObject(
								JWSchedulerDataObject.TasksUser.Where(x => x.IsMyLocalTask(JWSchedulerDataObject.Settings.SharedPersonID) == false)
																.GroupBy(x => x.ID)
																.Select(x => x.First())
																.ToList(), jsonSettings));

						// Only a successful compress and encrypt step lets SetAsync replace the
						// document. Otherwise the error message replaces the log text.
						if (encryptionSuccess)
						{
							await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_TASKS_USER).SetAsync(new { data = encryptionResult });
						}
						else
						{
							sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptionResult;
						}
					}
					else
					{
						// With nothing to upload, the server's timestamp is adopted locally.
						JWSchedulerDataObject.DataTimestamps.TasksUserTimestamp = serverDataTimestamp;
					}
				}

				return sharingLog;
			}
			catch (Exception ex)
			{
				// The method name is added to the message so that its entry in the error log can
				// be told apart from the territory label sync.
				sharingLog = sharingLog + Environment.NewLine + "SyncTasksUser Error: " + ex.ToString();
				LogWriter.WriteErrorLog(sharingLog);
				return sharingLog;
			}
		}
		#endregion Upload Scheduler Data
	}
}
