/*
 * Keeps the literature request and person collections of the shared data object in step with the
 * UI, with saving and with outgoing sharing. Adds, updates and deletes run on the WPF dispatcher,
 * stamp the section timestamp with the current UTC time, set a per-section saving flag and restart
 * the reset-save timer, and start the shared-data timer when congregation sharing is on. Changes
 * that arrive from sharing keep their incoming timestamps and trigger no resend. Many read-only
 * person lists are rebuilt on every get from Persons, so callers receive fresh snapshots.
 * PersonChanged reacts to single property edits by cleaning up related records and marking persons
 * for the app.
 */
using CsvHelper;
using Google.Cloud.Firestore;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.Win32;
using MicroMvvm;
using Newtonsoft.Json;
using Spire.Doc;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows;


namespace JW_Scheduler.Models
{
    /// <summary>
    /// Provides data storage and logic handling for all other programs 
    /// </summary>
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region Class LiteratureRequests

        /// <summary>
        /// Inserts or replaces a request by ID; fromSharing marks a change received from sharing,
        /// which keeps its own timestamp and is not sent back out.
        /// </summary>
        public void AddUpdateLiteratureRequest(LiteratureRequest literatureRequest, bool fromSharing)
        {
            // The handler is attached before the item enters the collection, so later property
            // edits on this instance go through LiteratureRequestChanged.
            literatureRequest.PropertyChanged += _literatureRequestChangedEventHandler;

            // FirstOrDefault gives null when no request has this ID, and IndexOf then returns -1,
            // which selects the add branch below.
            var originalLiteratureRequest = LiteratureRequests.FirstOrDefault(x => x.ID == literatureRequest.ID);
            var index = LiteratureRequests.IndexOf(originalLiteratureRequest);

            if (index != -1)
            {
                // Updates the item in the property and collection
                Application.Current.Dispatcher.Invoke(delegate
                {
                    LiteratureRequests[index] = literatureRequest;
                });
            }
            else
            {
                // Add new item to the collection
                Application.Current.Dispatcher.Invoke(delegate
                {
                    LiteratureRequests.Add(literatureRequest);
                });
            }

            // Locally made changes get a new section timestamp and start the sharing timer; shared
            // ones skip this so their timestamp stays unchanged.
            if (!fromSharing)
            {
                // The timestamp is the UTC time written as a 14-digit number from year down to
                // second, so a later time always compares larger, and two changes in the same
                // second get equal values.
                DataTimestamps.LiteratureRequestsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                literatureRequest.Timestamp = DataTimestamps.LiteratureRequestsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            // The saving flag names this section for the pending save, and the timer restarts on
            // every change, so a quick series of edits can share one save.
            _savingLiteratureRequests = true;
            StartResetSaveTimer();

            // The item's own Deleted flag is logged, so replacing it with an already deleted
            // request is recorded as a deletion.
            LogWriter.WriteAddUpdateDeleteDataLog(this, literatureRequest, literatureRequest.Deleted, fromSharing, false);

            // Both the collection and its derived list are raised so bindings to either refresh.
            RaisePropertyChanged("LiteratureRequests");
            RaisePropertyChanged("LiteratureRequestsList");
        }

        /// <summary>
        /// Runs for every property change on an attached request and treats each one as a local
        /// edit: new timestamp, sharing timer, save.
        /// </summary>
        private void LiteratureRequestChanged(object sender, PropertyChangedEventArgs e)
        {
            var literatureRequest = (LiteratureRequest)sender;

            // Section and item get the same value, which keeps the item no newer than the section.
            DataTimestamps.LiteratureRequestsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            literatureRequest.Timestamp = DataTimestamps.LiteratureRequestsTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            _savingLiteratureRequests = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Soft delete: the request stays in LiteratureRequests and is only marked as deleted with
        /// the new timestamp, so the deletion can be saved and shared. An unknown ID does nothing.
        /// </summary>
        public void DeleteLiteratureRequest(int id)
        {
            var literatureRequest = LiteratureRequests.FirstOrDefault(x => x.ID == id);

            if (literatureRequest != null)
            {
                // One value is computed once and used for both the section and the item, so the
                // two match exactly.
                long newUpdateTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.LiteratureRequestsTimestamp = newUpdateTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }

                // Logged before Delete is called, with the deleted flag passed as true explicitly
                // instead of read from the item.
                LogWriter.WriteAddUpdateDeleteDataLog(this, literatureRequest, true, false, false);

                literatureRequest.Delete(newUpdateTimestamp);

                _savingLiteratureRequests = true;
                StartResetSaveTimer();

                RaisePropertyChanged("LiteratureRequests");
                RaisePropertyChanged("LiteratureRequestsList");
            }
        }

        /// <summary>
        /// Tries up to 10000 random 7-digit IDs and returns the first one not used by any request,
        /// deleted ones included.
        /// </summary>
        public int LiteratureRequestsNextID()
        {
            for (int i = 0; i < 10000; i++)
            {
                // Random.Next excludes the upper bound, so IDs range from 1000000 to 9999998.
                int genID = Random.Next(1000000, 9999999);
                if (!LiteratureRequests.Any(x => x.ID == genID))
                {
                    return genID;
                }
            }

            // After 10000 collisions, one more random ID is returned without comparing it to the
            // existing IDs.
            return Random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Gives every request, deleted ones included, the same fresh section timestamp.
        /// </summary>
        public void UpdateAllLiteratureRequestsTimestamp()
        {
            DataTimestamps.LiteratureRequestsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

            // The loop runs over a copy, so a property change that touches LiteratureRequests
            // during the loop cannot break the enumeration.
            var literatureRequests = LiteratureRequests.ToList();
            foreach (var literatureRequest in literatureRequests)
            {
                literatureRequest.Timestamp = DataTimestamps.LiteratureRequestsTimestamp;
            }
        }

        /// <summary>
        /// Empties the collection and resets the section timestamp to -1 when pullData is true,
        /// otherwise to 0, then schedules a save.
        /// </summary>
        public void ClearAllLiteratureRequests(bool pullData = false)
        {
            LiteratureRequests.Clear();
            if (pullData)
            {
                DataTimestamps.LiteratureRequestsTimestamp = -1;
            }
            else
            {
                DataTimestamps.LiteratureRequestsTimestamp = 0;
            }

            _savingLiteratureRequests = true;
            StartResetSaveTimer();
        }

        #endregion

        #region Class Persons

        /// <summary>
        /// Person collection; Is raised with the list of all persons that were loaded
        /// </summary>
        public ObservableCollection<Person> Persons { get { return _persons; } set { if (_persons != value) { _persons = value; RaisePropertyChanged("Persons"); RaisePropertyChanged("PersonsList"); } } }

        /// <summary>
        /// List of all persons that belong to the current user's congregation (editable)
        /// </summary>
        public List<Person> PersonsList
        {
            // Built anew on each get from Persons, without deleted persons; the other person lists
            // filter this one further.
            get
            {
                // The sort key follows the name display setting, so the list order matches how
                // names are shown.
                if (!Settings.DisplayLastNameFirstName)
                {
                    return Persons.Where(x => x.Deleted == false).OrderBy(x => x.FullName).ToList();
                }

                return Persons.Where(x => x.Deleted == false).OrderBy(x => x.FullNameReverse).ToList();
            }
        }

        /// <summary>
        /// All persons here
        /// </summary>
        public List<Person> PersonsListHere
        {
            get
            {
                // Drops persons marked Moved or Removed; Active and Privilege are not checked
                // here.
                return PersonsList.Where(x => x.Moved == false && x.Removed == false).ToList();
            }
        }


        /// <summary>
        /// ELDERS ONLY, EXCLUDING MOVED and PERSONS WITHOUT EMAIL
        /// </summary>
        public List<Person> PersonsListEldersWithEmail
        {
            get
            {
                // Only Moved is excluded here, not Removed, and an Email of exactly "" counts as
                // missing.
                return PersonsList.Where(x => x.Moved == false && x.Privilege == Privilege.E && x.Email != "").ToList();
            }
        }

        /// <summary>
        /// EXCLUDING MOVED, REMOVED, DOES_NOT_REPORT and PUBLISHERS WITHOUT A PRIVILEGE
        /// </summary>
        public List<Person> PersonsListReportHere
        {
            get
            {
                // Privilege.No drops persons without a privilege, and DoesNotReportHere drops
                // those who report elsewhere.
                return PersonsList.Where(x => x.Moved == false && x.DoesNotReportHere == false && x.Privilege != Privilege.No && x.Removed == false).ToList();
            }
        }

        /// <summary>
        /// These are persons that are active and should be shown
        /// </summary>
        public List<Person> PersonsListActive
        {
            get
            {
                // The base set for assignable persons: present, Active and with a privilege other
                // than Privilege.No.
                return PersonsList.Where(x => x.Moved == false && x.Removed == false && x.Active == true && x.Privilege != Privilege.No).ToList();
            }
        }

        /// <summary>
        /// These are persons that are active and should be shown and are brothers 
        /// </summary>
        public List<Person> PersonsListBrothers
        {
            get
            {
                // Males who are E, MS or PUB among active persons; any other Privilege value is
                // left out.
                return PersonsListActive.Where(x => x.Gender == Gender.Male && (x.Privilege == Privilege.E || x.Privilege == Privilege.MS || x.Privilege == Privilege.PUB)).ToList();
            }
        }

        public List<Person> PersonsListAppointed
        {
            get
            {
                // Elders come from the active list, while MS come from PersonsListHere and so may
                // be inactive; elders are listed before MS.
                return PersonsListActive.Where(x => x.Privilege == Privilege.E).Concat(PersonsListHere.Where(x => x.Privilege == Privilege.MS)).ToList();
            }
        }

        public List<Person> PersonListByAppointed
        {
            get
            {
                // Groups by privilege in the order E, MS, PUB; only elders must be active, and
                // within each group the PersonsList name order holds.
                return PersonsListActive.Where(x => x.Privilege == Privilege.E)
                    .Concat(PersonsListHere.Where(x => x.Privilege == Privilege.MS))
                    .Concat(PersonsListHere.Where(x => x.Privilege == Privilege.PUB))
                    .ToList();
            }
        }

        public List<Person> PersonListAssignTerritory
        {
            get
            {
                // Placeholder persons with negative IDs are added for picking: -1 labelled None at
                // the top and -2 labelled Circuit Overseer at the end. They are new objects on
                // each get and never enter Persons.
                return PersonsListActive.Prepend(new Person { PersonID = -1, FirstName = ProgramUI.None })
                    .Append(new Person { PersonID = -2, FirstName = ProgramUI.CircuitOverseer })
                    .ToList();
            }
        }

        public List<Person> PersonListFieldServiceConductors
        {
            get
            {
                // Uses the same -2 Circuit Overseer placeholder as the territory list, so the same
                // ID stands for that choice in both.
                return PersonsListHere.Where(x => x.UseForConductFSGroups)
                    .Append(new Person { PersonID = -2, FirstName = ProgramUI.CircuitOverseer })
                    .ToList();
            }
        }

        public List<Person> PersonListFieldServiceCustomAssignment
        {
            get
            {
                return PersonsListHere.Where(x => x.UseForCustomFS)
                    .ToList();
            }
        }

        public List<Person> PersonsListPublicWitnessing
        {
            get
            {
                // Adds placeholders -6 Not Available and -2 Circuit Overseer, both flagged as key
                // persons so they also pass any key-person filter.
                return PersonsListHere.Where(x => x.Privilege != Privilege.No && x.UseForPublicWitnessing)
                    .Append(new Person { PersonID = -6, FirstName = ProgramUI.NotAvailable, UseForPublicWitnessingKeyPerson = true })
                    .Append(new Person { PersonID = -2, FirstName = ProgramUI.CircuitOverseer, UseForPublicWitnessingKeyPerson = true })
                    .ToList();
            }
        }

        public List<Person> PersonsListMaintenance
        {
            get
            {
                return PersonsListHere.Where(x => x.UseForMaintenance)
                    .ToList();
            }
        }

        public List<Person> PersonsListApp
        {
            get
            {
                return PersonsListHere.Where(x => x.IsAppPerson)
                    .ToList();
            }
        }

        public List<Person> PersonsListAppWithCO
        {
            get
            {
                // The -2 Circuit Overseer entry carries the congregation's app CO PIN, so it can
                // stand for the overseer on the app.
                return PersonsListApp.Prepend(new Person { PersonID = -2, FirstName = "CO", DisplayName = ProgramUI.CircuitOverseer, AppPIN = CongregationApp.AppCOPIN }).ToList();
            }
        }

        public List<Person> AwayPublicSpeakersList
        {
            get
            {
                // Persons with a blank reversed full name are left out even when they are marked
                // for away talks.
                return PersonsListHere.Where(x => string.IsNullOrWhiteSpace(x.FullNameReverse) == false && x.UseForPublicTalksAway == true).ToList();
            }
        }

        public List<Person> AwayPublicSpeakersListWithPending
        {
            get
            {
                // The -5 Pending entry gets the current congregation ID, so it passes filters that
                // match speakers by congregation.
                return AwayPublicSpeakersList.Prepend(new Person { CongregationID = Congregation.ID, PersonID = -5, FirstName = ProgramUI.Pending.ToUpper() }).ToList(); // ADD TO TOP OF PERSONS LIST TO SELECT WHEN TALK IS PENDING
            }
        }

        /// <summary>
        /// List of all persons that are shown in persons tab independendce of active state, etc.(before search text is applied)
        /// </summary>
        public List<Person> PersonsEveryoneFilteredBySearch
        {
            get
            {
                // With no search text the base list itself is returned unfiltered.
                if (PersonSearchText == "")
                {
                    return PersonsList;
                }

                // Matching ignores case by upper-casing both sides; a search of "12" also matches
                // PersonID 1234 because the ID is compared as its digits. A blank DisplayName is
                // skipped rather than matched.
                return PersonsList.Where(x => (string.IsNullOrWhiteSpace(x.DisplayName) == false && x.DisplayName.ToUpper().Contains(PersonSearchText.ToUpper())) || x.FirstName.ToUpper().Contains(PersonSearchText.ToUpper()) || x.LastName.ToUpper().Contains(PersonSearchText.ToUpper()) || x.PersonID.ToString().Contains(PersonSearchText.ToUpper()) ).ToList();
            }
        }

        /// <summary>
        /// List of all persons that are shown in persons tab on right side (before search text is applied)
        /// </summary>
        public List<Person> PersonsFilteredBySearch
        {
            get
            {
                if (PersonSearchText == "")
                {
                    return PersonsListHere;
                }

                return PersonsListHere.Where(x => (string.IsNullOrWhiteSpace(x.DisplayName) == false && x.DisplayName.ToUpper().Contains(PersonSearchText.ToUpper())) || x.FirstName.ToUpper().Contains(PersonSearchText.ToUpper()) || x.LastName.ToUpper().Contains(PersonSearchText.ToUpper()) || x.PersonID.ToString().Contains(PersonSearchText.ToUpper())).ToList();
            }
        }

        /// <summary>
        /// List of all persons that are shown in persons assign person list (before search text is applied)
        /// </summary>
        public List<Person> PersonsAssignFilteredBySearch
        {
            get
            {
                if (PersonSearchText == "")
                {
                    return PersonsAssignFilter;
                }

                // Unlike the two searches above, DisplayName is read here without a blank check.
                return PersonsAssignFilter.Where(x => x.DisplayName.ToUpper().Contains(PersonSearchText.ToUpper()) || x.FirstName.ToUpper().Contains(PersonSearchText.ToUpper()) || x.LastName.ToUpper().Contains(PersonSearchText.ToUpper()) || x.PersonID.ToString().Contains(PersonSearchText.ToUpper())).ToList();
            }
        }

        /// <summary>
        /// List of all persons that are currently selected in the persons tab
        /// </summary>
        public List<Person> SelectedPersons
        {
            get
            {
                // Taken from PersonsList, so deleted persons never count as selected even if their
                // IsSelected flag is set.
                return PersonsList.Where(x => x.IsSelected).ToList();
            }
        }

        /// <summary>
        /// Get the total count of persons that matches what is shown here
        /// </summary>
        public int PersonsCount => PersonsListHere.Count;

        /// <summary>
        /// Re-load persons from file to restore the original data
        /// </summary>

        public (bool, string) LoadPersons(bool restoreFromBackup)
        {
            // Any exception during loading is caught and returned as false with its text instead
            // of being thrown.
            try
            {
                // Loaded persons are appended to the existing Persons collection; it is not
                // cleared first.
                foreach (var person in FileReader.LoadPersons(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup))
                {
                    // For persons neither moved nor deleted, an expiry date later than the mobile
                    // minimum date is reset to DateTime.MinValue, so the expiry check below cannot
                    // drop them.
                    if (person.Moved == false && person.Deleted == false)
                    {
                        // Clear ExpiredDate for non-mobile persons.
                        if (person.ExpiryDate.Date > ProgramConstants.MOBILE_MINIMUM_DATE)
                        {
                            person.ExpiryDate = DateTime.MinValue;
                        }
                    }

                    // Expired persons are logged and left out of Persons, and the persons save is
                    // flagged so the stored data can be written without them.
                    if (CongregationSharingHelpers.HasDataExpired(person.ExpiryDate))
                    {
                        LogWriter.WriteExpiredDataLog(this, person);
                        _savingPersons = true;
                        StartResetSaveTimer();
                        continue;
                    }

                    // Selection is not kept across loads, and the change handler is attached
                    // before the person becomes visible in the collection.
                    person.IsSelected = false;
                    person.PropertyChanged += _personChangedEventHandler;

                    // Each person is added through the dispatcher, one call per person.
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        Persons.Add(person);
                    });
                }

                // Notifications are raised once after the loop rather than per person.
                RaisePropertyChanged("Persons");
                RaisePropertyChanged("PersonsList");

                RaisePropertyChanged("PersonsFilter");
                RaisePropertyChanged("PersonsFamilyFilter");

                return (true, "");
            }
            catch (Exception e)
            {
                // The message includes the whole exception text, stack trace included, after a
                // fixed prefix.
                return (false, "LoadPersons Error: " + e);
            }
        }

