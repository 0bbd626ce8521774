/*
 * Fills MeViewModel's status properties for field service meetings, territories and literature
 * requests by scanning the lists held on JWSchedulerDataObject. The field service and territory
 * sections follow one pattern: clear their properties, walk the matching items, copy the first six
 * matches into numbered ID or Date and Display slots, and append "..." to slot six when a seventh
 * match is found. After the walk, each section sets either a summary string with the full count or
 * a localized message from ProgramUI saying nothing matched. The literature section sets only two
 * counts and two messages. The three methods share no state beyond these properties and the data
 * object, so each call rebuilds its own part from scratch and they can run in any order.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using Enums = JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    #region MeViewModel Class

    internal partial class MeViewModel : ObservableObject
    {
        #region Methods

        #region MeViewModel

        #region Set Methods

        /// <summary>Set the field service scheduled status.</summary>
        private void SetFieldServiceScheduleStatus()
        {
            // initialize variables
            int unscheduled = 0;
            // Counts every away person found across all scanned weeks. One meeting can add two
            // conflicts, one for the conductor and one for the custom assignment person, so this
            // can exceed the number of meetings.
            int awayConflicts = 0;
            // Every property is cleared before scanning so slots filled by an earlier call don't
            // linger when fewer items match now. Slots left unused stay as empty strings or
            // default(DateTime).
            FieldServiceNotScheduledDisplay = FieldServiceScheduledDisplay = "";
            FieldServiceNotScheduled1Date = FieldServiceNotScheduled2Date = FieldServiceNotScheduled3Date = FieldServiceNotScheduled4Date = FieldServiceNotScheduled5Date = FieldServiceNotScheduled6Date = default;
            FieldServiceNotScheduled1Display = FieldServiceNotScheduled2Display = FieldServiceNotScheduled3Display = FieldServiceNotScheduled4Display = FieldServiceNotScheduled5Display = FieldServiceNotScheduled6Display = "";
            FieldServiceAwayConflictsDisplay = "";
            // The away-conflict Date slots receive the Monday that starts the scanned week, not
            // the meeting's own date. The meeting date appears only inside the matching Display
            // text.
            FieldServiceAwayConflicts1Date = FieldServiceAwayConflicts2Date = FieldServiceAwayConflicts3Date = FieldServiceAwayConflicts4Date = FieldServiceAwayConflicts5Date = FieldServiceAwayConflicts6Date = default;
            FieldServiceAwayConflicts1Display = FieldServiceAwayConflicts2Display = FieldServiceAwayConflicts3Display = FieldServiceAwayConflicts4Display = FieldServiceAwayConflicts5Display = FieldServiceAwayConflicts6Display = "";

            // get first week to check
            DateTime compareDate = DateTime.Now;
            // The search starts six days before now, so the Monday returned by the helper is taken
            // from a point inside the seven days ending today rather than from today itself. Each
            // iteration of the loop below then covers one seven-day block starting at that Monday.
            DateTime curDate = HelperMethods.GetNextWeekday(compareDate.AddDays(-6), DayOfWeek.Monday);
            // Runs once per week for FieldServiceNotScheduledPeriod weeks. With a period of 4 the
            // dates are curDate, +7, +14 and +21, and the loop stops at curDate+28. A period of
            // zero or less runs no iterations, so both counters stay 0 and the "all scheduled"
            // message is shown.
            for (DateTime date = curDate; date < curDate.AddDays(JWSchedulerDataObject.Settings.FieldServiceNotScheduledPeriod * 7); date = date.AddDays(7))
            {
                // get scheduled meetings for current date
                IEnumerable<FieldServiceMeeting> fieldServiceMeetingsForCurrentPeriod = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date >= date.Date && x.Date.Date < date.AddDays(7).Date);

                // check whether notscheduled conditions are met for current date
                if (fieldServiceMeetingsForCurrentPeriod.Count().Equals(0))
                {
                    // The counter keeps rising past seven so the summary string can report the
                    // true number of empty weeks, even though only six are stored in slots.
                    unscheduled++;
                    #region FieldServiceNotScheduled1              
                    // Slot 1 has no leading space, while slots 2 to 6 start with one, so the six
                    // Display strings read as a spaced list when shown side by side.
                    if (unscheduled == 1)
                    {
                        FieldServiceNotScheduled1Date = date;
                        // The displayed range runs from the Monday to six days later, which is the
                        // same seven-day block the meeting filter used with its exclusive upper
                        // bound.
                        FieldServiceNotScheduled1Display = HelperMethods.GetDateRangeString(date, date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo);
                    }
                    #endregion
                    #region FieldServiceNotScheduled2
                    else if (unscheduled == 2)
                    {
                        FieldServiceNotScheduled2Date = date;
                        FieldServiceNotScheduled2Display = " " + HelperMethods.GetDateRangeString(date, date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo);
                    }
                    #endregion
                    #region FieldServiceNotScheduled3
                    else if (unscheduled == 3)
                    {
                        FieldServiceNotScheduled3Date = date;
                        FieldServiceNotScheduled3Display = " " + HelperMethods.GetDateRangeString(date, date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo);
                    }
                    #endregion
                    #region FieldServiceNotScheduled4
                    else if (unscheduled == 4)
                    {
                        FieldServiceNotScheduled4Date = date;
                        FieldServiceNotScheduled4Display = " " + HelperMethods.GetDateRangeString(date, date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo);
                    }
                    #endregion
                    #region FieldServiceNotScheduled5
                    else if (unscheduled == 5)
                    {
                        FieldServiceNotScheduled5Date = date;
                        FieldServiceNotScheduled5Display = " " + HelperMethods.GetDateRangeString(date, date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo);
                    }
                    #endregion
                    #region FieldServiceNotScheduled6
                    else if (unscheduled == 6)
                    {
                        FieldServiceNotScheduled6Date = date;
                        FieldServiceNotScheduled6Display = " " + HelperMethods.GetDateRangeString(date, date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo);
                    }
                    #endregion
                    #region FieldServiceNotScheduled7
                    else if (unscheduled == 7)
                    {
                        // A seventh empty week is not stored. Slot six gets "..." to show that
                        // more exist, and any eighth or later week changes no slot at all.
                        FieldServiceNotScheduled6Display += "...";
                    }
                    #endregion
                }

                #region FieldServiceAwayConflicts
                // check for away conflicts
                foreach (FieldServiceMeeting fieldServiceMeeting in fieldServiceMeetingsForCurrentPeriod)
                {
                    #region Conductor
                    // IsAway is keyed by a string made of the congregation ID, a hyphen and the
                    // conductor's ID, and is checked on the meeting's date rather than on the week
                    // start.
                    if (JWSchedulerDataObject.IsAway(JWSchedulerDataObject.Congregation.ID + "-" + fieldServiceMeeting.ConductorID.ToString(), fieldServiceMeeting.Date))
                    {
                        awayConflicts++;
                        #region #1
                        // Conflicts fill the slots in the order found: weeks in ascending order,
                        // then meetings in list order within a week, then conductor before the
                        // custom assignment person within a meeting.
                        if (awayConflicts == 1)
                        {
                            FieldServiceAwayConflicts1Date = date;
                            // Each entry shows the meeting date in the configured short date
                            // format followed by the person's display name. Slot 1 has no leading
                            // space, while slots 2 to 6 do.
                            FieldServiceAwayConflicts1Display = fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.ConductorID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #2
                        else if (awayConflicts == 2)
                        {
                            FieldServiceAwayConflicts2Date = date;
                            FieldServiceAwayConflicts2Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.ConductorID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #3
                        else if (awayConflicts == 3)
                        {
                            FieldServiceAwayConflicts3Date = date;
                            FieldServiceAwayConflicts3Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.ConductorID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #4
                        else if (awayConflicts == 4)
                        {
                            FieldServiceAwayConflicts4Date = date;
                            FieldServiceAwayConflicts4Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.ConductorID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #5
                        else if (awayConflicts == 5)
                        {
                            FieldServiceAwayConflicts5Date = date;
                            FieldServiceAwayConflicts5Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.ConductorID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #6
                        else if (awayConflicts == 6)
                        {
                            FieldServiceAwayConflicts6Date = date;
                            FieldServiceAwayConflicts6Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.ConductorID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #7
                        else if (awayConflicts == 7)
                        {
                            // As with unscheduled weeks, the seventh conflict only marks slot six
                            // with "...", and later conflicts are counted but not stored.
                            FieldServiceAwayConflicts6Display += "...";
                        }
                        #endregion
                    }
                    #endregion
                    #region Assistant
                    // The custom assignment person is checked with the same key format and shares
                    // the same counter and slots as the conductor, so the two kinds of conflict
                    // interleave in one list.
                    if (JWSchedulerDataObject.IsAway(JWSchedulerDataObject.Congregation.ID + "-" + fieldServiceMeeting.CustomAssignmentPersonID.ToString(), fieldServiceMeeting.Date))
                    {
                        awayConflicts++;
                        #region #1
                        if (awayConflicts == 1)
                        {
                            FieldServiceAwayConflicts1Date = date;
                            // Same formatting as the conductor branch, but the name comes from
                            // CustomAssignmentPersonID.
                            FieldServiceAwayConflicts1Display = fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.CustomAssignmentPersonID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #2
                        else if (awayConflicts == 2)
                        {
                            FieldServiceAwayConflicts2Date = date;
                            FieldServiceAwayConflicts2Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.CustomAssignmentPersonID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #3
                        else if (awayConflicts == 3)
                        {
                            FieldServiceAwayConflicts3Date = date;
                            FieldServiceAwayConflicts3Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.CustomAssignmentPersonID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #4
                        else if (awayConflicts == 4)
                        {
                            FieldServiceAwayConflicts4Date = date;
                            FieldServiceAwayConflicts4Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.CustomAssignmentPersonID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #5
                        else if (awayConflicts == 5)
                        {
                            FieldServiceAwayConflicts5Date = date;
                            FieldServiceAwayConflicts5Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.CustomAssignmentPersonID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #6
                        else if (awayConflicts == 6)
                        {
                            FieldServiceAwayConflicts6Date = date;
                            FieldServiceAwayConflicts6Display = " " + fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetPersonName(fieldServiceMeeting.CustomAssignmentPersonID, NameFormats.DisplayName);
                        }
                        #endregion
                        #region #7
                        else if (awayConflicts == 7)
                        {
                            FieldServiceAwayConflicts6Display += "...";
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion
            }

            // set display strings
            if (unscheduled > 0)
            {
                // The unscheduled and away summaries are set independently, so both can appear
                // together. Each uses the full count, e.g. "9 " plus the localized label even
                // though only six slots are filled.
                FieldServiceNotScheduledDisplay = unscheduled.ToString() + " " + JWSchedulerDataObject.ProgramUI.FieldServiceNotScheduled;
            }
            if (awayConflicts > 0)
            {
                // The count here includes both conductor and custom assignment person conflicts.
                FieldServiceAwayConflictsDisplay = awayConflicts.ToString() + " " + JWSchedulerDataObject.ProgramUI.AwayPeriodConflicts;
            }
            if (unscheduled == 0 && awayConflicts == 0)
            {
                // The "all scheduled" text is set only when neither problem was found. It names
                // the checked span as the configured week count and the lower-cased localized
                // "weeks" label in parentheses.
                FieldServiceScheduledDisplay = JWSchedulerDataObject.ProgramUI.AllFieldServiceScheduled + " (" + JWSchedulerDataObject.Settings.FieldServiceNotScheduledPeriod.ToString() + " " + JWSchedulerDataObject.ProgramUI.Weeks.ToLower() + ")";
            }
        }
        /// <summary>Set the territories status. </summary>
        private void SetTerritoriesStatus()
        {
            // initialize variables
            int count = 0;
            // All overdue-territory properties are cleared first; the three later sections below
            // reset their own properties before their own scans.
            TerritoriesOverdueDisplay = NoTerritoriesOverdueDisplay = "";
            TerritoriesOverdue1ID = TerritoriesOverdue2ID = TerritoriesOverdue3ID = TerritoriesOverdue4ID = TerritoriesOverdue5ID = TerritoriesOverdue6ID = 0;
            TerritoriesOverdue1Display = TerritoriesOverdue2Display = TerritoriesOverdue3Display = TerritoriesOverdue4Display = TerritoriesOverdue5Display = TerritoriesOverdue6Display = "";
            #region TerritoriesOverdue
            foreach (Territory territory in JWSchedulerDataObject.TerritoriesList)
            {
                // The second argument is passed as true and the result is treated as the last
                // completion date. A null result means there is no such date.
                DateTime? dateLastCompleted = JWSchedulerDataObject.GetTerritoryDateAssigned(territory.ID, true);
                // A territory with no date is never counted as overdue. Otherwise it is overdue
                // when its date is earlier than now minus TerritoriesOverduePeriod months; with a
                // period of 4, anything completed more than four months ago counts.
                if (dateLastCompleted is not null && dateLastCompleted < DateTime.Now.AddMonths(-JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod))
                {
                    count++;
                    #region #1
                    if (count == 1)
                    {
                        TerritoriesOverdue1ID = territory.ID;
                        // Overdue entries are labelled by code and name from the Territory object
                        // itself, so 0 is passed in place of an ID.
                        TerritoriesOverdue1Display = JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                    }
                    #endregion
                    #region #2
                    else if (count == 2)
                    {
                        TerritoriesOverdue2ID = territory.ID;
                        TerritoriesOverdue2Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                    }
                    #endregion
                    #region #3
                    else if (count == 3)
                    {
                        TerritoriesOverdue3ID = territory.ID;
                        TerritoriesOverdue3Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                    }
                    #endregion
                    #region #4
                    else if (count == 4)
                    {
                        TerritoriesOverdue4ID = territory.ID;
                        TerritoriesOverdue4Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                    }
                    #endregion
                    #region #5
                    else if (count == 5)
                    {
                        TerritoriesOverdue5ID = territory.ID;
                        TerritoriesOverdue5Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                    }
                    #endregion
                    #region #6
                    else if (count == 6)
                    {
                        TerritoriesOverdue6ID = territory.ID;
                        TerritoriesOverdue6Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                    }
                    #endregion
                    #region #7
                    else if (count == 7)
                    {
                        // A seventh overdue territory only appends "..." to slot six. The count
                        // keeps rising so the summary shows the full total.
                        TerritoriesOverdue6Display += "...";
                    }
                    #endregion
                }
            }
            // Exactly one of the two overdue strings ends up non-empty: the counted summary, or
            // the "none overdue" message with the period in lower-cased localized months.
            if (count > 0)
            {
                TerritoriesOverdueDisplay = count.ToString() + " " + JWSchedulerDataObject.ProgramUI.TerritoriesOverdue;
            }
            else
            {
                NoTerritoriesOverdueDisplay = JWSchedulerDataObject.ProgramUI.NoTerritoriesOverdue + " (" + JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod.ToString() + " " + JWSchedulerDataObject.ProgramUI.Months.ToLower() + ")";
            }
            #endregion
            #region NewAddresses
            // New-address properties are reset separately because this section reuses the count
            // variable after the overdue scan.
            NewAddressDisplay = NoNewAddressDisplay = "";
            NewAddress1ID = NewAddress2ID = NewAddress3ID = NewAddress4ID = NewAddress5ID = NewAddress6ID = 0;
            NewAddress1Display = NewAddress2Display = NewAddress3Display = NewAddress4Display = NewAddress5Display = NewAddress6Display = "";
            // The count must return to zero here; otherwise the slot numbering would continue from
            // the overdue territories.
            count = 0;
            // Status is stored as an int, so the enum value is cast for the comparison. Only
            // addresses whose status is NewFromPublisher are counted.
            foreach (TerritoryAddress territoryAddress in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.Status == (int)TerritoryAddressStatusTypes.NewFromPublisher))
            {
                count++;
                #region #1
                if (count == 1)
                {
                    // Slots hold the address's TerritoryID, not an address ID. Two new addresses
                    // in one territory therefore fill two slots with the same territory, and the
                    // count reports addresses rather than territories.
                    NewAddress1ID = territoryAddress.TerritoryID;
                    // The territory label is looked up by ID here, using the overload that takes
                    // an ID alone.
                    NewAddress1Display = JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #2
                else if (count == 2)
                {
                    NewAddress2ID = territoryAddress.TerritoryID;
                    NewAddress2Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #3
                else if (count == 3)
                {
                    NewAddress3ID = territoryAddress.TerritoryID;
                    NewAddress3Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #4
                else if (count == 4)
                {
                    NewAddress4ID = territoryAddress.TerritoryID;
                    NewAddress4Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #5
                else if (count == 5)
                {
                    NewAddress5ID = territoryAddress.TerritoryID;
                    NewAddress5Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #6
                else if (count == 6)
                {
                    NewAddress6ID = territoryAddress.TerritoryID;
                    NewAddress6Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #7
                else if (count == 7)
                {
                    NewAddress6Display += "...";
                }
                #endregion
            }
            if (count > 0)
            {
                // As in the other sections, either the counted summary or the "no new addresses"
                // message is set, never both.
                NewAddressDisplay = count.ToString() + " " + JWSchedulerDataObject.ProgramUI.NewAddresses;
            }
            else
            {
                NoNewAddressDisplay = JWSchedulerDataObject.ProgramUI.NoNewAddresses;
            }
            #endregion
            #region TerritoryNotes
            // This section covers notes entered on the territory records themselves. Address and
            // apartment notes follow in a separate set of slots.
            TerritoryHasPublisherNotesDisplay = NoTerritoryHasPublisherNotesDisplay = "";
            TerritoryHasPublisherNotes1ID = TerritoryHasPublisherNotes2ID = TerritoryHasPublisherNotes3ID = TerritoryHasPublisherNotes4ID = TerritoryHasPublisherNotes5ID = TerritoryHasPublisherNotes6ID = 0;
            TerritoryHasPublisherNotes1Display = TerritoryHasPublisherNotes2Display = TerritoryHasPublisherNotes3Display = TerritoryHasPublisherNotes4Display = TerritoryHasPublisherNotes5Display = TerritoryHasPublisherNotes6Display = "";
            count = 0;
            // A territory counts only when its NotesFromPublisher has some non-whitespace text, so
            // null, empty and blank notes are all skipped.
            foreach (Territory territory in JWSchedulerDataObject.TerritoriesList.Where(x => !string.IsNullOrWhiteSpace(x.NotesFromPublisher)))
            {
                count++;
                #region #1
                if (count == 1)
                {
                    TerritoryHasPublisherNotes1ID = territory.ID;
                    // Unlike the other sections, slot 1 here also starts with a space, so every
                    // slot in this list has the same leading space.
                    TerritoryHasPublisherNotes1Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                }
                #endregion
                #region #2
                else if (count == 2)
                {
                    TerritoryHasPublisherNotes2ID = territory.ID;
                    TerritoryHasPublisherNotes2Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                }
                #endregion
                #region #3
                else if (count == 3)
                {
                    TerritoryHasPublisherNotes3ID = territory.ID;
                    TerritoryHasPublisherNotes3Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                }
                #endregion
                #region #4
                else if (count == 4)
                {
                    TerritoryHasPublisherNotes4ID = territory.ID;
                    TerritoryHasPublisherNotes4Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                }
                #endregion
                #region #5
                else if (count == 5)
                {
                    TerritoryHasPublisherNotes5ID = territory.ID;
                    TerritoryHasPublisherNotes5Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                }
                #endregion
                #region #6
                else if (count == 6)
                {
                    TerritoryHasPublisherNotes6ID = territory.ID;
                    TerritoryHasPublisherNotes6Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                }
                #endregion
                #region #7
                else if (count == 7)
                {
                    TerritoryHasPublisherNotes6Display += "...";
                }
                #endregion
            }
            if (count > 0)
            {
                // This summary puts the count after a colon, e.g. the localized notes label
                // followed by ": 3", instead of before the label as the overdue and new-address
                // summaries do.
                TerritoryHasPublisherNotesDisplay = JWSchedulerDataObject.ProgramUI.NotesFromPublisher + ": " + count.ToString();
            }
            else
            {
                NoTerritoryHasPublisherNotesDisplay = JWSchedulerDataObject.ProgramUI.NoTerritoryNotesFromPublishers;
            }
            TerritoryHasAddressNotesDisplay = NoTerritoryHasAddressNotesDisplay = "";
            TerritoryHasAddressNotes1ID = TerritoryHasAddressNotes2ID = TerritoryHasAddressNotes3ID = TerritoryHasAddressNotes4ID = TerritoryHasAddressNotes5ID = TerritoryHasAddressNotes6ID = 0;
            TerritoryHasAddressNotes1Display = TerritoryHasAddressNotes2Display = TerritoryHasAddressNotes3Display = TerritoryHasAddressNotes4Display = TerritoryHasAddressNotes5Display = TerritoryHasAddressNotes6Display = "";
            // A single counter runs across both the address loop and the apartment loop below, so
            // apartments keep filling the slots after the addresses.
            count = 0;
            foreach (TerritoryAddress territoryAddress in JWSchedulerDataObject.TerritoryAddressesList.Where(x => !string.IsNullOrWhiteSpace(x.NotesFromPublisher)))
            {
                count++;
                #region #1
                if (count == 1)
                {
                    // Each slot stores the territory that owns the noted address, so several notes
                    // in one territory can repeat the same ID and label.
                    TerritoryHasAddressNotes1ID = territoryAddress.TerritoryID;
                    TerritoryHasAddressNotes1Display = JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #2
                else if (count == 2)
                {
                    TerritoryHasAddressNotes2ID = territoryAddress.TerritoryID;
                    TerritoryHasAddressNotes2Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #3
                else if (count == 3)
                {
                    TerritoryHasAddressNotes3ID = territoryAddress.TerritoryID;
                    TerritoryHasAddressNotes3Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #4
                else if (count == 4)
                {
                    TerritoryHasAddressNotes4ID = territoryAddress.TerritoryID;
                    TerritoryHasAddressNotes4Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #5
                else if (count == 5)
                {
                    TerritoryHasAddressNotes5ID = territoryAddress.TerritoryID;
                    TerritoryHasAddressNotes5Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #6
                else if (count == 6)
                {
                    TerritoryHasAddressNotes6ID = territoryAddress.TerritoryID;
                    TerritoryHasAddressNotes6Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                #endregion
                #region #7
                else if (count == 7)
                {
                    TerritoryHasAddressNotes6Display += "...";
                }
                #endregion
            }
            // The counter is not reset before this loop. With 4 noted addresses and 3 noted
            // apartments, the apartments take slots 5 and 6, the seventh item appends "..." to
            // slot six, and the total is 7.
            foreach (TerritoryAddressApartment territoryAddressApartment in JWSchedulerDataObject.TerritoryAddressApartmentsList.Where(x => !string.IsNullOrWhiteSpace(x.NotesFromPublisher)))
            {
                count++;
                #region #1
                if (count == 1)
                {
                    TerritoryHasAddressNotes1ID = territoryAddressApartment.TerritoryID;
                    // The trailing "*" marks entries that come from apartment notes rather than
                    // address notes, since both share one list of slots.
                    TerritoryHasAddressNotes1Display = JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartment.TerritoryID) + "*";
                }
                #endregion
                #region #2
                else if (count == 2)
                {
                    TerritoryHasAddressNotes2ID = territoryAddressApartment.TerritoryID;
                    TerritoryHasAddressNotes2Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartment.TerritoryID) + "*";
                }
                #endregion
                #region #3
                else if (count == 3)
                {
                    TerritoryHasAddressNotes3ID = territoryAddressApartment.TerritoryID;
                    TerritoryHasAddressNotes3Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartment.TerritoryID) + "*";
                }
                #endregion
                #region #4
                else if (count == 4)
                {
                    TerritoryHasAddressNotes4ID = territoryAddressApartment.TerritoryID;
                    TerritoryHasAddressNotes4Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartment.TerritoryID) + "*";
                }
                #endregion
                #region #5
                else if (count == 5)
                {
                    TerritoryHasAddressNotes5ID = territoryAddressApartment.TerritoryID;
                    TerritoryHasAddressNotes5Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartment.TerritoryID) + "*";
                }
                #endregion
                #region #6
                else if (count == 6)
                {
                    TerritoryHasAddressNotes6ID = territoryAddressApartment.TerritoryID;
                    TerritoryHasAddressNotes6Display = " " + JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartment.TerritoryID) + "*";
                }
                #endregion
                #region #7
                else if (count == 7)
                {
                    // The "..." is added only when the combined counter reaches seven, and that
                    // item may be either an address or an apartment.
                    TerritoryHasAddressNotes6Display += "...";
                }
                #endregion
            }
            // The summary count covers addresses and apartments together. Its label joins the
            // localized territory-addresses and notes-from-publisher texts before the colon and
            // count.
            if (count > 0)
            {
                TerritoryHasAddressNotesDisplay = JWSchedulerDataObject.ProgramUI.TerritoryAddresses + " " + JWSchedulerDataObject.ProgramUI.NotesFromPublisher + ": " + count.ToString();
            }
            else
            {
                NoTerritoryHasAddressNotesDisplay = JWSchedulerDataObject.ProgramUI.NoTerritoryAddressNotesFromPublishers;
            }
            #endregion
        }

        #region SetSetLiteratureStatus

        /// <summary>Set the literature status. </summary>
        private void SetLiteratureStatus()
        {
            // Both display strings and both counts are reset, although every branch below
            // overwrites them again.
            LiteratureRequestedDisplay = LiteratureWaitingToDeliverDisplay = "";
            LiteratureWaitingToDeliverCount = LiteratureRequestedCount = 0;

            // Statuses are stored as ints, so the enum values are cast for comparison. Submitted
            // requests are the ones still waiting to be ordered.
            LiteratureRequestedCount = JWSchedulerDataObject.LiteratureRequestsList.Count(x => x.Status == (int)Enums.LiteratureRequestStatus.Submitted);
            // Ordered requests are counted separately as waiting to be delivered. A request with
            // any other status is in neither count.
            LiteratureWaitingToDeliverCount = JWSchedulerDataObject.LiteratureRequestsList.Count(x => x.Status == (int)Enums.LiteratureRequestStatus.Ordered);

            // Each literature string is always set to either the counted text or its "none"
            // message, so neither is left empty after this method runs.
            if (LiteratureRequestedCount > 0)
            {
                LiteratureRequestedDisplay = JWSchedulerDataObject.ProgramUI.LiteratureRequestsWaitingToBeOrdered + ": " + LiteratureRequestedCount;
            }
            else
            {
                LiteratureRequestedDisplay = JWSchedulerDataObject.ProgramUI.NoLiteratureRequestsWaitingToBeOrdered;
            }
            if (LiteratureWaitingToDeliverCount > 0)
            {
                // The delivery message follows the same pattern, appending the count after a colon
                // only when at least one request has the Ordered status.
                LiteratureWaitingToDeliverDisplay = JWSchedulerDataObject.ProgramUI.LiteratureRequestsWaitingToBeDelivered + ": " + LiteratureWaitingToDeliverCount;
            }
            else
            {
                LiteratureWaitingToDeliverDisplay = JWSchedulerDataObject.ProgramUI.NoLiteratureRequestsWaitingToBeDelivered;
            }
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }

    #endregion
}
