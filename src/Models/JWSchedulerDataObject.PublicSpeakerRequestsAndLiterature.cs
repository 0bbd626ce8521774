/*
 * Holds and edits the in-memory collections for public speakers, public speaker requests, meeting
 * attendance records, literature items and literature requests. Each kind follows the same
 * pattern: load from the data folder while dropping expired entries, add or replace entries by ID
 * on the UI dispatcher, delete by calling the entry's Delete, and keep a per-kind timestamp in
 * DataTimestamps. Adds, updates, deletes and clears set that kind's _saving flag and call
 * StartResetSaveTimer. Local adds, updates and deletes also start the shared-data send timer when
 * congregation sharing is enabled; changes that come in from sharing skip both the stamping and
 * the send. Item PropertyChanged handlers send later field edits back through the same stamp, send
 * and save path.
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
        #region Congregation

        /// <summary>
        /// Removes a public speaker and deals with that speaker's public talk assignments, using
        /// the ID to find the speaker. If no speaker has that ID, nothing happens: no timestamp, no
        /// save and no notifications.
        /// </summary>
        public void DeletePublicSpeaker(string id)
        {
            var publicSpeaker = PublicSpeakers.FirstOrDefault(x => x.ID == id);

            if (publicSpeaker != null)
            {
                // Timestamps are the current UTC time written as a 14-digit yyyyMMddHHmmss string
                // and parsed to a long. Because the digits run from year down to second, a later
                // moment always gives a larger number, so timestamps can be compared as plain
                // integers.
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

                DataTimestamps.PublicSpeakersTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // An assignment belongs to this speaker only if it is a public talk and both the
                // congregation ID and the PersonID match. The ToList snapshot is needed because
                // DeleteAssignment may change AssignmentsList while the loop runs.
                var assignmentsToDelete = AssignmentsList.Where(x => HelperMethods.IsAssignmentPublicTalk(x.Type)
                                                                && x.PublicSpeakerCongregationID == publicSpeaker.CongregationID
                                                                && x.PersonID == publicSpeaker.PersonID).ToList(); //Delete public speaker's upcoming public talk assignments.
                foreach (var assignment in assignmentsToDelete)
                {
                    // Only talks strictly after the local current time are deleted. A talk dated
                    // now or earlier is kept and turned into a visiting-speaker entry.
                    if (assignment.Date > DateTime.Now)
                    {
                        DeleteAssignment(assignment.ID);
                    }
                    else //Not upcoming talk, but need to retain name of public speaker
                    {
                        // Clearing PersonID and the congregation ID detaches the past assignment
                        // from the speaker record. The copied display name and congregation name
                        // keep it readable, and GetPublicSpeakerName later falls back to
                        // VisitingSpeakerName for it.
                        assignment.PersonID = 0;
                        assignment.PublicSpeakerCongregationID = "";
                        assignment.VisitingSpeakerName = publicSpeaker.DisplayName;
                        // The congregation name is looked up while the speaker's CongregationID is
                        // still in hand, before the speaker is deleted below.
                        assignment.VisitingCongregationName = GetPublicSpeakerCongregationName(publicSpeaker.CongregationID, null);
                    }
                }

                // The log entry is written before Delete runs, so it records the speaker as it was
                // before deletion.
                LogWriter.WriteAddUpdateDeleteDataLog(this, publicSpeaker, true, false, false);
                // The speaker is not removed from PublicSpeakers here. Delete gets the same
                // timestamp that was just stored in DataTimestamps, so the collection stamp and
                // the entry stamp match.
                publicSpeaker.Delete(timestamp);

                _savingPublicSpeakers = true;
                StartResetSaveTimer();

                // All three views are raised because the filtered and list properties are computed
                // from PublicSpeakers and would otherwise go stale in bound UI.
                RaisePropertyChanged(nameof(PublicSpeakers));
                RaisePropertyChanged(nameof(PublicSpeakersList));
                RaisePropertyChanged(nameof(PublicSpeakersFiltered));
            }
        }

        /// <summary>
        /// Gives the collection and every speaker, deleted ones included, one shared fresh
        /// timestamp. It sets no save flag and starts no timer, so the caller must arrange saving.
        /// </summary>
        public void UpdateAllPublicSpeakersTimestamp()
        {
            DataTimestamps.PublicSpeakersTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var publicSpeaker in PublicSpeakers.ToList())
            {
                publicSpeaker.Timestamp = DataTimestamps.PublicSpeakersTimestamp;
            }
        }

        /// <summary>
        /// Empties the collection outright instead of deleting entry by entry, so nothing is logged
        /// and no entry gets a timestamp. Both sentinel values are below any real 14-digit
        /// timestamp; pullData chooses -1 over 0.
        /// </summary>
        public void ClearAllPublicSpeakers(bool pullData = false)
        {
            PublicSpeakers.Clear();

            if (pullData)
            {
                DataTimestamps.PublicSpeakersTimestamp = -1;
            }
            else
            {
                DataTimestamps.PublicSpeakersTimestamp = 0;
            }

            _savingPublicSpeakers = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Resolves a display name in fallback order: the speaker list, then person profiles with
        /// the same ID, then the visiting speaker name saved on the given assignment. If all three
        /// fail it returns an empty string, never null.
        /// </summary>
        public string GetPublicSpeakerName(string id, NameFormats nameFormat = NameFormats.FirstLastName, Assignment assignment = null)
        {
            var publicSpeaker = PublicSpeakersList.FirstOrDefault(x => x.ID == id);

            if (publicSpeaker != null)
            {
                return HelperMethods.GetPersonName(publicSpeaker, nameFormat);
            }

            // Person profiles are checked because a person added as a speaker may still exist only
            // as a profile and be missing from the speaker list.
            var person = PersonsListHere.FirstOrDefault(x => x.ID == id); //Refer to person profile, if someone adds them as public speaker but they're still profile (in refreshing the list, for some reason they don't pop up as public speakers).

            if (person != null)
            {
                return HelperMethods.GetPersonName(person, nameFormat);
            }

            // This branch serves past talks whose speaker was deleted. DeletePublicSpeaker copied
            // the name onto the assignment and set its IDs to zero and empty.
            if (assignment != null && !string.IsNullOrWhiteSpace(assignment.VisitingSpeakerName))
            {
                return assignment.VisitingSpeakerName;
            }

            return "";
        }

        /// <summary>
        /// Unlike GetPublicSpeakerName, this does not check person profiles. The assignment
        /// fallback returns the first space-separated token, so "A B C" gives "A".
        /// </summary>
        public string GetPublicSpeakerFirstName(string id, Assignment assignment = null)
        {
            var publicSpeaker = PublicSpeakersList.FirstOrDefault(x => x.ID == id);

            if (publicSpeaker != null)
            {
                return publicSpeaker.FirstName;
            }

            if (assignment != null && !string.IsNullOrWhiteSpace(assignment.VisitingSpeakerName))
            {
                // VisitingSpeakerName is known not to be blank here, so Split always returns at
                // least one element. The null check is just a guard.
                return assignment.VisitingSpeakerName.Split(' ').FirstOrDefault() ?? "";
            }

            return "";
        }

        /// <summary>
        /// Mirrors GetPublicSpeakerFirstName but takes the last space-separated token, so "A B C"
        /// gives "C". A one-word name gives that same word for both first and last name.
        /// </summary>
        public string GetPublicSpeakerLastName(string id, Assignment assignment = null)
        {
            var publicSpeaker = PublicSpeakersList.FirstOrDefault(x => x.ID == id);

            if (publicSpeaker != null)
            {
                return publicSpeaker.LastName;
            }

            if (assignment != null && !string.IsNullOrWhiteSpace(assignment.VisitingSpeakerName))
            {
                return assignment.VisitingSpeakerName.Split(' ').LastOrDefault() ?? "";
            }

            return "";
        }

        /// <summary>
        /// Builds a multi-line block: the full name first, then each non-blank mobile phone, home
        /// phone and email on its own line, with the configured phone labels in front of the
        /// numbers. An unknown ID gives an empty string.
        /// </summary>
        public string GetPublicSpeakerContactDetails(string id)
        {
            var contactDetails = "";
            var publicSpeaker = PublicSpeakersList.FirstOrDefault(x => x.ID == id);

            if (publicSpeaker != null)
            {
                contactDetails = publicSpeaker.FullName + Environment.NewLine;

                if (!string.IsNullOrWhiteSpace(publicSpeaker.PhoneMobile))
                {
                    contactDetails += ProgramUI.MobilePhoneAbbreviation + " " + publicSpeaker.PhoneMobile + Environment.NewLine;
                }

                if (!string.IsNullOrWhiteSpace(publicSpeaker.PhoneHome))
                {
                    contactDetails += ProgramUI.HomePhoneAbbreviation + " " + publicSpeaker.PhoneHome + Environment.NewLine;
                }

                if (!string.IsNullOrWhiteSpace(publicSpeaker.Email))
                {
                    // The email is added without a newline after it because it is always the last
                    // line.
                    contactDetails += publicSpeaker.Email;
                }
            }

            // Removes the trailing newline left when the email is blank. For example, a name plus
            // a mobile number ends up as two lines with no empty line after them.
            return contactDetails.TrimEnd('\r', '\n');
        }

        #endregion

        #region Data Objects

        #region Public

        #region Incoming/Outgoing Public Speaker Requests

        /// <summary>
        /// The change notice is raised only when a different collection instance is assigned.
        /// Changes to the items inside the collection are announced by the methods below.
        /// </summary>
        public ObservableCollection<PublicSpeakerRequest> PublicSpeakerRequests
        {
            get => _publicSpeakerRequests;
            set
            {
                if (_publicSpeakerRequests != value)
                {
                    _publicSpeakerRequests = value;
                    RaisePropertyChanged(nameof(PublicSpeakerRequests));
                }
            }
        }

        /// <summary>
        /// A new filtered copy is built on every read, so callers get a snapshot that excludes
        /// deleted requests and does not change later.
        /// </summary>
        public List<PublicSpeakerRequest> PublicSpeakerRequestsList => PublicSpeakerRequests.Where(x => !x.Deleted).ToList();

        /// <summary>
        /// Returns a success flag and an error text instead of throwing. Any exception during
        /// reading or adding is caught, and its full text goes into the message.
        /// </summary>
        public (bool, string) LoadPublicSpeakerRequests(bool restoreFromBackup)
        {
            try
            {
                var publicSpeakerRequestsFile = FileReader.LoadPublicSpeakerRequests(
                    ProgramConstants.MY_DATA_FOLDER,
                    restoreFromBackup
                );

                foreach (var request in publicSpeakerRequestsFile)
                {
                    // Expired requests are left out of the collection and logged. The save flag is
                    // still set, so a save gets scheduled even when nothing was added.
                    if (CongregationSharingHelpers.HasDataExpired(request.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, request);

                        _savingPublicSpeakerRequests = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // The change handler is attached before the request goes into the
                        // collection, so edits made after loading go through
                        // PublicSpeakerRequestChanged.
                        request.PropertyChanged += _publicSpeakerRequestChangedEventHandler;
                        // Dispatcher.Invoke runs the add on the UI thread, which a bound
                        // ObservableCollection needs. Because Invoke is synchronous, each add
                        // finishes before the next file entry is checked.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            PublicSpeakerRequests.Add(request);
                        }));
                    }
                }

                SetShowPublicSpeakerSharingWarnings();

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadPublicSpeakerRequests Error: " + ex);
            }
        }

        /// <summary>
        /// Inserts a new request or replaces the one with the same ID, keeping its position in the
        /// collection. The incoming object is the one stored, and it gets the change handler.
        /// </summary>
        public void AddUpdatePublicSpeakerRequest(PublicSpeakerRequest publicSpeakerRequest, bool fromSharing)
        {
            publicSpeakerRequest.PropertyChanged += _publicSpeakerRequestChangedEventHandler;

            var existingPublicSpeakerRequest = PublicSpeakerRequests.FirstOrDefault(x => x.ID == publicSpeakerRequest.ID);
            // If no request has that ID, the lookup is null, IndexOf returns -1, and the request
            // is appended. If several requests share the ID, only the first is replaced.
            var index = PublicSpeakerRequests.IndexOf(existingPublicSpeakerRequest);

            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    PublicSpeakerRequests[index] = publicSpeakerRequest;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    PublicSpeakerRequests.Add(publicSpeakerRequest);
                }));
            }

            // Requests that come in from sharing keep the timestamp they arrived with and do not
            // start the send timer, so received data is not sent back out as a local change.
            if (!fromSharing)
            {
                DataTimestamps.PublicSpeakerRequestsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                publicSpeakerRequest.Timestamp = DataTimestamps.PublicSpeakerRequestsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingPublicSpeakerRequests = true;
            StartResetSaveTimer();

            // The Deleted flag is passed on, so an update that carries a deleted request is logged
            // as a deletion.
            LogWriter.WriteAddUpdateDeleteDataLog(this, publicSpeakerRequest, publicSpeakerRequest.Deleted, fromSharing, false);

            RaisePropertyChanged(nameof(PublicSpeakerRequests));
            RaisePropertyChanged(nameof(PublicSpeakerRequestsList));
            // RequestsCount is raised here because adding or replacing a request can change how
            // many pending requests this congregation has received.
            RaisePropertyChanged(nameof(RequestsCount));

            SetShowPublicSpeakerSharingWarnings();
        }

        /// <summary>
        /// Runs for every property change on any request that has the handler attached. It gives
        /// both the collection and that request a new timestamp, starts the send timer if sharing
        /// is on, and schedules a save.
        /// </summary>
        private void PublicSpeakerRequestChanged(object sender, PropertyChangedEventArgs e)
        {
            var publicSpeakerRequest = (PublicSpeakerRequest)sender;

            DataTimestamps.PublicSpeakerRequestsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            publicSpeakerRequest.Timestamp = DataTimestamps.PublicSpeakerRequestsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingPublicSpeakerRequests = true;
            StartResetSaveTimer();

            RaisePropertyChanged(nameof(PublicSpeakerRequestsList));

            SetShowPublicSpeakerSharingWarnings();
        }

        /// <summary>
        /// Looks the request up in the full collection, so calling this for an already deleted
        /// request stamps and logs it again. An unknown ID does nothing.
        /// </summary>
        public void DeletePublicSpeakerRequest(int id)
        {
            var request = PublicSpeakerRequests.FirstOrDefault(x => x.ID == id);

            if (request != null)
            {
                var timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

                DataTimestamps.PublicSpeakerRequestsTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, request, true, false, false);
                // Delete gets the same value that was just stored as the collection timestamp.
                request.Delete(timestamp);

                _savingPublicSpeakerRequests = true;
                StartResetSaveTimer();

                RaisePropertyChanged(nameof(PublicSpeakerRequests));
                RaisePropertyChanged(nameof(PublicSpeakerRequestsList));

                SetShowPublicSpeakerSharingWarnings();
            }
        }

        /// <summary>
        /// Gives every request, deleted ones included, one shared fresh timestamp. No save flag is
        /// set and no timer is started.
        /// </summary>
        public void UpdateAllPublicSpeakerRequestsTimestamp()
        {
            DataTimestamps.PublicSpeakerRequestsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var request in PublicSpeakerRequests.ToList())
            {
                request.Timestamp = DataTimestamps.PublicSpeakerRequestsTimestamp;
            }
        }

        /// <summary>
        /// Deletes every non-deleted request whose requester is a different congregation. Each one
        /// goes through DeletePublicSpeakerRequest, so it is stamped, logged and counted toward
        /// sharing on its own.
        /// </summary>
        public void ClearAllIncomingPublicSpeakerRequests()
        {
            foreach (var request in PublicSpeakerRequestsList.Where(x => x.RequesterCongregationID != Congregation.ID).ToList())
            {
                DeletePublicSpeakerRequest(request.ID);
            }

            // This runs even when no request matched, so a save is always scheduled.
            _savingPublicSpeakerRequests = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Empties the collection directly, without logging or stamping entries. The collection
        /// timestamp becomes -1 when pullData is set and 0 otherwise, and both values are below any
        /// real timestamp.
        /// </summary>
        public void ClearAllPublicSpeakerRequests(bool pullData = false)
        {
            PublicSpeakerRequests.Clear();

            if (pullData)
            {
                DataTimestamps.PublicSpeakerRequestsTimestamp = -1;
            }
            else
            {
                DataTimestamps.PublicSpeakerRequestsTimestamp = 0;
            }

            _savingPublicSpeakerRequests = true;
            StartResetSaveTimer();
        }

        #region Utilities

        /// <summary>
        /// Draws random candidates up to 10000 times and returns the first one that no request
        /// uses. Deleted requests are checked too, so their IDs are not reused.
        /// </summary>
        public int PublicSpeakerRequestsNextID()
        {
            //keep trying to generate a new ID until one that doesn't already exist is created
            for (var i = 0; i < 10000; i++)
            {
                var newDataID = Random.Next(1000000, 9999999);

                if (!PublicSpeakerRequests.Any(x => x.ID == newDataID))
                {
                    return newDataID;
                }
            }

            // This is reached only after 10000 collisions, and the value it returns is not checked
            // for uniqueness.
            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Counts requests that are not deleted, still have Requested status and name this
        /// congregation as the one being asked, which are the requests waiting on this
        /// congregation.
        /// </summary>
        public int RequestsCount => PublicSpeakerRequestsList.Count(x => x.Status == PublicSpeakerRequestStatus.Requested && x.RequestedCongregationID == Congregation.ID);

        /// <summary>
        /// Builds a log label from the request date and the requested congregation ID, for example
        /// a request dated in the first week of a month gives yyyy-MM-dd followed by "-" and that
        /// ID. Unknown or deleted requests give "NONE".
        /// </summary>
        public string GetPublicSpeakerRequestLogName(int id)
        {
            var data = PublicSpeakerRequestsList.FirstOrDefault(x => x.ID == id);

            if (data != null)
            {
                return data.Date.ToString("yyyy-MM-dd") + "-" + data.RequestedCongregationID;
            }

            return "NONE";
        }

        #endregion

        #endregion

        #region Meeting Attendance Records

        public ObservableCollection<MeetingAttendanceRecord> MeetingAttendanceRecords
        {
            get => _meetingAttendanceRecords;
            set
            {
                if (_meetingAttendanceRecords != value)
                {
                    _meetingAttendanceRecords = value;
                    RaisePropertyChanged(nameof(MeetingAttendanceRecords));
                }
            }
        }

        /// <summary>
        /// Works like the other loaders but has no filtered list view, so only the collection
        /// itself is raised after loading.
        /// </summary>
        public (bool, string) LoadMeetingAttendanceRecords(bool restoreFromBackup)
        {
            try
            {
                var meetingAttendanceRecordsFile = FileReader.LoadMeetingAttendanceRecords(
                    ProgramConstants.MY_DATA_FOLDER,
                    restoreFromBackup
                );

                foreach (var record in meetingAttendanceRecordsFile)
                {
                    if (CongregationSharingHelpers.HasDataExpired(record.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, record);

                        _savingMeetingAttendanceRecords = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        record.PropertyChanged += _meetingAttendanceRecordChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MeetingAttendanceRecords.Add(record);
                        }));
                    }
                }

                RaisePropertyChanged(nameof(MeetingAttendanceRecords));

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadMeetingAttendanceRecords Error: " + ex);
            }
        }

        /// <summary>
        /// Adds or replaces an attendance record by ID. fromSharing defaults to false here, which
        /// means a call without the argument is treated as a local edit and gets stamped.
        /// </summary>
        public void AddUpdateMeetingAttendanceRecord(MeetingAttendanceRecord meetingAttendanceRecord, bool fromSharing = false)
        {
            meetingAttendanceRecord.PropertyChanged += _meetingAttendanceRecordChangedEventHandler;

            var existingMeetingAttendanceRecord = MeetingAttendanceRecords.FirstOrDefault(x => x.ID == meetingAttendanceRecord.ID);
            var index = MeetingAttendanceRecords.IndexOf(existingMeetingAttendanceRecord);

            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MeetingAttendanceRecords[index] = meetingAttendanceRecord;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MeetingAttendanceRecords.Add(meetingAttendanceRecord);
                }));
            }

            if (!fromSharing)
            {
                DataTimestamps.MeetingAttendanceRecordsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                meetingAttendanceRecord.Timestamp = DataTimestamps.MeetingAttendanceRecordsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            // The deletion flag is always false here, because this method only logs adds and
            // updates.
            LogWriter.WriteAddUpdateDeleteDataLog(this, meetingAttendanceRecord, false, fromSharing, false);

            _savingMeetingAttendanceRecords = true;
            StartResetSaveTimer();

            RaisePropertyChanged(nameof(MeetingAttendanceRecords));
        }

        /// <summary>
        /// Besides the usual stamp, send and save steps, this marks attendance records as changed
        /// in DiagnosticsReport. Unlike the other change handlers, it raises no property
        /// notification.
        /// </summary>
        private void MeetingAttendanceRecordChanged(object sender, PropertyChangedEventArgs e)
        {
            var meetingAttendanceRecord = (MeetingAttendanceRecord)sender;

            DataTimestamps.MeetingAttendanceRecordsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            meetingAttendanceRecord.Timestamp = DataTimestamps.MeetingAttendanceRecordsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingMeetingAttendanceRecords = true;
            StartResetSaveTimer();

            DiagnosticsReport.MeetingAttendanceRecords = true;
        }

        /// <summary>
        /// Gives every attendance record one shared fresh timestamp without scheduling a save.
        /// </summary>
        public void UpdateAllMeetingAttendanceRecordsTimestamp()
        {
            DataTimestamps.MeetingAttendanceRecordsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var attendance in MeetingAttendanceRecords.ToList())
            {
                attendance.Timestamp = DataTimestamps.MeetingAttendanceRecordsTimestamp;
            }
        }

        /// <summary>
        /// Empties the collection without logging. The timestamp becomes -1 when pullData is set
        /// and 0 otherwise, and both are below any real timestamp.
        /// </summary>
        public void ClearAllMeetingAttendanceRecords(bool pullData = false)
        {
            MeetingAttendanceRecords.Clear();

            if (pullData)
            {
                DataTimestamps.MeetingAttendanceRecordsTimestamp = -1;
            }
            else
            {
                DataTimestamps.MeetingAttendanceRecordsTimestamp = 0;
            }

            _savingMeetingAttendanceRecords = true;
            StartResetSaveTimer();
        }

        #endregion

        #region Literature Items

        public ObservableCollection<LiteratureItem> LiteratureItems
        {
            get => _literatureItems;
            set
            {
                if (_literatureItems != value)
                {
                    _literatureItems = value;
                    RaisePropertyChanged(nameof(LiteratureItems));
                }
            }
        }

        public List<LiteratureItem> LiteratureItemsList => LiteratureItems.Where(x => !x.Deleted).ToList();

        /// <summary>
        /// Same flow as LoadPublicSpeakerRequests, with literature items. Expired items are logged
        /// and dropped, and each kept item gets its change handler before it is added on the UI
        /// thread.
        /// </summary>
        public (bool, string) LoadLiteratureItems(bool restoreFromBackup)
        {
            try
            {
                var literatureItemsFile = FileReader.LoadLiteratureItems(
                    ProgramConstants.MY_DATA_FOLDER,
                    restoreFromBackup
                );

                foreach (var item in literatureItemsFile)
                {
                    if (CongregationSharingHelpers.HasDataExpired(item.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, item);

                        _savingLiteratureItems = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        item.PropertyChanged += _literatureItemChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            LiteratureItems.Add(item);
                        }));
                    }
                }

                RaisePropertyChanged(nameof(LiteratureItems));
                RaisePropertyChanged(nameof(LiteratureItemsList));

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadLiteratureItems Error: " + ex);
            }
        }

        /// <summary>
        /// Adds or replaces a literature item by ID. Items from sharing keep their own timestamp
        /// and do not start the send timer.
        /// </summary>
        public void AddUpdateLiteratureItem(LiteratureItem literatureItem, bool fromSharing)
        {
            literatureItem.PropertyChanged += _literatureItemChangedEventHandler;

            var existingLiteratureItem = LiteratureItems.FirstOrDefault(x => x.ID == literatureItem.ID);
            var index = LiteratureItems.IndexOf(existingLiteratureItem);

            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    LiteratureItems[index] = literatureItem;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    LiteratureItems.Add(literatureItem);
                }));
            }

            if (!fromSharing)
            {
                DataTimestamps.LiteratureItemsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                literatureItem.Timestamp = DataTimestamps.LiteratureItemsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingLiteratureItems = true;
            StartResetSaveTimer();

            // Logging happens after the save is scheduled. The item's Deleted flag decides whether
            // the entry is recorded as a deletion.
            LogWriter.WriteAddUpdateDeleteDataLog(this, literatureItem, literatureItem.Deleted, fromSharing, false);

            RaisePropertyChanged(nameof(LiteratureItems));
            RaisePropertyChanged(nameof(LiteratureItemsList));
        }

        /// <summary>
        /// Any property change on a tracked literature item restamps it and the collection and
        /// schedules saving and sending. The list view is not raised here.
        /// </summary>
        private void LiteratureItemChanged(object sender, PropertyChangedEventArgs e)
        {
            var literatureItem = (LiteratureItem)sender;

            DataTimestamps.LiteratureItemsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            literatureItem.Timestamp = DataTimestamps.LiteratureItemsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingLiteratureItems = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Leaves the item in LiteratureItems and calls its Delete with the collection timestamp.
        /// An unknown ID is ignored.
        /// </summary>
        public void DeleteLiteratureItem(int id)
        {
            var item = LiteratureItems.FirstOrDefault(x => x.ID == id);

            if (item != null)
            {
                long timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

                DataTimestamps.LiteratureItemsTimestamp = timestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, item, true, false, false);
                item.Delete(timestamp);

                _savingLiteratureItems = true;
                StartResetSaveTimer();

                RaisePropertyChanged(nameof(LiteratureItems));
                RaisePropertyChanged(nameof(LiteratureItemsList));
            }
        }

        /// <summary>
        /// Same retry scheme as PublicSpeakerRequestsNextID, but over a smaller six-digit range.
        /// After 10000 collisions the last draw is returned without the uniqueness check.
        /// </summary>
        public int LiteratureItemsNextID()
        {
            //keep trying to generate a new ID until one that doesn't already exist is created
            for (var i = 0; i < 10000; i++)
            {
                var newDataID = Random.Next(101000, 999999);

                if (!LiteratureItems.Any(x => x.ID == newDataID))
                {
                    return newDataID;
                }
            }

            return Random.Next(101000, 999999);
        }

        /// <summary>
        /// Gives every literature item one shared fresh timestamp, deleted ones included, without
        /// scheduling a save.
        /// </summary>
        public void UpdateAllLiteratureItemsTimestamp()
        {
            DataTimestamps.LiteratureItemsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            foreach (var item in LiteratureItems.ToList())
            {
                item.Timestamp = DataTimestamps.LiteratureItemsTimestamp;
            }
        }

        /// <summary>
        /// Empties the collection without logging or deleting entries one by one. The timestamp
        /// becomes -1 when pullData is set and 0 otherwise.
        /// </summary>
        public void ClearAllLiteratureItems(bool pullData = false)
        {
            LiteratureItems.Clear();

            if (pullData)
            {
                DataTimestamps.LiteratureItemsTimestamp = -1;
            }
            else
            {
                DataTimestamps.LiteratureItemsTimestamp = 0;
            }

            _savingLiteratureItems = true;
            StartResetSaveTimer();
        }

        #endregion

        #region Literature Requests

        public ObservableCollection<LiteratureRequest> LiteratureRequests
        {
            get => _literatureRequests;
            set
            {
                if (_literatureRequests != value)
                {
                    _literatureRequests = value;
                    RaisePropertyChanged(nameof(LiteratureRequests));
                }
            }
        }

        /// <summary>
        /// A new snapshot is built on each read and leaves out deleted literature requests.
        /// </summary>
        public List<LiteratureRequest> LiteratureRequestsList => LiteratureRequests.Where(x => !x.Deleted).ToList();

        /// <summary>
        /// Same flow as the other loaders. Expired literature requests are logged and skipped,
        /// which still schedules a save. Any exception is returned as a false flag with the
        /// exception text instead of being thrown.
        /// </summary>
        public (bool, string) LoadLiteratureRequests(bool restoreFromBackup)
        {
            try
            {
                var literatureRequestsFile = FileReader.LoadLiteratureRequests(
                    ProgramConstants.MY_DATA_FOLDER,
                    restoreFromBackup
                );

                foreach (var request in literatureRequestsFile)
                {
                    if (CongregationSharingHelpers.HasDataExpired(request.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, request);

                        _savingLiteratureRequests = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // The handler is attached before the request is added, so later edits
                        // reach the literature request change handler.
                        request.PropertyChanged += _literatureRequestChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            LiteratureRequests.Add(request);
                        }));
                    }
                }

                RaisePropertyChanged(nameof(LiteratureRequests));
                RaisePropertyChanged(nameof(LiteratureRequestsList));

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadLiteratureRequests Error: " + ex);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
