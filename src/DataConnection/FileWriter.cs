/*
 * Saves the application's in-memory data to disk and builds backup and export archives from it. A
 * FileWriter holds one JWSchedulerDataObject, whose Config supplies the keys, entropy values and
 * zip passwords that most methods use. Per-entity writers remove duplicate IDs from their lists
 * and pass them to one private helper, which serializes, protects and writes a versioned file in
 * the data folder. A second helper writes the same data sets into the temp folder, encrypted with
 * a data key, and WriteAutomaticBackup zips that folder. Export methods stage files in the updates
 * folder, zip it and then empty it, so they depend on ClearUpdatesFolder. Failures are mostly
 * caught: the void methods log them, while several export methods return the error text instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Newtonsoft.Json;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System.Threading;
using System.Threading.Tasks;
using System.Dynamic;

namespace JW_Scheduler.DataConnection;

/// <summary>
/// Holds no state except the shared data object. Writers replace whole files rather than appending;
/// the log writers read, merge and then rewrite theirs.
/// </summary>
public class FileWriter
{
    /// <summary>
    /// Stores the data object that supplies Config values and the collections read by backups and
    /// exports; no null check is made here.
    /// </summary>
    public FileWriter(JWSchedulerDataObject jwSchedulerDataObject)
    {
        JWSchedulerDataObject = jwSchedulerDataObject;
    }

    /// <summary>
    /// Set once in the constructor; its Config provides LOCAL_DATA_ENTROPY, DATA_KEY, ZIP_KEY and
    /// the transfer and export keys.
    /// </summary>
    public JWSchedulerDataObject JWSchedulerDataObject { get; }


    //Write the latest config file.
    public void WriteConfig(Config config)
    {
        // Any exception from folder creation, serialization, encryption or the write is caught
        // below and only logged, so the caller gets no signal that the config was not saved.
        try
        {             
            // Directory.CreateDirectory also builds any missing parent folders of the scheduler
            // folder.
            if (!Directory.Exists(ProgramConstants.NW_SCHEDULER_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.NW_SCHEDULER_FOLDER);
            }

            // The value of this machine-level environment variable becomes part of the encryption
            // key, so the ciphertext depends on this machine's value; when the variable is unset,
            // GetEnvironmentVariable returns null and the key is just the CONFIG constant.
            string serialNumber = Environment.GetEnvironmentVariable("NWScheduler", EnvironmentVariableTarget.Machine);
            // Serialized with jsonSettings, so members holding default values are left out of the
            // JSON before StringCipher.EncryptLocalData2024 encrypts it.
            string encryptConfig = StringCipher.EncryptLocalData2024(JsonConvert.SerializeObject(config, jsonSettings), ProgramConstants.CONFIG+serialNumber);
            // File.WriteAllText replaces any previous config file completely.
            File.WriteAllText(ProgramConstants.CONFIG_FILE, encryptConfig);
        }
        catch (Exception exc)
        {
            // Only the exception text is logged; nothing is rethrown.
            LogWriter.WriteErrorLog(exc.ToString());
        }
    }

    //Write the latest registration key.
    public void WriteRegistrationKey(string registrationKey)
    {
        // A null, empty or whitespace-only key clears the registration: the key file is deleted
        // and nothing is written.
        if (string.IsNullOrWhiteSpace(registrationKey))
        {
            // File.Delete does nothing when the file is absent; this call sits outside the try, so
            // an I/O error here reaches the caller instead of the error log.
            File.Delete(ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.REGISTRATION_KEY_FILENAME);
            return;
        }

        try
        {
            if (!Directory.Exists(ProgramConstants.NW_SCHEDULER_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.NW_SCHEDULER_FOLDER);
            }

            // The key file sits directly in NW_SCHEDULER_FOLDER, at the same concatenated path
            // that both delete calls use.
            string filePath = ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.REGISTRATION_KEY_FILENAME;
            // The key text is passed to HelperMethods.Protect with Config's LOCAL_DATA_ENTROPY,
            // the same entropy used for settings, per-entity data and the local logs.
            string encryptSettings = HelperMethods.Protect(registrationKey, JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY);
            File.WriteAllText(filePath, encryptSettings);
        }
        catch (Exception exc)
        {
            LogWriter.WriteErrorLog(exc.ToString());
        }
    }

    //Write the latest settings on the disk
    public void WriteSettings(Settings settings)
    {
        try
        {
            if (!Directory.Exists(ProgramConstants.NW_SCHEDULER_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.NW_SCHEDULER_FOLDER);
            }

            // Settings live in NW_SCHEDULER_FOLDER under SETTINGS_NEW_FILENAME, next to the
            // registration key file.
            string filePath = ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.SETTINGS_NEW_FILENAME;
            // Settings are serialized without jsonSettings, so default-valued members are kept in
            // the JSON, unlike in the config and per-entity files.
            string encryptSettings = HelperMethods.Protect(JsonConvert.SerializeObject(settings), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY);
            File.WriteAllText(filePath, encryptSettings);
        }
        catch (Exception exc)
        {
            LogWriter.WriteErrorLog(exc.ToString());
        }
    }

    /// <summary>
    /// Writes the timestamps as plain JSON with no encryption or protection step and without
    /// jsonSettings, overwriting the previous file; errors are logged and swallowed.
    /// </summary>
    public void WriteDataTimestamps(DataTimestamps dataTimestamps)
    {
        try
        {
            if (!Directory.Exists(ProgramConstants.NW_SCHEDULER_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.NW_SCHEDULER_FOLDER);
            }

            string filePath = ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.DATA_TIMESTAMPS_FILENAME;
            File.WriteAllText(filePath, JsonConvert.SerializeObject(dataTimestamps));
        }
        catch (Exception exc)
        {
            LogWriter.WriteErrorLog(exc.ToString());
        }
    }
    
    /// <summary>
    /// Backup counterpart of ProtectWriteMyData: encrypts with StringCipher.EncryptLocalData2024
    /// and Config.DATA_KEY and writes into TEMP_FOLDER, which WriteAutomaticBackup later zips. It
    /// does not create that folder, so ClearTempFolder must have run first.
    /// </summary>
    private void EncryptWriteBackupData(string fileName, dynamic data)
    {
        try
        {
            // For a base name X, the file becomes X, an underscore, MY_DATA_VERSION_75 and
            // MY_DATA_FILE_EXTENSION, the same pattern ProtectWriteMyData produces.
            fileName += "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;

            var serializedData = JsonConvert.SerializeObject(data, jsonSettings);
            var encryptedData = StringCipher.EncryptLocalData2024(serializedData, JWSchedulerDataObject.Config.DATA_KEY);
            // A failure here is logged and swallowed, so a data set that cannot be written is
            // missing from the backup while the remaining calls in EncryptWriteAllBackupData still
            // run.
            File.WriteAllText(ProgramConstants.TEMP_FOLDER + fileName, encryptedData);
        }
        catch (Exception exc)
        {
            LogWriter.WriteErrorLog(exc.ToString());
        }
    }

    /// <summary>
    /// Shared writer behind every per-entity save. It appends the version suffix, makes sure
    /// MY_DATA_FOLDER exists, serializes with jsonSettings, protects the JSON with
    /// LOCAL_DATA_ENTROPY and overwrites the target file. The parameter is dynamic, so any object
    /// or list Json.NET can serialize is accepted.
    /// </summary>
    private void ProtectWriteMyData(string fileName, dynamic data)
    {
        try
        {
            fileName += "_" + ProgramConstants.MY_DATA_VERSION_75 + ProgramConstants.MY_DATA_FILE_EXTENSION;

            if (!Directory.Exists(ProgramConstants.MY_DATA_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.MY_DATA_FOLDER);
            }

            // jsonSettings drops default-valued members here, so a member left at false, 0 or null
            // does not appear in the stored JSON.
            var serializedData = JsonConvert.SerializeObject(data, jsonSettings);
            var encryptedData = HelperMethods.Protect(serializedData, JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY);
            File.WriteAllText(ProgramConstants.MY_DATA_FOLDER + fileName, encryptedData);
        }
        catch (Exception exc)
        {
            // Errors are logged and swallowed; the caller cannot tell whether the file was
            // replaced.
            LogWriter.WriteErrorLog(exc.ToString());
        }
    }

    /// <summary>
    /// Single objects such as the congregation are stored as they are, with no deduplication.
    /// </summary>
    public void WriteCongregation(Congregation congregation)
    {
        ProtectWriteMyData(ProgramConstants.CONGREGATION_FILENAME, congregation);
    }

    public void WriteCongregationApp(CongregationApp congregationApp)
    {
        ProtectWriteMyData(ProgramConstants.CONGREGATION_APP_FILENAME, congregationApp);
    }

    public void WriteCongregationSchedule(CongregationSchedule congregationSchedule)
    {
        ProtectWriteMyData(ProgramConstants.CONGREGATION_SCHEDULE_FILENAME, congregationSchedule);
    }

    public void WriteCongregationTerritory(CongregationTerritory congregationTerritory)
    {
        ProtectWriteMyData(ProgramConstants.CONGREGATION_TERRITORY_FILENAME, congregationTerritory);
    }

    public void WriteCongregationEvents(List<CongregationEvent> congregationEvents)
    {
        // GroupBy on ID followed by First keeps one item per ID, the earliest in list order, and
        // the groups come out in order of first appearance. For events with IDs 4, 7, 4, the file
        // receives the first 4 and the 7, and the second 4 is dropped without warning. A null list
        // throws here, before ProtectWriteMyData's try, so that exception reaches the caller.
        ProtectWriteMyData(ProgramConstants.CONGREGATION_EVENTS_FILENAME, congregationEvents.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteCongregationAnnouncements(List<CongregationAnnouncement> congregationAnnouncements)
    {
        // Announcements get the same first-per-ID deduplication as events.
        ProtectWriteMyData(ProgramConstants.CONGREGATION_ANNOUNCEMENTS_FILENAME, congregationAnnouncements.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteCongregationDocuments(List<CongregationDocument> congregationDocuments)
    {
        ProtectWriteMyData(ProgramConstants.CONGREGATION_DOCUMENTS_FILENAME, congregationDocuments.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteCongregationFieldServiceReports(List<CongregationFieldServiceReport> congregationFieldServiceReports)
    {
        // Reports sharing an ID collapse to the first one; equality uses the default comparer of
        // the ID property's type.
        ProtectWriteMyData(ProgramConstants.CONGREGATION_FIELD_SERVICE_REPORTS_FILENAME,
            congregationFieldServiceReports.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteFieldServiceGroups(List<FieldServiceGroup> fieldServiceGroups)
    {
        ProtectWriteMyData(ProgramConstants.FIELD_SERVICE_GROUPS_FILENAME,
            fieldServiceGroups.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteOtherGroups(List<OtherGroup> otherGroups)
    {
        ProtectWriteMyData(ProgramConstants.OTHER_GROUPS_FILENAME,
            otherGroups.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteMeetingAttendanceRecords(List<MeetingAttendanceRecord> meetingAttendanceRecords)
    {
        ProtectWriteMyData(ProgramConstants.MEETING_ATTENDANCE_RECORDS_FILENAME,
            meetingAttendanceRecords.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteCircuits(List<Circuit> circuits)
    {
        ProtectWriteMyData(ProgramConstants.CIRCUITS_FILENAME,
            circuits.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WritePublicSpeakerCongregations(List<PublicSpeakerCongregation> publicSpeakerCongregations)
    {
        ProtectWriteMyData(ProgramConstants.PUBLIC_SPEAKER_CONGREGATIONS_FILENAME,
            publicSpeakerCongregations.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WritePublicSpeakers(List<Person> publicSpeakers)
    {
        // Public speakers are Person objects, like in WritePersons, but they go to
        // PUBLIC_SPEAKERS_FILENAME. The two lists are deduplicated and stored independently, so an
        // ID present in both lists is kept in both files.
        ProtectWriteMyData(ProgramConstants.PUBLIC_SPEAKERS_FILENAME,
            publicSpeakers.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WritePublicSpeakerRequests(List<PublicSpeakerRequest> publicSpeakerRequests)
    {
        ProtectWriteMyData(ProgramConstants.PUBLIC_SPEAKER_REQUESTS_FILENAME,
            publicSpeakerRequests.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteLiteratureItems(List<LiteratureItem> literatureItems)
    {
        ProtectWriteMyData(ProgramConstants.LITERATURE_ITEMS_FILENAME,
            literatureItems.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteLiteratureRequests(List<LiteratureRequest> literatureRequests)
    {
        ProtectWriteMyData(ProgramConstants.LITERATURE_REQUESTS_FILENAME,
            literatureRequests.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WritePersons(List<Person> persons)
    {
        // Duplicate IDs keep the first entry, so an edited copy of a person appended after the
        // original would be discarded in favour of the original.
        ProtectWriteMyData(ProgramConstants.PERSONS_FILENAME, persons.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteUnavailablePeriods(List<UnavailablePeriod> unavailablePeriods)
    {
        ProtectWriteMyData(ProgramConstants.UNAVAILABLE_PERIODS_FILENAME,
            unavailablePeriods.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteEmergencyContacts(List<EmergencyContact> emergencyContacts)
    {
        ProtectWriteMyData(ProgramConstants.EMERGENCY_CONTACTS_FILENAME,
            emergencyContacts.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteFamilies(List<Family> families)
    {
        ProtectWriteMyData(ProgramConstants.FAMILIES_FILENAME, families.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WritePublisherReports(List<PublisherReport> publisherReports)
    {
        ProtectWriteMyData(ProgramConstants.PUBLISHER_REPORTS_FILENAME,
            publisherReports.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteCLMSchedules(List<CLMSchedule> cLMSchedules)
    {
        // CLM schedules and CLM assignments (next method) are written to separate files, each
        // deduplicated by its own ID.
        ProtectWriteMyData(ProgramConstants.CLM_SCHEDULES_FILENAME,
            cLMSchedules.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteCLMAssignments(List<CLMAssignment> cLMAssignments)
    {
        ProtectWriteMyData(ProgramConstants.CLM_ASSIGNMENTS_FILENAME,
            cLMAssignments.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteLocalNeeds(List<LocalNeed> localNeeds)
    {
        ProtectWriteMyData(ProgramConstants.LOCAL_NEEDS_FILENAME,
            localNeeds.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteWeekendMeetingSchedules(List<WeekendMeetingSchedule> weekendMeetingSchedule)
    {
        ProtectWriteMyData(ProgramConstants.WEEKEND_MEETING_SCHEDULES_FILENAME,
            weekendMeetingSchedule.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteAssignments(List<Assignment> assignments)
    {
        ProtectWriteMyData(ProgramConstants.ASSIGNMENTS_FILENAME,
            assignments.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteDuties(List<Duty> duties)
    {
        ProtectWriteMyData(ProgramConstants.DUTIES_FILENAME, duties.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteFieldServiceLocations(List<FieldServiceLocation> fieldServiceLocations)
    {
        ProtectWriteMyData(ProgramConstants.FIELD_SERVICE_LOCATIONS_FILENAME,
            fieldServiceLocations.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteFieldServiceMeetings(List<FieldServiceMeeting> fieldServiceMeetings)
    {
        ProtectWriteMyData(ProgramConstants.FIELD_SERVICE_MEETINGS_FILENAME,
            fieldServiceMeetings.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteFieldServiceTemplates(List<FieldServiceTemplate> fieldServiceTemplates)
    {
        ProtectWriteMyData(ProgramConstants.FIELD_SERVICE_TEMPLATES_FILENAME,
            fieldServiceTemplates.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WritePublicWitnessingLocations(List<PublicWitnessingLocation> publicWitnessingLocations)
    {
        ProtectWriteMyData(ProgramConstants.PUBLIC_WITNESSING_LOCATIONS_FILENAME,
            publicWitnessingLocations.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WritePublicWitnessingReservations(List<PublicWitnessingReservation> publicWitnessingReservations)
    {
        ProtectWriteMyData(ProgramConstants.PUBLIC_WITNESSING_RESERVATIONS_FILENAME,
            publicWitnessingReservations.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WritePublicWitnessingTemplates(List<PublicWitnessingTemplate> publicWitnessingTemplates)
    {
        ProtectWriteMyData(ProgramConstants.PUBLIC_WITNESSING_TEMPLATES_FILENAME,
            publicWitnessingTemplates.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteMaintenanceTasks(List<MaintenanceTask> maintenanceTasks)
    {
        ProtectWriteMyData(ProgramConstants.MAINTENANCE_TASKS_FILENAME,
            maintenanceTasks.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteMaintenanceTaskCategories(List<MaintenanceTaskCategory> maintenanceTaskCategories)
    {
        ProtectWriteMyData(ProgramConstants.MAINTENANCE_TASK_CATEGORIES_FILENAME,
            maintenanceTaskCategories.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteCOVisitActivities(List<COVisitActivity> cOVisitActivities)
    {
        ProtectWriteMyData(ProgramConstants.CO_VISIT_ACTIVITIES_FILENAME,
            cOVisitActivities.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTerritories(List<Territory> territories)
    {
        // This is the full territory list; the upload queue written by WriteMapsToUpload lives in
        // its own file.
        ProtectWriteMyData(ProgramConstants.TERRITORIES_FILENAME,
            territories.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTerritoryAddresses(List<TerritoryAddress> territoryAddresses)
    {
        ProtectWriteMyData(ProgramConstants.TERRITORY_ADDRESSES_FILENAME,
            territoryAddresses.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTerritoryAddressApartments(List<TerritoryAddressApartment> territoryAddressApartments)
    {
        ProtectWriteMyData(ProgramConstants.TERRITORY_ADDRESS_APARTMENTS_FILENAME,
            territoryAddressApartments.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTerritoryAssignments(List<TerritoryAssignment> territoryAssignments)
    {
        ProtectWriteMyData(ProgramConstants.TERRITORY_ASSIGNMENTS_FILENAME,
            territoryAssignments.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTerritoryCampaigns(List<TerritoryCampaign> territoryCampaigns)
    {
        ProtectWriteMyData(ProgramConstants.TERRITORY_CAMPAIGNS_FILENAME,
            territoryCampaigns.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTerritoryLabels(List<TerritoryLabel> territoryLabels)
    {
        ProtectWriteMyData(ProgramConstants.TERRITORY_LABELS_FILENAME,
            territoryLabels.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTerritoryAreas(List<TerritoryArea> territoryAreas)
    {
        ProtectWriteMyData(ProgramConstants.TERRITORY_AREAS_FILENAME,
            territoryAreas.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTerritoryCategories(List<TerritoryCategory> territoryCategories)
    {
        ProtectWriteMyData(ProgramConstants.TERRITORY_CATEGORIES_FILENAME,
            territoryCategories.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteDevices(List<Device> devices)
    {
        ProtectWriteMyData(ProgramConstants.DEVICES_FILENAME,
            devices.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteCustomEmailTemplates(List<EmailTemplate> emailTemplates)
    {
        ProtectWriteMyData(ProgramConstants.EMAIL_TEMPLATES_FILENAME,
            emailTemplates.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTasksUser(List<TaskUser> tasksUser)
    {
        // User tasks are deduplicated by ID like the other lists.
        ProtectWriteMyData(ProgramConstants.TASKS_USER_FILENAME, tasksUser.GroupBy(x => x.ID).Select(x => x.First()).ToList());
    }

    public void WriteTasksAutomatic(List<TaskAutomatic> tasksAutomatic)
    {
        // Automatic tasks are filtered instead of deduplicated: only those created by the user or
        // currently disabled are saved, so a task with UserCreated false and Enabled true is left
        // out of the file.
        ProtectWriteMyData(ProgramConstants.TASKS_AUTOMATIC_FILENAME, tasksAutomatic.Where(x => x.UserCreated || !x.Enabled).ToList());
    }

    public void WriteUserAccess(UserAccess userAccess)
    {
        // User access is a single object and is written without filtering.
        ProtectWriteMyData(ProgramConstants.USER_ACCESS_FILENAME, userAccess);
    }

    /// <summary>
    ///     Write maps to an upload list, to be uploaded later
    /// </summary>
    public void WriteMapsToUpload(List<Territory> territories)
    {
        // The territories are written as given, with no ID deduplication, in the same protected,
        // versioned format as the other data files.
        ProtectWriteMyData(ProgramConstants.MAPS_TO_UPLOAD_FILENAME, territories);
    }

    /// <summary>
    ///     Write maps list to delete
    /// </summary>
    public void WriteMapsToDelete(List<string> mapsToDelete)
    {
        // The strings are stored in the given order, duplicates included.
        ProtectWriteMyData(ProgramConstants.MAPS_TO_DELETE_FILENAME, mapsToDelete);
    }

    /// <summary>
    /// Adds new sharing log entries to one protected log file. It first moves or removes the legacy
    /// log folder, then drops entries older than LOCAL_SHARING_LOG_MAX_DAYS and rewrites the file.
    /// </summary>
    public void WriteCongregationSharingLogsMyComputer(List<SharingLog> sharingLogs)
    {
        #region Move legacy logs

        //Delete the old log folder or move it to the new location
        if (Directory.Exists(ProgramConstants.OLD_SHARING_LOGS_FOLDER))
        {
            // If both folders exist, the old one is deleted with its contents rather than merged;
            // otherwise it is moved into place as the new folder. This block runs outside the try,
            // so its errors reach the caller, and it runs even when the list is empty.
            if (Directory.Exists(ProgramConstants.SHARING_LOGS_FOLDER))
            {
                Directory.Delete(ProgramConstants.OLD_SHARING_LOGS_FOLDER, true);
            }
            else
            {
                Directory.Move(ProgramConstants.OLD_SHARING_LOGS_FOLDER, ProgramConstants.SHARING_LOGS_FOLDER);
            }
        }

        #endregion

        // With no new entries, the file is left untouched, so old entries are only pruned on a
        // call that adds something.
        if (sharingLogs.Count > 0)
        {
            // The folder and file name are joined with a backslash.
            string filePath = ProgramConstants.SHARING_LOGS_FOLDER + "\\" +
                              ProgramConstants.LOCAL_SHARING_LOGS_FILENAME;

            try
            {
                if (!Directory.Exists(ProgramConstants.SHARING_LOGS_FOLDER))
                {
                    Directory.CreateDirectory(ProgramConstants.SHARING_LOGS_FOLDER);
                }

                var existingLogs = new List<SharingLog>();

                if (File.Exists(filePath))
                {
                    // The existing file is unprotected with the same entropy and parsed as a list.
                    // A failure here, or in any step before the final write, is caught below and
                    // leaves the file as it was.
                    existingLogs = JsonConvert.DeserializeObject<List<SharingLog>>(
                        HelperMethods.Unprotect(File.ReadAllText(filePath), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY));
                }

                //Add the data to the logs
                existingLogs.AddRange(sharingLogs);
                
                //Remove logs that are too old
                foreach (var sharingLog in existingLogs.Where(x => x.Date < DateTime.Now.AddDays(-ProgramConstants.LOCAL_SHARING_LOG_MAX_DAYS)).ToList())
                {
                    // Removal walks a ToList snapshot, because removing from existingLogs while
                    // enumerating its own Where query would throw. With a limit of 30 days, an
                    // entry dated 31 days ago is removed and one from 29 days ago stays; newly
                    // added entries are checked too.
                    existingLogs.Remove(sharingLog);
                }
                
                // The merged list is serialized with jsonSettings and protected with
                // LOCAL_DATA_ENTROPY before it overwrites the log file.
                string encryptSettings =
                    HelperMethods.Protect(JsonConvert.SerializeObject(existingLogs, jsonSettings), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY);
                File.WriteAllText(filePath, encryptSettings);
            }
            catch (Exception exc)
            {
                LogWriter.WriteErrorLog(exc.ToString());
            }
        }
    }

    /// <summary>
    /// Uses the same read, append, prune and rewrite cycle as the sharing log writer, but takes a
    /// single entry and uses LOCAL_PUBLIC_SPEAKER_SHARING_LOG_MAX_DAYS as the limit. There is no
    /// legacy folder handling and no empty check here.
    /// </summary>
    public void WritePublicSpeakerSharingCongregationsAndSpeakersLog(PublicSpeakerSharingLog publicSpeakerSharingLog)
    {
        string filePath = ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER + "\\" +
                          ProgramConstants.PUBLIC_SPEAKER_SHARING_CONGREGATIONS_AND_SPEAKERS_LOGS_FILENAME;

        try
        {
            if (!Directory.Exists(ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER);
            }

            var existingLogs = new List<PublicSpeakerSharingLog>();

            if (File.Exists(filePath))
            {
                // A missing file starts an empty list; otherwise the stored list is read back
                // through Unprotect with the local entropy.
                existingLogs = JsonConvert.DeserializeObject<List<PublicSpeakerSharingLog>>(
                    HelperMethods.Unprotect(File.ReadAllText(filePath), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY));
            }

            //Add the data to the logs
            existingLogs.Add(publicSpeakerSharingLog);

            //Remove logs that are too old
            foreach (var sharingLog in existingLogs.Where(x => x.Date < DateTime.Now.AddDays(-ProgramConstants.LOCAL_PUBLIC_SPEAKER_SHARING_LOG_MAX_DAYS)).ToList())
            {
                // Pruning runs after the new entry is added, so an entry whose Date is already
                // older than the limit is added and removed in the same call.
                existingLogs.Remove(sharingLog);
            }

            string encryptSettings =
                HelperMethods.Protect(JsonConvert.SerializeObject(existingLogs, jsonSettings), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY);
            File.WriteAllText(filePath, encryptSettings);
        }
        catch (Exception exc)
        {
           // The log text is prefixed with the method name and a newline, so entries from the two
           // public speaker log writers can be told apart.
           LogWriter.WriteErrorLog("WritePublicSpeakerSharingCongregationsAndSpeakersLog()" + Environment.NewLine + exc);
        }
    }

    /// <summary>
    /// Identical to the previous method except for the target file,
    /// PUBLIC_SPEAKER_SHARING_REQUESTS_LOGS_FILENAME; both use
    /// LOCAL_PUBLIC_SPEAKER_SHARING_LOG_MAX_DAYS.
    /// </summary>
    public void WritePublicSpeakerSharingRequestsLog(PublicSpeakerSharingLog publicSpeakerSharingLogs)
    {
        string filePath = ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER + "\\" +
                          ProgramConstants.PUBLIC_SPEAKER_SHARING_REQUESTS_LOGS_FILENAME;

        try
        {
            if (!Directory.Exists(ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER);
            }

            var existingLogs = new List<PublicSpeakerSharingLog>();

            if (File.Exists(filePath))
            {
                existingLogs = JsonConvert.DeserializeObject<List<PublicSpeakerSharingLog>>(
                    HelperMethods.Unprotect(File.ReadAllText(filePath), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY));
            }

            //Add the data to the logs
            existingLogs.Add(publicSpeakerSharingLogs);

            //Remove logs that are too old
            foreach (var sharingLog in existingLogs.Where(x => x.Date < DateTime.Now.AddDays(-ProgramConstants.LOCAL_PUBLIC_SPEAKER_SHARING_LOG_MAX_DAYS)).ToList())
            {
                // Uses a ToList snapshot for the same reason as the other log writers.
                existingLogs.Remove(sharingLog);
            }

            string encryptSettings =
                HelperMethods.Protect(JsonConvert.SerializeObject(existingLogs, jsonSettings), JWSchedulerDataObject.Config.LOCAL_DATA_ENTROPY);
            File.WriteAllText(filePath, encryptSettings);
        }
        catch (Exception exc)
        {
            LogWriter.WriteErrorLog("WritePublicSpeakerSharingRequestsLog()" + Environment.NewLine + exc);
        }
    }

    /// <summary>
    /// Keeps one plain-text log per data ID, newest entry first. Nothing is encrypted or pruned, so
    /// the file grows with every call.
    /// </summary>
    public void WriteEmailLog(string dataID, string emailLog)
    {
        // dataID is appended directly to EMAIL_LOGS_FOLDER with .txt added; an ID of abc gives
        // abc.txt in that folder.
        string filePath = ProgramConstants.EMAIL_LOGS_FOLDER + dataID + ".txt";

        try
        {
            if (!Directory.Exists(ProgramConstants.EMAIL_LOGS_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.EMAIL_LOGS_FOLDER);
            }

            string existingLog = "";
            if (File.Exists(filePath))
            {
                existingLog = File.ReadAllText(filePath);
            }

            // The new entry goes before the old text: writing B to a file holding A yields B, a
            // newline, then A.
            existingLog = emailLog + Environment.NewLine + existingLog;

            File.WriteAllText(filePath, existingLog);
        }
        catch (Exception exc)
        {
            LogWriter.WriteErrorLog(exc.ToString());
        }
    }

    /// <summary>
    /// Builds a password-protected zip of all app data. EncryptWriteAllBackupData first fills the
    /// temp folder, the folder is zipped into AUTOMATIC_BACKUP_FOLDER, and it is then emptied on a
    /// background task. Folder creation and name building run outside the try, so their errors
    /// reach the caller.
    /// </summary>
    public void WriteAutomaticBackup(bool preUpdateBackup)
    {
        //Make sure the directories exist
        if (!Directory.Exists(ProgramConstants.AUTOMATIC_BACKUP_FOLDER))
        {
            Directory.CreateDirectory(ProgramConstants.AUTOMATIC_BACKUP_FOLDER);
        }

        // The name starts with the local time as yyyy-MM-dd_HH-mm-ss, so names sort by creation
        // time. Then come the congregation name, the program version, a # and the build version. A
        // null data object or congregation leaves the name part empty because of the
        // null-conditional operators.
        string fileName = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + " " +
                          JWSchedulerDataObject?.Congregation?.Name +
                          " NW Scheduler " + ProgramConstants.PROGRAM_VERSION + " #" +
                          ProgramConstants.BUILD_VERSION + ".NWSchedulerBackup";

        // A pre-update backup gets " (BEFORE UPDATE)" before the extension. DateTime.Now is read
        // again here, and the first name is discarded.
        if (preUpdateBackup)
        {
            fileName = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + " " +
                       JWSchedulerDataObject?.Congregation?.Name +
                       " NW Scheduler " + ProgramConstants.PROGRAM_VERSION + " #" +
                       ProgramConstants.BUILD_VERSION +
                       " (BEFORE UPDATE).NWSchedulerBackup";
        }

        //Write the encrypted data to the temp folder
        EncryptWriteAllBackupData();

        try
        {
            using var zip = new ZipFile();
            // The zip password is the hash string GetStringSha256Hash returns for ZIP_KEY, not
            // ZIP_KEY itself; the public speaker export, the maintenance exports and the person
            // transfer use the same scheme.
            zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
            zip.Encryption = EncryptionAlgorithm.WinZipAes256;
            // The contents of TEMP_FOLDER, as written by EncryptWriteAllBackupData, become the
            // archive entries.
            zip.AddDirectory(ProgramConstants.TEMP_FOLDER);
            
            //Remove maps from the backup
            zip.RemoveSelectedEntries("Maps/*");
            
            // Saving happens after the Maps/ entries were removed, so map files placed in the temp
            // folder are left out of the archive.
            zip.Save(ProgramConstants.AUTOMATIC_BACKUP_FOLDER + fileName);
        }
        catch (Exception e1)
        {
            // The error is logged on a thread-pool task, so the backup call returns without
            // waiting for the log write; nothing is rethrown.
            _ = Task.Run(new Action(delegate { LogWriter.WriteErrorLog("WriteAutomaticBackupw() " + e1); } ));
        }

        // Cleanup is queued after the try, whose using declaration has already disposed the zip.
        // The task is not awaited and ClearTempFolder sleeps two seconds by default, so the temp
        // folder can still hold backup files for a short time after this method returns.
        _ = Task.Run(new Action(delegate
        {
            ClearTempFolder();
        } ));
    }

    /// <summary>
    /// Rewrites the temp folder with one encrypted file per data set, using the same versioned
    /// names as the data folder.
    /// </summary>
    public void EncryptWriteAllBackupData()
    {
        // This call must come first: it creates TEMP_FOLDER if missing, which
        // EncryptWriteBackupData does not do, and removes files from any earlier run so the zip
        // holds only this snapshot. Its default two-second wait applies.
        ClearTempFolder();

        EncryptWriteBackupData(ProgramConstants.CONGREGATION_FILENAME, JWSchedulerDataObject.Congregation);
        EncryptWriteBackupData(ProgramConstants.CONGREGATION_APP_FILENAME, JWSchedulerDataObject.CongregationApp);
        EncryptWriteBackupData(ProgramConstants.CONGREGATION_SCHEDULE_FILENAME, JWSchedulerDataObject.CongregationSchedule);
        EncryptWriteBackupData(ProgramConstants.CONGREGATION_TERRITORY_FILENAME, JWSchedulerDataObject.CongregationTerritory);
        // Collections are turned into lists with ToList but are not deduplicated by ID here,
        // unlike in the per-entity writers, so duplicates in memory reach the backup.
        EncryptWriteBackupData(ProgramConstants.CONGREGATION_EVENTS_FILENAME, JWSchedulerDataObject.CongregationEvents.ToList());
        EncryptWriteBackupData(ProgramConstants.CONGREGATION_ANNOUNCEMENTS_FILENAME, JWSchedulerDataObject.CongregationAnnouncements.ToList());
        EncryptWriteBackupData(ProgramConstants.CONGREGATION_DOCUMENTS_FILENAME, JWSchedulerDataObject.CongregationDocuments.ToList());
        EncryptWriteBackupData(ProgramConstants.CONGREGATION_FIELD_SERVICE_REPORTS_FILENAME, JWSchedulerDataObject.CongregationFieldServiceReports.ToList());
        EncryptWriteBackupData(ProgramConstants.FIELD_SERVICE_GROUPS_FILENAME, JWSchedulerDataObject.FieldServiceGroups.ToList());
        EncryptWriteBackupData(ProgramConstants.OTHER_GROUPS_FILENAME, JWSchedulerDataObject.OtherGroups.ToList());
        EncryptWriteBackupData(ProgramConstants.MEETING_ATTENDANCE_RECORDS_FILENAME, JWSchedulerDataObject.MeetingAttendanceRecords.ToList());
        EncryptWriteBackupData(ProgramConstants.CIRCUITS_FILENAME, JWSchedulerDataObject.Circuits.ToList());
        EncryptWriteBackupData(ProgramConstants.PUBLIC_SPEAKER_CONGREGATIONS_FILENAME, JWSchedulerDataObject.PublicSpeakerCongregations.ToList());
        EncryptWriteBackupData(ProgramConstants.PUBLIC_SPEAKERS_FILENAME, JWSchedulerDataObject.PublicSpeakers.ToList());
        EncryptWriteBackupData(ProgramConstants.PUBLIC_SPEAKER_REQUESTS_FILENAME, JWSchedulerDataObject.PublicSpeakerRequests.ToList());
        EncryptWriteBackupData(ProgramConstants.LITERATURE_ITEMS_FILENAME, JWSchedulerDataObject.LiteratureItems.ToList());
        EncryptWriteBackupData(ProgramConstants.LITERATURE_REQUESTS_FILENAME, JWSchedulerDataObject.LiteratureRequests.ToList());
        EncryptWriteBackupData(ProgramConstants.PERSONS_FILENAME, JWSchedulerDataObject.Persons.ToList());
        EncryptWriteBackupData(ProgramConstants.UNAVAILABLE_PERIODS_FILENAME, JWSchedulerDataObject.UnavailablePeriods.ToList());
        EncryptWriteBackupData(ProgramConstants.EMERGENCY_CONTACTS_FILENAME, JWSchedulerDataObject.EmergencyContacts.ToList());
        EncryptWriteBackupData(ProgramConstants.FAMILIES_FILENAME, JWSchedulerDataObject.Families.ToList());
        EncryptWriteBackupData(ProgramConstants.PUBLISHER_REPORTS_FILENAME, JWSchedulerDataObject.PublisherReports.ToList());
        EncryptWriteBackupData(ProgramConstants.CLM_SCHEDULES_FILENAME, JWSchedulerDataObject.CLMSchedules.ToList());
        EncryptWriteBackupData(ProgramConstants.CLM_ASSIGNMENTS_FILENAME, JWSchedulerDataObject.CLMAssignments.ToList());
        EncryptWriteBackupData(ProgramConstants.LOCAL_NEEDS_FILENAME, JWSchedulerDataObject.LocalNeeds.ToList());
        EncryptWriteBackupData(ProgramConstants.WEEKEND_MEETING_SCHEDULES_FILENAME, JWSchedulerDataObject.WeekendMeetingSchedules.ToList());
        EncryptWriteBackupData(ProgramConstants.ASSIGNMENTS_FILENAME, JWSchedulerDataObject.Assignments.ToList());
        EncryptWriteBackupData(ProgramConstants.DUTIES_FILENAME, JWSchedulerDataObject.Duties.ToList());
        EncryptWriteBackupData(ProgramConstants.FIELD_SERVICE_LOCATIONS_FILENAME, JWSchedulerDataObject.FieldServiceLocations.ToList());
        EncryptWriteBackupData(ProgramConstants.FIELD_SERVICE_MEETINGS_FILENAME, JWSchedulerDataObject.FieldServiceMeetings.ToList());
        EncryptWriteBackupData(ProgramConstants.FIELD_SERVICE_TEMPLATES_FILENAME, JWSchedulerDataObject.FieldServiceTemplates.ToList());
        EncryptWriteBackupData(ProgramConstants.PUBLIC_WITNESSING_LOCATIONS_FILENAME, JWSchedulerDataObject.PublicWitnessingLocations.ToList());
        EncryptWriteBackupData(ProgramConstants.PUBLIC_WITNESSING_RESERVATIONS_FILENAME, JWSchedulerDataObject.PublicWitnessingReservations.ToList());
        EncryptWriteBackupData(ProgramConstants.PUBLIC_WITNESSING_TEMPLATES_FILENAME, JWSchedulerDataObject.PublicWitnessingTemplates.ToList());
        EncryptWriteBackupData(ProgramConstants.MAINTENANCE_TASKS_FILENAME, JWSchedulerDataObject.MaintenanceTasks.ToList());
        EncryptWriteBackupData(ProgramConstants.MAINTENANCE_TASK_CATEGORIES_FILENAME, JWSchedulerDataObject.MaintenanceTaskCategories.ToList());
        EncryptWriteBackupData(ProgramConstants.CO_VISIT_ACTIVITIES_FILENAME, JWSchedulerDataObject.COVisitActivities.ToList());
        EncryptWriteBackupData(ProgramConstants.TERRITORIES_FILENAME, JWSchedulerDataObject.Territories.ToList());
        EncryptWriteBackupData(ProgramConstants.TERRITORY_ADDRESSES_FILENAME, JWSchedulerDataObject.TerritoryAddresses.ToList());
        EncryptWriteBackupData(ProgramConstants.TERRITORY_ADDRESS_APARTMENTS_FILENAME, JWSchedulerDataObject.TerritoryAddressApartments.ToList());
        EncryptWriteBackupData(ProgramConstants.TERRITORY_ASSIGNMENTS_FILENAME, JWSchedulerDataObject.TerritoryAssignments.ToList());
        EncryptWriteBackupData(ProgramConstants.TERRITORY_CAMPAIGNS_FILENAME, JWSchedulerDataObject.TerritoryCampaigns.ToList());
        EncryptWriteBackupData(ProgramConstants.TERRITORY_LABELS_FILENAME, JWSchedulerDataObject.TerritoryLabels.ToList());
        EncryptWriteBackupData(ProgramConstants.TERRITORY_AREAS_FILENAME, JWSchedulerDataObject.TerritoryAreas.ToList());
        EncryptWriteBackupData(ProgramConstants.TERRITORY_CATEGORIES_FILENAME, JWSchedulerDataObject.TerritoryCategories.ToList());
        EncryptWriteBackupData(ProgramConstants.DEVICES_FILENAME, JWSchedulerDataObject.Devices.ToList());
        EncryptWriteBackupData(ProgramConstants.EMAIL_TEMPLATES_FILENAME, JWSchedulerDataObject.EmailTemplates.ToList());
        EncryptWriteBackupData(ProgramConstants.TASKS_USER_FILENAME, JWSchedulerDataObject.TasksUser.ToList());
        // The backup keeps only user-created automatic tasks, while WriteTasksAutomatic also keeps
        // disabled ones; a disabled task that is not user-created is in the data file but not in
        // the backup.
        EncryptWriteBackupData(ProgramConstants.TASKS_AUTOMATIC_FILENAME, JWSchedulerDataObject.TasksAutomatic.Where(x => x.UserCreated).ToList());
        // UserAccess, like the first four entries, is passed as a single object.
        EncryptWriteBackupData(ProgramConstants.USER_ACCESS_FILENAME, JWSchedulerDataObject.UserAccess);
        // Shared persons are written only into the backup; none of the per-entity writers in this
        // class handles them.
        EncryptWriteBackupData(ProgramConstants.SHARED_PERSONS_FILENAME, JWSchedulerDataObject.SharedPersons.ToList());
    }

    /// <summary>
    /// Shared serializer settings: DefaultValueHandling.Ignore omits members equal to their type's
    /// default, such as null, 0 or false. The config, per-entity, log, backup and person-transfer
    /// writes use them; settings, timestamps and the other export files are serialized without
    /// them.
    /// </summary>
    private static readonly JsonSerializerSettings jsonSettings = new()
    {
        DefaultValueHandling = DefaultValueHandling.Ignore
    };

    /// <summary>
    /// Exports public speaker congregations and speakers into a password-protected zip at fileName.
    /// Each list is serialized without jsonSettings, encrypted with PUBLIC_SPEAKERS_TRANSFER_KEY
    /// and staged in the updates folder before zipping.
    /// </summary>
    public void ExportPublicSpeakers(List<PublicSpeakerCongregation> congregations, List<Person> publicSpeakers, string fileName)
    {
        try
        {
            //Make sure the directories exist
            if (!Directory.Exists(ProgramConstants.UPDATES_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.UPDATES_FOLDER);
            }

            // Clearing first keeps leftovers from earlier exports out of the archive, since the
            // whole folder is zipped below; this also waits two seconds.
            ClearUpdatesFolder();

            string filePath = ProgramConstants.UPDATES_FOLDER +
                              ProgramConstants.EXPORT_PUBLIC_SPEAKER_CONGREGATIONS_FILENAME;
            var encryptSettings =StringCipher.EncryptSharingData2024(JsonConvert.SerializeObject(congregations),
                    JWSchedulerDataObject.Config.PUBLIC_SPEAKERS_TRANSFER_KEY);
            File.WriteAllText(filePath, encryptSettings);

            filePath = ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_PUBLIC_SPEAKERS_FILENAME;
            encryptSettings = StringCipher.EncryptSharingData2024(JsonConvert.SerializeObject(publicSpeakers),
                JWSchedulerDataObject.Config.PUBLIC_SPEAKERS_TRANSFER_KEY);
            File.WriteAllText(filePath, encryptSettings);

            using var zip = new ZipFile();
            zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
            zip.Encryption = EncryptionAlgorithm.WinZipAes256;
            zip.AddDirectory(ProgramConstants.UPDATES_FOLDER);
            // Everything in the updates folder, including both staged files, goes into the
            // archive.
            zip.Save(fileName);

            // The staged files are removed afterwards with another two-second wait. If an earlier
            // step throws, this is skipped and the files remain until the next clear.
            ClearUpdatesFolder();
        }
        catch (Exception e1)
        {
            // The error is logged on a background task and not returned, so the caller cannot tell
            // the export failed.
            _ = Task.Run(new Action(delegate { LogWriter.WriteErrorLog(e1.ToString()); } ));
        }
    }

    /// <summary>
    ///     Export data to be imported into Keep Him Safe 
    /// </summary>
    public string WriteExportedKHSData(ExpandoObject congregationObject, string fileName)
    {
        // Writes the expando object as indented JSON into the updates folder and zips only that
        // file under fileName. Returns an empty string on success, or the method name plus the
        // exception text, which is also logged.
        try
        {
            // The JSON file is named after the target without its extension: a fileName of
            // export.zip stages export.json in UPDATES_FOLDER.
            string filePath = ProgramConstants.UPDATES_FOLDER + Path.GetFileNameWithoutExtension(fileName) + ".json";

            //Make sure the folder exists
            if (!Directory.Exists(ProgramConstants.UPDATES_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.UPDATES_FOLDER);
            }

            //Write all the congregation data
            File.WriteAllText(filePath, JsonConvert.SerializeObject(congregationObject, Formatting.Indented));

            //Compress data
            using var zip = new ZipFile();
            // This archive uses EXPORT_TO_KHS_KEY directly as the password, not a hash as the
            // backup and transfer archives do.
            zip.Password = JWSchedulerDataObject.Config.EXPORT_TO_KHS_KEY;
            zip.Encryption = EncryptionAlgorithm.WinZipAes256;
            // The empty directory path puts the JSON at the archive root.
            zip.AddFile(filePath, "");
            zip.Save(fileName);

            // The updates folder is cleared only afterwards, not before. Other files already there
            // are not zipped, because only the one file is added.
            ClearUpdatesFolder();

            // An empty string is the success signal.
            return "";
        }
        catch (Exception e1)
        {
            LogWriter.WriteErrorLog(e1.ToString());
            return "WriteExportedKHSData() Error: " + e1;
        }
    }

    /// <summary>
    ///     Export data to be imported into Circuit Asistant application
    /// </summary>
    public string ExportDataForCircuitAssistant(List<CongregationFieldServiceReport> congregationFieldServiceReports,
        List<MeetingAttendanceRecord> meetingAttendanceRecords, List<Person> persons,
        List<PublisherReport> publisherReports, string fileName)
    {
        // Writes four JSON files into the cleared updates folder: congregation reports,
        // attendance, persons and publisher reports. It then zips the folder with
        // EXPORT_TO_CIRCUIT_ASSISTANT_KEY as the password.
        try
        {
            //Make sure the directories exist
            if (!Directory.Exists(ProgramConstants.UPDATES_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.UPDATES_FOLDER);
            }

            // Clearing first matters because the whole folder is zipped at the end.
            ClearUpdatesFolder();

            //CongregationFieldServiceReports
            string filePath = ProgramConstants.UPDATES_FOLDER +
                              ProgramConstants.EXPORT_CONGREGATION_FIELD_SERVICE_REPORTS_FILENAME;

            // Each report becomes an anonymous object with a yyyy-MM month stamp and its
            // multi-line name lists joined with commas, so two names on separate lines become
            // "Name1,Name2". Only breaks matching Environment.NewLine are replaced, and a null
            // list field throws, which aborts the export and returns the error text.
            var exportCFSRs = congregationFieldServiceReports.Select(x => new
            {
                MonthCreated = x.Date.ToString("yyyy-MM"),
                PublishersList = x.PublishersList.Replace(Environment.NewLine, ","),
                PublishersCount = x.PublishersCount,
                PublishersBibleStudies = x.PublishersBibleStudies,
                AuxiliaryPioneersList = x.AuxiliaryPioneersList.Replace(Environment.NewLine, ","),
                AuxiliaryPioneersCount = x.AuxiliaryPioneersCount,
                AuxiliaryPioneersBibleStudies = x.AuxiliaryPioneersBibleStudies,
                AuxiliaryPioneersHours = x.AuxiliaryPioneersHours,
                RegularPioneersList = x.RegularPioneersList.Replace(Environment.NewLine, ","),
                RegularPioneersCount = x.RegularPioneersCount,
                RegularPioneersBibleStudies = x.RegularPioneersBibleStudies,
                RegularPioneersHours = x.RegularPioneersHours,
                SpecialPioneersList = x.SpecialPioneersList.Replace(Environment.NewLine, ","),
                SpecialPioneersCount = x.SpecialPioneersCount,
                SpecialPioneersBibleStudies = x.SpecialPioneersBibleStudies,
                SpecialPioneersHours = x.SpecialPioneersHours,
                ReportsToBranchList = x.ReportsToBranchList.Replace(Environment.NewLine, ","),
                ReportsToBranchCount = x.ReportsToBranchCount,
                ReportsToBranchBibleStudies = x.ReportsToBranchBibleStudies,
                ReactivatedPublishersList = x.ReactivatedPublishersList.Replace(Environment.NewLine, ","),
                NewInactivePublishersList = x.NewInactivePublishersList.Replace(Environment.NewLine, ","),
                ActivePublishersCount = x.ActivePublishersCount,
                IrregularPublishersCount = x.IrregularPublishersCount,
                InactivePublishersCount = x.InactivePublishersCount,
                ReactivatedPublishersCount = x.ReactivatedPublishersCount,
                NewInactivePublishersCount = x.NewInactivePublishersCount,
                UnbaptisedPublishersCount = x.UnbaptisedPublishersCount,
                AverageWeekendMeetingAttendance = x.AverageWeekendMeetingAttendance,
                Elders = x.Elders,
                MS = x.MS,
                FSGroups = x.FSGroups,
                Removed = x.Removed
            }).ToList();

            // Serialized without jsonSettings, so zero and false values are present in the
            // exported JSON.
            File.WriteAllText(filePath, JsonConvert.SerializeObject(exportCFSRs));

            //MeetingAttendanceRecords
            filePath = ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_MEETING_ATTENDANCE_FILENAME;

            // A LanguageGroupID of -2 is exported as the congregation's own name; any other value
            // is resolved through GetOtherGroupName.
            var exportMARs = meetingAttendanceRecords.Select(x => new
            {
                MonthCreated = x.Date.ToString("yyyy-MM"),
                Language = x.LanguageGroupID == -2 ? JWSchedulerDataObject.Congregation.Name : JWSchedulerDataObject.GetOtherGroupName(x.LanguageGroupID),
                Week1Midweek = x.Week1Midweek,
                Week1Weekend = x.Week1Weekend,
                Week2Midweek = x.Week2Midweek,
                Week2Weekend = x.Week2Weekend,
                Week3Midweek = x.Week3Midweek,
                Week3Weekend = x.Week3Weekend,
                Week4Midweek = x.Week4Midweek,
                Week4Weekend = x.Week4Weekend,
                Week5Midweek = x.Week5Midweek,
                Week5Weekend = x.Week5Weekend,
                TotalMidweekCombined = x.TotalMidweekCombined,
                TotalWeekendCombined = x.TotalWeekendCombined,
                TotalMidweek = x.TotalMidweek,
                TotalWeekend = x.TotalWeekend,
                TotalMidweekOnline = x.TotalMidweekOnline,
                TotalWeekendOnline = x.TotalWeekendOnline,
                AverageMidweekCombined = x.AverageMidweekCombined,
                AverageWeekendCombined = x.AverageWeekendCombined,
                AverageMidweek = x.AverageMidweek,
                AverageWeekend = x.AverageWeekend,
                AverageMidweekOnline = x.AverageMidweekOnline,
                AverageWeekendOnline = x.AverageWeekendOnline,
                NumberMidweek = x.NumberMidweek,
                NumberWeekend = x.NumberWeekend
            }).ToList();

            File.WriteAllText(filePath, JsonConvert.SerializeObject(exportMARs));

            //Persons
            filePath = ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_PERSONS_FILENAME;

            // Persons are mapped into TimothyObject instances, filled from each Person and from
            // the role person IDs stored on the congregation.
            var timothyObjects = new List<TimothyObject>();
            foreach (var person in JWSchedulerDataObject.PersonsListHere)
            {
                // Any gender other than Male becomes "female", and Anointed gives "Anointed",
                // otherwise "OS". Nullable dates become yyyy-MM-dd, or an empty string when null.
                // Each role flag is true when PersonID equals the matching ID on the congregation,
                // and servantKHOC is true for any of the three committee IDs. The baptised and
                // publisher flags are true when Privilege is in the fixed set listed for each.
                timothyObjects.Add(new TimothyObject
                {
                    uniqueId = person.PersonID,
                    nameFirst = person.FirstName,
                    nameMiddle = person.MiddleName,
                    nameLast = person.LastName,
                    suffix = person.Suffix,
                    displayName = person.DisplayName,
                    gender = person.Gender == Gender.Male ? "male" : "female",
                    hope = person.Anointed ? "Anointed" : "OS",
                    deaf = person.Deaf,
                    blind = person.Blind,
                    dateBirth = person.DOB == null ? "" : person.DOB.Value.ToString("yyyy-MM-dd"),
                    familyHead = person.FamilyHead,
                    familyID = person.FamilyID,
                    elderlyInfirm = person.ElderlyInfirm,
                    isBaptized = new[] { Privilege.PUB, Privilege.MS, Privilege.E }.Contains(person.Privilege),
                    dateBaptism = person.DateOfBaptism == null ? "" : person.DateOfBaptism.Value.ToString("yyyy-MM-dd"),
                    privilegeUBP = person.Privilege == Privilege.UBP,
                    privilegePublisher = new[] { Privilege.No, Privilege.MS, Privilege.E }.Contains(person.Privilege),
                    privilegeMS = person.Privilege == Privilege.MS,
                    privilegeElder = person.Privilege == Privilege.E,
                    inactive = person.Active == false,
                    privilegePioneer = person.PioneerStatus == PioneerStatusTypes.RegularPioneer,
                    privilegePioneerSpecial = person.PioneerStatus == PioneerStatusTypes.SpecialPioneer,
                    privilegeFieldMissionary = person.PioneerStatus == PioneerStatusTypes.FieldMissionary,
                    pioneerInfirm = person.InfirmRP,
                    pioneerStartDate = person.DateOfRP == null ? "" : person.DateOfRP.Value.ToString("yyyy-MM-dd"),
                    pioneerSchool = person.DateOfPioneerSchool == null ? "" : person.DateOfPioneerSchool.Value.ToString("yyyy-MM-dd"),
                    phoneHome = person.PhoneHome,
                    phoneMobile = person.PhoneMobile,
                    emailMain = person.Email,
                    addressHomeFull = person.Address,
                    elderCBOE = person.PersonID == JWSchedulerDataObject.Congregation.COBEPersonID,
                    elderSec = person.PersonID == JWSchedulerDataObject.Congregation.SecretaryPersonID,
                    elderSO = person.PersonID == JWSchedulerDataObject.Congregation.ServiceOverseerPersonID,
                    elderWTSC = person.PersonID == JWSchedulerDataObject.Congregation.WatchtowerStudyConductorPersonID,
                    elderLMMO = person.PersonID == JWSchedulerDataObject.Congregation.LMMOPersonID,
                    groupOverseer = person.GroupResponsibility == GroupResponsibilities.Overseer,
                    elderAuxCounselor = person.PersonID == JWSchedulerDataObject.Congregation.AuxiliaryCounselorPersonID,
                    servantAccounts = person.PersonID == JWSchedulerDataObject.Congregation.AccountsServantPersonID,
                    talkCoordinator = person.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID,
                    servantTerritory = person.PersonID == JWSchedulerDataObject.Congregation.TerritoryServantPersonID,
                    groupAssistant = person.GroupResponsibility == GroupResponsibilities.Assistant,
                    servantAV = person.PersonID == JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorPersonID,
                    servantKHOC = person.PersonID == JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee1PersonID ||
                                person.PersonID == JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee2PersonID ||
                                person.PersonID == JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee3PersonID
                });
            }

            // Serialized without jsonSettings, like the other files in this export.
            File.WriteAllText(filePath, JsonConvert.SerializeObject(timothyObjects));

            //PublisherReports
            filePath = ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_PUBLISHER_RECORDS_FILENAME;

            // Publisher reports carry PersonID, the same person property exported as uniqueId in
            // the persons file, with the month stamped as yyyy-MM.
            var exportPRs = publisherReports.Select(x => new
            {
                MonthCreated = x.Date.ToString("yyyy-MM"),
                PersonID = x.PersonID,
                SharedInMinistry = x.SharedInMinistry,
                Hours = x.Hours,
                BibleStudies = x.BibleStudies,
                Credit = x.Credit,
                AP = x.AP,
                Late = x.Late,
                Remarks = x.Remarks
            }).ToList();

            File.WriteAllText(filePath, JsonConvert.SerializeObject(exportPRs));

            using var zip = new ZipFile();
            // The Config key is used as the password directly, not hashed.
            zip.Password = JWSchedulerDataObject.Config.EXPORT_TO_CIRCUIT_ASSISTANT_KEY;
            zip.Encryption = EncryptionAlgorithm.WinZipAes256;
            zip.AddDirectory(ProgramConstants.UPDATES_FOLDER);
            zip.Save(fileName);

            ClearUpdatesFolder();

            return "";
        }
        catch (Exception exc1)
        {
            // The exception text is returned to the caller and not written to the error log;
            // staged files stay in the updates folder until the next clear.
            return exc1.ToString();
        }
    }

    /// <summary>
    ///     Export maintenance tasks/categories to NW Scheduler
    /// </summary>
    public string ExportMaintenanceCategoriesAndTasksToNWScheduler(string fileName)
    {
        // Zips two maintenance files from UPDATES_FOLDER into fileName, with the hashed ZIP_KEY as
        // password, placing both at the archive root. Nothing in this method writes those files,
        // so they have to be staged before the call; any failure comes back as the exception text.
        try
        {
            using var zip = new ZipFile();
            zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
            zip.Encryption = EncryptionAlgorithm.WinZipAes256;
            zip.AddFile(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_MAINTENANCE_CATEGORIES_FILENAME, "");
            zip.AddFile(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_MAINTENANCE_TASKS_FILENAME, "");
            zip.Save(fileName);

            // Clears the whole updates folder, not only the two zipped files, and waits two
            // seconds.
            ClearUpdatesFolder();

            return "";
        }
        catch (Exception exc1)
        {
            return exc1.ToString();
        }
    }

    /// <summary>
    ///     Export maintenance assignments to NW Scheduler
    /// </summary>
    public string ExportMaintenanceAssignmentsToNWScheduler(string fileName)
    {
        // Follows the same pattern for a single task assignments file, which also has to be staged
        // in UPDATES_FOLDER beforehand.
        try
        {
            using var zip = new ZipFile();
            zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
            zip.Encryption = EncryptionAlgorithm.WinZipAes256;
            zip.AddFile(ProgramConstants.UPDATES_FOLDER + ProgramConstants.EXPORT_MAINTENANCE_TASK_ASSIGNMENTS_FILENAME, "");
            zip.Save(fileName);

            ClearUpdatesFolder();

            return "";
        }
        catch (Exception exc1)
        {
            return exc1.ToString();
        }
    }

    /// <summary>
    /// Packs persons, publisher reports and emergency contacts into a zip at fileName protected by
    /// the hashed ZIP_KEY. Each list is serialized with jsonSettings and encrypted with
    /// PERSONS_TRANSFER_KEY. Errors are logged and swallowed.
    /// </summary>
    public void TransferPersonsToNWScheduler(List<Person> persons, List<PublisherReport> publisherReports, List<EmergencyContact> emergencyContacts, string fileName)
    {
        try
        {
            //Make sure the directories exist
            if (!Directory.Exists(ProgramConstants.UPDATES_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.UPDATES_FOLDER);
            }

            ClearUpdatesFolder();

            // All three staged files use the same key; their order does not matter because the
            // folder is zipped as a whole.
            string filePath = ProgramConstants.UPDATES_FOLDER + ProgramConstants.TRANSFER_PERSON_FILENAME;
            var encryptSettings =
                StringCipher.EncryptSharingData2024(JsonConvert.SerializeObject(persons, jsonSettings), JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY);
            File.WriteAllText(filePath, encryptSettings);

            filePath = ProgramConstants.UPDATES_FOLDER + ProgramConstants.TRANSFER_PUBLISHER_REPORTS_FILENAME;
            encryptSettings =
                StringCipher.EncryptSharingData2024(JsonConvert.SerializeObject(publisherReports, jsonSettings), JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY);
            File.WriteAllText(filePath, encryptSettings);

            filePath = ProgramConstants.UPDATES_FOLDER + ProgramConstants.TRANSFER_EMERGENCY_CONTACTS_FILENAME;
            encryptSettings =
                StringCipher.EncryptSharingData2024(JsonConvert.SerializeObject(emergencyContacts, jsonSettings), JWSchedulerDataObject.Config.PERSONS_TRANSFER_KEY);
            File.WriteAllText(filePath, encryptSettings);

            //Delete file if exists
            if (File.Exists(fileName))
            {
                // If the existing file cannot be deleted, for example because it is locked, the
                // exception is logged and no archive is written.
                File.Delete(fileName);
            }

            //Compress data
            using var zip = new ZipFile();
            zip.Password = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.Config.ZIP_KEY);
            zip.Encryption = EncryptionAlgorithm.WinZipAes256;
            // Only the three staged files are in the folder at this point, because it was cleared
            // at the start.
            zip.AddDirectory(ProgramConstants.UPDATES_FOLDER);
            zip.Save(fileName);

            ClearUpdatesFolder();
        }
        catch (Exception exc)
        {
            // The caller is not told about a failure; only the error log records it.
            LogWriter.WriteErrorLog(exc.ToString());
        }
    }

    /// <summary>
    ///     Clears the updates folder
    /// </summary>
    public void ClearUpdatesFolder(bool wait = true)
    {
        // Empties UPDATES_FOLDER, creating it when missing, so export methods can stage files
        // there. With wait left at true, the call then blocks for two seconds.
        try
        {
            if (!Directory.Exists(ProgramConstants.UPDATES_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.UPDATES_FOLDER);
            }

            //Empty the Folder first
            foreach (var fileInfo in new DirectoryInfo(ProgramConstants.UPDATES_FOLDER).GetFiles())
            {
                // Top-level files are deleted first. A file that cannot be deleted throws, and the
                // catch ends the clear there, leaving the rest in place.
                fileInfo.Delete();
            }

            foreach (var info in new DirectoryInfo(ProgramConstants.UPDATES_FOLDER).GetDirectories())
            {
                // Subfolders are deleted recursively with their contents.
                info.Delete(true);
            }

            if (wait)
            {
                // Thread.Sleep blocks the calling thread; passing false skips the pause.
                Thread.Sleep(2000);
            }
        }
        catch (Exception e1)
        {
            LogWriter.WriteErrorLog(e1.ToString());
        }
    }

    /// <summary>
    ///     Clears the temp folder
    /// </summary>
    public void ClearTempFolder(bool wait = true)
    {
        // Runs the same emptying routine for TEMP_FOLDER, which holds the staged backup files;
        // EncryptWriteAllBackupData relies on it to create that folder.
        try
        {
            if (!Directory.Exists(ProgramConstants.TEMP_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.TEMP_FOLDER);
            }

            //Empty the Folder first
            foreach (var fileInfo in new DirectoryInfo(ProgramConstants.TEMP_FOLDER).GetFiles())
            {
                fileInfo.Delete();
            }

            foreach (var info in new DirectoryInfo(ProgramConstants.TEMP_FOLDER).GetDirectories())
            {
                info.Delete(true);
            }

            if (wait)
            {
                Thread.Sleep(2000);
            }
        }
        catch (Exception e1)
        {
             // Unlike in the updates version, the error is logged from a thread-pool task.
             _ = Task.Run(new Action(delegate { LogWriter.WriteErrorLog(e1.ToString()); }));
        }
    }

    /// <summary>
    ///     Clears the attachments folder
    /// </summary>
    public void ClearAttachmentsFolder(bool wait = true)
    {
        // Runs the same emptying routine for ATTACHMENTS_FOLDER, with errors logged directly.
        try
        {
            if (!Directory.Exists(ProgramConstants.ATTACHMENTS_FOLDER))
            {
                Directory.CreateDirectory(ProgramConstants.ATTACHMENTS_FOLDER);
            }

            //Empty the Folder first
            foreach (var fileInfo in new DirectoryInfo(ProgramConstants.ATTACHMENTS_FOLDER).GetFiles())
            {
                fileInfo.Delete();
            }

            foreach (var info in new DirectoryInfo(ProgramConstants.ATTACHMENTS_FOLDER).GetDirectories())
            {
                info.Delete(true);
            }

            if (wait)
            {
                Thread.Sleep(2000);
            }
        }
        catch (Exception e1)
        {
            LogWriter.WriteErrorLog(e1.ToString());
        }
    }

    /// <summary>
    ///     Clears maps folder
    /// </summary>
    public async Task ClearMapsFolderAsync()
    {
        // Deletes the files in MAPS_FOLDER_NEW, creating it if missing, then waits two seconds
        // without blocking the thread.
        try
        {
            if (!Directory.Exists(ProgramConstants.MAPS_FOLDER_NEW))
            {
                Directory.CreateDirectory(ProgramConstants.MAPS_FOLDER_NEW);
            }

            // Only top-level files are removed; subfolders and their contents stay.
            foreach (var fileInfo in new DirectoryInfo(ProgramConstants.MAPS_FOLDER_NEW).GetFiles())
            {
                fileInfo.Delete();
            }

            // The deletes above run synchronously; the awaiting caller resumes only after this
            // pause.
            await Task.Delay(2000);
        }
        catch (Exception e1)
        {
            _ = Task.Run(new Action(delegate { LogWriter.WriteErrorLog(e1.ToString()); }));
        }
    }

    /// <summary>
    /// Delete old automatic backups, keep the most recent ones
    /// </summary>
    public void DeleteOldAutomaticBackups()
    {
        // Keeps the newest BACKUPS_TO_KEEP files by last write time and deletes the rest.
        try
        {
            if (Directory.Exists(ProgramConstants.AUTOMATIC_BACKUP_FOLDER))
            {
                // Sorting newest first and skipping the kept count leaves only the older files in
                // the loop: with BACKUPS_TO_KEEP of 5 and eight backups, the three oldest are
                // deleted. Every file in the folder counts, whatever its extension, and a missing
                // folder means nothing is done.
                foreach (var fileInfo in new DirectoryInfo(ProgramConstants.AUTOMATIC_BACKUP_FOLDER).GetFiles().OrderByDescending(x => x.LastWriteTime).Skip(ProgramConstants.BACKUPS_TO_KEEP))
                {
                    fileInfo.Delete();
                }
            }
        }
        catch (Exception e1)
        {
            LogWriter.WriteErrorLog(e1.ToString());
        }
    }

    /// <summary>
    /// Delete all automatic backups if they exist
    /// </summary>
    public void DeleteAllAutomaticBackups()
    {
        try
        {
            if (Directory.Exists(ProgramConstants.AUTOMATIC_BACKUP_FOLDER))
            {
                // The whole folder goes with its contents; the next automatic backup recreates it.
                Directory.Delete(ProgramConstants.AUTOMATIC_BACKUP_FOLDER, true);
            }
        }
        catch (Exception e1)
        {
            LogWriter.WriteErrorLog(e1.ToString());
        }
    }

    /// <summary>
    /// Attempt to delete the registration key file.
    /// </summary>
    public void DeleteRegistrationKey()
    {
        // Unlike the blank-key path in WriteRegistrationKey, failures here are logged rather than
        // thrown.
        try
        {
            // File.Delete does nothing when the file is absent, so calling this without a saved
            // key is harmless.
            File.Delete(ProgramConstants.NW_SCHEDULER_FOLDER + ProgramConstants.REGISTRATION_KEY_FILENAME);
        }
        catch (Exception e1)
        {
            LogWriter.WriteErrorLog(e1.ToString());
        }
    }

}