        /// <summary>
        /// Inserts or replaces a person matched on ID, then refreshes every person list that
        /// bindings use.
        /// </summary>
        public void AddUpdatePerson(Person person, bool fromSharing = false)
        {
            person.PropertyChanged += _personChangedEventHandler;

            // An ID with no match gives null, IndexOf gives -1, and the person is added instead of
            // replaced.
            var originalPerson = Persons.FirstOrDefault(x => x.ID == person.ID);
            var index = Persons.IndexOf(originalPerson);

            if (index != -1)
            {
                // Updates the item in the property and collection
                Application.Current.Dispatcher.Invoke(delegate
                {
                    Persons[index] = person;
                });
            }
            else
            {
                // Add new item to the collection
                Application.Current.Dispatcher.Invoke(delegate
                {
                    Persons.Add(person);
                });
            }

            // Only local changes create missing publisher reports, get a new timestamp and start
            // sharing; persons from sharing keep their incoming timestamp.
            if (!fromSharing)
            {
                // Create a Publisher Report if it doesn't exists for the Publisher
                CreateMissingPublisherReports(person);

                // Section and person share one value, so the person's timestamp equals the
                // section's latest.
                DataTimestamps.PersonsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                person.Timestamp = DataTimestamps.PersonsTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            // Save is scheduled for both local and shared changes, so persons received from
            // sharing are also stored.
            _savingPersons = true;
            StartResetSaveTimer();

            // Log in the SharingLog
            LogWriter.WriteAddUpdateDeleteDataLog(this, person, person.Deleted, fromSharing, false);

            // Derived lists are computed on each get, so they show the change only once their
            // names are raised here.
            RaisePropertyChanged("Persons");
            RaisePropertyChanged("PersonsList");

            RaisePropertyChanged("PersonsFilter");
            RaisePropertyChanged("PersonsAssignFilteredBySearch");
            RaisePropertyChanged("PersonsListHere");
            RaisePropertyChanged("PersonsListReportHere");

            RaisePropertyChanged("PersonsFamilyFilter");
            RaisePropertyChanged("PersonsCount");
        }

        /// <summary>
        /// Called when a standard property on a person is changed (from Persons Tab)
        /// </summary>
        private void PersonChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handles one property edit on an attached person; the property name decides which
            // cleanup and app flags apply.
            Person person = (Person)sender;
            // Selection changes only refresh SelectedPersons and return early, so they set no
            // timestamp and do not save or share.
            if (e.PropertyName == "IsSelected")
            {
                RaisePropertyChanged("SelectedPersons"); // important to refresh the currently selected persons list here for certain bindings to stuff and one work around is to just refresh it on this event handler
                return;
            }

            if (e.PropertyName == "FamilyName")
            {
                RaisePropertyChanged("Families");
            }

            // Every other property edit counts as a local change and restamps the section and the
            // person.
            DataTimestamps.PersonsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            person.Timestamp = DataTimestamps.PersonsTimestamp;

            // When a person is marked as moved, their future-facing records are removed:
            // unavailable periods, CLM assignments, assignments, duties and any family they head.
            if (e.PropertyName == "Moved" && person.Moved)
            {
                // Delete all unavailable periods, CLM assignments, assignments and duties
                foreach (var unavailablePeriod in UnavailablePeriodsList.Where(x => x.PersonID == person.ID).ToList())
                {
                    // Unavailable periods are matched on person.ID, while the lists below match on
                    // person.PersonID.
                    DeleteUnavailablePeriod(unavailablePeriod.ID);
                }

                // Each source list is copied with ToList before deleting, so the deletes cannot
                // change the sequence being looped over.
                foreach (var clmAssign in CLMAssignmentsList.Where(x => x.PersonID == person.PersonID).ToList())
                {
                    DeleteCLMAssignment(clmAssign.ID);
                }

                // Past local public talks are kept out of this deletion; they are turned into
                // name-only records further down.
                foreach (var assignment in AssignmentsList.Where(x => x.PersonID == person.PersonID && (x.Type != AssignmentTypes.LocalPublicTalk || x.Date >= DateTime.Now)).ToList())
                {
                    DeleteAssignment(assignment.ID);
                }

                foreach (var duty in DutiesList.Where(x => x.UserID == person.PersonID).ToList())
                {
                    DeleteDuty(duty.ID);
                }

                // A moved family head loses the family record, and every member still linked to it
                // is unlinked by setting FamilyID to 0.
                if (person.FamilyHead)
                {
                    if (FamiliesList.Any(x => x.ID > 0 && x.FamilyHeadID == person.FamilyID)) // people never seem to get a negative family
                    {
                        DeleteFamily(person.FamilyID);
                    }

                    // FamilyID 0 or below is never matched, so persons without a family stay
                    // untouched.
                    foreach (var p in PersonsList.Where(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID))
                    {
                        p.FamilyID = 0;
                    }
                }

                // set name ONLY meeting assignments
                foreach (var assignment in AssignmentsList.Where(x => x.PersonID == person.PersonID && x.Type == AssignmentTypes.LocalPublicTalk && x.Date < DateTime.Now))
                {
                    // Past local talks keep the speaker only as text: the person link and speaker
                    // congregation are cleared, and the display name and this congregation's name
                    // are written into the visiting speaker fields.
                    assignment.PersonID = 0;
                    assignment.PublicSpeakerCongregationID = "";
                    assignment.VisitingSpeakerName = person.DisplayName;
                    assignment.VisitingCongregationName = Congregation.Name;
                }
            }

            // Turning off a talk role deletes only that person's talks of that type dated after
            // now; past talks stay.
            if (e.PropertyName == "UseForPublicTalksLocal" && person.UseForPublicTalksLocal == false)
            {
                foreach (var assignment in AssignmentsList.Where(x => x.PersonID == person.PersonID && x.Type == AssignmentTypes.LocalPublicTalk && x.Date > DateTime.Now).ToList())
                {
                    DeleteAssignment(assignment.ID);
                }
            }
            else if (e.PropertyName == "UseForPublicTalksAway" && person.UseForPublicTalksAway == false)
            {
                foreach (var assignment in AssignmentsList.Where(x => x.PersonID == person.PersonID && x.Type == AssignmentTypes.AwayPublicTalk && x.Date > DateTime.Now).ToList())
                {
                    DeleteAssignment(assignment.ID);
                }
            }

            // Any edit starts the sharing timer; a name or email change also queues the shared
            // persons list, but only when this person is in SharedPersons, on whichever sharing
            // connector the setting selects.
            if (Congregation.CongregationSharingEnabled && person != null)
            {
                StartSendSharedDataTimer();

                if (e.PropertyName == "FirstName" || e.PropertyName == "Email")
                {
                    // Check if person is on AO SharedPersons;
                    if (SharedPersons.Any(x => x.ID == person.PersonID))
                    {
                        if (Settings.IsNewSharingServer)
                        {
                            SharingConnector1.SendSharedPersons = true;
                        }
                        else
                        {
                            SharingConnector.SendSharedPersons = true;
                        }
                    }                   
                }                
            }

            // The app branches only set flags (SendToApp, PublishersSendToApp) for a later send;
            // no data is sent here.
            if (CongregationApp.AppEnabled)
            {
                // These changes can take a person off the app, so a person who is no longer an app
                // person is still flagged once, so the app can learn of the change.
                if (e.PropertyName == "DisableAppAccess" || e.PropertyName == "RemovePersonalInformationFromApp" || 
                    e.PropertyName == "Moved" || e.PropertyName == "Removed")
                {
                    if (!person.IsAppPerson)
                    {
                        person.SendToApp = true;
                    }
                }

                // For app persons the property name is checked against fixed lists; a matching
                // name flags the person again.
                if (person.IsAppPerson)
                {
                    // Common
                    if (e.PropertyName == "FirstName" || e.PropertyName == "DisplayName" || e.PropertyName == "appPIN" || 
                        e.PropertyName == "Privilege" || e.PropertyName == "PioneerStatus" || e.PropertyName == "InfirmRP" || 
                        e.PropertyName == "DateOfRP" || e.PropertyName == "CLMStudent" || e.PropertyName == "FamilyID" || 
                        e.PropertyName == "GroupResponsibility" || e.PropertyName == "UseForPublicWitnessing" || 
                        e.PropertyName == "UseForPublicWitnessingKeyPerson" || e.PropertyName == "DoesNotReportHere")
                    {
                        person.SendToApp = true;
                    }

                    // My Contact Information
                    if (CongregationApp.AppShowMyContactInformation)
                    {
                        if (e.PropertyName == "LastName" || e.PropertyName == "MiddleName" || e.PropertyName == "Suffix" || e.PropertyName == "Address" || 
                            e.PropertyName == "PhoneHome" || e.PropertyName == "PhoneMobile" || e.PropertyName == "PhoneWork" || e.PropertyName == "LinkAddressToFamily" || 
                            e.PropertyName == "Email" || e.PropertyName == "DOB" || e.PropertyName == "DateOfBaptism" || e.PropertyName == "FamilyHead")
                        {
                            person.SendToApp = true;
                        }
                    }

                    // A field service group change also flags duties assigned to this person and
                    // duties assigned to their new group, so the app shows up-to-date assignee
                    // names.
                    if (e.PropertyName == "FieldServiceGroupID")
                    {
                        person.SendToApp = true;

                        // Find all Duties and add to send queue to make sure the Assigned to person Name is uptodate on the App.
                        foreach (var duty in DutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.Person && x.UserID == person.PersonID).ToList())
                        {
                            duty.SendToApp = true;
                        }

                        // The group is matched through UserID holding the group's ID when AssignTo
                        // is FieldServiceGroup.
                        foreach (var duty in DutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.FieldServiceGroup && x.UserID == person.FieldServiceGroupID).ToList())
                        {
                            duty.SendToApp = true;
                        }
                    }
                }

