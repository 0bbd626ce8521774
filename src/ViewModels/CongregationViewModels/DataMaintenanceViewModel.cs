/*
 * Scans the congregation data held in the shared JWSchedulerDataObject for orphaned, duplicate or
 * out-of-range records, and can also delete or expire them. Both commands lead into
 * PerformDataMaintenance. It clears the logs, runs one check per data area the user may edit, adds
 * each non-empty result under a heading, and finally splits the combined text into two display
 * columns. Each check walks a collection and writes one ' - ' line per problem. It changes the
 * record only when its removeProblemData flag is true, so detection and removal follow the same
 * rules. The log properties raise change notifications, so a bound view can follow each rewrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Enums = JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    /// <summary>
    /// View model for data maintenance. Apart from the report text and the problem flag it holds no
    /// data of its own, and it reads and changes everything through the JWSchedulerDataObject
    /// passed to the constructor.
    /// </summary>
    internal class DataMaintenanceViewModel : ObservableObject
    {
        /// <summary>
        /// The instance supplied by the caller; every collection checked and every delete or expiry
        /// goes through it.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Set by the detect command from whether the report is blank, and cleared by the remove
        /// command.
        /// </summary>
        private bool _hasProblemData;

        public DataMaintenanceViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Raises a change notification only when the value actually changes, like the three log
        /// properties below.
        /// </summary>
        public bool HasProblemData
        {
            get { return _hasProblemData; }
            set
            {
                if (_hasProblemData != value)
                {
                    _hasProblemData = value;
                    RaisePropertyChanged("HasProblemData");
                }
            }
        }

        /// <summary>
        /// Full report text built by PerformDataMaintenance. RebuildDataProblemsLogColumns splits
        /// this text into columns, and the remove command is enabled only while it is not blank.
        /// </summary>
        private string _dataProblemsLog = "";
        public string DataProblemsLog
        {
            get { return _dataProblemsLog; }
            set
            {
                if (_dataProblemsLog != value)
                {
                    _dataProblemsLog = value;
                    RaisePropertyChanged("DataProblemsLog");
                }
            }
        }

        /// <summary>
        /// First display column: the first half of the report lines, or ProgramUI.None after a
        /// detect run that found nothing.
        /// </summary>
        private string _dataProblemsLog1 = "";
        public string DataProblemsLog1
        {
            get { return _dataProblemsLog1; }
            set
            {
                if (_dataProblemsLog1 != value)
                {
                    _dataProblemsLog1 = value;
                    RaisePropertyChanged("DataProblemsLog1");
                }
            }
        }

        /// <summary>
        /// Second display column: the report lines left after the first half.
        /// </summary>
        private string _dataProblemsLog2 = "";
        public string DataProblemsLog2
        {
            get { return _dataProblemsLog2; }
            set
            {
                if (_dataProblemsLog2 != value)
                {
                    _dataProblemsLog2 = value;
                    RaisePropertyChanged("DataProblemsLog2");
                }
            }
        }

        /// <summary>
        /// A new RelayCommand is built on each read of this property; it runs the scan in
        /// detect-only mode, leaving the data unchanged.
        /// </summary>
        public ICommand DetectDataProblems
        {
            get { return new RelayCommand(DetectDataProblemsExecuteAsync, CanDetectDataProblemsExecute); }
        }

        /// <summary>
        /// Both commands are disabled while ProgramStatus is PendingRegistration.
        /// </summary>
        private bool CanDetectDataProblemsExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != Enums.ProgramStatusTypes.PendingRegistration;
        }

        /// <summary>
        /// Runs the scan without changing data, then sets the flag from the result. The order
        /// matters: PerformDataMaintenance rewrites DataProblemsLog1 as it rebuilds the columns, so
        /// the None text has to be written after it returns or it would be overwritten.
        /// </summary>
        private void DetectDataProblemsExecuteAsync()
        {
            PerformDataMaintenance(false);

            // In detect mode only section headings and ' - ' lines are written, so a blank log
            // means that no check found anything.
            HasProblemData = !string.IsNullOrWhiteSpace(DataProblemsLog);
            if (!HasProblemData)
            {
                DataProblemsLog1 = JWSchedulerDataObject.ProgramUI.None;
            }
        }

        /// <summary>
        /// Builds a command that runs the same checks but deletes or expires each flagged record.
        /// </summary>
        public ICommand RemoveProblemData
        {
            get { return new RelayCommand(RemoveProblemDataExecuteAsync, CanRemoveProblemDataExecute); }
        }

        /// <summary>
        /// Removal is offered only while a report exists. After a removal run the log still holds
        /// the title, the separator lines and the completion text, so this stays true until a
        /// detect run comes back clean.
        /// </summary>
        private bool CanRemoveProblemDataExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != Enums.ProgramStatusTypes.PendingRegistration
                   && !string.IsNullOrWhiteSpace(DataProblemsLog);
        }

        /// <summary>
        /// Runs the scan in remove mode. The flag is cleared whatever the resulting log says; in
        /// this mode the log lists what was acted on.
        /// </summary>
        private void RemoveProblemDataExecuteAsync()
        {
            PerformDataMaintenance(true);
            HasProblemData = false;
        }

        /// <summary>
        /// Splits the report into two roughly equal columns. Example: 'A\r\nB\r\nC\r\n' splits into
        /// four elements, A, B, C and an empty string from the trailing newline. Half is (4+1)/2 =
        /// 2, so column one holds A and B, and column two holds C and the empty line.
        /// </summary>
        private void RebuildDataProblemsLogColumns()
        {
            // A null log is treated as empty. That gives a single empty element, with half = 1, so
            // both columns end up as empty strings.
            string[] allLines = (DataProblemsLog ?? "")
                .Replace("\r\n", "\n") // normalize Windows newlines
                .Split(new[] { '\n' }, StringSplitOptions.None);

            // Integer division rounds down, so adding one puts any extra line in the first column:
            // 7 lines give half = 4 and 6 lines give half = 3.
            int half = (allLines.Length + 1) / 2;  // split evenly (first column slightly longer if odd)

            DataProblemsLog1 = string.Join(Environment.NewLine, allLines.Take(half));
            DataProblemsLog2 = string.Join(Environment.NewLine, allLines.Skip(half));
        }

        /// <summary>
        /// Central routine behind both commands. The removeProblemData flag is passed unchanged to
        /// every check, so detect and remove runs apply the same rules and write the same problem
        /// lines; only the side effects and the framing text differ.
        /// </summary>
        private void PerformDataMaintenance(bool removeProblemData)
        {
            // All three text properties are reset first, so a new run never adds to the output of
            // an earlier one.
            DataProblemsLog1 = DataProblemsLog2 = DataProblemsLog = "";

            // Remove mode opens the log with a title line and a separator, which make the log
            // non-blank even when no check finds anything.
            if (removeProblemData)
            {
                DataProblemsLog += JWSchedulerDataObject.ProgramUI.RemoveProblemData + Environment.NewLine;
                DataProblemsLog += " =================================================== " + Environment.NewLine;
            }

            // Each data area is checked only when the user has edit access to that shared data
            // type. Areas without access are skipped silently and add nothing to the log.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.MeetingAttendanceRecord))
            {
                // A heading is written only when the check returned non-blank text. The extra
                // NewLine after the check's own trailing newline leaves a blank line between
                // sections.
                string meetingAttendanceMaintenanceLog = MeetingAttendanceMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(meetingAttendanceMaintenanceLog))
                {
                    DataProblemsLog += "Meeting Attendance Maintenance" + Environment.NewLine;
                    DataProblemsLog += meetingAttendanceMaintenanceLog + Environment.NewLine;
                }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Family))
            {
                string familiesMaintenanceLog = FamiliesMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(familiesMaintenanceLog))
                {
                    DataProblemsLog += "Families Maintenance" + Environment.NewLine;
                    DataProblemsLog += familiesMaintenanceLog + Environment.NewLine;
                }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.PublisherReport))
            {
                string publisherReportsMaintenanceLog = PublisherReportsMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(publisherReportsMaintenanceLog))
                {
                    DataProblemsLog += "Publisher Reports Maintenance" + Environment.NewLine;
                    DataProblemsLog += publisherReportsMaintenanceLog + Environment.NewLine;
                }
            }

            // Both CLM checks run under one access check, schedules first and assignments second.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.CLMAssignment))
            {
                string clmSchedulesMaintenanceLog = CLMSchedulesMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(clmSchedulesMaintenanceLog))
                {
                    DataProblemsLog += "CLM Schedules Maintenance" + Environment.NewLine;
                    DataProblemsLog += clmSchedulesMaintenanceLog + Environment.NewLine;
                }
                string clmAssignmentsMaintenanceLog = CLMAssignmentsMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(clmAssignmentsMaintenanceLog))
                {
                    DataProblemsLog += "CLM Assignments Maintenance" + Environment.NewLine;
                    DataProblemsLog += clmAssignmentsMaintenanceLog + Environment.NewLine;
                }
            }

            // Weekend schedules and weekend assignments share the AssignmentWeekend access check.
            // The schedule check only sets ExpiryDate on schedules and leaves the assignment list
            // alone.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.AssignmentWeekend))
            {
                string weekendMeetingSchedulesMaintenanceLog = WeekendMeetingSchedulesMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(weekendMeetingSchedulesMaintenanceLog))
                {
                    DataProblemsLog += "Weekend Meeting Schedules Maintenance" + Environment.NewLine;
                    DataProblemsLog += weekendMeetingSchedulesMaintenanceLog + Environment.NewLine;
                }
                string assignmentsWeekendMaintenanceLog = AssignmentsWeekendMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(assignmentsWeekendMaintenanceLog))
                {
                    DataProblemsLog += "Assignments Maintenance" + Environment.NewLine;
                    DataProblemsLog += assignmentsWeekendMaintenanceLog + Environment.NewLine;
                }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Duty))
            {
                string dutiesMaintenanceLog = DutiesMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(dutiesMaintenanceLog))
                {
                    DataProblemsLog += "Duties Maintenance" + Environment.NewLine;
                    DataProblemsLog += dutiesMaintenanceLog + Environment.NewLine;
                }
            }

            // Public witnessing reservations are checked under the FieldServiceMeeting shared data
            // type.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceMeeting))
            {
                string publicWitnessingReservationsMaintenanceLog = PublicWitnessingReservationsMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(publicWitnessingReservationsMaintenanceLog))
                {
                    DataProblemsLog += "Public Witnessing Reservations Maintenance" + Environment.NewLine;
                    DataProblemsLog += publicWitnessingReservationsMaintenanceLog + Environment.NewLine;
                }
            }

            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.COVisitActivity))
            {
                string cOVisitActivitiesMaintenanceLog = COVisitActivitiesMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(cOVisitActivitiesMaintenanceLog))
                {
                    DataProblemsLog += "Circuit Overseer Visit Activities Maintenance" + Environment.NewLine;
                    DataProblemsLog += cOVisitActivitiesMaintenanceLog + Environment.NewLine;
                }
            }

            // All four territory checks share the Territory1 access check. Each reads its ID
            // snapshots when it starts, so a later check sees the lists as the earlier checks in
            // this pass left them.
            if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Territory1))
            {
                string territoryAddressesMaintenanceLog = TerritoryAddressesMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(territoryAddressesMaintenanceLog))
                {
                    DataProblemsLog += "Territory Addresses Maintenance" + Environment.NewLine;
                    DataProblemsLog += territoryAddressesMaintenanceLog + Environment.NewLine;
                }
                string territoryAddressApartmentsMaintenanceLog = TerritoryAddressApartmentsMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(territoryAddressApartmentsMaintenanceLog))
                {
                    DataProblemsLog += "Territory Address Apartments Maintenance" + Environment.NewLine;
                    DataProblemsLog += territoryAddressApartmentsMaintenanceLog + Environment.NewLine;
                }
                string territoryAssignmentsMaintenanceLog = TerritoryAssignmentsMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(territoryAssignmentsMaintenanceLog))
                {
                    DataProblemsLog += "Territory Assignments Maintenance" + Environment.NewLine;
                    DataProblemsLog += territoryAssignmentsMaintenanceLog + Environment.NewLine;
                }
                string territoryLabelsMaintenanceLog = TerritoryLabelsMaintenance(removeProblemData);
                if (!string.IsNullOrWhiteSpace(territoryLabelsMaintenanceLog))
                {
                    DataProblemsLog += "Territory Labels Maintenance" + Environment.NewLine;
                    DataProblemsLog += territoryLabelsMaintenanceLog + Environment.NewLine;
                }
            }

            // Remove mode closes with a separator and the Completed text, which has no trailing
            // newline.
            if (removeProblemData)
            {
                DataProblemsLog += " =================================================== " + Environment.NewLine;
                DataProblemsLog += JWSchedulerDataObject.ProgramUI.Completed;
            }

            // Columns are rebuilt last so that they match the finished log; the detect command may
            // still replace the first column afterwards.
            RebuildDataProblemsLogColumns();
        }

        /// <summary>
        /// Flags attendance records whose LanguageGroupID matches no entry in LanguageGroupsAll.
        /// Removal sets ExpiryDate to the current UTC time instead of deleting, so the record stays
        /// in the collection. Because nothing is removed, the loop can walk the live collection
        /// without taking a copy.
        /// </summary>
        private string MeetingAttendanceMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";
            foreach (MeetingAttendanceRecord attrRecord in JWSchedulerDataObject.MeetingAttendanceRecords)
            {
                if (!JWSchedulerDataObject.LanguageGroupsAll.Any(x => x.ID == attrRecord.LanguageGroupID))
                {
                    deficienciesLog += " - Meeting Attendance Record exists, but Language Group not found. Language Group ID: " + attrRecord.LanguageGroupID + Environment.NewLine;
                    if (removeProblemData)
                    {
                        attrRecord.ExpiryDate = DateTime.UtcNow;
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// Flags families that no entry in PersonsList refers to through FamilyID; having no
        /// members is the only condition checked.
        /// </summary>
        private string FamiliesMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";
            // The loop walks a ToList copy, so DeleteFamily can change FamiliesList while the
            // iteration goes on. The other deleting checks below use the same pattern.
            foreach (Family family in JWSchedulerDataObject.FamiliesList.ToList())
            {
                if (!JWSchedulerDataObject.PersonsList.Any(x => x.FamilyID == family.ID))
                {
                    deficienciesLog += " - Family exists, but no Persons in family. Family: " + family.Name + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteFamily(family.ID);
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// Flags reports whose PersonID matches no entry in PersonsList. Each line includes the
        /// report date, formatted with ShortDateFormat from Settings, to help identify the report.
        /// </summary>
        private string PublisherReportsMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";
            foreach (PublisherReport report in JWSchedulerDataObject.PublisherReportsList.ToList())
            {
                if (!JWSchedulerDataObject.PersonsList.Any(x => x.PersonID == report.PersonID))
                {
                    deficienciesLog += " - Publisher Report exists, but no matching person found. PersonID: " + report.PersonID + " " + report.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeletePublisherReport(report.ID);
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// Flags CLM schedules whose LanguageGroupID matches no entry in LanguageGroupsAll, and
        /// deletes them in remove mode.
        /// </summary>
        private string CLMSchedulesMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";
            foreach (CLMSchedule schedule in JWSchedulerDataObject.CLMSchedulesList.ToList())
            {
                if (!JWSchedulerDataObject.LanguageGroupsAll.Any(x => x.ID == schedule.LanguageGroupID))
                {
                    deficienciesLog += " - CLM Schedule exists, but Language Group not found. LanguageGroupID: " + schedule.LanguageGroupID + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteCLMSchedule(schedule.ID);
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// Only assignments with a PersonID of zero or more are checked, so negative IDs are never
        /// reported. The rest must match an entry in PersonsListHere, unlike the family and report
        /// checks, which use PersonsList.
        /// </summary>
        private string CLMAssignmentsMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";
            foreach (CLMAssignment assignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.PersonID >= 0).ToList())
            {
                if (!JWSchedulerDataObject.PersonsListHere.Any(x => x.PersonID == assignment.PersonID))
                {
                    deficienciesLog += " - CLM Assignment exists, but no matching person found. PersonID: " + assignment.PersonID + " " + assignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + assignment.PartType + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteCLMAssignment(assignment.ID);
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// Each language group ID is turned into text with ToString and compared with the
        /// schedule's string LanguageGroupID, so only an exact text match counts. Removal expires
        /// the schedule by setting ExpiryDate to the local time; the schedule is not deleted.
        /// </summary>
        private string WeekendMeetingSchedulesMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";
            foreach (WeekendMeetingSchedule schedule in JWSchedulerDataObject.WeekendMeetingSchedules.ToList())
            {
                if (!JWSchedulerDataObject.LanguageGroupsAll.Any(x => x.ID.ToString() == schedule.LanguageGroupID))
                {
                    deficienciesLog += " - Weekend Meeting Schedule exists, but Language Group not found. LanguageGroupID: " + schedule.LanguageGroupID + Environment.NewLine;
                    if (removeProblemData)
                    {
                        schedule.ExpiryDate = DateTime.Now;
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// Checks assignments in three mutually exclusive branches. The first takes local public
        /// talks with no speaker and no congregation. The second takes away public talks with a
        /// PersonID of zero or more. Every other assignment falls to the third branch, which looks
        /// for duplicates.
        /// </summary>
        private string AssignmentsWeekendMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";
            // Holds the duplicates deleted in remove mode, so that when the outer loop later
            // reaches one of them it does not search for duplicates of an assignment already
            // deleted. In detect mode the list stays empty, so a duplicate pair A and B is
            // reported twice, once while visiting A and once while visiting B.
            List<Assignment> deletedAssignments = new List<Assignment>();
            foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList.ToList())
            {
                // A local talk counts as empty only when all four speaker sources are missing: no
                // speaker congregation ID, no visiting congregation name, a PersonID of exactly 0
                // and no visiting speaker name. Any one of them being present keeps the
                // assignment.
                if (assignment.Type == AssignmentTypes.LocalPublicTalk && string.IsNullOrWhiteSpace(assignment.PublicSpeakerCongregationID) && string.IsNullOrWhiteSpace(assignment.VisitingCongregationName) && assignment.PersonID == 0 && string.IsNullOrWhiteSpace(assignment.VisitingSpeakerName))
                {
                    deficienciesLog += " - Local Public Talk Assignment found with no Congregation and no Public Speaker. Date: " + assignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                    }
                }
                else if (assignment.Type == AssignmentTypes.AwayPublicTalk && assignment.PersonID >= 0)
                {
                    // Both fields are compared with the empty string directly, so a null or
                    // whitespace value counts as present here. When an outgoing congregation is
                    // present, the person must be in PersonsListHere and marked
                    // UseForPublicTalksAway, or the assignment is reported.
                    if (assignment.OutgoingTalkCongregationID == "" && assignment.VisitingCongregationName == "")
                    {
                        deficienciesLog += " - Away Public Talk Assignment found, but no Outgoing Congregation." + Environment.NewLine;
                        if (removeProblemData)
                        {
                            JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                        }
                    }
                    else if (!JWSchedulerDataObject.PersonsListHere.Any(x => x.PersonID == assignment.PersonID && x.UseForPublicTalksAway))
                    {
                        deficienciesLog += " - Away Public Talk Assignment found, but Person not found. PersonID: " + assignment.PersonID + Environment.NewLine;
                        if (removeProblemData)
                        {
                            JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                        }
                    }

                }
                else
                {
                    // Reached by every assignment that is neither an empty local talk nor an away
                    // talk with a PersonID of zero or more. Weekend types and local talks are
                    // compared with others on the same day, with the same type and the same
                    // language group. Each match is reported as a duplicate, and in remove mode
                    // the match is deleted while the current assignment is kept.
                    if ((HelperMethods.IsAssignmentWeekend(assignment.Type) || assignment.Type == AssignmentTypes.LocalPublicTalk) && assignment.Type != AssignmentTypes.AwayPublicTalk && !deletedAssignments.Contains(assignment))
                    {
                        // The match compares Date.Date, so the time of day is ignored. The ToList
                        // copy keeps this inner loop independent of the deletes it makes.
                        foreach (Assignment assignment2 in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == assignment.Date.Date && x.Type == assignment.Type && x.LanguageGroupID == assignment.LanguageGroupID && x.ID != assignment.ID).ToList())
                        {
                            deficienciesLog += " - Duplicate Assignment found. " + assignment2.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Type: " + assignment2.Type + Environment.NewLine;
                            if (removeProblemData)
                            {
                                JWSchedulerDataObject.DeleteAssignment(assignment2.ID);
                                deletedAssignments.Add(assignment2);
                            }
                        }
                    }
                    // Only away talks with a negative PersonID get here, because the earlier
                    // branch takes those with zero or more. Others on the same day with the same
                    // PersonID are reported as duplicates; no duplicates are reported when that
                    // PersonID is -5.
                    if (assignment.Type == AssignmentTypes.AwayPublicTalk)
                    {
                        foreach (Assignment assignment2 in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == assignment.Date.Date && x.Type == AssignmentTypes.AwayPublicTalk && x.PersonID != -5 && x.PersonID == assignment.PersonID && x.ID != assignment.ID))
                        {
                            deficienciesLog += " - Duplicate Away Public Talk Assignment found. " + assignment2.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Person ID: " + assignment.PersonID + Environment.NewLine;
                            if (removeProblemData)
                            {
                                JWSchedulerDataObject.DeleteAssignment(assignment2.ID);
                            }
                        }
                    }

                }

            }
            return deficienciesLog;
        }

        /// <summary>
        /// Checks that each duty's target exists, chosen by AssignTo: a person in PersonsListHere,
        /// a field service group, or an other group. UserID holds the target's ID in all three
        /// cases, and duties with any other AssignTo value are not checked.
        /// </summary>
        private string DutiesMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";
            foreach (Duty duty in JWSchedulerDataObject.DutiesList.ToList())
            {
                if (duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    // The UserID > 0 test is inside the predicate, so a person duty with a UserID
                    // of zero or less never finds a match and is always reported.
                    if (!JWSchedulerDataObject.PersonsListHere.Any(x => duty.UserID > 0 && x.PersonID == duty.UserID))
                    {
                        deficienciesLog += " - Duty (Person) found, but Person not found. PersonID: " + duty.UserID + Environment.NewLine;
                        if (removeProblemData)
                        {
                            JWSchedulerDataObject.DeleteDuty(duty.ID);
                        }
                    }
                }
                else if (duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    if (!JWSchedulerDataObject.FieldServiceGroupsList.Any(x => x.ID == duty.UserID))
                    {
                        deficienciesLog += " - Duty (FieldServiceGroup) found, but Field Service Group not found. FieldServiceGroupID: " + duty.UserID + Environment.NewLine;
                        if (removeProblemData)
                        {
                            JWSchedulerDataObject.DeleteDuty(duty.ID);
                        }
                    }
                }
                else if (duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    if (!JWSchedulerDataObject.OtherGroupsList.Any(x => x.ID == duty.UserID))
                    {
                        deficienciesLog += " - Duty (OtherGroup) found, but Other Group not found. OtherGroupID: " + duty.UserID + Environment.NewLine;
                        if (removeProblemData)
                        {
                            JWSchedulerDataObject.DeleteDuty(duty.ID);
                        }
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// The first rule a reservation breaks reports it and the remaining rules are skipped. The
        /// rules, in order, are: a duplicate for the same day, shift and position; a PersonID
        /// greater than zero that is not in PersonsListHere; no location owning its shift; a date
        /// outside the location's availability range.
        /// </summary>
        private string PublicWitnessingReservationsMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";

            // Person IDs are copied into an array once, so the person list is not queried again
            // for each reservation.
            var allPersonsIDs = JWSchedulerDataObject.PersonsListHere.Select(x => x.PersonID).ToArray();
            // Reservations are visited in Position order, and each is compared with the live list.
            // In detect mode both members of a duplicate pair are reported, so the log shows the
            // same line twice.
            foreach (var pwRes in JWSchedulerDataObject.PublicWitnessingReservationsList.OrderBy(x => x.Position).ToList())
            {
                if (JWSchedulerDataObject.PublicWitnessingReservationsList.Any(x => x.Date.Date == pwRes.Date.Date && x.ShiftID == pwRes.ShiftID && x.Position == pwRes.Position && x.ID != pwRes.ID))
                {
                    deficienciesLog += " - Duplicate Public Witnessing Reservation for same Shift and same Position" + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeletePublicWitnessingReservation(pwRes.ID, false);
                    }
                }
                else if (pwRes.PersonID > 0 && !allPersonsIDs.Contains(pwRes.PersonID))
                {
                    deficienciesLog += " - Public Witnessing Reservation exists, but Person is not found. PersonID: " + pwRes.PersonID + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeletePublicWitnessingReservation(pwRes.ID, false);
                    }
                }
                else
                {
                    // get the location
                    PublicWitnessingLocation pwLoc = JWSchedulerDataObject.PublicWitnessingLocationsList.FirstOrDefault(x => x.PublicWitnessingShifts.Any(y => y.ID == pwRes.ShiftID));
                    // The location is the first one that has a shift whose ID equals the
                    // reservation's ShiftID; null means no location contains that shift.
                    if (pwLoc == null)
                    {
                        deficienciesLog += " - Public Witnessing Reservation exists, but Location is missing or deleted" + Environment.NewLine;
                        if (removeProblemData)
                        {
                            JWSchedulerDataObject.DeletePublicWitnessingReservation(pwRes.ID, false);
                        }
                    }
                    else
                    {
                        // Only the date parts are compared, so both boundary days are inside the
                        // range. For a location available from the 1st to the 10th, reservations
                        // on the 1st and on the 10th pass, and one on the 11th is reported.
                        if (pwLoc.AvailableFrom.Date > pwRes.Date.Date || pwLoc.AvailableTo.Date < pwRes.Date.Date)
                        {
                            deficienciesLog += " - Public Witnessing Reservation exists, but falls outside of Location Available From or Available To dates" + Environment.NewLine;
                            if (removeProblemData)
                            {
                                JWSchedulerDataObject.DeletePublicWitnessingReservation(pwRes.ID, false);
                            }
                        }
                    }

                }
            }

            return deficienciesLog;
        }

        /// <summary>
        /// An activity is kept only if CongregationEventsList has an event with its EventID and a
        /// StartDate that is not null. If the event exists but has no start date, the activity is
        /// still reported.
        /// </summary>
        private string COVisitActivitiesMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";
            foreach (COVisitActivity eventActivity in JWSchedulerDataObject.COVisitActivitiesList.ToList())
            {
                if (!JWSchedulerDataObject.CongregationEventsList.Any(x => x.ID == eventActivity.EventID && x.StartDate != null))
                {
                    deficienciesLog += " - Circuit Overseer Visit Activity exists, but Circuit Overseer Visit Event missing or deleted" + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteCOVisitActivity(eventActivity.ID);
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// Territory IDs are read once into an array. Each address whose TerritoryID is not among
        /// them is reported, together with its LogAddress text.
        /// </summary>
        private string TerritoryAddressesMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";

            var allTerritoryIDs = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();

            foreach (TerritoryAddress address in JWSchedulerDataObject.TerritoryAddressesList.ToList())
            {
                if (!allTerritoryIDs.Contains(address.TerritoryID))
                {
                    deficienciesLog += " - Territory Address exists, but Territory not found. TerritoryID: " + address.TerritoryID + ", Address: " + address.LogAddress + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteTerritoryAddress(address.ID, false);
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// The territory test comes first, so an apartment with a missing territory is reported
        /// only once, and the address test runs only for apartments whose territory exists. Both ID
        /// arrays are read when this method starts, so they show the lists as
        /// TerritoryAddressesMaintenance left them in this pass.
        /// </summary>
        private string TerritoryAddressApartmentsMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";

            var allTerritoryIDs = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();
            var allTerrAddressesIDs = JWSchedulerDataObject.TerritoryAddressesList.Select(x => x.ID).ToArray();


            foreach (TerritoryAddressApartment apartment in JWSchedulerDataObject.TerritoryAddressApartmentsList.ToList())
            {
                if (!allTerritoryIDs.Contains(apartment.TerritoryID))
                {
                    deficienciesLog += " - Territory Address Apartment exists, but Territory not found. TerritoryID: " + apartment.TerritoryID + ", Apartment: " + apartment.Number + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteTerritoryAddressApartment(apartment.ID, false);
                    }
                }
                else if (!allTerrAddressesIDs.Contains(apartment.TerritoryAddressID))
                {
                    deficienciesLog += " - Territory Address Apartment exists, but Territory Address not found. TerritoryAddressID: " + apartment.TerritoryAddressID + ", Apartment: " + apartment.Number + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteTerritoryAddressApartment(apartment.ID, false);
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// Reports territory assignments whose TerritoryID is not in TerritoriesList, and deletes
        /// them in remove mode.
        /// </summary>
        private string TerritoryAssignmentsMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";

            var allTerritoryIDs = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();

            foreach (TerritoryAssignment terrAssignment in JWSchedulerDataObject.TerritoryAssignmentsList.ToList())
            {
                if (!allTerritoryIDs.Contains(terrAssignment.TerritoryID))
                {
                    deficienciesLog += " - Territory Assignment exists, but Territory not found. Territory ID: " + terrAssignment.TerritoryID + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteTerritoryAssignment(terrAssignment.ID);
                    }
                }
            }
            return deficienciesLog;
        }

        /// <summary>
        /// Applies the same rule as the assignment check to territory labels; it is the last check
        /// in a pass.
        /// </summary>
        private string TerritoryLabelsMaintenance(bool removeProblemData)
        {
            string deficienciesLog = "";

            var allTerritoryIDs = JWSchedulerDataObject.TerritoriesList.Select(x => x.ID).ToArray();

            foreach (TerritoryLabel terrLabel in JWSchedulerDataObject.TerritoryLabelsList.ToList())
            {
                if (!allTerritoryIDs.Contains(terrLabel.TerritoryID))
                {
                    deficienciesLog += " - Territory Label exists, but Territory not found. Territory ID: " + terrLabel.TerritoryID + Environment.NewLine;
                    if (removeProblemData)
                    {
                        JWSchedulerDataObject.DeleteTerritoryLabel(terrLabel.ID);
                    }
                }
            }
            return deficienciesLog;
        }
    }
}
