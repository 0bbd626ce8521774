/*
 * Resolves display titles and descriptions for midweek meeting parts, finds the people assigned to
 * them, and maintains the local-needs and weekend-meeting-schedule collections on this data
 * object. Schedule and assignment lookups match records by calendar date with the time ignored, by
 * language group and, for assignments, by part type and school. The add, change, delete and clear
 * routines share one pattern. They stamp a UTC time as a yyyyMMddHHmmss number, start the
 * shared-data timer when congregation sharing is on, then set a per-collection saving flag and
 * start the reset save timer. Additions and replacements in the collections run through the
 * application dispatcher.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using LiveCharts;
using LiveCharts.Wpf;
using MicroMvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Application = System.Windows.Application;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        /// <summary>
        /// Picks the language text in three steps. It starts with the program language, switches to
        /// the congregation language when that is set, and switches again to another group's
        /// language when languageGroupID names a group that has its own LanguageUI. It then finds
        /// the schedule for the date and group and chooses the title by part type. It returns an
        /// empty string when no schedule exists or no branch matches.
        /// </summary>
        public string GetCLMPartTitle(DateTime date, PartTypes partType, int languageGroupID)
        {
            //See what language we are using
            var currentLanguageUI = ProgramUI; //Default to the program language
            if (CongregationLanguageUI != null)
            {
                currentLanguageUI = CongregationLanguageUI; //Use the congregation language
            }

            // A group ID of 0 or less keeps the congregation or program language, and so does an
            // ID with no matching group.
            if (languageGroupID > 0)
            {
                var otherGroup = OtherGroupsList.FirstOrDefault(x => x.ID == languageGroupID);
                if (otherGroup != null)
                {
                    if (otherGroup.LanguageUI != null)
                    {
                        currentLanguageUI = otherGroup.LanguageUI;
                    }
                }
            }

            var title = "";

            // Only the date parts are compared, so a time of day on either value doesn't stop a
            // match. If several schedules match, the first one wins.
            var schedule = CLMSchedulesList.FirstOrDefault(x => x.Date.Date == date.Date && x.LanguageGroupID == languageGroupID);
            if (schedule != null)
            {
                #region Get Title

                // Each branch returns at once. Chairman and the prayers take fixed text from the
                // language object and use no schedule field. Numbered parts get a prefix, so
                // BibleReading becomes "3. " followed by the language's BibleReading text.
                if (partType == PartTypes.Chairman) { title = currentLanguageUI.Chairman; return title; }

                else if (partType == PartTypes.OpeningPrayer) { title = currentLanguageUI.OpeningPrayer; return title; }
                else if (partType == PartTypes.ClosingPrayer) { title = currentLanguageUI.ClosingPrayer; return title; }

                else if (partType == PartTypes.TreasuresTalk) { title = schedule.TreasuresTalkTheme; return title; }
                else if (partType == PartTypes.SpiritualGems) { title = "2. " + currentLanguageUI.DiggingForSpiritualGemsShort; return title; }

                else if (partType == PartTypes.AuxiliaryClassroomCounselor) { title = currentLanguageUI.AuxiliaryClassroomCounselor; return title; }
                else if (partType == PartTypes.BibleReading) { title = "3. " + currentLanguageUI.BibleReading; return title; }

                else if (partType == PartTypes.Living1)
                {
                    // A local-needs part takes its title from the active local need whose ID the
                    // schedule stores. If that need is deleted or missing, the generic LocalNeeds
                    // text is used instead. Any other living type uses the theme stored on the
                    // schedule. The Living2 and Living3 branches below follow the same rule with
                    // their own slot's fields.
                    if (schedule.Living1Type == (int)LivingTypes.LocalNeeds)
                    {
                        var localNeed = LocalNeedsList.FirstOrDefault(x => x.ID == schedule.Living1LocalNeedsID);
                        if (localNeed != null)
                            title = localNeed.Title; //Title
                        else
                            title = currentLanguageUI.LocalNeeds; //Title
                    }
                    else
                        title = schedule.Living1Theme; //Title

                    return title; //Title
                }
                else if (partType == PartTypes.Living2)
                {
                    if (schedule.Living2Type == (int)LivingTypes.LocalNeeds)
                    {
                        var localNeed = LocalNeedsList.FirstOrDefault(x => x.ID == schedule.Living2LocalNeedsID);
                        if (localNeed != null)
                            title = localNeed.Title; //Title
                        else
                            title = currentLanguageUI.LocalNeeds; //Title
                    }
                    else
                        title = schedule.Living2Theme; //Title

                    return title; //Title
                }
                else if (partType == PartTypes.Living3)
                {
                    if (schedule.Living3Type == (int)LivingTypes.LocalNeeds)
                    {
                        var localNeed = LocalNeedsList.FirstOrDefault(x => x.ID == schedule.Living3LocalNeedsID);
                        if (localNeed != null)
                            title = localNeed.Title; //Title
                        else
                            title = currentLanguageUI.LocalNeeds; //Title
                    }
                    else
                        title = schedule.Living3Theme; //Title

                    return title; //Title
                }

                else if (partType == PartTypes.CBS) { title = schedule.CBSPartNumber.ToString() + ". " + currentLanguageUI.CongregationBibleStudy; return title; }
                else if (partType == PartTypes.CBSReader) { title = schedule.CBSPartNumber.ToString() + ". " + currentLanguageUI.CongregationBibleStudyAbbreviation + currentLanguageUI.SPACECHAR + currentLanguageUI.Reader; return title; }

                #region School
                else if (partType.IsSchoolAssistant())
                {
                    // Assistant parts are tested before the plain Apply parts. For example, an
                    // AssistantCLM text of "Assistant" and an Apply2Title of "Initial Call" give
                    // "Assistant: Initial Call". An assistant type outside these four returns the
                    // empty title, because the plain Apply branches below are skipped.
                    if (partType == PartTypes.Apply1Assistant) { title = currentLanguageUI.AssistantCLM + ": " + schedule.Apply1Title; return title; }
                    else if (partType == PartTypes.Apply2Assistant) { title = currentLanguageUI.AssistantCLM + ": " + schedule.Apply2Title; return title; }
                    else if (partType == PartTypes.Apply3Assistant) { title = currentLanguageUI.AssistantCLM + ": " + schedule.Apply3Title; return title; }
                    else if (partType == PartTypes.Apply4Assistant) { title = currentLanguageUI.AssistantCLM + ": " + schedule.Apply4Title; return title; }
                }
                else if (partType == PartTypes.Apply1) { title = schedule.Apply1Title; return title; }
                else if (partType == PartTypes.Apply2) { title = schedule.Apply2Title; return title; }
                else if (partType == PartTypes.Apply3) { title = schedule.Apply3Title; return title; }
                else if (partType == PartTypes.Apply4) { title = schedule.Apply4Title; return title; }
                #endregion

                #endregion
            }

            // Reached when no schedule matched or no part-type branch returned.
            return title;
        }

        /// <summary>
        /// Uses the same date-and-group schedule lookup as GetCLMPartTitle but needs no language
        /// text. Each assistant part shares the description of its main Apply part, and the CBS
        /// reader shares the CBS description. It returns an empty string when nothing applies.
        /// </summary>
        public string GetCLMPartDescription(DateTime date, PartTypes partType, int languageGroupID)
        {
            var schedule = CLMSchedulesList.FirstOrDefault(x => x.Date.Date == date.Date && x.LanguageGroupID == languageGroupID);
            if (schedule != null)
            {
                #region Get Description

                if (partType == PartTypes.SpiritualGems) return schedule.SpiritualGemsDescription;

                else if (partType == PartTypes.BibleReading) return schedule.BibleReadingDescription;

                #region School
                else if (partType == PartTypes.Apply1 || partType == PartTypes.Apply1Assistant) return schedule.Apply1Description;
                else if (partType == PartTypes.Apply2 || partType == PartTypes.Apply2Assistant) return schedule.Apply2Description;
                else if (partType == PartTypes.Apply3 || partType == PartTypes.Apply3Assistant) return schedule.Apply3Description;
                else if (partType == PartTypes.Apply4 || partType == PartTypes.Apply4Assistant) return schedule.Apply4Description;
                #endregion

                else if (partType == PartTypes.Living1)
                {
                    // When the slot is a local-needs part but no active local need has the stored
                    // ID, nothing is returned here and control falls through to the empty string
                    // at the end.
                    if (schedule.Living1Type == (int)LivingTypes.LocalNeeds)
                    {
                        var localNeed = LocalNeedsList.FirstOrDefault(x => x.ID == schedule.Living1LocalNeedsID);
                        if (localNeed != null)
                            return localNeed.Description;
                    }
                    else
                        return schedule.Living1Description;
                }
                else if (partType == PartTypes.Living2)
                {
                    if (schedule.Living2Type == (int)LivingTypes.LocalNeeds)
                    {
                        var localNeed = LocalNeedsList.FirstOrDefault(x => x.ID == schedule.Living2LocalNeedsID);
                        if (localNeed != null)
                            return localNeed.Description;
                    }
                    else
                        return schedule.Living2Description;
                }
                else if (partType == PartTypes.Living3)
                {
                    if (schedule.Living3Type == (int)LivingTypes.LocalNeeds)
                    {
                        var localNeed = LocalNeedsList.FirstOrDefault(x => x.ID == schedule.Living3LocalNeedsID);
                        if (localNeed != null)
                            return localNeed.Description;
                    }
                    else
                        return schedule.Living3Description;
                }

                else if (partType == PartTypes.CBS || partType == PartTypes.CBSReader)
                    return schedule.CBSDescription;

                #endregion
            }

            // Fallback for a missing schedule, an unhandled part type or an unresolved local need.
            return "";
        }

        #region Get Assignment Person Name
        /// <summary>
        /// Finds the single assignment for the date, part type, school and language group, then
        /// formats the person's name with the requested format and optional contact details. No
        /// match gives an empty string.
        /// </summary>
        public string GetCLMAssignmentPersonName(DateTime date, PartTypes partType, int school, int languageGroupID, NameFormats nameFormat, bool showContactInformation = false)
        {
            string personName = "";

            var assignment = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.PartType == partType && x.School == school && x.LanguageGroupID == languageGroupID);
            if (assignment != null)
            {
                personName = GetPersonName(assignment.PersonID, nameFormat, "", showContactInformation);

                // The online marker always uses the program language text, not the congregation or
                // group language. For example, "Name" becomes "Name (Online)" when that text is
                // "Online".
                if (assignment.Online)
                    personName = personName + " (" + ProgramUI.Online + ")";
            }

            return personName;
        }
        #endregion

        #region Get Assignment Person ID
        /// <summary>
        /// Uses the same match as GetCLMAssignmentPersonName. A result of 0 means no assignment was
        /// found.
        /// </summary>
        public int GetCLMAssignmentPersonID(DateTime date, PartTypes partType, int school, int languageGroupID)
        {
            var assignment = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.PartType == partType && x.School == school && x.LanguageGroupID == languageGroupID);
            if (assignment != null)
                return assignment.PersonID;

            return 0;
        }

        #endregion

        #region Local Needs

        /// <summary>
        /// Holds every local need, including ones flagged Deleted. The setter raises a change
        /// notice only when a different collection instance is assigned.
        /// </summary>
        public ObservableCollection<LocalNeed> LocalNeeds
        {
            get => _localNeeds;
            set
            {
                if (_localNeeds != value)
                {
                    _localNeeds = value;
                    RaisePropertyChanged(nameof(LocalNeeds));
                }
            }
        }

        /// <summary>
        /// Built again from LocalNeeds on every read and keeps only items whose Deleted flag is
        /// false. Because it has no field of its own, the methods here raise its change notice next
        /// to LocalNeeds.
        /// </summary>
        public ObservableCollection<LocalNeed> LocalNeedsList
        {
            get { return LocalNeeds.Where(x => x.Deleted == false).ToObservableCollection(); }
        }

        /// <summary>
        /// Reads the saved local needs from the data folder, or from the backup when
        /// restoreFromBackup is true, and appends them to LocalNeeds without clearing it first.
        /// Expired items are logged and left out, and the saving flag is set so the pruned list
        /// gets written. Any exception is caught and returned as (false, message). Success returns
        /// (true, "").
        /// </summary>
        public (bool, string) LoadLocalNeeds(bool restoreFromBackup)
        {
            try
            {
                var localNeedList = FileReader.LoadLocalNeeds(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
                foreach (var localNeed in localNeedList)
                {
                    if (CongregationSharingHelpers.HasDataExpired(localNeed.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, localNeed);
                        _savingLocalNeeds = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        localNeed.PropertyChanged += _localNeedChangedEventHandler;
                        // The add runs synchronously on the UI thread's dispatcher, which
                        // WPF-bound collections require.
                        Application.Current.Dispatcher.Invoke(() => LocalNeeds.Add(localNeed));
                    }
                }

                RaisePropertyChanged(nameof(LocalNeeds));
                RaisePropertyChanged(nameof(LocalNeedsList));
                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadLocalNeeds Error: " + ex);
            }
        }

        /// <summary>
        /// Replaces the local need that has the same ID at its existing position, or appends it
        /// when the ID is new. The item's handler is attached before it enters the collection.
        /// Items that come from sharing keep their own timestamp and don't restart the sharing
        /// timer.
        /// </summary>
        public void AddUpdateLocalNeed(LocalNeed localNeed, bool fromSharing = false)
        {
            //Transfer what watch for changes
            localNeed.PropertyChanged += _localNeedChangedEventHandler;

            //Update or add
            var oldValue = LocalNeeds.FirstOrDefault(x => x.ID == localNeed.ID);
            // When no item matches, oldValue is null and IndexOf returns -1, which leads to the
            // append branch.
            var localNeedID = LocalNeeds.IndexOf(oldValue);
            if (localNeedID != -1)
            {
                Application.Current.Dispatcher.Invoke(() => LocalNeeds[localNeedID] = localNeed);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => LocalNeeds.Add(localNeed));
            }

            //Update Timestamp
            if (!fromSharing) //Don't update if it is from sharing
            {
                // The timestamp digits run year, month, day, hour, minute, second, so a later UTC
                // time always gives a larger number. The same value goes to both the category
                // timestamp and the item.
                DataTimestamps.LocalNeedsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                localNeed.Timestamp = DataTimestamps.LocalNeedsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            // Saving is scheduled for both local and shared changes.
            _savingLocalNeeds = true;
            StartResetSaveTimer();
            // The Deleted flag is passed so the log records whether the stored item is a deletion.
            LogWriter.WriteAddUpdateDeleteDataLog(this, localNeed, localNeed.Deleted, fromSharing);
            RaisePropertyChanged(nameof(LocalNeeds));
            RaisePropertyChanged(nameof(LocalNeedsList));
        }

        /// <summary>
        /// Runs on a property change of a watched local need. It restamps the category and the
        /// item. When the congregation app is enabled, it finds the midweek assignment for the
        /// living part that uses this need, marks it to be sent, and queues that assignment's date
        /// and language group. It then raises change notices and schedules a save.
        /// </summary>
        private void LocalNeedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var localNeed = (LocalNeed)sender;

            //Update Timestamp
            DataTimestamps.LocalNeedsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            localNeed.Timestamp = DataTimestamps.LocalNeedsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                // Returns null when no schedule slot links this need, or when that slot has no
                // assignment. In that case nothing is queued.
                var cLMAssignment = GetLocalNeedsCLMAssignmentFromLocalNeed(localNeed);
                if (cLMAssignment != null)
                {
                    cLMAssignment.SendToApp = true;

                    // The Contains check keeps each (date, language group) pair in the queue only
                    // once.
                    if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((cLMAssignment.Date, cLMAssignment.LanguageGroupID)))
                        MidweekMeetingScheduleAssignmentsSendToAppDates.Add((cLMAssignment.Date, cLMAssignment.LanguageGroupID));
                }
            }

            RaisePropertyChanged(nameof(LocalNeeds));
            RaisePropertyChanged(nameof(LocalNeedsList));
            _savingLocalNeeds = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// An unknown ID does nothing. The item stays in LocalNeeds and is passed the same
        /// timestamp that was given to the category. The log entry is written with the deleted flag
        /// set before Delete is called.
        /// </summary>
        public void DeleteLocalNeed(int id)
        {
            var localNeed = LocalNeeds.FirstOrDefault(x => x.ID == id);
            if (localNeed != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

                DataTimestamps.LocalNeedsTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, localNeed, true, false);
                localNeed.Delete(timestamp);

                _savingLocalNeeds = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(LocalNeeds));
                RaisePropertyChanged(nameof(LocalNeedsList));
            }
        }

        /// <summary>
        /// One shared timestamp is given to every item, including deleted ones. ToList iterates
        /// over a snapshot, so a change to LocalNeeds during the loop can't break the enumeration.
        /// </summary>
        public void UpdateAllLocalNeedsTimestamp()
        {
            DataTimestamps.LocalNeedsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var localNeed in LocalNeeds.ToList())
            {
                localNeed.Timestamp = DataTimestamps.LocalNeedsTimestamp;
            }
        }

        /// <summary>
        /// Empties the whole collection, deleted items included. It sets the category timestamp to
        /// -1 when pullData is true and to 0 otherwise, then schedules a save.
        /// </summary>
        public void ClearAllLocalNeeds(bool pullData = false)
        {
            LocalNeeds.Clear();

            if (pullData)
            {
                DataTimestamps.LocalNeedsTimestamp = -1;
            }
            else
            {
                DataTimestamps.LocalNeedsTimestamp = 0;
            }

            _savingLocalNeeds = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Draws random seven-digit IDs from 1000000 to 9999998, because the upper bound of
        /// Random.Next is exclusive. It checks each one against every stored local need, deleted
        /// ones too. After 10000 failed draws it returns one more draw without checking it.
        /// </summary>
        public int LocalNeedNextID()
        {
            for (var times = 0; times < 10000; times++) //Safety Catch: 10000 checks only
            {
                var id = Random.Next(1000000, 9999999);

                //Ensure the ID is not being used by another Local Need
                if (!LocalNeeds.Any(x => x.ID == id))
                    return id;
            }

            //This would only run if an ID hasn't been found after 10000 checks
            return Random.Next(1000000, 9999999);
        }
        #endregion

        /// <summary>
        /// Only Living1 and Living2 are tested. Any other part type reads the Living3 slot. Deleted
        /// needs are never returned.
        /// </summary>
        public LocalNeed GetLocalNeedsFromCLMSchedule(CLMSchedule cLMSchedule, PartTypes partType)
        {
            if (partType == PartTypes.Living1)
                return LocalNeedsList.FirstOrDefault(x => x.ID == cLMSchedule.Living1LocalNeedsID);

            if (partType == PartTypes.Living2)
                return LocalNeedsList.FirstOrDefault(x => x.ID == cLMSchedule.Living2LocalNeedsID);

            return LocalNeedsList.FirstOrDefault(x => x.ID == cLMSchedule.Living3LocalNeedsID);
        }

        /// <summary>
        /// Scans all schedules' Living1 slots first, then Living2, then Living3, and returns the
        /// first match. When nothing matches it returns (null, Living1), so callers must check the
        /// schedule for null before trusting the part type.
        /// </summary>
        public (CLMSchedule, PartTypes) GetCLMScheduleAndPartTypeFromLocalNeeds(LocalNeed localNeed)
        {
            var cLMSchedule = CLMSchedulesList.FirstOrDefault(x => x.Living1LocalNeedsID == localNeed.ID);
            if (cLMSchedule != null)
                return (cLMSchedule, PartTypes.Living1);

            cLMSchedule = CLMSchedulesList.FirstOrDefault(x => x.Living2LocalNeedsID == localNeed.ID);
            if (cLMSchedule != null)
                return (cLMSchedule, PartTypes.Living2);

            cLMSchedule = CLMSchedulesList.FirstOrDefault(x => x.Living3LocalNeedsID == localNeed.ID);
            if (cLMSchedule != null)
                return (cLMSchedule, PartTypes.Living3);

            return (null, PartTypes.Living1);
        }

        /// <summary>
        /// The fallback text uses the congregation language, or the program language when that
        /// isn't set. Unlike GetCLMPartTitle, it never uses another group's language.
        /// </summary>
        public string GetLocalNeedsTitle(CLMSchedule cLMSchedule, PartTypes partType)
        {
            var localNeed = GetLocalNeedsFromCLMSchedule(cLMSchedule, partType);
            if (localNeed != null)
                return localNeed.Title;
            else
                return (CongregationLanguageUI ?? ProgramUI).LocalNeeds;
        }

        /// <summary>
        /// Returns an assignment only when the given slot currently links an active local need.
        /// Otherwise, and for a null schedule, it returns null.
        /// </summary>
        public CLMAssignment GetLocalNeedsCLMAssignmentFromCLMSchedule(CLMSchedule cLMSchedule, PartTypes partType)
        {
            if (cLMSchedule != null && GetLocalNeedsFromCLMSchedule(cLMSchedule, partType) != null)
            {
                // School isn't part of the match, so the first assignment with this date, part
                // type and language group is returned.
                return CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.PartType == partType && x.LanguageGroupID == cLMSchedule.LanguageGroupID);
            }

            return null;
        }

        /// <summary>
        /// Reverse path: need to schedule slot to assignment. It returns null for a null need, an
        /// unlinked need or a slot with no assignment.
        /// </summary>
        public CLMAssignment GetLocalNeedsCLMAssignmentFromLocalNeed(LocalNeed localNeed)
        {
            if (localNeed != null)
            {
                var (CLMSchedule, PartType) = GetCLMScheduleAndPartTypeFromLocalNeeds(localNeed);
                if (CLMSchedule != null)
                {
                    return CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == CLMSchedule.Date.Date && x.PartType == PartType && x.LanguageGroupID == CLMSchedule.LanguageGroupID);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns 0 when the slot has no active local need or no assignment.
        /// </summary>
        public int GetLocalNeedsPersonIDFromCLMSchedule(CLMSchedule cLMSchedule, PartTypes partType)
        {
            var cLMAssignment = GetLocalNeedsCLMAssignmentFromCLMSchedule(cLMSchedule, partType);
            if (cLMAssignment != null)
            {
                return cLMAssignment.PersonID;
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 for a null need, an unlinked need or a missing assignment.
        /// </summary>
        public int GetLocalNeedsPersonIDFromLocalNeed(LocalNeed localNeed)
        {
            var cLMAssignment = GetLocalNeedsCLMAssignmentFromLocalNeed(localNeed);
            if (cLMAssignment != null)
            {
                return cLMAssignment.PersonID;
            }

            return 0;
        }

        #region Weekend Meeting Schedules

        /// <summary>
        /// The setter raises a change notice only when a different collection instance is assigned.
        /// </summary>
        public ObservableCollection<WeekendMeetingSchedule> WeekendMeetingSchedules
        {
            get => _weekendMeetingSchedules;
            set
            {
                if (_weekendMeetingSchedules != value)
                {
                    _weekendMeetingSchedules = value;
                    RaisePropertyChanged(nameof(WeekendMeetingSchedules));
                }
            }
        }

        /// <summary>
        /// Follows the same steps as LoadLocalNeeds. It appends schedules that haven't expired and
        /// attaches their handler, logs and drops expired ones, and returns (true, "") or (false,
        /// message) when an exception is caught.
        /// </summary>
        public (bool, string) LoadWeekendMeetingSchedules(bool restoreFromBackup)
        {
            try
            {
                var weekendMeetingScheduleList = FileReader.LoadWeekendMeetingSchedules(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
                foreach (var weekendMeetingSchedule in weekendMeetingScheduleList)
                {
                    if (CongregationSharingHelpers.HasDataExpired(weekendMeetingSchedule.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, weekendMeetingSchedule);
                        _savingWeekendMeetingSchedules = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        weekendMeetingSchedule.PropertyChanged += _weekendMeetingScheduleChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(() => WeekendMeetingSchedules.Add(weekendMeetingSchedule));
                    }
                }

                RaisePropertyChanged(nameof(WeekendMeetingSchedules));
                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadWeekendMeetingSchedules Error: " + ex);
            }
        }

        /// <summary>
        /// Replace-by-ID or append, as in AddUpdateLocalNeed. Here fromSharing is required, and the
        /// log entry always records a non-deletion.
        /// </summary>
        public void AddUpdateWeekendMeetingSchedule(WeekendMeetingSchedule weekendMeetingSchedule, bool fromSharing)
        {
            //Transfer what watch for changes
            weekendMeetingSchedule.PropertyChanged += _weekendMeetingScheduleChangedEventHandler;

            //Update or add
            var oldValue = WeekendMeetingSchedules.FirstOrDefault(x => x.ID == weekendMeetingSchedule.ID);
            // A new ID gives -1 from IndexOf(null), which leads to the append branch.
            var id = WeekendMeetingSchedules.IndexOf(oldValue);
            if (id != -1)
            {
                Application.Current.Dispatcher.Invoke(() => WeekendMeetingSchedules[id] = weekendMeetingSchedule);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => WeekendMeetingSchedules.Add(weekendMeetingSchedule));
            }

            //Update Timestamp
            if (!fromSharing) //Don't update if it is from sharing
            {
                // Only local edits restamp and restart the sharing timer. Items that come from
                // sharing keep their incoming timestamp.
                DataTimestamps.WeekendMeetingSchedulesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                weekendMeetingSchedule.Timestamp = DataTimestamps.WeekendMeetingSchedulesTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingWeekendMeetingSchedules = true;
            StartResetSaveTimer();
            LogWriter.WriteAddUpdateDeleteDataLog(this, weekendMeetingSchedule, false, fromSharing);
            RaisePropertyChanged(nameof(WeekendMeetingSchedules));
        }

        /// <summary>
        /// Runs on a property change of a watched weekend schedule. It restamps the category and
        /// the item and restarts the sharing timer when sharing is on. When the app is enabled, it
        /// queues the schedule's date and group if the date falls in the send window. It then
        /// schedules a save.
        /// </summary>
        private void WeekendMeetingScheduleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var weekendMeetingSchedule = (WeekendMeetingSchedule)sender;

            //Update Timestamp
            DataTimestamps.WeekendMeetingSchedulesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            weekendMeetingSchedule.Timestamp = DataTimestamps.WeekendMeetingSchedulesTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            //App
            if (CongregationApp.AppEnabled)
            {
                // DateTime.Now includes the time of day. A schedule dated 6 days ago at midnight
                // is therefore outside the window unless it is later than the same clock time on
                // that day.
                if (weekendMeetingSchedule.Date >= DateTime.Now.AddDays(-6) && weekendMeetingSchedule.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_WEEKEND_SCHEDULE)) //Update from the last 7 days up to the send limit in the future
                {
                    // Changes to the SendToAppDate property don't queue the date.
                    if (e.PropertyName != "SendToAppDate")
                    {
                        // LanguageGroupID is stored as text here. For example, "3" parses to 3,
                        // while empty or non-numeric text becomes -2.
                        if (!int.TryParse(weekendMeetingSchedule.LanguageGroupID, out var languageGroupID))
                            languageGroupID = -2;

                        if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((weekendMeetingSchedule.Date, languageGroupID)))
                            WeekendMeetingScheduleAssignmentsSendToAppDates.Add((weekendMeetingSchedule.Date, languageGroupID));
                    }
                }
            }

            _savingWeekendMeetingSchedules = true;
            StartResetSaveTimer();
        }

        public void UpdateAllWeekendMeetingSchedulesTimestamp()
        {
            // One shared timestamp is given to every schedule. The loop runs over a ToList
            // snapshot.
            DataTimestamps.WeekendMeetingSchedulesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var weekendMeetingSchedule in WeekendMeetingSchedules.ToList())
            {
                weekendMeetingSchedule.Timestamp = DataTimestamps.WeekendMeetingSchedulesTimestamp;
            }
        }

        /// <summary>
        /// Sets the category timestamp to -1 when pullData is true and to 0 otherwise, then
        /// schedules a save of the emptied collection.
        /// </summary>
        public void ClearAllWeekendMeetingSchedules(bool pullData = false)
        {
            WeekendMeetingSchedules.Clear();

            if (pullData)
            {
                DataTimestamps.WeekendMeetingSchedulesTimestamp = -1;
            }
            else
            {
                DataTimestamps.WeekendMeetingSchedulesTimestamp = 0;
            }

            _savingWeekendMeetingSchedules = true;
            StartResetSaveTimer();
        }
        #endregion
    }
}
