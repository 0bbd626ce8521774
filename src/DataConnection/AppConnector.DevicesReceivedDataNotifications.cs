/*
 * Keeps the app's data in step with a Firestore database, with every path rooted at the
 * congregation's hashed ID under collection "c". It pulls device documents changed since a stored
 * timestamp and merges them into the local data object. It removes "rD.*" fields from shared and
 * per-person documents in batched writes, posts an encrypted notification request to a server
 * function over HTTP, and appends encrypted log entries to one log document per UTC day. Every
 * method reports through AppStatus, AppStatusTextMain/Secondary and ErrorMessage: Connecting at
 * the start, then Connected or Error. Database work needs db to be set; when it is null the method
 * sets Error instead of throwing.
 */
using Flurl.Http;
using Google.Cloud.Firestore;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class AppConnector : ObservableObject
    {
        /// <summary>
        /// Imports only device documents whose "t" field is greater than DevicesTimestamp. Each
        /// document is turned into a Device by AppDataReceivedProcessor, a log entry is recorded
        /// for it, and the device is merged locally. Once done, the highest "t" seen becomes the
        /// new DevicesTimestamp and the collected logs are sent.
        /// </summary>
        public async Task AutomaticallyImportUpdatedDevices()
        {
            List<AppDataLog> appDataLogs = new List<AppDataLog>();
            // Grows across all documents in the loop, one message per document.
            string log = "";

            try
            {
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.AutomaticallyImportingAppData;
                AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.Devices;

                if (db != null)
                {
                    // Reads c/{hash}/dO. The strict greater-than filter keeps documents already
                    // imported at the stored timestamp from being read again.
                    QuerySnapshot querySnapshot = await db
                    .Collection("c")
                    .Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                    .Collection("dO")
                    .WhereGreaterThan("t", JWSchedulerDataObject.DataTimestamps.DevicesTimestamp)
                    .GetSnapshotAsync();

                    foreach (DocumentSnapshot document in querySnapshot.Documents)
                    {
                        Dictionary<string, object> data = document.ToDictionary();

                        string logMsg = "";
                        Device newDevice = null;

                        (logMsg, newDevice) = AppDataReceivedProcessor.CreateReceivedDevice(JWSchedulerDataObject, document.Id, data);

                        // Each AppDataLog below takes the whole text so far, not just this
                        // document's message. With two devices, the second entry holds both
                        // messages.
                        log += logMsg + Environment.NewLine;

                        // A null device means the processor produced nothing to merge. Its message
                        // still stays in the running log text.
                        if (newDevice != null)
                        {
                            appDataLogs.Add(new AppDataLog()
                            {
                                ReceivedType = AppDataLogReceivedTypes.Devices,
                                Data = log,
                                Date = DateTime.Now,
                                ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION,
                                SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                            });

                            // Adds the device or replaces the existing one locally, after its log
                            // entry is queued.
                            JWSchedulerDataObject.AddUpdateDevice(newDevice);
                        }
                    }

                    // With no matching documents, the timestamp stays as it was and no logs are
                    // sent. The Max picks the newest "t". A document without a readable long "t"
                    // counts as the current timestamp, so the value never goes backwards. Example:
                    // stored 100, documents at 150 and 200 give 200, and the next query asks for t
                    // > 200.
                    if (querySnapshot.Documents.Count > 0)
                    {
                        JWSchedulerDataObject.DataTimestamps.DevicesTimestamp = querySnapshot.Documents.Max(x => x.TryGetValue<long>("t", out var t) ? t : JWSchedulerDataObject.DataTimestamps.DevicesTimestamp);
                        // now save the logs
                        await SendAppDataLogs(appDataLogs, AppLogCategories.Received);
                    }

                    // These run after SendAppDataLogs, which sets its own status. They replace
                    // that status with the outcome of the import.
                    AppStatus = AppStatus.Connected;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "";
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    // Without a connection nothing is read and DevicesTimestamp is unchanged.
                    ErrorMessage = $"{nameof(AppConnector)} - {nameof(AutomaticallyImportUpdatedDevices)}() - No Connection (db is null)." + Environment.NewLine;
                }
            }
            catch (RpcException ex)
            {
                // Written only to the local error log. Unlike the general case below, nothing is
                // sent to the server, and the timestamp is not advanced.
                log = $"ERROR: {nameof(AutomaticallyImportUpdatedDevices)} RpcException: " + ex.GetType().ToString() + Environment.NewLine + ex.ToString();
                LogWriter.WriteErrorLog(log);
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = log;
            }
            catch (Exception ex)
            {
                // Builds a timestamped error report. It is added after any device logs already
                // collected in this run, so those are sent too.
                log = JWSchedulerDataObject.ProgramUI.ReceiveUpdatedDevices + $" ({ProgramConstants.PROGRAM_VERSION} {ProgramConstants.BUILD_VERSION}) " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine +
                    $"ERROR: DownloadUpdatedDevices General Exception: " + ex.GetType().ToString() + Environment.NewLine + ex.ToString();
                LogWriter.WriteErrorLog(log);

                // save the log
                var msg = new AppDataLog()
                {
                    ReceivedType = AppDataLogReceivedTypes.Errors,
                    Data = log,
                    Date = DateTime.Now,
                    ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION,
                    SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                };
                appDataLogs.Add(msg);
                // The final status is set to Error after this call, so it replaces the status
                // SendAppDataLogs leaves. The timestamp was not advanced, so the same documents
                // are queried again next time.
                await SendAppDataLogs(appDataLogs, AppLogCategories.Received);

                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = log;
            }
        }

        /// <summary>
        /// Removes received-data fields in one write batch. Shared fields are on c/{hash}/cO/data
        /// and per-person fields are on c/{hash}/pO/{PersonID}. The batch commits as one unit, so
        /// either every field is removed or none is.
        /// </summary>
        public async Task DeleteReceivedAppData(List<AppDataToReceive> appDataToDeleteList)
        {
            try
            {
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.ClearingReceivedAppData;
                AppStatusTextSecondary = "";

                if (db != null)
                {
                    // Every update below is queued here and sent only by CommitAsync.
                    WriteBatch batch = db.StartBatch();

                    DocumentReference commonsRef = db
                        .Collection("c")
                        .Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                        .Collection("cO")
                        .Document("data");
                    // Queued on every call, even for an empty list. An empty list commits just
                    // this one update.
                    batch.Update(commonsRef, "rD.t", FieldValue.Delete);

                    // Entries of types the helper does not treat as congregation data are skipped
                    // here. They may be picked up by the person filter below.
                    var congregationAppDataTypes = appDataToDeleteList.Where(x => HelperMethods.IsCongregationReceivedAppDataType(x.Type));
                    foreach (var appDataType in congregationAppDataTypes)
                    {
                        // Congregation and MidweekMeetingAttendance clear the same three fields.
                        // If both are in the list, the same deletes are queued twice.
                        if (appDataType.Type == AppDataToReceiveTypes.Congregation || appDataType.Type == AppDataToReceiveTypes.MidweekMeetingAttendance)
                        {
                            batch.Update(commonsRef, "rD.sCLM", FieldValue.Delete);
                            batch.Update(commonsRef, "rD.sCLMAss", FieldValue.Delete);
                            batch.Update(commonsRef, "rD.midMA", FieldValue.Delete);
                        }
                        else if (appDataType.Type == AppDataToReceiveTypes.WeekendMeetingAttendance)
                        {
                            batch.Update(commonsRef, "rD.sWE", FieldValue.Delete);
                            batch.Update(commonsRef, "rD.sWEAss", FieldValue.Delete);
                            batch.Update(commonsRef, "rD.weMA", FieldValue.Delete);
                        }
                        else if (appDataType.Type == AppDataToReceiveTypes.NewAddress)
                        {
                            batch.Update(commonsRef, "rD.tA", FieldValue.Delete);
                        }
                        else if (appDataType.Type == AppDataToReceiveTypes.TerritoryAddressNote)
                        {
                            batch.Update(commonsRef, "rD.tAN", FieldValue.Delete);
                        }
                    }

                    // The person filter runs on the full list, separate from the congregation
                    // filter above.
                    var personAppDataTypes = appDataToDeleteList.Where(x => HelperMethods.IsPersonReceivedAppDataType(x.Type));
                    foreach (var appDataType in personAppDataTypes)
                    {
                        // Built from each entry's PersonID, so several entries for one person
                        // target the same document.
                        DocumentReference personRef = db
                            .Collection("c")
                            .Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                            .Collection("pO")
                            .Document(appDataType.PersonID.ToString());

                        // Each type maps to one field under "rD". A type that passes the filter
                        // but matches no branch still gets the timestamp update below.
                        if (appDataType.Type == AppDataToReceiveTypes.PublisherReport)
                        {
                            batch.Update(personRef, "rD.pR", FieldValue.Delete);
                        }
                        else if (appDataType.Type == AppDataToReceiveTypes.PersonInformation)
                        {
                            batch.Update(personRef, "rD.pI", FieldValue.Delete);
                        }
                        else if (appDataType.Type == AppDataToReceiveTypes.EmergencyContacts)
                        {
                            batch.Update(personRef, "rD.eC", FieldValue.Delete);
                        }
                        else if (appDataType.Type == AppDataToReceiveTypes.AwayPeriods)
                        {
                            batch.Update(personRef, "rD.aP", FieldValue.Delete);
                        }
                        else if (appDataType.Type == AppDataToReceiveTypes.TerritoryRequest)
                        {
                            batch.Update(personRef, "rD.tR", FieldValue.Delete);
                        }
                        else if (appDataType.Type == AppDataToReceiveTypes.LiteratureRequest)
                        {
                            batch.Update(personRef, "rD.lR", FieldValue.Delete);
                        }
                        else if (appDataType.Type == AppDataToReceiveTypes.HospitalityRequest)
                        {
                            batch.Update(personRef, "rD.hR", FieldValue.Delete);
                        }

                        // Written for every person entry, as Unix time in milliseconds.
                        batch.Update(personRef, "timestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                    }

                    // Firestore updates need the document to exist. If one person document is
                    // missing, the whole batch fails and the catch reports it.
                    await batch.CommitAsync();

                    AppStatus = AppStatus.Connected;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "";
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = $"{nameof(AppConnector)} - {nameof(DeleteReceivedAppData)}() - No Connection (db is null)." + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                // The error is only reported through ErrorMessage. Nothing is logged locally or
                // sent.
                ErrorMessage = "DeleteData: " + ex.ToString();
            }
        }

        /// <summary>
        /// Removes the "rD.cT" field from each listed person document and stamps its "timestamp",
        /// all in one batch. The status texts are left alone at the start and on success.
        /// </summary>
        public async Task DeleteImportedCompletedMaintenanceTasks(List<int> personIDs)
        {
            try
            {
                AppStatus = AppStatus.Connecting;

                if (db != null)
                {
                    WriteBatch batch = db.StartBatch();

                    // An empty list commits an empty batch. A repeated ID queues the same two
                    // updates again.
                    foreach (int id in personIDs)
                    {
                        DocumentReference personDoc = db.Collection("c")
                            .Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                            .Collection("pO")
                            .Document(id.ToString());

                        // Firestore updates need the document to exist. If any listed person has
                        // no document, the whole batch fails and the catch reports it.
                        batch.Update(personDoc, "rD.cT", FieldValue.Delete);
                        batch.Update(personDoc, "timestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                    }

                    await batch.CommitAsync();
                    AppStatus = AppStatus.Connected;
                    ErrorMessage = "";
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = $"{nameof(AppConnector)} - {nameof(DeleteImportedCompletedMaintenanceTasks)}() - No Connection (db is null)." + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                ErrorMessage = "DeleteImportedCompletedMaintenanceTasks: " + ex.ToString();
            }
        }

        /// <summary>
        /// Sends a notification to the given device tokens through the messaging server function.
        /// </summary>
        /// <param name="notification"></param>
        /// <param name="tokensString"></param>
        /// <returns></returns>
        public async Task<IDictionary<string, object>> SendNotifications(Notification notification, string tokensString)
        {
            // Returns the server's sendToDeviceResult on success and null on any failure, so
            // callers must check for null.
            try
            {
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.SendingAppNotifications;
                AppStatusTextSecondary = "";

                string errorMessage = "";

                // The messaging login is created once and reused while firebaseMessagingAuth stays
                // set. When it already exists, errorMessage stays empty and the send goes ahead.
                if (firebaseMessagingAuth == null)
                {
                    (firebaseMessagingAuth, errorMessage) = await CreateNWPublisherMessagingFirestoreDbWithEmailAuthenticationAsync();
                }

                if (errorMessage == "")
                {
                    // Joins the access code, title, description and tokensString with
                    // TOKEN_DELIMITER. The result is encrypted with the same access code as the
                    // key.
                    string encryptedNotificationMessage = TokenGenerator.Encrypt(JWSchedulerDataObject.Config.FIREBASE_NW_PUBLISHER_MESSAGING_ACCESS_CODE + ProgramConstants.TOKEN_DELIMITER +
                        notification.Title + ProgramConstants.TOKEN_DELIMITER + notification.Description + ProgramConstants.TOKEN_DELIMITER + tokensString,
                        JWSchedulerDataObject.Config.FIREBASE_NW_PUBLISHER_MESSAGING_ACCESS_CODE);

                    // Posts {content: encrypted} with the login's bearer token. The reply is
                    // parsed into an ExpandoObject, so its fields are read dynamically. A reply
                    // without an expected field throws at access and ends up in the catch.
                    dynamic data = JsonConvert.DeserializeObject<ExpandoObject>(await JWSchedulerDataObject.Config.FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_FUNCTION
                        .WithHeader("Content-Type", "application/json; charset=utf-8")
                        .WithOAuthBearerToken(firebaseMessagingAuth.FirebaseToken)
                        .PostJsonAsync(new { content = encryptedNotificationMessage }).ReceiveString());

                    // The dynamic comparison needs "result" to be present. Any value other than
                    // "OK" is treated as a server error.
                    if (data.result == "OK")
                    {
                        AppStatus = AppStatus.Connected;
                        ErrorMessage = "";
                        AppStatusTextMain = AppStatusTextSecondary = "";
                        // Nested JSON objects become ExpandoObjects, which implement
                        // IDictionary<string, object>, so this cast works for an object value.
                        return (IDictionary<string, object>)data.sendToDeviceResult; ;
                    }
                    else
                    {
                        AppStatus = AppStatus.Error;
                        AppStatusTextMain = AppStatusTextSecondary = "";
                        ErrorMessage = "SendNotifications() Server Error: " + data.errorMessage;
                        return null;
                    }
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    // Shows the message returned by the login attempt. A later call tries to log
                    // in again only if firebaseMessagingAuth is still null.
                    ErrorMessage = "SendNotifications() Server Authentication Error: " + errorMessage;
                    return null;
                }
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = $"SendNotifications() Exception:" + Environment.NewLine +
                        ex.ToString();
                return null;
            }
        }

        /// <summary>
        /// Sends the list of AppDataLogs to the server. Updates the given
        /// collection with the date as a document.
        /// </summary>
        /// <param name="appDataLogsToSend"></param>
        /// <param name="appLogCategory"></param>
        /// <returns></returns>
        public async Task SendAppDataLogs(List<AppDataLog> appDataLogsToSend, AppLogCategories appLogCategory)
        {
            // Set before the count check, so an empty list briefly shows Connecting and then
            // Connected.
            AppStatus = AppStatus.Connecting;
            AppStatusTextMain = JWSchedulerDataObject.ProgramUI.SendingAppData;
            AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.AppLogs;

            // With nothing to send, no database write happens and any earlier ErrorMessage is
            // cleared.
            if (appDataLogsToSend.Count > 0)
            {
                try
                {
                    // The category name becomes the subcollection name. For example, Received
                    // gives c/{hash}/logs/doc/Received.
                    string type = Enum.GetName(typeof(AppLogCategories), appLogCategory);

                    if (db != null)
                    {
                        WriteBatch batch = db.StartBatch();

                        // The whole list is serialized as one JSON array and encrypted into a
                        // single string, so one call adds one array element.
                        string encryptedData = EncryptAppLogs(JsonConvert.SerializeObject(appDataLogsToSend));
                        // The document ID is the UTC date, so every send on the same UTC day goes
                        // to the same document.
                        DocumentReference collectionRef = db
                            .Collection("c")
                            .Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                            .Collection("logs")
                            .Document("doc")
                            .Collection(type)
                            .Document(DateTime.UtcNow.ToString("yyyyMMdd"));

                        // MergeAll with ArrayUnion appends the string to "data" without replacing
                        // earlier entries. An identical string already in the array is not added
                        // twice. "timestamp" and "expireDate" are overwritten on each send, so the
                        // expiry counts from the latest send.
                        batch.Set(collectionRef,
                            new
                            {
                                timestamp = DateTime.UtcNow,
                                data = FieldValue.ArrayUnion(encryptedData),
                                expireDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_APP_LOGS).ToUniversalTime()
                            },
                            SetOptions.MergeAll);

                        // A batch with a single Set operation.
                        await batch.CommitAsync();
                        AppStatus = AppStatus.Connected;
                        ErrorMessage = "";
                    }
                    else
                    {
                        AppStatus = AppStatus.Error;
                        AppStatusTextMain = AppStatusTextSecondary = "";
                        ErrorMessage = $"{nameof(AppConnector)} - {nameof(SendAppDataLogs)}() - No Connection (db is null)." + Environment.NewLine;
                    }
                }
                catch (RpcException ex)
                {
                    // Failures are only recorded in the status fields. The caller's await
                    // completes normally.
                    AppStatus = AppStatus.Error;
                    ErrorMessage = "SendAppLogs Rpc Error: " + ex.GetType().ToString() + " " + ex.ToString();
                }
                catch (Exception ex)
                {
                    AppStatus = AppStatus.Error;
                    ErrorMessage = "SendAppLogs General Error: " + ex.GetType().ToString() + " " + ex.ToString();
                }
            }
            else
            {
                AppStatus = AppStatus.Connected;
                ErrorMessage = "";
            }

            // Runs on every path, including the empty-list and error cases.
            AppStatusTextMain = AppStatusTextSecondary = "";
        }
    }
}
