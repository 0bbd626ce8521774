/*
 * Pulls the congregation's public witnessing reservations from one Firestore document and
 * reconciles the local reservation list with them. The document maps shift ID to "yyyy-MM-dd" date
 * to position, and each value is a pipe-separated string whose first part is a person ID and whose
 * third part is a start time. Parsed server entries are added locally when their slot is missing
 * or update the person when it differs. Recent local entries with no exact server match are
 * deleted. Every change is written to a text log that is sent as an app data log, while failures
 * set the error status instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Google.Api.Gax.Grpc;
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.DataConnection
{
    public partial class AppConnector : ObservableObject
    {
        #region Public Methods

        /// <summary>
        /// Runs in three passes over one fetched snapshot: parse into a server list, add or update
        /// local entries, then delete stale ones. Local changes made before an exception are not
        /// undone.
        /// </summary>
        public async Task AutomaticallyImportPublicWitnessingReservations()
        {
            // The status is set before the network call so the connecting state is visible while
            // the fetch is awaited.
            AppStatus = AppStatus.Connecting;
            AppStatusTextMain = JWSchedulerDataObject.ProgramUI.AutomaticallyImportingAppData;
            AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.PublicWitnessingReservations;

            // The server list is built in full before any local change, because both
            // reconciliation passes compare against it.
            var publicWitnessingReservationsOnServer = new List<PublicWitnessingReservation>();
            var appDataLogs = new List<AppDataLog>();

            var log = "";

            try
            {
                // The path is collection "c", a document named by the hashed congregation ID,
                // subcollection "pWO", then document "data".
                var data = await db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("pWO").Document("data").GetSnapshotAsync();
                if (data != null && data.Exists)
                {
                    var dataDict = data.ToDictionary();
                    if (dataDict.Count > 0)
                    {
                        foreach (var p in dataDict)
                        {
                            // The three metadata keys are skipped, and every other top-level key
                            // is treated as a shift ID.
                            if (p.Key != "timestamp" && p.Key != "cIDH" && p.Key != "cPH")
                            {
                                // A non-numeric key leaves shiftID at 0, which the filter below
                                // rejects.
                                int.TryParse(p.Key, out var shiftID);

                                // The value must be a map. Any other type throws here, and the
                                // general catch aborts the whole import.
                                var dates = (Dictionary<string, object>)p.Value;
                                foreach (var dateEntry in dates)
                                {
                                    // If parsing fails, date is left as DateTime.MinValue, so the
                                    // recency check below drops the entry.
                                    DateTime.TryParseExact(dateEntry.Key, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date);

                                    var positions = (Dictionary<string, object>)dateEntry.Value;
                                    foreach (var positionEntry in positions)
                                    {
                                        // An empty or whitespace slot means the position is
                                        // unreserved, and nothing is recorded for it.
                                        if (!string.IsNullOrWhiteSpace(positionEntry.Value.ToString()))
                                        {
                                            int.TryParse(positionEntry.Key, out var position);

                                            // For example, "42|x|08:30" splits into three parts,
                                            // giving person ID 42 and a start time of 08:30.
                                            var reservationParts = positionEntry.Value.ToString().Split('|');

                                            int.TryParse(reservationParts.FirstOrDefault(), out var personID);

                                            // With fewer than three parts, or an unparsable time,
                                            // the start time stays at midnight.
                                            var shiftStartTime = default(DateTime);
                                            if (reservationParts.Length > 2)
                                            {
                                                DateTime.TryParse(reservationParts[2], out shiftStartTime);
                                            }

                                            // Only the hour and minute are taken from the parsed
                                            // time, and they are placed on the key's date.
                                            var newDate = new DateTime(date.Year, date.Month, date.Day, shiftStartTime.Hour, shiftStartTime.Minute, 0);

                                            // The cutoff includes the current time. If it is now
                                            // the 10th at 14:00, the cutoff is the 4th at 14:00,
                                            // so the 4th (at midnight) is dropped and the 5th is
                                            // kept. Zero IDs and non-positive shifts or positions
                                            // are discarded.
                                            if (date.Date > DateTime.Now.AddDays(-6) && shiftID > 0 && personID != 0 && position > 0)
                                            {
                                                var publicWitnessingReservation = new PublicWitnessingReservation()
                                                {
                                                    ID = JWSchedulerDataObject.PublicWitnessingReservationsNextID(),
                                                    Date = newDate,
                                                    ShiftID = shiftID,
                                                    PersonID = personID,
                                                    Position = position
                                                };
                                                publicWitnessingReservationsOnServer.Add(publicWitnessingReservation);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #region Check New Reservations
                //check add new
                foreach (var publicWitnessingReservation in publicWitnessingReservationsOnServer.OrderBy(x => x.Date).ThenBy(x => x.ShiftID).ThenBy(x => x.Position))
                {
                    // A slot is identified by shift, calendar date and position only. The person
                    // and the time of day are not part of the match.
                    var localPublicWitnessingReservation = JWSchedulerDataObject.PublicWitnessingReservationsList.FirstOrDefault(x => x.ShiftID == publicWitnessingReservation.ShiftID && x.Date.Date == publicWitnessingReservation.Date.Date && x.Position == publicWitnessingReservation.Position);
                    if (localPublicWitnessingReservation == null)
                    {
                        log += $"     - Adding New Reservation. Date: {publicWitnessingReservation.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)}, ShiftID: {publicWitnessingReservation.ShiftID.ToString()}, Position: {publicWitnessingReservation.Position.ToString()}, Person: {JWSchedulerDataObject.GetPersonName(publicWitnessingReservation.PersonID, NameFormats.DisplayName, "", false)}{Environment.NewLine}";
                        // Entries are handled in date, shift and position order, so log lines and
                        // additions follow that sequence.
                        JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(publicWitnessingReservation, false, true);
                    }
                    else if (localPublicWitnessingReservation.PersonID != publicWitnessingReservation.PersonID)
                    {
                        // Only the person is copied onto the existing entry. A changed start time
                        // on the server is not applied.
                        log += $"     - Updating Existing Reservation. Date: {publicWitnessingReservation.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)}, ShiftID: {publicWitnessingReservation.ShiftID.ToString()}, Position: {publicWitnessingReservation.Position.ToString()}, Person: {JWSchedulerDataObject.GetPersonName(publicWitnessingReservation.PersonID, NameFormats.DisplayName, "", false)}{Environment.NewLine}";
                        localPublicWitnessingReservation.PersonID = publicWitnessingReservation.PersonID;
                    }
                }
                #endregion

                //check remove
                foreach (var localPublicWitnessingReservation in JWSchedulerDataObject.PublicWitnessingReservationsList.Where(x => x.Date.Date >= HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday).Date).OrderBy(x => x.Date).ThenBy(x => x.ShiftID).ThenBy(x => x.Position))
                {
                    // A local entry is kept only if the server has the same shift, date, position
                    // and person. Entries updated in the previous pass therefore survive. OrderBy
                    // buffers the whole sequence before yielding, so deleting inside this loop
                    // does not break the enumeration.
                    if (!publicWitnessingReservationsOnServer.Any(x => x.ShiftID == localPublicWitnessingReservation.ShiftID && x.Date.Date == localPublicWitnessingReservation.Date.Date && x.Position == localPublicWitnessingReservation.Position && x.PersonID == localPublicWitnessingReservation.PersonID))
                    {
                        log += $"     - Removing Existing Reservation. Date: {localPublicWitnessingReservation.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)}, ShiftID: {localPublicWitnessingReservation.ShiftID.ToString()}, Position: {localPublicWitnessingReservation.Position.ToString()}, Person: {JWSchedulerDataObject.GetPersonName(localPublicWitnessingReservation.PersonID, NameFormats.DisplayName, "", false)}{Environment.NewLine}";
                        JWSchedulerDataObject.DeletePublicWitnessingReservation(localPublicWitnessingReservation.ID, true);
                    }
                }

                #region Send Logs
                // The log is sent only when at least one add, update or removal happened, so an
                // unchanged import sends nothing.
                if (!string.IsNullOrWhiteSpace(log))
                {
                    appDataLogs.Add(new AppDataLog()
                    {
                        AutomaticallyImportedType = AppDataLogAutomaticallyImportedTypes.PublicWitnessingReservations,
                        Data = log,
                        ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION,
                        Date = DateTime.Now,
                        SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                    });

                    // The single log entry carries the program and build version and the shared
                    // person ID so the server can tell which installation made the changes.
                    await SendAppDataLogs(appDataLogs, AppLogCategories.AutomaticallyImported);
                }
                #endregion

                // Success clears the status texts and any error left by an earlier run.
                AppStatus = AppStatus.Connected;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "";
            }
            catch (Grpc.Core.RpcException ex)
            {
                // A gRPC failure from Firestore is written only to the local error log, with no
                // attempt to send it through SendAppDataLogs.
                log = $@"ERROR: AutomaticallyImportPublicWitnessingReservations RpcException: {ex.GetType()?.ToString()}{Environment.NewLine}{ex.ToString()}";
                LogWriter.WriteErrorLog(log);
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = log;
            }
            catch (Exception ex)
            {
                // Other exceptions get a fuller message with the program name, versions and a
                // timestamp, because this text is also sent to the server.
                log = $"{JWSchedulerDataObject.ProgramUI.AutomaticallyImportPublicWitnessingReservations} ({ProgramConstants.PROGRAM_VERSION} {ProgramConstants.BUILD_VERSION}) {DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}{Environment.NewLine}ERROR: AutomaticallyImportPublicWitnessingReservations General Exception: {ex.GetType()?.ToString()}{Environment.NewLine}{ex.ToString()}";
                LogWriter.WriteErrorLog(log);

                appDataLogs.Add(new AppDataLog()
                {
                    AutomaticallyImportedType = AppDataLogAutomaticallyImportedTypes.Errors,
                    Data = log,
                    ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION,
                    Date = DateTime.Now,
                    SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                });

                // If sending the log throws here, the exception leaves this catch block and the
                // error status below is never set.
                await SendAppDataLogs(appDataLogs, AppLogCategories.AutomaticallyImported);

                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = log;
            }
        }
        #endregion
    }
}
