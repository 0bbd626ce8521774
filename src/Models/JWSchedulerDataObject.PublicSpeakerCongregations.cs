/*
 * Holds the public speaker congregations and public speakers in observable collections, loads them
 * from the data folder, adds or replaces items by ID, marks congregations deleted, and exposes
 * sorted and filtered list views for binding. Every list view is rebuilt on each read, so the
 * RaisePropertyChanged calls are what make bound controls refresh. Local adds, edits and deletes
 * stamp a UTC time as a yyyyMMddHHmmss number on the item and on DataTimestamps, start the
 * shared-data timer when sharing is enabled, and set a saving flag before starting the reset-save
 * timer. Loaded and added items get the change handler attached, so later property edits flow
 * through PublicSpeakerCongregationChanged or PublicSpeakerChanged.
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
        /// <summary>
        /// Returns an empty string when no entry in CircuitsListWithNone has this ID. It also
        /// serves as a sort key in PublicSpeakerCongregationsWithSelf.
        /// </summary>
        public string GetCircuitName(string circuitID)
        {
            var circuit = CircuitsListWithNone.FirstOrDefault(x => x.ID == circuitID);

            return circuit == null ? "" : (circuit.Name);
        }

        public ObservableCollection<PublicSpeakerCongregation> PublicSpeakerCongregations
        {
            get => _publicSpeakerCongregations;
            set
            {
                // Reference comparison, so only assigning a different collection object raises
                // these notifications; adding to the same collection does not.
                if (_publicSpeakerCongregations != value)
                {
                    _publicSpeakerCongregations = value;
                    RaisePropertyChanged(nameof(PublicSpeakerCongregations));
                    RaisePropertyChanged(nameof(PublicSpeakerCongregationsList));
                    RaisePropertyChanged(nameof(PublicSpeakerCongregationsWithAllNoSelf));
                    RaisePropertyChanged(nameof(PublicSpeakerCongregationsWithSelf));
                }
            }
        }

        /// <summary>
        /// Leaves out items flagged Deleted and sorts by name. Each read builds a new list, so
        /// changes to it are not written back to the collection.
        /// </summary>
        public List<PublicSpeakerCongregation> PublicSpeakerCongregationsList => PublicSpeakerCongregations.Where(x => !x.Deleted).OrderBy(x => x.Name).ToList();

        /// <summary>
        /// The second Prepend runs last and ends up first, so [A, B] becomes [own congregation,
        /// ALL, A, B]. Both prepended entries are new objects built on every read.
        /// </summary>
        public List<PublicSpeakerCongregation> PublicSpeakerCongregationsWithAll => PublicSpeakerCongregationsList.Prepend(new PublicSpeakerCongregation { ID = "ALL", Name = ProgramUI.All }).Prepend(new PublicSpeakerCongregation { ID = Congregation.ID, Name = Congregation.Name }).ToList();
        public List<PublicSpeakerCongregation> PublicSpeakerCongregationsWithAllNoSelf => PublicSpeakerCongregationsList.Prepend(new PublicSpeakerCongregation { ID = "ALL", Name = ProgramUI.All }).ToList();
        /// <summary>
        /// Sort keys in order: own congregation first (OrderByDescending puts true first), then
        /// congregations in the schedule's circuit, then entries whose CircuitID is not "0000-0000"
        /// before those that are, then enabled circuits before disabled ones (an ID missing from
        /// CircuitsList counts as not disabled), then circuit name, then congregation name.
        /// </summary>
        public List<PublicSpeakerCongregation> PublicSpeakerCongregationsWithSelf => PublicSpeakerCongregationsList.Prepend(HelperMethods.GetMyPublicSpeakerCongregation(this)).
            OrderByDescending(x => x.ID == Congregation.ID).ThenByDescending(x => x.CircuitID == CongregationSchedule.CircuitID).ThenBy(x => x.CircuitID == "0000-0000").ThenBy(x => CircuitsList.FirstOrDefault(y => y.ID == x.CircuitID)?.Disabled ?? false).ThenBy(x => GetCircuitName(x.CircuitID)).ThenBy(x => x.Name).ToList();
        /// <summary>
        /// Returns a fresh copy of the non-deleted, name-sorted list with no extra entries.
        /// </summary>
        public List<PublicSpeakerCongregation> PublicSpeakerCongregationsNoAllNoSelf => PublicSpeakerCongregationsList.ToList();
        /// <summary>
        /// Starts from the WithSelf order and drops null entries. A congregation stays when its
        /// CircuitID equals SelectedCircuitID, or in every case when SelectedCircuitID is
        /// "0001-0001". With blank search text all of those stay; otherwise a congregation stays if
        /// one of its public speakers matches by display or full name, and the own congregation can
        /// also match through any person marked UseForPublicTalksAway. Matching is case-insensitive
        /// through ToUpper on both sides.
        /// </summary>
        public List<PublicSpeakerCongregation> PublicSpeakerCongregationsFiltered => PublicSpeakerCongregationsWithSelf.Where(x => (x != null && (x.CircuitID == SelectedCircuitID || SelectedCircuitID == "0001-0001")) &&
                                                                                                     (string.IsNullOrWhiteSpace(PublicSpeakerSearchText) || (x.ID == Congregation.ID && PersonsList.Any(y => y.UseForPublicTalksAway && (y.DisplayName.ToUpper().Contains(PublicSpeakerSearchText.ToUpper()) || y.FullName.ToUpper().Contains(PublicSpeakerSearchText.ToUpper())))) || PublicSpeakersList.Any(y => y.CongregationID == x.ID && (y.DisplayName.ToUpper().Contains(PublicSpeakerSearchText.ToUpper()) || y.FullName.ToUpper().Contains(PublicSpeakerSearchText.ToUpper()))))).ToList();

        /// <summary>
        /// Returns (true, "") on success. Any exception ends the loop and returns false with the
        /// exception text, and items added before the failure stay in the collection.
        /// </summary>
        public (bool status, string error) LoadPublicSpeakerCongregations(bool restoreFromBackup)
        {
            try
            {
                foreach (var publicSpeakerCongregation in FileReader.LoadPublicSpeakerCongregations(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    // Expired records are logged and not added, and the collection is flagged for
                    // saving.
                    if (CongregationSharingHelpers.HasDataExpired(publicSpeakerCongregation.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, publicSpeakerCongregation);
                        _savingPublicSpeakerCongregations = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // The handler is attached before the item enters the collection, so every
                        // later edit to it is stamped, shared and saved.
                        publicSpeakerCongregation.PropertyChanged += _publicSpeakerCongregationChangedEventHandler;
                        // WPF requires a bound ObservableCollection to be changed on the UI
                        // thread, and Invoke blocks until the add has finished.
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            PublicSpeakerCongregations.Add(publicSpeakerCongregation);
                        });
                    }
                }

                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadPublicSpeakerCongregations Error: " + e);
            }
        }

        /// <summary>
        /// Replaces the item with the same ID in place, keeping its position, or appends it when
        /// there is none. With fromSharing true the incoming Timestamp is kept and no shared-data
        /// send is started. The item is still saved and logged.
        /// </summary>
        public void AddUpdatePublicSpeakerCongregation(PublicSpeakerCongregation publicSpeakerCongregation, bool fromSharing = false)
        {
            publicSpeakerCongregation.PropertyChanged += _publicSpeakerCongregationChangedEventHandler;

            var existingPublicSpeakerCongregation = PublicSpeakerCongregations.FirstOrDefault(x => x.ID == publicSpeakerCongregation.ID);
            // With no match, existing is null and IndexOf returns -1, which selects the append
            // branch.
            var index = PublicSpeakerCongregations.IndexOf(existingPublicSpeakerCongregation);

            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    PublicSpeakerCongregations[index] = publicSpeakerCongregation;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    PublicSpeakerCongregations.Add(publicSpeakerCongregation);
                });
            }

            if (!fromSharing)
            {
                // The 14-digit yyyyMMddHHmmss number grows with time, so larger values are later.
                // The same value goes on the collection and on the item.
                DataTimestamps.PublicSpeakerCongregationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                publicSpeakerCongregation.Timestamp = DataTimestamps.PublicSpeakerCongregationsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            // Runs for shared data too, so received changes are also written out.
            _savingPublicSpeakerCongregations = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, publicSpeakerCongregation, publicSpeakerCongregation.Deleted, fromSharing);

            RaisePropertyChanged(nameof(PublicSpeakerCongregations));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsList));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsWithAll));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsWithAllNoSelf));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsWithSelf));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsFiltered));
        }

        /// <summary>
        /// Runs for every property change on an attached congregation and stamps the time on it,
        /// with no property filtered out. When the own congregation's Notes change, they are copied
        /// to CongregationSchedule.PublicTalkNotes.
        /// </summary>
        private void PublicSpeakerCongregationChanged(object sender, PropertyChangedEventArgs e)
        {
            var publicSpeakerCongregation = (PublicSpeakerCongregation)sender;

            DataTimestamps.PublicSpeakerCongregationsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            publicSpeakerCongregation.Timestamp = DataTimestamps.PublicSpeakerCongregationsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (publicSpeakerCongregation.ID == Congregation.ID && e.PropertyName == "Notes")
            {
                CongregationSchedule.PublicTalkNotes = publicSpeakerCongregation.Notes;
            }

            if (CongregationApp.AppEnabled)
            {
                // Only these meeting-time, address and talk coordinator fields change what the app
                // shows for an away talk, so only they resend assignments.
                if (e.PropertyName == "WeekendMeetingDay" || e.PropertyName == "WeekendMeetingTime" || e.PropertyName == "WeekendMeetingDayNextYear" || e.PropertyName == "WeekendMeetingTimeNextYear" || e.PropertyName == "KingdomHallAddress" || e.PropertyName == "PTCName" || e.PropertyName == "PTCPhone" || e.PropertyName == "PTCEmail")
                {
                    // Flags away public talks to this congregation that are not yet past.
                    // DateTime.Now includes the time of day, so a talk earlier today counts as
                    // past. ToList takes a snapshot before the flags are set.
                    foreach (var assignment in AssignmentsList.Where(x => x.Type == AssignmentTypes.AwayPublicTalk && x.Date >= DateTime.Now && x.OutgoingTalkCongregationID == publicSpeakerCongregation.ID).ToList())
                    {
                        assignment.SendToApp = true;
                    }
                }
            }

            _savingPublicSpeakerCongregations = true;
            StartResetSaveTimer();

            // Sets the PublicSpeakers flag in DiagnosticsReport after every congregation edit.
            DiagnosticsReport.PublicSpeakers = true;
        }

        /// <summary>
        /// Does nothing for an unknown ID. The congregation stays in the collection, and Delete
        /// receives the same timestamp as DataTimestamps so the two agree.
        /// </summary>
        public void DeletePublicSpeakerCongregation(string id)
        {
            var publicSpeakerCongregation = PublicSpeakerCongregations.FirstOrDefault(x => x.ID == id);

            if (publicSpeakerCongregation == null)
            {
                return;
            }

            var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            DataTimestamps.PublicSpeakerCongregationsTimestamp = timestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            // Deletes each speaker of the congregation through DeletePublicSpeaker first. ToList
            // takes a snapshot so those deletes cannot disturb the loop.
            foreach (var publicSpeaker in PublicSpeakersList.Where(x => x.CongregationID == publicSpeakerCongregation.ID).ToList())
            {
                DeletePublicSpeaker(publicSpeaker.ID);
            }

            // The log entry is written before Delete is called on the congregation.
            LogWriter.WriteAddUpdateDeleteDataLog(this, publicSpeakerCongregation, true, false, false);

            publicSpeakerCongregation.Delete(timestamp);

            _savingPublicSpeakerCongregations = true;
            StartResetSaveTimer();

            RaisePropertyChanged(nameof(PublicSpeakerCongregations));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsList));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsWithAll));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsWithAllNoSelf));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsWithSelf));
            RaisePropertyChanged(nameof(PublicSpeakerCongregationsFiltered));
        }

        /// <summary>
        /// Gives every congregation, deleted ones included, the same new timestamp. ToList lets the
        /// loop run on a snapshot.
        /// </summary>
        public void UpdateAllPublicSpeakerCongregationsTimestamp()
        {
            var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            DataTimestamps.PublicSpeakerCongregationsTimestamp = timestamp;

            foreach (var publicSpeakerCongregation in PublicSpeakerCongregations.ToList())
            {
                publicSpeakerCongregation.Timestamp = DataTimestamps.PublicSpeakerCongregationsTimestamp;
            }
        }

        /// <summary>
        /// Empties the collection and resets the timestamp: -1 when pullData is true, 0 otherwise.
        /// The emptied collection is still flagged for saving.
        /// </summary>
        public void ClearAllPublicSpeakerCongregations(bool pullData = false)
        {
            PublicSpeakerCongregations.Clear();

            if (pullData)
            {
                DataTimestamps.PublicSpeakerCongregationsTimestamp = -1;
            }
            else
            {
                DataTimestamps.PublicSpeakerCongregationsTimestamp = 0;
            }

            _savingPublicSpeakerCongregations = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Random.Next excludes the upper bound, so IDs are seven-digit strings from 1000000 to
        /// 9999998. Deleted items still count as taken. After 10000 misses the last line returns an
        /// ID without checking it.
        /// </summary>
        public string PublicSpeakerCongregationNextID()
        {
            for (var i = 0; i < 10000; i++)
            {
                var id = Random.Next(1000000, 9999999).ToString();

                if (PublicSpeakerCongregations.Any(x => x.ID == id))
                {
                    continue;
                }

                return id;
            }

            return Random.Next(1000000, 9999999).ToString();
        }

        /// <summary>
        /// Tries in order: a non-deleted congregation or the own one from WithSelf; the
        /// assignment's VisitingCongregationName; the own name for a local talk whose
        /// PublicSpeakerCongregationID is ours; and for an away talk, the congregation found by
        /// OutgoingTalkCongregationID. Returns "" when none match.
        /// </summary>
        public string GetPublicSpeakerCongregationName(string congregationID, Assignment assignment = null)
        {
            var publicSpeakerCongregation = PublicSpeakerCongregationsWithSelf.FirstOrDefault(x => x.ID == congregationID);

            if (publicSpeakerCongregation != null)
            {
                return publicSpeakerCongregation.Name;
            }

            if (assignment != null && !string.IsNullOrWhiteSpace(assignment.VisitingCongregationName))
            {
                return assignment.VisitingCongregationName;
            }

            if (assignment != null)
            {
                if (assignment.Type == AssignmentTypes.LocalPublicTalk && assignment.PublicSpeakerCongregationID == Congregation.ID)
                {
                    return Congregation.Name;
                }
                else if (assignment.Type == AssignmentTypes.AwayPublicTalk)
                {
                    publicSpeakerCongregation = PublicSpeakerCongregationsWithSelf.FirstOrDefault(x => x.ID == assignment.OutgoingTalkCongregationID);

                    if (publicSpeakerCongregation != null)
                    {
                        return publicSpeakerCongregation.Name;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// The day name comes from CongregationLanguageCultureInfo and the time from
        /// Settings.TimeFormatShort. For an ID that is neither ours nor a non-deleted congregation
        /// the result is "".
        /// </summary>
        public string GetPublicSpeakerCongregationMeetingDayTime(string congregationID, bool nextYear = false)
        {
            var meetingDayTime = "";

            if (congregationID == Congregation.ID)
            {
                if (nextYear)
                {
                    meetingDayTime = $"{CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(Congregation.WeekendMeetingDayNextYear)} {Congregation.WeekendMeetingTimeNextYear.ToString(Settings.TimeFormatShort)}";
                }
                else
                {
                    meetingDayTime = $"{CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(Congregation.WeekendMeetingDay)} {Congregation.WeekendMeetingTime.ToString(Settings.TimeFormatShort)}";
                }
            }
            else
            {
                var publicSpeakerCongregation = PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == congregationID);

                if (publicSpeakerCongregation != null)
                {
                    // A stored day outside Sunday through Saturday would make GetDayName throw, so
                    // it is reset to Sunday on the stored congregation itself, not only for this
                    // call.
                    if (publicSpeakerCongregation.WeekendMeetingDay < 0 || publicSpeakerCongregation.WeekendMeetingDay > DayOfWeek.Saturday)
                    {
                        publicSpeakerCongregation.WeekendMeetingDay = DayOfWeek.Sunday;
                    }

                    if (publicSpeakerCongregation.WeekendMeetingDayNextYear < 0 || publicSpeakerCongregation.WeekendMeetingDayNextYear > DayOfWeek.Saturday)
                    {
                        publicSpeakerCongregation.WeekendMeetingDayNextYear = DayOfWeek.Sunday;
                    }

                    if (nextYear)
                    {
                        meetingDayTime = $"{CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(publicSpeakerCongregation.WeekendMeetingDayNextYear)} {publicSpeakerCongregation.WeekendMeetingTimeNextYear.ToString(Settings.TimeFormatShort)}";
                    }
                    else
                    {
                        meetingDayTime = $"{CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(publicSpeakerCongregation.WeekendMeetingDay)} {publicSpeakerCongregation.WeekendMeetingTime.ToString(Settings.TimeFormatShort)}";
                    }
                }
            }

            return meetingDayTime;
        }

        /// <summary>
        /// Returns "" when there is no assignment. A null assignment is replaced by the local
        /// public talk on the same calendar date, if there is one.
        /// </summary>
        public string GetPublicTalkOutlineText(DateTime date, Assignment publicSpeakerAssignment, bool congregationLanguage, bool includeUpdateDate)
        {
            var outlineText = "";

            if (publicSpeakerAssignment == null)
            {
                publicSpeakerAssignment = AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.LocalPublicTalk);
            }

            if (publicSpeakerAssignment != null)
            {
                Outline outline;

                // The language flag only chooses the outline list. Matching is on OutlineNumber.
                if (congregationLanguage)
                {
                    outline = CongregationLanguageOutlines.FirstOrDefault(x => x.Number == publicSpeakerAssignment.OutlineNumber);
                }
                else
                {
                    outline = ProgramLanguageOutlines.FirstOrDefault(x => x.Number == publicSpeakerAssignment.OutlineNumber);
                }

                if (outline != null)
                {
                    outlineText = outline.DisplayName;

                    if (includeUpdateDate)
                    {
                        // LastUpdated is nullable, and DateTime.MinValue is treated as no date.
                        // The date is formatted as month name and year with the current culture.
                        if (outline.LastUpdated != null && outline.LastUpdated != DateTime.MinValue)
                        {
                            outlineText = $"{outlineText} ({ProgramUI.Updated}{ProgramUI.SPACECHAR}{outline.LastUpdated.Value:MMMM yyyy})";
                        }
                    }
                }
                else
                {
                    // When the outline number is not in the chosen list, the name stored on the
                    // assignment is used.
                    outlineText = publicSpeakerAssignment.OutlineName;
                }
            }

            return outlineText;
        }

        /// <summary>
        /// Both filtered lists read this text, so the setter raises a change for each of them.
        /// </summary>
        public string PublicSpeakerSearchText
        {
            get => _publicSpeakerSearchText;
            set
            {
                if (_publicSpeakerSearchText != value)
                {
                    _publicSpeakerSearchText = value;
                    RaisePropertyChanged(nameof(PublicSpeakerSearchText));
                    RaisePropertyChanged(nameof(PublicSpeakerCongregationsFiltered));
                    RaisePropertyChanged(nameof(PublicSpeakersFiltered));
                }
            }
        }

        /// <summary>
        /// Changing the selection only alters the speaker list, so only PublicSpeakersFiltered is
        /// raised.
        /// </summary>
        public PublicSpeakerCongregation SelectedPublicSpeakerCongregation
        {
            get => _selectedPublicSpeakerCongregation;
            set
            {
                if (_selectedPublicSpeakerCongregation != value)
                {
                    _selectedPublicSpeakerCongregation = value;
                    RaisePropertyChanged(nameof(SelectedPublicSpeakerCongregation));
                    RaisePropertyChanged(nameof(PublicSpeakersFiltered));
                }
            }
        }

        public ObservableCollection<Person> PublicSpeakers
        {
            get => _publicSpeakers;
            set
            {
                if (_publicSpeakers != value)
                {
                    _publicSpeakers = value;
                    RaisePropertyChanged(nameof(PublicSpeakers));
                }
            }
        }

        /// <summary>
        /// Leaves out deleted speakers and sorts by FullNameReverse or FullName depending on
        /// Settings.DisplayLastNameFirstName.
        /// </summary>
        public List<Person> PublicSpeakersList => Settings.DisplayLastNameFirstName ? PublicSpeakers.Where(x => !x.Deleted).OrderBy(x => x.FullNameReverse).ToList() : PublicSpeakers.Where(x => !x.Deleted).OrderBy(x => x.FullName).ToList();

        /// <summary>
        /// Returns an empty list when no congregation is selected. For the own congregation it
        /// searches AwayPublicSpeakersList; for any other it searches the speakers whose
        /// CongregationID is the selected ID. Blank search text keeps all.
        /// </summary>
        public List<Person> PublicSpeakersFiltered
        {
            get
            {
                if (SelectedPublicSpeakerCongregation != null)
                {
                    return SelectedPublicSpeakerCongregation.ID == Congregation.ID
                        ? AwayPublicSpeakersList.Where(x => (string.IsNullOrWhiteSpace(PublicSpeakerSearchText) || x.DisplayName.ToUpper().Contains(PublicSpeakerSearchText.ToUpper()) || x.FullName.ToUpper().Contains(PublicSpeakerSearchText.ToUpper()))).ToList()
                        : PublicSpeakersList.Where(x => x.CongregationID == SelectedPublicSpeakerCongregation.ID && (string.IsNullOrWhiteSpace(PublicSpeakerSearchText) || x.DisplayName.ToUpper().Contains(PublicSpeakerSearchText.ToUpper()) || x.FullName.ToUpper().Contains(PublicSpeakerSearchText.ToUpper()))).ToList();
                }

                return [];
            }
        }

        /// <summary>
        /// Works like the congregation loader, but also raises PublicSpeakers once after the loop.
        /// </summary>
        public (bool status, string error) LoadPublicSpeakers(bool restoreFromBackup)
        {
            try
            {
                foreach (var publicSpeaker in FileReader.LoadPublicSpeakers(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(publicSpeaker.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, publicSpeaker);
                        _savingPublicSpeakers = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // IsSelected is reset before the handler is attached, so this reset does
                        // not stamp or save the speaker.
                        publicSpeaker.IsSelected = false;
                        publicSpeaker.PropertyChanged += _publicSpeakerChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            PublicSpeakers.Add(publicSpeaker);
                        });
                    }
                }

                RaisePropertyChanged(nameof(PublicSpeakers));

                return (true, "");
            }
            catch (Exception e)
            {
                return (false, "LoadPublicSpeakers Error: " + e);
            }
        }

        /// <summary>
        /// Follows the same replace-or-append, stamping, saving and logging steps as
        /// AddUpdatePublicSpeakerCongregation, applied to speakers.
        /// </summary>
        public void AddUpdatePublicSpeaker(Person publicSpeaker, bool fromSharing = false)
        {
            publicSpeaker.PropertyChanged += _publicSpeakerChangedEventHandler;

            var existingPublicSpeaker = PublicSpeakers.FirstOrDefault(x => x.ID == publicSpeaker.ID);
            var index = PublicSpeakers.IndexOf(existingPublicSpeaker);

            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    PublicSpeakers[index] = publicSpeaker;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    PublicSpeakers.Add(publicSpeaker);
                });
            }

            if (!fromSharing)
            {
                DataTimestamps.PublicSpeakersTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                publicSpeaker.Timestamp = DataTimestamps.PublicSpeakersTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingPublicSpeakers = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, publicSpeaker, publicSpeaker.Deleted, fromSharing);

            RaisePropertyChanged(nameof(PublicSpeakers));
            RaisePropertyChanged(nameof(PublicSpeakersList));
            RaisePropertyChanged(nameof(PublicSpeakersFiltered));
        }

        /// <summary>
        /// Changes to IsSelected return early, so selecting a speaker never stamps, shares or saves
        /// it.
        /// </summary>
        private void PublicSpeakerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                return;
            }

            var publicSpeaker = (Person)sender;

            DataTimestamps.PublicSpeakersTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            publicSpeaker.Timestamp = DataTimestamps.PublicSpeakersTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingPublicSpeakers = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Checks the int PersonID, not ID. It has the same seven-digit range and the same
        /// unchecked fallback as PublicSpeakerCongregationNextID.
        /// </summary>
        public int PublicSpeakersNextID()
        {
            for (var i = 0; i < 10000; i++)
            {
                var id = Random.Next(1000000, 9999999);

                if (PublicSpeakers.Any(x => x.PersonID == id))
                {
                    continue;
                }

                return id;
            }

            return Random.Next(1000000, 9999999);
        }
    }
}
