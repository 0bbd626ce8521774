/*
 * Keeps three collections of this data object in step with the UI, the save timer, congregation
 * sharing and the app: other groups (with language groups among them), families and circuits. All
 * three use the same pattern. Add-or-update replaces an entry with the same ID or appends it on
 * the UI dispatcher, and subscribes a change handler. Unless the data came from sharing, it stamps
 * the collection and the item with the current UTC time, starts the shared-data timer when sharing
 * is on, and logs the change. Every change then sets the collection's saving flag, calls
 * StartResetSaveTimer and raises notifications for the derived lists. Those lists add fixed
 * entries: -2 for the congregation, -1 or "0000-0000" for none, and "0001-0001" for all circuits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models {
    public partial class JWSchedulerDataObject {


        #region -- OtherGroups --

        /// <summary>
        /// Matches on ID, so a group whose ID already exists replaces that entry in place and keeps
        /// its position. Any other group is appended. Both changes go through
        /// Application.Current.Dispatcher.Invoke, so the bound ObservableCollection is only changed
        /// on the UI thread. When fromSharing is true, the incoming Timestamp is kept as it is and
        /// the send timer is not started.
        /// </summary>
        public void AddUpdateOtherGroup(OtherGroup otherGroup, bool fromSharing) {
            otherGroup.PropertyChanged += _otherGroupChangedEventHandler;
            OtherGroup oldValue = OtherGroups.FirstOrDefault(x => x.ID == otherGroup.ID);
            // With no match oldValue is null, and IndexOf then gives -1 as long as the collection
            // holds no null entry, so the group is appended.
            int index = OtherGroups.IndexOf(oldValue);
            if (index != -1) {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    OtherGroups[index] = otherGroup;
                }));
            } else {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    OtherGroups.Add(otherGroup);
                }));
            }
            if (!fromSharing) {
                // The timestamp is the UTC time written as fourteen digits, year first, then
                // month, day, hour, minute and second. A later edit therefore gives a larger
                // number. The same value goes on the collection and on the item so the two agree.
                DataTimestamps.OtherGroupsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                otherGroup.Timestamp = DataTimestamps.OtherGroupsTimestamp;

                if (Congregation.CongregationSharingEnabled) {
                    StartSendSharedDataTimer();
                }
            }

            // The group's own Deleted flag is passed to the log, so re-adding a group already
            // marked deleted is logged as a delete.
            DataConnection.LogWriter.WriteAddUpdateDeleteDataLog(this, otherGroup, otherGroup.Deleted, fromSharing);

            // Sets the other-groups saving flag before calling StartResetSaveTimer. Every path in
            // this file that changes data pairs the flag with that call.
            _savingOtherGroups = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(OtherGroups));
            RaisePropertyChanged(nameof(OtherGroupsList));
        }


        /// <summary>
        /// Runs for every property change of a subscribed group and re-stamps both timestamps
        /// first, whatever property changed. The later blocks check the group's state after the
        /// change. Turning IsLanguageGroup off therefore skips the language reloads below.
        /// </summary>
        private void OtherGroupChanged(object sender, PropertyChangedEventArgs e) {
            OtherGroup otherGroup = (OtherGroup)sender;
            DataTimestamps.OtherGroupsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            otherGroup.Timestamp = DataTimestamps.OtherGroupsTimestamp;

            if (otherGroup.IsLanguageGroup) {
                if (e.PropertyName == nameof(OtherGroup.IsLanguageGroup) ||
                    e.PropertyName == nameof(OtherGroup.LanguageCode)) {

                    // The group's interface text, culture, outlines and songs depend on its
                    // language code, so they are reloaded when the group becomes a language group
                    // or changes its language.
                    LoadLanguageGroupsUI();
                }
            }

            if (otherGroup.IsLanguageGroup && otherGroup.HasMidweekMeeting) {
                if (e.PropertyName == nameof(OtherGroup.LanguageCode) ||
                    e.PropertyName == nameof(OtherGroup.HasMidweekMeeting)) {

                    // Midweek data is reloaded and the schedules refreshed only for a language
                    // group that has a midweek meeting. Its language code or its midweek flag must
                    // have changed.
                    LoadMidweekMeetingData();
                    RefreshCLMSchedules();
                }
            }

            if (otherGroup.IsLanguageGroup && e.PropertyName == nameof(OtherGroup.HasWeekendMeeting)) {
                // Runs when the weekend flag is switched either way, as long as the group is a
                // language group.
                AddNewWeekendMeetingSchedules();
            }


            // Unlike AddUpdateOtherGroup, this handler has no fromSharing check, so any property
            // change starts the send timer when sharing is enabled.
            if (Congregation.CongregationSharingEnabled) {
                StartSendSharedDataTimer();
            }


            if (CongregationApp.AppEnabled && otherGroup.IsLanguageGroup) {
                if (e.PropertyName == nameof(OtherGroup.MidweekMeetingDay) ||
                    e.PropertyName == nameof(OtherGroup.MidweekMeetingTime) ||
                    e.PropertyName == nameof(OtherGroup.HasMidweekMeeting)) {

                    // Queues the pair of the current week's Monday and the group ID for sending
                    // midweek assignments to the app. The Contains check keeps a pair from being
                    // queued twice when several properties change in one week.
                    DateTime monday = Helpers.HelperMethods.GetMondayOfWeek(DateTime.Now);
                    if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((monday, otherGroup.ID))) {
                        MidweekMeetingScheduleAssignmentsSendToAppDates.Add((monday, otherGroup.ID));
                    }
                }

                if (e.PropertyName == nameof(OtherGroup.WeekendMeetingDay) ||
                    e.PropertyName == nameof(OtherGroup.WeekendMeetingTime) ||
                    e.PropertyName == nameof(OtherGroup.HasWeekendMeeting)) {

                    DateTime saturday = Helpers.HelperMethods.GetSaturdayOfWeek(DateTime.Now);
                    if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((saturday, otherGroup.ID))) {
                        WeekendMeetingScheduleAssignmentsSendToAppDates.Add((saturday, otherGroup.ID));
                    }
                }

                // Any change to the name, meeting days and times, meeting flags or online meeting
                // details marks the congregation data for sending to the app.
                if (e.PropertyName == nameof(OtherGroup.Name) ||
                    e.PropertyName == nameof(OtherGroup.MidweekMeetingDay) ||
                    e.PropertyName == nameof(OtherGroup.MidweekMeetingTime) ||
                    e.PropertyName == nameof(OtherGroup.HasMidweekMeeting) ||
                    e.PropertyName == nameof(OtherGroup.WeekendMeetingDay) ||
                    e.PropertyName == nameof(OtherGroup.WeekendMeetingTime) ||
                    e.PropertyName == nameof(OtherGroup.HasWeekendMeeting) ||
                    e.PropertyName == nameof(OtherGroup.OnlineMeetingID) ||
                    e.PropertyName == nameof(OtherGroup.OnlineMeetingPassword) ||
                    e.PropertyName == nameof(OtherGroup.DialInNumber) ||
                    e.PropertyName == nameof(OtherGroup.OnlineMeetingLink)) {

                    Congregation.SendToApp = true;
                }
            }

            _savingOtherGroups = true;
            StartResetSaveTimer();
        }


        /// <summary>
        /// An unknown id does nothing. Otherwise the group is marked deleted through Delete with
        /// the same timestamp written to the collection, and it is not removed from OtherGroups
        /// here.
        /// </summary>
        public void DeleteOtherGroup(int id) {
            OtherGroup oldValue = OtherGroups.FirstOrDefault(x => x.ID == id);
            if (oldValue != null) {
                long otherGroupsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.OtherGroupsTimestamp = otherGroupsTimestamp;

                if (Congregation.CongregationSharingEnabled) {
                    StartSendSharedDataTimer();
                }

                // The app is told only about meetings the group actually had. A group with neither
                // meeting queues nothing and does not set SendToApp.
                if (CongregationApp.AppEnabled) {
                    if (oldValue.HasMidweekMeeting) {
                        Congregation.SendToApp = true;

                        DateTime monday = Helpers.HelperMethods.GetMondayOfWeek(DateTime.Now);
                        if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((monday, oldValue.ID))) {
                            MidweekMeetingScheduleAssignmentsSendToAppDates.Add((monday, oldValue.ID));
                        }
                    }

                    if (oldValue.HasWeekendMeeting) {
                        Congregation.SendToApp = true;

                        DateTime saturday = Helpers.HelperMethods.GetSaturdayOfWeek(DateTime.Now);
                        if (!WeekendMeetingScheduleAssignmentsSendToAppDates.Contains((saturday, oldValue.ID))) {
                            WeekendMeetingScheduleAssignmentsSendToAppDates.Add((saturday, oldValue.ID));
                        }
                    }
                }

                // The log call comes before Delete and passes true as the delete flag explicitly.
                DataConnection.LogWriter.WriteAddUpdateDeleteDataLog(this, oldValue, true);

                oldValue.Delete(otherGroupsTimestamp);

                _savingOtherGroups = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(OtherGroups));
                RaisePropertyChanged(nameof(OtherGroupsList));
            }
        }


        /// <summary>
        /// Gives every group, deleted ones included, one shared new timestamp. The loop runs over a
        /// ToList copy rather than the live collection.
        /// </summary>
        public void UpdateAllOtherGroupsTimestamp() {
            DataTimestamps.OtherGroupsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (OtherGroup otherGroup in OtherGroups.ToList()) {
                otherGroup.Timestamp = DataTimestamps.OtherGroupsTimestamp;
            }
        }


        /// <summary>
        /// Clear is called directly, not through the dispatcher. The stored timestamp records which
        /// kind of clear this was: -1 after a clear made with pullData, 0 otherwise.
        /// </summary>
        public void ClearAllOtherGroups(bool pullData = false) {
            OtherGroups.Clear();
            if (pullData) {
                DataTimestamps.OtherGroupsTimestamp = -1;
            } else {
                DataTimestamps.OtherGroupsTimestamp = 0;
            }

            _savingOtherGroups = true;
            StartResetSaveTimer();
        }


        /// <summary>
        /// Draws random five-digit IDs between 10000 and 99999, up to 10000 times, and returns the
        /// first one no group in OtherGroups uses. Deleted groups still count as taken. If every
        /// try collides, the last return gives a random ID without checking it.
        /// </summary>
        public int OtherGroupsNextID() {
            for (int i = 0; i < 10000; i++) {
                int id = Random.Next(10000, 99999);
                if (!OtherGroups.Any(x => x.ID == id)) {
                    return id;
                }
            }

            return Random.Next(10000, 99999);
        }


        public string GetOtherGroupName(int id) {
            // -2 is the ID of the congregation entry that the language group lists put first, so
            // it resolves to the congregation's own name.
            if (id == -2) {
                return Congregation.Name;
            }

            // Looks the group up in OtherGroupsList rather than OtherGroups. An ID not found there
            // gives an empty string.
            OtherGroup oldValue = OtherGroupsList.FirstOrDefault(x => x.ID == id);
            if (oldValue != null) {
                return oldValue.Name;
            } else {
                return "";
            }
        }


        #region - Language Groups -

        /// <summary>
        /// Builds a new list on every read. It takes the language groups, sorts them by name and
        /// puts a new entry first: ID -2, the congregation label, both meetings on and the
        /// congregation's language code. Index 0 is therefore always the congregation. The three
        /// lists below repeat this with a meeting filter.
        /// </summary>
        public List<OtherGroup> LanguageGroupsAll => OtherGroupsList.Where(x => x.IsLanguageGroup).OrderBy(x => x.Name).Prepend(new OtherGroup() { ID = -2, Name = ProgramUI.Congregation, HasMidweekMeeting = true, HasWeekendMeeting = true, LanguageCode = Congregation.LanguageCode }).ToList();
        public List<OtherGroup> LanguageGroupsAnyMeeting => OtherGroupsList.Where(x => x.IsLanguageGroup && (x.HasMidweekMeeting || x.HasWeekendMeeting)).OrderBy(x => x.Name).Prepend(new OtherGroup() { ID = -2, Name = ProgramUI.Congregation, HasMidweekMeeting = true, HasWeekendMeeting = true, LanguageCode = Congregation.LanguageCode }).ToList();
        public List<OtherGroup> LanguageGroupsMidweekMeeting => OtherGroupsList.Where(x => x.IsLanguageGroup && x.HasMidweekMeeting).OrderBy(x => x.Name).Prepend(new OtherGroup() { ID = -2, Name = ProgramUI.Congregation, HasMidweekMeeting = true, HasWeekendMeeting = true, LanguageCode = Congregation.LanguageCode }).ToList();
        public List<OtherGroup> LanguageGroupsWeekendMeeting => OtherGroupsList.Where(x => x.IsLanguageGroup && x.HasWeekendMeeting).OrderBy(x => x.Name).Prepend(new OtherGroup() { ID = -2, Name = ProgramUI.Congregation, HasMidweekMeeting = true, HasWeekendMeeting = true, LanguageCode = Congregation.LanguageCode }).ToList();

        /// <summary>
        /// The prepended congregation entry is always there, so a count above one means at least
        /// one real group. For example, one language group gives a count of 2, which is true.
        /// </summary>
        public bool HasLanguageGroups => LanguageGroupsAll.Count > 1;
        public bool HasLanguageGroupsMeeting => LanguageGroupsAnyMeeting.Count > 1;
        public bool HasLanguageGroupsMidweekMeeting => LanguageGroupsMidweekMeeting.Count > 1;
        public bool HasLanguageGroupsWeekendMeeting => LanguageGroupsWeekendMeeting.Count > 1;


        /// <summary>
        /// Skip(1) passes over the congregation entry. A group whose LanguageCode is not in
        /// Languages is skipped without error. The first failing ProgramUI load returns at once, so
        /// groups after it are left unloaded. Exceptions, for example from a CultureInfo code the
        /// system does not recognise, come back as the error text instead of being thrown.
        /// </summary>
        public (bool succeeded, string error) LoadLanguageGroupsUI() {
            try {
                foreach (var languageGroup in LanguageGroupsAll.Skip(1)) {
                    var language = Languages.FirstOrDefault(x => x.Code == languageGroup.LanguageCode);
                    if (language != null) {
                        string error = "";
                        (bool succeeded, error, languageGroup.LanguageUI) = DataConnection.FileReader.LoadProgramUI(languageGroup.LanguageCode);
                        if (!succeeded) {
                            return (false, $"LoadLanguageGroupsUI Error (languageGroup.LanguageCode: {languageGroup.LanguageCode}){Environment.NewLine}{error}");
                        }

                        // For languages flagged UseSpaces, SPACECHAR is set to a single space;
                        // otherwise the value loaded with the ProgramUI is left as it is.
                        if (language.UseSpaces) {
                            languageGroup.LanguageUI.SPACECHAR = " ";
                        }

                        languageGroup.LanguageCultureInfo = new System.Globalization.CultureInfo(language.CultureInfoCode);
                        languageGroup.LanguageOutlines = DataConnection.FileReader.LoadOutlines(languageGroup.LanguageCode);
                        languageGroup.LanguageSongs = DataConnection.FileReader.LoadSongs(languageGroup.LanguageCode);
                    }
                }

                return (true, "");
            } catch (Exception ex) {
                return (false, $"LoadLanguageGroupsUI Error.{Environment.NewLine}{ex}");
            }
        }


        /// <summary>
        /// The eight language group properties are computed and have no setters of their own.
        /// Bindings only re-read them when this method raises their names.
        /// </summary>
        private void RefreshLanguageGroups() {
            RaisePropertyChanged(nameof(LanguageGroupsAll));
            RaisePropertyChanged(nameof(LanguageGroupsAnyMeeting));
            RaisePropertyChanged(nameof(LanguageGroupsMidweekMeeting));
            RaisePropertyChanged(nameof(LanguageGroupsWeekendMeeting));
            RaisePropertyChanged(nameof(HasLanguageGroups));
            RaisePropertyChanged(nameof(HasLanguageGroupsMeeting));
            RaisePropertyChanged(nameof(HasLanguageGroupsMidweekMeeting));
            RaisePropertyChanged(nameof(HasLanguageGroupsWeekendMeeting));
        }
        #endregion - Language Groups -
        #endregion -- OtherGroups --


        #region -- Families --

        /// <summary>
        /// Notifies only when a different collection instance is assigned. FamiliesList is raised
        /// with it because it is computed from Families.
        /// </summary>
        public ObservableCollection<Family> Families {
            get {
                return _families;
            }
            set {
                if (_families != value) {
                    _families = value;
                    RaisePropertyChanged(nameof(Families));
                    RaisePropertyChanged(nameof(FamiliesList));
                }
            }
        }


        /// <summary>
        /// Leaves out deleted families, sorts by name and puts a new "none" entry with ID -1 first.
        /// DeleteFamily gives people FamilyID -1, so they map to this entry.
        /// </summary>
        public List<Family> FamiliesList => Families.Where(x => !x.Deleted).OrderBy(x => x.Name).Prepend(new Family() { ID = -1, Name = ProgramUI.None }).ToList();


        /// <summary>
        /// Loaded families that have expired are logged and left out. A stored family with ID -1,
        /// the ID of the "none" entry, is also left out. Both cases set the saving flag so that the
        /// collection is saved without them. The rest are subscribed and added on the UI thread.
        /// Any exception stops the load and is returned as error text.
        /// </summary>
        public (bool succeeded, string error) LoadFamilies(bool restoreFromBackup) {
            try {
                foreach (Family family in FileReader.LoadFamilies(UI_Objects.ProgramConstants.MY_DATA_FOLDER, restoreFromBackup)) {
                    if (DataConnection.CongregationSharingHelpers.HasDataExpired(family.ExpiryDate)) {
                        DataConnection.LogWriter.WriteExpiredDataLog(this, family);

                        _savingFamilies = true;
                        StartResetSaveTimer();
                    } else if (family.ID == -1) {
                        _savingFamilies = true;
                        StartResetSaveTimer();
                    } else {
                        family.PropertyChanged += _familyChangedEventHandler;

                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            Families.Add(family);
                        }));
                    }
                }

                return (true, "");
            } catch (Exception ex) {
                return (false, "LoadFamilies Error: " + ex);
            }
        }


        /// <summary>
        /// Follows the same replace-or-append and stamping rules as AddUpdateOtherGroup. Here the
        /// saving flag and timer come before the log call, and fromSharing defaults to false.
        /// </summary>
        public void AddUpdateFamily(Family family, bool fromSharing = false) {
            family.PropertyChanged += _familyChangedEventHandler;
            Family oldValue = Families.FirstOrDefault(x => x.ID == family.ID);
            int index = Families.IndexOf(oldValue);
            if (index != -1) {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    Families[index] = family;
                }));
            } else {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    Families.Add(family);
                }));
            }
            if (!fromSharing) {
                DataTimestamps.FamiliesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                family.Timestamp = DataTimestamps.FamiliesTimestamp;

                if (Congregation.CongregationSharingEnabled) {
                    StartSendSharedDataTimer();
                }
            }

            _savingFamilies = true;
            StartResetSaveTimer();
            DataConnection.LogWriter.WriteAddUpdateDeleteDataLog(this, family, family.Deleted, fromSharing);

            RaisePropertyChanged(nameof(Families));
            RaisePropertyChanged(nameof(FamiliesList));
        }


        /// <summary>
        /// No property is singled out: any change to a subscribed family re-stamps it and the
        /// collection, and then schedules sharing and saving.
        /// </summary>
        private void FamilyChanged(object sender, PropertyChangedEventArgs e) {
            Family family = (Family)sender;
            DataTimestamps.FamiliesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            family.Timestamp = DataTimestamps.FamiliesTimestamp;

            if (Congregation.CongregationSharingEnabled) {
                StartSendSharedDataTimer();
            }

            _savingFamilies = true;
            StartResetSaveTimer();
        }


        /// <summary>
        /// Before the family is marked deleted, every person in PersonsListHere who belongs to it
        /// is moved to FamilyID -1, the "none" entry. The FamilyID &gt; 0 check means an id of zero
        /// or below never touches anyone. The match still works because the family's Deleted flag
        /// is not set until after the loop.
        /// </summary>
        public void DeleteFamily(int id) {
            Family oldValue = Families.FirstOrDefault(x => x.ID == id);
            if (oldValue != null) {
                long familiesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.FamiliesTimestamp = familiesTimestamp;

                if (Congregation.CongregationSharingEnabled) {
                    StartSendSharedDataTimer();
                }

                foreach (var person in PersonsListHere.Where(x => x.FamilyID > 0 && x.FamilyID == id).ToList()) {
                    person.FamilyID = -1;
                }

                DataConnection.LogWriter.WriteAddUpdateDeleteDataLog(this, oldValue, true);

                oldValue.Delete(familiesTimestamp);

                _savingFamilies = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(Families));
                RaisePropertyChanged(nameof(FamiliesList));
            }
        }


        public void UpdateAllFamiliesTimestamp() {
            DataTimestamps.FamiliesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (Family family in Families.ToList()) {
                family.Timestamp = DataTimestamps.FamiliesTimestamp;
            }
        }


        public void ClearAllFamilies(bool pullData = false) {
            Families.Clear();
            if (pullData) {
                DataTimestamps.FamiliesTimestamp = -1;
            } else {
                DataTimestamps.FamiliesTimestamp = 0;
            }

            _savingFamilies = true;
            StartResetSaveTimer();
        }


        /// <summary>
        /// Same retry scheme as OtherGroupsNextID, but with seven-digit IDs between 1000000 and
        /// 9999999.
        /// </summary>
        public int FamiliesNextID() {
            for (int i = 0; i < 10000; i++) {
                int id = Random.Next(1000000, 9999999);
                if (!Families.Any(x => x.ID == id)) {
                    return id;
                }
            }

            return Random.Next(1000000, 9999999);
        }


        /// <summary>
        /// Returns the first person in the same family who has FamilyHead set, which may be the
        /// person passed in. A person with FamilyID -1 or 0 never has a head, so the result is
        /// null.
        /// </summary>
        public Person GetFamilyHead(Person person) {
            return PersonsListHere.FirstOrDefault(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID && x.FamilyHead);
        }


        /// <summary>
        /// Searches FamiliesList, so id -1 gives the "none" label. Deleted or unknown families give
        /// the literal "NO NAME" text.
        /// </summary>
        public string GetFamilyName(int id) {
            Family oldValue = FamiliesList.FirstOrDefault(x => x.ID == id);
            if (oldValue != null) {
                return oldValue.Name;
            } else {
                return "NO NAME";
            }
        }
        #endregion -- Families --


        #region -- Circuits --

        /// <summary>
        /// Setting a new collection instance notifies Circuits and CircuitsList. The other two
        /// circuit lists are not raised here.
        /// </summary>
        public ObservableCollection<Circuit> Circuits {
            get {
                return _circuits;
            }
            set {
                if (_circuits != value) {
                    _circuits = value;
                    RaisePropertyChanged(nameof(Circuits));
                    RaisePropertyChanged(nameof(CircuitsList));
                }
            }
        }


        /// <summary>
        /// OrderByDescending on a bool puts true first, so the congregation's own circuit
        /// (CongregationSchedule.CircuitID) comes first and the rest follow by name. For example,
        /// circuits B, A and C, with C being the congregation's circuit, give C, A, B.
        /// </summary>
        public List<Circuit> CircuitsList => Circuits.Where(x => !x.Deleted).OrderByDescending(x => x.ID == CongregationSchedule.CircuitID).ThenBy(x => x.Name).ToList();
        /// <summary>
        /// Adds the "none" entry, ID "0000-0000", at the end. DeleteCircuit assigns this ID to
        /// speakers whose circuit is removed.
        /// </summary>
        public List<Circuit> CircuitsListWithNone => CircuitsList.Append(new Circuit() { ID = "0000-0000", Name = ProgramUI.None }).ToList();
        /// <summary>
        /// Drops disabled circuits and puts the "all circuits" entry, ID "0001-0001", first. The
        /// "none" entry stays at the end, so index 0 is always "all".
        /// </summary>
        public List<Circuit> CircuitsListWithAll => CircuitsListWithNone.Where(x => !x.Disabled).Prepend(new Circuit() { ID = "0001-0001", Name = ProgramUI.AllCircuits }).ToList();


        /// <summary>
        /// Expired circuits are logged and dropped, with the saving flag set. Unlike LoadFamilies,
        /// no ID is filtered out here.
        /// </summary>
        public (bool succeeded, string error) LoadCircuits(bool restoreFromBackup) {
            try {

                foreach (Circuit circuit in FileReader.LoadCircuits(UI_Objects.ProgramConstants.MY_DATA_FOLDER, restoreFromBackup)) {
                    if (DataConnection.CongregationSharingHelpers.HasDataExpired(circuit.ExpiryDate)) {
                        DataConnection.LogWriter.WriteExpiredDataLog(this, circuit);

                        _savingCircuits = true;
                        StartResetSaveTimer();
                    } else {
                        circuit.PropertyChanged += _circuitChangedEventHandler;

                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            Circuits.Add(circuit);
                        }));
                    }
                }

                return (true, "");
            } catch (Exception ex) {
                return (false, "LoadCircuits Error: " + ex);
            }
        }


        /// <summary>
        /// Same replace-or-append and stamping rules as AddUpdateFamily. All four circuit list
        /// notifications are raised because each list is derived from Circuits.
        /// </summary>
        public void AddUpdateCircuit(Circuit circuit, bool fromSharing = false) {
            circuit.PropertyChanged += _circuitChangedEventHandler;
            Circuit oldValue = Circuits.FirstOrDefault(x => x.ID == circuit.ID);
            int index = Circuits.IndexOf(oldValue);
            if (index != -1) {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    Circuits[index] = circuit;
                }));
            } else {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    Circuits.Add(circuit);
                }));
            }
            if (!fromSharing) {
                DataTimestamps.CircuitsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                circuit.Timestamp = DataTimestamps.CircuitsTimestamp;

                if (Congregation.CongregationSharingEnabled) {
                    StartSendSharedDataTimer();
                }
            }

            _savingCircuits = true;
            StartResetSaveTimer();
            DataConnection.LogWriter.WriteAddUpdateDeleteDataLog(this, circuit, circuit.Deleted, fromSharing);

            RaisePropertyChanged(nameof(Circuits));
            RaisePropertyChanged(nameof(CircuitsList));
            RaisePropertyChanged(nameof(CircuitsListWithNone));
            RaisePropertyChanged(nameof(CircuitsListWithAll));
        }


        /// <summary>
        /// Any property change may affect the name order, the disabled filter or which circuit
        /// sorts first. All four list notifications are therefore raised, and the public speakers
        /// part of the diagnostics report is flagged.
        /// </summary>
        private void CircuitChanged(object sender, PropertyChangedEventArgs e) {
            Circuit circuit = (Circuit)sender;
            DataTimestamps.CircuitsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            circuit.Timestamp = DataTimestamps.CircuitsTimestamp;

            if (Congregation.CongregationSharingEnabled) {
                StartSendSharedDataTimer();
            }

            _savingCircuits = true;
            StartResetSaveTimer();

            RaisePropertyChanged(nameof(Circuits));
            RaisePropertyChanged(nameof(CircuitsList));
            RaisePropertyChanged(nameof(CircuitsListWithNone));
            RaisePropertyChanged(nameof(CircuitsListWithAll));

            DiagnosticsReport.PublicSpeakers = true;
        }


        /// <summary>
        /// Speaker congregations in PublicSpeakerCongregationsList that pointed at this circuit are
        /// moved to "0000-0000", the "none" ID, before the circuit is marked deleted.
        /// </summary>
        public void DeleteCircuit(string id) {
            Circuit oldValue = Circuits.FirstOrDefault(x => x.ID == id);
            if (oldValue != null) {
                long circuitsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.CircuitsTimestamp = circuitsTimestamp;

                if (Congregation.CongregationSharingEnabled) {
                    StartSendSharedDataTimer();
                }

                foreach (var publicSpeaker in PublicSpeakerCongregationsList.Where(x => x.CircuitID == id)) {
                    publicSpeaker.CircuitID = "0000-0000";
                }

                DataConnection.LogWriter.WriteAddUpdateDeleteDataLog(this, oldValue, true);

                oldValue.Delete(circuitsTimestamp);

                _savingCircuits = true;
                StartResetSaveTimer();
                RaisePropertyChanged(nameof(Circuits));
                RaisePropertyChanged(nameof(CircuitsList));
                RaisePropertyChanged(nameof(CircuitsListWithNone));
                RaisePropertyChanged(nameof(CircuitsListWithAll));
            }
        }


        public void UpdateAllCircuitsTimestamp() {
            DataTimestamps.CircuitsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            // Stamps every circuit, deleted ones included, with the one new collection timestamp,
            // iterating over a ToList copy.
            foreach (Circuit circuit in Circuits.ToList()) {
                circuit.Timestamp = DataTimestamps.CircuitsTimestamp;
            }
        }


        /// <summary>
        /// The pullData choice works as in ClearAllOtherGroups: -1 after a clear made with
        /// pullData, 0 otherwise. Clear is called without the dispatcher.
        /// </summary>
        public void ClearAllCircuits(bool pullData = false) {
            Circuits.Clear();
            if (pullData) {
                DataTimestamps.CircuitsTimestamp = -1;
            } else {
                DataTimestamps.CircuitsTimestamp = 0;
            }

            _savingCircuits = true;
            StartResetSaveTimer();
        }


        /// <summary>
        /// Joins two random seven-digit numbers with a hyphen. Each half is at least 1000000, so
        /// the result can never equal the four-digit sentinel IDs "0000-0000" or "0001-0001".
        /// Unlike the other ID methods, it does no lookup in Circuits.
        /// </summary>
        public string CircuitNextID() {
            return Random.Next(1000000, 9999999).ToString() + "-" + Random.Next(1000000, 9999999).ToString();
        }


        /// <summary>
        /// Changing the index also notifies SelectedCircuitID and
        /// PublicSpeakerCongregationsFiltered, which are derived from it.
        /// </summary>
        public int SelectedCircuitIndex {
            get {
                return _selectedCircuitIndex;
            }
            set {
                if (_selectedCircuitIndex != value) {
                    _selectedCircuitIndex = value;
                    RaisePropertyChanged(nameof(SelectedCircuitIndex));
                    RaisePropertyChanged(nameof(SelectedCircuitID));
                    RaisePropertyChanged(nameof(PublicSpeakerCongregationsFiltered));
                }
            }
        }


        /// <summary>
        /// Indexes into CircuitsListWithAll. An index out of range, such as -1 when nothing is
        /// selected, falls back to "0001-0001", the same ID as index 0. For example, index 1 gives
        /// the first enabled real circuit: the congregation's own circuit if it is enabled.
        /// </summary>
        public string SelectedCircuitID {
            get {
                if (SelectedCircuitIndex < 0 || SelectedCircuitIndex >= CircuitsListWithAll.Count) {
                    return "0001-0001";
                }
                return CircuitsListWithAll.ElementAtOrDefault(SelectedCircuitIndex).ID;
            }
        }
        #endregion -- Circuits --

    }
}
