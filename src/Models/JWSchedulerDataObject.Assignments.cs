/*
 * Manages the assignment and duty records: it loads them from the data folder and drops expired
 * ones, and it adds, updates, deletes or clears entries in the bound ObservableCollections. Every
 * change stamps a per-category timestamp in DataTimestamps. Depending on the congregation and app
 * settings, a change can also mark entries for sending to the app and queue weekend or field
 * service schedules. All mutations share two side effects: they set a saving flag
 * (_savingAssignments or _savingDuties) and call StartResetSaveTimer, so persistence happens later
 * rather than inside each call. It also fills weekend meeting schedules for each language group
 * across a rolling window of Saturdays.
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
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using static JW_Scheduler.UI_Objects.ProgramConstants;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region Constructor and Properties

        /// <summary>
        /// For each language group that holds a weekend meeting, walks weekly from about 11 months
        /// ago to 18 months ahead and creates a schedule for each week that has none. Existing
        /// entries are detected by an ID made of the date in yyyyMMdd form, a hyphen and the group
        /// ID. A group with ID 3 is therefore matched against IDs ending in "-3".
        /// </summary>
        public void AddNewWeekendMeetingSchedules()
        {
            foreach (OtherGroup languageGroup in LanguageGroupsAll.Where(x => x.HasWeekendMeeting))
            {
                // The start is the Saturday that GetNextWeekday returns from a point 11 months
                // back, truncated to midnight so the IDs and Date values carry no time part.
                DateTime date = HelperMethods.GetNextWeekday(DateTime.UtcNow.AddMonths(-11), DayOfWeek.Saturday).Date;
                // The bound reads UtcNow on every pass, so the window is roughly 29 months, about
                // 126 weeks per group.
                while (date < DateTime.UtcNow.AddMonths(18))
                {
                    // This is a linear scan of WeekendMeetingSchedules for every week, so cost
                    // grows with groups times weeks times existing schedules.
                    if (!WeekendMeetingSchedules.Any(x => x.ID == date.ToString("yyyyMMdd") + "-" + languageGroup.ID.ToString()))
                    {
                        // The new schedule reuses the timestamp already stored for weekend
                        // schedules rather than stamping a fresh time, and its expiry is offset
                        // from the meeting date.
                        WeekendMeetingSchedule ws = new()
                        {
                            Date = date.Date,
                            ExpiryDate = date.AddDays(DATA_EXPIRY_DAYS_WEEKEND_SCHEDULE),
                            LanguageGroupID = languageGroup.ID.ToString(),
                            Timestamp = DataTimestamps.WeekendMeetingSchedulesTimestamp
                        };

                        AddUpdateWeekendMeetingSchedule(ws, false);
                    }

                    // Stepping exactly seven days keeps every generated date on the same weekday
                    // as the start.
                    date = date.AddDays(7);
                }
            }
        }

        #endregion Constructor and Properties

        #region Assignments

        /// <summary>
        /// The setter only notifies when the reference changes. A replacement collection does not
        /// get the item PropertyChanged handlers that LoadAssignments and AddUpdateAssignment
        /// attach.
        /// </summary>
        public ObservableCollection<Assignment> Assignments
        {
            get { return _assignments; }
            set
            {
                if (_assignments != value)
                {
                    _assignments = value;

                    RaisePropertyChanged("Assignments");
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read, leaving out entries flagged Deleted, so callers get a
        /// snapshot that later changes do not touch.
        /// </summary>
        public List<Assignment> AssignmentsList => Assignments.Where(x => !x.Deleted).ToList();

        /// <summary>
        /// Returns (true, "") on success, or false plus the exception text. Entries added before an
        /// exception stay in Assignments.
        /// </summary>
        public (bool, string) LoadAssignments(bool restoreFromBackup)
        {
            try
            {
                foreach (Assignment assignment in FileReader.LoadAssignments(MY_DATA_FOLDER, restoreFromBackup).ToList())
                {
                    if (HelperMethods.HasDataExpired(assignment.ExpiryDate))
                    {
                        // Expired entries are logged and not added. Setting the save flag and
                        // starting the timer makes a save follow even when nothing else changes.
                        LogWriter.WriteExpiredDataLog(this, assignment);
                        _savingAssignments = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // The handler routes later edits on the loaded entry through
                        // AssignmentChanged, which restamps and schedules a save.
                        assignment.PropertyChanged += _assignmentChangedEventHandler;
                        // The collection is bound to the UI, so it is changed through the WPF
                        // dispatcher. Invoke is synchronous, so each add finishes before the loop
                        // moves on.
                        Application.Current.Dispatcher.Invoke(new Action(() => Assignments.Add(assignment)));
                    }
                }
                // Notifications are raised once after the whole batch, not per item.
                RaisePropertyChanged("Assignments");
                RaisePropertyChanged("AssignmentsList");
                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadAssignments Error: " + e);
            }
        }

        /// <summary>
        /// Upserts by ID: a matching entry is replaced at its position, otherwise the assignment is
        /// appended. The handler is attached to the incoming instance before it goes into the
        /// collection.
        /// </summary>
        public void AddUpdateAssignment(Assignment assignment, bool fromSharing = false)
        {
            assignment.PropertyChanged += _assignmentChangedEventHandler;

            Assignment listAssignment = Assignments.FirstOrDefault(x => x.ID == assignment.ID);
            // When no ID matches, listAssignment is null, IndexOf returns -1 and the add branch
            // runs.
            int index = Assignments.IndexOf(listAssignment);

            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => Assignments[index] = assignment));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() => Assignments.Add(assignment)));
            }

            // Shared data skips this block: it keeps its incoming timestamp, does not trigger
            // another share, and sets no app or diagnostics flags. Saving and logging below still
            // apply.
            if (!fromSharing)
            {
                // The categories are tested in order: public talk, then weekend, then field
                // service. A type that passes more than one test gets only the first stamp, and a
                // type that passes none keeps its Timestamp.
                if (HelperMethods.IsAssignmentPublicTalk(
                    assignment.Type))
                {
                    // The UTC time is formatted as yyyyMMddHHmmss and parsed into a long, so later
                    // times compare as larger numbers. A time of 14:05:09 ends the number in
                    // 140509.
                    DataTimestamps.AssignmentsPTTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    assignment.Timestamp = DataTimestamps.AssignmentsPTTimestamp;
                }
                else if (HelperMethods.IsAssignmentWeekend(assignment.Type))
                {
                    DataTimestamps.AssignmentsWeekendTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    assignment.Timestamp = DataTimestamps.AssignmentsWeekendTimestamp;
                }
                else if (HelperMethods.IsAssignmentFieldService(assignment.Type))
                {
                    DataTimestamps.AssignmentsFieldServiceTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                    assignment.Timestamp = DataTimestamps.AssignmentsFieldServiceTimestamp;
                }

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // JW Cloud App
                if (CongregationApp.AppEnabled)
                {
                    // Only assignments from a week ago onward with a positive PersonID are
                    // considered for the app.
                    if (assignment.Date >= DateTime.Now.AddDays(-7) && assignment.PersonID > 0)
                    {
                        // Local public talks are sent only when the speaker belongs to this
                        // congregation. Field service assignments are sent only when
                        // SendFieldServiceAssignments is on.
                        if ((assignment.Type != AssignmentTypes.LocalPublicTalk || assignment.PublicSpeakerCongregationID == Congregation.ID) &&
                            (CongregationApp.SendFieldServiceAssignments || !HelperMethods.IsAssignmentFieldService(assignment.Type)))
                        {
                            assignment.SendToApp = true;
                        }

                        if (!HelperMethods.IsAssignmentFieldService(assignment.Type))
                        {
                            if (assignment.Date <= DateTime.Now.AddMonths(MONTHS_TO_SEND_WEEKEND_SCHEDULE))
                            {
                                // Records each (date, language group) pair once, so a week's
                                // weekend schedule is queued a single time however many of its
                                // assignments change.
                                if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((assignment.Date, assignment.LanguageGroupID)))
                                {
                                    WeekendMeetingScheduleAssignmentsSendToAppDates.Add((assignment.Date, assignment.LanguageGroupID));
                                }
                            }
                        }

                        // FS Sched App
                        if (CongregationApp.AppShowFieldServiceSchedule && HelperMethods.IsAssignmentFieldService(assignment.Type) &&
                            assignment.Date <= DateTime.Now.AddMonths(MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE))
                        {
                            // Field service schedules are keyed by the Monday of the assignment's
                            // week. One is created when missing, then flagged with the current
                            // local time.
                            DateTime mondayDate = HelperMethods.GetMondayOfWeek(assignment.Date);
                            FieldServiceSchedule fieldServiceSchedule = FieldServiceSchedules.FirstOrDefault(x => x.Date.Date == mondayDate.Date);
                            if (fieldServiceSchedule == null)
                            {
                                fieldServiceSchedule = new FieldServiceSchedule()
                                {
                                    Date = mondayDate
                                };
                                FieldServiceSchedules.Add(fieldServiceSchedule);
                            }

                            fieldServiceSchedule.SendToApp = true;
                            fieldServiceSchedule.SendToAppDate = DateTime.Now;
                        }
                    }
                }

                // Records in the diagnostics report which kinds of public talk scheduling are in
                // use. Chairman, reader and both custom types count as local here.
                switch (assignment.Type)
                {
                    case AssignmentTypes.LocalPublicTalk:
                    case AssignmentTypes.Chairman:
                    case AssignmentTypes.WatchtowerReader:
                    case AssignmentTypes.Custom1:
                    case AssignmentTypes.Custom2:
                        DiagnosticsReport.PTLocal = true;
                        break;
                    case AssignmentTypes.AwayPublicTalk:
                        DiagnosticsReport.PTAway = true;
                        break;
                }
            }

            // The save is scheduled for shared and local changes alike.
            _savingAssignments = true;
            StartResetSaveTimer();

            // The deleted flag passed to the log comes from the assignment itself, so an incoming
            // deleted entry is logged as a deletion.
            LogWriter.WriteAddUpdateDeleteDataLog(this, assignment, assignment.Deleted, fromSharing);

            RaisePropertyChanged("Assignments");
            RaisePropertyChanged("AssignmentsList");
        }

        /// <summary>
        /// Runs for any property change on an attached assignment and follows AddUpdateAssignment's
        /// local branch, with these differences. The outer app check excludes only PersonID -5, and
        /// sending additionally requires PersonID other than 0. Diagnostics cover only the two
        /// public talk types. It writes no log and raises no collection notifications.
        /// </summary>
        private void AssignmentChanged(object sender, PropertyChangedEventArgs e)
        {
            Assignment assignment = (Assignment)sender;

            if (HelperMethods.IsAssignmentPublicTalk(assignment.Type))
            {
                DataTimestamps.AssignmentsPTTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                assignment.Timestamp = DataTimestamps.AssignmentsPTTimestamp;
            }
            else if (HelperMethods.IsAssignmentWeekend(assignment.Type))
            {
                DataTimestamps.AssignmentsWeekendTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                assignment.Timestamp = DataTimestamps.AssignmentsWeekendTimestamp;
            }
            else if (HelperMethods.IsAssignmentFieldService(assignment.Type))
            {
                DataTimestamps.AssignmentsFieldServiceTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                assignment.Timestamp = DataTimestamps.AssignmentsFieldServiceTimestamp;
            }

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            // JW Cloud App
            if (CongregationApp.AppEnabled)
            {
                // Unlike AddUpdateAssignment, negative IDs other than -5 pass this check.
                if (assignment.Date >= DateTime.Now.AddDays(-7) && assignment.PersonID != -5)
                {
                    if ((assignment.Type != AssignmentTypes.LocalPublicTalk || assignment.PublicSpeakerCongregationID == Congregation.ID) &&
                        (CongregationApp.SendFieldServiceAssignments || !HelperMethods.IsAssignmentFieldService(assignment.Type)) &&
                        assignment.PersonID != 0)
                    {
                        assignment.SendToApp = true;
                    }

                    if (!HelperMethods.IsAssignmentFieldService(assignment.Type))
                    {
                        if (assignment.Date <= DateTime.Now.AddMonths(MONTHS_TO_SEND_WEEKEND_SCHEDULE))
                        {
                            if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((assignment.Date, assignment.LanguageGroupID)))
                            {
                                WeekendMeetingScheduleAssignmentsSendToAppDates.Add((assignment.Date, assignment.LanguageGroupID));
                            }
                        }
                    }

                    // FS Sched App
                    if (CongregationApp.AppShowFieldServiceSchedule && HelperMethods.IsAssignmentFieldService(assignment.Type) &&
                        assignment.Date <= DateTime.Now.AddMonths(MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE))
                    {
                        DateTime mondayDate = HelperMethods.GetMondayOfWeek(assignment.Date);
                        FieldServiceSchedule fieldServiceSchedule = FieldServiceSchedules.FirstOrDefault(x => x.Date.Date == mondayDate.Date);
                        if (fieldServiceSchedule == null)
                        {
                            fieldServiceSchedule = new FieldServiceSchedule()
                            {
                                Date = mondayDate
                            };
                            FieldServiceSchedules.Add(fieldServiceSchedule);
                        }

                        fieldServiceSchedule.SendToApp = true;
                        fieldServiceSchedule.SendToAppDate = DateTime.Now;
                    }
                }
            }

            _savingAssignments = true;
            StartResetSaveTimer();

            switch (assignment.Type)
            {
                case AssignmentTypes.LocalPublicTalk:
                    DiagnosticsReport.PTLocal = true;
                    break;
                case AssignmentTypes.AwayPublicTalk:
                    DiagnosticsReport.PTAway = true;
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the ID is not found. One timestamp value is used for both the category
        /// timestamp and the Delete call, so they match exactly.
        /// </summary>
        public void DeleteAssignment(int id)
        {
            Assignment assignment = Assignments.FirstOrDefault(a => a.ID == id);
            if (assignment != null)
            {
                long updatedTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                if (HelperMethods.IsAssignmentPublicTalk(assignment.Type))
                {
                    DataTimestamps.AssignmentsPTTimestamp = updatedTimestamp;
                }
                else if (HelperMethods.IsAssignmentWeekend(assignment.Type))
                {
                    DataTimestamps.AssignmentsWeekendTimestamp = updatedTimestamp;
                }
                else if (HelperMethods.IsAssignmentFieldService(assignment.Type))
                {
                    DataTimestamps.AssignmentsFieldServiceTimestamp = updatedTimestamp;
                }

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // JW Cloud App
                if (CongregationApp.AppEnabled)
                {
                    // The app handling matches AssignmentChanged, except that no field service
                    // schedule is flagged on deletion.
                    if (assignment.Date >= DateTime.Now.AddDays(-7) && assignment.PersonID != -5)
                    {
                        if ((assignment.Type != AssignmentTypes.LocalPublicTalk || assignment.PublicSpeakerCongregationID == Congregation.ID) &&
                            (CongregationApp.SendFieldServiceAssignments || !HelperMethods.IsAssignmentFieldService(assignment.Type)) &&
                            assignment.PersonID != 0)
                        {
                            assignment.SendToApp = true;
                        }

                        if (!HelperMethods.IsAssignmentFieldService(assignment.Type))
                        {
                            if (assignment.Date <= DateTime.Now.AddMonths(MONTHS_TO_SEND_WEEKEND_SCHEDULE))
                            {
                                if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((assignment.Date, assignment.LanguageGroupID)))
                                {
                                    WeekendMeetingScheduleAssignmentsSendToAppDates.Add((assignment.Date, assignment.LanguageGroupID));
                                }
                            }
                        }
                    }
                }

                // The log is written before Delete runs, with the deletion flag forced on.
                LogWriter.WriteAddUpdateDeleteDataLog(this, assignment, true, false);

                // The entry is not removed from Assignments here. It is handed the deletion
                // timestamp and stays in the collection.
                assignment.Delete(updatedTimestamp);

                _savingAssignments = true;
                StartResetSaveTimer();

                RaisePropertyChanged("Assignments");
                RaisePropertyChanged("AssignmentsList");
            }
        }

        /// <summary>
        /// Stamps every public talk entry, deleted ones included, with one shared new value.
        /// </summary>
        public void UpdateAllAssignmentsPTTimestamp()
        {
            DataTimestamps.AssignmentsPTTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (Assignment assignment in Assignments.Where(x => HelperMethods.IsAssignmentPublicTalk(
                    x.Type)))
            {
                assignment.Timestamp = DataTimestamps.AssignmentsPTTimestamp;
            }
        }

        public void UpdateAllAssignmentsWeekendTimestamp()
        {
            DataTimestamps.AssignmentsWeekendTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (Assignment assignment in Assignments.Where(x => HelperMethods.IsAssignmentWeekend(x.Type)))
            {
                assignment.Timestamp = DataTimestamps.AssignmentsWeekendTimestamp;
            }
        }

        public void UpdateAllAssignmentsFieldServiceTimestamp()
        {
            DataTimestamps.AssignmentsFieldServiceTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (Assignment assignment in Assignments.Where(x => HelperMethods.IsAssignmentFieldService(x.Type)))
            {
                assignment.Timestamp = DataTimestamps.AssignmentsFieldServiceTimestamp;
            }
        }

        /// <summary>
        /// Removes matching entries outright, unlike DeleteAssignment. The ToList snapshot is
        /// needed because removing from the live collection while enumerating it would throw.
        /// </summary>
        public void ClearAllAssignmentsPT(bool pullData = false)
        {
            foreach (Assignment assignment in Assignments.Where(x => HelperMethods.IsAssignmentPublicTalk(
                    x.Type)).ToList())
            {
                Assignments.Remove(assignment);
            }

            _savingAssignments = true;
            StartResetSaveTimer();

            // The category timestamp is set to -1 when pullData is true and to 0 otherwise, so
            // readers of DataTimestamps can tell the two kinds of clear apart.
            if (pullData)
            {
                DataTimestamps.AssignmentsPTTimestamp = -1;
            }
            else
            {
                DataTimestamps.AssignmentsPTTimestamp = 0;
            }
        }

        /// <summary>
        /// Same removal and timestamp sentinels as ClearAllAssignmentsPT, for weekend types.
        /// </summary>
        public void ClearAllAssignmentsWeekend(bool pullData = false)
        {
            foreach (Assignment assignment in Assignments.Where(x => HelperMethods.IsAssignmentWeekend(x.Type)).ToList())
            {
                Assignments.Remove(assignment);
            }

            _savingAssignments = true;
            StartResetSaveTimer();

            if (pullData)
            {
                DataTimestamps.AssignmentsWeekendTimestamp = -1;
            }
            else
            {
                DataTimestamps.AssignmentsWeekendTimestamp = 0;
            }
        }

        /// <summary>
        /// Same removal and timestamp sentinels as ClearAllAssignmentsPT, for field service types.
        /// </summary>
        public void ClearAllAssignmentsFieldService(bool pullData = false)
        {
            foreach (Assignment assignment in Assignments.Where(x => HelperMethods.IsAssignmentFieldService(x.Type)).ToList())
            {
                Assignments.Remove(assignment);
            }

            _savingAssignments = true;
            StartResetSaveTimer();

            if (pullData)
            {
                DataTimestamps.AssignmentsFieldServiceTimestamp = -1;
            }
            else
            {
                DataTimestamps.AssignmentsFieldServiceTimestamp = 0;
            }
        }

        /// <summary>
        /// Picks random IDs in the 1000000 to 4999999 range until one is unused. Deleted entries
        /// still count as taken because the check scans Assignments. Each try is a linear scan, and
        /// after 100000 misses a value is returned without the check.
        /// </summary>
        public int AssignmentNextID()
        {
            for (int i = 0; i < 100000; i++)
            {
                int num = Random.Next(1000000, 4999999);
                if (!Assignments.Any(a => a.ID == num))
                {
                    return num;
                }
            }

            return Random.Next(1000000, 4999999);
        }

        /// <summary>
        /// Returns the label for a type. Built-in types use ProgramUI text, while custom and reader
        /// types use the congregation's own names. Unknown types give "".
        /// </summary>
        public string GetAssignmentName(AssignmentTypes type)
        {
            switch (type)
            {
                case AssignmentTypes.LocalPublicTalk:
                    return ProgramUI.LocalPublicSpeaker;

                case AssignmentTypes.AwayPublicTalk:
                    return ProgramUI.AwayPublicSpeaker;

                case AssignmentTypes.Chairman:
                    return ProgramUI.WeekendChairman;

                case AssignmentTypes.WatchtowerReader:
                    return CongregationSchedule.CustomWatchtowerReader;

                case AssignmentTypes.Custom1:
                    return CongregationSchedule.CustomPublicTalksLocal1;

                case AssignmentTypes.Custom2:
                    return CongregationSchedule.CustomPublicTalksLocal2;

                case AssignmentTypes.FieldServiceConductor:
                    return ProgramUI.FieldServiceConductor;

                case AssignmentTypes.CustomFieldService:
                    return CongregationSchedule.CustomFSAssignmentName;

                default:
                    return "";
            }
        }

        /// <summary>
        /// Chooses the UI language in this order: a passed group with ID above 0, then a group
        /// looked up by languageGroupID, then the congregation's language. Custom, reader and
        /// custom field service names come from CongregationSchedule whatever the language. A null
        /// UI yields "".
        /// </summary>
        public string GetAssignmentNameLanguage(AssignmentTypes type, OtherGroup languageGroup = null, int languageGroupID = 0)
        {
            ProgramUI ui = CongregationLanguageUI;
            if (languageGroup != null && languageGroup.ID > 0)
            {
                ui = languageGroup.LanguageUI;
            }
            else if (languageGroupID > 0)
            {
                languageGroup = OtherGroupsList.FirstOrDefault(x => x.ID == languageGroupID);
                if (languageGroup != null && languageGroup.ID > 0)
                {
                    ui = languageGroup.LanguageUI;
                }
            }

            if (ui != null)
            {
                switch (type)
                {
                    case AssignmentTypes.LocalPublicTalk:
                        return ui.LocalPublicTalk;

                    case AssignmentTypes.AwayPublicTalk:
                        return ui.AwayPublicTalk;

                    case AssignmentTypes.Chairman:
                        return ui.Chairman;

                    case AssignmentTypes.WatchtowerReader:
                        return CongregationSchedule.CustomWatchtowerReader;

                    case AssignmentTypes.Custom1:
                        return CongregationSchedule.CustomPublicTalksLocal1;

                    case AssignmentTypes.Custom2:
                        return CongregationSchedule.CustomPublicTalksLocal2;

                    case AssignmentTypes.FieldServiceConductor:
                        return ui.FieldServiceConductor;

                    case AssignmentTypes.CustomFieldService:
                        return CongregationSchedule.CustomFSAssignmentName;

                    default:
                        return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Prefers the display name of a matching person in PersonsListHere, then the name stored
        /// on the assignment if it is not blank, otherwise "". A null assignment also gives "".
        /// </summary>
        public string GetAssignmentPersonName(Assignment assignment)
        {
            if (assignment != null)
            {
                Person assignedPerson = PersonsListHere.FirstOrDefault(p => p.PersonID == assignment.PersonID);
                if (assignedPerson != null)
                {
                    return assignedPerson.DisplayName;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(assignment.PersonName))
                    {
                        return assignment.PersonName;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the latest date of a local public talk for the person, or null when there is
        /// none. Deleted entries are included, and the whole collection is sorted before the match.
        /// </summary>
        public DateTime? GetRecentAssignmentPT(int personID)
        {
            return Assignments.OrderByDescending(x => x.Date).FirstOrDefault(x => x.PersonID == personID &&
                x.Type == AssignmentTypes.LocalPublicTalk)?.Date;
        }
        #endregion Assignments

        #region Duties

        /// <summary>
        /// Notifies only on a new reference, like Assignments, and does not rewire item handlers.
        /// </summary>
        public ObservableCollection<Duty> Duties
        {
            get { return _duties; }
            set
            {
                if (_duties != value)
                {
                    _duties = value;

                    RaisePropertyChanged("Duties");
                }
            }
        }

        /// <summary>
        /// A fresh snapshot without deleted duties on each read.
        /// </summary>
        public List<Duty> DutiesList => Duties.Where(x => !x.Deleted).ToList();

        /// <summary>
        /// Mirrors LoadAssignments: expired duties are logged and trigger a save, the rest get the
        /// change handler and are added through the dispatcher. Returns (false, message) on an
        /// exception.
        /// </summary>
        public (bool, string) LoadDuties(bool restoreFromBackup)
        {
            try
            {
                foreach (Duty duty in FileReader.LoadDuties(MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (HelperMethods.HasDataExpired(duty.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, duty);
                        _savingDuties = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        duty.PropertyChanged += _dutiesChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(new Action(() => Duties.Add(duty)));
                    }
                }
                RaisePropertyChanged("Duties");
                RaisePropertyChanged("DutiesList");
                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadDuties Error: " + e);
            }
        }

        #endregion Duties
    }
}
