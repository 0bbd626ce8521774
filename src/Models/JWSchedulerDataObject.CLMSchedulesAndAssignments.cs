/*
 * Keeps the midweek meeting schedules (CLMSchedule) and part assignments (CLMAssignment) of
 * JWSchedulerDataObject in step with edits, sharing and the companion app. Each add, edit, delete
 * or clear writes a fresh UTC stamp into DataTimestamps, and usually onto the item as well. It
 * then starts the sharing timer when congregation sharing is on, sets the matching _saving flag
 * and restarts the save timer. When the app is enabled, recent non-draft items are marked
 * SendToApp and their (date, language group) pair is queued once in
 * MidweekMeetingScheduleAssignmentsSendToAppDates. Published MidweekMeetingData fills the
 * schedules, and assignments are loaded, deduplicated, soft-deleted and given random IDs.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json.Linq;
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
        /// <summary>
        /// Handles a schedule's PropertyChanged; the sender is cast to CLMSchedule, so any other
        /// sender throws. Send-to-app work is skipped while IsLoadingCLMSchedules is set, for
        /// drafts, for schedules without meeting data and for a SendToAppDate change, but the
        /// restamp, sharing timer and save flag happen on every change.
        /// </summary>
        private void CLMScheduleChanged(object sender, PropertyChangedEventArgs e)
        {
            var cLMSchedule = (CLMSchedule)sender;
            // The stamp is the current UTC time formatted as yyyyMMddHHmmss and parsed as a
            // number, so it has one-second resolution and a time of 14:05:09 UTC ends in 140509.
            // The same value goes to the shared schedules stamp and to this schedule.
            DataTimestamps.CLMSchedulesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            cLMSchedule.Timestamp = DataTimestamps.CLMSchedulesTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            //Update Send To App
            if (CongregationApp.AppEnabled && !IsLoadingCLMSchedules && cLMSchedule.HasMeetingData && !cLMSchedule.Draft && e.PropertyName != "SendToAppDate")
            {
                // A ChairmanNotes edit only flags the chairman assignment of the same day and
                // language group, and only one that has a person (PersonID not 0). It does not
                // queue the date pair.
                if (e.PropertyName == "ChairmanNotes")
                {
                    var chairman = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.PartType == PartTypes.Chairman && x.PersonID != 0 && x.LanguageGroupID == cLMSchedule.LanguageGroupID);
                    if (chairman != null)
                    {
                        chairman.SendToApp = true;
                    }
                }
                else if (cLMSchedule.Date >= DateTime.Now.AddDays(-6))
                {
                    //CLM Schedule
                    if (cLMSchedule.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
                    {
                        // Other edits queue the pair only when the meeting falls between six days
                        // ago and MONTHS_TO_SEND_CLM_SCHEDULE months ahead, and the Contains check
                        // keeps each pair in the list once. The pair holds the full Date value,
                        // time included.
                        if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((cLMSchedule.Date, cLMSchedule.LanguageGroupID)))
                        {
                            MidweekMeetingScheduleAssignmentsSendToAppDates.Add((cLMSchedule.Date, cLMSchedule.LanguageGroupID));
                        }
                    }
                }

                // These Living checks run after either branch above and are not limited by the
                // date window. A change to the theme, length or description of Living part 1, 2 or
                // 3 flags that part's staffed assignment (PersonID not 0) for the same day and
                // language group. Other property names flag no part here.
                if (e.PropertyName == "Living1Theme" || e.PropertyName == "Living1Length" || e.PropertyName == "Living1Description")
                {
                    var living1Assignment = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.PartType == PartTypes.Living1 && x.PersonID != 0 && x.LanguageGroupID == cLMSchedule.LanguageGroupID);
                    if (living1Assignment != null)
                    {
                        living1Assignment.SendToApp = true;
                    }
                }
                else if (e.PropertyName == "Living2Theme" || e.PropertyName == "Living2Length" || e.PropertyName == "Living2Description")
                {
                    var living2Assignment = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.PartType == PartTypes.Living2 && x.PersonID != 0 && x.LanguageGroupID == cLMSchedule.LanguageGroupID);
                    if (living2Assignment != null)
                    {
                        living2Assignment.SendToApp = true;
                    }
                }
                else if (e.PropertyName == "Living3Theme" || e.PropertyName == "Living3Length" || e.PropertyName == "Living3Description")
                {
                    var living3Assignment = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.PartType == PartTypes.Living3 && x.PersonID != 0 && x.LanguageGroupID == cLMSchedule.LanguageGroupID);
                    if (living3Assignment != null)
                    {
                        living3Assignment.SendToApp = true;
                    }
                }
            }

            // Every change, whether or not anything was flagged for the app, marks the schedules
            // as needing a save and restarts the save timer.
            _savingCLMSchedules = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Soft-deletes the schedule with the given ID; an unknown ID does nothing, not even a
        /// timestamp change. The stamp is computed once and passed to both DataTimestamps and
        /// cLMSchedule.Delete, so the collection stamp and the deletion stamp match. The log entry,
        /// flagged as a deletion, is written before Delete is called.
        /// </summary>
        public void DeleteCLMSchedule(string id)
        {
            var cLMSchedule = CLMSchedules.FirstOrDefault(x => x.ID == id);
            if (cLMSchedule != null)
            {
                var ticks = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.CLMSchedulesTimestamp = ticks;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, cLMSchedule, true);

                cLMSchedule.Delete(ticks);

                _savingCLMSchedules = true;
                StartResetSaveTimer();

                // Both names are raised so anything bound to either the collection or the list
                // re-reads it after the deletion.
                RaisePropertyChanged("CLMSchedules");
                RaisePropertyChanged("CLMSchedulesList");
            }
        }

        /// <summary>
        /// Gives every schedule, deleted ones included because it walks CLMSchedules, the same
        /// fresh stamp as DataTimestamps. ToList takes a snapshot, so the loop runs over a fixed
        /// copy.
        /// </summary>
        public void UpdateAllCLMSchedulesTimestamp()
        {
            DataTimestamps.CLMSchedulesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var cLMSchedule in CLMSchedules.ToList())
            {
                cLMSchedule.Timestamp = DataTimestamps.CLMSchedulesTimestamp;
            }
        }

        /// <summary>
        /// Empties the schedules and resets the timestamp to -1 when pullData is true, otherwise to
        /// 0. It then sets the save flag and restarts the save timer as for any other change.
        /// </summary>
        public void ClearAllCLMSchedules(bool pullData = false)
        {
            CLMSchedules.Clear();

            if (pullData)
            {
                DataTimestamps.CLMSchedulesTimestamp = -1;
            }
            else
            {
                DataTimestamps.CLMSchedulesTimestamp = 0;
            }

            _savingCLMSchedules = true;
            StartResetSaveTimer();
        }

        public void RefreshCLMSchedules()
        {
            // Builds a rolling window. The start is the Monday that HelperMethods.GetNextWeekday
            // returns from the first day of the month eight months back, and the end is 14 months
            // after that start. Run in month 10, for example, the start comes from the first day
            // of month 2; if it lands in month 2, the window ends in month 4 of the next year,
            // about 60 weekly slots.
            var firstDate = HelperMethods.GetNextWeekday(new DateTime(DateTime.Now.AddMonths(-8).Year, DateTime.Now.AddMonths(-8).Month, 1), DayOfWeek.Monday);
            var endDate = firstDate.AddMonths(14);

            // Only language groups with a midweek meeting get slots, and each slot is matched on
            // calendar day and language group.
            foreach (var languageGroup in LanguageGroupsAll.Where(x => x.HasMidweekMeeting))
            {
                for (var date = firstDate; date < endDate; date = date.AddDays(7))
                {
                    var cLMSchedule = CLMSchedules.FirstOrDefault(x => x.Date.Date == date.Date && x.LanguageGroupID == languageGroup.ID);
                    if (cLMSchedule == null)
                    {
                        // A missing week gets a new schedule with the group's language code,
                        // CongregationSchedule.UsualSchools and a fresh stamp, and goes through
                        // AddUpdateCLMSchedule.
                        var newCLMSchedule = new CLMSchedule { Date = date.Date, LanguageGroupID = languageGroup.ID, LanguageCode = languageGroup.LanguageCode, SchoolsThisWeek = CongregationSchedule.UsualSchools, Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss")) };
                        AddUpdateCLMSchedule(newCLMSchedule, true);
                    }
                    else if (cLMSchedule != null)
                    {
                        // A schedule that is deleted, or whose language code no longer matches its
                        // group, gets the group's current code and a fresh stamp. Its
                        // HasMeetingData is cleared, which makes it a candidate for the refill
                        // below. Deleted itself is left unchanged here.
                        if (cLMSchedule.Deleted || cLMSchedule.LanguageCode != languageGroup.LanguageCode)
                        {
                            cLMSchedule.HasMeetingData = false;
                            cLMSchedule.LanguageCode = languageGroup.LanguageCode;
                            cLMSchedule.Timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        }
                    }
                }
            }

            // Fills meeting content from MidweekMeetingDataList into the schedules that still lack
            // it.
            UpdateAllCLMSchedulesMeetingData(MidweekMeetingDataList);
        }

        //Updates CLM Schedule data using published midweek meeting schedule data
        public void UpdateAllCLMSchedulesMeetingData(List<MidweekMeetingData> midweekMeetingData)
        {
            // Only schedules without meeting data are filled, so content already filled or edited
            // is not overwritten. A schedule is left as it is when its language group is not found
            // or when no entry is published for its day and group language code. If several
            // entries match, the first one wins.
            foreach (var cLMSchedule in CLMSchedulesList.Where(x => !x.HasMeetingData))
            {
                var languageGroup = LanguageGroupsAll.FirstOrDefault(x => x.ID == cLMSchedule.LanguageGroupID);
                if (languageGroup != null)
                {
                    var meetingData = midweekMeetingData.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.LanguageCode == languageGroup.LanguageCode);
                    if (meetingData != null)
                    {
                        cLMSchedule.HasMeetingData = true;
                        cLMSchedule.Song1 = meetingData.Song1;
                        cLMSchedule.Song2 = meetingData.Song2;
                        cLMSchedule.Song3 = meetingData.Song3;

                        cLMSchedule.TreasuresTalkTheme = meetingData.TreasuresTalkTheme;
                        // The treasures talk and spiritual gems lengths are fixed at 10 and
                        // CBSLength at 30 instead of being read from the data. Only the apply
                        // parts and Living parts 1 and 2 copy their published lengths.
                        cLMSchedule.TreasuresTalkLength = 10;

                        cLMSchedule.SpiritualGemsDescription = meetingData.SpiritualGemsDescription;
                        cLMSchedule.SpiritualGemsLength = 10;

                        cLMSchedule.BibleReadingDescription = meetingData.BibleReadingDescription;

                        // Apply types are stored as int casts of the published values.
                        cLMSchedule.Apply1Type = (int)meetingData.Apply1Type;
                        cLMSchedule.Apply1Title = meetingData.Apply1Title;
                        cLMSchedule.Apply1Description = meetingData.Apply1Description;
                        cLMSchedule.Apply1Length = meetingData.Apply1Length;

                        cLMSchedule.Apply2Type = (int)meetingData.Apply2Type;
                        cLMSchedule.Apply2Title = meetingData.Apply2Title;
                        cLMSchedule.Apply2Description = meetingData.Apply2Description;
                        cLMSchedule.Apply2Length = meetingData.Apply2Length;

                        cLMSchedule.Apply3Type = (int)meetingData.Apply3Type;
                        cLMSchedule.Apply3Title = meetingData.Apply3Title;
                        cLMSchedule.Apply3Description = meetingData.Apply3Description;
                        cLMSchedule.Apply3Length = meetingData.Apply3Length;

                        cLMSchedule.Apply4Type = (int)meetingData.Apply4Type;
                        cLMSchedule.Apply4Title = meetingData.Apply4Title;
                        cLMSchedule.Apply4Description = meetingData.Apply4Description;
                        cLMSchedule.Apply4Length = meetingData.Apply4Length;

                        cLMSchedule.Living1Theme = meetingData.Living1Theme;
                        cLMSchedule.Living1Description = meetingData.Living1Description;
                        cLMSchedule.Living1Length = meetingData.Living1Length;
                        // Living1Type becomes 1 when the published part is marked local needs,
                        // otherwise 0; Living2 is handled the same way. No Living3 fields are
                        // copied.
                        cLMSchedule.Living1Type = meetingData.Living1LocalNeeds ? 1 : 0;

                        cLMSchedule.Living2Theme = meetingData.Living2Theme;
                        cLMSchedule.Living2Description = meetingData.Living2Description;
                        cLMSchedule.Living2Length = meetingData.Living2Length;
                        cLMSchedule.Living2Type = meetingData.Living2LocalNeeds ? 1 : 0;

                        cLMSchedule.CBSPartNumber = meetingData.CBSPartNumber;
                        cLMSchedule.CBSDescription = meetingData.CBSDescription;
                        cLMSchedule.CBSLength = 30;
                    }
                }
            }
        }

        /// <summary>
        /// Copies another language's published data into the schedules of one language. Each
        /// schedule whose group code equals updateLanguageCode takes the entry for its day in
        /// fromLanguageCode, even when it already has meeting data. The ?. lookup yields null when
        /// a schedule's group is missing, so such a schedule matches only when updateLanguageCode
        /// is null. Field mappings and fixed lengths are the same as in
        /// UpdateAllCLMSchedulesMeetingData.
        /// </summary>
        public void UpdateCLMSchedulesMeetingDataFromAnotherLanguage(List<MidweekMeetingData> midweekMeetingData, string updateLanguageCode, string fromLanguageCode)
        {
            foreach (var cLMSchedule in CLMSchedulesList.Where(x => LanguageGroupsAll.FirstOrDefault(y => y.ID == x.LanguageGroupID)?.LanguageCode == updateLanguageCode))
            {
                var meetingData = midweekMeetingData.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.LanguageCode == fromLanguageCode);
                if (meetingData != null)
                {
                    cLMSchedule.HasMeetingData = true;
                    cLMSchedule.Song1 = meetingData.Song1;
                    cLMSchedule.Song2 = meetingData.Song2;
                    cLMSchedule.Song3 = meetingData.Song3;

                    cLMSchedule.TreasuresTalkTheme = meetingData.TreasuresTalkTheme;
                    cLMSchedule.TreasuresTalkLength = 10;

                    cLMSchedule.SpiritualGemsDescription = meetingData.SpiritualGemsDescription;
                    cLMSchedule.SpiritualGemsLength = 10;

                    cLMSchedule.BibleReadingDescription = meetingData.BibleReadingDescription;

                    cLMSchedule.Apply1Type = (int)meetingData.Apply1Type;
                    cLMSchedule.Apply1Title = meetingData.Apply1Title;
                    cLMSchedule.Apply1Description = meetingData.Apply1Description;
                    cLMSchedule.Apply1Length = meetingData.Apply1Length;

                    cLMSchedule.Apply2Type = (int)meetingData.Apply2Type;
                    cLMSchedule.Apply2Title = meetingData.Apply2Title;
                    cLMSchedule.Apply2Description = meetingData.Apply2Description;
                    cLMSchedule.Apply2Length = meetingData.Apply2Length;

                    cLMSchedule.Apply3Type = (int)meetingData.Apply3Type;
                    cLMSchedule.Apply3Title = meetingData.Apply3Title;
                    cLMSchedule.Apply3Description = meetingData.Apply3Description;
                    cLMSchedule.Apply3Length = meetingData.Apply3Length;

                    cLMSchedule.Apply4Type = (int)meetingData.Apply4Type;
                    cLMSchedule.Apply4Title = meetingData.Apply4Title;
                    cLMSchedule.Apply4Description = meetingData.Apply4Description;
                    cLMSchedule.Apply4Length = meetingData.Apply4Length;

                    cLMSchedule.Living1Theme = meetingData.Living1Theme;
                    cLMSchedule.Living1Description = meetingData.Living1Description;
                    cLMSchedule.Living1Length = meetingData.Living1Length;
                    cLMSchedule.Living1Type = meetingData.Living1LocalNeeds ? 1 : 0;

                    cLMSchedule.Living2Theme = meetingData.Living2Theme;
                    cLMSchedule.Living2Description = meetingData.Living2Description;
                    cLMSchedule.Living2Length = meetingData.Living2Length;
                    cLMSchedule.Living2Type = meetingData.Living2LocalNeeds ? 1 : 0;

                    cLMSchedule.CBSPartNumber = meetingData.CBSPartNumber;
                    cLMSchedule.CBSDescription = meetingData.CBSDescription;
                    cLMSchedule.CBSLength = 30;
                }
            }
        }

        /// <summary>
        /// Backing collection of every assignment, deleted ones included. The setter raises
        /// CLMAssignments only when a different instance is assigned, and it does not attach
        /// _cLMAssignmentChangedEventHandler to the items of the new collection.
        /// </summary>
        public ObservableCollection<CLMAssignment> CLMAssignments
        {
            get
            {
                return _cLMAssignments;
            }
            set
            {
                if (_cLMAssignments != value)
                {
                    _cLMAssignments = value;
                    RaisePropertyChanged("CLMAssignments");
                }
            }
        }

        /// <summary>
        /// Builds a new list of non-deleted assignments on every read, so each lookup through it
        /// filters the whole collection again. Changes to the returned list do not affect
        /// CLMAssignments.
        /// </summary>
        public List<CLMAssignment> CLMAssignmentsList
        {
            get
            {
                return CLMAssignments.Where(x => !x.Deleted).ToList();
            }
        }

        /// <summary>
        /// Appends the assignments that FileReader reads from MY_DATA_FOLDER, or from its backup
        /// when restoreFromBackup is true, without clearing CLMAssignments first. Returns (true,
        /// "") on success. Any exception is caught and returned as false with the exception text,
        /// and assignments added before the failure stay in the collection.
        /// </summary>
        public (bool, string) LoadCLMAssignments(bool restoreFromBackup)
        {
            try
            {
                var loadedCLMAssignments = FileReader.LoadCLMAssignments(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);

                foreach (CLMAssignment cLMAssignment in loadedCLMAssignments)
                {
                    //Delete data beyond expiry date
                    if (CongregationSharingHelpers.HasDataExpired(cLMAssignment.ExpiryDate))
                    {
                        // An expired assignment is logged and left out of the collection without a
                        // change handler. The save flag is set so the reduced set gets written.
                        LogWriter.WriteExpiredDataLog(this, cLMAssignment);
                        _savingCLMAssignments = true;
                        StartResetSaveTimer();
                        continue;
                    }
                    else
                    {
                        // The handler is attached before the add, so later edits restamp and save
                        // the item. The add goes through the WPF dispatcher's Invoke because a
                        // bound ObservableCollection must be changed on the UI thread, and Invoke
                        // blocks until it is done.
                        cLMAssignment.PropertyChanged += _cLMAssignmentChangedEventHandler;

                        Application.Current.Dispatcher.Invoke((Action)delegate
                        {
                            CLMAssignments.Add(cLMAssignment);
                        });
                    }
                }

                // Notifications are raised once after the loop rather than per item.
                RaisePropertyChanged("CLMAssignments");
                RaisePropertyChanged("CLMAssignmentsList");

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCLMAssignments Error: " + ex);
            }
        }

        /// <summary>
        /// Inserts an assignment, or replaces the one with the same ID at its current position.
        /// With fromSharing true the item keeps the timestamp it arrived with, and no sharing timer
        /// or app flagging runs. Saving, logging and notifications happen either way.
        /// </summary>
        public void AddUpdateCLMAssignment(CLMAssignment cLMAssignment, bool fromSharing = false)
        {
            // The handler is attached to the incoming instance whether it is new or a replacement.
            cLMAssignment.PropertyChanged += _cLMAssignmentChangedEventHandler;

            var currentCLMAssignment = CLMAssignments.FirstOrDefault(x => x.ID == cLMAssignment.ID);
            var index = CLMAssignments.IndexOf(currentCLMAssignment);

            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    CLMAssignments[index] = cLMAssignment;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    CLMAssignments.Add(cLMAssignment);
                });
            }

            if (!fromSharing)
            {
                DataTimestamps.CLMAssignmentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                cLMAssignment.Timestamp = DataTimestamps.CLMAssignmentsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                //Update Send To App
                if (CongregationApp.AppEnabled && cLMAssignment.PersonID > 0)
                {
                    // Only assigned parts (PersonID above 0) that are not drafts and are dated
                    // from six days ago onward are flagged. The date pair is queued only up to
                    // MONTHS_TO_SEND_CLM_SCHEDULE months ahead.
                    if (cLMAssignment.Date >= DateTime.Now.AddDays(-6) && !cLMAssignment.Draft)
                    {
                        cLMAssignment.SendToApp = true;

                        //CLM Schedule
                        if (cLMAssignment.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
                        {
                            if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((cLMAssignment.Date, cLMAssignment.LanguageGroupID)))
                            {
                                MidweekMeetingScheduleAssignmentsSendToAppDates.Add((cLMAssignment.Date, cLMAssignment.LanguageGroupID));
                            }
                        }

                        // Student and assistant are flagged together. If this part is an assistant
                        // part, or its apply part type looked up through CLMSchedulesList needs an
                        // assistant, the assignment of type GetPartnerCLMPartType() is flagged
                        // too. That partner must share the day, school and language group, and it
                        // is flagged whether or not it has a person.
                        if (HelperMethods.IsSchoolAssistant(cLMAssignment.PartType))
                        {
                            var partnerPart = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMAssignment.Date.Date && x.PartType == cLMAssignment.PartType.GetPartnerCLMPartType() && x.School == cLMAssignment.School && x.LanguageGroupID == cLMAssignment.LanguageGroupID);
                            if (partnerPart != null)
                            {
                                partnerPart.SendToApp = true;
                            }
                        }
                        else if (HelperMethods.NeedsSchoolAssistant(HelperMethods.GetApplyPartType(cLMAssignment.PartType, cLMAssignment.Date, CLMSchedulesList)))
                        {
                            var partnerPart = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMAssignment.Date.Date && x.PartType == cLMAssignment.PartType.GetPartnerCLMPartType() && x.School == cLMAssignment.School && x.LanguageGroupID == cLMAssignment.LanguageGroupID);
                            if (partnerPart != null)
                            {
                                partnerPart.SendToApp = true;
                            }
                        }

                        // In this method DiagnosticsReport is marked only on this flagged path,
                        // whereas CLMAssignmentChanged marks it on every change.
                        DiagnosticsReport.CLMAssignments = true;
                    }
                }
            }

            _savingCLMAssignments = true;
            StartResetSaveTimer();

            // The log's delete flag is the item's own Deleted value, so adding an item that is
            // already soft-deleted logs it as a deletion.
            LogWriter.WriteAddUpdateDeleteDataLog(this, cLMAssignment, cLMAssignment.Deleted, fromSharing);

            RaisePropertyChanged("CLMAssignments");
            RaisePropertyChanged("CLMAssignmentsList");
        }

        /// <summary>
        /// Applies the same stamping, sharing and flagging as AddUpdateCLMAssignment, with two
        /// differences. Any non-zero PersonID qualifies, and a change named SendToApp still
        /// restamps and saves but starts no new flagging. So if setting SendToApp raises an event,
        /// this method's own assignment does not rerun the marking.
        /// </summary>
        private void CLMAssignmentChanged(object sender, PropertyChangedEventArgs e)
        {
            CLMAssignment cLMAssignment = (CLMAssignment)sender;
            DataTimestamps.CLMAssignmentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            cLMAssignment.Timestamp = DataTimestamps.CLMAssignmentsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            //Update Send To App
            if (CongregationApp.AppEnabled && cLMAssignment.PersonID != 0)
            {
                if (cLMAssignment.Date >= DateTime.Now.AddDays(-6) && !cLMAssignment.Draft && e.PropertyName != "SendToApp")
                {
                    cLMAssignment.SendToApp = true;

                    //CLM Schedule
                    if (cLMAssignment.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
                    {
                        if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((cLMAssignment.Date, cLMAssignment.LanguageGroupID)))
                        {
                            MidweekMeetingScheduleAssignmentsSendToAppDates.Add((cLMAssignment.Date, cLMAssignment.LanguageGroupID));
                        }
                    }

                    if (HelperMethods.IsSchoolAssistant(cLMAssignment.PartType))
                    {
                        var partnerPart = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMAssignment.Date.Date && x.PartType == cLMAssignment.PartType.GetPartnerCLMPartType() && x.School == cLMAssignment.School && x.LanguageGroupID == cLMAssignment.LanguageGroupID);
                        if (partnerPart != null)
                        {
                            partnerPart.SendToApp = true;
                        }
                    }
                    else if (HelperMethods.NeedsSchoolAssistant(HelperMethods.GetApplyPartType(cLMAssignment.PartType, cLMAssignment.Date, CLMSchedulesList)))
                    {
                        var partnerPart = CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMAssignment.Date.Date && x.PartType == cLMAssignment.PartType.GetPartnerCLMPartType() && x.School == cLMAssignment.School && x.LanguageGroupID == cLMAssignment.LanguageGroupID);
                        if (partnerPart != null)
                        {
                            partnerPart.SendToApp = true;
                        }
                    }
                }
            }

            _savingCLMAssignments = true;
            StartResetSaveTimer();

            DiagnosticsReport.CLMAssignments = true;
        }

        /// <summary>
        /// Soft-deletes by ID; an unknown ID does nothing. When the app is enabled, a recent
        /// non-draft assignment is flagged and its date pair queued even without a person, but its
        /// partner part is not flagged. One stamp goes to DataTimestamps and to Delete. The item
        /// stays in CLMAssignments, and CLMAssignmentsList leaves it out once Deleted is true.
        /// </summary>
        public void DeleteCLMAssignment(int id)
        {
            var cLMAssignment = CLMAssignments.FirstOrDefault(x => x.ID == id);
            if (cLMAssignment != null)
            {
                var ticks = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.CLMAssignmentsTimestamp = ticks;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                //Update Send To App
                if (CongregationApp.AppEnabled)
                {
                    if (cLMAssignment.Date >= DateTime.Now.AddDays(-6) && !cLMAssignment.Draft)
                    {
                        cLMAssignment.SendToApp = true;

                        //CLM Schedule
                        if (cLMAssignment.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
                        {
                            if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((cLMAssignment.Date, cLMAssignment.LanguageGroupID)))
                            {
                                MidweekMeetingScheduleAssignmentsSendToAppDates.Add((cLMAssignment.Date, cLMAssignment.LanguageGroupID));
                            }
                        }
                    }
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, cLMAssignment, true);

                cLMAssignment.Delete(ticks);

                _savingCLMAssignments = true;
                StartResetSaveTimer();

                RaisePropertyChanged("CLMAssignments");
                RaisePropertyChanged("CLMAssignmentsList");
            }
        }

        /// <summary>
        /// Removes duplicates that share the same day, part type, school and language group,
        /// keeping the one with the earliest ExpiryDate. Example: with duplicates whose expiry
        /// dates run A &lt; B &lt; C, reaching A deletes B and C and records their IDs, so B and C
        /// are skipped later. OrderBy is stable, so among equal expiry dates the item earlier in
        /// list order is kept.
        /// </summary>
        public void CleanCLMAssignments()
        {
            var cLMAssignments = CLMAssignmentsList.OrderBy(x => x.ExpiryDate).ToList();
            var removedIDs = new HashSet<int>();

            foreach (var item in cLMAssignments)
            {
                if (removedIDs.Contains(item.ID))
                {
                    continue;
                }

                // The loop walks the snapshot taken above, so the soft deletions do not change
                // what is iterated. The log line uses the kept item's date, part type and school,
                // which are the same as those of the removed item.
                foreach (var cLMAssignment in cLMAssignments.Where(x => x.ID != item.ID && x.Date.Date == item.Date.Date && x.PartType == item.PartType && x.School == item.School && x.LanguageGroupID == item.LanguageGroupID))
                {
                    removedIDs.Add(cLMAssignment.ID);
                    DeleteCLMAssignment(cLMAssignment.ID);
                    LogWriter.WriteErrorLog("CleanCLMAssignments() - Removing duplicate CLM Assignment: " + item.Date.ToString(Settings.ShortDateFormat) + ", Part Type: " + item.PartType.ToString() + ", School: " + item.School.ToString());
                }
            }
        }

        /// <summary>
        /// Gives every assignment, deleted ones included, the same fresh stamp as DataTimestamps.
        /// </summary>
        public void UpdateAllCLMAssignmentsTimestamp()
        {
            DataTimestamps.CLMAssignmentsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var cLMAssignment in CLMAssignments.ToList())
            {
                cLMAssignment.Timestamp = DataTimestamps.CLMAssignmentsTimestamp;
            }
        }

        /// <summary>
        /// Clears the collection on the UI thread through the dispatcher. It then sets the
        /// timestamp to -1 for pullData, otherwise to 0, and flags a save.
        /// </summary>
        public void ClearAllCLMAssignments(bool pullData = false)
        {
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                CLMAssignments.Clear();
            });

            if (pullData)
            {
                DataTimestamps.CLMAssignmentsTimestamp = -1;
            }
            else
            {
                DataTimestamps.CLMAssignmentsTimestamp = 0;
            }

            _savingCLMAssignments = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Draws a random ID between the bounds 5000000 and 9999999 passed to Random.Next. It
        /// retries up to 10000 times until no assignment, deleted ones included, has that ID. If
        /// every try collides, one more random value is returned without any check.
        /// </summary>
        public int CLMAssignmentNextID()
        {
            for (var i = 0; i < 10000; i++)
            {
                var id = Random.Next(5000000, 9999999);
                if (!CLMAssignments.Any(x => x.ID == id))
                {
                    return id;
                }
            }
            return Random.Next(5000000, 9999999);
        }
    }
}
