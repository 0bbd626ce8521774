/*
 * Keeps the in-memory congregation events, congregation field service reports, field service
 * groups and other groups, and each change to them follows the same sequence. A new UTC time is
 * turned into a 14-digit yyyyMMddHHmmss number and stored both on DataTimestamps and on the
 * changed item. If sharing is enabled, the send timer starts. A per-collection saving flag is set,
 * the save timer restarts, and change notifications are raised so the computed list properties are
 * read again. Load methods read items from the data folder through FileReader, drop expired ones
 * and attach change handlers before adding items on the UI dispatcher. Clearing sets the
 * collection timestamp to 0, or to -1 when pulling data.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region CongregationEventsProperties

        /// <summary>
        /// Marks the event with the given ID as deleted and does nothing if no event in
        /// CongregationEvents has that ID. Before marking it, the method stamps the collection, may
        /// start the send timer, flags affected app weeks and logs the deletion.
        /// </summary>
        public void DeleteCongregationEvent(int id)
        {
            var congregationEvent = CongregationEvents.FirstOrDefault(x => x.ID == id);
            if (congregationEvent != null)
            {
                // One timestamp value is taken once and used for both the collection timestamp and
                // the item's Delete call, so both carry the same value; because the format runs
                // from year down to second, a later time is always a larger number.
                long timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.CongregationEventsTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // App weeks are only flagged when the app is enabled and the event has a start
                // date, since the week calculations below need StartDate.Value.
                if (CongregationApp.AppEnabled && congregationEvent.StartDate is not null)
                {
                    // An event counts as current if it started no more than six days ago or ends
                    // in the future; for example, an event that started ten days ago and ended
                    // yesterday is not current, while one that started three days ago is.
                    bool eventIsCurrent = congregationEvent.StartDate >= DateTime.Now.AddDays(-6) || congregationEvent.EndDate > DateTime.Now;

                    //a current event within the range of schedules sent to the app
                    //means the app needs to know about the weeks it falls in
                    if (eventIsCurrent && congregationEvent.StartDate <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
                    {
                        // The event itself and the weeks it touches are flagged so the app is told
                        // the schedule changed for that week in that language group.
                        congregationEvent.SendToApp = true;

                        // Midweek lists are keyed by the Monday of the event's week and weekend
                        // lists by the Saturday, each paired with the language group ID; the
                        // Contains checks stop the same (date, group) pair being added twice.
                        DateTime midweekDate = HelperMethods.GetMondayOfWeek(congregationEvent.StartDate.Value);
                        if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((midweekDate, congregationEvent.LanguageGroupID)))
                        {
                            MidweekMeetingScheduleAssignmentsSendToAppDates.Add((midweekDate, congregationEvent.LanguageGroupID));
                        }
                        if (!MidweekMeetingScheduleDutiesSendToAppDates.Contains((midweekDate, congregationEvent.LanguageGroupID)))
                        {
                            MidweekMeetingScheduleDutiesSendToAppDates.Add((midweekDate, congregationEvent.LanguageGroupID));
                        }

                        DateTime weekendDate = HelperMethods.GetSaturdayOfWeek(congregationEvent.StartDate.Value);
                        if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((weekendDate, congregationEvent.LanguageGroupID)))
                        {
                            WeekendMeetingScheduleAssignmentsSendToAppDates.Add((weekendDate, congregationEvent.LanguageGroupID));
                        }
                        if (!WeekendMeetingScheduleDutiesSendToAppDates.Contains((weekendDate, congregationEvent.LanguageGroupID)))
                        {
                            WeekendMeetingScheduleDutiesSendToAppDates.Add((weekendDate, congregationEvent.LanguageGroupID));
                        }
                    }
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, congregationEvent, true, false, false);

                congregationEvent.Delete(timestamp);

                // Flags the events collection for saving and restarts the save timer, so several
                // changes in a row lead to one save.
                _savingCongregationEvents = true;
                StartResetSaveTimer();
                // Both the raw collection and the derived list are notified, because
                // CongregationEventsList is computed and raises no notification on its own.
                RaisePropertyChanged(nameof(CongregationEvents));
                RaisePropertyChanged(nameof(CongregationEventsList));
            }
        }

        /// <summary>
        /// Gives every event the same new timestamp, equal to the collection timestamp. The loop
        /// walks a ToList snapshot rather than the live collection.
        /// </summary>
        public void UpdateAllCongregationEventsTimestamp()
        {
            DataTimestamps.CongregationEventsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var congregationEvent in CongregationEvents.ToList())
            {
                congregationEvent.Timestamp = DataTimestamps.CongregationEventsTimestamp;
            }
        }

        /// <summary>
        /// Empties the events collection. With pullData false the timestamp becomes 0; during a
        /// data pull it becomes -1, so the two cases leave different markers.
        /// </summary>
        public void ClearAllCongregationEvents(bool pullData = false)
        {
            CongregationEvents.Clear();

            if (pullData is false)
                DataTimestamps.CongregationEventsTimestamp = 0;
            else
                DataTimestamps.CongregationEventsTimestamp = -1;

            _savingCongregationEvents = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Draws random seven-digit candidates, up to 1000 times, and returns the first one no
        /// event in CongregationEvents uses. Because the raw collection is checked, IDs of events
        /// still held there after deletion are not handed out again.
        /// </summary>
        public int CongregationEventsNextID()
        {
            for (int i = 0; i < 1000; i++)
            {
                int id = Random.Next(1000000, 9999999);
                if (!CongregationEvents.Any(x => x.ID == id)) return id;
            }

            // Fallback in unlikely case that the above `for` loop finds no valid ids
            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Get CongregationEvent Name from id, or UNKNOWN.
        /// </summary>
        /// <param name="id">CongregationEvent ID.</param>
        /// <returns>CongregationEvent Name or UNKNOWN</returns>
        public string GetCongregationEventName(string id)
        {
            // Matches by comparing the event ID's string form with the given text, so "42" finds
            // ID 42 but "042" or " 42" returns "UNKNOWN".
            var congregationEvent = CongregationEventsList.FirstOrDefault(x => x.ID.ToString() == id);
            if (congregationEvent != null)
                return congregationEvent.Name;
            return "UNKNOWN";
        }

        /// <summary>
        /// Get CongregationEvent Name from id, or UNKNOWN.
        /// </summary>
        /// <param name="id">CongregationEvent ID.</param>
        /// <returns>CongregationEvent Name or UNKNOWN</returns>
        public string GetCongregationEventName(int id)
        {
            // Looks the ID up in CongregationEventsList and returns the literal "UNKNOWN" when
            // nothing matches.
            var congregationEvent = CongregationEventsList.FirstOrDefault(x => x.ID == id);
            if (congregationEvent != null)
                return congregationEvent.Name;
            return "UNKNOWN";
        }

        /// <summary>
        /// Returns the events in the week of the given date and language group, keeping meeting day
        /// changes and no-meeting events only when their weekend or midweek side matches the side
        /// of the given date.
        /// </summary>
        public List<CongregationEvent> GetCongregationEventsThisWeek(DateTime date, int languageGroupID)
        {
            List<CongregationEvent> congregationEvents = new();

            // Steps back six days and then forward to a Monday to find the Monday of the date's
            // week; for example, for a Wednesday, six days back is the previous Thursday, and the
            // next Monday after it is the Monday of that Wednesday's week.
            DateTime mondayThisWeek = HelperMethods.GetNextWeekday(date.AddDays(-6), DayOfWeek.Monday);
            // The window runs from that Monday up to, but not including, the following Monday;
            // Other, ServiceOverseerVisit and None events, and events without a start date, never
            // reach the loop.
            var events = CongregationEventsList.Where
            (
                x => x.LanguageGroupID == languageGroupID &&
                     x.Type is not EventTypes.Other and not EventTypes.ServiceOverseerVisit and not EventTypes.None &&
                     x.StartDate is not null &&
                     x.StartDate.Value.Date >= mondayThisWeek.Date && x.StartDate.Value.Date < mondayThisWeek.AddDays(7).Date
            );

            foreach (var i in events)
            {
                // A meeting day change on a weekend date is kept only when the given date is also
                // a weekend date; the next check covers the midweek case and both sides for
                // NoMeeting. For example, a NoMeeting event on a Saturday is dropped when the
                // given date is a Thursday.
                if (i.Type == EventTypes.MeetingDayChange && date.IsWeekendDate() && i.StartDate.Value.IsWeekendDate())
                {
                    congregationEvents.Add(i);
                    continue;
                }
                if (i.Type == EventTypes.MeetingDayChange && !date.IsWeekendDate() && !i.StartDate.Value.IsWeekendDate()
                    || i.Type == EventTypes.NoMeeting && date.IsWeekendDate() && i.StartDate.Value.IsWeekendDate()
                    || i.Type == EventTypes.NoMeeting && !date.IsWeekendDate() && !i.StartDate.Value.IsWeekendDate())
                {
                    congregationEvents.Add(i);
                    continue;
                }
                // Any type other than MeetingDayChange and NoMeeting that passed the filter, for
                // example Assembly or Convention, is always kept whatever the given date.
                if (i.Type is not EventTypes.MeetingDayChange and not EventTypes.NoMeeting)
                    congregationEvents.Add(i);
            }
            return congregationEvents;
        }

        /// <summary>
        /// Finds the event affecting a midweek meeting: first an event starting on the date or
        /// within the next four days; for a Monday that covers Monday to Friday.
        /// </summary>
        public CongregationEvent GetEventThisMidweek(DateTime date, int languageGroupID)
        {
            // FirstOrDefault returns the earliest match in CongregationEventsList order when
            // several events fall in that range, and it excludes the same event types as the
            // weekly lookup.
            var congregationEvent = CongregationEventsList.FirstOrDefault
            (
                x => x.LanguageGroupID == languageGroupID &&
                     x.Type is not EventTypes.Other and not EventTypes.ServiceOverseerVisit and not EventTypes.None &&
                     x.StartDate is not null &&
                     x.StartDate.Value.Date >= date.Date && x.StartDate.Value.Date <= date.AddDays(4).Date
            );
            if (congregationEvent is not null) return congregationEvent;

            // If nothing starts midweek, the event for the next Saturday's weekend is looked up,
            // and it counts for the midweek meeting only when it is an Assembly or Convention; any
            // other weekend event gives null.
            var e = HelperMethods.GetCongregationEventThisWeekend(this, HelperMethods.GetNextWeekday(date, DayOfWeek.Saturday), languageGroupID, null);
            if (e is not null and var event1)
            {
                if (event1.Type is EventTypes.Assembly or EventTypes.Convention)
                    return event1;
            }
            return null;
        }
        #endregion

        #region CongregationFieldServiceReportsProperties

        /// <summary>
        /// Congregation Field Service Report Items.
        /// </summary>
        public ObservableCollection<CongregationFieldServiceReport> CongregationFieldServiceReports
        {
            get { return _congregationFieldServiceReports; }
            // The setter replaces the collection and notifies only when a different instance is
            // assigned; assigning the same reference does nothing.
            set
            {
                if (_congregationFieldServiceReports != value)
                {
                    _congregationFieldServiceReports = value;
                    RaisePropertyChanged(nameof(CongregationFieldServiceReports));
                }
            }
        }

        /// <summary>
        /// Congregation Field Service Reports.
        /// </summary>
        public List<CongregationFieldServiceReport> CongregationFieldServiceReportsList => CongregationFieldServiceReports.OrderByDescending(x => x.Date).ToList();

        /// <summary>
        /// Load Congregation Field Service Reports from XML file.
        /// </summary>
        /// <param name="restoreFromBackup"></param>
        /// <returns></returns>
        public (bool, string) LoadCongregationFieldServiceReports(bool restoreFromBackup)
        {
            // Any exception is caught and returned as (false, message) with the exception text, so
            // callers must check the flag instead of catching.
            try
            {
                // ToList reads the whole file result before the loop starts, so items are added
                // only after the read has finished.
                foreach (var congregationFieldServiceReport in FileReader.LoadCongregationFieldServiceReports(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup).ToList())
                {
                    // Skip any expired Field Service Reports
                    if (CongregationSharingHelpers.HasDataExpired(congregationFieldServiceReport.ExpiryDate))
                    {
                        // An expired report is logged and left out, and the saving flag is set so
                        // the collection is saved again after the report is dropped.
                        LogWriter.WriteExpiredDataLog(this, congregationFieldServiceReport);

                        _savingCongregationFieldServiceReports = true;
                        StartResetSaveTimer();

                        continue;
                    }

                    // Add change property and add to collection
                    congregationFieldServiceReport.PropertyChanged += _congregationFieldServiceReportChangedEventHandler;
                    // Items are added through the WPF dispatcher because the collection can be
                    // bound to the UI, and changes to it must happen on the UI thread; Invoke
                    // waits until each add is done.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CongregationFieldServiceReports.Add(congregationFieldServiceReport);
                    });
                }
                // A single notification is raised after the loop, rather than one per item.
                RaisePropertyChanged(nameof(CongregationFieldServiceReports));
                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCongregationFieldServiceReports Error: " + ex);
            }
        }

        /// <summary>
        /// Add or Update a given Congregation Field Service Report.
        /// </summary>
        /// <param name="congregationFieldServiceReport">Congregation Field Service Report Object.</param>
        /// <param name="fromSharing">If the update is from a sharing pull the timestamps don't change.</param>
        public void AddUpdateCongregationFieldServiceReport(CongregationFieldServiceReport congregationFieldServiceReport, bool fromSharing)
        {
            // The handler is attached before the item goes into the collection, so later edits to
            // its properties restamp and save it through the change handler.
            congregationFieldServiceReport.PropertyChanged += _congregationFieldServiceReportChangedEventHandler;

            // If no report has this ID, existing is null and IndexOf returns -1, which selects the
            // add branch.
            var existingCongregationFieldServiceReport = CongregationFieldServiceReports.FirstOrDefault(x => x.ID == congregationFieldServiceReport.ID);
            var index = CongregationFieldServiceReports.IndexOf(existingCongregationFieldServiceReport);
            if (index != -1)
            {
                // Item already exists and should be updated
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Replacing by index keeps the report's position and drops the old instance
                    // from the collection.
                    CongregationFieldServiceReports[index] = congregationFieldServiceReport;
                });
            }
            else
            {
                // Add new item
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CongregationFieldServiceReports.Add(congregationFieldServiceReport);
                });
            }

            // Items pulled through sharing keep their incoming timestamps and do not restart the
            // send timer; only local changes are stamped and sent.
            if (fromSharing is false)
            {
                DataTimestamps.CongregationFieldServiceReportsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                congregationFieldServiceReport.Timestamp = DataTimestamps.CongregationFieldServiceReportsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingCongregationFieldServiceReports = true;
            StartResetSaveTimer();

            // The third argument is false here because this is an add or update; the delete
            // methods pass true.
            LogWriter.WriteAddUpdateDeleteDataLog(this, congregationFieldServiceReport, false, fromSharing, false);

            RaisePropertyChanged(nameof(CongregationFieldServiceReports));
        }

        /// <summary>
        /// Function delegate for congregation field service reports changed event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CongregationFieldServiceReportChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on any property change of any report it was attached to: it stamps that report
            // and the collection with the current time, starts the send timer if sharing is on,
            // and schedules a save.
            CongregationFieldServiceReport congregationFieldServiceReport = (CongregationFieldServiceReport)sender;
            DataTimestamps.CongregationFieldServiceReportsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            congregationFieldServiceReport.Timestamp = DataTimestamps.CongregationFieldServiceReportsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingCongregationFieldServiceReports = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Update all Congregation Field Service Reports timestamps, used for sharing.
        /// </summary>
        public void UpdateAllCongregationFieldServiceReportsTimestamp()
        {
            // Gives every report the same new timestamp, equal to the collection timestamp; the
            // loop uses a snapshot of the collection.
            DataTimestamps.CongregationFieldServiceReportsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var congregationFieldServiceReport in CongregationFieldServiceReports.ToList())
            {
                congregationFieldServiceReport.Timestamp = DataTimestamps.CongregationFieldServiceReportsTimestamp;
            }
        }

        /// <summary>
        /// Clear all Congregation Field Service Reports.
        /// </summary>
        /// <param name="pullData">used if pulling data, we don't want to update the timestamps here.</param>
        public void ClearAllCongregationFieldServiceReports(bool pullData = false)
        {
            // Empties the reports and sets the timestamp to 0 for a local clear or to -1 when
            // pulling data, then schedules a save.
            CongregationFieldServiceReports.Clear();

            if (pullData is false)
                DataTimestamps.CongregationFieldServiceReportsTimestamp = 0;
            else
                DataTimestamps.CongregationFieldServiceReportsTimestamp = -1;

            _savingCongregationFieldServiceReports = true;
            StartResetSaveTimer();
        }
        #endregion

        #region FieldServiceGroupsProperties

        /// <summary>
        /// Field Service Groups.
        /// </summary>
        public ObservableCollection<FieldServiceGroup> FieldServiceGroups
        {
            // Setter only notifies when a different collection instance is assigned.
            get { return _fieldServiceGroups; }
            set
            {
                if (_fieldServiceGroups != value)
                {
                    _fieldServiceGroups = value;
                    RaisePropertyChanged(nameof(FieldServiceGroups));
                }
            }
        }

        /// <summary>
        /// Field Service Groups List.
        /// </summary>
        public List<FieldServiceGroup> FieldServiceGroupsList => FieldServiceGroups.Where(x => x.Deleted is false).OrderBy(x => x.Name).ToList();

        /// <summary>
        /// Field Service Groups List with an all groups option.
        /// </summary>
        public List<FieldServiceGroup> FieldServiceGroupsListWithAllNoUnassigned => FieldServiceGroupsList.Prepend(new FieldServiceGroup()
        {
            ID = -1,
            Name = ProgramUI.AllGroups
        }).ToList();

        /// <summary>
        /// Field Service Groups List with an unassigned option at the end.
        /// </summary>
        public List<FieldServiceGroup> FieldServiceGroupsListWithUnassigned => FieldServiceGroupsList.Append(new FieldServiceGroup()
        {
            ID = 0,
            Name = ProgramUI.Unassigned
        }).ToList();

        /// <summary>
        /// Field Service Groups List with an unassigned option at the start.
        /// </summary>
        public List<FieldServiceGroup> FieldServiceGroupsListWithUnassignedAtStart => FieldServiceGroupsList.Prepend(new FieldServiceGroup()
        {
            ID = 0,
            Name = ProgramUI.Unassigned
        }).ToList();

        /// <summary>
        /// Field Service Groups List with all groups and unassigned options.
        /// </summary>
        public List<FieldServiceGroup> FieldServiceGroupsListWithAll => FieldServiceGroupsList.Prepend(new FieldServiceGroup()
        {
            ID = -1,
            Name = ProgramUI.AllGroups
        }).Append(new FieldServiceGroup()
        {
            ID = 0,
            Name = ProgramUI.Unassigned
        }).ToList();

        /// <summary>
        /// The group lists are built again on every read, with fresh placeholder objects. The
        /// placeholders use fixed IDs: -1 for "all groups" or "none", depending on the list, and 0
        /// for "unassigned". The 0 matches the value given to people whose group is deleted, and
        /// neither ID can clash with real group IDs, which start at 10000.
        /// </summary>
        public List<FieldServiceGroup> FieldServiceGroupsWithNone => FieldServiceGroupsList.Prepend(new FieldServiceGroup()
        {
            ID = -1,
            Name = ProgramUI.None
        }).ToList();

        /// <summary>
        /// Load Field Service Groups from XML file.
        /// </summary>
        /// <param name="restoreFromBackup"></param>
        /// <returns></returns>
        public (bool, string) LoadFieldServiceGroups(bool restoreFromBackup)
        {
            // Works like the report loader, but it iterates the file result directly and raises no
            // notification at the end; failures come back as (false, message).
            try
            {
                foreach (var fieldServiceGroup in FileReader.LoadFieldServiceGroups(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    // Skip any expired Field Service Groups
                    if (CongregationSharingHelpers.HasDataExpired(fieldServiceGroup.ExpiryDate))
                    {
                        // Expired groups are logged and skipped, and the saving flag makes the
                        // collection be saved again without them.
                        LogWriter.WriteExpiredDataLog(this, fieldServiceGroup);

                        _savingFieldServiceGroups = true;
                        StartResetSaveTimer();

                        continue;
                    }

                    // Add change property and add to collection
                    fieldServiceGroup.PropertyChanged += _fieldServiceGroupChangedEventHandler;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        FieldServiceGroups.Add(fieldServiceGroup);
                    });
                }
                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadFieldServiceGroups Error: " + ex);
            }
        }

        /// <summary>
        /// Add or Update a given Field Service Group.
        /// </summary>
        /// <param name="fieldServiceGroup">Field Service Group Object.</param>
        /// <param name="fromSharing">If the update is from a sharing pull the timestamps don't change.</param>
        public void AddUpdateFieldServiceGroup(FieldServiceGroup fieldServiceGroup, bool fromSharing = false)
        {
            // Attaching the handler first means later edits to this group's properties go through
            // FieldServiceGroupChanged.
            fieldServiceGroup.PropertyChanged += _fieldServiceGroupChangedEventHandler;

            // Existing groups are matched by ID and replaced in place; when none matches, IndexOf
            // on null gives -1 and the group is appended.
            var existingFieldServiceGroup = FieldServiceGroups.FirstOrDefault(x => x.ID == fieldServiceGroup.ID);
            var index = FieldServiceGroups.IndexOf(existingFieldServiceGroup);
            if (index != -1)
            {
                // Item already exists and should be updated
                Application.Current.Dispatcher.Invoke(() =>
                {
                    FieldServiceGroups[index] = fieldServiceGroup;
                });
            }
            else
            {
                // Add new item
                Application.Current.Dispatcher.Invoke(() =>
                {
                    FieldServiceGroups.Add(fieldServiceGroup);
                });
            }

            // Only local edits get a new timestamp and start the send timer; groups from a sharing
            // pull keep the timestamps they arrived with.
            if (fromSharing is false)
            {
                DataTimestamps.FieldServiceGroupsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                fieldServiceGroup.Timestamp = DataTimestamps.FieldServiceGroupsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingFieldServiceGroups = true;
            StartResetSaveTimer();

            // Passing the group's Deleted flag lets the log record an update that arrives already
            // marked as deleted as a deletion.
            LogWriter.WriteAddUpdateDeleteDataLog(this, fieldServiceGroup, fieldServiceGroup.Deleted, fromSharing, false);

            // Each computed group list is notified by name, because those properties are rebuilt
            // on read and raise nothing themselves; language groups are refreshed last.
            RaisePropertyChanged(nameof(FieldServiceGroups));
            RaisePropertyChanged(nameof(FieldServiceGroupsList));
            RaisePropertyChanged(nameof(FieldServiceGroupsListWithUnassigned));
            RaisePropertyChanged(nameof(FieldServiceGroupsListWithUnassignedAtStart));
            RaisePropertyChanged(nameof(FieldServiceGroupsListWithAll));
            RaisePropertyChanged(nameof(FieldServiceGroupsWithNone));

            RefreshLanguageGroups();
        }

        /// <summary>
        /// Function delegate for field service groups changed event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FieldServiceGroupChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on a group restamps the group and the collection with the
            // current time, may start the send timer, schedules a save and refreshes language
            // groups.
            FieldServiceGroup fieldServiceGroup = (FieldServiceGroup)sender;
            DataTimestamps.FieldServiceGroupsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            fieldServiceGroup.Timestamp = DataTimestamps.FieldServiceGroupsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }
            // Only a change to the Name property marks publishers for resending, and only when the
            // app is enabled and shows publisher information.
            if (CongregationApp.AppEnabled && CongregationApp.AppShowPublisherInformation && e.PropertyName == nameof(FieldServiceGroup.Name))
            {
                PublishersSendToApp = true;
            }

            _savingFieldServiceGroups = true;
            StartResetSaveTimer();

            RefreshLanguageGroups();
        }

        /// <summary>
        /// Delete a given Field Service Group by ID and updates the people.
        /// </summary>
        /// <param name="id">Field Service Group ID.</param>
        public void DeleteFieldServiceGroup(int id)
        {
            // Does nothing when no group has the ID; otherwise it stamps the collection, moves the
            // group's members to unassigned and marks the group deleted.
            var fieldServiceGroup = FieldServiceGroups.FirstOrDefault(x => x.ID == id);
            if (fieldServiceGroup != null)
            {
                long timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.FieldServiceGroupsTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // Members are set to group 0, the same ID the "unassigned" placeholder uses, so
                // they appear under unassigned rather than under a group that no longer shows.
                foreach (var person in PersonsListHere.Where(x => x.FieldServiceGroupID == id))
                {
                    person.FieldServiceGroupID = 0;
                }
                // Because people's group has changed, publisher data is marked to be sent to the
                // app when the app shows publisher information.
                if (CongregationApp.AppEnabled && CongregationApp.AppShowPublisherInformation)
                {
                    PublishersSendToApp = true;
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, fieldServiceGroup, true, false, false);

                // The group stays in FieldServiceGroups, but it is marked deleted with the same
                // timestamp as the collection; FieldServiceGroupsList filters on Deleted and so
                // leaves it out.
                fieldServiceGroup.Delete(timestamp);

                _savingFieldServiceGroups = true;
                StartResetSaveTimer();
                // Every computed list is notified so views showing the deleted group reload;
                // language groups are then refreshed.
                RaisePropertyChanged(nameof(FieldServiceGroups));
                RaisePropertyChanged(nameof(FieldServiceGroupsList));
                RaisePropertyChanged(nameof(FieldServiceGroupsListWithUnassigned));
                RaisePropertyChanged(nameof(FieldServiceGroupsListWithUnassignedAtStart));
                RaisePropertyChanged(nameof(FieldServiceGroupsListWithAll));
                RaisePropertyChanged(nameof(FieldServiceGroupsWithNone));

                RefreshLanguageGroups();
            }

        }

        /// <summary>
        /// Update all Field Service Groups timestamps, used for sharing.
        /// </summary>
        public void UpdateAllFieldServiceGroupsTimestamp()
        {
            // Gives every group the same new timestamp, equal to the collection timestamp, over a
            // snapshot of the collection.
            DataTimestamps.FieldServiceGroupsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var fieldServiceGroup in FieldServiceGroups.ToList())
            {
                fieldServiceGroup.Timestamp = DataTimestamps.FieldServiceGroupsTimestamp;
            }
        }

        /// <summary>
        /// Clear all Field Service Groups.
        /// </summary>
        /// <param name="pullData">used if pulling data, we don't want to update the timestamps here.</param>
        public void ClearAllFieldServiceGroups(bool pullData = false)
        {
            // Empties the groups and sets the timestamp to 0 for a local clear or to -1 when
            // pulling data, then schedules a save.
            FieldServiceGroups.Clear();

            if (pullData is false)
                DataTimestamps.FieldServiceGroupsTimestamp = 0;
            else
                DataTimestamps.FieldServiceGroupsTimestamp = -1;

            _savingFieldServiceGroups = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Draws random five-digit candidates, up to 10000 times. The check runs against the full
        /// collection, including deleted groups, so their IDs are not reused, and values start at
        /// 10000, so 0 and -1 can never be produced.
        /// </summary>
        public int FieldServiceGroupsNextID()
        {
            for (int i = 0; i < 10000; i++)
            {
                int id = Random.Next(10000, 99999);
                if (!FieldServiceGroups.Any(x => x.ID == id)) return id;
            }

            // Fallback in unlikely case that the above `for` loop finds no valid ids
            return Random.Next(10000, 99999);
        }

        /// <summary>
        /// Searches only non-deleted groups, so a deleted group or a placeholder ID such as 0 or -1
        /// gives an empty string; event lookups give "UNKNOWN" instead.
        /// </summary>
        public string GetFieldServiceGroupName(int fieldServiceGroupID)
        {
            var fieldServiceGroup = FieldServiceGroupsList.FirstOrDefault(x => x.ID == fieldServiceGroupID);
            if (fieldServiceGroup != null)
                return fieldServiceGroup.Name;
            return "";
        }
        #endregion

        #region OtherGroupsProperties

        /// <summary>
        /// Other Groups.
        /// </summary>
        public ObservableCollection<OtherGroup> OtherGroups
        {
            // Setter only notifies when a different collection instance is assigned.
            get { return _otherGroups; }
            set
            {
                if (_otherGroups != value)
                {
                    _otherGroups = value;
                    RaisePropertyChanged(nameof(OtherGroups));
                }
            }
        }

        /// <summary>
        /// Other Groups List.
        /// </summary>
        public List<OtherGroup> OtherGroupsList => OtherGroups.Where(x => x.Deleted is false).ToList();

        /// <summary>
        /// Other Groups List with rest of congregation option.
        /// </summary>
        public List<OtherGroup> OtherGroupsWithEveryone => OtherGroupsList.Prepend(new OtherGroup()
        {
            ID = -1,
            Name = ProgramUI.Everyone
        }).ToList();

        /// <summary>
        /// Loads other groups the same way as the other loaders, then loads midweek meeting data
        /// and the language groups UI in that order. The first failure stops the load and returns a
        /// prefixed message, and exceptions come back as (false, message).
        /// </summary>
        public (bool, string) LoadOtherGroups(bool restoreFromBackup)
        {
            try
            {
                foreach (var otherGroup in FileReader.LoadOtherGroups(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    // Skip any expired Other Groups
                    if (CongregationSharingHelpers.HasDataExpired(otherGroup.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, otherGroup);

                        _savingOtherGroups = true;
                        StartResetSaveTimer();

                        continue;
                    }

                    // Add change property and add to collection
                    otherGroup.PropertyChanged += _otherGroupChangedEventHandler;
                    // Other groups are added on the UI thread through the dispatcher, as in the
                    // other loaders, because the collection can be bound to the UI.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        OtherGroups.Add(otherGroup);
                    });
                }

                // Midweek meeting data is loaded only after the other groups are in the
                // collection; if it fails, the language groups UI is not loaded.
                var (success, message) = LoadMidweekMeetingData();
                if (!success)
                    return (false, "Load Midweek Meeting Data ERROR!" + Environment.NewLine + message);

                (success, message) = LoadLanguageGroupsUI();
                // A failure from the language groups UI load is returned with its own prefix, so
                // the caller can tell which step failed.
                if (!success)
                    return (false, "Load Language Groups UI ERROR!" + Environment.NewLine + message);

                return (true, "");
            }
            catch (Exception ex)
            {
                // The exception text is put into the returned message, and nothing is rethrown.
                return (false, "LoadOtherGroups Error: " + ex);
            }
        }
        #endregion
    }
}
