/*
 * Builds the dashboard status summaries for the midweek meeting schedule, publisher reports,
 * congregation reports and field service groups. Each method first resets its own six numbered
 * slots (a date or object plus a display string) and its summary text. It then scans lists on
 * JWSchedulerDataObject and fills the slots in the order items are found. When a seventh item is
 * found, "..." is appended to the sixth slot. The methods share no local state and each writes
 * only its own properties, so they can run in any order, but all of them read
 * JWSchedulerDataObject lists and settings that must already be loaded.
 */
#nullable disable
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Linq;
using System.Windows.Threading;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    partial class MeViewModel : ObservableObject
    {
        /// <summary>
        /// Finds midweek meeting parts that still have no assignee, and assigned parts whose person
        /// is away on that meeting's date. Both are limited to a window running from about six days
        /// ago up to the configured horizon. Two counters drive the two slot sets independently, so
        /// one part can only ever land in one of the two lists.
        /// </summary>
        private void SetCLMStatus()
        {
            // Everything is cleared first so that slots left over from a previous call with more
            // findings do not linger; any slot beyond the final count stays "" or default.
            CLMPartsNotScheduledText = "";
            CLMPart1NotScheduledDate = CLMPart2NotScheduledDate = CLMPart3NotScheduledDate = CLMPart4NotScheduledDate = CLMPart5NotScheduledDate = CLMPart6NotScheduledDate = default;
            CLMPart1NotScheduledDisplay = CLMPart2NotScheduledDisplay = CLMPart3NotScheduledDisplay = CLMPart4NotScheduledDisplay = CLMPart5NotScheduledDisplay = CLMPart6NotScheduledDisplay = "";
            // Keeps counting past six so the summary text shows the true total even though only
            // six entries are listed.
            var notScheduledCount = 0;
            CLMAwayConflictsText = "";
            CLMAwayPeriodConflict1Date = CLMAwayPeriodConflict2Date = CLMAwayPeriodConflict3Date = CLMAwayPeriodConflict4Date = CLMAwayPeriodConflict5Date = CLMAwayPeriodConflict6Date = default;
            CLMAwayPeriodConflict1Display = CLMAwayPeriodConflict2Display = CLMAwayPeriodConflict3Display = CLMAwayPeriodConflict4Display = CLMAwayPeriodConflict5Display = CLMAwayPeriodConflict6Display = "";
            var awayConflicts = 0;
            // Schedules dated more than six days before now are dropped. Ordering by date makes
            // slot 1 the earliest problem, slot 2 the next and so on.
            foreach (var clmSchedule in JWSchedulerDataObject.CLMSchedulesList.Where(x => x.Date > DateTime.Now.AddDays(-6)).OrderBy(x => x.Date))
            {
                // Weeks beyond now plus LifeAndMinistryMeetingNotScheduledPeriod months are
                // skipped. For example, with a value of 2, a schedule dated more than two months
                // after today is ignored. The loop continues rather than breaks, so every
                // remaining schedule is still evaluated against this test.
                if (clmSchedule.Date > DateTime.Now.AddMonths(JWSchedulerDataObject.Settings.LifeAndMinistryMeetingNotScheduledPeriod))
                {
                    //future CLM data is not complete
                    continue;
                }
                // Both lookups pass -2, the same value the assignment search below uses for
                // LanguageGroupID, so events and assignments are matched for the same group.
                var eventThisMidweek = JWSchedulerDataObject.GetEventThisMidweek(clmSchedule.Date, -2);
                var congregationEventsThisWeek = JWSchedulerDataObject.GetCongregationEventsThisWeek(clmSchedule.Date, -2);
                //if there's an assembly, convention, memorial, or no midweek meeting then don't bother
                if (congregationEventsThisWeek.Any(x => x.Type == EventTypes.Assembly)) { continue; }
                // Assemblies and conventions are checked across the whole week, while NoMeeting
                // and Memorial are checked only on the midweek event. If no midweek event exists,
                // the ?. yields null and the week is kept.
                if (congregationEventsThisWeek.Any(x => x.Type == EventTypes.Convention)) { continue; }
                if (eventThisMidweek?.Type == EventTypes.NoMeeting) { continue; }
                if (eventThisMidweek?.Type == EventTypes.Memorial) { continue; }

                // School numbers are 1-based. If UsualSchools is zero or less, no part of this
                // week is checked at all.
                for (var school = 1; school <= JWSchedulerDataObject.CongregationSchedule.UsualSchools; school++)
                {
                    // Every PartTypes value is tried. MustScheduleCLMPart, which also receives the
                    // midweek event, decides whether that part applies to this week and school.
                    foreach (PartTypes partType in Enum.GetValues(typeof(PartTypes)))
                    {
                        // The label is taken from the UI part list by the enum's integer value. If
                        // the value is past the end of that list, ElementAtOrDefault returns null
                        // and the label ends up empty or only the school suffix.
                        var partName = JWSchedulerDataObject.ProgramUI.PartTypes.ElementAtOrDefault((int)partType);
                        // School 1 keeps the plain part name, while other schools get a suffix,
                        // e.g. school 2 gives "<part> <School text> 2".
                        if (school > 1) { partName = partName + " " + JWSchedulerDataObject.ProgramUI.School + " " + school; }
                        if (MustScheduleCLMPart(partType, clmSchedule, school, eventThisMidweek))
                        {
                            // A part counts as assigned only when an assignment matches on
                            // calendar date (time ignored), part, school and language group -2 and
                            // has a nonzero PersonID. A matching row with PersonID 0 is treated as
                            // unscheduled.
                            var currentCLMAssignment = JWSchedulerDataObject.CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == clmSchedule.Date.Date && x.PartType == partType && x.PersonID != 0 && x.School == school && x.LanguageGroupID == -2);
                            // Unassigned parts go to the not-scheduled list. Assigned ones are
                            // checked for away conflicts instead.
                            if (currentCLMAssignment == null)
                            {
                                notScheduledCount++;
                                if (notScheduledCount == 1)
                                {
                                    CLMPart1NotScheduledDate = clmSchedule.Date;
                                    // Slot 1 has no leading space. Slots 2 to 6 start with a space
                                    // so that the slots read as one space-separated list when
                                    // shown side by side.
                                    CLMPart1NotScheduledDisplay = clmSchedule.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + partName + ")";
                                }
                                else if (notScheduledCount == 2)
                                {
                                    CLMPart2NotScheduledDate = clmSchedule.Date;
                                    CLMPart2NotScheduledDisplay = " " + clmSchedule.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + partName + ")";
                                }
                                else if (notScheduledCount == 3)
                                {
                                    CLMPart3NotScheduledDate = clmSchedule.Date;
                                    CLMPart3NotScheduledDisplay = " " + clmSchedule.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + partName + ")";
                                }
                                else if (notScheduledCount == 4)
                                {
                                    CLMPart4NotScheduledDate = clmSchedule.Date;
                                    CLMPart4NotScheduledDisplay = " " + clmSchedule.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + partName + ")";
                                }
                                else if (notScheduledCount == 5)
                                {
                                    CLMPart5NotScheduledDate = clmSchedule.Date;
                                    CLMPart5NotScheduledDisplay = " " + clmSchedule.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + partName + ")";
                                }
                                else if (notScheduledCount == 6)
                                {
                                    CLMPart6NotScheduledDate = clmSchedule.Date;
                                    CLMPart6NotScheduledDisplay = " " + clmSchedule.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + partName + ")";
                                }
                                else if (notScheduledCount == 7)
                                {
                                    // Only the seventh find appends the marker, so the "..." is
                                    // never repeated. Finds eight and later change only the
                                    // counter.
                                    CLMPart6NotScheduledDisplay += "...";
                                }
                            }
                            else
                            {
                                // The away lookup key is the congregation ID, a hyphen and the
                                // person ID. The date checked is the meeting time derived from the
                                // schedule date, not the schedule date itself.
                                if (JWSchedulerDataObject.IsAway(JWSchedulerDataObject.Congregation.ID + "-" + currentCLMAssignment.PersonID, HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject)))
                                {
                                    awayConflicts++;
                                    if (awayConflicts == 1)
                                    {
                                        CLMAwayPeriodConflict1Date = clmSchedule.Date;
                                        // The text shows the derived meeting date plus the
                                        // person's display name, while the Date slot keeps the raw
                                        // schedule date.
                                        CLMAwayPeriodConflict1Display = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentCLMAssignment.PersonID, NameFormats.DisplayName, "", false);
                                    }
                                    else if (awayConflicts == 2)
                                    {
                                        CLMAwayPeriodConflict2Date = clmSchedule.Date;
                                        CLMAwayPeriodConflict2Display = " " + HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentCLMAssignment.PersonID, NameFormats.DisplayName, "", false);
                                    }
                                    else if (awayConflicts == 3)
                                    {
                                        CLMAwayPeriodConflict3Date = clmSchedule.Date;
                                        CLMAwayPeriodConflict3Display = " " + HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentCLMAssignment.PersonID, NameFormats.DisplayName, "", false);
                                    }
                                    else if (awayConflicts == 4)
                                    {
                                        CLMAwayPeriodConflict4Date = clmSchedule.Date;
                                        CLMAwayPeriodConflict4Display = " " + HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentCLMAssignment.PersonID, NameFormats.DisplayName, "", false);
                                    }
                                    else if (awayConflicts == 5)
                                    {
                                        CLMAwayPeriodConflict5Date = clmSchedule.Date;
                                        CLMAwayPeriodConflict5Display = " " + HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentCLMAssignment.PersonID, NameFormats.DisplayName, "", false);
                                    }
                                    else if (awayConflicts == 6)
                                    {
                                        CLMAwayPeriodConflict6Date = clmSchedule.Date;
                                        CLMAwayPeriodConflict6Display = " " + HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentCLMAssignment.PersonID, NameFormats.DisplayName, "", false);
                                    }
                                    else if (awayConflicts == 7)
                                    {
                                        CLMAwayPeriodConflict6Display += "...";
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // With nothing found, the summary stays the "" set at the start, so no count text
            // appears.
            if (notScheduledCount > 0)
            {
                CLMPartsNotScheduledText = notScheduledCount + " " + JWSchedulerDataObject.ProgramUI.PartsNotScheduled;
            }
            // Uses the same rule as above: the away-conflict summary is set only when at least one
            // conflict was counted.
            if (awayConflicts > 0)
            {
                CLMAwayConflictsText = awayConflicts + " " + JWSchedulerDataObject.ProgramUI.AwayPeriodConflicts;
            }
        }
        /// <summary>
        /// Lists active persons with missing monthly reports, relative to the first day of the
        /// current month. There is one slot per person, not per report.
        /// </summary>
        private void SetSecretaryReportsMissing()
        {
            // All slots and texts are reset so values from an earlier call do not survive when
            // fewer persons are found now.
            SecretaryMissingReportDate1 = SecretaryMissingReportDate2 = SecretaryMissingReportDate3 = SecretaryMissingReportDate4 = SecretaryMissingReportDate5 = SecretaryMissingReportDate6 = default;
            SecretaryMissingReportPerson1Display = SecretaryMissingReportPerson2Display = SecretaryMissingReportPerson3Display = SecretaryMissingReportPerson4Display = SecretaryMissingReportPerson5Display = SecretaryMissingReportPerson6Display = "";
            SecretaryMissingReportsDisplay = "";

            var missingReportsCount = 0;
            // missingReportsCount totals every missing report, while publishersCount counts
            // persons with at least one, and only the latter picks the slot.
            var publishersCount = 0;
            // The first day of the current month at midnight is the reference passed to
            // GetMissingReports.
            var thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            foreach (var person in JWSchedulerDataObject.PersonsListActive)
            {
                // Each active person is checked separately. Persons with no missing reports add
                // nothing and take no slot.
                var missingReports = GetMissingReports(person, thisMonth);
                missingReportsCount += missingReports.Count;
                if (missingReports.Count > 0)
                {
                    publishersCount++;
                    var personMissingReportsDisplay = person.DisplayName + " ";
                    // At most three months are written, each as "yyyy-MM" followed by a space. The
                    // trailing space is then trimmed.
                    foreach (var missingReport in missingReports.Take(3))
                    {
                        personMissingReportsDisplay += missingReport.Date.ToString("yyyy-MM") + " ";
                    }
                    personMissingReportsDisplay = personMissingReportsDisplay.TrimEnd(' ', ',');

                    // More than three missing reports end the text with "...; ", and otherwise it
                    // ends with ";". For example, four reports give the name, three months and
                    // "...; ".
                    if (missingReports.Count > 3) { personMissingReportsDisplay += "...; "; } else { personMissingReportsDisplay += ";"; }
                    if (publishersCount == 1)
                    {
                        // The date slot takes the first report GetMissingReports returned, so the
                        // meaning of this date depends on that method's ordering.
                        SecretaryMissingReportDate1 = missingReports.First().Date;
                        SecretaryMissingReportPerson1Display = personMissingReportsDisplay;
                    }
                    else if (publishersCount == 2)
                    {
                        SecretaryMissingReportDate2 = missingReports.First().Date;
                        SecretaryMissingReportPerson2Display = personMissingReportsDisplay;
                    }
                    else if (publishersCount == 3)
                    {
                        SecretaryMissingReportDate3 = missingReports.First().Date;
                        SecretaryMissingReportPerson3Display = personMissingReportsDisplay;
                    }
                    else if (publishersCount == 4)
                    {
                        SecretaryMissingReportDate4 = missingReports.First().Date;
                        SecretaryMissingReportPerson4Display = personMissingReportsDisplay;
                    }
                    else if (publishersCount == 5)
                    {
                        SecretaryMissingReportDate5 = missingReports.First().Date;
                        SecretaryMissingReportPerson5Display = personMissingReportsDisplay;
                    }
                    else if (publishersCount == 6)
                    {
                        SecretaryMissingReportDate6 = missingReports.First().Date;
                        SecretaryMissingReportPerson6Display = personMissingReportsDisplay;
                    }
                    else if (publishersCount == 7)
                    {
                        // The seventh person with missing reports appends "..." to the sixth entry
                        // once. Later persons only add to the counts.
                        SecretaryMissingReportPerson6Display += "...";
                    }

                }
            }
            // Unlike the other summaries, this one is always set, so zero missing reports still
            // shows "0" followed by the label.
            SecretaryMissingReportsDisplay = missingReportsCount + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.MissingReports;
        }
        /// <summary>
        /// Lists unsubmitted congregation reports for the twelve whole months before the current
        /// month, in the order the list holds them, since no sort is applied.
        /// </summary>
        private void SetCongregationFieldServiceReportsStatus()
        {
            CongregationFieldServiceReportsNotSubmittedDisplay = "";


            // Clears the text and date slots so stale entries disappear when fewer unsubmitted
            // reports remain.
            CongregationFieldServiceReportNotSubmitted1Display = CongregationFieldServiceReportNotSubmitted2Display = CongregationFieldServiceReportNotSubmitted3Display = CongregationFieldServiceReportNotSubmitted4Display = CongregationFieldServiceReportNotSubmitted5Display = CongregationFieldServiceReportNotSubmitted6Display = "";
            CongregationFieldServiceReportNotSubmitted1Date = CongregationFieldServiceReportNotSubmitted2Date = CongregationFieldServiceReportNotSubmitted3Date = CongregationFieldServiceReportNotSubmitted4Date = CongregationFieldServiceReportNotSubmitted5Date = CongregationFieldServiceReportNotSubmitted6Date = default;
            var count = 0;

            // The window is [first of this month minus 12 months, first of this month). For
            // example, any day in June covers the previous June through this May, which is 12
            // reports at most.
            var thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // Only reports with Submitted == false are counted. The current month is excluded
            // because of the strict "<".
            foreach (var unsubmittedReport in JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date >= thisMonth.AddMonths(-12).Date && x.Date < thisMonth.Date && x.Submitted == false))
            {
                count++;
                if (count == 1)
                {
                    // The first slot has no leading space, while later slots prefix one, matching
                    // the other lists.
                    CongregationFieldServiceReportNotSubmitted1Display = unsubmittedReport.Date.ToString("yyyy-MM");
                    CongregationFieldServiceReportNotSubmitted1Date = unsubmittedReport.Date;
                }
                else if (count == 2)
                {
                    CongregationFieldServiceReportNotSubmitted2Display = " " + unsubmittedReport.Date.ToString("yyyy-MM");
                    CongregationFieldServiceReportNotSubmitted2Date = unsubmittedReport.Date;
                }
                else if (count == 3)
                {
                    CongregationFieldServiceReportNotSubmitted3Display = " " + unsubmittedReport.Date.ToString("yyyy-MM");
                    CongregationFieldServiceReportNotSubmitted3Date = unsubmittedReport.Date;
                }
                else if (count == 4)
                {
                    CongregationFieldServiceReportNotSubmitted4Display = " " + unsubmittedReport.Date.ToString("yyyy-MM");
                    CongregationFieldServiceReportNotSubmitted4Date = unsubmittedReport.Date;
                }
                else if (count == 5)
                {
                    CongregationFieldServiceReportNotSubmitted5Display = " " + unsubmittedReport.Date.ToString("yyyy-MM");
                    CongregationFieldServiceReportNotSubmitted5Date = unsubmittedReport.Date;
                }
                else if (count == 6)
                {
                    CongregationFieldServiceReportNotSubmitted6Display = " " + unsubmittedReport.Date.ToString("yyyy-MM");
                    CongregationFieldServiceReportNotSubmitted6Date = unsubmittedReport.Date;
                }
                else if (count == 7)
                {
                    // Appends the overflow marker once, when a seventh unsubmitted report is
                    // found.
                    CongregationFieldServiceReportNotSubmitted6Display += "...";
                }

            }
            // The summary is left empty when every report in the window is submitted.
            if (count > 0)
            {
                CongregationFieldServiceReportsNotSubmittedDisplay = count + " " + JWSchedulerDataObject.ProgramUI.CongregationFieldServiceReportsNotYetSubmitted;
            }
        }
        /// <summary>
        /// Reports persons with no valid field service group, and groups lacking an overseer or an
        /// assistant. Two separate counters feed two slot sets.
        /// </summary>
        private void SetFieldServiceGroupsStatus()
        {
            var notAssigned = 0;
            var missing = 0;
            PublishersNotAssignedGroupDisplay = "";
            // Person and group slots are reset to default (null) so stale references do not
            // remain.
            NotAssignedGroupPerson1 = NotAssignedGroupPerson2 = NotAssignedGroupPerson3 = NotAssignedGroupPerson4 = NotAssignedGroupPerson5 = NotAssignedGroupPerson6 = default;
            NotAssignedGroupPerson1Display = NotAssignedGroupPerson2Display = NotAssignedGroupPerson3Display = NotAssignedGroupPerson4Display = NotAssignedGroupPerson5Display = NotAssignedGroupPerson6Display = "";

            FieldServiceGroupsMissingOverseerAssistantDisplay = "";
            FieldServiceGroupMissingOverseerAssistant1 = FieldServiceGroupMissingOverseerAssistant2 = FieldServiceGroupMissingOverseerAssistant3 = FieldServiceGroupMissingOverseerAssistant4 = FieldServiceGroupMissingOverseerAssistant5 = FieldServiceGroupMissingOverseerAssistant6 = default;
            FieldServiceGroupMissingOverseerAssistant1Display = FieldServiceGroupMissingOverseerAssistant2Display = FieldServiceGroupMissingOverseerAssistant3Display = FieldServiceGroupMissingOverseerAssistant4Display = FieldServiceGroupMissingOverseerAssistant5Display = FieldServiceGroupMissingOverseerAssistant6Display = "";

            // Only persons in PersonsListHere whose Privilege is not No are checked for a group.
            foreach (var person in JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege != Privilege.No))
            {
                // A person counts as unassigned when the group ID is zero or negative, or points
                // to an ID absent from FieldServiceGroupsList, such as a group that no longer
                // exists.
                if (person.FieldServiceGroupID <= 0 || !JWSchedulerDataObject.FieldServiceGroupsList.Any(x => x.ID == person.FieldServiceGroupID))
                {
                    notAssigned++;
                    if (notAssigned == 1)
                    {
                        // Stores the person object alongside the display text, in the same
                        // six-slot pattern as the other lists.
                        NotAssignedGroupPerson1 = person;
                        NotAssignedGroupPerson1Display = person.DisplayName;
                    }
                    else if (notAssigned == 2)
                    {
                        NotAssignedGroupPerson2 = person;
                        NotAssignedGroupPerson2Display = " " + person.DisplayName;
                    }
                    else if (notAssigned == 3)
                    {
                        NotAssignedGroupPerson3 = person;
                        NotAssignedGroupPerson3Display = " " + person.DisplayName;
                    }
                    else if (notAssigned == 4)
                    {
                        NotAssignedGroupPerson4 = person;
                        NotAssignedGroupPerson4Display = " " + person.DisplayName;
                    }
                    else if (notAssigned == 5)
                    {
                        NotAssignedGroupPerson5 = person;
                        NotAssignedGroupPerson5Display = " " + person.DisplayName;
                    }
                    else if (notAssigned == 6)
                    {
                        NotAssignedGroupPerson6 = person;
                        NotAssignedGroupPerson6Display = " " + person.DisplayName;
                    }
                    else if (notAssigned == 7)
                    {
                        // Appends "..." to the sixth name only once, when a seventh unassigned
                        // person is found.
                        NotAssignedGroupPerson6Display += "...";
                    }
                }
            }

            foreach (var @group in JWSchedulerDataObject.FieldServiceGroupsList)
            {
                // The setting is tested inside the loop. When it is off, the loop exits at the
                // first group, missing stays 0 and the group summary stays "".
                if (!JWSchedulerDataObject.Settings.ShowMissingGroupOverseersAndAssistants) { break; }
                // This test looks at all of PersonsListHere, whatever their privilege, for someone
                // in this group marked Overseer.
                if (!JWSchedulerDataObject.PersonsListHere.Any(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer))
                {
                    missing++;
                    if (missing == 1)
                    {
                        FieldServiceGroupMissingOverseerAssistant1 = group;
                        FieldServiceGroupMissingOverseerAssistant1Display = group.Name;
                    }
                    else if (missing == 2)
                    {
                        FieldServiceGroupMissingOverseerAssistant2 = group;
                        FieldServiceGroupMissingOverseerAssistant2Display = " " + group.Name;
                    }
                    else if (missing == 3)
                    {
                        FieldServiceGroupMissingOverseerAssistant3 = group;
                        FieldServiceGroupMissingOverseerAssistant3Display = " " + group.Name;
                    }
                    else if (missing == 4)
                    {
                        FieldServiceGroupMissingOverseerAssistant4 = group;
                        FieldServiceGroupMissingOverseerAssistant4Display = " " + group.Name;
                    }
                    else if (missing == 5)
                    {
                        FieldServiceGroupMissingOverseerAssistant5 = group;
                        FieldServiceGroupMissingOverseerAssistant5Display = " " + group.Name;
                    }
                    else if (missing == 6)
                    {
                        FieldServiceGroupMissingOverseerAssistant6 = group;
                        FieldServiceGroupMissingOverseerAssistant6Display = " " + group.Name;
                    }
                    else if (missing == 7)
                    {
                        FieldServiceGroupMissingOverseerAssistant6Display += "...";
                    }
                }
                else if (!JWSchedulerDataObject.PersonsListHere.Any(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Assistant))
                {
                    // Fills the same slots and counter as the overseer case, so both kinds of gap
                    // share one list.
                    missing++;
                    if (missing == 1)
                    {
                        FieldServiceGroupMissingOverseerAssistant1 = group;
                        FieldServiceGroupMissingOverseerAssistant1Display = group.Name;
                    }
                    else if (missing == 2)
                    {
                        FieldServiceGroupMissingOverseerAssistant2 = group;
                        FieldServiceGroupMissingOverseerAssistant2Display = " " + group.Name;
                    }
                    else if (missing == 3)
                    {
                        FieldServiceGroupMissingOverseerAssistant3 = group;
                        FieldServiceGroupMissingOverseerAssistant3Display = " " + group.Name;
                    }
                    else if (missing == 4)
                    {
                        FieldServiceGroupMissingOverseerAssistant4 = group;
                        FieldServiceGroupMissingOverseerAssistant4Display = " " + group.Name;
                    }
                    else if (missing == 5)
                    {
                        FieldServiceGroupMissingOverseerAssistant5 = group;
                        FieldServiceGroupMissingOverseerAssistant5Display = " " + group.Name;
                    }
                    else if (missing == 6)
                    {
                        FieldServiceGroupMissingOverseerAssistant6 = group;
                        FieldServiceGroupMissingOverseerAssistant6Display = " " + group.Name;
                    }
                    else if (missing == 7)
                    {
                        // Appends the "..." marker once, when a seventh group is found.
                        FieldServiceGroupMissingOverseerAssistant6Display += "...";
                    }
                }
            }

            // Each summary is written only when its own counter is positive, so an empty result
            // leaves that text as "".
            if (notAssigned > 0)
            {
                PublishersNotAssignedGroupDisplay = notAssigned + " " + JWSchedulerDataObject.ProgramUI.PersonsNotAssignedGroup;
            }
            if (missing > 0)
            {
                FieldServiceGroupsMissingOverseerAssistantDisplay = missing + " " + JWSchedulerDataObject.ProgramUI.FieldServiceGroupsMissingOverseerAssistant;
            }
        }

    }
}
