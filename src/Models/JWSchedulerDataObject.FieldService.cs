/*
 * Holds the field service part of the shared data object: the locations, meetings and templates,
 * the weekly schedule entries flagged for the app, and the mapping from a duty to person IDs. Each
 * load method reads records from the data folder. It drops expired ones, subscribes a change
 * handler to each record it keeps, and adds them on the UI dispatcher. The add, update,
 * change-handler and delete paths then share one routine. They stamp the collection's UTC
 * timestamp, start the sharing timer when sharing is on, set that collection's saving flag and
 * call StartResetSaveTimer. Meeting edits also rebuild the meeting's conductor and custom
 * assignments and mark its week's schedule for sending to the app.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject
    {
        /// <summary>
        /// Resolves a duty to person IDs according to AssignTo. Person looks up UserID as a person
        /// ID and returns that person's delegate instead when DelegateID is positive; for example,
        /// person 12 with DelegateID 40 yields [40]. FieldServiceGroup and OtherGroup treat UserID
        /// as a group ID, and Congregation ignores it. An unknown person or group, or any other
        /// AssignTo value, yields an empty list, never null.
        /// </summary>
        public List<int> GetDutyPersonIDs(Duty duty)
        {
            var personIDs = new List<int>();
            if (duty.AssignTo == ScheduleAssignToTypes.Person)
            {
                var person = PersonsList.FirstOrDefault(x => x.PersonID == duty.UserID);
                if (person != null)
                {
                    int personID = person.PersonID;
                    if (person.DelegateID > 0)
                    {
                        personID = person.DelegateID;
                    }
                    personIDs.Add(personID);
                }
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
            {
                // Replaces the empty list with every person whose group matches. Unlike the Person
                // branch, delegates are not substituted here.
                personIDs = PersonsList.Where(x => x.FieldServiceGroupID == duty.UserID).Select(x => x.PersonID).ToList();
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
            {
                var otherGroup = OtherGroupsList.FirstOrDefault(x => x.ID == duty.UserID);
                if (otherGroup != null)
                {
                    foreach (string speakerID in otherGroup.PersonsInGroup)
                    {
                        // Group members are stored as speaker ID strings. Any that convert to zero
                        // or a negative value are skipped rather than added.
                        int personID = HelperMethods.SpeakerIDToPersonID(speakerID);
                        if (personID > 0)
                        {
                            personIDs.Add(personID);
                        }
                    }
                }
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.Congregation)
            {
                // Takes every entry of PersonsListApp, not PersonsList, with no delegate
                // substitution.
                personIDs = PersonsListApp.Select(x => x.PersonID).ToList();
            }
            return personIDs;
        }

        /// <summary>
        /// Weekly schedule entries, found elsewhere in this file by calendar date. The setter
        /// raises a change only when a different list instance is assigned, so items added to the
        /// list raise nothing.
        /// </summary>
        public List<FieldServiceSchedule> FieldServiceSchedules
        {
            get
            {
                return _fieldServiceSchedules;
            }
            set
            {
                if (_fieldServiceSchedules != value)
                {
                    _fieldServiceSchedules = value;
                    RaisePropertyChanged("FieldServiceSchedules");
                }
            }
        }


        #region FieldServiceLocations
        /// <summary>
        /// Holds every location, soft-deleted ones included, because deletion only marks a record.
        /// The setter raises a change only when the collection instance itself is replaced.
        /// </summary>
        public ObservableCollection<FieldServiceLocation> FieldServiceLocations
        {
            get
            {
                return _fieldServiceLocations;
            }
            set
            {
                if (_fieldServiceLocations != value)
                {
                    _fieldServiceLocations = value;
                    RaisePropertyChanged("FieldServiceLocations");
                }
            }
        }
        public List<FieldServiceLocation> FieldServiceLocationsList
        {
            get
            {
                // Rebuilt on every read. Non-deleted locations are put in order with any stored ID
                // -1 entries first and the rest by name. A new Kingdom Hall entry with ID -1,
                // taking its address from the congregation at call time, is then put in front of
                // them all. Callers therefore get a fresh list and can look up ID -1 as the
                // Kingdom Hall.
                return FieldServiceLocations.Where(x => !x.Deleted).OrderByDescending(x => x.ID == -1).ThenBy(x => x.Name).Prepend(new FieldServiceLocation
                {
                    ID = -1,
                    Name = ProgramUI.KingdomHall,
                    Address = Congregation.KingdomHallAddress,
                }).ToList();
            }
        }

        /// <summary>
        /// Returns (true, "") on success. If anything throws, it returns false with the exception
        /// text, and locations added before the failure stay in the collection.
        /// </summary>
        public (bool success, string errorMessage) LoadFieldServiceLocations(bool restoreFromBackup)
        {
            try
            {
                foreach (FieldServiceLocation fieldServiceLocation in FileReader.LoadFieldServiceLocations(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    // An expired record is logged and left out of the collection, and the
                    // collection is marked for saving.
                    if (CongregationSharingHelpers.HasDataExpired(fieldServiceLocation.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, fieldServiceLocation);
                        _savingFieldServiceLocations = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // The handler is attached before the record is added, so later edits to a
                        // loaded location go through FieldServiceLocationChanged.
                        fieldServiceLocation.PropertyChanged += _fieldServiceLocationChangedEventHandler;
                        // Invoke runs synchronously on the UI thread, because a WPF-bound
                        // ObservableCollection must be changed on its dispatcher thread. It needs
                        // Application.Current to exist.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            FieldServiceLocations.Add(fieldServiceLocation);
                        }));
                    }
                }
                RaisePropertyChanged("FieldServiceLocations");
                RaisePropertyChanged("FieldServiceLocationsList");

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadFieldServiceLocations Error: " + ex);
            }
        }

        /// <summary>
        /// Replaces the location that has the same ID, or appends it when no location matches. When
        /// fromSharing is true, the incoming Timestamp is kept and no sharing send is started;
        /// saving, logging and change notifications happen either way.
        /// </summary>
        public void AddUpdateFieldServiceLocation(FieldServiceLocation fieldServiceLocation, bool fromSharing = false)
        {
            fieldServiceLocation.PropertyChanged += _fieldServiceLocationChangedEventHandler;

            var fsl = FieldServiceLocations.FirstOrDefault(x => x.ID == fieldServiceLocation.ID);

            // When no ID matches, fsl is null and IndexOf returns -1, which selects the append
            // branch.
            int index = FieldServiceLocations.IndexOf(fsl);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    FieldServiceLocations[index] = fieldServiceLocation;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    FieldServiceLocations.Add(fieldServiceLocation);
                }));
            }

            if (!fromSharing)
            {
                // The UTC time is formatted as year, month, day, hour, minute and second digits
                // and parsed as a long, so a later time gives a larger number. A time of 14:05:09
                // ends the value in 140509.
                DataTimestamps.FieldServiceLocationsTimestamp = Convert.ToInt64(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                fieldServiceLocation.Timestamp = DataTimestamps.FieldServiceLocationsTimestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            _savingFieldServiceLocations = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, fieldServiceLocation, fieldServiceLocation.Deleted, fromSharing);
            RaisePropertyChanged("FieldServiceLocations");
            RaisePropertyChanged("FieldServiceLocationsList");
        }
        /// <summary>
        /// Runs for any property change on a subscribed location. It restamps the location and the
        /// collection, and then, when the app is enabled, marks dependent data for sending.
        /// Meetings held at this location are marked, and so are their field service assignments
        /// when SendFieldServiceAssignments is on. The public witnessing schedule is marked if any
        /// witnessing location refers to this location.
        /// </summary>
        private void FieldServiceLocationChanged(object sender, PropertyChangedEventArgs e)
        {
            var fieldServiceLocation = (FieldServiceLocation)sender;

            DataTimestamps.FieldServiceLocationsTimestamp = Convert.ToInt64(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            fieldServiceLocation.Timestamp = DataTimestamps.FieldServiceLocationsTimestamp;
            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                if (CongregationApp.AppShowFieldServiceSchedule)
                {
                    foreach (var fieldServiceMeeting in FieldServiceMeetingsList.Where(x => x.LocationID == fieldServiceLocation.ID))
                    {
                        fieldServiceMeeting.SendToApp = true;

                        if (CongregationApp.SendFieldServiceAssignments)
                        {
                            // An assignment belongs to a meeting only if it is a field service
                            // type, falls on the meeting's calendar date and carries the meeting's
                            // ID. All three must match.
                            foreach (var assignment in AssignmentsList.Where(x => HelperMethods.IsAssignmentFieldService(x.Type) && x.Date.Date == fieldServiceMeeting.Date.Date && x.FieldServiceMeetingID == fieldServiceMeeting.ID))
                            {
                                assignment.SendToApp = true;
                            }
                        }
                    }
                }

                if (CongregationApp.AppShowPublicWitnessing)
                {
                    // A single matching witnessing location is enough to flag the whole public
                    // witnessing schedule.
                    if (PublicWitnessingLocationsList.Any(x => x.LocationID == fieldServiceLocation.ID))
                    {
                        PublicWitnessingScheduleSendToApp = true;
                    }
                }
            }

            _savingFieldServiceLocations = true;
            StartResetSaveTimer();
        }
        /// <summary>
        /// Soft-deletes a location: it stays in FieldServiceLocations but disappears from
        /// FieldServiceLocationsList. An unknown ID does nothing: no timestamp, no save and no
        /// notification.
        /// </summary>
        public void DeleteFieldServiceLocation(int id)
        {
            var fieldServiceLocation = FieldServiceLocations.FirstOrDefault(x => x.ID == id);
            if (fieldServiceLocation != null)
            {
                long timestamp = Convert.ToInt64(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.FieldServiceLocationsTimestamp = timestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // The delete is logged before the record is marked deleted.
                LogWriter.WriteAddUpdateDeleteDataLog(this, fieldServiceLocation, true, false);
                // Receives the same timestamp just stored on DataTimestamps, so the record and the
                // collection stamp match.
                fieldServiceLocation.Delete(timestamp);

                _savingFieldServiceLocations = true;
                StartResetSaveTimer();

                RaisePropertyChanged("FieldServiceLocations");
                RaisePropertyChanged("FieldServiceLocationsList");
            }
        }

        /// <summary>
        /// Gives every location, deleted ones included, one shared new timestamp. It neither saves
        /// nor starts sharing.
        /// </summary>
        public void UpdateAllFieldServiceLocationsTimestamp()
        {
            DataTimestamps.FieldServiceLocationsTimestamp = Convert.ToInt64(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            // Loops over a snapshot copy of the collection.
            foreach (var fieldServiceLocation in FieldServiceLocations.ToList())
            {
                fieldServiceLocation.Timestamp = DataTimestamps.FieldServiceLocationsTimestamp;
            }
        }

        /// <summary>
        /// Empties the collection. The stamp becomes -1 when pullData is set and 0 otherwise. Both
        /// are below any stamp made from the yyyyMMddHHmmss format.
        /// </summary>
        public void ClearAllFieldServiceLocations(bool pullData = false)
        {
            FieldServiceLocations.Clear();
            if (pullData)
            {
                DataTimestamps.FieldServiceLocationsTimestamp = -1;
            }
            else
            {
                DataTimestamps.FieldServiceLocationsTimestamp = 0;
            }
            _savingFieldServiceLocations = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Tries up to 1000 random IDs from 1000000 up to, but not including, 9999999, and returns
        /// the first one no location uses. Deleted locations count as used. If every try collides,
        /// an unchecked random ID is returned.
        /// </summary>
        public int FieldServiceLocationsNextID()
        {
            for (int i = 0; i < 1000; i++)
            {
                int id = Random.Next(1000000, 9999999);
                if (!FieldServiceLocations.Any(x => x.ID == id))
                {
                    return id;
                }
            }
            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Looks in FieldServiceLocationsList, so -1 gives the Kingdom Hall and a deleted or
        /// unknown ID gives "". With includeAddress and a non-empty address, the address goes on a
        /// new line after the name.
        /// </summary>
        public string GetLocationName(int locationID, bool includeAddress)
        {
            var locationObj = FieldServiceLocationsList.FirstOrDefault(x => x.ID == locationID);
            if (locationObj != null)
            {
                if (includeAddress && locationObj.Address != "")
                {
                    return locationObj.Name + Environment.NewLine + locationObj.Address;
                }
                return locationObj.Name;
            }
            return "";
        }
        #endregion FieldServiceLocations

        #region FieldServiceMeetings
        /// <summary>
        /// Holds every meeting, soft-deleted ones included. The setter raises a change only when
        /// the collection instance is replaced.
        /// </summary>
        public ObservableCollection<FieldServiceMeeting> FieldServiceMeetings
        {
            get
            {
                return _fieldServiceMeetings;
            }
            set
            {
                if (_fieldServiceMeetings != value)
                {
                    _fieldServiceMeetings = value;
                    RaisePropertyChanged("FieldServiceMeetings");
                }
            }
        }
        /// <summary>
        /// Non-deleted meetings in collection order, with no sorting.
        /// </summary>
        public List<FieldServiceMeeting> FieldServiceMeetingsList
        {
            get
            {
                return FieldServiceMeetings.Where(x => !x.Deleted).ToList();
            }
        }

        /// <summary>
        /// Works the same way as LoadFieldServiceLocations: expired meetings are logged, left out
        /// and mark the collection for saving, and each exception becomes a false result with its
        /// text.
        /// </summary>
        public (bool success, string errorMessage) LoadFieldServiceMeetings(bool restoreFromBackup)
        {
            try
            {
                foreach (FieldServiceMeeting fieldServiceMeeting in FileReader.LoadFieldServiceMeetings(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(fieldServiceMeeting.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, fieldServiceMeeting);
                        _savingFieldServiceMeetings = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        fieldServiceMeeting.PropertyChanged += _fieldServiceMeetingChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            FieldServiceMeetings.Add(fieldServiceMeeting);
                        }));
                    }
                }
                RaisePropertyChanged("FieldServiceMeetings");
                RaisePropertyChanged("FieldServiceMeetingsList");

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadFieldServiceMeetings Error: " + ex);
            }
        }

        /// <summary>
        /// Replaces a meeting by ID or appends it. For local edits only (fromSharing false), it
        /// restamps, starts sharing and flags the meeting's week for the app. It then rebuilds the
        /// meeting's assignments from ConductorID and CustomAssignmentPersonID. Shared-in meetings
        /// keep their assignments and timestamps as they are.
        /// </summary>
        public void AddUpdateFieldServiceMeeting(FieldServiceMeeting fieldServiceMeeting, bool fromSharing = false)
        {
            fieldServiceMeeting.PropertyChanged += _fieldServiceMeetingChangedEventHandler;

            var fsm = FieldServiceMeetings.FirstOrDefault(x => x.ID == fieldServiceMeeting.ID);

            int index = FieldServiceMeetings.IndexOf(fsm);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    FieldServiceMeetings[index] = fieldServiceMeeting;

                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    FieldServiceMeetings.Add(fieldServiceMeeting);
                }));
            }

            if (!fromSharing)
            {
                DataTimestamps.FieldServiceMeetingsTimestamp = Convert.ToInt64(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                fieldServiceMeeting.Timestamp = DataTimestamps.FieldServiceMeetingsTimestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                if (CongregationApp.AppEnabled && CongregationApp.AppShowFieldServiceSchedule)
                {
                    // Both limits are measured from the current time, time of day included. At
                    // Wednesday 10:00, a meeting at midnight on the previous Thursday is 6 days 10
                    // hours back and is excluded, while one on the Friday qualifies. The upper
                    // limit is MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE months ahead.
                    if (fieldServiceMeeting.Date >= DateTime.Now.AddDays(-6) && fieldServiceMeeting.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE))
                    {
                        // Schedules are found by the calendar date returned from GetMondayOfWeek.
                        // A missing week gets a new entry, so each flagged week has exactly one
                        // entry for that date.
                        DateTime mondayDate = HelperMethods.GetMondayOfWeek(fieldServiceMeeting.Date);
                        var fieldServiceSchedule = FieldServiceSchedules.FirstOrDefault(x => x.Date.Date == mondayDate.Date);
                        if (fieldServiceSchedule == null)
                        {
                            fieldServiceSchedule = new FieldServiceSchedule()
                            {
                                Date = mondayDate
                            };
                            // Adding to the list raises no FieldServiceSchedules change, because
                            // only the setter does.
                            FieldServiceSchedules.Add(fieldServiceSchedule);
                        }
                        fieldServiceSchedule.SendToApp = true;
                        fieldServiceSchedule.SendToAppDate = DateTime.Now;
                    }
                }

                // The query is copied to a list before any deletion, so the loop runs over a fixed
                // set even if DeleteAssignment changes the source.
                var assignmentsToDelete = AssignmentsList.Where(x => HelperMethods.IsAssignmentFieldService(x.Type) && x.Date.Date == fieldServiceMeeting.Date.Date && x.FieldServiceMeetingID == fieldServiceMeeting.ID).ToList();
                foreach (var assign in assignmentsToDelete)
                {
                    DeleteAssignment(assign.ID);
                }
                // A zero ID means no conductor, so after the deletes above the meeting is left
                // with no conductor assignment.
                if (fieldServiceMeeting.ConductorID != 0)
                {
                    // Each rebuild creates a new assignment with a fresh ID from AssignmentNextID
                    // instead of reusing the old ones.
                    var assignment = new Assignment
                    {
                        ID = AssignmentNextID(),
                        Date = fieldServiceMeeting.Date,
                        PersonID = fieldServiceMeeting.ConductorID,
                        Type = AssignmentTypes.FieldServiceConductor,
                        FieldServiceMeetingID = fieldServiceMeeting.ID,
                    };
                    AddUpdateAssignment(assignment, false);
                }
                if (fieldServiceMeeting.CustomAssignmentPersonID != 0)
                {
                    var assignment = new Assignment
                    {
                        ID = AssignmentNextID(),
                        Date = fieldServiceMeeting.Date,
                        PersonID = fieldServiceMeeting.CustomAssignmentPersonID,
                        Type = AssignmentTypes.CustomFieldService,
                        FieldServiceMeetingID = fieldServiceMeeting.ID,
                    };
                    AddUpdateAssignment(assignment, false);
                }
            }

            _savingFieldServiceMeetings = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, fieldServiceMeeting, fieldServiceMeeting.Deleted, fromSharing);
            RaisePropertyChanged("FieldServiceMeetings");
            RaisePropertyChanged("FieldServiceMeetingsList");
        }
        /// <summary>
        /// Runs for every property change on a subscribed meeting, whatever the source. Unlike
        /// AddUpdateFieldServiceMeeting, it always deletes and recreates the meeting's conductor
        /// and custom assignments. It also skips flagging the week when the changed property is
        /// SendToAppDate.
        /// </summary>
        private void FieldServiceMeetingChanged(object sender, PropertyChangedEventArgs e)
        {
            var fieldServiceMeeting = (FieldServiceMeeting)sender;

            DataTimestamps.FieldServiceMeetingsTimestamp = Convert.ToInt64(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            fieldServiceMeeting.Timestamp = DataTimestamps.FieldServiceMeetingsTimestamp;
            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled && CongregationApp.AppShowFieldServiceSchedule)
            {
                // For example, if e.PropertyName is "SendToAppDate", the weekly schedule is left
                // untouched even for a meeting inside the window.
                if (fieldServiceMeeting.Date >= DateTime.Now.AddDays(-6) && fieldServiceMeeting.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE) && e.PropertyName != "SendToAppDate")
                {
                    DateTime mondayDate = HelperMethods.GetMondayOfWeek(fieldServiceMeeting.Date);
                    var fieldServiceSchedule = FieldServiceSchedules.FirstOrDefault(x => x.Date.Date == mondayDate.Date);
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

            // Every property change, including one that does not touch the conductor, replaces
            // these assignments with newly numbered ones.
            var assignmentsToDelete = AssignmentsList.Where(x => HelperMethods.IsAssignmentFieldService(x.Type) && x.Date.Date == fieldServiceMeeting.Date.Date && x.FieldServiceMeetingID == fieldServiceMeeting.ID).ToList();
            foreach (var assign in assignmentsToDelete)
            {
                DeleteAssignment(assign.ID);
            }
            if (fieldServiceMeeting.ConductorID != 0)
            {
                var assignment = new Assignment
                {
                    ID = AssignmentNextID(),
                    Date = fieldServiceMeeting.Date,
                    PersonID = fieldServiceMeeting.ConductorID,
                    Type = AssignmentTypes.FieldServiceConductor,
                    FieldServiceMeetingID = fieldServiceMeeting.ID,
                };
                AddUpdateAssignment(assignment, false);
            }
            if (fieldServiceMeeting.CustomAssignmentPersonID != 0)
            {
                var assignment = new Assignment
                {
                    ID = AssignmentNextID(),
                    Date = fieldServiceMeeting.Date,
                    PersonID = fieldServiceMeeting.CustomAssignmentPersonID,
                    Type = AssignmentTypes.CustomFieldService,
                    FieldServiceMeetingID = fieldServiceMeeting.ID,
                };
                AddUpdateAssignment(assignment, false);
            }

            _savingFieldServiceMeetings = true;
            StartResetSaveTimer();

            // Records in the diagnostics report that a meeting change went through this handler.
            DiagnosticsReport.FieldServiceMeeting = true;
        }
        /// <summary>
        /// Soft-deletes a meeting. The timestamp is set first, then the meeting's assignments are
        /// removed and its week is flagged for the app, and only then is the meeting marked
        /// deleted. An unknown ID does nothing.
        /// </summary>
        public void DeleteFieldServiceMeeting(int id)
        {
            var fieldServiceMeeting = FieldServiceMeetings.FirstOrDefault(x => x.ID == id);
            if (fieldServiceMeeting != null)
            {
                long timestamp = Convert.ToInt64(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.FieldServiceMeetingsTimestamp = timestamp;
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // The same three-part match as elsewhere, so the assignments are removed while the
                // meeting still carries its date and ID.
                var assignmentsToDelete = AssignmentsList.Where(x => HelperMethods.IsAssignmentFieldService(x.Type) && x.Date.Date == fieldServiceMeeting.Date.Date && x.FieldServiceMeetingID == fieldServiceMeeting.ID).ToList();
                foreach (var assign in assignmentsToDelete)
                {
                    DeleteAssignment(assign.ID);
                }

                if (CongregationApp.AppEnabled && CongregationApp.AppShowFieldServiceSchedule)
                {
                    if (fieldServiceMeeting.Date >= DateTime.Now.AddDays(-6) && fieldServiceMeeting.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE))
                    {
                        DateTime mondayDate = HelperMethods.GetMondayOfWeek(fieldServiceMeeting.Date);
                        var fieldServiceSchedule = FieldServiceSchedules.FirstOrDefault(x => x.Date.Date == mondayDate.Date);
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

                LogWriter.WriteAddUpdateDeleteDataLog(this, fieldServiceMeeting, true, false);
                fieldServiceMeeting.Delete(timestamp);

                _savingFieldServiceMeetings = true;
                StartResetSaveTimer();

                RaisePropertyChanged("FieldServiceMeetings");
                RaisePropertyChanged("FieldServiceMeetingsList");

            }
        }

        /// <summary>
        /// Gives every meeting, deleted ones included, one new timestamp. No save or sharing send
        /// follows.
        /// </summary>
        public void UpdateAllFieldServiceMeetingsTimestamp()
        {
            DataTimestamps.FieldServiceMeetingsTimestamp = Convert.ToInt64(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var fieldServiceMeeting in FieldServiceMeetings.ToList())
            {
                fieldServiceMeeting.Timestamp = DataTimestamps.FieldServiceMeetingsTimestamp;
            }
        }

        /// <summary>
        /// Works like ClearAllFieldServiceLocations: -1 for a pull, 0 otherwise, and then the
        /// collection is marked for saving.
        /// </summary>
        public void ClearAllFieldServiceMeetings(bool pullData = false)
        {
            FieldServiceMeetings.Clear();
            if (pullData)
            {
                DataTimestamps.FieldServiceMeetingsTimestamp = -1;
            }
            else
            {
                DataTimestamps.FieldServiceMeetingsTimestamp = 0;
            }
            _savingFieldServiceMeetings = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Clears meetings and templates with the same pullData value; locations are left as they
        /// are.
        /// </summary>
        public void ClearAllFieldService(bool pullData = false)
        {
            ClearAllFieldServiceMeetings(pullData);
            ClearAllFieldServiceTemplates(pullData);
        }


        /// <summary>
        /// Works like FieldServiceLocationsNextID but allows 10000 tries before falling back to an
        /// unchecked random ID.
        /// </summary>
        public int FieldServiceMeetingsNextID()
        {
            for (int i = 0; i < 10000; i++)
            {
                int id = Random.Next(1000000, 9999999);
                if (!FieldServiceMeetings.Any(x => x.ID == id))
                {
                    return id;
                }
            }
            return Random.Next(1000000, 9999999);
        }
        #endregion FieldServiceMeetings

        #region FieldServiceTemplates
        /// <summary>
        /// Holds every template, soft-deleted ones included. The setter raises a change only when
        /// the collection instance is replaced.
        /// </summary>
        public ObservableCollection<FieldServiceTemplate> FieldServiceTemplates
        {
            get
            {
                return _fieldServiceTemplates;
            }
            set
            {
                if (_fieldServiceTemplates != value)
                {
                    _fieldServiceTemplates = value;
                    RaisePropertyChanged("FieldServiceTemplates");
                }
            }
        }
        /// <summary>
        /// Non-deleted templates in collection order.
        /// </summary>
        public List<FieldServiceTemplate> FieldServiceTemplatesList
        {
            get
            {
                return FieldServiceTemplates.Where(x => !x.Deleted).ToList();
            }
        }

        /// <summary>
        /// Loads templates the same way as meetings: expired ones are logged, left out and mark the
        /// collection for saving, and each kept template gets the template change handler before it
        /// is added on the dispatcher.
        /// </summary>
        public (bool success, string errorMessage) LoadFieldServiceTemplates(bool restoreFromBackup)
        {
            try
            {
                foreach (FieldServiceTemplate fieldServiceTemplate in FileReader.LoadFieldServiceTemplates(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(fieldServiceTemplate.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, fieldServiceTemplate);
                        _savingFieldServiceTemplates = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        fieldServiceTemplate.PropertyChanged += _fieldServiceTemplateChangedEventHandler;
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            FieldServiceTemplates.Add(fieldServiceTemplate);
                        }));
                    }
                }
                RaisePropertyChanged("FieldServiceTemplates");
                RaisePropertyChanged("FieldServiceTemplatesList");

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadFieldServiceTemplates Error: " + ex);
            }
        }
        #endregion FieldServiceTemplates
    }
}
