/*
 * Repairs and normalizes the in-memory scheduler data object in one pass and records what it
 * changed in a data maintenance log. PerformAutomaticDataMaintenance calls a chain of private
 * routines, one per data area, in a fixed order. Each routine takes the shared
 * JWSchedulerDataObject, changes its collections or settings in place, and returns its own text
 * lines. The caller then groups those lines under a section heading. Most routines run only when
 * CongregationSharingHelpers grants edit access to the matching shared data type; the data file,
 * settings and file-system steps always run. Some areas rely on earlier ones, such as circuits
 * being tidied before public speaker congregations, and those before public speakers.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Stateless holder for the maintenance pass; all work happens on the JWSchedulerDataObject
    /// passed in, so nothing carries over between calls.
    /// </summary>
    internal static class AutomaticDataMaintenance
    {
        /// <summary>
        /// Entry point for the whole pass. Each step returns either whitespace-only text (nothing
        /// to report) or dash-prefixed lines. Only non-blank results are appended, behind a heading
        /// and a blank line, so the final log lists just the areas that changed something.
        /// </summary>
        internal static void PerformAutomaticDataMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Collects every section for this run. It stays empty when no routine reports
            // anything, and that is what decides later whether a log file is written at all.
            string _logData = "";
            string _tempLogData;

            // Runs without a permission check because it only touches a folder on the local disk,
            // not shared congregation data.
            _tempLogData = DataFileMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Data File Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

            // Settings are per-user values on this machine, so they are also repaired regardless
            // of sharing permissions.
            _tempLogData = SettingsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Settings Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

            // Both congregation routines sit under the Congregation edit right, although the
            // second also writes into CongregationTerritory settings.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Congregation))
            {
                _tempLogData = CongregationMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Congregation Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = CongregationAppMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Congregation App Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            // The schedule and territory congregation objects are each gated by their own shared
            // data type, so a user can have one repaired but not the other.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationSchedule))
            {
                _tempLogData = CongregationScheduleMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Congregation Schedule Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationTerritory))
            {
                _tempLogData = CongregationTerritoryMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Congregation Territory Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationEvent))
            {
                _tempLogData = CongregationEventsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Congregation Events Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CongregationFieldServiceReport))
            {
                // The section heading string is written exactly as it appears in the log,
                // including its spelling.
                _tempLogData = CongregationFieldSerivceReportsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Congregation Field Serivce Reports Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceGroup))
            {
                _tempLogData = FieldServiceGroupsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Field Service Groups Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.OtherGroup))
            {
                _tempLogData = OtherGroupsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Other Groups Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Family))
            {
                _tempLogData = FamiliesMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Families Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            // The order inside this block matters. Circuits get names first. Public speaker
            // congregations are then checked against CircuitsList and stripped of the user's own
            // congregation. Public speakers are checked last, against the cleaned
            // PublicSpeakerCongregationsList.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.AssignmentPublicTalk))
            {
                _tempLogData = CircuitsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Circuits Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = PublicSpeakerCongregationsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Public Speaker Congregations Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = PublicSpeakersMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Public Speakers Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = PublicSpeakerRequestsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Public Speaker Requests Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.MeetingAttendanceRecord))
            {
                _tempLogData = MeetingAttendanceMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Meeting Attendance Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.LiteratureItem))
            {
                _tempLogData = LiteratureRequestsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Literature Requests Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            // Persons are repaired before away periods and emergency contacts, which are then
            // validated against PersonsListHere.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.AwayPeriod))
            {
                _tempLogData = PersonsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Persons Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = AwayPeriodsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Unavailable Periods Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = EmergencyContactsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Emergency Contacts Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.PublisherReport))
            {
                _tempLogData = PublisherReportsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Publisher Reports Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            // Schedules are processed before assignments. Both routines look up the same upcoming
            // circuit overseer visit event and act on the same Monday date.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CLMAssignment))
            {
                _tempLogData = CLMSchedulesMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "CLM Schedules Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = CLMAssignmentsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "CLM Assignments Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.AssignmentWeekend))
            {
                _tempLogData = WeekendMeetingSchedulesMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Weekend Meeting Schedules Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = AssignmentsWeekendMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Assignments Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            // DutiesMaintenance runs after AssignmentsWeekendMaintenance and may add new
            // Hospitality assignments, even though this block is gated by the Duty data type
            // rather than an assignment type.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Duty))
            {
                _tempLogData = DutiesMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Duties Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceMeeting))
            {
                _tempLogData = FieldServiceMeetingsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Field Service Meetings Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = PublicWitnessingReservationsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Public Witnessing Reservations Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.MaintenanceTask))
            {
                _tempLogData = MaintenanceTasksMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Maintenance Tasks Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.COVisitActivity))
            {
                _tempLogData = COVisitActivitiesMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Circuit Overseer Visit Activities Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            // All five territory routines share the Territory1 edit right. TerritoriesMaintenance
            // runs first, so territories with no number are already deleted before addresses,
            // assignments and labels are visited.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Territory1))
            {
                _tempLogData = TerritoriesMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Territories Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = TerritoryAddressesMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Territory Addresses Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = TerritoryAddressApartmentsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Territory Address Apartments Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = TerritoryAssignmentsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Territory Assignments Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

                _tempLogData = TerritoryLabelsMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Territory Labels Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.UserTask))
            {
                _tempLogData = TasksUserMaintenance(JWSchedulerDataObject);
                if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "Tasks User Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }
            }

            // Runs unconditionally on local log folders. Its own errors go to the error log rather
            // than into this maintenance log.
            _tempLogData = FileMaintenance();
            if (!string.IsNullOrWhiteSpace(_tempLogData)) { _logData = _logData + "File Maintenance" + Environment.NewLine + _tempLogData + Environment.NewLine; }

            // Finalize and write log data
            if (!string.IsNullOrWhiteSpace(_logData))
            {
                // The header is built only when something was reported. It combines the local date
                // and time, the localized maintenance label in upper case, and the program and
                // build version constants, then goes in front of all collected sections.
                _logData = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " " + JWSchedulerDataObject.ProgramUI.AutomaticDataMaintenance.ToUpper() + " (" + ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION + " NWS Desktop)" + Environment.NewLine + _logData;
                // LogWriter receives the whole run as one block.
                LogWriter.WriteDataMaintenanceLog(_logData);
            }
        }

        /// <summary>
        /// Removes the folder named by OLD_SHARING_LOGS_FOLDER if it still exists. The log line is
        /// appended only after Directory.Delete returns. Any exception (locked file, missing
        /// rights) is swallowed, so a failure leaves no log entry and the next run simply tries
        /// again.
        /// </summary>
        private static string DataFileMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            if (Directory.Exists(ProgramConstants.OLD_SHARING_LOGS_FOLDER))
            {
                try
                {
                    // The recursive flag deletes the folder together with all files and
                    // subfolders; without it Delete throws when the folder is not empty.
                    Directory.Delete(ProgramConstants.OLD_SHARING_LOGS_FOLDER, true);
                    _logData = _logData + " - Deleting old Sharing Logs folder: " + ProgramConstants.OLD_SHARING_LOGS_FOLDER + Environment.NewLine;
                }
                catch (Exception) { }
            }

            return _logData;
        }

        /// <summary>
        /// Clamps a negative PersonListDisplayIndex to zero and manages the lifetime of the sharing
        /// verification token. Only the clamp and the token clearing are logged; stamping a missing
        /// refresh time is silent.
        /// </summary>
        private static string SettingsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";
            DateTime _currentDateTime;

            // PersonListDisplayIndex
            if (JWSchedulerDataObject.Settings.PersonListDisplayIndex < 0) { JWSchedulerDataObject.Settings.PersonListDisplayIndex = 0; _logData = _logData + " - Setting PersonListDisplayIndex to 0" + Environment.NewLine; }

            // VerificationTokenRefreshed
            if (JWSchedulerDataObject.Settings.VerificationTokenRefreshed == DateTime.MinValue) { JWSchedulerDataObject.Settings.VerificationTokenRefreshed = DateTime.UtcNow; }
            else if (JWSchedulerDataObject.Congregation.SharingPersonsMustReVerifyPeriod > 0 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.VerificationToken))
            {
                // Expiry is measured in whole months from the stored refresh time. For example,
                // with SharingPersonsMustReVerifyPeriod 6 and a refresh at month M, the token is
                // cleared on the first run after M+6 months in UTC. A period of 0 or less disables
                // the check, and so does a blank token.
                _currentDateTime = JWSchedulerDataObject.Settings.VerificationTokenRefreshed;

                if (_currentDateTime.AddMonths(JWSchedulerDataObject.Congregation.SharingPersonsMustReVerifyPeriod) < DateTime.UtcNow)
                {
                    // Only the token is cleared; VerificationTokenRefreshed keeps its old value.
                    JWSchedulerDataObject.Settings.VerificationToken = "";
                    _logData = _logData + " - Clearing Congregation Sharing Verification Token, Token has expired." + Environment.NewLine;
                }
            }

            return _logData;
        }
        /// <summary>
        /// Rolls meeting times over at the turn of the year. If NextYear was never set (0) it
        /// becomes the current year plus one. If the calendar has reached NextYear, the next-year
        /// meeting day and time become the current ones and NextYear moves forward.
        /// </summary>
        private static string CongregationMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            // Example: running in year Y with NextYear 0 sets NextYear to Y+1 without touching the
            // meeting values, because there is no next-year data to copy yet.
            if (JWSchedulerDataObject.Congregation.NextYear == 0) { JWSchedulerDataObject.Congregation.NextYear = DateTime.Now.Year + 1; _logData = _logData + " - Setting Next Year: " + (DateTime.Now.Year + 1).ToString() + Environment.NewLine; }
            else if (JWSchedulerDataObject.Congregation.NextYear == DateTime.Now.Year)
            {
                // Example: running in year Y with NextYear equal to Y sets NextYear to Y+1 and
                // copies the next-year values. A second run in Y then finds NextYear Y+1 and does
                // nothing. A NextYear older than Y matches neither branch and is left as it is.
                JWSchedulerDataObject.Congregation.NextYear = DateTime.Now.Year + 1;
                JWSchedulerDataObject.Congregation.MidweekMeetingDay = JWSchedulerDataObject.Congregation.MidweekMeetingDayNextYear;
                JWSchedulerDataObject.Congregation.MidweekMeetingTime = JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear;
                JWSchedulerDataObject.Congregation.WeekendMeetingDay = JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear;
                JWSchedulerDataObject.Congregation.WeekendMeetingTime = JWSchedulerDataObject.Congregation.WeekendMeetingTimeNextYear;
                _logData = _logData + " - Updating Meeting Day and Time (for the new year)" + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Keeps the app settings object keyed to the congregation, then moves territory-related
        /// options from CongregationApp into CongregationTerritory. Only the ID repair is logged;
        /// the setting moves are silent.
        /// </summary>
        private static string CongregationAppMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            // The ID is overwritten whenever it differs, not only when it is blank, so
            // CongregationApp always ends up with Congregation.ID.
            if (JWSchedulerDataObject.CongregationApp.ID != JWSchedulerDataObject.Congregation.ID) { JWSchedulerDataObject.CongregationApp.ID = JWSchedulerDataObject.Congregation.ID; _logData = _logData + " - Congregation (App) missing ID. Setting: " + JWSchedulerDataObject.Congregation.ID + Environment.NewLine; }

            // Move "Territory" settings from Congregation App settings to Congregation Territory settings
            if (JWSchedulerDataObject.CongregationApp.AppAllowSubmitNewAddresses) { JWSchedulerDataObject.CongregationTerritory.AppAllowSubmitNewAddresses = true; JWSchedulerDataObject.CongregationApp.AppAllowSubmitNewAddresses = false; }
            // Each move follows one pattern. If the app-side value differs from the value this
            // code resets it to, that value is copied to CongregationTerritory and the app side is
            // reset. A second run therefore finds every app value at its reset value and copies
            // nothing again.
            if (JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption != AllowSelfAssignTerritoriesOptions.None) { JWSchedulerDataObject.CongregationTerritory.AllowSelfAssignTerritoriesOption = JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption; JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption = AllowSelfAssignTerritoriesOptions.None; }
            // For flags whose app reset value is true, only a false value is carried over. The
            // territory flag is set to false and the app flag goes back to true; a true app flag
            // leaves the territory flag as it is.
            if (!JWSchedulerDataObject.CongregationApp.AllowSelfCompleteTerritories) { JWSchedulerDataObject.CongregationTerritory.AllowSelfCompleteTerritories = false; JWSchedulerDataObject.CongregationApp.AllowSelfCompleteTerritories = true; }
            if (JWSchedulerDataObject.CongregationApp.AppAllowTerritoryRequests) { JWSchedulerDataObject.CongregationTerritory.AppAllowTerritoryRequests = true; JWSchedulerDataObject.CongregationApp.AppAllowTerritoryRequests = false; }
            if (JWSchedulerDataObject.CongregationApp.ShowTerritoryWorkingNotes) { JWSchedulerDataObject.CongregationTerritory.ShowTerritoryWorkingNotes = true; JWSchedulerDataObject.CongregationApp.ShowTerritoryWorkingNotes = false; }
            if (JWSchedulerDataObject.CongregationApp.AppAllowEditAddressNotes) { JWSchedulerDataObject.CongregationTerritory.AppAllowEditAddressNotes = true; JWSchedulerDataObject.CongregationApp.AppAllowEditAddressNotes = false; }
            if (JWSchedulerDataObject.CongregationApp.AppNavigateByCoordinates) { JWSchedulerDataObject.CongregationTerritory.AppNavigateByCoordinates = true; JWSchedulerDataObject.CongregationApp.AppNavigateByCoordinates = false; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonInPerson) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapAtHomeButtonInPerson = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonInPerson = true; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonInPerson) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapNotHomeButtonInPerson = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonInPerson = true; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonInPerson) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapDoNotCallButtonInPerson = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonInPerson = true; }
            // For flags whose app reset value is false, only a true value is carried over. The
            // territory flag is set to true and the app flag goes back to false.
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonInPerson) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom1ButtonInPerson = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonInPerson = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonInPerson) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom2ButtonInPerson = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonInPerson = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonInPerson) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom3ButtonInPerson = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonInPerson = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbInPerson) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryAddressShowSuburbInPerson = true; JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbInPerson = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeInPerson) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryAddressShowPostalCodeInPerson = true; JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeInPerson = false; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonPhone) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapAtHomeButtonPhone = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonPhone = true; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonPhone) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapNotHomeButtonPhone = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonPhone = true; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonPhone) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapDoNotCallButtonPhone = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonPhone = true; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonPhone) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom1ButtonPhone = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonPhone = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonPhone) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom2ButtonPhone = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonPhone = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonPhone) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom3ButtonPhone = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonPhone = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbPhone) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryAddressShowSuburbPhone = true; JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbPhone = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodePhone) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryAddressShowPostalCodePhone = true; JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodePhone = false; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonLetterWriting) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapAtHomeButtonLetterWriting = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonLetterWriting = true; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonLetterWriting) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapNotHomeButtonLetterWriting = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonLetterWriting = true; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonLetterWriting) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapDoNotCallButtonLetterWriting = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonLetterWriting = true; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonLetterWriting) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom1ButtonLetterWriting = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonLetterWriting = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonLetterWriting) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom2ButtonLetterWriting = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonLetterWriting = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonLetterWriting) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom3ButtonLetterWriting = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonLetterWriting = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbLetterWriting) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryAddressShowSuburbLetterWriting = true; JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbLetterWriting = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeLetterWriting) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryAddressShowPostalCodeLetterWriting = true; JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeLetterWriting = false; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonBusiness) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapAtHomeButtonBusiness = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonBusiness = true; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonBusiness) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapNotHomeButtonBusiness = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonBusiness = true; }
            if (!JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonBusiness) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapDoNotCallButtonBusiness = false; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonBusiness = true; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonBusiness) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom1ButtonBusiness = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonBusiness = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonBusiness) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom2ButtonBusiness = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonBusiness = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonBusiness) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryShowMapCustom3ButtonBusiness = true; JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonBusiness = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbBusiness) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryAddressShowSuburbBusiness = true; JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbBusiness = false; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeBusiness) { JWSchedulerDataObject.CongregationTerritory.AppTerritoryAddressShowPostalCodeBusiness = true; JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeBusiness = false; }
            // Button texts and colours use the same comparison against fixed reset strings. Any
            // other value, including null, is copied to CongregationTerritory and replaced with
            // the reset string.
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonText != "Custom") { JWSchedulerDataObject.CongregationTerritory.AppTerritoryMapCustom1ButtonText = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonText; JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonText = "Custom"; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonColorString != "#4B0076") { JWSchedulerDataObject.CongregationTerritory.AppTerritoryMapCustom1ButtonColorString = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonColorString; JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonColorString = "#4B0076"; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonText != "Custom") { JWSchedulerDataObject.CongregationTerritory.AppTerritoryMapCustom2ButtonText = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonText; JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonText = "Custom"; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonColorString != "#4B0076") { JWSchedulerDataObject.CongregationTerritory.AppTerritoryMapCustom2ButtonColorString = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonColorString; JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonColorString = "#4B0076"; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonText != "Custom") { JWSchedulerDataObject.CongregationTerritory.AppTerritoryMapCustom3ButtonText = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonText; JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonText = "Custom"; }
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonColorString != "#4B0076") { JWSchedulerDataObject.CongregationTerritory.AppTerritoryMapCustom3ButtonColorString = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonColorString; JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonColorString = "#4B0076"; }
            // A notification email string that is not exactly empty is moved and the app copy
            // emptied. A null value also differs from an empty string, so it would be moved as
            // well.
            if (JWSchedulerDataObject.CongregationApp.AppTerritoryNotificationEmails != "") { JWSchedulerDataObject.CongregationTerritory.AppTerritoryNotificationEmails = JWSchedulerDataObject.CongregationApp.AppTerritoryNotificationEmails; JWSchedulerDataObject.CongregationApp.AppTerritoryNotificationEmails = ""; }

            return _logData;
        }
        /// <summary>
        /// Forces CongregationSchedule.ID to equal Congregation.ID whenever the two differ, logging
        /// the ID that was set.
        /// </summary>
        private static string CongregationScheduleMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            if (JWSchedulerDataObject.CongregationSchedule.ID != JWSchedulerDataObject.Congregation.ID) { JWSchedulerDataObject.CongregationSchedule.ID = JWSchedulerDataObject.Congregation.ID; _logData = _logData + " - Congregation (Schedule) missing ID. Setting: " + JWSchedulerDataObject.Congregation.ID + Environment.NewLine; }

            return _logData;
        }
        /// <summary>
        /// Same ID alignment as for the schedule, applied to the CongregationTerritory settings
        /// object.
        /// </summary>
        private static string CongregationTerritoryMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            if (JWSchedulerDataObject.CongregationTerritory.ID != JWSchedulerDataObject.Congregation.ID) { JWSchedulerDataObject.CongregationTerritory.ID = JWSchedulerDataObject.Congregation.ID; _logData = _logData + " - Congregation (Territory) missing ID. Setting: " + JWSchedulerDataObject.Congregation.ID + Environment.NewLine; }

            return _logData;
        }
        /// <summary>
        /// Gives every event whose ExpiryDate is still DateTime.MinValue an expiry by calling the
        /// event's own SetExpiryDate, then logs the event ID and the resulting date. The logged
        /// date uses the user's ShortDateFormat.
        /// </summary>
        private static string CongregationEventsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            // The filter is evaluated lazily while looping. Only properties are changed, not the
            // collection, so no ToList snapshot is needed here.
            foreach (CongregationEvent _congregationEvent in JWSchedulerDataObject.CongregationEvents.Where(x => x.ExpiryDate == DateTime.MinValue))
            {
                _congregationEvent.SetExpiryDate();
                _logData = _logData + " - Missing Expiry Date. Event ID: " + _congregationEvent.ID + ", Setting Expiry Date: " + _congregationEvent.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Fills a missing ExpiryDate on each congregation field service report. The value is
        /// derived from the report's Date by HelperMethods.GetFieldServiceReportExpiryDate, the
        /// same helper later used for publisher reports.
        /// </summary>
        private static string CongregationFieldSerivceReportsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (CongregationFieldServiceReport _congregationFieldServiceReport in JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.ExpiryDate == DateTime.MinValue))
            {
                _congregationFieldServiceReport.ExpiryDate = HelperMethods.GetFieldServiceReportExpiryDate(_congregationFieldServiceReport.Date);
                _logData = _logData + " - Missing Expiry Date. Date: " + _congregationFieldServiceReport.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", new Expiry Date: " + _congregationFieldServiceReport.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Replaces a blank or whitespace name on each field service group with the localized name
        /// label in upper case wrapped in angle brackets. The log line shows the literal text
        /// &lt;NAME&gt; rather than the localized label.
        /// </summary>
        private static string FieldServiceGroupsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (FieldServiceGroup _fieldServiceGroup in JWSchedulerDataObject.FieldServiceGroupsList.Where(x => string.IsNullOrWhiteSpace(x.Name)))
            {
                _fieldServiceGroup.Name = "<" + JWSchedulerDataObject.CongregationLanguageUI.Name.ToUpper() + ">";
                _logData = _logData + " - Missing Name. Adding <NAME>" + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Same blank-name repair as for field service groups. Here the check sits inside the loop
        /// instead of a Where filter, with the same result.
        /// </summary>
        private static string OtherGroupsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (OtherGroup _otherGroup in JWSchedulerDataObject.OtherGroupsList)
            {
                if (string.IsNullOrWhiteSpace(_otherGroup.Name)) { _otherGroup.Name = "<" + JWSchedulerDataObject.CongregationLanguageUI.Name.ToUpper() + ">"; _logData = _logData + " - Missing Name. Adding <NAME>" + Environment.NewLine; }
            }

            return _logData;
        }
        /// <summary>
        /// Same blank-name placeholder for families. PersonsMaintenance later checks person
        /// FamilyIDs against this list.
        /// </summary>
        private static string FamiliesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (Family family in JWSchedulerDataObject.FamiliesList.Where(x => string.IsNullOrWhiteSpace(x.Name)))
            {
                family.Name = "<" + JWSchedulerDataObject.CongregationLanguageUI.Name.ToUpper() + ">";
                _logData = _logData + " - Missing Name. Adding <NAME>" + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Same blank-name placeholder for circuits. It runs before
        /// PublicSpeakerCongregationsMaintenance, which looks circuits up by ID in this list.
        /// </summary>
        private static string CircuitsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (Circuit circuit in JWSchedulerDataObject.CircuitsList.Where(x => string.IsNullOrWhiteSpace(x.Name)))
            {
                circuit.Name = "<" + JWSchedulerDataObject.CongregationLanguageUI.Name.ToUpper() + ">";
                _logData = _logData + " - Missing Name. Adding <NAME>" + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Cleans the list of congregations that public speakers come from. An entry carrying the
        /// user's own congregation ID is deleted. Every other entry gets a valid circuit reference,
        /// a name, and its next-year weekend meeting values rolled over when needed.
        /// </summary>
        private static string PublicSpeakerCongregationsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            // ToList takes a snapshot because DeletePublicSpeakerCongregation may remove entries
            // while the loop is running.
            foreach (PublicSpeakerCongregation publicSpeakerCongregation in JWSchedulerDataObject.PublicSpeakerCongregationsList.ToList())
            {
                if (publicSpeakerCongregation.ID == JWSchedulerDataObject.Congregation.ID)
                {
                    _logData = _logData + " - Duplicate My Congregation found. Removing." + Environment.NewLine;
                    JWSchedulerDataObject.DeletePublicSpeakerCongregation(publicSpeakerCongregation.ID);
                }
                else
                {
                    // The string 0000-0000 is this code's value for 'no circuit'. A blank
                    // CircuitID is replaced by it. A non-blank ID that is not 0000-0000 and
                    // matches no circuit in CircuitsList is also replaced, but the old name and ID
                    // are logged first so the log shows what was lost.
                    if (string.IsNullOrWhiteSpace(publicSpeakerCongregation.CircuitID)) { publicSpeakerCongregation.CircuitName = ""; publicSpeakerCongregation.CircuitID = "0000-0000"; _logData = _logData + " - Circuit ID missing: " + publicSpeakerCongregation.Name + ". Setting CircuitID to 0000-0000." + Environment.NewLine; }
                    else if (publicSpeakerCongregation.CircuitID != "0000-0000" && !JWSchedulerDataObject.CircuitsList.Any(x => x.ID == publicSpeakerCongregation.CircuitID)) { _logData = _logData + " - Circuit missing or deleted: " + publicSpeakerCongregation.Name + ", Circuit Name: " + publicSpeakerCongregation.CircuitName + ", Circuit ID: " + publicSpeakerCongregation.CircuitID + ". Setting CircuitID to 0000-0000." + Environment.NewLine; publicSpeakerCongregation.CircuitName = ""; publicSpeakerCongregation.CircuitID = "0000-0000"; }
                    if (string.IsNullOrWhiteSpace(publicSpeakerCongregation.Name)) { publicSpeakerCongregation.Name = "<" + JWSchedulerDataObject.CongregationLanguageUI.Name.ToUpper() + ">"; _logData = _logData + " - Missing Name. Adding <NAME>" + Environment.NewLine; }
                    // Unlike CongregationMaintenance, any NextYear other than the current year
                    // plus one triggers the roll-over, including 0 and years further ahead.
                    // Example: in year Y, a NextYear of Y, Y+2 or 0 becomes Y+1 and the next-year
                    // weekend day and time are copied.
                    if (publicSpeakerCongregation.NextYear != DateTime.Now.Year + 1) { publicSpeakerCongregation.NextYear = DateTime.Now.Year + 1; publicSpeakerCongregation.WeekendMeetingDay = publicSpeakerCongregation.WeekendMeetingDayNextYear; publicSpeakerCongregation.WeekendMeetingTime = publicSpeakerCongregation.WeekendMeetingTimeNextYear; _logData = _logData + " - Updating Meeting Day and Time (for the new year): " + publicSpeakerCongregation.Name + Environment.NewLine; }

                }
            }

            return _logData;
        }
        /// <summary>
        /// Makes every public speaker point at an existing speaker congregation and have some name.
        /// A speaker whose congregation is blank or not found is moved to a congregation named like
        /// ProgramUI.Unknown, which is created on demand.
        /// </summary>
        private static string PublicSpeakersMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            // The snapshot is needed because adding a new congregation changes
            // PublicSpeakerCongregationsList, which the loop body queries.
            foreach (Person publicSpeaker in JWSchedulerDataObject.PublicSpeakersList.ToList())
            {
                if (string.IsNullOrWhiteSpace(publicSpeaker.CongregationID) || !JWSchedulerDataObject.PublicSpeakerCongregationsList.Any(x => x.ID == publicSpeaker.CongregationID))
                {
                    // The match is case-insensitive through ToUpper on both sides. It is run once
                    // per orphaned speaker, so a congregation created for an earlier speaker is
                    // found by name for later ones.
                    PublicSpeakerCongregation _publicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.Name.ToUpper() == JWSchedulerDataObject.ProgramUI.Unknown.ToUpper());

                    if (_publicSpeakerCongregation == null)
                    {
                        // The new congregation takes the next free ID, the upper-case Unknown
                        // label as its name, the 0000-0000 circuit value and next year's NextYear.
                        // This keeps it consistent with the rules
                        // PublicSpeakerCongregationsMaintenance applies.
                        _publicSpeakerCongregation = new PublicSpeakerCongregation { ID = JWSchedulerDataObject.PublicSpeakerCongregationNextID(), Name = JWSchedulerDataObject.ProgramUI.Unknown.ToUpper(), CircuitID = "0000-0000", NextYear = DateTime.Now.Year + 1 };

                        JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(_publicSpeakerCongregation);
                    }

                    publicSpeaker.CongregationID = _publicSpeakerCongregation.ID;
                    _logData = _logData + " - Congregation missing or deleted. Move Public Speaker to UNKNOWN Congregation: " + publicSpeaker.DisplayName + Environment.NewLine;
                }

                // A name counts as missing only when both first and last names are blank. The
                // placeholder goes into FirstName only.
                if (string.IsNullOrWhiteSpace(publicSpeaker.FirstName) && string.IsNullOrWhiteSpace(publicSpeaker.LastName)) { publicSpeaker.FirstName = "<" + JWSchedulerDataObject.CongregationLanguageUI.Name.ToUpper() + ">"; _logData = _logData + " - Missing Name. Adding <NAME>" + Environment.NewLine; }
            }

            return _logData;
        }
        /// <summary>
        /// Fills a missing ExpiryDate on each public speaker request and reports confirmed requests
        /// that have no matching public talk assignment. Those reports are only logged; nothing is
        /// deleted or changed for them.
        /// </summary>
        private static string PublicSpeakerRequestsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (PublicSpeakerRequest _publicSpeakerRequest in JWSchedulerDataObject.PublicSpeakerRequestsList)
            {
                if (_publicSpeakerRequest.ExpiryDate == DateTime.MinValue)
                {
                    // The expiry counts from the earliest requested date, not the latest. Example:
                    // with requested dates D1 < D2 the expiry is D1 plus
                    // DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST. A request with no dates counts from
                    // the current local time instead.
                    if (_publicSpeakerRequest.RequestedDates.Count > 0) { _publicSpeakerRequest.ExpiryDate = _publicSpeakerRequest.RequestedDates.OrderBy(x => x).FirstOrDefault().AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST); }
                    else { _publicSpeakerRequest.ExpiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST); }

                    _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _publicSpeakerRequest.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                // Both Confirmed and ConfirmedUpdated are treated as confirmed. The link to an
                // assignment is through Assignment.RequestID equal to the request ID.
                if (_publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Confirmed || _publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated)
                {
                    if (!JWSchedulerDataObject.AssignmentsList.Any(x => x.RequestID == _publicSpeakerRequest.ID))
                    {
                        _logData = _logData + " - Confirmed Request, but Public Talk Assignment missing or deleted. RequestID: " + _publicSpeakerRequest.ID + ". Please click Refresh Requests." + Environment.NewLine;
                    }
                }
            }

            return _logData;
        }
        /// <summary>
        /// Gives each meeting attendance record without an expiry one from its own SetExpiryDate,
        /// and logs the date that results.
        /// </summary>
        private static string MeetingAttendanceMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (MeetingAttendanceRecord _record in JWSchedulerDataObject.MeetingAttendanceRecords)
            {
                if (_record.ExpiryDate == DateTime.MinValue)
                {
                    _record.SetExpiryDate();
                    _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _record.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return _logData;
        }
        /// <summary>
        /// Stamps an expiry of the current UTC time on every literature request whose ID is 5 or
        /// lower, and logs each one. The request objects themselves are not removed here.
        /// </summary>
        private static string LiteratureRequestsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (LiteratureRequest _literatureRequest in JWSchedulerDataObject.LiteratureRequests)
            {
                // The limit is inclusive: IDs 5, 0 and negative values all match, while 6 does
                // not. Matching requests are restamped on every run, not only once.
                if (_literatureRequest.ID <= 5)
                {
                    _literatureRequest.ExpiryDate = DateTime.UtcNow;
                    _logData = _logData + " - Removing Reoccuring Literature Request (these are auto-generated). Literature Request ID: " + _literatureRequest.ID + Environment.NewLine;
                }
            }

            return _logData;
        }
        /// <summary>
        /// Normalizes persons of the congregation. Each person gets the user's congregation ID, any
        /// link to a family that no longer exists is dropped, and a fully blank name gets a
        /// placeholder.
        /// </summary>
        private static string PersonsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (Person person in JWSchedulerDataObject.PersonsList.ToList())
            {
                // Any mismatch is overwritten, not only a blank value, so every person in
                // PersonsList ends up with Congregation.ID.
                if (person.CongregationID != JWSchedulerDataObject.Congregation.ID) { person.CongregationID = JWSchedulerDataObject.Congregation.ID; _logData = _logData + " - Person Congregation ID missing. Setting Congregation ID." + Environment.NewLine; }
                // A FamilyID of 0 or below means no family and is skipped. A positive ID not found
                // in FamiliesList is reset to 0 and the cached FamilyName is cleared along with
                // it.
                if (person.FamilyID > 0 && !JWSchedulerDataObject.FamiliesList.Any(x => x.ID == person.FamilyID)) { person.FamilyID = 0; person.FamilyName = ""; _logData = _logData + " - Person has Family ID, but Family missing or deleted. Removing Family ID." + Environment.NewLine; }
                // Only FirstName receives the placeholder. The log names the person by PersonID
                // because the name is empty.
                if (string.IsNullOrWhiteSpace(person.FullName)) { person.FirstName = "<" + JWSchedulerDataObject.CongregationLanguageUI.Name.ToUpper() + ">"; _logData = _logData + " - Person Name is blank, Adding <NAME> to " + person.PersonID + Environment.NewLine; }
            }

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on away periods and deletes any away period whose PersonID is
        /// not among the IDs of PersonsListHere.
        /// </summary>
        private static string AwayPeriodsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";
            // The set of valid IDs is captured once before the loop, so deletions inside the loop
            // do not change it.
            string[] _personsHere = JWSchedulerDataObject.PersonsListHere.Select(x => x.ID).ToArray();

            foreach (AwayPeriod _awayPeriod in JWSchedulerDataObject.AwayPeriodsList.ToList())
            {
                // An orphaned period may first receive an expiry and then be deleted on the next
                // line in the same pass; both events are logged.
                if (_awayPeriod.ExpiryDate == DateTime.MinValue) { _awayPeriod.SetExpiryDate(); _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _awayPeriod.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine; }
                if (!_personsHere.Contains(_awayPeriod.PersonID)) { _logData = _logData + " - Away Period exists, but Person missing, moved or deleted. Removing Away Period." + Environment.NewLine; JWSchedulerDataObject.DeleteAwayPeriod(_awayPeriod.ID); }
            }

            return _logData;
        }
        /// <summary>
        /// Removes emergency contacts of persons not in PersonsListHere. Surviving contacts are
        /// then repaired: blank names get a placeholder, broken congregation-person links are
        /// cleared, and contact details are stripped when the contact is a linked congregation
        /// person.
        /// </summary>
        private static string EmergencyContactsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";
            // This match uses the integer PersonID, while AwayPeriodsMaintenance matches on the ID
            // property; the two keys are different fields.
            int[] _personsHere = JWSchedulerDataObject.PersonsListHere.Select(x => x.PersonID).ToArray();

            foreach (EmergencyContact _emergencyContact in JWSchedulerDataObject.EmergencyContactsList.ToList())
            {
                if (!_personsHere.Contains(_emergencyContact.PersonID)) { _logData = _logData + " - Emergency Contact exists, but Person missing, moved or deleted. Removing Emergency Contact." + Environment.NewLine; JWSchedulerDataObject.DeleteEmergencyContact(_emergencyContact.ID); }
                else
                {
                    if (string.IsNullOrWhiteSpace(_emergencyContact.Name)) { _emergencyContact.Name = "<" + JWSchedulerDataObject.CongregationLanguageUI.Name.ToUpper() + ">"; _logData = _logData + " - Missing Name. Adding <NAME>" + Environment.NewLine; }
                    // A positive CongregationPersonID is cleared when the contact is not flagged
                    // as CongregationPerson, or when that person is not in PersonsListHere.
                    // Example: CongregationPerson false with ID 12 becomes ID 0.
                    if (_emergencyContact.CongregationPersonID > 0) { if (!_emergencyContact.CongregationPerson || !_personsHere.Contains(_emergencyContact.CongregationPersonID)) { _emergencyContact.CongregationPersonID = 0; _logData = _logData + " - Emergency Contact has CongregationPersonID, but Congregation Person missing, moved or deleted. Clearing CongregationPersonID." + Environment.NewLine; } }
                    // This runs after the previous line, so it sees only links that survived: a
                    // positive ID with CongregationPerson true. In that case any stored Email,
                    // Phone or Mobile is emptied, and the log line is written only if at least one
                    // of them had text.
                    if (_emergencyContact.CongregationPersonID > 0 && _emergencyContact.CongregationPerson) { if (!string.IsNullOrEmpty(_emergencyContact.Email) || !string.IsNullOrEmpty(_emergencyContact.Phone) || !string.IsNullOrEmpty(_emergencyContact.Mobile)) { _emergencyContact.Email = _emergencyContact.Phone = _emergencyContact.Mobile = ""; _logData = _logData + " - Emergency Contact is Congregation Person, clearing unlinked data." + Environment.NewLine; } }
                }
            }

            return _logData;
        }
        /// <summary>
        /// Deletes publisher reports that have no Date and gives dated reports without an expiry
        /// one from GetFieldServiceReportExpiryDate. It then calls CreatePersonPublisherReports for
        /// every person in PersonsListHere.
        /// </summary>
        private static string PublisherReportsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (PublisherReport _publisherReport in JWSchedulerDataObject.PublisherReports.ToList())
            {
                // A report with a MinValue Date is deleted before its expiry is considered. The
                // else means a report is never both deleted and given an expiry in the same run.
                if (_publisherReport.Date == DateTime.MinValue) { _logData = _logData + " - Publisher Report Data is empty. PersonID: " + _publisherReport.PersonID + ". Delete Publisher Report." + Environment.NewLine; JWSchedulerDataObject.DeletePublisherReport(_publisherReport.ID); }
                else if (_publisherReport.ExpiryDate == DateTime.MinValue) { _publisherReport.ExpiryDate = HelperMethods.GetFieldServiceReportExpiryDate(_publisherReport.Date); _logData = _logData + " - Missing Expiry Date, Person ID: " + _publisherReport.PersonID + " " + _publisherReport.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ". Setting Expiry Date: " + _publisherReport.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine; }
            }

            // Make sure that all congregation persons allowed to print publisher report have atleast one publisher report
            foreach (Person person in JWSchedulerDataObject.PersonsListHere) { JWSchedulerDataObject.CreatePersonPublisherReports(person); }

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on midweek schedules, then prepares the schedule of the week
        /// of an upcoming circuit overseer visit. It fills the overseer name and a placeholder talk
        /// title only when both fields are empty.
        /// </summary>
        private static string CLMSchedulesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (CLMSchedule _CLMSchedule in JWSchedulerDataObject.CLMSchedules.ToList())
            {
                if (_CLMSchedule.ExpiryDate == DateTime.MinValue)
                {
                    // Deleted schedules count DATA_EXPIRY_DAYS_DELETED_DATA from now in UTC, while
                    // live schedules use their own SetExpiryDate.
                    if (_CLMSchedule.Deleted) { _CLMSchedule.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA); }
                    else { _CLMSchedule.SetExpiryDate(); }

                    _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _CLMSchedule.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            // Set CO Name and CBS Title, if empty
            CongregationEvent upcomingCOVisitEvent = JWSchedulerDataObject.CongregationEventsList.FirstOrDefault(x => x.Type == 0 && x.StartDate.HasValue && x.StartDate.Value >= DateTime.Now);
            // The visit is the first event in CongregationEventsList of Type 0 whose StartDate is
            // set and not in the past. When there is none, nothing in this part runs.
            if (upcomingCOVisitEvent != null)
            {
                DateTime _coDate = upcomingCOVisitEvent.StartDate.Value;
                // The Monday is found by calling GetNextWeekday on a date two days before the
                // visit start. CLMAssignmentsMaintenance derives the same Monday the same way, so
                // both routines act on the same week.
                DateTime mondayDate = HelperMethods.GetNextWeekday(_coDate.AddDays(-2), DayOfWeek.Monday);

                // The schedule must match both that Monday's date and the event's LanguageGroupID,
                // so every language group is handled separately.
                CLMSchedule coMondaySchedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == mondayDate.Date && upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID);
                if (coMondaySchedule != null)
                {
                    // Both fields must be blank, so a schedule the user has already partly edited
                    // is left alone.
                    if (string.IsNullOrWhiteSpace(coMondaySchedule.COName) && string.IsNullOrWhiteSpace(coMondaySchedule.CBSDescription))
                    {
                        _logData = _logData + " - Upcoming Circuit Overseer Visit Event detected. Setting Circuit Overseer Name and default Service Talk title." + Environment.NewLine;

                        coMondaySchedule.COName = JWSchedulerDataObject.Congregation.CircuitOverseerName;
                        coMondaySchedule.CBSDescription = "<" + JWSchedulerDataObject.CongregationLanguageUI.Title + ">";
                    }
                }
            }

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on midweek assignments. For the week of an upcoming circuit
        /// overseer visit, it then deletes the auxiliary school assignments and the CBS conductor
        /// and reader assignments of the visit's language group.
        /// </summary>
        private static string CLMAssignmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            // Set Expiry Dates
            foreach (CLMAssignment _CLMAssignment in JWSchedulerDataObject.CLMAssignments.Where(x => x.ExpiryDate == DateTime.MinValue))
            {
                if (_CLMAssignment.Deleted) { _CLMAssignment.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA); }
                else { _CLMAssignment.SetExpiryDate(); }

                _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _CLMAssignment.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            // Remove certain assignments (per language group) on CO Visit
            CongregationEvent upcomingCOVisitEvent = JWSchedulerDataObject.CongregationEventsList.FirstOrDefault(x => x.Type == 0 && x.StartDate.HasValue && x.StartDate.Value >= DateTime.Now);
            // Uses the same visit lookup and the same Monday calculation as
            // CLMSchedulesMaintenance.
            if (upcomingCOVisitEvent != null)
            {
                DateTime? _coDate = upcomingCOVisitEvent.StartDate;
                DateTime mondayDate = HelperMethods.GetNextWeekday(_coDate.Value.AddDays(-2), DayOfWeek.Monday);

                // Remove LAC Auxiliary Classes assignments
                foreach (CLMAssignment _CLMAssignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == mondayDate.Date && x.School > 1 && upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID).ToList())
                {
                    _logData = _logData + " - Upcoming Circuit Overseer Visit Event detected. Removing Auxiliary School Assignment: " + _CLMAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(_CLMAssignment.PersonID, NameFormats.DisplayName) + Environment.NewLine;
                    JWSchedulerDataObject.DeleteCLMAssignment(_CLMAssignment.ID);
                }

                // Remove LAC CBS Conductor and Reader assignments
                foreach (CLMAssignment _CLMAssignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == mondayDate.Date && (x.PartType == PartTypes.CBS || x.PartType == PartTypes.CBSReader) && upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID).ToList())
                {
                    _logData = _logData + " - Upcoming Circuit Overseer Visit Event detected. Removing CBS Conductor and CSB Reader Assignment: " + _CLMAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(_CLMAssignment.PersonID, NameFormats.DisplayName) + Environment.NewLine;
                    JWSchedulerDataObject.DeleteCLMAssignment(_CLMAssignment.ID);
                }
            }

            return _logData;
        }
        /// <summary>
        /// Fills a missing ExpiryDate on each weekend schedule, counting
        /// DATA_EXPIRY_DAYS_WEEKEND_SCHEDULE from the schedule's Date, then calls
        /// AddNewWeekendMeetingSchedules.
        /// </summary>
        private static string WeekendMeetingSchedulesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (WeekendMeetingSchedule weekendMeetingSchedule in JWSchedulerDataObject.WeekendMeetingSchedules.Where(x => x.ExpiryDate == DateTime.MinValue))
            {
                weekendMeetingSchedule.ExpiryDate = weekendMeetingSchedule.Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_WEEKEND_SCHEDULE);
                _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + weekendMeetingSchedule.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            // Called on every run, whether or not any expiry was fixed. It is not reflected in the
            // log text.
            JWSchedulerDataObject.AddNewWeekendMeetingSchedules();

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on weekend assignments. If a circuit overseer visit is
        /// coming, it deletes the Watchtower reader assignments of the visit's language group on
        /// the Saturday derived from the visit start.
        /// </summary>
        private static string AssignmentsWeekendMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            // Set Expiry Dates
            foreach (Assignment _assignment in JWSchedulerDataObject.Assignments.Where(x => x.ExpiryDate == DateTime.MinValue))
            {
                if (_assignment.Deleted) { _assignment.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA); }
                else { _assignment.SetExpiryDate(); }
                _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _assignment.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            // Remove certain assignments (per language group) on CO Visit
            CongregationEvent upcomingCOVisitEvent = JWSchedulerDataObject.CongregationEventsList.FirstOrDefault(x => x.Type == 0 && x.StartDate.HasValue && x.StartDate.Value >= DateTime.Now);
            if (upcomingCOVisitEvent != null)
            {
                // Unlike the midweek routines, the start date is passed to GetNextWeekday without
                // the two-day shift, and Saturday is the target day.
                DateTime saturdayDate = HelperMethods.GetNextWeekday(upcomingCOVisitEvent.StartDate.Value, DayOfWeek.Saturday);

                // Remove LAC Watchtower Reader assignment          
                foreach (Assignment _assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Type == AssignmentTypes.WatchtowerReader && x.Date.Date == saturdayDate.Date && upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID).ToList())
                {
                    // For these assignments the person is read from UserID rather than a PersonID
                    // field, and the name is taken before the deletion.
                    _logData = _logData + " - Upcoming Circuit Overseer Visit Event detected. Removing Watchtower Reader assignment: " + _assignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(_assignment.UserID, NameFormats.DisplayName) + Environment.NewLine;
                    JWSchedulerDataObject.DeleteAssignment(_assignment.ID);
                }
            }

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on duties. It then makes sure every Hospitality duty has a
        /// matching Hospitality assignment, creating one from the duty's date and assignee when
        /// none exists.
        /// </summary>
        private static string DutiesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (Duty duty in JWSchedulerDataObject.Duties.Where(x => x.ExpiryDate == DateTime.MinValue))
            {
                if (duty.Deleted) { duty.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA); }
                else { duty.SetExpiryDate(); }

                _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + duty.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            // The snapshot is needed because AddUpdateAssignment changes AssignmentsList, which is
            // queried inside the loop.
            foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Type == DutyTypes.Hospitality).ToList())
            {
                // The lookup and the new assignment both use LanguageGroupID -2, so on the next
                // run the created assignment is found and no duplicate is added. The duty itself
                // is left in place.
                if (JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == duty.Date.Date && x.Type == AssignmentTypes.Hospitality && x.LanguageGroupID == -2) == null)
                {
                    Assignment _assignment = new Assignment { ID = JWSchedulerDataObject.AssignmentNextID(), Date = duty.Date, Type = AssignmentTypes.Hospitality, UserID = duty.UserID, AssignTo = duty.AssignTo, LanguageGroupID = -2, UserName = duty.UserName }; JWSchedulerDataObject.AddUpdateAssignment(_assignment);
                    _logData = _logData + " - Converting Hospitality Duty to Assignment: " + duty.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on field service meetings. Deleted meetings count
        /// DATA_EXPIRY_DAYS_DELETED_DATA from now in UTC; the rest use their own SetExpiryDate.
        /// </summary>
        private static string FieldServiceMeetingsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (FieldServiceMeeting _FSMeeting in JWSchedulerDataObject.FieldServiceMeetings.Where(x => x.ExpiryDate == DateTime.MinValue))
            {
                if (_FSMeeting.Deleted) { _FSMeeting.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA); }
                else { _FSMeeting.SetExpiryDate(); }

                _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _FSMeeting.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on public witnessing reservations. Deleted reservations count
        /// from now; the others count DATA_EXPIRY_DAYS_PUBLIC_WITNESSING_RESERVATION from the
        /// reservation Date.
        /// </summary>
        private static string PublicWitnessingReservationsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (PublicWitnessingReservation _PWReservation in JWSchedulerDataObject.PublicWitnessingReservations.Where(x => x.ExpiryDate == DateTime.MinValue).ToList())
            {
                if (_PWReservation.Deleted) { _PWReservation.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA); }
                else { _PWReservation.ExpiryDate = _PWReservation.Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_WITNESSING_RESERVATION); }

                _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _PWReservation.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Clears the CategoryID of every maintenance task that points at a category not in
        /// MaintenanceTaskCategoriesList. A CategoryID of 0 or below means no category and is never
        /// checked.
        /// </summary>
        private static string MaintenanceTasksMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (MaintenanceTask _maintenanceTask in JWSchedulerDataObject.MaintenanceTasksList)
            {
                if (_maintenanceTask.CategoryID > 0)
                {
                    if (!JWSchedulerDataObject.MaintenanceTaskCategoriesList.Any(x => x.ID == _maintenanceTask.CategoryID))
                    {
                        _maintenanceTask.CategoryID = 0; _logData = _logData + " - Maintenance Tasks CategoryID exists, but Category missing or deleted. Clear CategoryID." + Environment.NewLine;
                    }
                }
            }

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on circuit overseer visit activities. Deleted ones count from
        /// now; the rest count DATA_EXPIRY_DAYS_CO_VISIT_ACTIVITY from the activity Date.
        /// </summary>
        private static string COVisitActivitiesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (COVisitActivity _activity in JWSchedulerDataObject.COVisitActivities.Where(x => x.ExpiryDate == DateTime.MinValue).ToList()) 
            { 
                if (_activity.Deleted) { _activity.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA); }
                else { _activity.ExpiryDate = _activity.Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_CO_VISIT_ACTIVITY); }

                _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _activity.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Repairs territories in three passes. Territories with Number 0 are deleted. The
        /// remaining territories get their historical last-completed date and their category and
        /// area references checked. Finally the self-assign flag is removed where settings forbid
        /// it or the territory is already out.
        /// </summary>
        private static string TerritoriesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            // HashSets are built once so the per-territory checks below are lookups rather than
            // repeated list scans.
            var _validTerritoryCategoryIDs = new HashSet<int>(JWSchedulerDataObject.TerritoryCategoriesList.Select(x => x.ID));
            var _validTerritoryAreaIDs = new HashSet<int>(JWSchedulerDataObject.TerritoryAreasList.Select(x => x.ID));
            // A territory counts as out when it has an assignment with DateAssigned set and
            // DateCompleted still null. The set is built before any deletion, but only surviving
            // territories are checked against it later.
            var _territoryIDsWithNotCompletedTerritoryAssignments = new HashSet<int>(JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.DateAssigned != null && x.DateCompleted == null).Select(x => x.TerritoryID));

            foreach (Territory _territory in JWSchedulerDataObject.TerritoriesList.Where(x => x.Number == 0).ToList())
            {
                _logData = _logData + " - Territory missing Territory Number, TerritoryID: " + _territory.ID + ". Remove." + Environment.NewLine;
                // Deleting inside this loop is possible because of the ToList snapshot. The next
                // loop then reads TerritoriesList again without these territories.
                JWSchedulerDataObject.DeleteTerritory(_territory.ID);
            }

            foreach (Territory _territory in JWSchedulerDataObject.TerritoriesList)
            {
                // Fix congregation territory historical last completed, if completed
                DateTime? _latestCompletedDate = JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.TerritoryID == _territory.ID && x.DateCompleted != null).DefaultIfEmpty().Aggregate((a, b) => a == null || (b != null && a.DateCompleted < b.DateCompleted) ? b : a)?.DateCompleted;
                // Only the calendar day is compared. The historical value is overwritten whenever
                // it is null or falls on any other day, earlier or later, than the latest
                // completed assignment.
                if (_latestCompletedDate != null) { var _completedDateUTC = _latestCompletedDate.Value; if (_territory.HistoricalLastCompleted == null || _territory.HistoricalLastCompleted.Value.Date != _completedDateUTC.Date) { _logData = _logData + " - Territory has been Completed, but missing Historical Last Completed Date. Setting Historical Last Completed: " + _completedDateUTC.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine; _territory.HistoricalLastCompleted = _completedDateUTC; } }

                // Fix Congregation Territories missing any Congregation Territory Categories, or are set to NULL (not allowed)
                if (!_validTerritoryCategoryIDs.Contains(_territory.CategoryID)) { _logData = _logData + " - Territory Category not found. Setting Category to 'No Category'. TerritoryID: " + _territory.ID + Environment.NewLine; _territory.CategoryID = 0; }

                // Fix Congregation Territories missing any Congregation Territory Areas, or are set to NULL (not allowed)
                if (!_validTerritoryAreaIDs.Contains(_territory.AreaID)) { _logData = _logData + " - Territory Area not found. Clearing Territory Area. TerritoryID: " + _territory.ID + Environment.NewLine; _territory.AreaID = 0; }
            }


            // Self-assign is removed when the app does not show territories or self-assign is set
            // to None. Otherwise it is removed when the territory is currently out. The first
            // reason is checked first, so each territory gets at most one log line.
            foreach (Territory _territory in JWSchedulerDataObject.TerritoriesList.Where(x => x.AllowSelfAssign == true))
            {
                if (!JWSchedulerDataObject.CongregationApp.AppShowTerritories || JWSchedulerDataObject.CongregationTerritory.AllowSelfAssignTerritoriesOption == AllowSelfAssignTerritoriesOptions.None) { _logData = _logData + " - Territory is set to Allow Self Assign, but Territory Settings do not allow this. Removing Self-Assign. TerritoryID: " + _territory.ID + Environment.NewLine; _territory.AllowSelfAssign = false; }
                else if (_territoryIDsWithNotCompletedTerritoryAssignments.Contains(_territory.ID)) { _logData = _logData + " - Territory is set to Allow Self Assign, but already assigned. Removing Self-Assign. TerritoryID: " + _territory.ID + Environment.NewLine; _territory.AllowSelfAssign = false; }
            }

            return _logData;
        }
        /// <summary>
        /// Clears the LanguageID of every territory address that names a language missing from
        /// CongregationTerritory.Languages. A LanguageID of 0 means no language and is kept.
        /// </summary>
        private static string TerritoryAddressesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            var _validLanguageIDs = JWSchedulerDataObject.CongregationTerritory.Languages.Select(x => x.ID).ToArray();

            foreach (TerritoryAddress _territoryAddress in JWSchedulerDataObject.TerritoryAddressesList.ToList())
            {
                if (_territoryAddress.LanguageID != 0 && !_validLanguageIDs.Contains(_territoryAddress.LanguageID)) { _logData = _logData + " - Territory Address has language, but Language missing or deleted. Clearing Language, ID: " + _territoryAddress.LanguageID + "." + Environment.NewLine; _territoryAddress.LanguageID = 0; }
            }

            return _logData;
        }
        /// <summary>
        /// Same language check as for addresses, applied to apartments within addresses.
        /// </summary>
        private static string TerritoryAddressApartmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            var _validLanguageIDs = JWSchedulerDataObject.CongregationTerritory.Languages.Select(x => x.ID).ToArray();

            foreach (TerritoryAddressApartment _territoryAddressApartment in JWSchedulerDataObject.TerritoryAddressApartmentsList.ToList())
            {
                if (_territoryAddressApartment.LanguageID != 0 && !_validLanguageIDs.Contains(_territoryAddressApartment.LanguageID)) { _logData = _logData + " - Territory Address Apartment has language, but Language missing or deleted. Clearing Language, ID: " + _territoryAddressApartment.LanguageID + "." + Environment.NewLine; _territoryAddressApartment.LanguageID = 0; }
            }

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on territory assignments, picking the first base that
        /// applies. Deleted ones count DATA_EXPIRY_DAYS_DELETED_DATA from now. Completed ones count
        /// from DateCompleted, assigned ones from DateAssigned, both through
        /// GetTerritoryAssignmentExpiryDate. One with neither date gets the current UTC time.
        /// </summary>
        private static string TerritoryAssignmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (TerritoryAssignment _territoryAssignment in JWSchedulerDataObject.TerritoryAssignments.Where(x => x.ExpiryDate == DateTime.MinValue).ToList())
            {
                if (_territoryAssignment.Deleted) { _territoryAssignment.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA); }
                else if (_territoryAssignment.DateCompleted.HasValue) { _territoryAssignment.ExpiryDate = HelperMethods.GetTerritoryAssignmentExpiryDate(_territoryAssignment.DateCompleted.Value); }
                else if (_territoryAssignment.DateAssigned.HasValue) { _territoryAssignment.ExpiryDate = HelperMethods.GetTerritoryAssignmentExpiryDate(_territoryAssignment.DateAssigned.Value); }
                else { _territoryAssignment.ExpiryDate = DateTime.UtcNow; }

                _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _territoryAssignment.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Fills degree coordinates for territory labels that still have only meter coordinates.
        /// The meter pair is reprojected with ThinkGeo through HelperMethods, and the result is
        /// stored as latitude and longitude degrees.
        /// </summary>
        private static string TerritoryLabelsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            try
            {
                foreach (TerritoryLabel _label in JWSchedulerDataObject.TerritoryLabelsList.ToList())
                {
                    // A label qualifies only when both meter values are non-zero and both degree
                    // values are exactly zero. A label with any degree value already set is left
                    // alone.
                    if (_label.LatitudeMeters != 0.0 && _label.LongitudeMeters != 0.0 && _label.LatitudeDegrees == 0.0 && _label.LongitudeDegrees == 0.0)
                    {
                        ThinkGeo.Core.PointShape _tempPoint = HelperMethods.ReprojectPointShapeMetersToDecimalDegrees(new ThinkGeo.Core.PointShape(_label.LatitudeMeters, _label.LongitudeMeters));

                        // The Y of the reprojected point becomes LatitudeDegrees and the X becomes
                        // LongitudeDegrees.
                        _label.LatitudeDegrees = _tempPoint.Y;
                        _label.LongitudeDegrees = _tempPoint.X;

                        _logData = _logData + " - Territory Label exists, but missing Latitude Degrees and Longitude Degrees. Adding." + Environment.NewLine;
                    }
                }
            }
            catch (FileLoadException ex)
            {
                // Windows SmartScreen/AppLocker/WDAC blocked the ThinkGeo DLL load.
                // Skip this maintenance step rather than crashing the whole data maintenance job.
                LogWriter.WriteErrorLog(String.Format("ThinkGeo blocked/unloadable. Skipping TerritoryLabelsMaintenance reprojection: {0}", ex));
                // Only FileLoadException is caught here. Any other exception from the reprojection
                // leaves this method and reaches PerformAutomaticDataMaintenance.
                _logData = _logData + " - Skipping Territory Label reprojection (ThinkGeo blocked by Windows policy)." + Environment.NewLine;
            }

            return _logData;
        }
        /// <summary>
        /// Fills missing expiry dates on user tasks. Deleted tasks count
        /// DATA_EXPIRY_DAYS_DELETED_DATA from their CompletedDate, or from now when there is none.
        /// Completed tasks count DATA_EXPIRY_DAYS_TASK_USER from CompletedDate. Open tasks count
        /// the same period from DueDate.
        /// </summary>
        private static string TasksUserMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string _logData = "";

            foreach (UserTask _userTask in JWSchedulerDataObject.TasksUser.Where(x => x.ExpiryDate == DateTime.MinValue).ToList())
            {
                if (_userTask.Deleted) { _userTask.ExpiryDate = (_userTask.CompletedDate ?? DateTime.UtcNow).AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA); }
                else if (_userTask.CompletedDate.HasValue) { _userTask.ExpiryDate = _userTask.CompletedDate.Value.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_TASK_USER); }
                else { _userTask.ExpiryDate = _userTask.DueDate.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_TASK_USER); }
              
                _logData = _logData + " - Missing Expiry Date. Setting Expiry Date: " + _userTask.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            return _logData;
        }

        /// <summary>
        /// Deletes several fixed log folders under local application data if they still exist. It
        /// then removes files older than LOCAL_LOG_FILES_MAX_DAYS from the program's current log
        /// folders.
        /// </summary>
        private static string FileMaintenance()
        {
            string _logData = "";

            // One try block covers all the steps, so a failure on any folder or file ends the rest
            // of this pass; the exception text goes to the error log.
            try
            {
                // Delete NWP App Logs Directory (if still there)
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\NWPAppLogs\\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\NWPAppLogs\\", true); }

                // Delete old Logs Directories (if still there)
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\Logs\\NWPAppLogs\\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\Logs\\NWPAppLogs\\", true); }
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\SharingLogs\\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\SharingLogs\\", true); }
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\Logs\\ErrorLogs\\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\Logs\\ErrorLogs\\", true); }
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\Logs\\EmailLogs\\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\NW Scheduler\\Logs\\EmailLogs\\", true); }

                // These are the live log folders, and only their files are aged out. Subfolders
                // and the folders themselves are kept.
                List<string> LOGFolders = new List<string>();
                LOGFolders.Add(ProgramConstants.ERROR_LOGS_FOLDER);
                LOGFolders.Add(ProgramConstants.DATA_ADD_UPDATE_DELETE_LOGS_FOLDER);
                LOGFolders.Add(ProgramConstants.DATA_EXPIRED_LOGS_FOLDER);
                LOGFolders.Add(ProgramConstants.DATA_MAINTENANCE_LOGS_FOLDER);
                LOGFolders.Add(ProgramConstants.EMAIL_LOGS_FOLDER);

                foreach (string folder in LOGFolders)
                {
                    if (Directory.Exists(folder))
                    {
                        foreach (string file in Directory.GetFiles(folder))
                        {
                            // Get file info to check last write time
                            FileInfo fileInfo = new FileInfo(file);

                            // Check if file is older than specified days
                            if (fileInfo.LastWriteTime.AddDays(ProgramConstants.LOCAL_LOG_FILES_MAX_DAYS) < DateTime.Now)
                            {
                                // Delete the file
                                fileInfo.Delete();
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteErrorLog(ex.ToString());
            }

            return _logData;
        }
    }
}
