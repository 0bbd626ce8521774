/*
 * Runs a fixed sequence of consistency passes over the in-memory data held by a
 * JWSchedulerDataObject, then deletes old log files from disk. Each pass edits the data object
 * directly and returns only text, one " - " line per repair. PerformDataMaintenance adds a heading
 * to each non-empty result and, if anything was reported, writes a single timestamped entry
 * through LogWriter. The order matters: persons, public speaker congregations, CLM schedules and
 * territories are cleaned before the passes that look up their IDs, so those later checks see the
 * lists as the earlier passes left them. Some repairs call the data object's Delete methods;
 * others set ExpiryDate to the current time, and DateTime.MinValue is read throughout as "expiry
 * never set".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using ThinkGeo.Core;

using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.DataConnection
{
    internal static class DataMaintenance
    {
        /// <summary>
        /// Calls every pass in turn and gathers their text into one report. A pass that returns
        /// null, empty or whitespace adds nothing, not even its heading, so a run with no repairs
        /// writes no log entry at all.
        /// </summary>
        internal static void PerformDataMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Accumulates "heading, newline, pass text, newline" blocks in call order. It stays
            // empty unless some pass reports a change, and the check at the end depends on that.
            string MaintenanceString = "";

            // Each pass changes the data object itself and returns only log text. Ignoring the
            // returned string would still apply the repair but would leave no record of it.
            string tempMaintenanceString = SettingsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Settings Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CongregationMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Congregation Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CongregationAppMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Congregation App Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CongregationScheduleMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Congregation Schedule Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CongregationTerritoryMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Congregation Territory Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CongregationInformationBoardMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Congregation Information Board Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CongregationEventsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Congregation Events Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CongregationFieldSerivceReportsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Congregation Field Serivce Reports Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = FieldServiceGroupsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Field Service Groups Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = OtherGroupsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Other Groups Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = FamiliesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Families Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CircuitsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Circuits Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CircuitsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Circuits Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = PublicSpeakerCongregationsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Public Speaker Congregations Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = PublicSpeakersMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Public Speakers Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = PublicSpeakerRequestsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Public Speaker Requests Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = MeetingAttendanceMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Meeting Attendance Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = LiteratureRequestsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Literature Requests Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            // Runs before the unavailable-period, emergency-contact and publisher-report passes.
            // Those passes build their person ID arrays after this one, so a person removed here
            // for a blank name is already reflected in what they check against.
            tempMaintenanceString = PersonsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Persons Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = UnavailablePeriodsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Unavailable Periods Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = EmergencyContactsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Emergency Contacts Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = PublisherReportsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Publisher Reports Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            // Refreshes the CLM schedules after orphan removal. The circuit overseer pass further
            // down reads CLMSchedulesList, so it works on the refreshed list.
            tempMaintenanceString = CLMSchedulesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "CLM Schedules Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = CLMAssignmentsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "CLM Assignments Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = WeekendMeetingSchedulesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Weekend Meeting Schedules Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = AssignmentsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Assignments Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = DutiesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Duties Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = FieldServiceLocationsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Field Service Locations Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = FieldServiceMeetingsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Field Service Meetings Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = PublicWitnessingReservationsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Public Witnessing Reservations Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = MaintenanceTasksMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Maintenance Tasks Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = COVisitActivitiesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Circuit Overseer Visit Activities Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            // Territory cleanup runs first because the address, apartment, assignment and label
            // passes that follow each copy the territory IDs when they start.
            tempMaintenanceString = TerritoriesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Territories Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = TerritoryAddressesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Territory Addresses Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = TerritoryAddressApartmentsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Territory Address Apartments Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = TerritoryAssignmentsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Territory Assignments Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = TerritoryCategoriesMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Territory Categories Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = TerritoryLabelsMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Territory Labels Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = TasksUserMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Tasks User Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            tempMaintenanceString = TasksAutomaticMaintenance(JWSchedulerDataObject);
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "Tasks Automatic Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            // FileMaintenance needs no data object and returns an empty string on every path, so
            // it never adds a heading here; any error goes to the error log instead.
            tempMaintenanceString = FileMaintenance();
            if (!string.IsNullOrWhiteSpace(tempMaintenanceString)) { MaintenanceString += "File Maintenance" + Environment.NewLine + tempMaintenanceString + Environment.NewLine; }

            if (!string.IsNullOrWhiteSpace(MaintenanceString))
            {
                // Adds a local-time "yyyy-MM-dd HH:mm:ss" stamp and the upper-cased localized
                // label from ProgramUI at the top. The stamp appears once for the whole run, not
                // once per pass.
                MaintenanceString = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " " + JWSchedulerDataObject.ProgramUI.DataMaintenance.ToUpper() + Environment.NewLine + MaintenanceString;
                LogWriter.WriteDataMaintenanceLog(MaintenanceString);
            }
        }

        /// <summary>
        /// Clamps a negative PersonListDisplayIndex to 0. For example, -1 becomes 0 and is logged,
        /// while 0 and every positive value are left alone.
        /// </summary>
        internal static string SettingsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            if (JWSchedulerDataObject.Settings.PersonListDisplayIndex < 0)
            {
                JWSchedulerDataObject.Settings.PersonListDisplayIndex = 0;
                MaintenanceString += " - Setting PersonListDisplayIndex to 0" + Environment.NewLine;
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Handles the yearly change of meeting day and time, and checks the age of the sharing
        /// verification token. It also consumes a one-shot flag that hides online meeting
        /// attendance.
        /// </summary>
        internal static string CongregationMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // A NextYear of 0 means the field was never set. It is only initialised to the coming
            // year; the NextYear meeting values are not copied in this case.
            if (JWSchedulerDataObject.Congregation.NextYear == 0)
            {
                JWSchedulerDataObject.Congregation.NextYear = DateTime.Now.Year + 1;
                MaintenanceString += " - Setting Next Year: " + (DateTime.Now.Year + 1).ToString() + Environment.NewLine;
            }
            else if (JWSchedulerDataObject.Congregation.NextYear == DateTime.Now.Year)
            {
                // Reached when the stored NextYear has become the current year. For example, if
                // the stored value is Y and the clock is now in year Y, the four NextYear day and
                // time values become the current ones and NextYear moves to Y+1. A value that is
                // further behind or ahead matches neither branch and is left unchanged.
                JWSchedulerDataObject.Congregation.NextYear = DateTime.Now.Year + 1;
                JWSchedulerDataObject.Congregation.MidweekMeetingDay = JWSchedulerDataObject.Congregation.MidweekMeetingDayNextYear;
                JWSchedulerDataObject.Congregation.MidweekMeetingTime = JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear;
                JWSchedulerDataObject.Congregation.WeekendMeetingDay = JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear;
                JWSchedulerDataObject.Congregation.WeekendMeetingTime = JWSchedulerDataObject.Congregation.WeekendMeetingTimeNextYear;
                MaintenanceString += " - Updating Meeting Day and Time (for the new year)" + Environment.NewLine;
            }

            // An unset refresh stamp is set to the current UTC time, which starts the clock
            // without a log line. Because the next check is an else-if, a token's age is never
            // tested in the same run that sets the stamp.
            if (JWSchedulerDataObject.Settings.VerificationTokenRefreshed == default(DateTime))
            {
                JWSchedulerDataObject.Settings.VerificationTokenRefreshed = DateTime.UtcNow;
            }
            else if (JWSchedulerDataObject.Congregation.SharingPersonsMustReVerifyPeriod > 0 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.VerificationToken))
            {
                // The token is treated as expired once the refresh time plus
                // SharingPersonsMustReVerifyPeriod months is earlier than now. For example, with a
                // period of 6, a token refreshed six months and one day ago is cleared. A period
                // of 0 or less, or a blank token, skips the check. The refresh stamp itself is not
                // reset here.
                if (JWSchedulerDataObject.Settings.VerificationTokenRefreshed.AddMonths(JWSchedulerDataObject.Congregation.SharingPersonsMustReVerifyPeriod) < DateTime.UtcNow)
                {
                    JWSchedulerDataObject.Settings.VerificationToken = "";
                    MaintenanceString += " - Clearing Congregation Sharing Verification Token, Token has expired." + Environment.NewLine;
                }
            }

            // DisableOnlineMeetingAttendance works as a one-shot request: it turns
            // ShowMeetingAttendanceOnline off and then clears itself, so the next run does
            // nothing. Neither change is logged.
            if (JWSchedulerDataObject.Congregation.DisableOnlineMeetingAttendance)
            {
                JWSchedulerDataObject.Congregation.ShowMeetingAttendanceOnline = false;
                JWSchedulerDataObject.Congregation.DisableOnlineMeetingAttendance = false;
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Makes the app-side congregation ID match Congregation.ID. Any mismatch, not only an
        /// empty ID, is overwritten and logged with the "missing ID" wording.
        /// </summary>
        internal static string CongregationAppMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            if (JWSchedulerDataObject.CongregationApp.ID != JWSchedulerDataObject.Congregation.ID)
            {
                JWSchedulerDataObject.CongregationApp.ID = JWSchedulerDataObject.Congregation.ID;
                MaintenanceString += " - Congregation (App) missing ID. Setting: " + JWSchedulerDataObject.Congregation.ID + Environment.NewLine;
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Same rule for the schedule-side congregation object: whatever ID it holds is replaced
        /// whenever it differs from Congregation.ID.
        /// </summary>
        internal static string CongregationScheduleMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            if (JWSchedulerDataObject.CongregationSchedule.ID != JWSchedulerDataObject.Congregation.ID)
            {
                JWSchedulerDataObject.CongregationSchedule.ID = JWSchedulerDataObject.Congregation.ID;
                MaintenanceString += " - Congregation (Schedule) missing ID. Setting: " + JWSchedulerDataObject.Congregation.ID + Environment.NewLine;
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Same rule for the territory-side congregation object. The territory address passes later
        /// read CongregationTerritory.Languages from this same object.
        /// </summary>
        internal static string CongregationTerritoryMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            if (JWSchedulerDataObject.CongregationTerritory.ID != JWSchedulerDataObject.Congregation.ID)
            {
                JWSchedulerDataObject.CongregationTerritory.ID = JWSchedulerDataObject.Congregation.ID;
                MaintenanceString += " - Congregation (Territory) missing ID. Setting: " + JWSchedulerDataObject.Congregation.ID + Environment.NewLine;
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Changes every document still typed DocumentOBSOLETE to DocumentAndLetter and turns
        /// SendToApp off. Converted documents no longer match the filter, so each is logged only
        /// once.
        /// </summary>
        internal static string CongregationInformationBoardMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (CongregationDocument congregationDocument in JWSchedulerDataObject.CongregationDocuments.Where(x => x.Type == InformationBoardTypes.DocumentOBSOLETE))
            {
                congregationDocument.Type = InformationBoardTypes.DocumentAndLetter;
                congregationDocument.SendToApp = false;
                MaintenanceString += " - Updating Document Type to DocumentAndLetter. ID: " + congregationDocument.ID + Environment.NewLine;
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Events whose ExpiryDate is still MinValue get one from their own SetExpiryDate. The log
        /// line reads the value after that call, so it shows the newly computed date.
        /// </summary>
        internal static string CongregationEventsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (CongregationEvent congregationEvent in JWSchedulerDataObject.CongregationEvents.Where(x => x.ExpiryDate == DateTime.MinValue))
            {
                congregationEvent.SetExpiryDate();
                MaintenanceString += " - Missing Expiry Date. Event ID: " + congregationEvent.ID + ", Setting Expiry Date: " + congregationEvent.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            return MaintenanceString;
        }

        /// <summary>
        /// First fills in missing expiry dates from each report's Date through HelperMethods. Then
        /// it makes sure there is one report for each monthly step from
        /// PUBLISHER_RECORD_KEEP_START_DATE up to the present.
        /// </summary>
        internal static string CongregationFieldSerivceReportsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (CongregationFieldServiceReport fieldServiceReport in JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.ExpiryDate == DateTime.MinValue))
            {
                fieldServiceReport.ExpiryDate = HelperMethods.GetFieldServiceReportExpiryDate(fieldServiceReport.Date);
                MaintenanceString += " - Missing Expiry Date. Date: " + fieldServiceReport.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", new Expiry Date: " + fieldServiceReport.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
            }

            // Create empty Congregation FS Reports
            for (DateTime date = ProgramConstants.PUBLISHER_RECORD_KEEP_START_DATE; date < DateTime.Now.AddMonths(1); date = date.AddMonths(1))
            {
                // Matching is on the exact calendar day, so a report dated on a different day of
                // the same month does not count. Because the loop bound is one month past now, a
                // step date in the coming month is also created whenever its day of the month
                // comes before today's.
                if (!JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date == date.Date))
                {
                    // New empty reports get their expiry from the same helper used for the
                    // backfill above, so they do not come back through the MinValue branch on the
                    // next run.
                    JWSchedulerDataObject.AddUpdateCongregationFieldServiceReport(new CongregationFieldServiceReport { Date = date, ExpiryDate = HelperMethods.GetFieldServiceReportExpiryDate(date) }, false);
                    MaintenanceString += " - Creating new empty Congregation Field Service Report: " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Groups whose Name is null, empty or whitespace have it set to an empty string, with one
        /// log line per group. The Where filter is evaluated while the loop runs and does not
        /// change the list.
        /// </summary>
        internal static string FieldServiceGroupsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (FieldServiceGroup fieldServicegroup in JWSchedulerDataObject.FieldServiceGroupsList.Where(x => string.IsNullOrWhiteSpace(x.Name)))
            {
                fieldServicegroup.Name = "";
                MaintenanceString += " - Missing Name. Adding <NAME>" + Environment.NewLine;
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Checks each language or other group for a blank name, then checks whether its meeting
        /// flags are allowed by the program's licence level.
        /// </summary>
        internal static string OtherGroupsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (OtherGroup otherGroup in JWSchedulerDataObject.OtherGroupsList)
            {
                if (string.IsNullOrWhiteSpace(otherGroup.Name))
                {
                    otherGroup.Name = "";
                    MaintenanceString += " - Missing Name. Adding <NAME>" + Environment.NewLine;
                }

                if (otherGroup.HasMidweekMeeting || otherGroup.HasWeekendMeeting)
                {
                    // Midweek and weekend meetings for these groups are kept only under FreeTrial,
                    // CongregationSilver or CongregationGold. Under any other ProgramStatus both
                    // flags are cleared, and the localized feature notice is added to the log
                    // line.
                    if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                        JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationSilver &&
                        JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold)
                    {
                        otherGroup.HasMidweekMeeting = otherGroup.HasWeekendMeeting = false;
                        MaintenanceString += " - Disabling Language Group Meetings: " + otherGroup.Name + ". " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationSilverOrGold + Environment.NewLine;
                    }
                }
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Families with a blank name are reset to an empty string and logged. The same pattern is
        /// used for field service groups and circuits.
        /// </summary>
        internal static string FamiliesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (Family family in JWSchedulerDataObject.FamiliesList.Where(x => string.IsNullOrWhiteSpace(x.Name)))
            {
                family.Name = "";
                MaintenanceString += " - Missing Name. Adding <NAME>" + Environment.NewLine;
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Circuits with a blank name are reset to an empty string and logged. Public speaker
        /// congregations later check their CircuitID against this list.
        /// </summary>
        internal static string CircuitsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (Circuit circuit in JWSchedulerDataObject.CircuitsList.Where(x => string.IsNullOrWhiteSpace(x.Name)))
            {
                circuit.Name = "";
                MaintenanceString += " - Missing Name. Adding <NAME>" + Environment.NewLine;
            }

            return MaintenanceString;
        }

        #region Public Speakers


        /// <summary>
        /// Loops over a copy made with ToList because entries may be deleted inside the loop, and
        /// changing the list during a foreach over the list itself would break enumeration.
        /// </summary>
        internal static string PublicSpeakerCongregationsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (PublicSpeakerCongregation publicSpeakerCongregation in JWSchedulerDataObject.PublicSpeakerCongregationsList.ToList())
            {
                // An entry whose ID equals the user's own Congregation.ID is removed. The continue
                // skips all the later repairs for it.
                if (publicSpeakerCongregation.ID == JWSchedulerDataObject.Congregation.ID)
                {
                    MaintenanceString += " - Duplicate My Congregation found. Removing." + Environment.NewLine;
                    JWSchedulerDataObject.DeletePublicSpeakerCongregation(publicSpeakerCongregation.ID);
                    continue;
                }

                // A blank CircuitID and an unknown CircuitID both end up as "0000-0000" with an
                // empty CircuitName. The else-if excludes "0000-0000", so an entry fixed once is
                // not reported again.
                if (string.IsNullOrWhiteSpace(publicSpeakerCongregation.CircuitID))
                {
                    publicSpeakerCongregation.CircuitName = "";
                    publicSpeakerCongregation.CircuitID = "0000-0000";
                    MaintenanceString += " - Circuit ID missing: " + publicSpeakerCongregation.Name + ". Setting CircuitID to 0000-0000." + Environment.NewLine;
                }
                else if (!JWSchedulerDataObject.CircuitsList.Any(x => x.ID == publicSpeakerCongregation.CircuitID) && publicSpeakerCongregation.CircuitID != "0000-0000")
                {
                    // The log line is built before the fields are cleared so that it still records
                    // the old circuit name and ID.
                    MaintenanceString += " - Circuit missing or deleted: " + publicSpeakerCongregation.Name + ", Circuit Name: " + publicSpeakerCongregation.CircuitName + ", Circuit ID: " + publicSpeakerCongregation.CircuitID + ". Setting CircuitID to 0000-0000." + Environment.NewLine;
                    publicSpeakerCongregation.CircuitName = "";
                    publicSpeakerCongregation.CircuitID = "0000-0000";
                }

                if (string.IsNullOrWhiteSpace(publicSpeakerCongregation.Name))
                {
                    publicSpeakerCongregation.Name = "<NAME>";
                    MaintenanceString += " - Missing Name. Adding <NAME>" + Environment.NewLine;
                }

                // Unlike the congregation's own check, this one fires whenever NextYear differs
                // from the current year plus one. That includes 0, older years and later years,
                // and each time the NextYear weekend day and time are copied into the current
                // values.
                if (publicSpeakerCongregation.NextYear != DateTime.Now.Year + 1)
                {
                    publicSpeakerCongregation.NextYear = DateTime.Now.Year + 1;
                    publicSpeakerCongregation.WeekendMeetingDay = publicSpeakerCongregation.WeekendMeetingDayNextYear;
                    publicSpeakerCongregation.WeekendMeetingTime = publicSpeakerCongregation.WeekendMeetingTimeNextYear;
                    MaintenanceString += " - Updating Meeting Day and Time (for the new year): " + publicSpeakerCongregation.Name + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Removes speakers whose CongregationID is blank or not found among the public speaker
        /// congregations. That list is checked as the previous pass left it, after its own
        /// removals.
        /// </summary>
        internal static string PublicSpeakersMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (Person publicSpeaker in JWSchedulerDataObject.PublicSpeakersList.ToList())
            {
                if (string.IsNullOrWhiteSpace(publicSpeaker.CongregationID) || !JWSchedulerDataObject.PublicSpeakerCongregationsList.Any(x => x.ID == publicSpeaker.CongregationID))
                {
                    MaintenanceString += " - Congregation missing or deleted. Removing Public Speaker: " + publicSpeaker.FirstName + Environment.NewLine;
                    JWSchedulerDataObject.DeletePublicSpeaker(publicSpeaker.ID);
                }

                // A name is treated as missing only when both FirstName and LastName are blank;
                // "<NAME>" then goes into FirstName.
                if (string.IsNullOrWhiteSpace(publicSpeaker.FirstName) && string.IsNullOrWhiteSpace(publicSpeaker.LastName))
                {
                    publicSpeaker.FirstName = "<NAME>";
                    MaintenanceString += " - Missing Name. Adding <NAME>" + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        /// <summary>
        /// Converts requests from the older single-date, single-speaker format to the list-based
        /// format, fills in missing expiry dates, and reports confirmed requests that have no
        /// matching assignment.
        /// </summary>
        internal static string PublicSpeakerRequestsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (PublicSpeakerRequest publicSpeakerRequest in JWSchedulerDataObject.PublicSpeakerRequestsList)
            {
                bool converted = false;

                // Update old Schema
                if (publicSpeakerRequest.DateRequested != DateTime.MinValue)
                {
                    // The old single date is moved back two days and passed to GetNextWeekday with
                    // Saturday, and the result is added to RequestedDates. DateRequested is then
                    // set to MinValue, so the conversion happens only once per request.
                    DateTime requested = publicSpeakerRequest.DateRequested.AddDays(-2).GetNextWeekday(DayOfWeek.Saturday);
                    publicSpeakerRequest.RequestedDates.Add(requested);
                    publicSpeakerRequest.DateRequested = DateTime.MinValue;
                    converted = true;
                }

                // Maps the old Status to RequestStatus as follows: Approved becomes Confirmed,
                // Denied becomes RepliedNoApprovals, Requested becomes NewRequest, and Cancelled
                // becomes Cancelled. Status is then reset to NotRequested so the next run skips
                // it. Denied and Cancelled also get an expiry of now plus
                // DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST days.
                if (publicSpeakerRequest.Status == PublicSpeakerRequestStatus.Approved)
                {
                    publicSpeakerRequest.RequestStatus = PublicSpeakerRequestStatuses.Confirmed;
                    publicSpeakerRequest.Status = PublicSpeakerRequestStatus.NotRequested;
                    converted = true;
                }
                else if (publicSpeakerRequest.Status == PublicSpeakerRequestStatus.Denied)
                {
                    publicSpeakerRequest.RequestStatus = PublicSpeakerRequestStatuses.RepliedNoApprovals;
                    publicSpeakerRequest.Status = PublicSpeakerRequestStatus.NotRequested;
                    publicSpeakerRequest.ExpiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST);
                    converted = true;
                }
                else if (publicSpeakerRequest.Status == PublicSpeakerRequestStatus.Requested)
                {
                    publicSpeakerRequest.RequestStatus = PublicSpeakerRequestStatuses.NewRequest;
                    publicSpeakerRequest.Status = PublicSpeakerRequestStatus.NotRequested;
                    converted = true;
                }
                else if (publicSpeakerRequest.Status == PublicSpeakerRequestStatus.Cancelled)
                {
                    publicSpeakerRequest.RequestStatus = PublicSpeakerRequestStatuses.Cancelled;
                    publicSpeakerRequest.Status = PublicSpeakerRequestStatus.NotRequested;
                    publicSpeakerRequest.ExpiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST);
                    converted = true;
                }

                // Moves the old single SpeakerID and OutlineNumber into a speaker and outline
                // pair. This has to come after the status mapping: an old Approved request has
                // only just become Confirmed, and that is what gives it an approval record.
                if (!string.IsNullOrWhiteSpace(publicSpeakerRequest.SpeakerID))
                {
                    publicSpeakerRequest.RequestedSpeakersAndOutlines.Add(new PublicSpeakerRequestSpeakerAndOutlinePair { SpeakerID = publicSpeakerRequest.SpeakerID, Outlines = new System.Collections.ObjectModel.ObservableCollection<int>() { publicSpeakerRequest.OutlineNumber } });
                    if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Confirmed)
                    {
                        // The approval uses the first entry in RequestedDates in list order. If
                        // the list is empty, FirstOrDefault gives default(DateTime).
                        publicSpeakerRequest.PublicSpeakerRequestApprovals.Add(new PublicSpeakerRequestApproval { Date = publicSpeakerRequest.RequestedDates.FirstOrDefault(), Outline = publicSpeakerRequest.OutlineNumber, SpeakerID = publicSpeakerRequest.SpeakerID, Status = PublicSpeakerRequestApprovalStatuses.Confirmed });
                    }

                    // Clears the old fields so the SpeakerID check fails on later runs and the
                    // pair and approval are not added twice.
                    publicSpeakerRequest.SpeakerID = ""; publicSpeakerRequest.PersonID = 0; publicSpeakerRequest.OutlineNumber = 0;
                    converted = true;
                }

                // Writes one log line per request no matter how many of the conversions above
                // applied, showing the resulting RequestStatus.
                if (converted)
                {
                    MaintenanceString += " - Updating Request to new data format. Request Status: " + publicSpeakerRequest.RequestStatus.ToString() + Environment.NewLine;
                }


                // Denied and Cancelled conversions already set an expiry and skip this step.
                // Otherwise the expiry is the earliest requested date plus the constant number of
                // days; with no requested dates, the count starts from now.
                if (publicSpeakerRequest.ExpiryDate == DateTime.MinValue)
                {
                    if (publicSpeakerRequest.RequestedDates.Count > 0)
                    {
                        publicSpeakerRequest.ExpiryDate = publicSpeakerRequest.RequestedDates.OrderBy(x => x).FirstOrDefault().AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST);
                    }
                    else
                    {
                        publicSpeakerRequest.ExpiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST);
                    }

                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + publicSpeakerRequest.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                // A Confirmed or ConfirmedUpdated request with no assignment carrying its ID in
                // RequestID is only reported. Nothing is created or removed; the message asks the
                // user to refresh requests.
                if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Confirmed || publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated)
                {
                    if (!JWSchedulerDataObject.AssignmentsList.Any(x => x.RequestID == publicSpeakerRequest.ID))
                    {
                        MaintenanceString += " - Confirmed Request, but Public Talk Assignment missing or deleted. RequestID: " + publicSpeakerRequest.ID + ". Please click Refresh Requests." + Environment.NewLine;
                    }
                }
            }

            return MaintenanceString;
        }

        #endregion

        internal static string MeetingAttendanceMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // Remove orphan records
            foreach (MeetingAttendanceRecord meetingAttendanceRecord in JWSchedulerDataObject.MeetingAttendanceRecords)
            {
                // A missing expiry is filled in before the orphan check, so an orphaned record
                // ends this step with ExpiryDate set to UtcNow whatever SetExpiryDate produced.
                if (meetingAttendanceRecord.ExpiryDate == DateTime.MinValue)
                {
                    meetingAttendanceRecord.SetExpiryDate();
                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + meetingAttendanceRecord.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                if (!JWSchedulerDataObject.LanguageGroupsAll.Any(x => x.ID == meetingAttendanceRecord.LanguageGroupID))
                {
                    // Orphaned records are not deleted here. Setting ExpiryDate to UtcNow marks
                    // them as expired, which is what the "Removing" in the message refers to.
                    meetingAttendanceRecord.ExpiryDate = DateTime.UtcNow;
                    MaintenanceString += " - Meeting Attendance exists, but Language Group missing or deleted. Removing. Language Group ID: " + meetingAttendanceRecord.LanguageGroupID + Environment.NewLine;
                }
            }

            // Add missing records
            foreach (OtherGroup languageGroup in JWSchedulerDataObject.LanguageGroupsAll)
            {
                // For each language group, i runs from 35 down to 0, giving 36 months: the current
                // UTC month and the 35 before it. For example, i = 0 gives the first day of the
                // current month and i = 35 gives the first day of the month 35 months earlier.
                for (int i = 35; i > -1; i--)
                {
                    DateTime month = DateTime.UtcNow.AddMonths(-i);
                    DateTime date = new DateTime(month.Year, month.Month, 1);

                    // A record only counts if its Date falls on exactly that first-of-month day
                    // for the same group. Records for groups not in LanguageGroupsAll never match,
                    // so the expired orphans above play no part here.
                    if (!JWSchedulerDataObject.MeetingAttendanceRecords.Any(x => x.Date.Date == date.Date && x.LanguageGroupID == languageGroup.ID))
                    {
                        JWSchedulerDataObject.AddUpdateMeetingAttendanceRecord(new MeetingAttendanceRecord { Date = date, LanguageGroupID = languageGroup.ID }, false);
                        MaintenanceString += " - Creating new empty Meeting Attendance. Date: " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Language Group ID: " + languageGroup.ID + Environment.NewLine;
                    }
                }
            }


            return MaintenanceString;
        }

        internal static string LiteratureRequestsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (LiteratureRequest literatureRequest in JWSchedulerDataObject.LiteratureRequests)
            {
                // Every request with an ID of 5 or less, including 0 and negative IDs, is expired
                // with UtcNow. A run that still finds such a request in the list logs it again.
                if (literatureRequest.ID <= 5)
                {
                    literatureRequest.ExpiryDate = DateTime.UtcNow;
                    MaintenanceString += " - Removing Reoccuring Literature Request (these are auto-generated). Literature Request ID: " + literatureRequest.ID + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        internal static string PersonsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (Person person in JWSchedulerDataObject.PersonsList.ToList())
            {
                if (person.Moved == true)
                {
                    // A moved person needs an expiry on or after MOBILE_MINIMUM_DATE. Anything
                    // earlier, MinValue included, is replaced with six months from now (UTC).
                    if (person.ExpiryDate.Date < ProgramConstants.MOBILE_MINIMUM_DATE.Date)
                    {
                        person.ExpiryDate = DateTime.UtcNow.AddMonths(6);
                        MaintenanceString += " - Person Moved, but missing Expiry Date. Setting Expiry Date: " + person.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    }
                }
                else
                {
                    // A person who has not moved and has an expiry after MOBILE_MINIMUM_DATE gets
                    // MinValue back. An expiry exactly on that date passes both checks and is left
                    // as it is.
                    if (person.ExpiryDate.Date > ProgramConstants.MOBILE_MINIMUM_DATE.Date)
                    {
                        person.ExpiryDate = DateTime.MinValue;
                        MaintenanceString += " - Person Not Moved, but has Expiry Date. Remove Expiry Date" + Environment.NewLine;
                    }
                }

                // Any CongregationID different from the user's congregation is overwritten, not
                // only a blank one.
                if (person.CongregationID != JWSchedulerDataObject.Congregation.ID)
                {
                    person.CongregationID = JWSchedulerDataObject.Congregation.ID;
                    MaintenanceString += " - Person Congregation ID missing. Setting Congregation ID." + Environment.NewLine;
                }

                // A FamilyID of 0 or less means no family. A positive ID with no matching family
                // is cleared along with the cached FamilyName.
                if (person.FamilyID > 0 && !JWSchedulerDataObject.FamiliesList.Any(x => x.ID == person.FamilyID))
                {
                    person.FamilyID = 0;
                    person.FamilyName = "";
                    MaintenanceString += " - Person has Family ID, but Family missing or deleted. Removing Family ID." + Environment.NewLine;
                }

                // Persons with a blank FullName are deleted after the repairs above have already
                // been applied to them. The continue keeps the deleted person out of
                // CreateMissingPublisherReports.
                if (string.IsNullOrWhiteSpace(person.FullName))
                {
                    MaintenanceString += " - Person Name is blank, PersonID: " + person.PersonID + ". Remove." + Environment.NewLine;
                    JWSchedulerDataObject.DeletePerson(person.ID, true);
                    continue;
                }

                // Runs once for each person kept. PublisherReportsMaintenance runs later and
                // checks reports against PersonsList.
                JWSchedulerDataObject.CreateMissingPublisherReports(person);
            }

            return MaintenanceString;
        }

        internal static string UnavailablePeriodsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // Periods are matched on the person's string ID, not on the integer PersonID used by
            // the emergency contact and publisher report passes. The array is built once, before
            // any period is deleted.
            string[] personIDs = JWSchedulerDataObject.PersonsListHere.Select(x => x.ID).ToArray();
            foreach (UnavailablePeriod unavailablePeriod in JWSchedulerDataObject.UnavailablePeriodsList.ToList())
            {
                // The expiry is filled in before the orphan check, so an orphaned period may get a
                // log line for its expiry and then a second line for its removal.
                if (unavailablePeriod.ExpiryDate == DateTime.MinValue)
                {
                    unavailablePeriod.SetExpiryDate();
                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + unavailablePeriod.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                if (!personIDs.Contains(unavailablePeriod.PersonID))
                {
                    MaintenanceString += " - Unavailable Period exists, but Person missing, moved or deleted. Removing." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteUnavailablePeriod(unavailablePeriod.ID);
                }
            }

            return MaintenanceString;
        }

        internal static string EmergencyContactsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // Built from PersonsListHere using the integer PersonID. It is used both for ownership
            // checks and for checking CongregationPersonID links.
            int[] personIDs = JWSchedulerDataObject.PersonsListHere.Select(x => x.PersonID).ToArray();
            foreach (EmergencyContact emergencyContact in JWSchedulerDataObject.EmergencyContactsList.ToList())
            {
                // A contact whose owner is missing is deleted, and continue skips the rest of its
                // checks.
                if (!personIDs.Contains(emergencyContact.PersonID))
                {
                    MaintenanceString += " - Emergency Contact exists, but Person missing, moved or deleted. Removing." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteEmergencyContact(emergencyContact.ID);
                    continue;
                }

                if (string.IsNullOrWhiteSpace(emergencyContact.Name))
                {
                    emergencyContact.Name = "<NAME>";
                    MaintenanceString += " - Missing Name. Adding <NAME>" + Environment.NewLine;
                }

                // A link to a congregation person is kept only if the CongregationPerson flag is
                // set and the linked PersonID is still in the list. Otherwise CongregationPersonID
                // is set to 0.
                if (emergencyContact.CongregationPersonID > 0)
                {
                    if (!emergencyContact.CongregationPerson || !personIDs.Contains(emergencyContact.CongregationPersonID))
                    {
                        emergencyContact.CongregationPersonID = 0;
                        MaintenanceString += " - Emergency Contact has CongregationPersonID, but Congregation Person missing, moved or deleted. Clearing CongregationPersonID." + Environment.NewLine;
                    }
                }

                // Still-linked contacts lose their own Email, Phone and Mobile values. Because the
                // unlink step above runs first, a contact whose link was just dropped keeps its
                // own data.
                if (emergencyContact.CongregationPersonID > 0 && emergencyContact.CongregationPerson)
                {
                    if (!string.IsNullOrEmpty(emergencyContact.Email) || !string.IsNullOrEmpty(emergencyContact.Phone) || !string.IsNullOrEmpty(emergencyContact.Mobile))
                    {
                        emergencyContact.Email = emergencyContact.Phone = emergencyContact.Mobile = "";
                        MaintenanceString += " - Emergency Contact is Congregation Person, clearing unlinked data." + Environment.NewLine;
                    }
                }
            }

            return MaintenanceString;
        }

        internal static string PublisherReportsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // Uses PersonsList, unlike the two passes above, which use PersonsListHere.
            int[] personIDs = JWSchedulerDataObject.PersonsList.Select(x => x.PersonID).ToArray();
            foreach (PublisherReport publisherReport in JWSchedulerDataObject.PublisherReportsList.ToList())
            {
                // Only the first matching branch applies. An orphan is deleted; a report with Date
                // equal to MinValue is deleted; otherwise a missing expiry is calculated from the
                // report Date by the same helper used for congregation reports.
                if (!personIDs.Contains(publisherReport.PersonID))
                {
                    MaintenanceString += " - Publisher Report exists, but Person missing, moved or deleted. Removing." + Environment.NewLine;
                    JWSchedulerDataObject.DeletePublisherReport(publisherReport.ID);
                }
                else if (publisherReport.Date == DateTime.MinValue)
                {
                    MaintenanceString += " - Publisher Report Data is MinValue. PersonID: " + publisherReport.PersonID + ". Delete." + Environment.NewLine;
                    JWSchedulerDataObject.DeletePublisherReport(publisherReport.ID);
                }
                else if (publisherReport.ExpiryDate == DateTime.MinValue)
                {
                    DateTime expiryDate = HelperMethods.GetFieldServiceReportExpiryDate(publisherReport.Date);
                    MaintenanceString += " - Missing Expiry Date, Person ID: " + publisherReport.PersonID + " " + publisherReport.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ". Setting Expiry Date: " + expiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    publisherReport.ExpiryDate = expiryDate;
                }
            }

            return MaintenanceString;
        }

        internal static string CLMSchedulesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (CLMSchedule clmSchedule in JWSchedulerDataObject.CLMSchedulesList.ToList())
            {
                // CLM schedules whose LanguageGroupID is not in LanguageGroupsAll are deleted
                // before the refresh below.
                if (!JWSchedulerDataObject.LanguageGroupsAll.Any(x => x.ID == clmSchedule.LanguageGroupID))
                {
                    MaintenanceString += " - CLM Schedule exists, but Language Group missing or deleted. Removing." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteCLMSchedule(clmSchedule.ID);
                }
            }

            // IsLoadingCLMSchedules is raised for the whole refresh and lowered after it returns.
            JWSchedulerDataObject.IsLoadingCLMSchedules = true;
            JWSchedulerDataObject.RefreshCLMSchedules();
            JWSchedulerDataObject.IsLoadingCLMSchedules = false;

            return MaintenanceString;
        }

        internal static string CLMAssignmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (CLMAssignment clmAssignment in JWSchedulerDataObject.CLMAssignmentsList)
            {
                // Only a missing expiry is repaired here. Assignments that clash with a circuit
                // overseer visit are removed later by COVisitActivitiesMaintenance.
                if (clmAssignment.ExpiryDate == DateTime.MinValue)
                {
                    clmAssignment.SetExpiryDate();
                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + clmAssignment.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        internal static string WeekendMeetingSchedulesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (WeekendMeetingSchedule schedule in JWSchedulerDataObject.WeekendMeetingSchedules)
            {
                if (schedule.ExpiryDate == DateTime.MinValue)
                {
                    // A missing expiry becomes the schedule Date plus
                    // DATA_EXPIRY_DAYS_WEEKEND_SCHEDULE days.
                    schedule.ExpiryDate = schedule.Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_WEEKEND_SCHEDULE);
                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + schedule.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            // Called on every run after the backfill. Anything it adds does not appear in this
            // pass's log.
            JWSchedulerDataObject.AddNewWeekendMeetingSchedules();
            return MaintenanceString;
        }

        internal static string AssignmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList.ToList())
            {
                // Missing expiry dates are filled in silently, with no log line.
                if (assignment.ExpiryDate == DateTime.MinValue)
                {
                    assignment.SetExpiryDate();
                }

                // A local public talk is removed only when all four are empty: speaker
                // congregation ID, visiting congregation name, PersonID (0) and visiting speaker
                // name. Any one of them keeps it.
                if (assignment.Type == AssignmentTypes.LocalPublicTalk && string.IsNullOrWhiteSpace(assignment.PublicSpeakerCongregationID) && string.IsNullOrWhiteSpace(assignment.VisitingCongregationName) && assignment.PersonID == 0 && string.IsNullOrWhiteSpace(assignment.VisitingSpeakerName))
                {
                    MaintenanceString += " - Local Public Talk Assignment found with no Congregation and no Public Speaker. Date: " + assignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ". Removing Assignment." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                    continue;
                }
                else if (assignment.Type == AssignmentTypes.AwayPublicTalk && !JWSchedulerDataObject.PersonsListHere.Any(x => assignment.PersonID == -5 || (assignment.PersonID > 0 && x.PersonID == assignment.PersonID && x.UseForPublicTalksAway == true)))
                {
                    MaintenanceString += " - Away Public Talk Assignment found, but Person missing or deleted. PersonID: " + assignment.PersonID + ". Removing Assignment." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                    continue;
                }
                else if (assignment.Status == PublicSpeakerRequestStatus.Requested || assignment.Status == PublicSpeakerRequestStatus.Cancelled || assignment.Status == PublicSpeakerRequestStatus.Denied)
                {
                    MaintenanceString += " - Public Speaker Assignment found with Status of 'Requested, Cancelled or Denied'. Removing Assignment." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                    continue;
                }

                // The Any check on ID reads the live AssignmentsList, so an item from the snapshot
                // is handled only while it is still in the list. For weekend assignment types and
                // local talks, other entries with the same date, type and language group are
                // deleted, so the first one met in snapshot order is kept.
                if ((HelperMethods.IsAssignmentWeekend(assignment.Type) || assignment.Type == AssignmentTypes.LocalPublicTalk) && JWSchedulerDataObject.AssignmentsList.Any(x => x.ID == assignment.ID))
                {
                    if (assignment.Type != AssignmentTypes.AwayPublicTalk)
                    {
                        foreach (Assignment otherAssignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == assignment.Date.Date && x.Type == assignment.Type && x.LanguageGroupID == assignment.LanguageGroupID && x.ID != assignment.ID).ToList())
                        {
                            MaintenanceString += " - Duplicate Assignment found. " + otherAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Type: " + otherAssignment.Type + ". Removing Assignment." + Environment.NewLine;
                            JWSchedulerDataObject.DeleteAssignment(otherAssignment.ID);
                        }
                    }
                }

                // Away talks are de-duplicated per date and per PersonID instead. Entries with
                // PersonID -5 are left out of the match, so several of them can stay on the same
                // day.
                if (assignment.Type == AssignmentTypes.AwayPublicTalk && JWSchedulerDataObject.AssignmentsList.Any(x => x.ID == assignment.ID))
                {
                    foreach (Assignment otherAssignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == assignment.Date.Date && x.Type == AssignmentTypes.AwayPublicTalk && x.PersonID != -5 && x.PersonID == assignment.PersonID && x.ID != assignment.ID).ToList())
                    {
                        MaintenanceString += " - Duplicate Away Public Talk Assignment found. " + otherAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Person ID: " + assignment.PersonID + ". Removing Assignment." + Environment.NewLine;
                        JWSchedulerDataObject.DeleteAssignment(otherAssignment.ID);
                    }
                }
            }

            return MaintenanceString;
        }

        internal static string DutiesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (Duty duty in JWSchedulerDataObject.DutiesList)
            {
                if (duty.ExpiryDate == DateTime.MinValue)
                {
                    // Missing duty expiry dates come from each duty's own SetExpiryDate.
                    duty.SetExpiryDate();
                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + duty.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        internal static string FieldServiceLocationsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // Only a non-deleted location with ID -1 triggers the delete. An entry with that ID
            // already flagged Deleted is ignored.
            if (JWSchedulerDataObject.FieldServiceLocations.Any(x => x.ID == -1 && x.Deleted == false))
            {
                MaintenanceString += " - Kingdom Hall Location duplicate found. Removing location." + Environment.NewLine;
                JWSchedulerDataObject.DeleteFieldServiceLocation(-1);
            }

            return MaintenanceString;
        }

        internal static string FieldServiceMeetingsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (FieldServiceMeeting fieldServiceMeeting in JWSchedulerDataObject.FieldServiceMeetingsList)
            {
                if (fieldServiceMeeting.ExpiryDate == DateTime.MinValue)
                {
                    // A missing expiry becomes the meeting Date plus
                    // DATA_EXPIRY_DAYS_FIELD_SERVICE_MEETING days.
                    fieldServiceMeeting.ExpiryDate = fieldServiceMeeting.Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_FIELD_SERVICE_MEETING);
                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + fieldServiceMeeting.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        internal static string PublicWitnessingReservationsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // The person ID array is taken once. Reservations are handled in ascending Position
            // order from a copy, because the loop deletes from the list.
            int[] personIDs = JWSchedulerDataObject.PersonsListHere.Select(x => x.PersonID).ToArray();
            foreach (PublicWitnessingReservation reservation in JWSchedulerDataObject.PublicWitnessingReservationsList.OrderBy(x => x.Position).ToList())
            {
                if (reservation.ExpiryDate == DateTime.MinValue)
                {
                    reservation.ExpiryDate = reservation.Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_WITNESSING_RESERVATION);
                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + reservation.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                // Checked in this order, and the first matching rule wins: a duplicate with the
                // same day, shift and position is removed; then a reservation whose PersonID is
                // neither -2 nor -6 and is not a current person is removed; then the location and
                // date-range checks run.
                if (JWSchedulerDataObject.PublicWitnessingReservationsList.Any(x => x.Date.Date == reservation.Date.Date && x.ShiftID == reservation.ShiftID && x.Position == reservation.Position && x.ID != reservation.ID))
                {
                    MaintenanceString += " - Duplicate Public Witnessing Reservation for same Shift and same Position. Remove." + Environment.NewLine;
                    JWSchedulerDataObject.DeletePublicWitnessingReservation(reservation.ID, false);
                }
                else if (reservation.PersonID != -2 && reservation.PersonID != -6 && !personIDs.Contains(reservation.PersonID))
                {
                    MaintenanceString += " - Public Witnessing Reservation exists, but Person is missing, moved or deleted. Remove." + Environment.NewLine;
                    JWSchedulerDataObject.DeletePublicWitnessingReservation(reservation.ID, false);
                    continue;
                }
                else
                {
                    // The location is found through the shift: the first location whose shift list
                    // contains the reservation's ShiftID. No match means the reservation is
                    // removed.
                    PublicWitnessingLocation location = JWSchedulerDataObject.PublicWitnessingLocationsList.FirstOrDefault(x => x.PublicWitnessingShifts.Any(y => y.ID == reservation.ShiftID));
                    if (location == null)
                    {
                        MaintenanceString += " - Public Witnessing Reservation exists, but Location is missing or deleted. Remove." + Environment.NewLine;
                        JWSchedulerDataObject.DeletePublicWitnessingReservation(reservation.ID, false);
                    }
                    else if (location.AvailableFrom.Date <= reservation.Date.Date && location.AvailableTo.Date >= reservation.Date.Date)
                    {
                        continue;
                    }
                    else
                    {
                        MaintenanceString += " - Public Witnessing Reservation exists, but falls outside of Location Available From or Available To dates. Remove." + Environment.NewLine;
                        JWSchedulerDataObject.DeletePublicWitnessingReservation(reservation.ID, false);
                    }
                }
            }

            return MaintenanceString;
        }

        internal static string MaintenanceTasksMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (MaintenanceTask maintenanceTask in JWSchedulerDataObject.MaintenanceTasksList)
            {
                // A CategoryID of 0 or less means no category. A positive ID with no matching
                // category is reset to 0.
                if (maintenanceTask.CategoryID > 0 && !JWSchedulerDataObject.MaintenanceTaskCategoriesList.Any(x => x.ID == maintenanceTask.CategoryID))
                {
                    maintenanceTask.CategoryID = 0;
                    MaintenanceString += " - Maintenance Tasks CategoryID exists, but Category missing or deleted. Clear CategoryID." + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        internal static string COVisitActivitiesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";
            // Loops over a copy, since activities may be deleted inside the loop.
            foreach (COVisitActivity activity in JWSchedulerDataObject.COVisitActivitiesList.ToList())
            {
                if (activity.ExpiryDate == DateTime.MinValue)
                {
                    activity.ExpiryDate = activity.Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_CO_VISIT_ACTIVITY);
                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + activity.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                // An activity is kept only if an event with its EventID exists and has a
                // StartDate. The event's Type is not checked here.
                if (!JWSchedulerDataObject.CongregationEventsList.Any(x => x.ID == activity.EventID && x.StartDate != null))
                {
                    MaintenanceString += " - Circuit Overseer Visit Activity exists, but Circuit Overseer Visit Event missing or deleted. Remove." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteCOVisitActivity(activity.ID);
                }
            }

            // Takes the first circuit overseer event, in list order, whose StartDate is now or
            // later in local time. List order decides which one, not the earliest date.
            CongregationEvent upcomingCOVisitEvent = JWSchedulerDataObject.CongregationEventsList.FirstOrDefault(x => x.Type == EventTypes.CircuitOverseer && x.StartDate != null && x.StartDate >= DateTime.Now);
            if (upcomingCOVisitEvent != null)
            {
                // Both dates come from GetNextWeekday. The Monday is looked up from two days
                // before the start date, and the Saturday from the start date itself. All the
                // clean-up below is limited to the event's LanguageGroupID.
                DateTime mondayDate = upcomingCOVisitEvent.StartDate.Value.AddDays(-2).GetNextWeekday(DayOfWeek.Monday);
                DateTime saturdayDate = upcomingCOVisitEvent.StartDate.Value.GetNextWeekday(DayOfWeek.Saturday);

                // Removes CLM assignments on that Monday with School greater than 1. Because this
                // runs on every pass while the event is upcoming, assignments added again for that
                // week are removed again.
                foreach (CLMAssignment clmAssignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == mondayDate.Date && x.School > 1 && upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID).ToList())
                {
                    MaintenanceString += " - Upcoming Circuit Overseer Visit Event detected. Removing Auxiliary School Assignment: " + clmAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    JWSchedulerDataObject.DeleteCLMAssignment(clmAssignment.ID);
                }

                // Also removes the congregation Bible study conductor and reader parts (CBS and
                // CBSReader) on that Monday.
                foreach (CLMAssignment clmAssignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == mondayDate.Date && (x.PartType == PartTypes.CBS || x.PartType == PartTypes.CBSReader) && upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID).ToList())
                {
                    MaintenanceString += " - Upcoming Circuit Overseer Visit Event detected. Removing CBS Conductor and CSB Reader Assignment: " + clmAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    JWSchedulerDataObject.DeleteCLMAssignment(clmAssignment.ID);
                }

                CLMSchedule clmSchedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == mondayDate.Date && upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID);
                // Fills in the overseer name and a placeholder talk description, made from the
                // localized Title in angle brackets, only when both fields are blank, so text
                // entered by the user is not overwritten.
                if (clmSchedule != null && string.IsNullOrWhiteSpace(clmSchedule.COName) && string.IsNullOrWhiteSpace(clmSchedule.CBSDescription))
                {
                    MaintenanceString += " - Upcoming Circuit Overseer Visit Event detected. Setting Circuit Overseer Name and default Service Talk title." + Environment.NewLine;
                    clmSchedule.COName = JWSchedulerDataObject.Congregation.CircuitOverseerName;
                    clmSchedule.CBSDescription = "<" + JWSchedulerDataObject.CongregationLanguageUI.Title + ">";
                }

                // Removes Watchtower reader assignments on the computed Saturday.
                foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Type == AssignmentTypes.WatchtowerReader && x.Date.Date == saturdayDate.Date && upcomingCOVisitEvent.LanguageGroupID == x.LanguageGroupID).ToList())
                {
                    MaintenanceString += " - Upcoming Circuit Overseer Visit Event detected. Removing Watchtower Reader assignment: " + assignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                }
            }

            return MaintenanceString;
        }

        internal static string TerritoriesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // Territories numbered 0 are deleted first, from a copy. The second loop then walks
            // the live list, since it only edits fields.
            foreach (Territory territory in JWSchedulerDataObject.TerritoriesList.Where(x => x.Number == 0).ToList())
            {
                MaintenanceString += " - Territory missing Territory Number, TerritoryID: " + territory.ID + ". Remove." + Environment.NewLine;
                JWSchedulerDataObject.DeleteTerritory(territory.ID);
            }

            foreach (Territory territory in JWSchedulerDataObject.TerritoriesList)
            {
                // A CategoryID not found in TerritoryCategoriesList is reset to 0, and an AreaID
                // not found in TerritoryAreasList is reset to 0. Each reset gets its own log line
                // naming the territory ID.
                if (!JWSchedulerDataObject.TerritoryCategoriesList.Any(x => x.ID == territory.CategoryID))
                {
                    MaintenanceString += " - Territory Category not found. Setting Category to 'No Category'. TerritoryID: " + territory.ID + Environment.NewLine;
                    territory.CategoryID = 0;
                }

                if (!JWSchedulerDataObject.TerritoryAreasList.Any(x => x.ID == territory.AreaID))
                {
                    MaintenanceString += " - Territory Area not found. Clearing Territory Area. TerritoryID: " + territory.ID + Environment.NewLine;
                    territory.AreaID = 0;
                }
            }

            return MaintenanceString;
        }

        internal static string TerritoryAddressesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // Both ID arrays are taken once, after TerritoriesMaintenance. Languages come from the
            // CongregationTerritory object whose ID was aligned earlier in this run.
            int[] territoryIDs = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();
            int[] languageIDs = JWSchedulerDataObject.CongregationTerritory.Languages.Select(x => x.ID).ToArray();
            foreach (TerritoryAddress territoryAddress in JWSchedulerDataObject.TerritoryAddressesList.ToList())
            {
                if (!territoryIDs.Contains(territoryAddress.TerritoryID))
                {
                    MaintenanceString += " - Territory Address exists, but Territory missing or deleted. Remove." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteTerritoryAddress(territoryAddress.ID, false);
                }

                // LanguageID 0 means no language and is never cleared. A non-zero ID missing from
                // the congregation's languages is reset to 0.
                if (territoryAddress.LanguageID != 0 && !languageIDs.Contains(territoryAddress.LanguageID))
                {
                    MaintenanceString += " - Territory Address has language, but Language missing or deleted. Clearing Language, ID: " + territoryAddress.LanguageID + "." + Environment.NewLine;
                    territoryAddress.LanguageID = 0;
                }
            }

            return MaintenanceString;
        }

        internal static string TerritoryAddressApartmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            int[] territoryIDs = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();
            // The address IDs are taken after the address pass has run, so apartments under
            // addresses removed there are treated as orphans.
            int[] addressIDs = JWSchedulerDataObject.TerritoryAddressesList.Select(x => x.ID).ToArray();
            int[] languageIDs = JWSchedulerDataObject.CongregationTerritory.Languages.Select(x => x.ID).ToArray();
            foreach (TerritoryAddressApartment territoryAddressApartment in JWSchedulerDataObject.TerritoryAddressApartmentsList.ToList())
            {
                // Only one removal rule applies to each apartment. A missing territory is checked
                // first; a missing address is checked only when the territory exists.
                if (!territoryIDs.Contains(territoryAddressApartment.TerritoryID))
                {
                    MaintenanceString += " - Territory Address Apartment exists, but Territory missing or deleted. Remove." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteTerritoryAddressApartment(territoryAddressApartment.ID, false);
                }
                else if (!addressIDs.Contains(territoryAddressApartment.TerritoryAddressID))
                {
                    MaintenanceString += " - Territory Address Apartment exists, but Territory Address missing or deleted. Remove." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteTerritoryAddressApartment(territoryAddressApartment.ID, false);
                }

                if (territoryAddressApartment.LanguageID != 0 && !languageIDs.Contains(territoryAddressApartment.LanguageID))
                {
                    MaintenanceString += " - Territory Address Apartment has language, but Language missing or deleted. Clearing Language, ID: " + territoryAddressApartment.LanguageID + "." + Environment.NewLine;
                    territoryAddressApartment.LanguageID = 0;
                }
            }

            return MaintenanceString;
        }

        internal static string TerritoryAssignmentsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            int[] territoryIDs = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();
            foreach (TerritoryAssignment territoryAssignment in JWSchedulerDataObject.TerritoryAssignmentsList.ToList())
            {
                // The expiry is worked out from DateCompleted if set, otherwise from DateAssigned,
                // through HelperMethods. With neither date it becomes UtcNow.
                if (territoryAssignment.ExpiryDate == DateTime.MinValue)
                {
                    if (territoryAssignment.DateCompleted != null)
                    {
                        territoryAssignment.ExpiryDate = HelperMethods.GetTerritoryAssignmentExpiryDate((DateTime)territoryAssignment.DateCompleted);
                    }
                    else if (territoryAssignment.DateAssigned != null)
                    {
                        territoryAssignment.ExpiryDate = HelperMethods.GetTerritoryAssignmentExpiryDate((DateTime)territoryAssignment.DateAssigned);
                    }
                    else
                    {
                        territoryAssignment.ExpiryDate = DateTime.UtcNow;
                    }

                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + territoryAssignment.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }

                if (!territoryIDs.Contains(territoryAssignment.TerritoryID))
                {
                    MaintenanceString += " - Territory Assignment exists, but Territory missing or deleted. Territory ID: " + territoryAssignment.TerritoryID + ". Remove this Territory Assignment." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteTerritoryAssignment(territoryAssignment.ID);
                }

                // When HasDataExpired reports the expiry as past and the assignment still holds an
                // assigned date, a publisher or a speaker congregation, those fields are cleared,
                // along with CampaignID and FieldServiceGroupID. DateCompleted is kept.
                if (CongregationSharingHelpers.HasDataExpired(territoryAssignment.ExpiryDate))
                {
                    if (territoryAssignment.DateAssigned != null || territoryAssignment.PublisherID != 0 || !string.IsNullOrWhiteSpace(territoryAssignment.PublicSpeakerCongregationID))
                    {
                        MaintenanceString += " - Territory Assignment expired, but is only Territory Assignment for this territory. Territory ID: " + territoryAssignment.TerritoryID + ". Keeping Completed Date and removing other data." + Environment.NewLine;
                        territoryAssignment.DateAssigned = null;
                        territoryAssignment.PublisherID = territoryAssignment.CampaignID = territoryAssignment.FieldServiceGroupID = 0;
                        territoryAssignment.PublicSpeakerCongregationID = "";
                    }
                }
            }

            return MaintenanceString;
        }

        internal static string TerritoryCategoriesMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // Reads TerritoryCategories rather than TerritoryCategoriesList. A non-deleted entry
            // with ID 0 leads to DeleteTerritoryCategory(0).
            if (JWSchedulerDataObject.TerritoryCategories.Any(x => x.ID == 0 && x.Deleted == false))
            {
                MaintenanceString += " - Duplicate Territory Category 'No Category' found. Remove." + Environment.NewLine;
                JWSchedulerDataObject.DeleteTerritoryCategory(0);
            }

            return MaintenanceString;
        }

        internal static string TerritoryLabelsMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            int[] territoryIDs = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();
            foreach (TerritoryLabel territoryLabel in JWSchedulerDataObject.TerritoryLabelsList.ToList())
            {
                if (!territoryIDs.Contains(territoryLabel.TerritoryID))
                {
                    MaintenanceString += " - Territory Label exists, but Territory missing or deleted. Remove." + Environment.NewLine;
                    JWSchedulerDataObject.DeleteTerritoryLabel(territoryLabel.ID);
                }

                // Degrees are calculated only when both meter values are non-zero and both degree
                // values are zero, so labels that already have degrees are never converted again.
                // The result's Y is stored as LatitudeDegrees and its X as LongitudeDegrees.
                if (territoryLabel.LatitudeMeters != 0 && territoryLabel.LongitudeMeters != 0 && territoryLabel.LatitudeDegrees == 0 && territoryLabel.LongitudeDegrees == 0)
                {
                    PointShape pointShape = HelperMethods.ReprojectPointShapeMetersToDecimalDegrees(new PointShape(territoryLabel.LatitudeMeters, territoryLabel.LongitudeMeters));
                    territoryLabel.LatitudeDegrees = pointShape.Y;
                    territoryLabel.LongitudeDegrees = pointShape.X;
                    MaintenanceString += " - Territory Label exists, but missing Latitude Degrees and Longitude Degrees. Adding." + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        internal static string TasksUserMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            foreach (TaskUser taskUser in JWSchedulerDataObject.TasksUserList)
            {
                if (taskUser.ExpiryDate == DateTime.MinValue)
                {
                    // A missing expiry counts from CompletedDate when the task has one, otherwise
                    // from DueDate, plus DATA_EXPIRY_DAYS_TASK_USER days.
                    if (taskUser.CompletedDate != null)
                    {
                        taskUser.ExpiryDate = ((DateTime)taskUser.CompletedDate).AddDays(ProgramConstants.DATA_EXPIRY_DAYS_TASK_USER);
                    }
                    else
                    {
                        taskUser.ExpiryDate = taskUser.DueDate.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_TASK_USER);
                    }

                    MaintenanceString += " - Missing Expiry Date. Setting Expiry Date: " + taskUser.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return MaintenanceString;
        }

        internal static string TasksAutomaticMaintenance(JWSchedulerDataObject JWSchedulerDataObject)
        {
            string MaintenanceString = "";

            // Automatic tasks are created only when congregation sharing is turned off. The pass
            // always returns an empty string, so nothing is logged.
            if (!JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
            {
                TaskCreator.CreateAutomaticTasksForUser(JWSchedulerDataObject);
            }

            return MaintenanceString;
        }

        internal static string FileMaintenance()
        {
            string MaintenanceString = "";

            try
            {
                // Old Files and Folders (deprecated folders)
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\AppLogs\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\AppLogs\", true); }
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\AppLogs\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\AppLogs\", true); }
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\SharingLogs\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\SharingLogs\", true); }
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\ErrorLogs\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\ErrorLogs\", true); } 
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\EmailLogs\")) { Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\EmailLogs\", true); }

                List<string> paths = new List<string>();
                paths.Add(ProgramConstants.ERROR_LOGS_FOLDER);
                paths.Add(ProgramConstants.DATA_ADD_UPDATE_DELETE_LOGS_FOLDER);
                paths.Add(ProgramConstants.DATA_EXPIRED_LOGS_FOLDER);
                paths.Add(ProgramConstants.DATA_MAINTENANCE_LOGS_FOLDER);
                paths.Add(ProgramConstants.EMAIL_LOGS_FOLDER);

                // Only files directly inside each log folder are checked; subfolders are not
                // searched. A file is deleted once its last write time plus
                // LOCAL_LOG_FILES_MAX_DAYS is earlier than the local time now.
                foreach (string path in paths)
                {
                    if (Directory.Exists(path))
                    {
                        foreach (string filePath in Directory.GetFiles(path))
                        {
                            FileInfo fileInfo = new FileInfo(filePath);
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
                // Everything sits in one try block, so the first failure, such as a locked file,
                // stops the rest of the file cleanup. The exception goes to the error log and the
                // rest of the maintenance run carries on.
                LogWriter.WriteErrorLog(ex.ToString());
            }

            return MaintenanceString;
        }
    }
}
