/*
 * Manages three kinds of congregation data kept on the shared data object: people's unavailable
 * periods, emergency contacts and publisher reports. It also holds the collection of midweek
 * schedules. The unavailability helpers map an assignment or duty to a meeting date and search
 * UnavailablePeriodsList for a period covering it. They also build a readable text of a speaker's
 * merged unavailable ranges. Each collection follows the same cycle. Loading from FileReader drops
 * expired items and adds the rest on the UI dispatcher with a change handler attached. Adds, edits
 * and deletes stamp a UTC timestamp, may start the shared-data timer, flag data for the
 * congregation app, then set a per-collection saving flag and call StartResetSaveTimer.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using JW_Scheduler.DataConnection;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Views;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        /// <summary>
        /// Takes the first argument that applies, in this order: a CLM assignment with PersonID
        /// &gt; 0, then an assignment with PersonID &gt; 0, then a duty assigned to OtherGroup with
        /// UserID &gt; 0. It turns that item's date into a meeting date and returns the first
        /// unavailable period for that person covering it, or null. If no argument applies,
        /// personID stays 0 and dateToCheck stays at its default, and the final lookup still runs
        /// with those values.
        /// </summary>
        public UnavailablePeriod GetUnavailablePeriodForAssignmentOrDuty(CLMAssignment cLMAssignment, Assignment assignment, Duty duty)
        {
            // default(DateTime) is 0001-01-01 00:00; it is only replaced when one of the branches
            // below applies.
            DateTime dateToCheck = new DateTime();

            var personID = 0;
            if (cLMAssignment != null && cLMAssignment.PersonID > 0)
            {
                // Midweek assignment dates are stored as the Monday of the week, so they are moved
                // to the actual midweek meeting date and time for the assignment's language group.
                dateToCheck = Helpers.HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(cLMAssignment.Date, this, null, cLMAssignment.LanguageGroupID);

                personID = cLMAssignment.PersonID;
            }
            else if (assignment != null && assignment.PersonID > 0)
            {
                // Field service assignments keep their own date whatever weekday it falls on, so
                // this test must come before the Monday and Saturday checks.
                if (Helpers.HelperMethods.IsAssignmentFieldService(assignment.Type))
                {
                    dateToCheck = assignment.Date;
                }
                else if (assignment.Date.DayOfWeek == DayOfWeek.Monday)
                {
                    // This is done to get rid of idle times which aren't being used to target time of specific meeting parts
                    dateToCheck = Helpers.HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(assignment.Date, this, null, assignment.LanguageGroupID);
                }
                else if (assignment.Date.DayOfWeek == DayOfWeek.Saturday)
                {
                    // This is done to get rid of idle times which aren't being used to target time of specific meeting parts
                    PublicSpeakerCongregation publicSpeakerCongregation = null;
                    // For an away public talk with an outgoing congregation ID, that congregation
                    // is looked up and passed on. If the ID is blank or no congregation matches,
                    // null is passed.
                    if (assignment.Type == AssignmentTypes.AwayPublicTalk && !string.IsNullOrWhiteSpace(assignment.OutgoingTalkCongregationID))
                    {
                        publicSpeakerCongregation = PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == assignment.OutgoingTalkCongregationID);
                    }

                    // Saturday dates stand for the weekend and are moved to the weekend meeting
                    // date, using the looked-up congregation when there is one.
                    dateToCheck = Helpers.HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, this, null, publicSpeakerCongregation, assignment.LanguageGroupID);
                }
                else
                {
                    dateToCheck = assignment.Date;
                }

                personID = assignment.PersonID;
            }
            else if (duty != null && duty.AssignTo == ScheduleAssignToTypes.OtherGroup && duty.UserID > 0)
            {
                // Elders duty group, is plural, so it doesn't matter what day. We will just either allow elder duty or not
                if (CongregationSchedule.DutiesAssignBy == 1)
                {
                    // When DutiesAssignBy is 1, both the next midweek and the next weekend meeting
                    // days after the duty date are checked. A period covering either one counts.
                    var dateFrom = Helpers.HelperMethods.GetNextWeekday(duty.Date, Congregation.MidweekMeetingDay);
                    var dateTo = Helpers.HelperMethods.GetNextWeekday(duty.Date, Congregation.WeekendMeetingDay);

                    // Returns here directly, so the shared lookup at the end and the personID
                    // assignment below are skipped in this mode. Periods are keyed as congregation
                    // ID, a hyphen, then the user ID.
                    return UnavailablePeriodsList.FirstOrDefault(x => x.PersonID == Congregation.ID + "-" + duty.UserID
                        && ((x.FromDate.Date <= dateFrom.Date && x.ToDate.Date >= dateFrom.Date)
                        || (x.FromDate.Date <= dateTo.Date && x.ToDate.Date >= dateTo.Date)));
                }
                else
                {
                    // In other duty modes, Monday and Saturday duty dates are converted like
                    // assignments, with language group 0 and no congregation.
                    if (duty.Date.DayOfWeek == DayOfWeek.Monday)
                    {
                        // This is done to get rid of idle times which aren't being used to target time of specific meeting parts
                        dateToCheck = Helpers.HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(duty.Date, this, null, 0);
                    }
                    else if (duty.Date.DayOfWeek == DayOfWeek.Saturday)
                    {
                        // This is done to get rid of idle times which aren't being used to target time of specific meeting parts
                        dateToCheck = Helpers.HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(duty.Date, this, null, null, 0);
                    }
                    else
                    {
                        dateToCheck = duty.Date;
                    }
                }



                // The duty's UserID is used as the person ID, matching the keys built for
                // assignments.
                personID = duty.UserID;
            }
            // Date-only comparison, inclusive at both ends. A period from the 10th to the 12th
            // matches a check time of 19:00 on the 12th, because the time of day is dropped.
            return UnavailablePeriodsList.FirstOrDefault(x => x.PersonID == Congregation.ID + "-" + personID
                        && x.FromDate.Date <= dateToCheck.Date && x.ToDate.Date >= dateToCheck.Date);
        }

        /// <summary>
        /// True when the lookup above finds any covering period.
        /// </summary>
        public bool IsAwayForAssignmentOrDuty(CLMAssignment cLMAssignment, Assignment assignment, Duty duty)
        {
            return GetUnavailablePeriodForAssignmentOrDuty(cLMAssignment, assignment, duty) != null;
        }

        /// <summary>
        /// Speakers from this congregation use UnavailablePeriodsList matched on speaker.ID, while
        /// visiting speakers use their own AwayPeriods. Periods sorted by start are merged into
        /// runs, one text line per run. Example: 1–5, 4–8 and 10–12 of a month give "NotAvailable:
        /// 1 - 8" and "NotAvailable: 10 - 12". A period starting on or before the current run's end
        /// joins that run. One starting a day or more later opens a new line.
        /// </summary>
        public string GetAllPublicSpeakerAvailabilityText(Person speaker)
        {
            IEnumerable<UnavailablePeriod> unavailablePeriods;
            if (speaker.CongregationID == Congregation.ID)
            {
                // The sequence is deferred, so Count, First and Last below each re-run the filter
                // and sort.
                unavailablePeriods = UnavailablePeriodsList.Where(x => x.PersonID == speaker.ID).OrderBy(x => x.FromDate);
            }
            else
            {
                unavailablePeriods = speaker.AwayPeriods.OrderBy(x => x.FromDate);
            }

            if (unavailablePeriods.Count() == 0)
            {
                // No periods gives the single all-dates-available line.
                return ProgramUI.AllDatesAvailable + Environment.NewLine;
            }

            string newString = "";
            // The run end starts at 0001-01-01, so the first period always opens a new run unless
            // it also starts on that date.
            DateTime previousUnavailablePeriodToDate = new DateTime();

            foreach (var x in unavailablePeriods)
            {
                // A strictly later start date opens a new run. Overlapping periods, or ones
                // starting on the run's last day, fall through to the extend branch.
                if (x.FromDate.Date > previousUnavailablePeriodToDate.Date)
                {
                    // The previous run's end date is written only when a new run opens, so nothing
                    // is closed before the first run.
                    if (x != unavailablePeriods.First())
                    {
                        newString = newString + previousUnavailablePeriodToDate.ToString(Settings.ShortDateFormat) + Environment.NewLine;
                    }

                    previousUnavailablePeriodToDate = x.ToDate;

                    // Writes the run's start and a dash, leaving the end open until the run
                    // closes.
                    newString = newString + ProgramUI.NotAvailable + ": " + x.FromDate.ToString(Settings.ShortDateFormat) + " - ";
                }
                else if (previousUnavailablePeriodToDate.Date < x.ToDate.Date)
                {
                    // Extends the open run only when this period ends later. A period nested
                    // inside the run leaves it unchanged.
                    previousUnavailablePeriodToDate = x.ToDate;
                }

                // The last period closes whatever run is open, so the text always ends with an end
                // date and a newline.
                if (x == unavailablePeriods.Last())
                {
                    newString = newString + previousUnavailablePeriodToDate.ToString(Settings.ShortDateFormat) + Environment.NewLine;
                }
            }

            return newString;
        }

        /// <summary>
        /// Raises the change notice only when a different collection instance is assigned.
        /// </summary>
        public ObservableCollection<EmergencyContact> EmergencyContacts
        {
            get
            {
                return _emergencyContacts;
            }
            set
            {
                if (_emergencyContacts != value)
                {
                    _emergencyContacts = value;
                    RaisePropertyChanged("EmergencyContacts");
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read, leaving out soft-deleted contacts, which stay in
        /// EmergencyContacts.
        /// </summary>
        public List<EmergencyContact> EmergencyContactsList
        {
            get
            {
                return EmergencyContacts.Where(x => x.Deleted == false).ToList();
            }
        }

        /// <summary>
        /// Returns (false, message) instead of throwing. Contacts added before an exception stay in
        /// the collection.
        /// </summary>
        public (bool Success, string Error) LoadEmergencyContacts(bool restoreFromBackup)
        {
            try
            {
                foreach (var emergencyContact in FileReader.LoadEmergencyContacts(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {

                    // An expired contact is logged and not added. The saving flag and save timer
                    // are set so the collection is saved again.
                    if (CongregationSharingHelpers.HasDataExpired(emergencyContact.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, emergencyContact);

                        _savingEmergencyContacts = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // The change handler is attached before the contact is added, so later
                        // edits stamp timestamps and schedule saves.
                        emergencyContact.PropertyChanged += _emergencyContactChangedEventHandler;
                        // The collection is changed through the WPF dispatcher, since UI-bound
                        // collections must be changed on the UI thread. Invoke waits until the add
                        // is done.
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            EmergencyContacts.Add(emergencyContact);
                        }));
                    }
                }

                RaisePropertyChanged("EmergencyContacts");
                RaisePropertyChanged("EmergencyContactsList");

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadEmergencyContacts Error: " + ex);
            }
        }

        /// <summary>
        /// Replaces the contact with the same ID in place, or appends it when no ID matches. The
        /// handler is attached to the incoming object on each call.
        /// </summary>
        public void AddUpdateEmergencyContact(EmergencyContact emergencyContact, bool fromSharing = false)
        {
            emergencyContact.PropertyChanged += _emergencyContactChangedEventHandler;

            var existingEmergencyContact = EmergencyContacts.FirstOrDefault(x => x.ID == emergencyContact.ID);
            // With no match, FirstOrDefault gives null and IndexOf then gives -1 unless the
            // collection holds a null entry.
            var index = EmergencyContacts.IndexOf(existingEmergencyContact);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    EmergencyContacts[index] = emergencyContact;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    EmergencyContacts.Add(emergencyContact);
                }));
            }

            // Only local changes get a new timestamp and trigger sharing and app flags. Shared
            // contacts keep the timestamp they arrived with.
            if (!fromSharing)
            {
                // UTC time is formatted as yyyyMMddHHmmss and parsed as a number, so digits run
                // from year down to second and a later time is a larger value.
                DataTimestamps.EmergencyContactsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                emergencyContact.Timestamp = DataTimestamps.EmergencyContactsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // When the app is on and the contact's person is found, that person is queued for
                // the app if own contacts are shown. The publishers list is flagged if publisher
                // info includes emergency contacts and the person hasn't opted out.
                if (CongregationApp.AppEnabled)
                {
                    var person = PersonsList.FirstOrDefault(x => x.PersonID == emergencyContact.PersonID);
                    if (person != null)
                    {
                        if (CongregationApp.AppShowMyEmergencyContacts)
                        {
                            person.SendToApp = true;
                        }

                        if (Helpers.HelperMethods.AppShowPublisherInformationEmergencyContactInformation(CongregationApp) && !person.RemovePersonalInformationFromApp)
                        {
                            PublishersSendToApp = true;
                        }
                    }
                }
            }

            // Saving is scheduled for local and shared changes alike.
            _savingEmergencyContacts = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, emergencyContact, emergencyContact.Deleted, fromSharing, false);

            RaisePropertyChanged("EmergencyContacts");
            RaisePropertyChanged("EmergencyContactsList");
        }

        /// <summary>
        /// Runs for every property change of a subscribed contact. It repeats the local-change
        /// steps of AddUpdateEmergencyContact, without logging, and also marks the diagnostics
        /// report.
        /// </summary>
        private void EmergencyContactChanged(object sender, PropertyChangedEventArgs e)
        {
            var emergencyContact = (EmergencyContact)sender;

            DataTimestamps.EmergencyContactsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            emergencyContact.Timestamp = DataTimestamps.EmergencyContactsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                var person = PersonsList.FirstOrDefault(x => x.PersonID == emergencyContact.PersonID);
                if (person != null)
                {
                    if (CongregationApp.AppShowMyEmergencyContacts)
                    {
                        person.SendToApp = true;
                    }

                    if (Helpers.HelperMethods.AppShowPublisherInformationEmergencyContactInformation(CongregationApp) && !person.RemovePersonalInformationFromApp)
                    {
                        PublishersSendToApp = true;
                    }
                }
            }

            _savingEmergencyContacts = true;
            StartResetSaveTimer();

            DiagnosticsReport.EmergencyContacts = true;
        }

        /// <summary>
        /// Soft-deletes by ID. An unknown ID does nothing.
        /// </summary>
        public void DeleteEmergencyContact(int id)
        {
            var emergencyContact = EmergencyContacts.FirstOrDefault(x => x.ID == id);
            if (emergencyContact != null)
            {
                // One timestamp is taken so the collection stamp and the contact's delete stamp
                // match.
                long deleteTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.EmergencyContactsTimestamp = deleteTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // Unlike the add path, the person is queued for the app here whether or not the
                // app is enabled or shows own contacts.
                var person = PersonsList.FirstOrDefault(x => x.PersonID == emergencyContact.PersonID);
                if (person != null)
                {
                    person.SendToApp = true;

                    if (Helpers.HelperMethods.AppShowPublisherInformationEmergencyContactInformation(CongregationApp) && !person.RemovePersonalInformationFromApp)
                    {
                        PublishersSendToApp = true;
                    }
                }

                // The log entry is written before Delete is called on the contact.
                LogWriter.WriteAddUpdateDeleteDataLog(this, emergencyContact, true, false, false);

                emergencyContact.Delete(deleteTimestamp);

                _savingEmergencyContacts = true;
                StartResetSaveTimer();

                RaisePropertyChanged("EmergencyContacts");
                RaisePropertyChanged("EmergencyContactsList");
            }

        }

        /// <summary>
        /// Restamps every contact, deleted ones included, with one shared timestamp. The loop runs
        /// over a ToList snapshot, not the live collection.
        /// </summary>
        public void UpdateAllEmergencyContactsTimestamp()
        {
            DataTimestamps.EmergencyContactsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var emergencyContact in EmergencyContacts.ToList())
            {
                emergencyContact.Timestamp = DataTimestamps.EmergencyContactsTimestamp;
            }
        }

        /// <summary>
        /// pullData sets the collection stamp to -1; otherwise it is reset to 0. The collection is
        /// cleared on the calling thread, not through the dispatcher.
        /// </summary>
        public void ClearAllEmergencyContacts(bool pullData = false)
        {
            EmergencyContacts.Clear();

            if (pullData)
            {
                DataTimestamps.EmergencyContactsTimestamp = -1;
            }
            else
            {
                DataTimestamps.EmergencyContactsTimestamp = 0;
            }

            _savingEmergencyContacts = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Random.Next excludes the upper bound, so IDs run from 1000000 to 9999998. Deleted
        /// contacts count as taken. After 10000 collisions the next random value is returned
        /// unchecked.
        /// </summary>
        public int EmergencyContactsNextID()
        {
            for (int i = 0; i < 10000; i++)
            {
                var id = Random.Next(1000000, 9999999);
                if (!EmergencyContacts.Any(x => x.ID == id))
                {
                    return id;
                }
            }

            return Random.Next(1000000, 9999999);
        }

        // PublisherReports ================
        public ObservableCollection<PublisherReport> PublisherReports
        {
            get
            {
                return _publisherReports;
            }
            set
            {
                if (_publisherReports != value)
                {
                    _publisherReports = value;
                    RaisePropertyChanged("PublisherReports");
                }
            }
        }

        /// <summary>
        /// A new list of reports not soft-deleted, rebuilt on every read.
        /// </summary>
        public List<PublisherReport> PublisherReportsList
        {
            get
            {
                return PublisherReports.Where(x => x.Deleted == false).ToList();
            }
        }

        /// <summary>
        /// Same load cycle as emergency contacts, returning (false, message) on any exception.
        /// </summary>
        public (bool Success, string Error) LoadPublisherReports(bool restoreFromBackup)
        {
            try
            {
                foreach (var publisherReport in FileReader.LoadPublisherReports(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(publisherReport.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, publisherReport);

                        _savingPublisherReports = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        // Selection state is cleared on load. PublisherReportChanged ignores
                        // IsSelected changes, so this does not count as an edit.
                        publisherReport.IsSelected = false;
                        publisherReport.PropertyChanged += _publisherReportChangedEventHandler;
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            PublisherReports.Add(publisherReport);
                        }));
                    }
                }

                RaisePropertyChanged("PublisherReports");
                RaisePropertyChanged("PublisherReportsList");

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadPublisherReports Error: " + ex);
            }
        }

        /// <summary>
        /// Upserts by ID like AddUpdateEmergencyContact. Sharing also requires publisher report
        /// sharing not to be disabled.
        /// </summary>
        public void AddUpdatePublisherReport(PublisherReport publisherReport, bool fromSharing = false)
        {
            publisherReport.PropertyChanged += _publisherReportChangedEventHandler;

            var existingPublisherReport = PublisherReports.FirstOrDefault(x => x.ID == publisherReport.ID);
            var index = PublisherReports.IndexOf(existingPublisherReport);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    PublisherReports[index] = publisherReport;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    PublisherReports.Add(publisherReport);
                }));
            }

            if (!fromSharing)
            {
                DataTimestamps.PublisherReportsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                publisherReport.Timestamp = DataTimestamps.PublisherReportsTimestamp;

                if (Congregation.CongregationSharingEnabled && !Congregation.DisablePublisherReportsSharing)
                {
                    StartSendSharedDataTimer();
                }

                // App updates are only considered for reports marked SharedInMinistry, and only
                // for people who haven't opted out of personal information in the app.
                if (CongregationApp.AppEnabled && publisherReport.SharedInMinistry)
                {
                    var person = PersonsList.FirstOrDefault(x => x.PersonID == publisherReport.PersonID);

                    if (person != null && !person.RemovePersonalInformationFromApp)
                    {
                        if (CongregationApp.AppAllowSubmitReport || CongregationApp.AppShowMyFieldServiceHistory)
                        {
                            // When the person has a DelegateID, the person in PersonsListHere with
                            // that PersonID is refreshed instead of the report's owner. If no one
                            // matches, nothing is refreshed.
                            if (person.DelegateID > 0)
                            {
                                var visitingPerson = PersonsListHere.FirstOrDefault(x => x.PersonID == person.DelegateID);
                                if (visitingPerson != null)
                                {
                                    RefreshPersonForApp(visitingPerson);
                                }
                            }
                            else
                            {
                                RefreshPersonForApp(person);
                            }
                        }


                        // The publishers list is flagged when the app shows either submit-report
                        // or view-report publisher information.
                        if (Helpers.HelperMethods.AppShowPublisherInformationSubmitReports(CongregationApp) || Helpers.HelperMethods.AppShowPublisherInformationViewReports(CongregationApp))
                        {
                            PublishersSendToApp = true;
                        }
                    }
                }
            }

            _savingPublisherReports = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, publisherReport, publisherReport.Deleted, fromSharing, false);

            RaisePropertyChanged("PublisherReports");
            RaisePropertyChanged("PublisherReportsList");
        }

        /// <summary>
        /// Repeats the local-change steps of AddUpdatePublisherReport. It does not check
        /// SharedInMinistry and does not log, but it marks the diagnostics report.
        /// </summary>
        private void PublisherReportChanged(object sender, PropertyChangedEventArgs e)
        {
            // Selection changes in the UI are skipped, so selecting a report never restamps it or
            // schedules a save.
            if (e.PropertyName == "IsSelected")
                return;

            var publisherReport = (PublisherReport)sender;

            DataTimestamps.PublisherReportsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            publisherReport.Timestamp = DataTimestamps.PublisherReportsTimestamp;

            if (Congregation.CongregationSharingEnabled && !Congregation.DisablePublisherReportsSharing)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                var person = PersonsList.FirstOrDefault(x => x.PersonID == publisherReport.PersonID);

                if (person != null && !person.RemovePersonalInformationFromApp)
                {
                    if (CongregationApp.AppAllowSubmitReport || CongregationApp.AppShowMyFieldServiceHistory)
                    {
                        if (person.DelegateID > 0)
                        {
                            var visitingPerson = PersonsListHere.FirstOrDefault(x => x.PersonID == person.DelegateID);
                            if (visitingPerson != null)
                            {
                                RefreshPersonForApp(visitingPerson);
                            }
                        }
                        else
                        {
                            RefreshPersonForApp(person);
                        }
                    }


                    if (Helpers.HelperMethods.AppShowPublisherInformationSubmitReports(CongregationApp) || Helpers.HelperMethods.AppShowPublisherInformationViewReports(CongregationApp))
                    {
                        PublishersSendToApp = true;
                    }
                }
            }

            _savingPublisherReports = true;
            StartResetSaveTimer();

            DiagnosticsReport.PublisherReports = true;
        }

        /// <summary>
        /// Soft-deletes the report with this string ID, searching a snapshot of the collection.
        /// Unlike emergency contacts, no app flags are set.
        /// </summary>
        public void DeletePublisherReport(string id)
        {
            var publisherReport = PublisherReports.ToList().FirstOrDefault(x => x.ID == id);
            if (publisherReport != null)
            {
                long deleteTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.PublisherReportsTimestamp = deleteTimestamp;

                if (Congregation.CongregationSharingEnabled && !Congregation.DisablePublisherReportsSharing)
                {
                    StartSendSharedDataTimer();
                }

                LogWriter.WriteAddUpdateDeleteDataLog(this, publisherReport, true, false, false);

                publisherReport.Delete(deleteTimestamp);

                _savingPublisherReports = true;
                StartResetSaveTimer();

                RaisePropertyChanged("PublisherReports");
                RaisePropertyChanged("PublisherReportsList");
            }
        }

        /// <summary>
        /// Walks month by month from the keep start date to the keep end date, inclusive. It adds a
        /// blank report for each month where the person has no non-deleted report on exactly that
        /// date. A report on a different day of the same month does not count. AddMonths clamps to
        /// the month's length, and later months keep the clamped day.
        /// </summary>
        public void CreateMissingPublisherReports(Person person)
        {
            var now = ProgramConstants.PUBLISHER_RECORD_KEEP_START_DATE;
            while (now <= ProgramConstants.PUBLISHER_RECORD_KEEP_END_DATE)
            {
                // The non-deleted list is rebuilt on every loop step, so reports added in earlier
                // steps are seen.
                var anyPublisherReportsForMonth = PublisherReportsList.ToList().Any(x => x.Date.Date == now.Date && x.PersonID == person.PersonID);
                if (!anyPublisherReportsForMonth)
                {
                    var publisherReport = new PublisherReport()
                    {
                        Date = now.Date,
                        ExpiryDate = Helpers.HelperMethods.GetFieldServiceReportExpiryDate(now.Date),
                        PersonID = person.PersonID,
                        AP = person.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer,
                    };
                    // Each new report goes through the local add path, so each one gets a
                    // timestamp, a save and possible sharing.
                    AddUpdatePublisherReport(publisherReport, false);
                }

                now = now.AddMonths(1);
            }
        }

        /// <summary>
        /// Unlike emergency contacts, only reports not deleted are restamped.
        /// </summary>
        public void UpdateAllPublisherReportsTimestamp()
        {
            DataTimestamps.PublisherReportsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (var publisherReport in PublisherReportsList.ToList())
            {
                publisherReport.Timestamp = DataTimestamps.PublisherReportsTimestamp;
            }
        }

        /// <summary>
        /// Same stamp rule as ClearAllEmergencyContacts: -1 when pulling data, 0 otherwise.
        /// </summary>
        public void ClearAllPublisherReports(bool pullData = false)
        {
            PublisherReports.Clear();

            if(pullData)
            { 
                DataTimestamps.PublisherReportsTimestamp = -1;
            }
            else
            {
                DataTimestamps.PublisherReportsTimestamp = 0;
            }

            _savingPublisherReports = true;
            StartResetSaveTimer();
        }

        // CLMSchedules ================
        public ObservableCollection<CLMSchedule> CLMSchedules
        {
            get
            {
                return _cLMSchedules;
            }
            set
            {
                if (_cLMSchedules != value)
                {
                    _cLMSchedules = value;
                    RaisePropertyChanged("CLMSchedules");
                }
            }
        }


        /// <summary>
        /// Schedules not soft-deleted, rebuilt on each read.
        /// </summary>
        public List<CLMSchedule> CLMSchedulesList
        {
            get
            {
                return CLMSchedules.Where(x => x.Deleted == false).ToList();
            }
        }

        /// <summary>
        /// Same load cycle as the other collections. Expired schedules are logged and dropped, and
        /// the rest are added on the dispatcher with the change handler.
        /// </summary>
        public (bool Success, string Error) LoadCLMSchedules(bool restoreFromBackup)
        {
            try
            {
                foreach (var cLMSchedule in FileReader.LoadCLMSchedules(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    if (CongregationSharingHelpers.HasDataExpired(cLMSchedule.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, cLMSchedule);

                        _savingCLMSchedules = true;
                        StartResetSaveTimer();
                    }
                    else
                    {
                        cLMSchedule.PropertyChanged += _cLMScheduleChangedEventHandler;
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            CLMSchedules.Add(cLMSchedule);
                        }));
                    }
                }


                RaisePropertyChanged("CLMSchedules");
                RaisePropertyChanged("CLMSchedulesList");

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCLMSchedules Error: " + ex);
            }
        }

        /// <summary>
        /// Upserts by ID like the other collections. fromSharing has no default here, so callers
        /// must pass it.
        /// </summary>
        public void AddUpdateCLMSchedule(CLMSchedule cLMSchedule, bool fromSharing)
        {
            cLMSchedule.PropertyChanged += _cLMScheduleChangedEventHandler;

            var existingCLMSchedule = CLMSchedules.FirstOrDefault(x => x.ID == cLMSchedule.ID);
            var index = CLMSchedules.IndexOf(existingCLMSchedule);
            if (index != -1)
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    CLMSchedules[index] = cLMSchedule;
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    CLMSchedules.Add(cLMSchedule);
                }));
            }

            if (!fromSharing)
            {
                DataTimestamps.CLMSchedulesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                cLMSchedule.Timestamp = DataTimestamps.CLMSchedulesTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // While IsLoadingCLMSchedules is set, no schedule is queued for the app.
                if (CongregationApp.AppEnabled && !IsLoadingCLMSchedules)
                {
                    // Skip the schedules with no meeting data, or draft schedule
                    if (cLMSchedule.HasMeetingData == true && cLMSchedule.Draft == false)
                    {
                        // Skip the schedules more than one week ago
                        if (cLMSchedule.Date >= DateTime.Now.AddDays(-6))
                        {
                            // Skip the schedules more than ... months in the future
                            if (cLMSchedule.Date <= DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE))
                            {
                                // Only add date if doesn't already exist
                                if (!MidweekMeetingScheduleAssignmentsSendToAppDates.Contains((cLMSchedule.Date, cLMSchedule.LanguageGroupID)))
                                {
                                    // Queued by date and language group, so the same date in two
                                    // language groups gives two entries. Existing pairs are not
                                    // added again.
                                    MidweekMeetingScheduleAssignmentsSendToAppDates.Add((cLMSchedule.Date, cLMSchedule.LanguageGroupID));
                                }
                            }
                        }
                    }
                }
            }

            // Saving is scheduled whether the schedule came from sharing or a local change.
            _savingCLMSchedules = true;
            StartResetSaveTimer();

            LogWriter.WriteAddUpdateDeleteDataLog(this, cLMSchedule, cLMSchedule.Deleted, fromSharing, false);


            // Both the collection and the filtered list are re-announced so bindings to either
            // refresh.
            RaisePropertyChanged("CLMSchedules");
            RaisePropertyChanged("CLMSchedulesList");
        }
    }
}
