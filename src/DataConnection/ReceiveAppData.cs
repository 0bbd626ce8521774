/*
 * Reads app-submitted data for the current congregation from Firestore in two passes: congregation
 * documents under collection "cO", then per-person documents under "pO". Each entry in a
 * document's "rD" map is gated by the user's access rights (or skipped past by
 * overrideUserAccess), built into an AppDataToReceive by AppObjectCreator, and applied by
 * AppDataReceivedProcessor. The text each processor call returns is appended to one of several log
 * strings. Afterwards, imported maintenance completions are deleted, the non-empty logs are sent
 * through SendAppDataLogs, and AppStatus, the status texts and ErrorMessage are set for display.
 */
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.V1;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QRCoder;
using System.Windows.Documents;
using Firebase.Auth;
using DocumentSnapshot = Google.Cloud.Firestore.DocumentSnapshot;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// AppConnector Class
    /// </summary>
    public partial class AppConnector : ObservableObject
    {
        /// <summary>
        /// Receives the AppDataToReceive from Firestore end cloud server.
        /// </summary>
        /// <param name="overrideUserAccess">Override any user access rights when receiving commands?</param>
        public async Task ReceiveAppData(bool overrideUserAccess = false)
        {
            // Status is set before the first await so the connecting state and the receiving text
            // show while the queries run.
            AppStatus = AppStatus.Connecting;
            AppStatusTextMain = JWSchedulerDataObject.ProgramUI.ReceivingAppData;

            JWSchedulerDataObject.ClearAppDataToReceive();
            // Each accumulator starts empty, so the IsNullOrWhiteSpace checks after the loops add
            // a log only when at least one item of that kind was processed. Maintenance text has
            // its own string because it is sent under a different log category.
            string strMeetingAttendanceLog = "", strTerrLog = "", strHelpToRegisterLog = "", strPublisherReports = "", strPersonInformation = "", strMaintenance = "";
            // Holds the user IDs of duties found in "cT" entries. Deletion is then done in one
            // call after both passes. A user who completed several duties appears once per duty.
            List<int> personsWhoCompletedMaintenanceTasks = new List<int>();
            List<AppDataLog> itemsToLog = new List<AppDataLog>();

            // Items are applied by the processor inside the loops, before any log is sent. An
            // exception partway through therefore leaves earlier items applied but sends none of
            // the collected logs.
            try
            {
                // A null connection does not throw; the else branch sets the Error status and
                // message instead.
                if (db != null)
                {
                    AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.CongregationData;

                    #region ========== CONGREGATION DATA ==========

                    // The path is c/{hashed congregation ID}/cO. Ordering by "rD" in Firestore
                    // also excludes documents that have no "rD" field, so the item["rD"] lookup
                    // below always finds the key.
                    QuerySnapshot docs = await db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).
                        Collection("cO").OrderBy("rD").GetSnapshotAsync();

                    foreach (DocumentSnapshot doc in docs.Documents)
                    {
                        Dictionary<string, object> item = doc.ToDictionary();

                        // The cast assumes "rD" holds a map. Any other type throws
                        // InvalidCastException, which the general catch handles, ending the whole
                        // run.
                        Dictionary<string, object> reports = (Dictionary<string, object>)item["rD"];

                        // Each key of "rD" names a category, and its value is a map whose entries
                        // become individual items. A key with no matching branch, or one the user
                        // lacks rights for, is skipped silently.
                        foreach (KeyValuePair<string, object> i in reports)
                        {
                            // The midweek and weekend attendance branches both require Edit access
                            // to meeting attendance and write to the same attendance log.
                            if (i.Key == "midMA" && (JWSchedulerDataObject.UserAccess.CongregationMeetingAttendanceAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    // Each inner entry passes its key and its value as text to the
                                    // creator. A null value would throw at ToString and go to the
                                    // general catch.
                                    AppDataToReceive p = AppObjectCreator.CreateCongregationAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.MidweekMeetingAttendance, kvp.Key, kvp.Value.ToString());
                                    strMeetingAttendanceLog += " - " + AppDataReceivedProcessor.CreateReceivedMidweekMeetingAttendance(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                            if (i.Key == "weMA" && (JWSchedulerDataObject.UserAccess.CongregationMeetingAttendanceAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    AppDataToReceive p = AppObjectCreator.CreateCongregationAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.WeekendMeetingAttendance, kvp.Key, kvp.Value.ToString());
                                    strMeetingAttendanceLog += " - " + AppDataReceivedProcessor.CreateReceivedWeekendMeetingAttendance(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                            // New addresses ("tA") and address notes ("tAN") both need Edit access
                            // to territories and share the territory log.
                            if (i.Key == "tA" && (JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    AppDataToReceive p = AppObjectCreator.CreateCongregationAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.NewAddress, kvp.Key, kvp.Value.ToString());
                                    strTerrLog += " - " + AppDataReceivedProcessor.CreateReceivedNewAddress(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                            if (i.Key == "tAN" && (JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    AppDataToReceive p = AppObjectCreator.CreateCongregationAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.TerritoryAddressNote, kvp.Key, kvp.Value.ToString());
                                    strTerrLog += " - " + AppDataReceivedProcessor.CreateReceivedTerritoryAddressNote(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                        }
                    }
                    #endregion

                    #region ========== PERSON DATA =========

                    // Second pass over the person documents. Each document ID is expected to be a
                    // person ID.
                    AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.PersonData;

                    QuerySnapshot docsPR = await db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).
                        Collection("pO").OrderBy("rD").GetSnapshotAsync();

                    foreach (DocumentSnapshot doc in docsPR.Documents)
                    {
                        int personID;
                        // TryParse leaves personID at 0 when the ID is not numeric; only the "pR"
                        // branch uses this value. The other branches call int.Parse(doc.Id), which
                        // throws FormatException on a non-numeric ID and aborts the run through
                        // the general catch.
                        int.TryParse(doc.Id, out personID);

                        Dictionary<string, object> item = doc.ToDictionary();

                        Dictionary<string, object> reports = (Dictionary<string, object>)item["rD"];

                        foreach (KeyValuePair<string, object> i in reports)
                        {
                            // Publisher reports are applied only for a person present in
                            // PersonsList; reports for an unknown person ID are dropped without a
                            // log line.
                            if (i.Key == "pR" && (JWSchedulerDataObject.UserAccess.AppReceiveAppDataPublisherReports || overrideUserAccess))
                            {
                                int fieldServiceGroupID = 0;
                                var p = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == personID);
                                if (p != null)
                                {
                                    fieldServiceGroupID = p.FieldServiceGroupID;

                                    // A PublisherRecordsGroupID of -1 allows every group.
                                    // Otherwise only the matching group is allowed: a user limited
                                    // to group 3 receives a report for a person in group 3 but
                                    // skips one in group 5, unless overrideUserAccess is true.
                                    if ((JWSchedulerDataObject.UserAccess.PublisherRecordsGroupID == -1 || JWSchedulerDataObject.UserAccess.PublisherRecordsGroupID == fieldServiceGroupID) || overrideUserAccess)
                                    {
                                        foreach (var kvp in (Dictionary<string, object>)i.Value)
                                        {
                                            AppDataToReceive p2 = AppObjectCreator.CreatePersonAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.PublisherReport, personID, kvp.Key, kvp.Value.ToString());

                                            strPublisherReports += " - " + AppDataReceivedProcessor.CreateReceivedPublisherReport(JWSchedulerDataObject, p2) + Environment.NewLine;
                                        }
                                    }
                                }
                            }
                            else if (i.Key == "pI" && (JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    AppDataToReceive p = AppObjectCreator.CreatePersonAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.PersonInformation, int.Parse(doc.Id), kvp.Key, kvp.Value.ToString());
                                    strPersonInformation += " - " + AppDataReceivedProcessor.CreateReceivedPersonInformation(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                            else if (i.Key == "eC" && (JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                // Emergency contacts and away periods need the same
                                // person-information Edit right as "pI" and add their processor
                                // text to the same person-information log.
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    AppDataToReceive p = AppObjectCreator.CreatePersonAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.EmergencyContacts, int.Parse(doc.Id), kvp.Key, kvp.Value.ToString());
                                    strPersonInformation += AppDataReceivedProcessor.CreateReceivedEmergencyContact(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                            else if (i.Key == "aP" && (JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    AppDataToReceive p = AppObjectCreator.CreatePersonAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.AwayPeriods, int.Parse(doc.Id), kvp.Key, kvp.Value.ToString());
                                    strPersonInformation += AppDataReceivedProcessor.CreateReceivedAwayPeriod(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                            else if (i.Key == "tR" && (JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                // Territory, literature and hospitality requests each need their
                                // own Edit right but all collect into the Requests log.
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    AppDataToReceive p = AppObjectCreator.CreatePersonAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.TerritoryRequest, int.Parse(doc.Id), kvp.Key, kvp.Value.ToString());
                                    strHelpToRegisterLog += AppDataReceivedProcessor.CreateReceivedTerritoryRequest(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                            else if (i.Key == "lR" && (JWSchedulerDataObject.UserAccess.LiteratureAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    AppDataToReceive p = AppObjectCreator.CreatePersonAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.LiteratureRequest, int.Parse(doc.Id), kvp.Key, kvp.Value.ToString());
                                    strHelpToRegisterLog += AppDataReceivedProcessor.CreateReceivedLiteratureRequest(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                            else if (i.Key == "hR" && (JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    AppDataToReceive p = AppObjectCreator.CreatePersonAppDataToReceiveObject(JWSchedulerDataObject, AppDataToReceiveTypes.HospitalityRequest, int.Parse(doc.Id), kvp.Key, kvp.Value.ToString());
                                    strHelpToRegisterLog += AppDataReceivedProcessor.CreateReceivedHospitalityRequest(JWSchedulerDataObject, p) + Environment.NewLine;
                                }
                            }
                            else if (i.Key == "cT" && (JWSchedulerDataObject.UserAccess.ScheduleMaintenanceAccess == ViewAccessTypes.Edit || overrideUserAccess))
                            {
                                // For completed tasks only the entry keys are read, as duty IDs;
                                // the values are not used.
                                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)i.Value)
                                {
                                    int dutyID;
                                    // An unparsable key leaves dutyID at 0, which matches only a
                                    // duty whose ID is 0.
                                    int.TryParse(kvp.Key, out dutyID);
                                    var duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.ID == dutyID);
                                    if (duty != null)
                                    {
                                        // The user ID is recorded as soon as the duty exists,
                                        // before its maintenance task is looked up. That duty's
                                        // user is therefore in the deletion list even if no task
                                        // matches.
                                        personsWhoCompletedMaintenanceTasks.Add(duty.UserID);
                                        var maintenanceTask = JWSchedulerDataObject.MaintenanceTasksList.FirstOrDefault(x => x.ID == duty.MaintenanceTaskID);
                                        if (maintenanceTask != null)
                                        {
                                            // The completion is stored as the first day of the
                                            // duty's month. A duty on the 17th of a month is added
                                            // as the 1st of that month.
                                            if(maintenanceTask != null) maintenanceTask.AddDate(new DateTime(duty.Date.Year, duty.Date.Month, 1));
                                            strMaintenance += $" - {maintenanceTask.Name}{JWSchedulerDataObject.ProgramUI.SPACECHAR}{JWSchedulerDataObject.ProgramUI.Completed}{Environment.NewLine}";
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The deletion is awaited before any log is built. If it throws, the general
                    // catch runs and none of the received logs below are sent.
                    if (personsWhoCompletedMaintenanceTasks.Count > 0)
                    {
                        await DeleteImportedCompletedMaintenanceTasks(personsWhoCompletedMaintenanceTasks);
                    }

                    // One AppDataLog is added per non-empty category. Each log stamps the current
                    // time, a version string in the form "version #build", and the shared person
                    // ID from settings.
                    if (!string.IsNullOrWhiteSpace(strMeetingAttendanceLog))
                    {
                        itemsToLog.Add(new AppDataLog()
                        {
                            ReceivedType = AppDataLogReceivedTypes.MeetingAttendance,
                            Data = strMeetingAttendanceLog,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                        });
                    }
                    if (!string.IsNullOrWhiteSpace(strTerrLog))
                    {
                        itemsToLog.Add(new AppDataLog()
                        {
                            ReceivedType = AppDataLogReceivedTypes.Territory,
                            Data = strTerrLog,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                        });
                    }
                    if (!string.IsNullOrWhiteSpace(strPublisherReports))
                    {
                        itemsToLog.Add(new AppDataLog()
                        {
                            ReceivedType = AppDataLogReceivedTypes.PublisherReports,
                            Data = strPublisherReports,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                        });
                    }
                    if (!string.IsNullOrWhiteSpace(strPersonInformation))
                    {
                        itemsToLog.Add(new AppDataLog()
                        {
                            ReceivedType = AppDataLogReceivedTypes.PersonInformation,
                            Data = strPersonInformation,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                        });
                    }
                    if (!string.IsNullOrWhiteSpace(strHelpToRegisterLog))
                    {
                        itemsToLog.Add(new AppDataLog()
                        {
                            ReceivedType = AppDataLogReceivedTypes.Requests,
                            Data = strHelpToRegisterLog,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                        });
                    }
                    // All received-category logs go out together in a single SendAppDataLogs call.
                    if (itemsToLog.Count > 0)
                    {
                        await SendAppDataLogs(itemsToLog, AppLogCategories.Received);
                    }
                    // Maintenance text is sent on its own under the AutomaticallyImported
                    // category. It sets AutomaticallyImportedType rather than ReceivedType.
                    if (!string.IsNullOrWhiteSpace(strMaintenance))
                    {
                        AppDataLog log = new AppDataLog()
                        {
                            AutomaticallyImportedType = AppDataLogAutomaticallyImportedTypes.MaintenanceTasks,
                            Data = strMaintenance,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                        };
                        await SendAppDataLogs(new List<AppDataLog> { log }, AppLogCategories.AutomaticallyImported);
                    }

                    #endregion
                    // Reached only when every query, processor call, deletion and log send
                    // finished without throwing; the status texts and the error are cleared.
                    AppStatus = AppStatus.Connected;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "";

                    personsWhoCompletedMaintenanceTasks = null;
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = $"AppConnector - ReceiveAppData() - No Connection (db is null).{Environment.NewLine}";
                }
                itemsToLog = null;
                strMeetingAttendanceLog = null;
                strTerrLog = null;
                strHelpToRegisterLog = null;
                strPublisherReports = null;
                strPersonInformation = null;
                strMaintenance = null;
            }
            catch (RpcException ex)
            {
                // An RPC failure is written with LogWriter and shown through ErrorMessage. It is
                // not sent through SendAppDataLogs, unlike the general case below.
                string log = "ERROR: GetAppDataToReceive RpcException: " + ex.GetType()?.ToString() + Environment.NewLine + ex.ToString() + Environment.NewLine;
                LogWriter.WriteErrorLog(log);

                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = log;
            }
            catch (Exception ex)
            {
                // strMaintenance is reused as the buffer for the error report. The report holds
                // the receive label, the version, a "yyyy-MM-dd HH:mm:ss" timestamp, the exception
                // type and the full exception text.
                strMaintenance = JWSchedulerDataObject.ProgramUI.ReceiveAppData + " (" +
                    ProgramConstants.PROGRAM_VERSION + " " +
                    ProgramConstants.BUILD_VERSION + ") " +
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " +
                    Environment.NewLine +
                    "ERROR: GetAppDataToReceive General Exception: " +
                    ex.GetType()?.ToString() +
                    Environment.NewLine +
                    ex.ToString() + Environment.NewLine;

                LogWriter.WriteErrorLog(strMaintenance);

                AppDataLog log = new AppDataLog()
                {
                    ReceivedType = AppDataLogReceivedTypes.Errors,
                    Data = strMaintenance,
                    Date = DateTime.Now,
                    ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString(),
                    SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                };
                // Sent as an Errors log in the Received category. If this call throws, the
                // exception leaves the method from inside the catch, and the status lines below do
                // not run.
                await SendAppDataLogs(new List<AppDataLog> { log }, AppLogCategories.Received);

                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                // ErrorMessage gets the same report text that was written to the error log and
                // sent to the cloud.
                ErrorMessage = strMaintenance;
                strMaintenance = null;
            }
        }
    }
}
