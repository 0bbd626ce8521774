/*
 * Runs a one-pass repair and clean-up of the whole scheduler data set and is meant to be called
 * once when the program starts. PerformDataMaintenance calls each per-area routine in a fixed
 * sequence. Every routine edits the shared JWSchedulerDataObject in place and returns a text
 * fragment describing what it changed, or an empty string. Non-empty fragments are joined under
 * section headings and written through LogWriter as one timestamped entry. The sequence matters
 * because later routines check references against lists that earlier routines have already
 * repaired or trimmed: circuits before speaker congregations, persons before their dependent
 * records, and territories before their addresses, apartments, assignments and labels.
 * FileMaintenance runs last and works only on log folders on disk, not on the data object.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using System.Windows.Forms;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// 
    /// This class is used to clean up data when the program starts
    /// 
    /// </summary>
    static class DataCleaner
    {

        #region Methods

        /// <summary>
        /// 
        /// Performs data maintenance and data clean-up of objects that have expired, older than a year old or old data/structure
        /// and performs automatic data updates to new year or upcoming events
        /// 
        /// </summary>
        internal static void PerformDataMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Collects the whole run's log. It stays empty when no routine reports a change, and
            // in that case nothing is written at all.
            string dataMaintenanceLog = string.Empty;
            // Reused for each routine's result. A null, empty or whitespace-only result adds no
            // heading, so the log lists only the areas where something changed.
            string dataMaintenanceLogPart;

            // Congregation settings go first so that the year roll-over, the token expiry and the
            // one-shot attendance switch are settled before any later routine reads the
            // congregation record.
            dataMaintenanceLogPart = DataCleaner.CongregationMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Congregation Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.CongregationAppMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Congregation App Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.CongregationFieldSerivceReportsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Congregation Field Serivce Reports Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            // Name repairs for field service groups, other groups, families and circuits run
            // before the routines that look these lists up by ID.
            dataMaintenanceLogPart = DataCleaner.FieldServiceGroupsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Field Service Groups Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.OtherGroupsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Other Groups Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.FamiliesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Families Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            // Circuits are repaired before Public Speaker Congregations. That routine resets the
            // circuit link of any speaker congregation whose CircuitID is not found in
            // CircuitsList.
            dataMaintenanceLogPart = DataCleaner.CircuitsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Circuits Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.CircuitsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Circuits Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            // Public Speaker Congregations must run before Public Speakers. A speaker whose
            // CongregationID does not match an entry in PublicSpeakerCongregationsList is deleted,
            // and that check sees the list as this routine left it.
            dataMaintenanceLogPart = DataCleaner.PublicSpeakerCongregationsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Public Speaker Congregations Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.PublicSpeakersMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Public Speakers Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            // Requests are converted after speakers and before AssignmentsMaintenance. The
            // confirmed-request check inside only reports a missing assignment; it neither creates
            // nor removes one.
            dataMaintenanceLogPart = DataCleaner.PublicSpeakerRequestsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Public Speaker Requests Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.MeetingAttendanceMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Meeting Attendance Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;

            // Persons are handled before unavailable periods, emergency contacts and publisher
            // reports. Those three routines build their lists of valid person IDs after this step
            // has deleted blank-named persons and filled in missing publisher reports.
            dataMaintenanceLogPart = DataCleaner.PersonsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Persons Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.UnavailablePeriodsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Unavailable Periods Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.EmergencyContactsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Emergency Contacts Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.PublisherReportsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Publisher Reports Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            // CLM schedules and CLM assignments are processed before the circuit overseer routine,
            // which deletes CLM assignments and edits a CLM schedule for the visit week.
            dataMaintenanceLogPart = DataCleaner.CLMSchedulesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "CLM Schedules Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.CLMAssignmentsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "CLM Assignments Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.WeekendMeetingSchedulesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Weekend Meeting Schedules Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            // Assignments are cleaned before COVisitActivitiesMaintenance, which deletes and adds
            // assignments for an upcoming visit weekend. The talk it adds is therefore not
            // re-examined by the duplicate checks in this run.
            dataMaintenanceLogPart = DataCleaner.AssignmentsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Assignments Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.DutiesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Duties Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.FieldServiceLocationsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Field Service Locations Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.FieldServiceMeetingsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Field Service Meetings Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.PublicWitnessingReservationsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Public Witnessing Reservations Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.MaintenanceTasksMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Maintenance Tasks Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.COVisitActivitiesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Circuit Overseer Visit Activities Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            // Territories run before addresses, apartments, assignments and labels. Each of those
            // routines takes its snapshot of territory IDs at its start, after territories without
            // a number have been deleted here.
            dataMaintenanceLogPart = DataCleaner.TerritoriesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Territories Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.TerritoryAddressesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Territory Addresses Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.TerritoryAddressApartmentsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Territory Address Apartments Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.TerritoryAssignmentsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Territory Assignments Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.TerritoryCategoriesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Territory Categories Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.TerritoryLabelsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Territory Labels Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.TasksUserMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Tasks User Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;
            dataMaintenanceLogPart = DataCleaner.TasksAutomaticMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "Tasks Automatic Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;

            // FileMaintenance takes no data object. It works only on log folders and files on
            // disk, and it catches its own exceptions.
            dataMaintenanceLogPart = DataCleaner.FileMaintenance();
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLogPart)) dataMaintenanceLog += "File Maintenance" + Environment.NewLine + dataMaintenanceLogPart + Environment.NewLine;

            // When every routine returned an empty or whitespace string, the whole entry is
            // skipped, so a run with no changes leaves no trace in the maintenance log.
            if (!string.IsNullOrWhiteSpace(dataMaintenanceLog))
            {
                // The header holds the local date as yyyy-MM-dd, the local time as HH:mm:ss and
                // the upper-cased DataMaintenance text from ProgramUI, then a line break. For
                // example, a run at 14:05:09 produces a first line ending in "14:05:09 " followed
                // by that text, and the sections come after it.
                dataMaintenanceLog = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") +
                                     " " + JWSchedulerDataObject.ProgramUI.DataMaintenance.ToUpper() + Environment.NewLine + dataMaintenanceLog;

                // The entry is written in one call after all routines have finished. An exception
                // from any routine other than FileMaintenance propagates out of this method before
                // this point, and nothing is logged.
                LogWriter.WriteDataMaintenanceLog(dataMaintenanceLog);
            }
            
        }

        /// <summary>
        /// 
        /// Maintains Congregation settings and details
        /// 
        /// </summary>
        internal static string CongregationMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Handles the yearly roll-over of meeting day and time, the age of the sharing
            // verification token, and a one-shot switch for online meeting attendance. Only the
            // roll-over and the token clearing write log lines.
            string dataMaintenanceLogPartCongregationMaintenance = string.Empty;

            // Set new year if null (for update purposes)
            if (JWSchedulerDataObject.Congregation.NextYear == 0)
            {
                // A zero NextYear is treated as unset. It becomes the year after the current one
                // without copying any meeting values, so the next roll-over happens when the
                // calendar reaches that year.
                JWSchedulerDataObject.Congregation.NextYear = DateTime.Now.Year + 1;
                dataMaintenanceLogPartCongregationMaintenance += " - Setting Next Year: " + (DateTime.Now.Year + 1).ToString() + Environment.NewLine;
            }
            else if (JWSchedulerDataObject.Congregation.NextYear == DateTime.Now.Year)
            {
                // Reaching this branch means the calendar year has caught up with the stored
                // NextYear, for example a value stored as one year ahead on an earlier run that
                // now equals DateTime.Now.Year. NextYear moves ahead one year. A stored year two
                // or more behind matches neither branch and is left unchanged.
                JWSchedulerDataObject.Congregation.NextYear = DateTime.Now.Year + 1;

                // These four assignments replace the current midweek and weekend day and time with
                // the values entered for the coming year. The NextYear fields themselves are not
                // changed, so they keep the same values until the user edits them.
                JWSchedulerDataObject.Congregation.MidweekMeetingDay = JWSchedulerDataObject.Congregation.MidweekMeetingDayNextYear;
                JWSchedulerDataObject.Congregation.MidweekMeetingTime = JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear;
                JWSchedulerDataObject.Congregation.WeekendMeetingDay = JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear;
                JWSchedulerDataObject.Congregation.WeekendMeetingTime = JWSchedulerDataObject.Congregation.WeekendMeetingTimeNextYear;

                dataMaintenanceLogPartCongregationMaintenance += " - Updating Meeting Day and Time (for the new year)" + Environment.NewLine;
            }

            // Set Verification Token Refreshed Date
            if (JWSchedulerDataObject.Settings.VerificationTokenRefreshed == default)
            {
                // A default refresh date means the clock was never started. It is set to the
                // current UTC time, the expiry test is skipped for this run, and nothing is
                // logged.
                JWSchedulerDataObject.Settings.VerificationTokenRefreshed = DateTime.UtcNow;
            }
            else if (JWSchedulerDataObject.Congregation.SharingPersonsMustReVerifyPeriod > 0 &&
                     !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.VerificationToken))
            {
                // if the period expired, delete token and prompt user to get new one
                if (JWSchedulerDataObject.Settings.VerificationTokenRefreshed.AddMonths(JWSchedulerDataObject.Congregation.SharingPersonsMustReVerifyPeriod) < DateTime.UtcNow)
                {
                    // The token is cleared when the refresh date plus the re-verify period in
                    // months lies in the past. For example, with a period of 3, a check made 3
                    // months and one day after the refresh clears it. The refresh date stays as it
                    // is; because the token is now empty, the outer test is false on later runs.
                    JWSchedulerDataObject.Settings.VerificationToken = "";
                    dataMaintenanceLogPartCongregationMaintenance += " - Clearing Congregation Sharing Verification Token, Token has expired." + Environment.NewLine;
                }
            }

            // DisableOnlineMeetingAttendance acts as a one-shot request. When it is set,
            // ShowMeetingAttendanceOnline is turned off and the request flag resets itself, so
            // later runs leave the show flag alone. This change is not logged.
            if (JWSchedulerDataObject.Congregation.DisableOnlineMeetingAttendance)
            {
                JWSchedulerDataObject.Congregation.ShowMeetingAttendanceOnline = false;
                JWSchedulerDataObject.Congregation.DisableOnlineMeetingAttendance = false;
            }

            // The fragment holds the NextYear setup or roll-over line and the token clearing line.
            // Setting the token refresh date for the first time adds nothing.
            return dataMaintenanceLogPartCongregationMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Congregation App settings and details
        /// 
        /// </summary>
        internal static string CongregationAppMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Turns off two territory features for any program status other than FreeTrial or
            // CongregationGold. Each setting is checked and logged separately, and settings that
            // are already off produce no line.
            string dataMaintenanceLogPartCongregationAppMaintenance = string.Empty;

            if (JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption > 0 &&
                JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold)
            {
                // Zero is the disabled value. Any positive option is reset to it, whichever option
                // was chosen.
                JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption = 0;
                dataMaintenanceLogPartCongregationAppMaintenance += " - Disabling Allow Self Assign Territories. Gold Registration not found." + Environment.NewLine;
            }

            if (JWSchedulerDataObject.CongregationApp.ShowTerritoryWorkingNotes &&
                JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold)
            {
                JWSchedulerDataObject.CongregationApp.ShowTerritoryWorkingNotes = false;
                dataMaintenanceLogPartCongregationAppMaintenance += " - Disabling Show Territorg Working Notes. Gold Registration not found." + Environment.NewLine;
            }

            return dataMaintenanceLogPartCongregationAppMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Field Service Reports list
        /// 
        /// </summary>
        internal static string CongregationFieldSerivceReportsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Gives every congregation field service report an expiry date and makes sure one
            // report exists for each month from the record-keeping start date up to the present.
            string dataMaintenanceLogPartCongregationFieldSerivceReportsMaintenance = string.Empty;

            // Add Expiry Date if missing
            foreach (CongregationFieldServiceReport i in (from x in JWSchedulerDataObject.CongregationFieldServiceReports where x.ExpiryDate == DateTime.MinValue select x))
            {
                // Only MinValue counts as missing. The expiry is derived from the report's own
                // Date through GetFieldServiceReportExpiryDate, the same helper used for the new
                // reports below, so repaired and new reports follow one rule.
                i.ExpiryDate = HelperMethods.GetFieldServiceReportExpiryDate(i.Date);

                dataMaintenanceLogPartCongregationFieldSerivceReportsMaintenance += " - Missing Expiry Date. Date: " + i.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) +
                    ", new Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            // Steps one month at a time from PUBLISHER_RECORD_KEEP_START_DATE while the step is
            // before one month from now, so the current month is included. Each step keeps the
            // start date's day of month. If that day is the 1st and today is the 15th, the 1st of
            // next month is also before the bound, so next month's report is created too.
            for (DateTime month = ProgramConstants.PUBLISHER_RECORD_KEEP_START_DATE; month < DateTime.Now.AddMonths(1); month = month.AddMonths(1))
            {
                // Reports are matched by calendar date only. A stored report with a time part on
                // the same day still counts, but a report on a different day of the same month
                // does not.
                if (!JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date == month.Date))
                {
                    CongregationFieldServiceReport report = new CongregationFieldServiceReport()
                    {
                        Date = month,
                        ExpiryDate = HelperMethods.GetFieldServiceReportExpiryDate(month)
                    };

                    // The new report carries only its Date and ExpiryDate; every other property
                    // keeps what the constructor gives it. It is added through the data object
                    // rather than straight into the list.
                    JWSchedulerDataObject.AddUpdateCongregationFieldServiceReport(report, false);

                    dataMaintenanceLogPartCongregationFieldSerivceReportsMaintenance += " - Creating new empty Congregation Field Service Report: " + month.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return dataMaintenanceLogPartCongregationFieldSerivceReportsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Field Service Groups list
        /// 
        /// </summary>
        internal static string FieldServiceGroupsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Every field service group whose Name is null, empty or whitespace has its Name set
            // to an empty string, and one line is logged per group.
            string dataMaintenanceLogPartFieldServiceGroupsMaintenance = string.Empty;

            foreach (FieldServiceGroup i in (from x in JWSchedulerDataObject.FieldServiceGroupsList where String.IsNullOrWhiteSpace(x.Name) select x))
            {
                i.Name = "";

                dataMaintenanceLogPartFieldServiceGroupsMaintenance += " - Missing Name. Adding <NAME>" + Environment.NewLine;
            }

            return dataMaintenanceLogPartFieldServiceGroupsMaintenance;
        }


        /// <summary>
        /// 
        /// Maintains Language Groups and Other Congregations list
        /// 
        /// </summary>
        internal static string OtherGroupsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Gives unnamed groups a placeholder name, and turns off their meetings when the
            // program status is not FreeTrial, CongregationSilver or CongregationGold.
            string dataMaintenanceLogPartLanguageGroupsMaintenance = string.Empty;

            foreach (OtherGroup i in JWSchedulerDataObject.OtherGroupsList)
            {
                if (String.IsNullOrWhiteSpace(i.Name))
                {
                    // The placeholder is set before the status check so that the disabling message
                    // below has a name to print.
                    i.Name = "<NAME>";

                    dataMaintenanceLogPartLanguageGroupsMaintenance += " - Missing Name. Adding <NAME>" + Environment.NewLine;
                }

                if (i.HasMidweekMeeting || i.HasWeekendMeeting)
                {
                    // Groups with neither meeting skip the status test. For the others, both
                    // meeting flags are cleared together even if only one was set, and the log
                    // line ends with the ProgramUI text about the Silver-or-Gold feature.
                    if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                        JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationSilver &&
                        JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold)
                    {
                        i.HasMidweekMeeting = i.HasWeekendMeeting = false;

                        dataMaintenanceLogPartLanguageGroupsMaintenance += " - Disabling Language Group Meetings: " +
                            i.Name + ". " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationSilverOrGold + Environment.NewLine;
                    }
                }
            }

            return dataMaintenanceLogPartLanguageGroupsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Families list
        /// 
        /// </summary>
        internal static string FamiliesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Every family whose Name is null, empty or whitespace has its Name set to an empty
            // string, and one line is logged per family.
            string dataMaintenanceLogPartFamiliesMaintenance = string.Empty;

            foreach (Family i in (from x in JWSchedulerDataObject.FamiliesList where String.IsNullOrWhiteSpace(x.Name) select x))
            {
                i.Name = "";

                dataMaintenanceLogPartFamiliesMaintenance += " - Missing Name. Adding <NAME>" + Environment.NewLine;
            }

            return dataMaintenanceLogPartFamiliesMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Circuits list
        /// 
        /// </summary>
        internal static string CircuitsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Every circuit whose Name is null, empty or whitespace has its Name set to an empty
            // string, and one line is logged per circuit.
            string dataMaintenanceLogPartCircuitsMaintenance = string.Empty;

            foreach (Circuit i in (from x in JWSchedulerDataObject.CircuitsList where String.IsNullOrWhiteSpace(x.Name) select x))
            {
                i.Name = "";

                dataMaintenanceLogPartCircuitsMaintenance += " - Missing Name. Adding <NAME>" + Environment.NewLine;
            }

            return dataMaintenanceLogPartCircuitsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Public Speaker Congregations list
        /// 
        /// </summary>
        internal static string PublicSpeakerCongregationsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Walks PublicSpeakerCongregationsList. Any entry that shares the home congregation's
            // ID is deleted, and the circuit link, name and next-year meeting values are repaired
            // on the rest.
            string dataMaintenanceLogPartPSCongregationsMaintenance = string.Empty;

            foreach (PublicSpeakerCongregation congregation in JWSchedulerDataObject.PublicSpeakerCongregationsList)
            {
                // Remove duplicates of my own congregation
                if (congregation.ID == JWSchedulerDataObject.Congregation.ID)
                {
                    dataMaintenanceLogPartPSCongregationsMaintenance += " - Duplicate My Congregation found. Removing." + Environment.NewLine;

                    // The entry is deleted by ID, and none of the repairs in the else branch are
                    // applied to it.
                    JWSchedulerDataObject.DeletePublicSpeakerCongregation(congregation.ID);
                }
                else
                {
                    // Record exists, but Circuit was deleted, set CircuitID 0000-0000
                    if (String.IsNullOrWhiteSpace(congregation.CircuitID))
                    {
                        congregation.CircuitName = "";
                        // An empty circuit link and a link to a circuit missing from CircuitsList
                        // end the same way: CircuitName is cleared and CircuitID is set to
                        // 0000-0000. The two cases differ only in their log text.
                        congregation.CircuitID = "0000-0000";

                        dataMaintenanceLogPartPSCongregationsMaintenance += " - Circuit ID missing: " +
                            congregation.Name + ". Setting CircuitID to 0000-0000." + Environment.NewLine;
                    }
                    else if (!JWSchedulerDataObject.CircuitsList.Any(x => x.ID == congregation.CircuitID &&
                                                                          congregation.CircuitID != "0000-0000"))
                    {
                        congregation.CircuitName = "";
                        congregation.CircuitID = "0000-0000";

                        dataMaintenanceLogPartPSCongregationsMaintenance += " - Circuit missing or deleted: " +
                            congregation.Name + ". Setting CircuitID to 0000-0000." + Environment.NewLine;
                    }

                    if (String.IsNullOrWhiteSpace(congregation.Name))
                    {
                        // Only a blank name is replaced. The placeholder is set after the circuit
                        // lines above, so those lines print the name as it was.
                        congregation.Name = "<NAME>";

                        dataMaintenanceLogPartPSCongregationsMaintenance += " - Missing Name. Adding <NAME>" + Environment.NewLine; ;
                    }

                    // Update Next Year
                    if (congregation.NextYear != DateTime.Now.Year + 1)
                    {
                        // Unlike the home congregation, which rolls over only when NextYear equals
                        // the current year, any value other than next year triggers this branch,
                        // including zero or a year long past. Only the weekend day and time are
                        // copied over.
                        congregation.NextYear = DateTime.Now.Year + 1;
                        congregation.WeekendMeetingDay = congregation.WeekendMeetingDayNextYear;
                        congregation.WeekendMeetingTime = congregation.WeekendMeetingTimeNextYear;

                        dataMaintenanceLogPartPSCongregationsMaintenance += " - Updating Meeting Day and Time (for the new year): " +
                            congregation.Name + Environment.NewLine; ;
                    }
                }
            }

            return dataMaintenanceLogPartPSCongregationsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Public Speakers list
        /// 
        /// </summary>
        internal static string PublicSpeakersMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Deletes any public speaker whose CongregationID is empty or not found in
            // PublicSpeakerCongregationsList, and gives a speaker with no name a placeholder first
            // name.
            string dataMaintenanceLogPartPublicSpeakersMaintenance = string.Empty;

            foreach (Person publicSpeaker in JWSchedulerDataObject.PublicSpeakersList)
            {
                // This runs after PublicSpeakerCongregationsMaintenance, so the lookup uses the
                // congregation list as that routine left it, including its deletion of the
                // home-congregation duplicate.
                if (String.IsNullOrWhiteSpace(publicSpeaker.CongregationID) ||
                    !JWSchedulerDataObject.PublicSpeakerCongregationsList.Any(x => x.ID == publicSpeaker.CongregationID))
                {
                    dataMaintenanceLogPartPublicSpeakersMaintenance += " - Congregation missing or deleted. Removing Public Speaker: " +
                        publicSpeaker.FirstName + Environment.NewLine;

                    JWSchedulerDataObject.DeletePublicSpeaker(publicSpeaker.ID);
                }

                // The placeholder is set only when both first and last name are blank. A speaker
                // with just a last name is left as is.
                if (String.IsNullOrWhiteSpace(publicSpeaker.FirstName) && String.IsNullOrWhiteSpace(publicSpeaker.LastName))
                {
                    publicSpeaker.FirstName = "<NAME>";

                    dataMaintenanceLogPartPublicSpeakersMaintenance += " - Missing Name. Adding <NAME>" + Environment.NewLine;
                }
            }

            return dataMaintenanceLogPartPublicSpeakersMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Public Speaker Requests list
        /// 
        /// </summary>
        internal static string PublicSpeakerRequestsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Converts requests stored in the older single-date, single-speaker format into the
            // list-based format. It also fills in missing expiry dates and reports confirmed
            // requests that have no matching assignment.
            string dataMaintenanceLogPartPublicSpeakerRequestsMaintenance = string.Empty;

            foreach (PublicSpeakerRequest request in JWSchedulerDataObject.PublicSpeakerRequestsList)
            {
                // Tracks whether any of the format conversions below touched this request, so at
                // most one conversion line is logged per request.
                bool updatedRequest = false;

                // update request views with new data/status format
                if (request.DateRequested != DateTime.MinValue)
                {
                    // A DateRequested that is not MinValue marks the old format. The date is moved
                    // back two days and passed to GetNextWeekday with Saturday, and the result is
                    // added to RequestedDates. The old field is then reset to MinValue so the
                    // conversion does not repeat.
                    var newDateRequested = HelperMethods.GetNextWeekday(request.DateRequested.AddDays(-2), DayOfWeek.Saturday);

                    request.RequestedDates.Add(newDateRequested);

                    request.DateRequested = DateTime.MinValue;

                    updatedRequest = true;
                }

                // Each old Status maps to one RequestStatus: Approved to Confirmed, Denied to
                // RepliedNoApprovals, Requested to NewRequest and Cancelled to Cancelled. Status
                // is then set to NotRequested, which matches none of these branches, so the
                // mapping runs only once per request.
                if (request.Status == PublicSpeakerRequestStatus.Approved)
                {
                    request.RequestStatus = PublicSpeakerRequestStatuses.Confirmed;
                    request.Status = PublicSpeakerRequestStatus.NotRequested;

                    updatedRequest = true;
                }
                else if (request.Status == PublicSpeakerRequestStatus.Denied)
                {
                    request.RequestStatus = PublicSpeakerRequestStatuses.RepliedNoApprovals;
                    request.Status = PublicSpeakerRequestStatus.NotRequested;
                    // Denied and Cancelled requests also get a fresh expiry of now plus
                    // DATA_EXPIRY_PUBLIC_SPEAKER_REQUEST months. That keeps them out of the
                    // missing-expiry fill-in further down.
                    request.ExpiryDate = DateTime.Now.AddMonths(ProgramConstants.DATA_EXPIRY_PUBLIC_SPEAKER_REQUEST);

                    updatedRequest = true;
                }
                else if (request.Status == PublicSpeakerRequestStatus.Requested)
                {
                    request.RequestStatus = PublicSpeakerRequestStatuses.NewRequest;
                    request.Status = PublicSpeakerRequestStatus.NotRequested;

                    updatedRequest = true;
                }
                else if (request.Status == PublicSpeakerRequestStatus.Cancelled)
                {
                    request.RequestStatus = PublicSpeakerRequestStatuses.Cancelled;
                    request.Status = PublicSpeakerRequestStatus.NotRequested;
                    request.ExpiryDate = DateTime.Now.AddMonths(ProgramConstants.DATA_EXPIRY_PUBLIC_SPEAKER_REQUEST);

                    updatedRequest = true;
                }


                if (!String.IsNullOrWhiteSpace(request.SpeakerID))
                {
                    // A non-blank SpeakerID marks the old single-speaker fields. They become one
                    // speaker-and-outline pair holding that speaker and a one-element outline
                    // collection with the old OutlineNumber.
                    request.RequestedSpeakersAndOutlines.Add(new PublicSpeakerRequestSpeakerAndOutlinePair()
                    {
                        SpeakerID = request.SpeakerID,
                        Outlines = new System.Collections.ObjectModel.ObservableCollection<int>() { request.OutlineNumber }
                    });

                    // This test sees the RequestStatus set just above, so a request converted from
                    // Approved in this same run also gets its approval entry. The approval takes
                    // the first entry of RequestedDates, or the default DateTime if that list is
                    // empty.
                    if (request.RequestStatus == PublicSpeakerRequestStatuses.Confirmed)
                    {
                        request.PublicSpeakerRequestApprovals.Add(new PublicSpeakerRequestApproval()
                        {
                            Date =  request.RequestedDates.FirstOrDefault(),
                            Outline = request.OutlineNumber,
                            SpeakerID = request.SpeakerID,
                            Status = PublicSpeakerRequestApprovalStatuses.Confirmed
                        });
                    }

                    // Clearing SpeakerID, PersonID and OutlineNumber stops the pair and the
                    // approval from being added again on the next start.
                    request.SpeakerID = "";
                    request.PersonID = 0;
                    request.OutlineNumber = 0;

                    updatedRequest = true;
                }

                if (updatedRequest)
                {
                    // The log line shows RequestStatus after the conversion, not the old Status
                    // value.
                    dataMaintenanceLogPartPublicSpeakerRequestsMaintenance += " - Updating Request to new data format. Request Status: " + request.RequestStatus.ToString() + Environment.NewLine;
                }

                // Add Expiry Date if missing
                if (request.ExpiryDate == DateTime.MinValue)
                {
                    // For a request that still lacks an expiry, the earliest requested date plus
                    // DATA_EXPIRY_PUBLIC_SPEAKER_REQUEST months is used; with no requested dates,
                    // now plus the same number of months. For example, with that constant at 12
                    // and requested dates in March and May, the expiry falls in March of the
                    // following year.
                    if (request.RequestedDates.Count > 0)
                    {
                        request.ExpiryDate = request.RequestedDates.OrderBy(x => x).FirstOrDefault().AddMonths(ProgramConstants.DATA_EXPIRY_PUBLIC_SPEAKER_REQUEST);
                    }
                    else
                    {
                        request.ExpiryDate = DateTime.Now.AddMonths(ProgramConstants.DATA_EXPIRY_PUBLIC_SPEAKER_REQUEST);
                    }

                    dataMaintenanceLogPartPublicSpeakerRequestsMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + request.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }


                // Check Request and Public Talk exists
                if (request.RequestStatus == PublicSpeakerRequestStatuses.Confirmed ||
                    request.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated)
                {
                    // Only Confirmed or ConfirmedUpdated requests are checked. When no assignment
                    // carries this request's ID, the log asks the user to refresh requests and the
                    // data is left unchanged.
                    if (!JWSchedulerDataObject.AssignmentsList.Any(x => x.RequestID == request.ID))
                    {
                        dataMaintenanceLogPartPublicSpeakerRequestsMaintenance += " - Confirmed Request, but Public Talk Assignment missing or deleted. RequestID: " + 
                            request.ID.ToString() + ". Please click Refresh Requests." + Environment.NewLine;
                    }
                }
            }

            return dataMaintenanceLogPartPublicSpeakerRequestsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Meeting Attendance Records
        /// 
        /// </summary>
        internal static string MeetingAttendanceMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Sets missing expiry dates, expires records whose language group no longer exists,
            // and creates empty records so that every language group has one record per month for
            // the last 36 months.
            string dataMaintenanceLogPartMeetingAttendanceMaintenance = string.Empty;

            foreach (MeetingAttendanceRecord i in JWSchedulerDataObject.MeetingAttendanceRecords)
            {
                // Add Expiry Date if missing
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    // The expiry is the record's Date plus DATA_EXPIRY_MEETING_ATTENDANCE_RECORDS
                    // months.
                    i.ExpiryDate = i.Date.AddMonths(ProgramConstants.DATA_EXPIRY_MEETING_ATTENDANCE_RECORDS);

                    dataMaintenanceLogPartMeetingAttendanceMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }


                // Remove missing language groups
                if (!JWSchedulerDataObject.LanguageGroupsAll.Any(x => x.ID == i.LanguageGroupID))
                {
                    // A record whose LanguageGroupID is not in LanguageGroupsAll is not deleted
                    // here. Its ExpiryDate is set to the current UTC time, overwriting any value
                    // set in the step above.
                    i.ExpiryDate = DateTime.UtcNow;

                    dataMaintenanceLogPartMeetingAttendanceMaintenance += " - Meeting Attendance exists, but Language Group missing or deleted. Removing. Language Group ID: " + i.LanguageGroupID.ToString() + Environment.NewLine;
                }
            }


            // Add new Empty Records
            foreach (var languageGroup in JWSchedulerDataObject.LanguageGroupsAll)
            {
                // Counts month offsets from 35 down to 0, which covers 36 months ending with the
                // current one, oldest first. Each date is the first day of that month in UTC; for
                // example, offset 2 in May gives the 1st of March.
                for (int month = 35; month > -1; month--)
                {
                    DateTime date = new DateTime(DateTime.UtcNow.AddMonths(-month).Year, DateTime.UtcNow.AddMonths(-month).Month, 1);

                    // A record counts as present when one matches both the calendar date and the
                    // language group. Only missing month-and-group pairs are created, so once the
                    // 36 months are filled a run adds nothing.
                    if (!JWSchedulerDataObject.MeetingAttendanceRecords.Any(x => x.Date.Date == date.Date && x.LanguageGroupID == languageGroup.ID))
                    {
                        // New records expire at their month start plus the same constant used
                        // above, so created and repaired records expire alike.
                        JWSchedulerDataObject.AddUpdateMeetingAttendanceRecord(new MeetingAttendanceRecord()
                        {
                            Date = date,
                            ExpiryDate = date.AddMonths(ProgramConstants.DATA_EXPIRY_MEETING_ATTENDANCE_RECORDS),
                            LanguageGroupID = languageGroup.ID
                        }, false);

                        dataMaintenanceLogPartMeetingAttendanceMaintenance += " - Creating new empty Meeting Attendance. Date: " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + 
                            ", Language Group ID: " + languageGroup.ID.ToString() + Environment.NewLine;
                    }
                }
            }

            return dataMaintenanceLogPartMeetingAttendanceMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Persons list
        /// 
        /// </summary>
        internal static string PersonsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Fixes expiry dates for moved and non-moved persons, forces the home congregation ID,
            // drops broken family links, deletes persons with no name, and has the data object
            // create missing publisher reports for everyone else.
            string dataMaintenanceLogPartPersonsMaintenance = string.Empty;

            foreach (Person person in JWSchedulerDataObject.PersonsList)
            {
                //set expiry Date for moved persons
                if (person.Moved)
                {
                    if (person.MovedDate != null)
                    {
                        // A set MovedDate is turned into an ExpiryDate six months later and then
                        // cleared, so it is used only once. For example, a move on the 10th of one
                        // month gives an expiry on the 10th six months later.
                        person.ExpiryDate = person.MovedDate.Value.AddMonths(6);

                        person.MovedDate = null;
                        dataMaintenanceLogPartPersonsMaintenance += " - Person Moved, but missing Expiry Date. Setting Expiry Date: " + person.ExpiryDate.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    }

                    if ((person.ExpiryDate == null || person.ExpiryDate == DateTime.MinValue))
                    {
                        // A moved person who still has no expiry (null or MinValue) gets one three
                        // months from now. After the MovedDate step above, this fires only when
                        // MovedDate was null.
                        person.ExpiryDate = DateTime.Now.AddMonths(3);
                        dataMaintenanceLogPartPersonsMaintenance += " - Person Moved, but missing Expiry Date. Setting Expiry Date: " + person.ExpiryDate.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    }
                }
                else
                {
                    // fix expiry date added to only move older records
                    if (person.ExpiryDate != null)
                    {
                        // Persons who are not marked as moved keep no expiry date. Any value
                        // present is removed and logged.
                        person.ExpiryDate = null;
                        dataMaintenanceLogPartPersonsMaintenance += " - Person Not Moved, but has Expiry Date. Remove Expiry Date" + Environment.NewLine;
                    }
                }

                // this person is from a sharing publisher (csv) and they don't have a congregation id, assign it to their congregation
                if (person.CongregationID != JWSchedulerDataObject.Congregation.ID)
                {
                    // Every person in PersonsList is given the home congregation ID whenever it
                    // differs, not only when it is empty.
                    person.CongregationID = JWSchedulerDataObject.Congregation.ID;
                    dataMaintenanceLogPartPersonsMaintenance += " - Person Congregation ID missing. Setting Congregation ID." + Environment.NewLine;
                }

                // Family ID AND missing or deleted
                if (person.FamilyID > 0 && !JWSchedulerDataObject.FamiliesList.Any(x => x.ID == person.FamilyID))
                {
                    // A FamilyID of zero means no family and is not checked. A positive ID with no
                    // matching family is reset to 0, and FamilyName is cleared.
                    person.FamilyID = 0;
                    person.FamilyName = "";

                    dataMaintenanceLogPartPersonsMaintenance += " - Person has Family ID, but Family missing or deleted. Removing Family ID." + Environment.NewLine;
                }

                // NAME IS BLANK
                if (String.IsNullOrWhiteSpace(person.FullName))
                {
                    dataMaintenanceLogPartPersonsMaintenance += " - Person Name is blank, PersonID: " + person.PersonID.ToString() + ". Remove." + Environment.NewLine;

                    // Persons whose FullName is null, empty or whitespace are deleted by ID with
                    // the flag set to true. Only the persons who remain reach
                    // CreateMissingPublisherReports.
                    JWSchedulerDataObject.DeletePerson(person.ID, true);
                }
                else
                {
                    JWSchedulerDataObject.CreateMissingPublisherReports(person);
                }
            }


            return dataMaintenanceLogPartPersonsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Unavailable Periods list
        /// 
        /// </summary>
        internal static string UnavailablePeriodsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Fills in missing expiry dates, then removes unavailable periods whose person is not
            // in PersonsListHere and periods of any type other than Unavailable.
            string dataMaintenanceLogPartUnavailablePeriodsMaintenance = string.Empty;
            // This routine matches on the string ID, while the emergency contact and publisher
            // report routines match on the integer PersonID.
            string[] personIDs = JWSchedulerDataObject.PersonsListHere.Select(x => x.ID).ToArray();

            foreach (UnavailablePeriod i in JWSchedulerDataObject.UnavailablePeriodsList)
            {
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    // The expiry is the period's ToDate plus DATA_EXPIRY_UNAVAILABLE_PERIOD_DAYS,
                    // counted in days rather than months.
                    i.ExpiryDate = i.ToDate.AddDays(ProgramConstants.DATA_EXPIRY_UNAVAILABLE_PERIOD_DAYS);

                    dataMaintenanceLogPartUnavailablePeriodsMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                // unavailable period person is missing, compare using Person ID, since the period might still be selected
                // and the Person dropdown might still reference this deleted period/person
                if (!personIDs.Contains(i.PersonID))
                {
                    dataMaintenanceLogPartUnavailablePeriodsMaintenance += " - Unavailable Period exists, but Person missing, moved or deleted. Removing." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteUnavailablePeriod(i.ID);
                }
                else
                {
                    // The type is checked only for periods whose person exists. Any type other
                    // than Unavailable is deleted.
                    if (i.Type != UnavailablePeriodType.Unavailable)
                    {
                        dataMaintenanceLogPartUnavailablePeriodsMaintenance += " - Unavailable Period Type is old. PersonID: " + i.PersonID + ", Removing." + Environment.NewLine;

                        JWSchedulerDataObject.DeleteUnavailablePeriod(i.ID);
                    }
                }
            }

            return dataMaintenanceLogPartUnavailablePeriodsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Emergency Contacts list
        /// 
        /// </summary>
        internal static string EmergencyContactsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Deletes emergency contacts whose person is not in PersonsListHere and tidies the
            // rest: placeholder names, broken links to a congregation person, and contact details
            // stored on a linked contact.
            string dataMaintenanceLogPartEmergencyContactsMaintenance = string.Empty;
            int[] personIDs = JWSchedulerDataObject.PersonsListHere.Select(x => x.PersonID).ToArray();

            foreach (EmergencyContact i in JWSchedulerDataObject.EmergencyContactsList)
            {
                // The owner check comes first, and a contact deleted here gets none of the repairs
                // below.
                if (!personIDs.Contains(i.PersonID))
                {
                    dataMaintenanceLogPartEmergencyContactsMaintenance += " - Emergency Contact exists, but Person missing, moved or deleted. Removing." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteEmergencyContact(i.ID);
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(i.Name))
                    {
                        i.Name = "<NAME>";

                        dataMaintenanceLogPartEmergencyContactsMaintenance += " - Missing Name. Adding <NAME>" + Environment.NewLine;
                    }

                    if (i.CongregationPersonID > 0)
                    {
                        // A positive CongregationPersonID is kept only when the CongregationPerson
                        // flag is true and the ID is in the same list of persons here. Otherwise
                        // it is reset to 0.
                        if (!i.CongregationPerson || !personIDs.Contains(i.CongregationPersonID))
                        {
                            i.CongregationPersonID = 0;

                            dataMaintenanceLogPartEmergencyContactsMaintenance += " - Emergency Contact has CongregationPersonID, but Congregation Person missing, moved or deleted. Clearing CongregationPersonID." + Environment.NewLine;
                        }
                    }

                    // Clear unlinked data
                    if (i.CongregationPersonID > 0 && i.CongregationPerson)
                    {
                        // After the step above, a contact that reaches this test is a linked
                        // congregation person with a valid ID. Its own Email, Phone and Mobile are
                        // cleared, with one log line, if any of them is non-empty.
                        if (!string.IsNullOrEmpty(i.Email) || !string.IsNullOrEmpty(i.Phone) || !string.IsNullOrEmpty(i.Mobile))
                        {
                            i.Email = i.Phone = i.Mobile = "";

                            dataMaintenanceLogPartEmergencyContactsMaintenance += " - Emergency Contact is Congregation Person, clearing unlinked data." + Environment.NewLine;
                        }
                    }
                }
            }

            return dataMaintenanceLogPartEmergencyContactsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Publisher Reports list
        /// 
        /// </summary>
        internal static string PublisherReportsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Deletes publisher reports that belong to an unknown person or have a MinValue date,
            // and fills in missing expiry dates on the rest.
            string dataMaintenanceLogPartPublisherReportsMaintenance = string.Empty;
            // Built from PersonsList, not from PersonsListHere as in the two previous routines.
            int[] personIDs = JWSchedulerDataObject.PersonsList.Select(x => x.PersonID).ToArray();

            foreach (PublisherReport i in JWSchedulerDataObject.PublisherReportsList)
            {
                if (!personIDs.Contains(i.PersonID))
                {
                    dataMaintenanceLogPartPublisherReportsMaintenance += " - Publisher Report exists, but Person missing, moved or deleted. Removing." + Environment.NewLine;

                    JWSchedulerDataObject.DeletePublisherReport(i.ID);
                }
                else if (i.Date == DateTime.MinValue)
                {
                    dataMaintenanceLogPartPublisherReportsMaintenance += " - Publisher Report Data is MinValue. PersonID: " + i.PersonID.ToString() + ". Delete." + Environment.NewLine;

                    JWSchedulerDataObject.DeletePublisherReport(i.ID);
                }
                else
                {
                    // Add Expiry Date if missing
                    if (i.ExpiryDate == DateTime.MinValue)
                    {
                        // The expiry comes from the report's Date through the same helper used for
                        // congregation reports. ExpiryDate is nullable here; a null value does not
                        // equal MinValue, so only an explicit MinValue is filled in.
                        i.ExpiryDate = HelperMethods.GetFieldServiceReportExpiryDate(i.Date);
                        dataMaintenanceLogPartPublisherReportsMaintenance += " - Missing Expiry Date, Person ID: " + i.PersonID.ToString() + 
                            " " + i.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ". Setting Expiry Date: " + i.ExpiryDate.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    }
                }
            }

            return dataMaintenanceLogPartPublisherReportsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains CLM Schedules list
        /// 
        /// </summary>
        internal static string CLMSchedulesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Fills in missing expiry dates, deletes schedules whose language group no longer
            // exists, and then refreshes the schedule list.
            string dataMaintenanceLogPartCLMSchedulesMaintenance = string.Empty;
            
            foreach (CLMSchedule i in JWSchedulerDataObject.CLMSchedulesList)
            {
                // Add Expiry Date if missing
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    // The expiry is the schedule's Date plus DATA_EXPIRY_CLM_SCHEDULE months.
                    i.ExpiryDate = i.Date.AddMonths(ProgramConstants.DATA_EXPIRY_CLM_SCHEDULE);

                    dataMaintenanceLogPartCLMSchedulesMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                // Remove missing language groups
                if (!JWSchedulerDataObject.LanguageGroupsAll.Any(x => x.ID == i.LanguageGroupID))
                {
                    dataMaintenanceLogPartCLMSchedulesMaintenance += " - CLM Schedule exists, but Language Group missing or deleted. Removing." + Environment.NewLine;

                    // A schedule that received an expiry date above in this pass can still be
                    // deleted here if its language group is missing.
                    JWSchedulerDataObject.DeleteCLMSchedule(i.ID);
                }
            }

            // Refresh Schedules (Remove empty Schedules)
            JWSchedulerDataObject.IsLoadingCLMSchedules = true;
            // The refresh runs once after the loop, with IsLoadingCLMSchedules set to true around
            // it and back to false afterwards. Nothing the refresh does is added to the log.
            JWSchedulerDataObject.RefreshCLMSchedules();
            JWSchedulerDataObject.IsLoadingCLMSchedules = false;

            return dataMaintenanceLogPartCLMSchedulesMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains CLM Assignments list
        /// 
        /// </summary>
        internal static string CLMAssignmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Uses DATA_EXPIRY_CLM_SCHEDULE, the same constant as CLM schedules, so an assignment
            // and a schedule with the same Date get the same expiry.
            string dataMaintenanceLogPartCLMAssignmentsMaintenance = string.Empty;

            foreach (CLMAssignment i in JWSchedulerDataObject.CLMAssignmentsList)
            {
                // Add Expiry Date if missing
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    i.ExpiryDate = i.Date.AddMonths(ProgramConstants.DATA_EXPIRY_CLM_SCHEDULE);

                    dataMaintenanceLogPartCLMAssignmentsMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;

                }
            }

            return dataMaintenanceLogPartCLMAssignmentsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Weekend Meeting Schedules list
        /// 
        /// </summary>
        internal static string WeekendMeetingSchedulesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Fills in missing expiry dates as Date plus DATA_EXPIRY_WEEKEND_SCHEDULE months, with
            // one log line per schedule.
            string dataMaintenanceLogPartWeekendMeetingSchedulesMaintenance = string.Empty;

            foreach (WeekendMeetingSchedule i in JWSchedulerDataObject.WeekendMeetingSchedules)
            {
                // Add Expiry Date if missing
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    i.ExpiryDate = i.Date.AddMonths(ProgramConstants.DATA_EXPIRY_WEEKEND_SCHEDULE);

                    dataMaintenanceLogPartWeekendMeetingSchedulesMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            // AddNewWeekendMeetingSchedules is called on every run after the expiry loop. Whatever
            // it adds is not written to the log.
            JWSchedulerDataObject.AddNewWeekendMeetingSchedules();

            return dataMaintenanceLogPartWeekendMeetingSchedulesMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Schedule Assignments list
        /// 
        /// </summary>
        internal static string AssignmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Removes assignments that are empty, orphaned, still in an old request status, or
            // duplicated, and fills in missing expiry dates.
            string dataMaintenanceLogPartAssignmentsMaintenance = string.Empty;
            // The loop walks this array, a copy taken before any deletion. Deleting from
            // AssignmentsList during the pass therefore does not change which items are visited.
            Assignment[] assignments = JWSchedulerDataObject.AssignmentsList.ToList().ToArray();
            
            foreach (Assignment assignment in assignments)
            {
                if (assignment.ExpiryDate == DateTime.MinValue)
                {
                    // SetExpiryDate works out the expiry on the assignment itself. Unlike in the
                    // other routines, this fill-in is not logged.
                    assignment.SetExpiryDate();
                }
                // Local Public Talk Assignment, but no Congregation or Public Speaker selected
                if (assignment.Type == AssignmentTypes.LocalPublicTalk &&
                    String.IsNullOrWhiteSpace(assignment.PublicSpeakerCongregationID) &&
                    String.IsNullOrWhiteSpace(assignment.VisitingCongregationName) &&
                    assignment.PersonID == 0 &&
                    String.IsNullOrWhiteSpace(assignment.VisitingSpeakerName))
                {
                    // A local public talk counts as empty only when the congregation ID, the
                    // visiting congregation name, PersonID and the visiting speaker name are all
                    // unset. Any one of them keeps the talk.
                    dataMaintenanceLogPartAssignmentsMaintenance += " - Local Public Talk Assignment found with no Congregation and no Public Speaker. Date: " +
                        assignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)+ ". Removing Assignment." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                }
                // Public Speaker Away, but Person missing or deleted
                else if ((assignment.Type == AssignmentTypes.AwayPublicTalk) &&
                         !JWSchedulerDataObject.PersonsListHere.Any(x => assignment.PersonID == -5 || // this is a visiting speaker
                                                                         (assignment.PersonID > 0 && x.PersonID == assignment.PersonID && x.UseForPublicTalksAway))) // this a here Public Speaker that is used for Public Talks Away
                {
                    // For a PersonID of -5 the predicate is true for every element, so the talk is
                    // kept whenever PersonsListHere has at least one entry; with an empty list,
                    // Any is false and the talk is deleted. Any other away talk needs a person
                    // here with the same positive PersonID and UseForPublicTalksAway set.
                    dataMaintenanceLogPartAssignmentsMaintenance += " - Away Public Talk Assignment found, but Person missing or deleted. PersonID: " +
                        assignment.PersonID.ToString() + ". Removing Assignment." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                }
                // Public Speaker Assignment Requested / Cancelled / Denied
                else if ((assignment.Status == PublicSpeakerRequestStatus.Requested ||
                          assignment.Status == PublicSpeakerRequestStatus.Cancelled ||
                          assignment.Status == PublicSpeakerRequestStatus.Denied))
                {
                    // Assignments still carrying the old Requested, Cancelled or Denied status are
                    // deleted whatever their type.
                    dataMaintenanceLogPartAssignmentsMaintenance += " - Public Speaker Assignment found with Status of 'Requested, Cancelled or Denied'. Removing Assignment." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                }
                else
                {
                    // Duplicate Assignments (excluding Away Public Talks, who do not have a set date)
                    if ((HelperMethods.IsAssignmentWeekend(assignment.Type) || assignment.Type == AssignmentTypes.LocalPublicTalk) && JWSchedulerDataObject.AssignmentsList.Any(x => x.ID == assignment.ID))
                    {
                        // The outer test re-checks that this assignment is still in
                        // AssignmentsList. If an earlier iteration's delete took it out of the
                        // list, it does not go on to delete others. Within a set of duplicates,
                        // the one visited first in the snapshot is kept.
                        if (assignment.Type != AssignmentTypes.AwayPublicTalk)
                        {
                            // Duplicates share the calendar date, type and language group but have
                            // a different ID. Each one is deleted and logged with its date and
                            // type.
                            foreach (Assignment duplicateWeekendAssignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == assignment.Date.Date &&
                                                                                                                              x.Type == assignment.Type &&
                                                                                                                              x.LanguageGroupID == assignment.LanguageGroupID &&
                                                                                                                              x.ID != assignment.ID))
                            {
                                dataMaintenanceLogPartAssignmentsMaintenance += " - Duplicate Assignment found. " +
                                    duplicateWeekendAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Type: " +
                                    duplicateWeekendAssignment.Type.ToString() + ". Removing Assignment." + Environment.NewLine;

                                JWSchedulerDataObject.DeleteAssignment(duplicateWeekendAssignment.ID);
                            }
                        }
                    }

                    // Duplicate Away Public Talks
                    if (assignment.Type == AssignmentTypes.AwayPublicTalk && JWSchedulerDataObject.AssignmentsList.Any(x => x.ID == assignment.ID))
                    {
                        // Away public talks count as duplicates when they share the calendar date
                        // and PersonID but have a different ID. Entries with PersonID -5 never
                        // match, so several of them can stand on one date.
                        foreach (Assignment duplicatePAssignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == assignment.Date.Date &&
                                                                                                                     x.Type == AssignmentTypes.AwayPublicTalk &&
                                                                                                                     x.PersonID != -5 &&
                                                                                                                     x.PersonID == assignment.PersonID &&
                                                                                                                     x.ID != assignment.ID))
                        {
                            dataMaintenanceLogPartAssignmentsMaintenance += " - Duplicate Away Public Talk Assignment found. " +
                                duplicatePAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Person ID: " +
                                    assignment.PersonID.ToString() + ". Removing Assignment." + Environment.NewLine;

                            JWSchedulerDataObject.DeleteAssignment(duplicatePAssignment.ID);
                        }
                    }
                }
            }

            return dataMaintenanceLogPartAssignmentsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Congregation Duties list
        /// 
        /// </summary>
        internal static string DutiesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Fills in missing duty expiry dates, with one log line per duty.
            string dataMaintenanceLogPartDutiesMaintenance = string.Empty;

            foreach (Duty i in JWSchedulerDataObject.DutiesList)
            {
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    // SetExpiryDate sets the value on the duty itself, and the new value is read
                    // back for the log line.
                    i.SetExpiryDate();
                    dataMaintenanceLogPartDutiesMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return dataMaintenanceLogPartDutiesMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Field Service Locations list
        /// 
        /// </summary>
        internal static string FieldServiceLocationsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // A location with ID -1 that is not flagged Deleted triggers the removal. Entries
            // already flagged Deleted do not.
            string dataMaintenanceLogPartLocationsMaintenance = string.Empty;

            // remove duplicate Kingdom Hall location
            if (JWSchedulerDataObject.FieldServiceLocations.Any(x => x.ID == -1 &&
                                                                     !x.Deleted))
            {
                dataMaintenanceLogPartLocationsMaintenance += " - Kingdom Hall Location duplicate found. Removing location." + Environment.NewLine;

                // The delete is by ID and happens once per run, however many entries matched.
                JWSchedulerDataObject.DeleteFieldServiceLocation(-1);
            }

            return dataMaintenanceLogPartLocationsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Field Service Meetings list
        /// 
        /// </summary>
        internal static string FieldServiceMeetingsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Fills in missing expiry dates as the meeting's Date plus
            // DATA_EXPIRY_FIELD_SERVICE_MEETING months, with one log line per meeting.
            string dataMaintenanceLogPartFSMeetingsMaintenance = string.Empty;

            foreach (FieldServiceMeeting i in JWSchedulerDataObject.FieldServiceMeetingsList)
            {
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    i.ExpiryDate = i.Date.AddMonths(ProgramConstants.DATA_EXPIRY_FIELD_SERVICE_MEETING);

                    dataMaintenanceLogPartFSMeetingsMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return dataMaintenanceLogPartFSMeetingsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Public Witnessing Reservations list
        /// 
        /// </summary>
        internal static string PublicWitnessingReservationsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Fills in missing expiry dates, then removes reservations that collide on date, shift
            // and position, whose person is unknown, whose shift belongs to no location, or whose
            // date lies outside the location's available range.
            string dataMaintenanceLogPartPReservationsMaintenance = string.Empty;
            // Integer PersonIDs of persons here, used for the person test below.
            int[] personIDs = JWSchedulerDataObject.PersonsListHere.Select(x => x.PersonID).ToArray();

            // Iterates a copy ordered by Position, so deletions do not disturb the loop and
            // reservations are visited from the lowest position up.
            foreach (PublicWitnessingReservation i in JWSchedulerDataObject.PublicWitnessingReservationsList.OrderBy(x => x.Position).ToList())
            {
                // Add Expiry Date if missing
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    // The expiry is the reservation's Date plus
                    // DATA_EXPIRY_PUBLIC_WITNESSING_RESERVATION months.
                    i.ExpiryDate = i.Date.AddMonths(ProgramConstants.DATA_EXPIRY_PUBLIC_WITNESSING_RESERVATION);

                    dataMaintenanceLogPartPReservationsMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                // Remove duplicate reservations for same shift and position
                if (JWSchedulerDataObject.PublicWitnessingReservationsList.Any(x => x.Date.Date == i.Date.Date &&
                                                                                    x.ShiftID == i.ShiftID &&
                                                                                    x.Position == i.Position &&
                                                                                    x.ID != i.ID))
                {
                    // The duplicate test looks at the whole live list, not only at items already
                    // visited. A match on date, shift and position deletes this reservation;
                    // whether its partner is also deleted later depends on whether this delete has
                    // taken it out of the list.
                    dataMaintenanceLogPartPReservationsMaintenance += " - Duplicate Public Witnessing Reservation for same Shift and same Position. Remove." + Environment.NewLine;

                    JWSchedulerDataObject.DeletePublicWitnessingReservation(i.ID, false);
                }
                // Person not found (does not account for external users / sharing persons)
                else if (i.PersonID != -2 &&
                         !personIDs.Contains(i.PersonID))
                {
                    // A PersonID of -2 skips the person test. Any other value must appear among
                    // the PersonIDs of persons here.
                    dataMaintenanceLogPartPReservationsMaintenance += " - Public Witnessing Reservation exists, but Person is missing, moved or deleted. Remove." + Environment.NewLine;

                    JWSchedulerDataObject.DeletePublicWitnessingReservation(i.ID, false);
                }
                else
                {
                    // Shift deleted or doesnt exist
                    PublicWitnessingLocation location = JWSchedulerDataObject.PublicWitnessingLocationsList.FirstOrDefault(x => x.PublicWitnessingShifts.Any(y => y.ID == i.ShiftID));
                    // The location is found through its shift list, and the first location holding
                    // a shift with this ShiftID is used.
                    if (location == null)
                    {
                        dataMaintenanceLogPartPReservationsMaintenance += " - Public Witnessing Reservation exists, but Location is missing or deleted. Remove." + Environment.NewLine;

                        JWSchedulerDataObject.DeletePublicWitnessingReservation(i.ID, false);
                        continue;
                    }

                    // Date was outside of available dates. Remove reservation
                    if (location.AvailableFrom.Date > i.Date.Date ||
                        location.AvailableTo.Date < i.Date.Date)
                    {
                        // The range test compares calendar dates and includes both ends, so a
                        // reservation on AvailableFrom or on AvailableTo is kept.
                        dataMaintenanceLogPartPReservationsMaintenance += " - Public Witnessing Reservation exists, but falls outside of Location Available From or Available To dates. Remove." + Environment.NewLine;

                        JWSchedulerDataObject.DeletePublicWitnessingReservation(i.ID, false);
                        continue;
                    }
                }
            }

            return dataMaintenanceLogPartPReservationsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Maintenance Tasks list
        /// 
        /// </summary>
        internal static string MaintenanceTasksMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Resets broken category links on maintenance tasks, with one log line per task.
            string dataMaintenanceLogPartMaintenanceTasksMaintenance = string.Empty;

            foreach (MaintenanceTask i in JWSchedulerDataObject.MaintenanceTasksList)
            {
                // Remove category ID for missing or deleted categories
                if (i.CategoryID > 0 && !JWSchedulerDataObject.MaintenanceTaskCategoriesList.Any(x => x.ID == i.CategoryID))
                {
                    // A CategoryID of 0 means no category and is not checked. Any positive ID
                    // missing from MaintenanceTaskCategoriesList is reset to 0.
                    i.CategoryID = 0;

                    dataMaintenanceLogPartMaintenanceTasksMaintenance += " - Maintenance Tasks CategoryID exists, but Category missing or deleted. Clear CategoryID." + Environment.NewLine;
                }
            }

            return dataMaintenanceLogPartMaintenanceTasksMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Circuit Overseer Visit Activities list
        /// 
        /// </summary>
        internal static string COVisitActivitiesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Cleans circuit overseer visit activities. Then, for the first upcoming overseer
            // visit event found, it reshapes that week's midweek and weekend assignments around
            // the visit.
            string dataMaintenanceLogPartCOActivitiesMaintenance = string.Empty;

            foreach (COVisitActivity i in JWSchedulerDataObject.COVisitActivitiesList)
            {
                // Add Expiry Date if missing
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    // The expiry is the activity's Date plus DATA_EXPIRY_CO_VISIT_ACTIVITY months.
                    i.ExpiryDate = i.Date.AddMonths(ProgramConstants.DATA_EXPIRY_CO_VISIT_ACTIVITY);

                    dataMaintenanceLogPartCOActivitiesMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;

                }

                // Remove deleted or non-existant events
                if (!JWSchedulerDataObject.CongregationEventsList.Any(x => x.ID == i.EventID && x.StartDate.HasValue))
                {
                    dataMaintenanceLogPartCOActivitiesMaintenance += " - Circuit Overseer Visit Activity exists, but Circuit Overseer Visit Event missing or deleted. Remove." + Environment.NewLine;

                    // An activity is kept only when an event with its EventID exists and has a
                    // StartDate. An event without a start date counts as missing.
                    JWSchedulerDataObject.DeleteCOVisitActivity(i.ID);
                }
            }

            // Upcoming Circuit Overseer Visit Event ... prepare the week's assignments

            CongregationEvent upcomingCOVisitEvent = JWSchedulerDataObject.CongregationEventsList.FirstOrDefault(x => x.Type == EventTypes.CircuitOverseer && x.StartDate != null && x.StartDate.Value >= DateTime.Now);
            // FirstOrDefault takes the first matching event in list order, which is not
            // necessarily the earliest. Events whose StartDate is before the current moment are
            // ignored, so a visit whose start time today has already passed is not handled.
            if (upcomingCOVisitEvent != null)
            {
                // The Monday is found by stepping back two days from the visit start and asking
                // GetNextWeekday for Monday. The Saturday is found by asking for Saturday from the
                // start itself. Every change below is limited to these two dates and to the
                // event's language group.
                var currentWeekMondayDate = HelperMethods.GetNextWeekday(upcomingCOVisitEvent.StartDate.Value.AddDays(-2), DayOfWeek.Monday);
                var currentWeekendSaturdayDate = HelperMethods.GetNextWeekday(upcomingCOVisitEvent.StartDate.Value, DayOfWeek.Saturday);

                // remove Auxiliary School, as CO is speaking on Monday
                foreach (CLMAssignment i in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == currentWeekMondayDate.Date &&
                                                                                                x.School > 1 &&
                                                                                                upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID).ToList())
                {
                    // CLM assignments with School above 1 on that Monday are deleted. The query is
                    // copied with ToList before any deletion.
                    dataMaintenanceLogPartCOActivitiesMaintenance += " - Upcoming Circuit Overseer Visit Event detected. Removing Auxiliary School Assignment: " + i.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;

                    JWSchedulerDataObject.DeleteCLMAssignment(i.ID);
                }

                // remove CBS Conductor and Reader, as CO is speaking on Monday
                foreach (CLMAssignment i in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == currentWeekMondayDate.Date &&
                                                                                                ((x.PartType == PartTypes.CBS || x.PartType == PartTypes.CBSReader)
                                                                                                && upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID)).ToList())
                {
                    // CBS and CBS reader parts on that Monday for the group are deleted, again
                    // from a copied list.
                    dataMaintenanceLogPartCOActivitiesMaintenance += " - Upcoming Circuit Overseer Visit Event detected. Removing CBS Conductor and CSB Reader Assignment: " + i.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;

                    JWSchedulerDataObject.DeleteCLMAssignment(i.ID);
                }

                // Update CO details, in case they haven't been entered yet
                CLMSchedule schedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == currentWeekMondayDate.Date &&
                                                                                              upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID);
                if (schedule != null)
                {
                    // The schedule is filled in only when both COName and CBSDescription are
                    // blank, so text the user has already entered is not overwritten. The
                    // description is the congregation-language Title text wrapped in angle
                    // brackets.
                    if (String.IsNullOrWhiteSpace(schedule.COName) && String.IsNullOrWhiteSpace(schedule.CBSDescription))
                    {
                        dataMaintenanceLogPartCOActivitiesMaintenance += " - Upcoming Circuit Overseer Visit Event detected. Setting Circuit Overseer Name and default Service Talk title." + Environment.NewLine;

                        schedule.COName = JWSchedulerDataObject.Congregation.CircuitOverseerName;
                        schedule.CBSDescription = "<" + JWSchedulerDataObject.CongregationLanguageUI.Title + ">";
                    }
                }

                // remove Watchtower Reader, as CO is speaking on Saturday
                foreach (Assignment i in JWSchedulerDataObject.AssignmentsList.Where(x => (x.Type == AssignmentTypes.WatchtowerReader && x.Date.Date == currentWeekendSaturdayDate.Date &&
                                                                                             upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID)).ToList())
                {
                    // Watchtower reader assignments on the visit Saturday for the group are
                    // deleted from a copied list.
                    dataMaintenanceLogPartCOActivitiesMaintenance += " - Upcoming Circuit Overseer Visit Event detected. Removing Watchtower Reader assignment: " + i.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    JWSchedulerDataObject.DeleteAssignment(i.ID);
                }

                // remove other Public Talk, as CO is speaking on Saturday
                Assignment localPublicTalk = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == currentWeekendSaturdayDate.Date &&
                                                                                                        x.Type == AssignmentTypes.LocalPublicTalk &&
                                                                                                        x.VisitingCongregationName != JWSchedulerDataObject.ProgramUI.CircuitOverseer &&
                                                                                                        upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID);
                // Only the first local public talk on that Saturday whose VisitingCongregationName
                // differs from the ProgramUI CircuitOverseer label is deleted. A talk that already
                // carries that label is kept.
                if (localPublicTalk != null)
                {
                    dataMaintenanceLogPartCOActivitiesMaintenance += " - Upcoming Circuit Overseer Visit Event detected. Removing existing Local Public Talk: " + localPublicTalk.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;

                    JWSchedulerDataObject.DeleteAssignment(localPublicTalk.ID);
                }

                // Check if done already
                if (JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == currentWeekendSaturdayDate.Date &&
                                                                              x.Type == AssignmentTypes.LocalPublicTalk &&
                                                                              !String.IsNullOrWhiteSpace(x.VisitingCongregationName) &&
                                                                              upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID) == null)
                {
                    // The overseer talk is added only when no local public talk with a non-blank
                    // VisitingCongregationName remains on that Saturday for the group. A talk
                    // added on an earlier run stops the addition, so repeated starts do not add it
                    // twice.
                    dataMaintenanceLogPartCOActivitiesMaintenance += " - Upcoming Circuit Overseer Visit Event detected. Adding Circuit Overseer Visit Local Public Talk." + Environment.NewLine;

                    // The new assignment takes its ID from AssignmentNextID. It stores the
                    // overseer's name as the speaker, the ProgramUI overseer label as the
                    // congregation, and the ProgramUI Title in angle brackets as the outline name.
                    // That congregation label is what the removal step above tests against.
                    Assignment a = new Assignment()
                    {
                        ID = JWSchedulerDataObject.AssignmentNextID(),
                        Date = currentWeekendSaturdayDate,
                        LanguageGroupID = upcomingCOVisitEvent.LanguageGroupID,
                        Type = AssignmentTypes.LocalPublicTalk,
                        VisitingSpeakerName = JWSchedulerDataObject.Congregation.CircuitOverseerName,
                        VisitingCongregationName = JWSchedulerDataObject.ProgramUI.CircuitOverseer,
                        OutlineName = "<" + JWSchedulerDataObject.ProgramUI.Title + ">"
                    };

                    JWSchedulerDataObject.AddUpdateAssignment(a, false);
                }


            }

            return dataMaintenanceLogPartCOActivitiesMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Territories list
        /// 
        /// </summary>
        internal static string TerritoriesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Territories whose Number is 0 are deleted by ID, with their ID logged.
            string dataMaintenanceLogPartTerritoriesMaintenance = string.Empty;

            foreach (Territory i in JWSchedulerDataObject.TerritoriesList.Where(x => x.Number == 0))
            {
                dataMaintenanceLogPartTerritoriesMaintenance += " - Territory missing Territory Number, TerritoryID: " + i.ID.ToString() + ". Remove." + Environment.NewLine;

                JWSchedulerDataObject.DeleteTerritory(i.ID);
            }

            return dataMaintenanceLogPartTerritoriesMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Territory Addresses list
        /// 
        /// </summary>
        internal static string TerritoryAddressesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Deletes territory addresses whose TerritoryID is not among the current territories.
            string dataMaintenanceLogPartTerritoryAddressesMaintenance = string.Empty;
            // Territory IDs are read once, after TerritoriesMaintenance has deleted territories
            // with no number.
            int[] territories = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();

            foreach (TerritoryAddress i in JWSchedulerDataObject.TerritoryAddressesList)
            {
                if (!territories.Contains(i.TerritoryID))
                {
                    dataMaintenanceLogPartTerritoryAddressesMaintenance += " - Territory Address exists, but Territory missing or deleted. Remove." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteTerritoryAddress(i.ID, false);
                }
            }

            return dataMaintenanceLogPartTerritoryAddressesMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Territory Address Apartments list
        /// 
        /// </summary>
        internal static string TerritoryAddressApartmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Deletes apartments whose territory or address is not listed.
            string dataMaintenanceLogPartTerritoryAptsMaintenance = string.Empty;
            int[] territories = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();
            // Address IDs are read after TerritoryAddressesMaintenance has run, so an address
            // removed there no longer counts here.
            int[] addresses = JWSchedulerDataObject.TerritoryAddressesList.Select(x => x.ID).ToArray();

            foreach (TerritoryAddressApartment i in JWSchedulerDataObject.TerritoryAddressApartmentsList)
            {
                if (!territories.Contains(i.TerritoryID))
                {
                    dataMaintenanceLogPartTerritoryAptsMaintenance += " - Territory Address Apartment exists, but Territory missing or deleted. Remove." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteTerritoryAddressApartment(i.ID, false);
                }
                else if (!addresses.Contains(i.TerritoryAddressID))
                {
                    // Only apartments whose territory exists reach the address check. Failing
                    // either check deletes the apartment and logs which link was broken.
                    dataMaintenanceLogPartTerritoryAptsMaintenance += " - Territory Address Apartment exists, but Territory Address missing or deleted. Remove." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteTerritoryAddressApartment(i.ID, false);
                }
            }

            return dataMaintenanceLogPartTerritoryAptsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Territory Assignments list
        /// 
        /// </summary>
        internal static string TerritoryAssignmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Fills in missing expiry dates, deletes assignments of missing territories, and
            // strips the data of expired assignments while keeping their completion date.
            string dataMaintenanceLogPartTerritoryAssignmentsMaintenance = string.Empty;
            int[] territories = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();

            foreach (TerritoryAssignment i in JWSchedulerDataObject.TerritoryAssignmentsList)
            {
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    if (i.DateCompleted != null)
                    {
                        // The missing expiry is derived from DateCompleted if it is set, otherwise
                        // from DateAssigned, through the field service report expiry helper.
                        i.ExpiryDate = HelperMethods.GetFieldServiceReportExpiryDate(i.DateCompleted.Value);
                    }
                    else if (i.DateAssigned != null)
                    {
                        i.ExpiryDate = HelperMethods.GetFieldServiceReportExpiryDate(i.DateAssigned.Value);
                    }
                    else
                    {
                        // With neither date set, the expiry becomes the current UTC time, and
                        // HasDataExpired tests that value further down in this same pass.
                        i.ExpiryDate = DateTime.UtcNow;
                    }

                    dataMaintenanceLogPartTerritoryAssignmentsMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                if (!territories.Contains(i.TerritoryID))
                {
                    dataMaintenanceLogPartTerritoryAssignmentsMaintenance += " - Territory Assignment exists, but Territory missing or deleted. Territory ID: " + i.TerritoryID.ToString() + ". Remove." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteTerritoryAssignment(i.ID);
                }

                // Clear the data of expired territory assignments, keeping the Completed Date
                if (HelperMethods.HasDataExpired(i.ExpiryDate))
                {
                    // For an assignment that HasDataExpired reports as expired, DateAssigned,
                    // FieldServiceGroupID, CampaignID, PublisherID and PublicSpeakerCongregationID
                    // are cleared, while DateCompleted and the territory link stay. The test
                    // passes only while DateAssigned, PublisherID or the congregation ID is still
                    // set, so a record already cleared is not logged again.
                    if (i.DateAssigned != null || i.PublisherID != 0 || !string.IsNullOrWhiteSpace(i.PublicSpeakerCongregationID))
                    {
                        dataMaintenanceLogPartTerritoryAssignmentsMaintenance += " - Territory Assignment expired, but is only Territory Assignment for this territory. Territory ID: " + i.TerritoryID.ToString() + ". Keeping Completed Date and removing other data." + Environment.NewLine;

                        i.DateAssigned = null;
                        i.FieldServiceGroupID = i.CampaignID = i.PublisherID = 0;
                        i.PublicSpeakerCongregationID = "";
                    }
                }
            }

            return dataMaintenanceLogPartTerritoryAssignmentsMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Territory Categories list
        /// 
        /// </summary>
        internal static string TerritoryCategoriesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // A category with ID 0 that is not flagged Deleted is deleted once by ID. Entries
            // already flagged Deleted do not trigger it.
            string dataMaintenanceLogPartTerritoryCategoriesMaintenance = string.Empty;

            if (JWSchedulerDataObject.TerritoryCategories.Any(x => x.ID == 0 && !x.Deleted))
            {
                dataMaintenanceLogPartTerritoryCategoriesMaintenance += " - Duplicate Territory Category 'No Category' found. Remove." + Environment.NewLine;

                JWSchedulerDataObject.DeleteTerritoryCategory(0);
            }

            return dataMaintenanceLogPartTerritoryCategoriesMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Territory Label list
        /// 
        /// </summary>
        internal static string TerritoryLabelsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Deletes territory labels whose TerritoryID is not among the current territories,
            // read after TerritoriesMaintenance has run.
            string dataMaintenanceLogPartTerritoryLabelsMaintenance = string.Empty;
            int[] territories = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();

            foreach (TerritoryLabel i in JWSchedulerDataObject.TerritoryLabelsList)
            {
                if (!territories.Contains(i.TerritoryID))
                {
                    dataMaintenanceLogPartTerritoryLabelsMaintenance += " - Territory Label exists, but Territory missing or deleted. Remove." + Environment.NewLine;

                    JWSchedulerDataObject.DeleteTerritoryLabel(i.ID);
                }
            }

            return dataMaintenanceLogPartTerritoryLabelsMaintenance;
        }


        /// <summary>
        /// 
        /// Maintains Tasks saved in database
        /// 
        /// </summary>
        internal static string TasksUserMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Fills in missing expiry dates on user tasks, with one log line per task.
            string dataMaintenanceLogPartTasksMaintenance = string.Empty;

            foreach(TaskUser i in JWSchedulerDataObject.TasksUserList)
            {
                if (i.ExpiryDate == DateTime.MinValue)
                {
                    // The expiry is CompletedDate plus DATA_EXPIRY_TASK_USER months when the task
                    // is completed, otherwise DueDate plus the same number of months.
                    if (i.CompletedDate != null)
                    {
                        i.ExpiryDate = i.CompletedDate.Value.AddMonths(ProgramConstants.DATA_EXPIRY_TASK_USER);
                    }
                    else
                    {
                        i.ExpiryDate = i.DueDate.AddMonths(ProgramConstants.DATA_EXPIRY_TASK_USER);
                    }

                    dataMaintenanceLogPartTasksMaintenance += " - Missing Expiry Date. Setting Expiry Date: " + i.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return dataMaintenanceLogPartTasksMaintenance;
        }

        /// <summary>
        /// 
        /// Maintains Automatic Tasks (execute every time the program loads)
        /// 
        /// </summary>
        internal static string TasksAutomaticMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Returns an empty string on every path, so it never adds a section to the log, and
            // nothing that task creation does is reported here.
            string dataMaintenanceLogPartTasksMaintenance = string.Empty;

            // Set Tasks
            if (!JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
            {
                // Automatic tasks are created only when congregation sharing is turned off.
                TaskCreator.CreateAutomaticTasksForUser(JWSchedulerDataObject);
            }

            return dataMaintenanceLogPartTasksMaintenance;
        }


        /// <summary>
        /// 
        /// Maintains Files and Folders
        /// 
        /// </summary>
        internal static string FileMaintenance()
        {
            // Deletes five whole log folders under the local application data folder. Then, in
            // each folder path named by the ProgramConstants log folder constants, it deletes
            // files last written more than LOCAL_LOG_FILES_MAX_DAYS days ago. The returned string
            // is empty on every path.
            string dataMaintenanceLogPartTasksMaintenance = string.Empty;

            // Any exception inside this block is written to the error log and ends the clean-up at
            // that point. The remaining folders and files are handled on a later start, and the
            // exception does not reach PerformDataMaintenance.
            try
            {
                //
                // Remove older log files and logs outside of expected folders
                //

                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                    "\\PELDENOR Scheduler\\AppLogs\\"))
                {
                    // Each folder is deleted recursively with all its files and subfolders. The
                    // existence check before it means a missing folder does not raise an error.
                    Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                        "\\PELDENOR Scheduler\\AppLogs\\", true);
                }
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                    "\\PELDENOR Scheduler\\Logs\\AppLogs\\"))
                {
                    Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                        "\\PELDENOR Scheduler\\Logs\\AppLogs\\", true);
                }
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                    "\\PELDENOR Scheduler\\SharingLogs\\"))
                {
                    Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                        "\\PELDENOR Scheduler\\SharingLogs\\", true);
                }

                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                    "\\PELDENOR Scheduler\\Logs\\ErrorLogs\\"))
                {
                    Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                        "\\PELDENOR Scheduler\\Logs\\ErrorLogs\\", true);
                }
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                    "\\PELDENOR Scheduler\\Logs\\EmailLogs\\"))
                {
                    Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                        "\\PELDENOR Scheduler\\Logs\\EmailLogs\\", true);
                }


                // Only these five folder paths are scanned for old files. Files elsewhere are left
                // alone.
                string[] validFolders = new string[]
                {
                    ProgramConstants.ERROR_LOGS_FOLDER,
                    ProgramConstants.DATA_ADD_UPDATE_DELETE_LOGS_FOLDER,
                    ProgramConstants.DATA_EXPIRED_LOGS_FOLDER,
                    ProgramConstants.DATA_MAINTENANCE_LOGS_FOLDER,
                    ProgramConstants.EMAIL_LOGS_FOLDER
                };
                foreach (string folder in validFolders)
                {
                    // Delete logs older than the maximum number of days
                    if (Directory.Exists(folder))
                    {
                        // Only files directly inside the folder are listed; subfolders and their
                        // files are not examined.
                        string[] files = Directory.GetFiles(folder);
                        foreach (string file in files)
                        {
                            FileInfo fileInfo = new FileInfo(file);

                            // Age is measured from LastWriteTime in local time. For example, with
                            // a limit of 30 days, a file last written 31 days ago is deleted and
                            // one written 29 days ago is kept.
                            if (fileInfo.LastWriteTime.AddDays(ProgramConstants.LOCAL_LOG_FILES_MAX_DAYS) < DateTime.Now)
                            {
                                fileInfo.Delete();
                            }
                        }
                    }
                }




            }
            catch (Exception ex)
            {
                // The error entry holds the exception's full ToString text, which includes its
                // type, message and stack trace.
                LogWriter.WriteErrorLog(ex.ToString());
            }
            

            return dataMaintenanceLogPartTasksMaintenance;
        }




        #endregion

    }
}
