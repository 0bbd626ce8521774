/*
 * Builds the status text and dates the MeViewModel shows for the coming weeks. It covers
 * unassigned duties, duty holders who are away, unscheduled cleaning, the next circuit overseer
 * visit, and shared persons who have not connected for a while. It also has helpers that list a
 * publisher's missing reports and decide whether a midweek meeting part needs an assignee. Each
 * Set method first clears the properties it owns and then rebuilds them from the shared
 * JWSchedulerDataObject lists and settings, so calling it again gives a fresh result.
 * SetUpcomingCOVisitStatus is the only method here that also writes back to Settings.
 */
using CsvHelper;
using ImageResizer.Plugins.Basic;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Spire.Doc.Formatting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CsvHelper.Configuration;
using System.Linq.Expressions;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    partial class MeViewModel : ObservableObject
    {
        /// <summary>
        /// Walks DutiesNotScheduledPeriod weeks and checks every duty type in each week, first on
        /// the midweek meeting and then, if duties are assigned per weekend, on the weekend
        /// meeting. The two counters are shared by both checks, so the six slots fill in the order
        /// found: week by week, and within a week one duty type at a time, midweek then weekend.
        /// Hits past the sixth only add to the counts.
        /// </summary>
        private void SetDutiesStatus()
        {
            DutiesNotScheduledDisplay = DutiesScheduledDisplay = "";
            DutiesNotScheduled1Date = DutiesNotScheduled2Date = DutiesNotScheduled3Date = DutiesNotScheduled4Date = DutiesNotScheduled5Date = DutiesNotScheduled6Date = new DateTime();
            DutiesNotScheduled1Display = DutiesNotScheduled2Display = DutiesNotScheduled3Display = DutiesNotScheduled4Display = DutiesNotScheduled5Display = DutiesNotScheduled6Display = "";
            int missingDutieCount = 0;
            DutiesAwayConflictsDisplay = "";
            DutiesAwayConflicts1Date = DutiesAwayConflicts2Date = DutiesAwayConflicts3Date = DutiesAwayConflicts4Date = DutiesAwayConflicts5Date = DutiesAwayConflicts6Date = new DateTime();
            DutiesAwayConflicts1Display = DutiesAwayConflicts2Display = DutiesAwayConflicts3Display = DutiesAwayConflicts4Display = DutiesAwayConflicts5Display = DutiesAwayConflicts6Display = "";
            int conflictCountDisplay = 0;
            DateTime minWeekDate = DateTime.Now;
            // Every loop date is a Monday found from six days before now. Midweek duty records are
            // matched against that Monday's date, not against the meeting day.
            DateTime testDate = HelperMethods.GetNextWeekday(minWeekDate.AddDays(-6), DayOfWeek.Monday);
            // The bound is a whole number of weeks, so with a period of 4 the loop visits
            // testDate, +7, +14 and +21 days, which is four weeks.
            for (DateTime date = testDate; date < testDate.AddDays(this.JWSchedulerDataObject.Settings.DutiesNotScheduledPeriod * 7); date = date.AddDays(7))
            {
                // midweekDate is only used for the displayed date and the away check; the duty
                // lookup below still uses the Monday in date.
                DateTime midweekDate = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(date, this.JWSchedulerDataObject, null, 0);
                DateTime saturdayDate = HelperMethods.GetNextWeekday(date, DayOfWeek.Saturday);
                // weekendDate is found from that week's Saturday. Like midweekDate, it only feeds
                // the display text and the away check.
                DateTime weekendDate = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(saturdayDate, this.JWSchedulerDataObject, null, null, 0);
                foreach (DutyTypes dutyType in Enum.GetValues(typeof(DutyTypes)))
                {
                    string dutyName = this.JWSchedulerDataObject.GetDutyName(dutyType);

                    // A duty counts as assigned only when its UserID is above zero. A record with
                    // UserID 0 is treated the same as no record.
                    var dutyOfType = this.JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == dutyType && x.UserID > 0);
                    // In a week with a midweek event, the midweek checks are skipped, so neither
                    // missing duties nor away conflicts are reported for that meeting.
                    var eventThisMidweek = JWSchedulerDataObject.GetEventThisMidweek(date, -2);

                    if (eventThisMidweek == null)
                    {
                        // DutyNeedsChecking filters which duty types can be reported as missing.
                        // Each slot stores the Monday date and a label like "<meeting date> (<duty
                        // name>)". Every slot after the first starts with a space so the slots
                        // read as one line when shown side by side. The seventh hit adds "..." to
                        // slot 6, and later hits change only the count.
                        if (dutyOfType == null && DutyNeedsChecking(dutyType))
                        {
                            missingDutieCount++;
                            if (missingDutieCount == 1) { DutiesNotScheduled1Date = date; DutiesNotScheduled1Display = midweekDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 2) { DutiesNotScheduled2Date = date; DutiesNotScheduled2Display = " " + midweekDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 3) { DutiesNotScheduled3Date = date; DutiesNotScheduled3Display = " " + midweekDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 4) { DutiesNotScheduled4Date = date; DutiesNotScheduled4Display = " " + midweekDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 5) { DutiesNotScheduled5Date = date; DutiesNotScheduled5Display = " " + midweekDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 6) { DutiesNotScheduled6Date = date; DutiesNotScheduled6Display = " " + midweekDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 7) { DutiesNotScheduled6Display = DutiesNotScheduled6Display + "..."; }
                        }
                        else if (dutyOfType != null)
                        {
                            // The away lookup key is the congregation ID and the user ID joined by
                            // "-", checked against the actual meeting day. An assigned duty counts
                            // as a conflict only if DutyNeedsCheckingAway also allows its type.
                            if (JWSchedulerDataObject.IsAway(JWSchedulerDataObject.Congregation.ID + "-" + dutyOfType.UserID.ToString(), midweekDate) && DutyNeedsCheckingAway(dutyType))
                            {
                                // The conflict slots follow the same scheme as the missing slots.
                                // Each stores the Monday date and "<meeting date> <person display
                                // name>", with a seventh hit adding "..." to slot 6.
                                conflictCountDisplay++;
                                if (conflictCountDisplay == 1) { DutiesAwayConflicts1Date = date; DutiesAwayConflicts1Display = midweekDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfType.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 2) { DutiesAwayConflicts2Date = date; DutiesAwayConflicts2Display = " " + midweekDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfType.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 3) { DutiesAwayConflicts3Date = date; DutiesAwayConflicts3Display = " " + midweekDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfType.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 4) { DutiesAwayConflicts4Date = date; DutiesAwayConflicts4Display = " " + midweekDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfType.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 5) { DutiesAwayConflicts5Date = date; DutiesAwayConflicts5Display = " " + midweekDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfType.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 6) { DutiesAwayConflicts6Date = date; DutiesAwayConflicts6Display = " " + midweekDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfType.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 7) { DutiesAwayConflicts6Display = DutiesAwayConflicts6Display + "..."; }
                            }
                        }                        
                    }

                    // Weekend checks run only when DutiesAssignBy is 1 and that weekend has no
                    // congregation event. They do not depend on the midweek event check above, so
                    // a week with a midweek event can still report weekend problems.
                    if (JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == 1 && HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, saturdayDate, -2, null) == null)
                    {
                        // Weekend duties are matched by the Saturday's date, unlike midweek
                        // duties, which are matched by the Monday.
                        var dutyOfTypeWeekend = this.JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == saturdayDate.Date && x.Type == dutyType && x.UserID > 0);
                        if (dutyOfTypeWeekend == null && DutyNeedsChecking(dutyType))
                        {
                            missingDutieCount++;
                            // The slot's date is still the Monday in date, not the Saturday, while
                            // its label shows the weekend meeting date.
                            if (missingDutieCount == 1) { DutiesNotScheduled1Date = date; DutiesNotScheduled1Display = weekendDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 2) { DutiesNotScheduled2Date = date; DutiesNotScheduled2Display = " " + weekendDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 3) { DutiesNotScheduled3Date = date; DutiesNotScheduled3Display = " " + weekendDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 4) { DutiesNotScheduled4Date = date; DutiesNotScheduled4Display = " " + weekendDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 5) { DutiesNotScheduled5Date = date; DutiesNotScheduled5Display = " " + weekendDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 6) { DutiesNotScheduled6Date = date; DutiesNotScheduled6Display = " " + weekendDate.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + dutyName + ")"; }
                            else if (missingDutieCount == 7) { DutiesNotScheduled6Display = DutiesNotScheduled6Display + "..."; }
                        }
                        else if (dutyOfTypeWeekend != null)
                        {
                            // Here the away check uses the weekend meeting date.
                            if (JWSchedulerDataObject.IsAway(JWSchedulerDataObject.Congregation.ID + "-" + dutyOfTypeWeekend.UserID.ToString(), weekendDate) && DutyNeedsCheckingAway(dutyType))
                            {
                                conflictCountDisplay++;
                                if (conflictCountDisplay == 1) { DutiesAwayConflicts1Date = date; DutiesAwayConflicts1Display = weekendDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfTypeWeekend.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 2) { DutiesAwayConflicts2Date = date; DutiesAwayConflicts2Display = " " + weekendDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfTypeWeekend.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 3) { DutiesAwayConflicts3Date = date; DutiesAwayConflicts3Display = " " + weekendDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfTypeWeekend.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 4) { DutiesAwayConflicts4Date = date; DutiesAwayConflicts4Display = " " + weekendDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfTypeWeekend.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 5) { DutiesAwayConflicts5Date = date; DutiesAwayConflicts5Display = " " + weekendDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfTypeWeekend.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 6) { DutiesAwayConflicts6Date = date; DutiesAwayConflicts6Display = " " + weekendDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + this.JWSchedulerDataObject.GetPersonName(dutyOfTypeWeekend.UserID, NameFormats.DisplayName, "", false); }
                                else if (conflictCountDisplay == 7) { DutiesAwayConflicts6Display = DutiesAwayConflicts6Display + "..."; }
                            }
                        }                        
                    }
                }
            }

            // These totals count every hit, so with nine missing duties the text starts with "9"
            // even though only six slots are filled.
            if (missingDutieCount > 0) { DutiesNotScheduledDisplay = missingDutieCount.ToString() + " " + this.JWSchedulerDataObject.ProgramUI.DutiesNotScheduled; }
            if (conflictCountDisplay > 0) { DutiesAwayConflictsDisplay = conflictCountDisplay.ToString() + " " + this.JWSchedulerDataObject.ProgramUI.AwayPeriodConflicts; }
            // The all-scheduled text appears only when both counts are zero, for example
            // "<AllDutiesScheduled> (4 weeks)" when the period is 4.
            if (missingDutieCount == 0 && conflictCountDisplay == 0) DutiesScheduledDisplay = this.JWSchedulerDataObject.ProgramUI.AllDutiesScheduled + " (" + this.JWSchedulerDataObject.Settings.DutiesNotScheduledPeriod.ToString() + " " + this.JWSchedulerDataObject.ProgramUI.Weeks.ToLower() + ")";
        }

        /// <summary>
        /// Uses the same Monday-based window as SetDutiesStatus. A week counts as missing cleaning
        /// when it has no midweek event and no duty of any cleaning type with a user assigned on
        /// that Monday. Unlike the duty slots, the labels show the Monday itself, not a meeting
        /// date. CleaningDutiesScheduledDisplay is cleared here but never set.
        /// </summary>
        private void SetCleaningDutiesStatus()
        {
            CleaningDutiesNotScheduledDisplay = CleaningDutiesScheduledDisplay = "";
            CleaningDutiesNotScheduled1Date = CleaningDutiesNotScheduled2Date = CleaningDutiesNotScheduled3Date = CleaningDutiesNotScheduled4Date = CleaningDutiesNotScheduled5Date = CleaningDutiesNotScheduled6Date = new DateTime();
            CleaningDutiesNotScheduled1Display = CleaningDutiesNotScheduled2Display = CleaningDutiesNotScheduled3Display = CleaningDutiesNotScheduled4Display = CleaningDutiesNotScheduled5Display = CleaningDutiesNotScheduled6Display = "";
            int missingDutieCount = 0;
            DateTime minWeekDate = DateTime.Now;
            DateTime testDate = HelperMethods.GetNextWeekday(minWeekDate.AddDays(-6), DayOfWeek.Monday);
            for (DateTime date = testDate; date < testDate.AddDays(this.JWSchedulerDataObject.Settings.DutiesNotScheduledPeriod * 7); date = date.AddDays(7))
            {
                if (JWSchedulerDataObject.GetEventThisMidweek(date, -2) == null)
                {
                    // The DutiesNotScheduledCleaning setting is checked inside the loop. When it
                    // is off, the count stays 0 and CleaningDutiesNotScheduledDisplay stays empty.
                    if ((JWSchedulerDataObject.Settings.DutiesNotScheduledCleaning) && this.JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && HelperMethods.IsCleaningDuty(x.Type) && x.UserID > 0) == null)
                    {
                        missingDutieCount++;
                        // The slots fill as in SetDutiesStatus: no leading space on the first, a
                        // space on slots 2 to 6, and "..." added to slot 6 on the seventh hit.
                        if (missingDutieCount == 1) { CleaningDutiesNotScheduled1Date = date; CleaningDutiesNotScheduled1Display = date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat); }
                        else if (missingDutieCount == 2) { CleaningDutiesNotScheduled2Date = date; CleaningDutiesNotScheduled2Display = " " + date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat); }
                        else if (missingDutieCount == 3) { CleaningDutiesNotScheduled3Date = date; CleaningDutiesNotScheduled3Display = " " + date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat); }
                        else if (missingDutieCount == 4) { CleaningDutiesNotScheduled4Date = date; CleaningDutiesNotScheduled4Display = " " + date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat); }
                        else if (missingDutieCount == 5) { CleaningDutiesNotScheduled5Date = date; CleaningDutiesNotScheduled5Display = " " + date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat); }
                        else if (missingDutieCount == 6) { CleaningDutiesNotScheduled6Date = date; CleaningDutiesNotScheduled6Display = " " + date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat); }
                        else if (missingDutieCount == 7) { CleaningDutiesNotScheduled6Display = CleaningDutiesNotScheduled6Display + "..."; }
                    }
                }
            }

            if (missingDutieCount > 0) { CleaningDutiesNotScheduledDisplay = missingDutieCount.ToString() + " " + this.JWSchedulerDataObject.ProgramUI.CleaningDutiesNotScheduled; }
        }

        /// <summary>
        /// Shows the next circuit overseer visit and resets the visit checklists whenever that
        /// visit's date changes. The three refresh calls at the end always run, even when no visit
        /// is found.
        /// </summary>
        private void SetUpcomingCOVisitStatus()
        {
            HasUpcomingCOVisit = false;
            UpcomingCOVisitDate = new DateTime();

            // This takes the first overseer event in list order whose start date falls no earlier
            // than five days ago, so a visit that began up to five days back still counts. It is
            // the earliest one only if the list is ordered.
            var coVisit = JWSchedulerDataObject.CongregationEventsList.FirstOrDefault(x => (x.StartDate != null && x.StartDate.Value.Date >= DateTime.Now.AddDays(-5).Date) && x.Type == EventTypes.CircuitOverseer);
            if (coVisit != null)
            {
                UpcomingCOVisitDate = coVisit.StartDate.Value;
                HasUpcomingCOVisit = true;

                // Check settings as well
                if (this.JWSchedulerDataObject.Settings.UpcomingCOVisitDate != UpcomingCOVisitDate)
                {
                    // Once a different visit date is recorded, every overseer, secretary and
                    // service overseer checkbox is set to false. The checklist then starts over
                    // for the new visit. If no visit is found, the stored date and checkboxes are
                    // left as they are.
                    this.JWSchedulerDataObject.Settings.UpcomingCOVisitDate = UpcomingCOVisitDate;

                    this.JWSchedulerDataObject.Settings.COVisitCOBECheckbox1 =
                    this.JWSchedulerDataObject.Settings.COVisitCOBECheckbox2 = 
                    this.JWSchedulerDataObject.Settings.COVisitCOBECheckbox3 =
                    this.JWSchedulerDataObject.Settings.COVisitCOBECheckbox4 =
                    this.JWSchedulerDataObject.Settings.COVisitCOBECheckbox5 =
                    this.JWSchedulerDataObject.Settings.COVisitCOBECheckbox6 = 
                    this.JWSchedulerDataObject.Settings.COVisitCOBECheckbox7 =
                    this.JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox1 =
                    this.JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox2 =
                    this.JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox3 =
                    this.JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox4 =
                    this.JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox5 =
                    this.JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox6 =
                    this.JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox1 =
                    this.JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox2 =
                    this.JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox3 =
                    this.JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox4 =
                    this.JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox5 =
                    this.JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox6 = false;
                }
            }

            // These refreshes run after the settings are updated, so they see the new date and the
            // cleared checkboxes.
            RefreshCircuitOverseerVisitCOBEStatusExecute();
            RefreshCircuitOverseerVisitSecretaryStatusExecute();
            RefreshCircuitOverseerVisitServiceOverseerStatusExecute();
        }

        /// <summary>
        /// Lists shared persons who are not marked for remote data deletion and whose last
        /// connection is older than the configured number of months. The result is "&lt;count&gt;
        /// &lt;text&gt; (&lt;names&gt;)". The text is passed through TrimLength even when it is
        /// empty.
        /// </summary>
        private void SetCongregationSharingStatus()
        {
            PersonsNotRecentlyConnectedText = "";

            string persons = "";
            int count = 0;
            // With a period of 3, the cutoff is now minus three months. A person who last
            // connected exactly at the cutoff is not listed.
            foreach (SharedPerson sharedPerson in JWSchedulerDataObject.SharedPersons.Where(x => !x.RemotelyDeleteData && x.LastConnected < DateTime.Now.AddMonths(-this.JWSchedulerDataObject.Settings.SharedPersonsNotRecentlyConnectedPeriod)))
            {
                // Each name is followed by a space, and TrimEnd removes the trailing spaces and
                // commas before the names go inside the parentheses.
                persons = persons + this.JWSchedulerDataObject.GetPersonName(sharedPerson.ID, NameFormats.DisplayName, "", false) + " ";
                count++;
            }

            if (count > 0)
            {
                PersonsNotRecentlyConnectedText = count.ToString() + this.JWSchedulerDataObject.ProgramUI.SPACECHAR + this.JWSchedulerDataObject.ProgramUI.SharedPersonsNotRecentlyConnected + " (" + persons.TrimEnd(' ', ',') + ")";
            }

            PersonsNotRecentlyConnectedText = TrimLength(PersonsNotRecentlyConnectedText);
        }

        /// <summary>
        /// Returns the reports before thisMonth, from the last six months, that count as missing.
        /// It returns an empty list when the person does not report here or missing reports are
        /// turned off.
        /// </summary>
        private List<PublisherReport> GetMissingReports(Person person, DateTime thisMonth)
        {
            if (person.DoesNotReportHere || !this.JWSchedulerDataObject.Settings.ShowMissingReports) return new List<PublisherReport>();

            var checkFromDate = thisMonth.AddMonths(-6);
            // The window start moves later, to the reinstatement date or else to the first-month
            // date, when that date is later. For example, with thisMonth on 1 June and
            // reinstatement on 15 March, the window runs from 15 March up to 31 May, so a report
            // dated 1 March is left out.
            if (person.DateReinstated != null && person.DateReinstated > checkFromDate) checkFromDate = person.DateReinstated.Value;
            else if (person.DateOfFirstMonth != null && person.DateOfFirstMonth > checkFromDate) checkFromDate = person.DateOfFirstMonth.Value;

            // A report in the window counts as missing only if it has no hours, is not marked as
            // shared in ministry, and has blank remarks. Reports dated on thisMonth or later are
            // excluded.
            return this.JWSchedulerDataObject.PublisherReportsList.Where(x => x.PersonID == person.PersonID && x.Date.Date >= checkFromDate.Date && x.Date.Date < thisMonth.Date && !x.Hours.HasValue && !x.SharedInMinistry && string.IsNullOrWhiteSpace(x.Remarks)).ToList();
        }

        /// <summary>
        /// Decides whether a part needs an assignee for the given school number in this week's
        /// midweek schedule. The order of the checks matters. For example, Apply1Assistant for
        /// school 2 in an overseer week returns false at the school check before its assistant rule
        /// is reached. A part that passes every check returns true.
        /// </summary>
        private bool MustScheduleCLMPart(PartTypes partType, CLMSchedule cLMSchedule, int school, CongregationEvent midweekCongregationEvent)
        {
            if (partType == PartTypes.Unknown) return false;

            if (!HelperMethods.IsSchoolPart(partType) && school > 1) return false; // Only need to schedule life part 1x
            if (partType == PartTypes.Living2 && string.IsNullOrWhiteSpace(cLMSchedule.Living2Theme)) return false;
            if (partType == PartTypes.Living3 && string.IsNullOrWhiteSpace(cLMSchedule.Living3Theme)) return false;

            if (midweekCongregationEvent != null && midweekCongregationEvent.Type == EventTypes.CircuitOverseer)
            {
                // In an overseer week, the CBS and CBS reader parts are never required.
                if (partType == PartTypes.CBS || partType == PartTypes.CBSReader) return false;
                if (school > 1) return false; // Only schedule 1 school week for public and convention days
            }

            // The CBS reader part is required only when its setting is on.
            if (partType == PartTypes.CBSReader && !this.JWSchedulerDataObject.Settings.LifeAndMinistryMeetingNotScheduledCBSReader) return false;
            if (cLMSchedule.SchoolsThisWeek < school) return false; // This week doesn't need as many schools as this

            if (partType == PartTypes.AuxiliaryClassroomCounselor && school == 1) return false; // Never the 1st school
            // A nonzero apply type means the part has content. Each assistant part follows the
            // matching apply type through NeedsSchoolAssistant.
            if (partType == PartTypes.Apply1) return cLMSchedule.Apply1Type != 0;
            if (partType == PartTypes.Apply2) return cLMSchedule.Apply2Type != 0;
            if (partType == PartTypes.Apply3) return cLMSchedule.Apply3Type != 0;
            if (partType == PartTypes.Apply4) return cLMSchedule.Apply4Type != 0;
            if (partType == PartTypes.Apply1Assistant) return HelperMethods.NeedsSchoolAssistant((ApplyPartTypes)cLMSchedule.Apply1Type);
            if (partType == PartTypes.Apply2Assistant) return HelperMethods.NeedsSchoolAssistant((ApplyPartTypes)cLMSchedule.Apply2Type);
            if (partType == PartTypes.Apply3Assistant) return HelperMethods.NeedsSchoolAssistant((ApplyPartTypes)cLMSchedule.Apply3Type);
            if (partType == PartTypes.Apply4Assistant) return HelperMethods.NeedsSchoolAssistant((ApplyPartTypes)cLMSchedule.Apply4Type);

            return true;
        }        
    }
}
