/*
 * Reconciles four kinds of congregation shared data between the local JWSchedulerDataObject and
 * Firestore documents under _sharedDataCollectionReference, each stored as an encrypted,
 * compressed JSON string in a "data" field. The app, schedule and territory methods compare one
 * object's Timestamp with the server copy, then either apply the server copy locally or mark the
 * local copy for upload. The announcements method hands per-item comparison to
 * SyncSpecificSharedDataList and gets back lists of items to download and to upload. Uploads
 * happen only with edit access; otherwise the local data timestamp takes the caller's
 * serverDataTimestamp. Each method returns a log string, including after a caught exception.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
	public partial class SharingConnector : ObservableObject
	{
		#region Functions

		/// <summary>
		/// Returns the log text for this pass, or an empty string when both sides have the same
		/// Timestamp. Sets the CongregationApp property on timestampsUpdated only when it uploads.
		/// </summary>
		private async Task<string> SyncCongregationApp(long serverDataTimestamp, object timestampsUpdated)
		{
			// Collects log text across the branches; it is returned even from the catch block.
			var sharingLog = "";
			bool updateServerCongregationApp = false;

			try
			{
				var doc = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_APP).GetSnapshotAsync();

				// Doesn't yet exist so need to upload it.
				if (!doc.ContainsField("data"))
				{
					updateServerCongregationApp = true;
					sharingLog += CongregationSharingLogCreator.CreateSendAllSharedDataLog(JWSchedulerDataObject, SharedDataTypes.CongregationApp);
				}
				else
				{
					// The tuple's second item holds the decrypted JSON on success and the error
					// text on failure.
					var (DecryptionSuccess, decryptedBase64Compressed) = DecryptDecompressSharedData(doc.GetValue<string>("data"));

					if (DecryptionSuccess)
					{
						var serverCongregationApp = JsonConvert.DeserializeObject<CongregationApp>(decryptedBase64Compressed);

						// Equal timestamps match neither branch, so nothing is logged and the flag
						// stays false. The timestamp then falls through to serverDataTimestamp
						// below.
						if (JWSchedulerDataObject.CongregationApp.Timestamp > serverCongregationApp.Timestamp)
						{
							// Need to upload it.
							sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationApp(JWSchedulerDataObject, JWSchedulerDataObject.CongregationApp, true);
							updateServerCongregationApp = true;
						}
						else if (JWSchedulerDataObject.CongregationApp.Timestamp < serverCongregationApp.Timestamp)
						{
							// The server object replaces the local one first, so the log line
							// below describes the applied server data.
							JWSchedulerDataObject.UpdateCongregationApp(serverCongregationApp, fromSharing: true);
							JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp = serverDataTimestamp;
							sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationApp(JWSchedulerDataObject, JWSchedulerDataObject.CongregationApp, false);
						}
					}
					else
					{
						// Assignment, not append, so this message replaces any earlier log text.
						// The upload flag stays false here, so the local timestamp is still set to
						// serverDataTimestamp below.
						sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ": " + decryptedBase64Compressed;
					}
				}

				// Both conditions must hold. If data needs uploading but the user lacks edit
				// access, the else branch runs and the local copy stays unpublished.
				if (updateServerCongregationApp && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationApp))
				{
					// The UTC time formatted as yyyyMMddHHmmss is a 14-digit number whose digits
					// run from year down to second, so a later moment parses to a larger long. The
					// line below writes it through dynamic binding, which throws at run time if
					// timestampsUpdated has no settable CongregationAppTimestamp; the catch block
					// handles that.
					JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
					((dynamic)timestampsUpdated).CongregationAppTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp;

					// Uses the same jsonSettings for every upload. The local timestamp has already
					// been set to now, even if encryption then fails.
					var (EncryptionSuccess, base64CompressedEncrypted) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.CongregationApp, jsonSettings));

					if (EncryptionSuccess)
					{
						// SetAsync overwrites the whole document with one field named data.
						await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_APP).SetAsync(new
						{ data = base64CompressedEncrypted });
					}
					else
					{
						// Replaces the log text rather than appending to it, so any earlier upload
						// log line is dropped.
						sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + base64CompressedEncrypted;
					}
				}
				else
				{
					// Runs after a download, on equal timestamps, after a decryption failure, or
					// when upload was wanted without edit access.
					JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp = serverDataTimestamp;
				}

				return sharingLog;
			}
			catch (Exception ex)
			{
				// Appends the full exception text to any partial log, writes it to the error log,
				// and returns it instead of rethrowing.
				sharingLog += Environment.NewLine + "SyncCongregationApp Error: " + ex.ToString();
				LogWriter.WriteErrorLog(sharingLog);
				return sharingLog;
			}
		}

		/// <summary>
		/// Same download-or-upload flow as SyncCongregationApp, applied to CongregationSchedule and
		/// its own document and timestamp fields.
		/// </summary>
		private async Task<string> SyncCongregationSchedule(long serverDataTimestamp, object timestampsUpdated)
		{
			var sharingLog = "";
			bool updateServerCongregationSchedule = false;

			try
			{
				var doc = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_SCHEDULE).GetSnapshotAsync();

				// Doesn't yet exist so need to upload it.
				if (!doc.ContainsField("data"))
				{
					updateServerCongregationSchedule = true;
					sharingLog += CongregationSharingLogCreator.CreateSendAllSharedDataLog(JWSchedulerDataObject, SharedDataTypes.CongregationSchedule);
				}
				else
				{
					var (DecryptionSuccess, decryptedBase64Compressed) = DecryptDecompressSharedData(doc.GetValue<string>("data"));

					if (DecryptionSuccess)
					{
						var serverCongregationSchedule = JsonConvert.DeserializeObject<CongregationSchedule>(decryptedBase64Compressed);

						// Equal timestamps leave the flag false and take the serverDataTimestamp
						// branch below.
						if (JWSchedulerDataObject.CongregationSchedule.Timestamp > serverCongregationSchedule.Timestamp)
						{
							// Need to upload it.
							sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationSchedule(JWSchedulerDataObject, JWSchedulerDataObject.CongregationSchedule, true);
							updateServerCongregationSchedule = true;
						}
						else if (JWSchedulerDataObject.CongregationSchedule.Timestamp < serverCongregationSchedule.Timestamp)
						{
							JWSchedulerDataObject.UpdateCongregationSchedule(serverCongregationSchedule, fromSharing: true);
							JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp = serverDataTimestamp;
							sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationSchedule(JWSchedulerDataObject, JWSchedulerDataObject.CongregationSchedule, false);
						}
					}
					else
					{
						sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ": " + decryptedBase64Compressed;
					}
				}

				if (updateServerCongregationSchedule && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationSchedule))
				{
					// The yyyyMMddHHmmss form turns the current UTC time into a sortable long; it
					// is stored locally and on timestampsUpdated.
					JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
					((dynamic)timestampsUpdated).CongregationScheduleTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp;

					var (EncryptionSuccess, base64CompressedEncrypted) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.CongregationSchedule, jsonSettings));

					if (EncryptionSuccess)
					{
						await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_SCHEDULE).SetAsync(new
						{ data = base64CompressedEncrypted });
					}
					else
					{
						sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + base64CompressedEncrypted;
					}
				}
				else
				{
					JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp = serverDataTimestamp;
				}

				return sharingLog;
			}
			catch (Exception ex)
			{
				sharingLog += Environment.NewLine + "SyncCongregationSchedule Error: " + ex.ToString();
				LogWriter.WriteErrorLog(sharingLog);
				return sharingLog;
			}
		}

		/// <summary>
		/// Same flow again, for CongregationTerritory with its own document name and timestamp
		/// fields.
		/// </summary>
		private async Task<string> SyncCongregationTerritory(long serverDataTimestamp, object timestampsUpdated)
		{
			var sharingLog = "";
			bool updateServerCongregationTerritory = false;

			try
			{
				var doc = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_TERRITORY).GetSnapshotAsync();

				// Doesn't yet exist so need to upload it.
				if (!doc.ContainsField("data"))
				{
					updateServerCongregationTerritory = true;
					sharingLog += CongregationSharingLogCreator.CreateSendAllSharedDataLog(JWSchedulerDataObject, SharedDataTypes.CongregationTerritory);
				}
				else
				{
					var (DecryptionSuccess, decryptedBase64Compressed) = DecryptDecompressSharedData(doc.GetValue<string>("data"));

					if (DecryptionSuccess)
					{
						var serverCongregationTerritory = JsonConvert.DeserializeObject<CongregationTerritory>(decryptedBase64Compressed);

						// A newer local copy is uploaded later, but only if the edit-access check
						// passes.
						if (JWSchedulerDataObject.CongregationTerritory.Timestamp > serverCongregationTerritory.Timestamp)
						{
							// Need to upload it.
							sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationTerritory(JWSchedulerDataObject, JWSchedulerDataObject.CongregationTerritory, true);
							updateServerCongregationTerritory = true;
						}
						else if (JWSchedulerDataObject.CongregationTerritory.Timestamp < serverCongregationTerritory.Timestamp)
						{
							JWSchedulerDataObject.UpdateCongregationTerritory(serverCongregationTerritory, fromSharing: true);
							JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp = serverDataTimestamp;
							sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationTerritory(JWSchedulerDataObject, JWSchedulerDataObject.CongregationTerritory, false);
						}
					}
					else
					{
						sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ": " + decryptedBase64Compressed;
					}
				}

				if (updateServerCongregationTerritory && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationTerritory))
				{
					// Sets a new local timestamp before encryption, so it stays changed even if
					// encryption fails below.
					JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
					((dynamic)timestampsUpdated).CongregationTerritoryTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp;

					var (EncryptionSuccess, base64CompressedEncrypted) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.CongregationTerritory, jsonSettings));

					if (EncryptionSuccess)
					{
						await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_TERRITORY).SetAsync(new
						{ data = base64CompressedEncrypted });
					}
					else
					{
						sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + base64CompressedEncrypted;
					}
				}
				else
				{
					JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp = serverDataTimestamp;
				}

				return sharingLog;
			}
			catch (Exception ex)
			{
				sharingLog += Environment.NewLine + "SyncCongregationTerritory Error: " + ex.ToString();
				LogWriter.WriteErrorLog(sharingLog);
				return sharingLog;
			}
		}

		/// <summary>
		/// Works per item rather than comparing one object's Timestamp, because announcements are a
		/// list keyed by ID.
		/// </summary>
		private async Task<string> SyncCongregationAnnouncements(long serverDataTimestamp, object timestampsUpdated)
		{
			string sharingLog = "", errorLog = "";

			try
			{
				// Keys are ID strings and values are boxed announcements. ToDictionary throws on
				// duplicate IDs, and the catch block handles that.
				var localDataDictionary = JWSchedulerDataObject.CongregationAnnouncements.ToDictionary(x => x.ID.ToString(), x => (object)x);

				List<object> listDownload, listUpload;
				var doc = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_ANNOUNCEMENTS).GetSnapshotAsync();
				(sharingLog, errorLog, listDownload, listUpload) = SyncSpecificSharedDataList(doc, localDataDictionary);

				// Adds a line break so the per-item log lines below start on their own line.
				if (!string.IsNullOrWhiteSpace(sharingLog))
				{
					sharingLog += Environment.NewLine;
				}

				// Returns before any download or upload, so the local announcement timestamp is
				// left unchanged on this path.
				if (!string.IsNullOrWhiteSpace(errorLog))
				{
					sharingLog += errorLog + Environment.NewLine;
					return sharingLog;
				}

				foreach (var li in listDownload)
				{
					// Serializing and then deserializing turns each untyped list entry into a
					// CongregationAnnouncement.
					var json = JsonConvert.SerializeObject(li);
					var congregationAnnouncement = JsonConvert.DeserializeObject<JW_Scheduler.Models.CongregationAnnouncement>(json);
					JWSchedulerDataObject.AddUpdateCongregationAnnouncement(congregationAnnouncement, fromSharing: true);
					sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationAnnouncement(JWSchedulerDataObject, congregationAnnouncement, false);
				}

				foreach (var li in listUpload)
				{
					// A direct cast, so every upload entry must already be a
					// CongregationAnnouncement instance, or the catch block handles the exception.
					sharingLog += CongregationSharingLogCreator.CreateSharingLogCongregationAnnouncement(JWSchedulerDataObject, (JW_Scheduler.Models.CongregationAnnouncement)li, true);
				}

				// Any single item to upload triggers writing the whole local list, not just the
				// changed items.
				if (listUpload.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationAnnouncement))
				{
					JWSchedulerDataObject.DataTimestamps.CongregationAnnouncementsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
					((dynamic)timestampsUpdated).CongregationAnnouncementsTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationAnnouncementsTimestamp;

					// Serializes the full local list after the downloads have been added. GroupBy
					// on ID with First keeps one entry per ID, the first in list order.
					var (EncryptionSuccess, base64CompressedEncrypted) = CompressEncryptSharedData(JsonConvert.SerializeObject(JWSchedulerDataObject.CongregationAnnouncements.GroupBy(x => x.ID).Select(x => x.First()).ToList(), jsonSettings));

					if (EncryptionSuccess)
					{
						await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_CONGREGATION_ANNOUNCEMENTS).SetAsync(new
						{ data = base64CompressedEncrypted });
					}
					else
					{
						sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + base64CompressedEncrypted;
					}
				}
				else
				{
					// Runs when nothing needs uploading or the user lacks edit access, and records
					// the caller's server timestamp.
					JWSchedulerDataObject.DataTimestamps.CongregationAnnouncementsTimestamp = serverDataTimestamp;
				}

				return sharingLog;
			}
			catch (Exception ex)
			{
				// Appends to the per-item log built so far, so partial progress appears ahead of
				// the error text.
				sharingLog += Environment.NewLine + "SyncCongregationAnnouncements Error: " + ex.ToString();
				LogWriter.WriteErrorLog(sharingLog);
				return sharingLog;
			}
		}

		#endregion Functions
	}
}
