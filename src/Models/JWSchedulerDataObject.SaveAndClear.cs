/*
 * Persists the scheduler's in-memory data to disk and wipes it. Each data set has a private
 * _saving flag, and SaveNow walks those flags in a fixed order. For each flag that is set, it
 * clears the flag, takes a list snapshot of the collection (single objects are passed as they are)
 * and hands it to the matching FileWriter method on a thread-pool thread, one write after another.
 * SaveAllDataNow only raises a batch of flags and moves _saveDataCounter, so the writing itself
 * waits for the next SaveNow. ClearCurrentDataAsync empties the bound collections on the UI
 * dispatcher, resets the timestamps and, when asked, marks the emptied data for saving.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ThinkGeo.Core;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Holds all of the data associated with the PRILARIX Scheduler
    /// Supports data binding for easy use with the UI
    /// </summary>
    public partial class JWSchedulerDataObject : ObservableObject
    {
        /// <summary>
        /// A single shared Random instance, created once for the whole type and exposed publicly,
        /// so other code can draw from it instead of making its own generator.
        /// </summary>
        public static readonly Random Random = new Random();

        /// <summary>
        /// Writes only the data sets whose flags are set, awaiting each write before starting the
        /// next, so no two FileWriter calls from this method overlap. The method always returns
        /// true when it finishes. If a write throws, the exception surfaces at its await, and the
        /// blocks after it do not run. Their flags stay set for a later call, while the flag of the
        /// block that failed has already been cleared.
        /// </summary>
        public async Task<bool> SaveNow()
        {
            //Update the sumamry
            CreateAppDataToSendSummary();

            // Each block clears its flag before writing rather than after. If the flag is raised
            // again while the write is running, it stays raised and the data is written on the
            // next call. Clearing after the write would wipe out that newer request.
            if (_savingCongregation)
            {
                _savingCongregation = false;
                // Congregation is passed as the object itself, not a copy. The background write
                // reads whatever state it holds at the moment FileWriter serialises it.
                await Task.Run(() => FileWriter.WriteCongregation(Congregation));
            }
            if (_savingCongregationApp)
            {
                _savingCongregationApp = false;
                await Task.Run(() => FileWriter.WriteCongregationApp(CongregationApp));
            }
            if (_savingCongregationSchedule)
            {
                _savingCongregationSchedule = false;
                await Task.Run(() => FileWriter.WriteCongregationSchedule(CongregationSchedule));
            }
            if (_savingCongregationTerritory)
            {
                _savingCongregationTerritory = false;
                await Task.Run(() => FileWriter.WriteCongregationTerritory(CongregationTerritory));
            }
            if (_savingCongregationEvents)
            {
                _savingCongregationEvents = false;
                // The snapshot is taken here, on the calling thread, before Task.Run starts. The
                // background writer then enumerates a plain list rather than the live
                // ObservableCollection, which would throw if it were changed during enumeration.
                // The same pattern repeats in every collection block below.
                var congregationEventsToWrite = CongregationEvents.ToList();
                await Task.Run(() => FileWriter.WriteCongregationEvents(congregationEventsToWrite));
            }
            if (_savingCongregationAnnouncements)
            {
                _savingCongregationAnnouncements = false;
                var congregationAnnouncementsToWrite = CongregationAnnouncements.ToList();
                await Task.Run(() => FileWriter.WriteCongregationAnnouncements(congregationAnnouncementsToWrite));
            }
            if (_savingCongregationDocuments)
            {
                _savingCongregationDocuments = false;
                var congregationDocumentsToWrite = CongregationDocuments.ToList();
                await Task.Run(() => FileWriter.WriteCongregationDocuments(congregationDocumentsToWrite));
            }
            if (_savingCongregationFieldServiceReports)
            {
                _savingCongregationFieldServiceReports = false;
                var congregationFieldServiceReportsToWrite = CongregationFieldServiceReports.ToList();
                await Task.Run(() => FileWriter.WriteCongregationFieldServiceReports(congregationFieldServiceReportsToWrite));
            }
            if (_savingFieldServiceGroups)
            {
                _savingFieldServiceGroups = false;
                var fieldServiceGroupsToWrite = FieldServiceGroups.ToList();
                await Task.Run(() => FileWriter.WriteFieldServiceGroups(fieldServiceGroupsToWrite));
            }
            if (_savingOtherGroups)
            {
                _savingOtherGroups = false;
                var otherGroupsToWrite = OtherGroups.ToList();
                await Task.Run(() => FileWriter.WriteOtherGroups(otherGroupsToWrite));
            }
            if (_savingCircuits)
            {
                _savingCircuits = false;
                var circuitsToWrite = Circuits.ToList();
                await Task.Run(() => FileWriter.WriteCircuits(circuitsToWrite));
            }
            if (_savingPublicSpeakerCongregations)
            {
                _savingPublicSpeakerCongregations = false;
                var publicSpeakerCongregationsToWrite = PublicSpeakerCongregations.ToList();
                await Task.Run(() => FileWriter.WritePublicSpeakerCongregations(publicSpeakerCongregationsToWrite));
            }
            if (_savingPublicSpeakers)
            {
                _savingPublicSpeakers = false;
                var publicSpeakersToWrite = PublicSpeakers.ToList();
                await Task.Run(() => FileWriter.WritePublicSpeakers(publicSpeakersToWrite));
            }
            if (_savingPublicSpeakerRequests)
            {
                _savingPublicSpeakerRequests = false;
                var publicSpeakerRequestsToWrite = PublicSpeakerRequests.ToList();
                await Task.Run(() => FileWriter.WritePublicSpeakerRequests(publicSpeakerRequestsToWrite));
            }
            if (_savingMeetingAttendanceRecords)
            {
                _savingMeetingAttendanceRecords = false;
                var meetingAttendanceRecordsToWrite = MeetingAttendanceRecords.ToList();
                await Task.Run(() => FileWriter.WriteMeetingAttendanceRecords(meetingAttendanceRecordsToWrite));
            }
            if (_savingLiteratureRequests)
            {
                _savingLiteratureRequests = false;
                var literatureRequestsToWrite = LiteratureRequests.ToList();
                await Task.Run(() => FileWriter.WriteLiteratureRequests(literatureRequestsToWrite));
            }
            if (_savingLiteratureItems)
            {
                _savingLiteratureItems = false;
                // Only items with Inbuilt false are written. Inbuilt literature items are left out
                // of the file entirely, so the file holds only the user-added ones.
                var literatureItemsToWrite = LiteratureItems.Where(x => x.Inbuilt == false).ToList();
                await Task.Run(() => FileWriter.WriteLiteratureItems(literatureItemsToWrite));
            }
            if (_savingPersons)
            {
                _savingPersons = false;
                var personsToWrite = Persons.ToList();
                await Task.Run(() => FileWriter.WritePersons(personsToWrite));
            }
            if (_savingUnavailablePeriods)
            {
                _savingUnavailablePeriods = false;
                var unavailablePeriodsToWrite = UnavailablePeriods.ToList();
                await Task.Run(() => FileWriter.WriteUnavailablePeriods(unavailablePeriodsToWrite));
            }
            if (_savingEmergencyContacts)
            {
                _savingEmergencyContacts = false;
                var emergencyContactsToWrite = EmergencyContacts.ToList();
                await Task.Run(() => FileWriter.WriteEmergencyContacts(emergencyContactsToWrite));
            }
            if (_savingFamilies)
            {
                _savingFamilies = false;
                var familiesToWrite = Families.ToList();
                await Task.Run(() => FileWriter.WriteFamilies(familiesToWrite));
            }
            if (_savingPublisherReports)
            {
                _savingPublisherReports = false;
                var publisherReportsToWrite = PublisherReports.ToList();
                await Task.Run(() => FileWriter.WritePublisherReports(publisherReportsToWrite));
            }
            if (_savingCLMSchedules)
            {
                _savingCLMSchedules = false;
                // The local is named with a lower-case leading letter from CLMSchedules, so it
                // reads cLMSchedulesToWrite. The same spelling is used for cLMAssignmentsToWrite
                // and cOVisitActivitiesToWrite.
                var cLMSchedulesToWrite = CLMSchedules.ToList();
                await Task.Run(() => FileWriter.WriteCLMSchedules(cLMSchedulesToWrite));
            }
            if (_savingCLMAssignments)
            {
                _savingCLMAssignments = false;
                var cLMAssignmentsToWrite = CLMAssignments.ToList();
                await Task.Run(() => FileWriter.WriteCLMAssignments(cLMAssignmentsToWrite));
            }
            if (_savingLocalNeeds)
            {
                _savingLocalNeeds = false;
                var localNeedsToWrite = LocalNeeds.ToList();
                await Task.Run(() => FileWriter.WriteLocalNeeds(localNeedsToWrite));
            }
            if (_savingWeekendMeetingSchedules)
            {
                _savingWeekendMeetingSchedules = false;
                var weekendMeetingSchedulesToWrite = WeekendMeetingSchedules.ToList();
                await Task.Run(() => FileWriter.WriteWeekendMeetingSchedules(weekendMeetingSchedulesToWrite));
            }
            if (_savingAssignments)
            {
                _savingAssignments = false;
                var assignmentsToWrite = Assignments.ToList();
                await Task.Run(() => FileWriter.WriteAssignments(assignmentsToWrite));
            }
            if (_savingDuties)
            {
                _savingDuties = false;
                var dutiesToWrite = Duties.ToList();
                await Task.Run(() => FileWriter.WriteDuties(dutiesToWrite));
            }
            if (_savingFieldServiceLocations)
            {
                _savingFieldServiceLocations = false;
                var fieldServiceLocationsToWrite = FieldServiceLocations.ToList();
                await Task.Run(() => FileWriter.WriteFieldServiceLocations(fieldServiceLocationsToWrite));
            }
            if (_savingFieldServiceMeetings)
            {
                _savingFieldServiceMeetings = false;
                var fieldServiceMeetingsToWrite = FieldServiceMeetings.ToList();
                await Task.Run(() => FileWriter.WriteFieldServiceMeetings(fieldServiceMeetingsToWrite));
            }
            if (_savingFieldServiceTemplates)
            {
                _savingFieldServiceTemplates = false;
                var fieldServiceTemplatesToWrite = FieldServiceTemplates.ToList();
                await Task.Run(() => FileWriter.WriteFieldServiceTemplates(fieldServiceTemplatesToWrite));
            }
            if (_savingPublicWitnessingLocations)
            {
                _savingPublicWitnessingLocations = false;
                var publicWitnessingLocationsToWrite = PublicWitnessingLocations.ToList();
                await Task.Run(() => FileWriter.WritePublicWitnessingLocations(publicWitnessingLocationsToWrite));
            }
            if (_savingPublicWitnessingReservations)
            {
                _savingPublicWitnessingReservations = false;
                var publicWitnessingReservationsToWrite = PublicWitnessingReservations.ToList();
                await Task.Run(() => FileWriter.WritePublicWitnessingReservations(publicWitnessingReservationsToWrite));
            }
            if (_savingPublicWitnessingTemplates)
            {
                _savingPublicWitnessingTemplates = false;
                var publicWitnessingTemplatesToWrite = PublicWitnessingTemplates.ToList();
                await Task.Run(() => FileWriter.WritePublicWitnessingTemplates(publicWitnessingTemplatesToWrite));
            }
            if (_savingMaintenanceTasks)
            {
                _savingMaintenanceTasks = false;
                var maintenanceTasksToWrite = MaintenanceTasks.ToList();
                await Task.Run(() => FileWriter.WriteMaintenanceTasks(maintenanceTasksToWrite));
            }
            if (_savingMaintenanceTaskCategories)
            {
                _savingMaintenanceTaskCategories = false;
                var maintenanceTaskCategoriesToWrite = MaintenanceTaskCategories.ToList();
                await Task.Run(() => FileWriter.WriteMaintenanceTaskCategories(maintenanceTaskCategoriesToWrite));
            }
            if (_savingCOVisitActivities)
            {
                _savingCOVisitActivities = false;
                var cOVisitActivitiesToWrite = COVisitActivities.ToList();
                await Task.Run(() => FileWriter.WriteCOVisitActivities(cOVisitActivitiesToWrite));
            }
            if (_savingTerritories)
            {
                _savingTerritories = false;
                var territoriesToWrite = Territories.ToList();
                await Task.Run(() => FileWriter.WriteTerritories(territoriesToWrite));
            }
            if (_savingTerritoryAddresses)
            {
                _savingTerritoryAddresses = false;
                var territoryAddressesToWrite = TerritoryAddresses.ToList();
                await Task.Run(() => FileWriter.WriteTerritoryAddresses(territoryAddressesToWrite));
            }
            if (_savingTerritoryAddressApartments)
            {
                _savingTerritoryAddressApartments = false;
                var territoryAddressApartmentsToWrite = TerritoryAddressApartments.ToList();
                await Task.Run(() => FileWriter.WriteTerritoryAddressApartments(territoryAddressApartmentsToWrite));
            }
            if (_savingTerritoryAssignments)
            {
                _savingTerritoryAssignments = false;
                var territoryAssignmentsToWrite = TerritoryAssignments.ToList();
                await Task.Run(() => FileWriter.WriteTerritoryAssignments(territoryAssignmentsToWrite));
            }
            if (_savingTerritoryCampaigns)
            {
                _savingTerritoryCampaigns = false;
                var territoryCampaignsToWrite = TerritoryCampaigns.ToList();
                await Task.Run(() => FileWriter.WriteTerritoryCampaigns(territoryCampaignsToWrite));
            }
            if (_savingTerritoryLabels)
            {
                _savingTerritoryLabels = false;
                var territoryLabelsToWrite = TerritoryLabels.ToList();
                await Task.Run(() => FileWriter.WriteTerritoryLabels(territoryLabelsToWrite));
            }
            if (_savingTerritoryAreas)
            {
                _savingTerritoryAreas = false;
                var territoryAreasToWrite = TerritoryAreas.ToList();
                await Task.Run(() => FileWriter.WriteTerritoryAreas(territoryAreasToWrite));
            }
            if (_savingTerritoryCategories)
            {
                _savingTerritoryCategories = false;
                var territoryCategoriesToWrite = TerritoryCategories.ToList();
                await Task.Run(() => FileWriter.WriteTerritoryCategories(territoryCategoriesToWrite));
            }
            if (_savingDevices)
            {
                _savingDevices = false;
                var devicesToWrite = Devices.ToList();
                await Task.Run(() => FileWriter.WriteDevices(devicesToWrite));
            }
            if (_savingEmailTemplates)
            {
                _savingEmailTemplates = false;
                // This block is guarded by _savingEmailTemplates but reads CustomEmailTemplates
                // and writes it through WriteCustomEmailTemplates. A change to one of these names
                // has to be matched in the other places.
                var customEmailTemplatesToWrite = CustomEmailTemplates.ToList();
                await Task.Run(() => FileWriter.WriteCustomEmailTemplates(customEmailTemplatesToWrite));
            }
            if (_savingTasksUser)
            {
                _savingTasksUser = false;
                var tasksUserToWrite = TasksUser.ToList();
                await Task.Run(() => FileWriter.WriteTasksUser(tasksUserToWrite));
            }
            if (_savingTasksAutomatic)
            {
                _savingTasksAutomatic = false;
                var tasksAutomaticToWrite = TasksAutomatic.ToList();
                await Task.Run(() => FileWriter.WriteTasksAutomatic(tasksAutomaticToWrite));
            }
            if (_savingDataTimestamps)
            {
                _savingDataTimestamps = false;
                // DataTimestamps, like Settings and UserAccess below, is a single object passed
                // without a snapshot.
                await Task.Run(() => FileWriter.WriteDataTimestamps(DataTimestamps));
            }
            if (_savingEmailLog)
            {
                _savingEmailLog = false;
                // Besides the log text, the writer receives today's local date formatted as
                // four-digit year, two-digit month and two-digit day joined by dashes. Two saves
                // on the same day therefore pass the same date string.
                await Task.Run(() => FileWriter.WriteEmailLog(DateTime.Now.ToString("yyyy-MM-dd"), EmailLog));
            }
            if (_savingSettings)
            {
                _savingSettings = false;
                await Task.Run(() => FileWriter.WriteSettings(Settings));
            }
            if (_savingUserAccess)
            {
                _savingUserAccess = false;
                await Task.Run(() => FileWriter.WriteUserAccess(UserAccess));
            }
            if (_savingMapsToDelete)
            {
                _savingMapsToDelete = false;
                var mapsToDeleteToWrite = MapsToDelete.ToList();
                await Task.Run(() => FileWriter.WriteMapsToDelete(mapsToDeleteToWrite));
            }
            // The result carries no information about what was written. A call with no flags set
            // still returns true.
            return true;
        }

        /// <summary>
        /// Empties the in-memory data. The four single congregation objects are removed through
        /// their Delete methods, and the collections and logs are cleared on the UI thread. With
        /// saveNow true, the map files are also cleared and every emptied set is marked for
        /// writing, so the next SaveNow overwrites the stored files with empty data. With saveNow
        /// false, only memory is cleared. The result is always true, returned after a fixed
        /// half-second pause.
        /// </summary>
        public async Task<bool> ClearCurrentDataAsync(bool saveNow)
        {
            // These Delete calls run on whatever thread calls this method, before the dispatcher
            // block starts.
            DeleteCongregation();
            DeleteCongregationApp();
            DeleteCongregationSchedule();
            DeleteCongregationTerritory();

            // Dispatcher.Invoke runs the block synchronously on the WPF UI thread and returns only
            // when the block is done. Collections bound to the UI must be changed on that thread,
            // and the following steps rely on the clearing being finished.
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                CongregationEvents.Clear();
                CongregationAnnouncements.Clear();
                CongregationDocuments.Clear();
                CongregationFieldServiceReports.Clear();
                Circuits.Clear();
                PublicSpeakers.Clear();
                PublicSpeakerCongregations.Clear();
                PublicSpeakerRequests.Clear();
                FieldServiceLocations.Clear();
                FieldServiceMeetings.Clear();
                FieldServiceTemplates.Clear();
                PublicWitnessingLocations.Clear();
                PublicWitnessingReservations.Clear();
                PublicWitnessingTemplates.Clear();
                FieldServiceGroups.Clear();
                OtherGroups.Clear();
                Families.Clear();
                MeetingAttendanceRecords.Clear();
                LiteratureRequests.Clear();
                LiteratureItems.Clear();
                Persons.Clear();
                UnavailablePeriods.Clear();
                EmergencyContacts.Clear();
                PublisherReports.Clear();
                CLMSchedules.Clear();
                CLMAssignments.Clear();
                LocalNeeds.Clear();
                WeekendMeetingSchedules.Clear();
                Assignments.Clear();
                Duties.Clear();
                MaintenanceTasks.Clear();
                MaintenanceTaskCategories.Clear();
                COVisitActivities.Clear();
                Territories.Clear();
                TerritoryAddresses.Clear();
                TerritoryAddressApartments.Clear();
                TerritoryAssignments.Clear();
                TerritoryCampaigns.Clear();
                TerritoryLabels.Clear();
                TerritoryAreas.Clear();
                TerritoryCategories.Clear();
                Devices.Clear();
                // EmailTemplates is cleared here, while SaveNow writes CustomEmailTemplates under
                // the _savingEmailTemplates flag.
                EmailTemplates.Clear();
                TasksUser.Clear();
                TasksAutomatic.Clear();
                // SharedPersons is emptied together with the rest, but SaveNow has no block for
                // it.
                SharedPersons.Clear();
                // The summary is replaced with a new empty collection rather than cleared. Any
                // code still holding the old instance keeps its items, and only the property now
                // points to the empty one.
                AppDataToSendSummary = new ObservableCollection<AppDataToSend>();

                // Both logs are set to empty strings rather than null.
                AppNotificationsLog = "";
                EmailLog = "";

                // A restore (saveNow false: it saves once the backup is loaded) keeps the map files, which no backup holds
                if (saveNow) FileWriter.ClearMapsFolderAsync();

                // Timestamps are reset inside the same dispatcher call, after the collections are
                // emptied and before any save is requested.
                DataTimestamps.ResetAll();
            });

            // With saveNow false, no flag is set here. The emptied data reaches disk only when
            // something else raises the flags, such as the restore that loads a backup and then
            // saves.
            if (saveNow)
            {
                // This call only marks the data as changed. The actual writing happens in a later
                // SaveNow, which then writes the empty collections.
                SaveAllDataNow();
            }

            // A fixed 500 ms pause before reporting success, so any caller awaiting this method
            // waits at least half a second after the clear.
            await Task.Delay(500);

            return true;
        }

        /// <summary>
        /// Raises the save flag of every data set named in the chained assignment, so the next
        /// SaveNow writes each of them. The flags for DataTimestamps, EmailLog, Settings and
        /// MapsToDelete are not touched here. _savingAppDataToSend is set here, but SaveNow has no
        /// block that reads it.
        /// </summary>
        public void SaveAllDataNow()
        {
            // A chained assignment evaluates from right to left, and every flag in the chain ends
            // up true.
            _savingCongregationDocuments = _savingCongregationFieldServiceReports = _savingCircuits = _savingPublicSpeakerCongregations = _savingPublicSpeakers = _savingPublicSpeakerRequests = _savingFieldServiceLocations = _savingFieldServiceMeetings = _savingFieldServiceTemplates = _savingPublicWitnessingLocations = _savingPublicWitnessingReservations = _savingPublicWitnessingTemplates = _savingMaintenanceTasks = _savingMaintenanceTaskCategories = _savingFieldServiceGroups = _savingOtherGroups = _savingFamilies = _savingMeetingAttendanceRecords = _savingLiteratureRequests = _savingLiteratureItems = _savingPersons = _savingUnavailablePeriods = _savingEmergencyContacts = _savingPublisherReports = _savingCLMSchedules = _savingCLMAssignments = _savingLocalNeeds = _savingWeekendMeetingSchedules = _savingAssignments = _savingDuties = _savingCOVisitActivities = _savingTerritories = _savingTerritoryAddresses = _savingTerritoryAddressApartments = _savingTerritoryAssignments = _savingTerritoryCampaigns = _savingTerritoryLabels = _savingTerritoryAreas = _savingTerritoryCategories = _savingDevices = _savingEmailTemplates = _savingTasksUser = _savingTasksAutomatic = _savingAppDataToSend = _savingUserAccess = _savingCongregationAnnouncements = _savingCongregation = _savingCongregationApp = _savingCongregationSchedule = _savingCongregationTerritory = _savingCongregationEvents = true;
            // The counter is placed one below ProgramConstants.WRITE_TO_FILE_DELAY_SECONDS rather
            // than reset to zero. For example, with a constant of 5, the counter becomes 4. No
            // file is written by this method itself.
            _saveDataCounter = ProgramConstants.WRITE_TO_FILE_DELAY_SECONDS - 1;
        }
    }
}
