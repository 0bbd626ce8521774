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
        public static readonly Random Random = new Random();

        public async Task<bool> SaveNow()
        {
            //Update the sumamry
            CreateAppDataToSendSummary();

            if (_savingCongregation)
            {
                _savingCongregation = false;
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
                await Task.Run(() => FileWriter.WriteCongregationEvents(CongregationEvents.ToList()));
            }
            if (_savingCongregationAnnouncements)
            {
                _savingCongregationAnnouncements = false;
                await Task.Run(() => FileWriter.WriteCongregationAnnouncements(CongregationAnnouncements.ToList()));
            }
            if (_savingCongregationDocuments)
            {
                _savingCongregationDocuments = false;
                await Task.Run(() => FileWriter.WriteCongregationDocuments(CongregationDocuments.ToList()));
            }
            if (_savingCongregationFieldServiceReports)
            {
                _savingCongregationFieldServiceReports = false;
                await Task.Run(() => FileWriter.WriteCongregationFieldServiceReports(CongregationFieldServiceReports.ToList()));
            }
            if (_savingFieldServiceGroups)
            {
                _savingFieldServiceGroups = false;
                await Task.Run(() => FileWriter.WriteFieldServiceGroups(FieldServiceGroups.ToList()));
            }
            if (_savingOtherGroups)
            {
                _savingOtherGroups = false;
                await Task.Run(() => FileWriter.WriteOtherGroups(OtherGroups.ToList()));
            }
            if (_savingCircuits)
            {
                _savingCircuits = false;
                await Task.Run(() => FileWriter.WriteCircuits(Circuits.ToList()));
            }
            if (_savingPublicSpeakerCongregations)
            {
                _savingPublicSpeakerCongregations = false;
                await Task.Run(() => FileWriter.WritePublicSpeakerCongregations(PublicSpeakerCongregations.ToList()));
            }
            if (_savingPublicSpeakers)
            {
                _savingPublicSpeakers = false;
                await Task.Run(() => FileWriter.WritePublicSpeakers(PublicSpeakers.ToList()));
            }
            if (_savingPublicSpeakerRequests)
            {
                _savingPublicSpeakerRequests = false;
                await Task.Run(() => FileWriter.WritePublicSpeakerRequests(PublicSpeakerRequests.ToList()));
            }
            if (_savingMeetingAttendanceRecords)
            {
                _savingMeetingAttendanceRecords = false;
                await Task.Run(() => FileWriter.WriteMeetingAttendanceRecords(MeetingAttendanceRecords.ToList()));
            }
            if (_savingLiteratureRequests)
            {
                _savingLiteratureRequests = false;
                await Task.Run(() => FileWriter.WriteLiteratureRequests(LiteratureRequests.ToList()));
            }
            if (_savingLiteratureItems)
            {
                _savingLiteratureItems = false;
                await Task.Run(() => FileWriter.WriteLiteratureItems(LiteratureItems.Where(x => x.Inbuilt == false).ToList()));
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
                await Task.Run(() => FileWriter.WriteUnavailablePeriods(UnavailablePeriods.ToList()));
            }
            if (_savingEmergencyContacts)
            {
                _savingEmergencyContacts = false;
                await Task.Run(() => FileWriter.WriteEmergencyContacts(EmergencyContacts.ToList()));
            }
            if (_savingFamilies)
            {
                _savingFamilies = false;
                await Task.Run(() => FileWriter.WriteFamilies(Families.ToList()));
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
                await Task.Run(() => FileWriter.WriteCLMSchedules(CLMSchedules.ToList()));
            }
            if (_savingCLMAssignments)
            {
                _savingCLMAssignments = false;
                await Task.Run(() => FileWriter.WriteCLMAssignments(CLMAssignments.ToList()));
            }
            if (_savingLocalNeeds)
            {
                _savingLocalNeeds = false;
                await Task.Run(() => FileWriter.WriteLocalNeeds(LocalNeeds.ToList()));
            }
            if (_savingWeekendMeetingSchedules)
            {
                _savingWeekendMeetingSchedules = false;
                await Task.Run(() => FileWriter.WriteWeekendMeetingSchedules(WeekendMeetingSchedules.ToList()));
            }
            if (_savingAssignments)
            {
                _savingAssignments = false;
                await Task.Run(() => FileWriter.WriteAssignments(Assignments.ToList()));
            }
            if (_savingDuties)
            {
                _savingDuties = false;
                await Task.Run(() => FileWriter.WriteDuties(Duties.ToList()));
            }
            if (_savingFieldServiceLocations)
            {
                _savingFieldServiceLocations = false;
                await Task.Run(() => FileWriter.WriteFieldServiceLocations(FieldServiceLocations.ToList()));
            }
            if (_savingFieldServiceMeetings)
            {
                _savingFieldServiceMeetings = false;
                await Task.Run(() => FileWriter.WriteFieldServiceMeetings(FieldServiceMeetings.ToList()));
            }
            if (_savingFieldServiceTemplates)
            {
                _savingFieldServiceTemplates = false;
                await Task.Run(() => FileWriter.WriteFieldServiceTemplates(FieldServiceTemplates.ToList()));
            }
            if (_savingPublicWitnessingLocations)
            {
                _savingPublicWitnessingLocations = false;
                await Task.Run(() => FileWriter.WritePublicWitnessingLocations(PublicWitnessingLocations.ToList()));
            }
            if (_savingPublicWitnessingReservations)
            {
                _savingPublicWitnessingReservations = false;
                await Task.Run(() => FileWriter.WritePublicWitnessingReservations(PublicWitnessingReservations.ToList()));
            }
            if (_savingPublicWitnessingTemplates)
            {
                _savingPublicWitnessingTemplates = false;
                await Task.Run(() => FileWriter.WritePublicWitnessingTemplates(PublicWitnessingTemplates.ToList()));
            }
            if (_savingMaintenanceTasks)
            {
                _savingMaintenanceTasks = false;
                await Task.Run(() => FileWriter.WriteMaintenanceTasks(MaintenanceTasks.ToList()));
            }
            if (_savingMaintenanceTaskCategories)
            {
                _savingMaintenanceTaskCategories = false;
                await Task.Run(() => FileWriter.WriteMaintenanceTaskCategories(MaintenanceTaskCategories.ToList()));
            }
            if (_savingCOVisitActivities)
            {
                _savingCOVisitActivities = false;
                await Task.Run(() => FileWriter.WriteCOVisitActivities(COVisitActivities.ToList()));
            }
            if (_savingTerritories)
            {
                _savingTerritories = false;
                await Task.Run(() => FileWriter.WriteTerritories(Territories.ToList()));
            }
            if (_savingTerritoryAddresses)
            {
                _savingTerritoryAddresses = false;
                await Task.Run(() => FileWriter.WriteTerritoryAddresses(TerritoryAddresses.ToList()));
            }
            if (_savingTerritoryAddressApartments)
            {
                _savingTerritoryAddressApartments = false;
                await Task.Run(() => FileWriter.WriteTerritoryAddressApartments(TerritoryAddressApartments.ToList()));
            }
            if (_savingTerritoryAssignments)
            {
                _savingTerritoryAssignments = false;
                await Task.Run(() => FileWriter.WriteTerritoryAssignments(TerritoryAssignments.ToList()));
            }
            if (_savingTerritoryCampaigns)
            {
                _savingTerritoryCampaigns = false;
                await Task.Run(() => FileWriter.WriteTerritoryCampaigns(TerritoryCampaigns.ToList()));
            }
            if (_savingTerritoryLabels)
            {
                _savingTerritoryLabels = false;
                await Task.Run(() => FileWriter.WriteTerritoryLabels(TerritoryLabels.ToList()));
            }
            if (_savingTerritoryAreas)
            {
                _savingTerritoryAreas = false;
                await Task.Run(() => FileWriter.WriteTerritoryAreas(TerritoryAreas.ToList()));
            }
            if (_savingTerritoryCategories)
            {
                _savingTerritoryCategories = false;
                await Task.Run(() => FileWriter.WriteTerritoryCategories(TerritoryCategories.ToList()));
            }
            if (_savingDevices)
            {
                _savingDevices = false;
                await Task.Run(() => FileWriter.WriteDevices(Devices.ToList()));
            }
            if (_savingEmailTemplates)
            {
                _savingEmailTemplates = false;
                await Task.Run(() => FileWriter.WriteCustomEmailTemplates(CustomEmailTemplates.ToList()));
            }
            if (_savingTasksUser)
            {
                _savingTasksUser = false;
                await Task.Run(() => FileWriter.WriteTasksUser(TasksUser.ToList()));
            }
            if (_savingTasksAutomatic)
            {
                _savingTasksAutomatic = false;
                await Task.Run(() => FileWriter.WriteTasksAutomatic(TasksAutomatic.ToList()));
            }
            if (_savingDataTimestamps)
            {
                _savingDataTimestamps = false;
                await Task.Run(() => FileWriter.WriteDataTimestamps(DataTimestamps));
            }
            if (_savingEmailLog)
            {
                _savingEmailLog = false;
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
                await Task.Run(() => FileWriter.WriteMapsToDelete(MapsToDelete.ToList()));
            }
            return true;
        }

        public async Task<bool> ClearCurrentDataAsync(bool saveNow)
        {
            DeleteCongregation();
            DeleteCongregationApp();
            DeleteCongregationSchedule();
            DeleteCongregationTerritory();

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
                EmailTemplates.Clear();
                TasksUser.Clear();
                TasksAutomatic.Clear();
                SharedPersons.Clear();
                AppDataToSendSummary = new ObservableCollection<AppDataToSend>();

                AppNotificationsLog = "";
                EmailLog = "";

                // A restore (saveNow false: it saves once the backup is loaded) keeps the map files, which no backup holds
                if (saveNow) FileWriter.ClearMapsFolderAsync();

                DataTimestamps.ResetAll();
            });

            if (saveNow)
            {
                SaveAllDataNow();
            }

            await Task.Delay(500);

            return true;
        }

        public void SaveAllDataNow()
        {
            _savingCongregationDocuments = _savingCongregationFieldServiceReports = _savingCircuits = _savingPublicSpeakerCongregations = _savingPublicSpeakers = _savingPublicSpeakerRequests = _savingFieldServiceLocations = _savingFieldServiceMeetings = _savingFieldServiceTemplates = _savingPublicWitnessingLocations = _savingPublicWitnessingReservations = _savingPublicWitnessingTemplates = _savingMaintenanceTasks = _savingMaintenanceTaskCategories = _savingFieldServiceGroups = _savingOtherGroups = _savingFamilies = _savingMeetingAttendanceRecords = _savingLiteratureRequests = _savingLiteratureItems = _savingPersons = _savingUnavailablePeriods = _savingEmergencyContacts = _savingPublisherReports = _savingCLMSchedules = _savingCLMAssignments = _savingLocalNeeds = _savingWeekendMeetingSchedules = _savingAssignments = _savingDuties = _savingCOVisitActivities = _savingTerritories = _savingTerritoryAddresses = _savingTerritoryAddressApartments = _savingTerritoryAssignments = _savingTerritoryCampaigns = _savingTerritoryLabels = _savingTerritoryAreas = _savingTerritoryCategories = _savingDevices = _savingEmailTemplates = _savingTasksUser = _savingTasksAutomatic = _savingAppDataToSend = _savingUserAccess = _savingCongregationAnnouncements = _savingCongregation = _savingCongregationApp = _savingCongregationSchedule = _savingCongregationTerritory = _savingCongregationEvents = true;
            _saveDataCounter = ProgramConstants.WRITE_TO_FILE_DELAY_SECONDS - 1;
        }
    }
}