                // Publisher Information (list of all person names)
                if (person.RemovePersonalInformationFromApp == false)
                {
                    // The publisher lists are sent as a whole, so these edits set the shared
                    // PublishersSendToApp flag rather than a per-person flag. Persons who removed
                    // their personal information from the app never set it.
                    if (CongregationApp.AppShowPublisherInformation)
                    {
                        if (e.PropertyName == "DisplayName" || e.PropertyName == "LastName" || e.PropertyName == "FieldServiceGroupID" || e.PropertyName == "GroupResponsibility" || e.PropertyName == "Active" || e.PropertyName == "RemovePersonalInformationFromApp")
                        {
                            PublishersSendToApp = true;
                        }
                    }

                    // Publisher Information (Contact Information)
                    if (HelperMethods.AppShowPublisherInformationContactInformation(CongregationApp))
                    {
                        if (e.PropertyName == "LastName" || e.PropertyName == "MiddleName" || e.PropertyName == "Suffix" || e.PropertyName == "Address" || e.PropertyName == "PhoneHome" ||
                            e.PropertyName == "LinkAddressToFamily" || e.PropertyName == "PhoneMobile" || e.PropertyName == "PhoneWork" || e.PropertyName == "Email" || e.PropertyName == "DOB" ||
                            e.PropertyName == "DateOfBaptism" || e.PropertyName == "FamilyHead")
                        {
                            PublishersSendToApp = true;
                        }
                    }

                    // Publisher Information (Spiritual Information)
                    if (HelperMethods.AppShowPublisherInformationSpiritualInformation(CongregationApp))
                    {
                        if (e.PropertyName == "DOB" || e.PropertyName == "DateOfBaptism" || e.PropertyName == "DateOfRP" || e.PropertyName == "DateOfPrivilege" ||
                            e.PropertyName == "DateOfPioneerSchool" || e.PropertyName == "DateLastVisited" || e.PropertyName == "Privilege" ||
                            e.PropertyName == "PioneerStatus" || e.PropertyName == "NotesSpiritual")
                        {
                            PublishersSendToApp = true;
                        }
                    }

                    // Additional checks for new toggles
                    if (CongregationApp.AppAllowSubmitMeetingAttendanceDuty)
                    {
                        // Duty role toggles flag the person only when the app accepts meeting
                        // attendance submitted through duties; IsAppPerson is not checked here.
                        if (e.PropertyName == "UseForDuty1" || e.PropertyName == "UseForDuty2" || e.PropertyName == "UseForDuty3" ||
                            e.PropertyName == "UseForDuty4" || e.PropertyName == "UseForDuty5" || e.PropertyName == "UseForDuty6" ||
                            e.PropertyName == "UseForDuty7" || e.PropertyName == "UseForDuty8" || e.PropertyName == "UseForDuty9"
                            )
                        {
                            person.SendToApp = true;
                        }
                    }
                }
            }


            // Public speaker data is queued only when speaker sharing is on, the user can edit
            // public talks and the person gives away talks.
            if (CongregationSchedule.PublicSpeakerSharingEnabled && UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit)
            {
                if (person.UseForPublicTalksAway)
                {
                    StartSendPublicSpeakerSharingDataTimer();
                }
            }

            // Every edit that reaches this point schedules a save of the persons section.
            _savingPersons = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Set Person SendToApp after one of his settings was changed
        /// </summary>
        public void RefreshPersonForApp(Person person)
        {
            // A null person, a person who removed their personal information from the app, or one
            // with an empty first name is not flagged.
            if (person != null)
            {
                if (person.RemovePersonalInformationFromApp == false)
                {
                    if (person.FirstName != "")
                    {
                        person.SendToApp = true;
                    }
                }
            }
        }

        #endregion

    }
}
