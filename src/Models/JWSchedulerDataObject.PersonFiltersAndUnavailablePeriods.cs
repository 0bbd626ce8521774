/*
 * Filtered person lists for the UI, plus loading, editing, soft-deleting and querying of people's
 * unavailable periods, all on the shared data object. Index properties pick a filter, and their
 * setters raise change notices for every computed list that depends on them, so bound views read
 * those lists again. Each change to an unavailable period gets a UTC timestamp, may flag data for
 * congregation sharing or the congregation app, and then sets the saving flag and starts the save
 * timer. Collection changes go through the application dispatcher, and the away checks read only
 * entries that are not deleted.
 */
#region

using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

#endregion

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region Properties

        /// <summary>
        /// A new list is built on each read from EmailToPersonsFilter, keeping only people whose
        /// flag matches SelectedEmailToAssignFilter. For example, a value of 7 keeps only
        /// CLMStudent people. Case 0 returns EmailToPersonsFilter itself, not a copy, and any value
        /// outside 0 to 43 gives an empty list.
        /// </summary>
        public List<Person> EmailToPersonsAssignFilter
        {
            get
            {
                switch (SelectedEmailToAssignFilter)
                {
                    case 0: return EmailToPersonsFilter;
                    case 1: return EmailToPersonsFilter.Where(x => x.UseForChairman).ToList();
                    case 2: return EmailToPersonsFilter.Where(x => x.UseForAuxiliaryCounselor).ToList();
                    case 3: return EmailToPersonsFilter.Where(x => x.UseForPrayers).ToList();
                    case 4: return EmailToPersonsFilter.Where(x => x.UseForTreasuresTalk).ToList();
                    case 5: return EmailToPersonsFilter.Where(x => x.UseForTreasuresGems).ToList();
                    case 6: return EmailToPersonsFilter.Where(x => x.UseForTreasuresBR).ToList();
                    case 7: return EmailToPersonsFilter.Where(x => x.CLMStudent).ToList();
                    case 8: return EmailToPersonsFilter.Where(x => x.UseForApplyIC).ToList();
                    case 9: return EmailToPersonsFilter.Where(x => x.UseForApplyRV).ToList();
                    case 10: return EmailToPersonsFilter.Where(x => x.UseForApplyBS).ToList();
                    case 11: return EmailToPersonsFilter.Where(x => x.UseForApplyExplaining).ToList();
                    case 12: return EmailToPersonsFilter.Where(x => x.UseForApplyStudentTalk).ToList();
                    case 13: return EmailToPersonsFilter.Where(x => x.UseForApplyAssistant).ToList();
                    case 14: return EmailToPersonsFilter.Where(x => x.UseForLivingParts).ToList();
                    case 15: return EmailToPersonsFilter.Where(x => x.UseForCBS).ToList();
                    case 16: return EmailToPersonsFilter.Where(x => x.UseForCBSReader).ToList();
                    case 17: return EmailToPersonsFilter.Where(x => x.UseForPublicTalksLocal).ToList();
                    case 18: return EmailToPersonsFilter.Where(x => x.UseForPublicTalksAway).ToList();
                    case 19: return EmailToPersonsFilter.Where(x => x.UseForWeekendChairman).ToList();
                    case 20: return EmailToPersonsFilter.Where(x => x.UseForWatchtowerReader).ToList();
                    case 21: return EmailToPersonsFilter.Where(x => x.UseForCustomPublicTalksLocal1).ToList();
                    case 22: return EmailToPersonsFilter.Where(x => x.UseForCustomPublicTalksLocal2).ToList();
                    case 23: return EmailToPersonsFilter.Where(x => x.UseForHospitality).ToList();
                    case 24: return EmailToPersonsFilter.Where(x => x.UseForPublicWitnessing).ToList();
                    case 25: return EmailToPersonsFilter.Where(x => x.UseForConductFSGroups).ToList();
                    case 26: return EmailToPersonsFilter.Where(x => x.UseForCustomFS).ToList();
                    case 27: return EmailToPersonsFilter.Where(x => x.UseForFSPrayers).ToList();
                    case 28: return EmailToPersonsFilter.Where(x => x.UseForDuty1).ToList();
                    case 29: return EmailToPersonsFilter.Where(x => x.UseForDuty2).ToList();
                    case 30: return EmailToPersonsFilter.Where(x => x.UseForDuty3).ToList();
                    case 31: return EmailToPersonsFilter.Where(x => x.UseForDuty4).ToList();
                    case 32: return EmailToPersonsFilter.Where(x => x.UseForDuty5).ToList();
                    case 33: return EmailToPersonsFilter.Where(x => x.UseForDuty6).ToList();
                    case 34: return EmailToPersonsFilter.Where(x => x.UseForDuty7).ToList();
                    case 35: return EmailToPersonsFilter.Where(x => x.UseForDuty8).ToList();
                    case 36: return EmailToPersonsFilter.Where(x => x.UseForDuty9).ToList();

                    case 37: return EmailToPersonsFilter.Where(x => x.UseForMaintenance).ToList();
                    case 38: return EmailToPersonsFilter.Where(x => x.UseForCleaningType1).ToList();
                    case 39: return EmailToPersonsFilter.Where(x => x.UseForCleaningType2).ToList();
                    case 40: return EmailToPersonsFilter.Where(x => x.UseForCleaningType3).ToList();
                    case 41: return EmailToPersonsFilter.Where(x => x.UseForCleaningType4).ToList();
                    case 42: return EmailToPersonsFilter.Where(x => x.UseForGardenCareType1).ToList();
                    case 43: return EmailToPersonsFilter.Where(x => x.UseForGardenCareType2).ToList();

                    default: return new List<Person>();
                }
            }
        }

        /// <summary>
        /// The default view of PersonsFilter is grouped by FamilyName. Sort keys apply in the order
        /// they are added: FamilyID ascending, then FamilyHead descending (true before false), then
        /// DOB ascending. Within a family this puts the head first and the rest from oldest to
        /// youngest.
        /// </summary>
        public ICollectionView PersonsFamilyFilter
        {
            get
            {
                var viewSource = CollectionViewSource.GetDefaultView(PersonsFilter);
                viewSource.SortDescriptions.Add(new SortDescription("FamilyID", ListSortDirection.Ascending));
                viewSource.GroupDescriptions.Add(new PropertyGroupDescription("FamilyName"));
                viewSource.SortDescriptions.Add(new SortDescription("FamilyHead", ListSortDirection.Descending));
                viewSource.SortDescriptions.Add(new SortDescription("DOB", ListSortDirection.Ascending));
                return viewSource;
            }
        }

        public int SelectedGroupIndex
        {
            get => _selectedGroupIndex;
            // The setter does nothing when the value is unchanged. Otherwise it notifies the
            // group-dependent properties and every person list computed from the group, so bound
            // views re-query them.
            set
            {
                if (_selectedGroupIndex != value)
                {
                    _selectedGroupIndex = value;

                    RaisePropertyChanged("SelectedGroupIndex");
                    RaisePropertyChanged("SelectedFieldServiceGroup");
                    RaisePropertyChanged("IsSingleGroupSelected");
                    RaisePropertyChanged("PersonsFilter");
                    RaisePropertyChanged("PersonsFamilyFilter");
                    RaisePropertyChanged("PersonsAssignFilter");
                    RaisePropertyChanged("PersonsAssignFilteredBySearch");
                }
            }
        }
        public FieldServiceGroup SelectedFieldServiceGroup
        {
            get
            {
                // ElementAtOrDefault yields null for an index out of range or a null entry. Either
                // case falls back to a new group with ID 0 instead of throwing.
                if (FieldServiceGroupsListWithAll.ElementAtOrDefault(SelectedGroupIndex) == null) return new FieldServiceGroup {ID = 0};
                return FieldServiceGroupsListWithAll[SelectedGroupIndex];
            }
        }
        /// <summary>
        /// Index 0 counts as not a single group; any other index, even one out of range, counts as
        /// a single group.
        /// </summary>
        public bool IsSingleGroupSelected => SelectedGroupIndex != 0;
        public int SelectedPersonFilter
        {
            get => _selectedPersonFilter;
            // A changed person filter notifies the filtered, family and assign lists that derive
            // from it, but not the group properties.
            set
            {
                if (_selectedPersonFilter != value)
                {
                    _selectedPersonFilter = value;

                    RaisePropertyChanged("SelectedPersonFilter");
                    RaisePropertyChanged("PersonsFilter");
                    RaisePropertyChanged("PersonsFamilyFilter");
                    RaisePropertyChanged("PersonsAssignFilter");
                    RaisePropertyChanged("PersonsAssignFilteredBySearch");
                }
            }
        }
        public int SelectedAssignFilter
        {
            get => _selectedAssignFilter;
            // The assign filter changes only the two assign lists, so only those are notified.
            set
            {
                if (_selectedAssignFilter != value)
                {
                    _selectedAssignFilter = value;

                    RaisePropertyChanged("SelectedAssignFilter");
                    RaisePropertyChanged("PersonsAssignFilter");
                    RaisePropertyChanged("PersonsAssignFilteredBySearch");
                }
            }
        }
        public string PersonSearchText
        {
            get => _personSearchText;
            // The search text feeds both the plain and the assign lists, so every person list is
            // notified, including PersonsFilteredBySearch.
            set
            {
                if (_personSearchText != value)
                {
                    _personSearchText = value;

                    RaisePropertyChanged("PersonSearchText");
                    RaisePropertyChanged("PersonsFilteredBySearch");
                    RaisePropertyChanged("PersonsFilter");
                    RaisePropertyChanged("PersonsAssignFilter");
                    RaisePropertyChanged("PersonsFamilyFilter");
                    RaisePropertyChanged("PersonsAssignFilteredBySearch");
                }
            }
        }
        public int SelectedEmailToPersonsFilter
        {
            get => _selectedEmailToPersonsFilter;
            // The email person filter is the source list for EmailToPersonsAssignFilter, so both
            // are notified.
            set
            {
                if (_selectedEmailToPersonsFilter != value)
                {
                    _selectedEmailToPersonsFilter = value;

                    RaisePropertyChanged("SelectedEmailToPersonsFilter");
                    RaisePropertyChanged("EmailToPersonsFilter");
                    RaisePropertyChanged("EmailToPersonsAssignFilter");
                }
            }
        }
        public int SelectedEmailToAssignFilter
        {
            get => _selectedEmailToAssignFilter;
            set
            {
                if (_selectedEmailToAssignFilter != value)
                {
                    _selectedEmailToAssignFilter = value;

                    RaisePropertyChanged("SelectedEmailToAssignFilter");
                    RaisePropertyChanged("EmailToPersonsAssignFilter");
                }
            }
        }

        public ObservableCollection<UnavailablePeriod> UnavailablePeriods
        {
            get => _unavailablePeriods;
            // Replacing the whole collection raises only UnavailablePeriods, not
            // UnavailablePeriodsList.
            set
            {
                if (_unavailablePeriods != value)
                {
                    _unavailablePeriods = value;
                    RaisePropertyChanged("UnavailablePeriods");
                }
            }
        }
        /// <summary>
        /// Entries flagged Deleted stay in UnavailablePeriods, and this fresh list drops them.
        /// IsAway and IsAwayDateRange work only from this list.
        /// </summary>
        public List<UnavailablePeriod> UnavailablePeriodsList => UnavailablePeriods.Where(x=> !x.Deleted).ToList();
        #endregion

        #region public Methods
        /// <summary>
        /// Returns true with an empty string when the load finishes, or false with the exception
        /// text when anything in the loop throws. Periods added before a failure stay in the
        /// collection.
        /// </summary>
        public (bool fileCorrupt, string filePath) LoadUnavailablePeriods(bool restoreFromBackup)
        {
            try
            {
                foreach (var unavailablePeriod in FileReader.LoadUnavailablePeriods(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup).ToList())
                {
                    // Expired periods are logged and not added. Setting the saving flag and
                    // starting the save timer marks the data as needing a save.
                    if (CongregationSharingHelpers.HasDataExpired(unavailablePeriod.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, unavailablePeriod);

                        _savingUnavailablePeriods = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // The handler is attached before the period joins the collection, so later
                        // property edits on it reach the change handler.
                        unavailablePeriod.PropertyChanged += _unavailablePeriodChangedEventHandler;
                        // A WPF ObservableCollection bound to the UI has to be changed on the
                        // dispatcher thread, so the add is marshalled there.
                        Application.Current.Dispatcher.Invoke(() => { UnavailablePeriods.Add(unavailablePeriod); });
                    }
                }

                RaisePropertyChanged("UnavailablePeriodsList");
                RaisePropertyChanged("UnavailablePeriods");

                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadUnavailablePeriods Error: " + e);
            }
        }
        public void AddUpdateUnavailablePeriod(UnavailablePeriod unavailablePeriod, bool fromSharing = false)
        {
            // The incoming object is subscribed whether it replaces an entry or is new.
            unavailablePeriod.PropertyChanged += _unavailablePeriodChangedEventHandler;

            // Matching is by ID. A hit is replaced in place at the same index, so its position in
            // the list is kept. With no hit the object is appended.
            var update = UnavailablePeriods.FirstOrDefault(x => x.ID == unavailablePeriod.ID);
            var index = UnavailablePeriods.IndexOf(update);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    UnavailablePeriods[index] = unavailablePeriod;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => { UnavailablePeriods.Add(unavailablePeriod); });
            }

            // Data that comes from sharing skips the new timestamp and the sharing and app
            // notices, so it keeps the timestamp it arrived with.
            if (!fromSharing)
            {
                // The UTC time is formatted as year, month, day, hour, minute and second digits
                // and then parsed to a long, so a later second always gives a larger number. Two
                // changes within the same second get equal values.
                DataTimestamps.UnavailablePeriodsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                unavailablePeriod.Timestamp = DataTimestamps.UnavailablePeriodsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    // Only periods ending today or later are sent to the app. A period that has
                    // already ended does not flag its person.
                    if (unavailablePeriod.ToDate.Date >= DateTime.Now.Date)
                    {
                        if (CongregationApp.AppAllowAwayPeriods)
                        {
                            var person = PersonsList.FirstOrDefault(x => x.ID == unavailablePeriod.PersonID);
                            // The person is flagged for sending only when found in PersonsList; an
                            // unknown PersonID is skipped.
                            if (person != null) person.SendToApp = true;
                        }
                        if (HelperMethods.AppShowPublisherInformationAwayPeriods(CongregationApp)) PublishersSendToApp = true;
                    }
                }
            }

            // The saving flag and save timer run for both local and shared changes, and the log
            // records whether the change came from sharing.
            _savingUnavailablePeriods = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, unavailablePeriod, unavailablePeriod.Deleted, fromSharing, false);

            RaisePropertyChanged("UnavailablePeriodsList");
            RaisePropertyChanged("UnavailablePeriods");
        }
        /// <summary>
        /// Runs on any property change of a subscribed period. It gives that period and the
        /// collection a new timestamp, then applies the same sharing and app notices as a local
        /// add.
        /// </summary>
        private void UnavailablePeriodChanged(object sender, PropertyChangedEventArgs e)
        {
            var unavailablePeriod = (UnavailablePeriod)sender;
            DataTimestamps.UnavailablePeriodsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            unavailablePeriod.Timestamp = DataTimestamps.UnavailablePeriodsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                if (unavailablePeriod.ToDate.Date >= DateTime.Now.Date)
                {
                    if (CongregationApp.AppAllowAwayPeriods)
                    {
                        var person = PersonsList.FirstOrDefault(x => x.ID == unavailablePeriod.PersonID);
                        if (person != null) person.SendToApp = true;
                    }
                    if (HelperMethods.AppShowPublisherInformationAwayPeriods(CongregationApp)) PublishersSendToApp = true;
                }
            }

            // Public speaker sharing is started only when the user can edit the public talk
            // schedule, the period has not ended, and the person is found in PersonsListHere with
            // UseForPublicTalksAway set.
            if (CongregationSchedule.PublicSpeakerSharingEnabled && UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit)
            {
                if (unavailablePeriod.ToDate.Date >= DateTime.Now.Date)
                {
                    var person = PersonsListHere.FirstOrDefault(x => x.ID == unavailablePeriod.PersonID);
                    if (person != null && person.UseForPublicTalksAway)
                    {
                        StartSendPublicSpeakerSharingDataTimer();
                    }
                }
            }

            _savingUnavailablePeriods = true;
            StartResetSaveTimer();
        }
        public void DeleteUnavailablePeriod(int id)
        {
            // An unknown id does nothing: no timestamp, no log, no save.
            var unavailablePeriod = UnavailablePeriods.FirstOrDefault(x => x.ID == id);
            if (unavailablePeriod != null)
            {
                // One timestamp value is computed once and used for both the collection timestamp
                // and the Delete call, so the two match.
                var newTimeStamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.UnavailablePeriodsTimestamp = newTimeStamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled)
                {
                    if (unavailablePeriod.ToDate.Date >= DateTime.Now.Date)
                    {
                        if (CongregationApp.AppAllowAwayPeriods)
                        {
                            var person = PersonsList.FirstOrDefault(x => x.ID == unavailablePeriod.PersonID);
                            if (person != null) person.SendToApp = true;
                        }
                        if (HelperMethods.AppShowPublisherInformationAwayPeriods(CongregationApp)) PublishersSendToApp = true;
                    }
                }

                // The log is written before Delete runs. The entry stays in UnavailablePeriods,
                // and UnavailablePeriodsList leaves it out once it is flagged Deleted.
                LogWriter.WriteAddUpdateDeleteDataLog(this, unavailablePeriod, true, false, false);
                unavailablePeriod.Delete(newTimeStamp);

                _savingUnavailablePeriods = true;
                StartResetSaveTimer();
                RaisePropertyChanged("UnavailablePeriodsList");
                RaisePropertyChanged("UnavailablePeriods");
            }
        }
        /// <summary>
        /// Every entry, deleted ones included, gets the same single timestamp value.
        /// </summary>
        public void UpdateAllUnavailablePeriodsTimestamp()
        {
            DataTimestamps.UnavailablePeriodsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            // The loop runs over a copy, so a change to the collection while it runs does not
            // break the enumeration.
            foreach (var unavailablePeriod in UnavailablePeriods.ToList())
            {
                unavailablePeriod.Timestamp = DataTimestamps.UnavailablePeriodsTimestamp;
            }
        }
        /// <summary>
        /// With pullData the collection timestamp becomes -1; otherwise it becomes 0. The clear
        /// runs on the calling thread, not through the dispatcher.
        /// </summary>
        public void ClearAllUnavailablePeriods(bool pullData = false)
        {
            UnavailablePeriods.Clear();

            if (pullData)
            {
                DataTimestamps.UnavailablePeriodsTimestamp = -1;
            }
            else
            {
                DataTimestamps.UnavailablePeriodsTimestamp = 0;
            }

            _savingUnavailablePeriods = true;
            StartResetSaveTimer();
        }
        /// <summary>
        /// Random.Next excludes its upper bound, so IDs range from 1000000 to 9999998. Existing
        /// IDs, deleted ones included, are avoided for up to 10000 tries. After that an unchecked
        /// ID is returned.
        /// </summary>
        public int UnavailablePeriodsNextID()
        {
            for (var i = 0; i < 10000; ++i)
            {
                var id = Random.Next(1000000, 9999999);
                if (!UnavailablePeriods.Any(x => x.ID == id))
                {
                    return id;
                }
            }

            return Random.Next(1000000, 9999999);
        }
        /// <summary>
        /// Only the date parts are compared, and both ends are inclusive. For example, a period
        /// from the 10th to the 12th counts the 12th at 23:00 as away.
        /// </summary>
        public bool IsAway(string personID, DateTime date)
        {
            return UnavailablePeriodsList.Any(x => x.PersonID == personID && x.FromDate.Date <= date.Date && x.ToDate.Date >= date.Date);
        }
        /// <summary>
        /// This is an overlap test: a period counts when it starts on or before the range end and
        /// ends on or after the range start. For example, a period on days 5 to 8 overlaps a range
        /// from day 8 to 14 through day 8.
        /// </summary>
        public bool IsAwayDateRange(string personID, DateTime startDate, DateTime endDate)
        {
            return UnavailablePeriodsList.Any(x => x.PersonID == personID && x.FromDate.Date <= endDate.Date && x.ToDate.Date >= startDate.Date);
        }
        #endregion
    }
}
