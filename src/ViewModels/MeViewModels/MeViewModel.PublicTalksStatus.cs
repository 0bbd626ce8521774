using System;
using System.Linq;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    internal partial class MeViewModel : ObservableObject
    {
        /// <summary>
        /// Rebuilds the public talk and weekend assignment summaries for the "Me" view. Each list
        /// has six numbered Date/Display slot pairs. A seventh hit only appends "..." to slot six.
        /// Later hits still raise the counter, so the summary count is always the true total while
        /// the slots show at most six entries.
        /// </summary>
        private void SetPublicTalksStatus()
        {
            int publicTalksNotScheduledCount = 0;
            int publicTalksAwayConflictsCount = 0;
            int weekendAssignmentsNotScheduledCount = 0;
            int weekendAwayConflictsCount = 0;

            // Every slot and summary is cleared before scanning. A run that finds fewer items than
            // the previous run must not leave old entries showing. An unused slot keeps
            // default(DateTime) and an empty string.
            PublicTalksNotScheduledDisplay = PublicTalksScheduledDisplay = "";
            PublicTalksNotScheduled1Date = PublicTalksNotScheduled2Date = PublicTalksNotScheduled3Date = PublicTalksNotScheduled4Date = PublicTalksNotScheduled5Date = PublicTalksNotScheduled6Date = default;
            PublicTalksNotScheduled1Display = PublicTalksNotScheduled2Display = PublicTalksNotScheduled3Display = PublicTalksNotScheduled4Display = PublicTalksNotScheduled5Display = PublicTalksNotScheduled6Display = "";
            PublicTalksAwayConflictsDisplay = "";
            PublicTalksAwayConflicts1Date = PublicTalksAwayConflicts2Date = PublicTalksAwayConflicts3Date = PublicTalksAwayConflicts4Date = PublicTalksAwayConflicts5Date = PublicTalksAwayConflicts6Date = default;
            PublicTalksAwayConflicts1Display = PublicTalksAwayConflicts2Display = PublicTalksAwayConflicts3Display = PublicTalksAwayConflicts4Display = PublicTalksAwayConflicts5Display = PublicTalksAwayConflicts6Display = "";
            WeekendAssignmentsNotScheduledDisplay = WeekendAssignmentsScheduledDisplay = "";
            WeekendAssignmentsNotScheduled1Date = WeekendAssignmentsNotScheduled2Date = WeekendAssignmentsNotScheduled3Date = WeekendAssignmentsNotScheduled4Date = WeekendAssignmentsNotScheduled5Date = WeekendAssignmentsNotScheduled6Date = default;
            WeekendAssignmentsNotScheduled1Display = WeekendAssignmentsNotScheduled2Display = WeekendAssignmentsNotScheduled3Display = WeekendAssignmentsNotScheduled4Display = WeekendAssignmentsNotScheduled5Display = WeekendAssignmentsNotScheduled6Display = "";
            WeekendAwayConflictsDisplay = "";
            WeekendAwayConflicts1Date = WeekendAwayConflicts2Date = WeekendAwayConflicts3Date = WeekendAwayConflicts4Date = WeekendAwayConflicts5Date = WeekendAwayConflicts6Date = default;
            WeekendAwayConflicts1Display = WeekendAwayConflicts2Display = WeekendAwayConflicts3Display = WeekendAwayConflicts4Display = WeekendAwayConflicts5Display = WeekendAwayConflicts6Display = "";

            // DateTime.Now carries a time of day, so every assignment match below compares .Date
            // values rather than full date-times.
            DateTime today = DateTime.Now;
            // Both scans start here and step in whole weeks. Every visited date therefore falls on
            // the same weekday, and assignments are looked up by that exact calendar date.
            DateTime currentWeekStart = today.AddDays(-1).GetNextWeekday(DayOfWeek.Saturday);

            // Public talks not scheduled
            for (var date = currentWeekStart; date < currentWeekStart.AddMonths(JWSchedulerDataObject.Settings.PublicTalksNotScheduledPeriod); date = date.AddDays(7))
            {
                // skip possible congregation weekend meetings
                if (HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, date, -2) != null)
                {
                    // Weeks that GetCongregationEventThisWeekend reports an event for are left out
                    // entirely. They count neither as unscheduled nor as conflicts.
                    continue;
                }

                // The range is PublicTalksNotScheduledPeriod months from the start date, upper
                // bound exclusive. A period of 3 from a start of 6 January visits Saturdays before
                // 6 April, which is 13 weeks. A period of 0 or less visits nothing and yields the
                // "all scheduled" text. The slot Date properties keep the loop's Saturday, while
                // the Display text uses the meeting date-time derived here.
                DateTime currentPublicTalkDateTime = date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject);
                // Only a local public talk that names a person (PersonID above 0) or a visiting
                // speaker counts as present; a record with neither is treated as missing. When
                // several records match, only the first is examined.
                Assignment currentPublicTalkAssignment = JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.LocalPublicTalk && (x.PersonID > 0 || !string.IsNullOrWhiteSpace(x.VisitingSpeakerName))).FirstOrDefault();

                // A talk with a speaker but no outline (number 0 and blank name) still counts as
                // not scheduled. Such a week is never also checked for an away conflict, because
                // the conflict test is the else branch.
                if (currentPublicTalkAssignment == null || (currentPublicTalkAssignment.OutlineNumber == 0 && string.IsNullOrWhiteSpace(currentPublicTalkAssignment.OutlineName)))
                {
                    // Slot filling follows the counter. Hit 1 goes to slot 1, and so on up to hit
                    // 6 in slot 6. Hit 7 marks slot 6 with "...", and later hits change no slot.
                    publicTalksNotScheduledCount++;
                    if (publicTalksNotScheduledCount == 1)
                    {
                        PublicTalksNotScheduled1Date = date;
                        PublicTalksNotScheduled1Display = currentPublicTalkDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                    else if (publicTalksNotScheduledCount == 2)
                    {
                        PublicTalksNotScheduled2Date = date;
                        // From the second slot on, the text starts with a space, so the view can
                        // place the slots side by side as one space-separated list. Slot 1 has no
                        // leading space.
                        PublicTalksNotScheduled2Display = " " + currentPublicTalkDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                    else if (publicTalksNotScheduledCount == 3)
                    {
                        PublicTalksNotScheduled3Date = date;
                        PublicTalksNotScheduled3Display = " " + currentPublicTalkDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                    else if (publicTalksNotScheduledCount == 4)
                    {
                        PublicTalksNotScheduled4Date = date;
                        PublicTalksNotScheduled4Display = " " + currentPublicTalkDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                    else if (publicTalksNotScheduledCount == 5)
                    {
                        PublicTalksNotScheduled5Date = date;
                        PublicTalksNotScheduled5Display = " " + currentPublicTalkDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                    else if (publicTalksNotScheduledCount == 6)
                    {
                        PublicTalksNotScheduled6Date = date;
                        PublicTalksNotScheduled6Display = " " + currentPublicTalkDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                    else if (publicTalksNotScheduledCount == 7)
                    {
                        // Appended once, on the seventh hit only, so slot 6 never collects more
                        // than one "...".
                        PublicTalksNotScheduled6Display += "...";
                    }
                }
                else if (JWSchedulerDataObject.IsAway(currentPublicTalkAssignment.SpeakerID, currentPublicTalkDateTime.Date))
                {
                    // A conflict means the assigned speaker is away on the meeting date. Local and
                    // away talks share this counter and these slots. Within a week the local talk
                    // is recorded first, and entries appear in week order.
                    publicTalksAwayConflictsCount++;
                    if (publicTalksAwayConflictsCount == 1)
                    {
                        PublicTalksAwayConflicts1Date = date;
                        // The name comes from PersonID, and the entry is tagged with the "Local"
                        // caption so it can be told apart from away-talk entries in the same list.
                        PublicTalksAwayConflicts1Display = currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.Local + ")";
                    }
                    else if (publicTalksAwayConflictsCount == 2)
                    {
                        PublicTalksAwayConflicts2Date = date;
                        PublicTalksAwayConflicts2Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.Local + ")";
                    }
                    else if (publicTalksAwayConflictsCount == 3)
                    {
                        PublicTalksAwayConflicts3Date = date;
                        PublicTalksAwayConflicts3Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.Local + ")";
                    }
                    else if (publicTalksAwayConflictsCount == 4)
                    {
                        PublicTalksAwayConflicts4Date = date;
                        PublicTalksAwayConflicts4Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.Local + ")";
                    }
                    else if (publicTalksAwayConflictsCount == 5)
                    {
                        PublicTalksAwayConflicts5Date = date;
                        PublicTalksAwayConflicts5Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.Local + ")";
                    }
                    else if (publicTalksAwayConflictsCount == 6)
                    {
                        PublicTalksAwayConflicts6Date = date;
                        PublicTalksAwayConflicts6Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.Local + ")";
                    }
                    else if (publicTalksAwayConflictsCount == 7)
                    {
                        PublicTalksAwayConflicts6Display += "...";
                    }
                }

                // Outgoing talks are checked in every week that is not skipped, whatever the state
                // of the local talk. Each outgoing record that has a SpeakerID is tested on its
                // own, so one week can add several conflicts.
                foreach (Assignment awayPublicTalkAssignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.AwayPublicTalk && !string.IsNullOrWhiteSpace(x.SpeakerID)))
                {
                    // The outgoing congregation is looked up so that the meeting date-time below
                    // uses that congregation's meeting rather than the home one. If no
                    // congregation matches, null is passed on as is.
                    PublicSpeakerCongregation speakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.Where(x => x.ID == awayPublicTalkAssignment.OutgoingTalkCongregationID).FirstOrDefault();
                    // This overwrites the local talk's date-time. That is only valid because the
                    // local checks for this week are already done and the next iteration
                    // recomputes the value at the top.
                    currentPublicTalkDateTime = date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject, null, speakerCongregation);

                    if (JWSchedulerDataObject.IsAway(awayPublicTalkAssignment.SpeakerID, currentPublicTalkDateTime.Date))
                    {
                        publicTalksAwayConflictsCount++;
                        if (publicTalksAwayConflictsCount == 1)
                        {
                            PublicTalksAwayConflicts1Date = date;
                            // Same slot rules as the local branch, but tagged with the
                            // away-speaker caption.
                            PublicTalksAwayConflicts1Display = currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(awayPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.AwayPublicSpeaker + ")";
                        }
                        else if (publicTalksAwayConflictsCount == 2)
                        {
                            PublicTalksAwayConflicts2Date = date;
                            PublicTalksAwayConflicts2Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(awayPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.AwayPublicSpeaker + ")";
                        }
                        else if (publicTalksAwayConflictsCount == 3)
                        {
                            PublicTalksAwayConflicts3Date = date;
                            PublicTalksAwayConflicts3Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(awayPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.AwayPublicSpeaker + ")";
                        }
                        else if (publicTalksAwayConflictsCount == 4)
                        {
                            PublicTalksAwayConflicts4Date = date;
                            PublicTalksAwayConflicts4Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(awayPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.AwayPublicSpeaker + ")";
                        }
                        else if (publicTalksAwayConflictsCount == 5)
                        {
                            PublicTalksAwayConflicts5Date = date;
                            PublicTalksAwayConflicts5Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(awayPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.AwayPublicSpeaker + ")";
                        }
                        else if (publicTalksAwayConflictsCount == 6)
                        {
                            PublicTalksAwayConflicts6Date = date;
                            PublicTalksAwayConflicts6Display = " " + currentPublicTalkDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(awayPublicTalkAssignment.PersonID) + " (" + JWSchedulerDataObject.ProgramUI.AwayPublicSpeaker + ")";
                        }
                        else if (publicTalksAwayConflictsCount == 7)
                        {
                            PublicTalksAwayConflicts6Display += "...";
                        }
                    }
                }
            }

            // Assignments not scheduled
            for (var date = currentWeekStart; date < currentWeekStart.AddDays(JWSchedulerDataObject.Settings.WeekendAssignmentsNotScheduledPeriod * 7); date = date.AddDays(7))
            {
                // skip possible congregation weekend meetings
                if (HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, date, -2) != null)
                {
                    continue;
                }

                // This range is counted in weeks: a period of 8 gives 56 days, so 8 Saturdays
                // starting from the current one. Skipped event weekends still use up one of those
                // weeks.
                DateTime currentAssignmentDateTime = date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject);

                // Every AssignmentTypes value is visited in enum declaration order, and
                // WeekendAssignmentNeedsChecking decides which ones are examined. Within one week,
                // slot order follows that enum order.
                foreach (AssignmentTypes assignmentType in Enum.GetValues(typeof(AssignmentTypes)))
                {
                    string assignmentName = JWSchedulerDataObject.GetAssignmentName(assignmentType);
                    if (WeekendAssignmentNeedsChecking(assignmentType))
                    {
                        // An assignment counts as filled when it has a person ID above 0 or a
                        // non-blank PersonName. Unlike public talks, no outline is required.
                        Assignment currentWeekendAssignment = JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == date.Date && x.Type == assignmentType && (x.PersonID > 0 || !string.IsNullOrWhiteSpace(x.PersonName))).FirstOrDefault();
                        if (currentWeekendAssignment == null)
                        {
                            weekendAssignmentsNotScheduledCount++;
                            if (weekendAssignmentsNotScheduledCount == 1)
                            {
                                WeekendAssignmentsNotScheduled1Date = date;
                                WeekendAssignmentsNotScheduled1Display = currentAssignmentDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + assignmentName + ")";
                            }
                            else if (weekendAssignmentsNotScheduledCount == 2)
                            {
                                WeekendAssignmentsNotScheduled2Date = date;
                                WeekendAssignmentsNotScheduled2Display = " " + currentAssignmentDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + assignmentName + ")";
                            }
                            else if (weekendAssignmentsNotScheduledCount == 3)
                            {
                                WeekendAssignmentsNotScheduled3Date = date;
                                WeekendAssignmentsNotScheduled3Display = " " + currentAssignmentDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + assignmentName + ")";
                            }
                            else if (weekendAssignmentsNotScheduledCount == 4)
                            {
                                WeekendAssignmentsNotScheduled4Date = date;
                                WeekendAssignmentsNotScheduled4Display = " " + currentAssignmentDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + assignmentName + ")";
                            }
                            else if (weekendAssignmentsNotScheduledCount == 5)
                            {
                                WeekendAssignmentsNotScheduled5Date = date;
                                WeekendAssignmentsNotScheduled5Display = " " + currentAssignmentDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + assignmentName + ")";
                            }
                            else if (weekendAssignmentsNotScheduledCount == 6)
                            {
                                WeekendAssignmentsNotScheduled6Date = date;
                                WeekendAssignmentsNotScheduled6Display = " " + currentAssignmentDateTime.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + assignmentName + ")";
                            }
                            else if (weekendAssignmentsNotScheduledCount == 7)
                            {
                                WeekendAssignmentsNotScheduled6Display += "...";
                            }
                        }
                        else if (JWSchedulerDataObject.IsAway(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendAssignment.PersonID, currentAssignmentDateTime))
                        {
                            // The away lookup key joins the home congregation ID and the person ID
                            // with a hyphen. A congregation ID "C" and person 42 give "C-42".
                            weekendAwayConflictsCount++;
                            if (weekendAwayConflictsCount == 1)
                            {
                                WeekendAwayConflicts1Date = date;
                                WeekendAwayConflicts1Display = currentAssignmentDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentWeekendAssignment.PersonID);
                            }
                            else if (weekendAwayConflictsCount == 2)
                            {
                                WeekendAwayConflicts2Date = date;
                                WeekendAwayConflicts2Display = " " + currentAssignmentDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentWeekendAssignment.PersonID);
                            }
                            else if (weekendAwayConflictsCount == 3)
                            {
                                WeekendAwayConflicts3Date = date;
                                WeekendAwayConflicts3Display = " " + currentAssignmentDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentWeekendAssignment.PersonID);
                            }
                            else if (weekendAwayConflictsCount == 4)
                            {
                                WeekendAwayConflicts4Date = date;
                                WeekendAwayConflicts4Display = " " + currentAssignmentDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentWeekendAssignment.PersonID);
                            }
                            else if (weekendAwayConflictsCount == 5)
                            {
                                WeekendAwayConflicts5Date = date;
                                WeekendAwayConflicts5Display = " " + currentAssignmentDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentWeekendAssignment.PersonID);
                            }
                            else if (weekendAwayConflictsCount == 6)
                            {
                                WeekendAwayConflicts6Date = date;
                                WeekendAwayConflicts6Display = " " + currentAssignmentDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(currentWeekendAssignment.PersonID);
                            }
                            else if (weekendAwayConflictsCount == 7)
                            {
                                WeekendAwayConflicts6Display += "...";
                            }
                        }
                    }
                }
            }

            // Public talks
            if (publicTalksNotScheduledCount > 0)
            {
                // Each summary is the count followed by a localized caption, for example "4 " plus
                // the PublicTalksNotScheduled text.
                PublicTalksNotScheduledDisplay = publicTalksNotScheduledCount.ToString() + " " + JWSchedulerDataObject.ProgramUI.PublicTalksNotScheduled;
            }
            if (publicTalksAwayConflictsCount > 0)
            {
                PublicTalksAwayConflictsDisplay = publicTalksAwayConflictsCount.ToString() + " " + JWSchedulerDataObject.ProgramUI.AwayPeriodConflicts;
            }
            // The "all scheduled" text appears only when both counters are zero. It stays empty if
            // there are unscheduled items or conflicts.
            if (publicTalksNotScheduledCount == 0 && publicTalksAwayConflictsCount == 0)
            {
                // The configured period is echoed back with the lower-cased "months" caption, for
                // example the caption followed by " (3 months)". ToLower uses the current culture.
                PublicTalksScheduledDisplay = JWSchedulerDataObject.ProgramUI.AllPublicTalksScheduled + " (" + JWSchedulerDataObject.Settings.PublicTalksNotScheduledPeriod.ToString() + " " + JWSchedulerDataObject.ProgramUI.Months.ToLower() + ")";
            }

            // Assignments not scheduled
            if (weekendAssignmentsNotScheduledCount > 0)
            {
                WeekendAssignmentsNotScheduledDisplay = weekendAssignmentsNotScheduledCount.ToString() + " " + JWSchedulerDataObject.ProgramUI.WeekendAssignmentsNotScheduled;
            }
            if (weekendAwayConflictsCount > 0)
            {
                WeekendAwayConflictsDisplay = weekendAwayConflictsCount.ToString() + " " + JWSchedulerDataObject.ProgramUI.AwayPeriodConflicts;
            }
            if (weekendAssignmentsNotScheduledCount == 0 && weekendAwayConflictsCount == 0)
            {
                // Same rule as for public talks, but the period is shown in weeks because this
                // scan is bounded in weeks.
                WeekendAssignmentsScheduledDisplay = JWSchedulerDataObject.ProgramUI.AllWeekendAssignmentsScheduled + " (" + JWSchedulerDataObject.Settings.WeekendAssignmentsNotScheduledPeriod.ToString() + " " + JWSchedulerDataObject.ProgramUI.Weeks.ToLower() + ")";
            }
        }
    }
}
