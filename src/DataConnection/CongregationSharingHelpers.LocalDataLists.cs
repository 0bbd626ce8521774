/*
 * Moves congregation data between untyped shared lists and the local JWSchedulerDataObject store,
 * one SharedDataTypes value at a time. AddUpdateLocalSharedDataList goes inward: it turns each
 * loose item into its model type with a JSON round trip, passes it to the store's add or update
 * method for that type with fromSharing set, and joins one log entry per item into the returned
 * string. GetLocalDataDictionary goes outward: it picks the local items of one type, some filtered
 * by ID group, assignment type, task owner or custom flag, and ToLocalDataDictionary keys them by
 * string ID. Several enum values share one model type and one store method when adding, and differ
 * only in the filter used when reading. The class keeps no state between calls; all data lives in
 * the JWSchedulerDataObject passed in.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.DataConnection
{
    static partial class CongregationSharingHelpers
    {
        /// <summary>
        /// Applies each received item of one shared type to the local store and returns the joined
        /// sync log text. Each element goes through serialize, deserialize into the concrete model,
        /// then the store's Update or AddUpdate method, always with fromSharing: true. Items are
        /// handled one by one in list order, so if the same record appears twice, the later copy is
        /// applied after the earlier one. An empty list applies nothing and returns "".
        /// </summary>
        public static string AddUpdateLocalSharedDataList(SharedDataTypes sharedDataType, JWSchedulerDataObject JWSchedulerDataObject, List<object> localDataToAddUpdateList)
        {
            // Holds the log text and starts empty, so a call with no items returns "" rather than
            // null.
            string text = "";
            // Elements are typed dynamic, so the serializer call and the typed deserialize below
            // bind at run time against whatever object each element actually is.
            foreach (dynamic data in localDataToAddUpdateList)
            {
                // The round trip through a JSON string converts any element shape that Json.NET
                // can serialize, such as a parsed JSON object or a loosely typed record, into the
                // exact model class the store method expects.
                dynamic jsonOfObject = JsonConvert.SerializeObject(data);
                // Starts as null so a SharedDataTypes value with no case below skips the store
                // call. It still reaches the log call after the switch, with a null item.
                dynamic item = null;
                switch (sharedDataType)
                {
                    // The four congregation-level types below are single records and use Update...
                    // methods; every later case uses an AddUpdate... method on a collection.
                    case SharedDataTypes.Congregation:
                        item = JsonConvert.DeserializeObject<Congregation>(jsonOfObject);
                        JWSchedulerDataObject.UpdateCongregation(item, fromSharing: true);
                        break;
                    case SharedDataTypes.CongregationApp:
                        item = JsonConvert.DeserializeObject<CongregationApp>(jsonOfObject);
                        JWSchedulerDataObject.UpdateCongregationApp(item, fromSharing: true);
                        break;
                    case SharedDataTypes.CongregationSchedule:
                        item = JsonConvert.DeserializeObject<CongregationSchedule>(jsonOfObject);
                        JWSchedulerDataObject.UpdateCongregationSchedule(item, fromSharing: true);
                        break;
                    case SharedDataTypes.CongregationTerritory:
                        item = JsonConvert.DeserializeObject<CongregationTerritory>(jsonOfObject);
                        JWSchedulerDataObject.UpdateCongregationTerritory(item, fromSharing: true);
                        break;
                    case SharedDataTypes.CongregationAnnouncement:
                        item = JsonConvert.DeserializeObject<CongregationAnnouncement>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateCongregationAnnouncement(item, fromSharing: true);
                        break;
                    case SharedDataTypes.CongregationDocument:
                        item = JsonConvert.DeserializeObject<CongregationDocument>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateCongregationDocument(item, fromSharing: true);
                        break;
                    case SharedDataTypes.CongregationEvent:
                        item = JsonConvert.DeserializeObject<CongregationEvent>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateCongregationEvent(item, fromSharing: true);
                        break;
                    case SharedDataTypes.CongregationFieldServiceReport:
                        item = JsonConvert.DeserializeObject<CongregationFieldServiceReport>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateCongregationFieldServiceReport(item, fromSharing: true);
                        break;
                    case SharedDataTypes.FieldServiceGroup:
                        item = JsonConvert.DeserializeObject<FieldServiceGroup>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateFieldServiceGroup(item, fromSharing: true);
                        break;
                    case SharedDataTypes.OtherGroup:
                        item = JsonConvert.DeserializeObject<OtherGroup>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateOtherGroup(item, fromSharing: true);
                        break;
                    case SharedDataTypes.Family:
                        item = JsonConvert.DeserializeObject<Family>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateFamily(item, fromSharing: true);
                        break;
                    case SharedDataTypes.Circuit:
                        item = JsonConvert.DeserializeObject<Circuit>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateCircuit(item, fromSharing: true);
                        break;
                    case SharedDataTypes.PublicSpeakerCongregation:
                        item = JsonConvert.DeserializeObject<PublicSpeakerCongregation>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(item, fromSharing: true);
                        break;
                    // Public speakers use the Person model, like the Person case further down, but
                    // go to AddUpdatePublicSpeaker. The enum value, not the model class, decides
                    // which store list is touched.
                    case SharedDataTypes.PublicSpeaker:
                        item = JsonConvert.DeserializeObject<Person>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdatePublicSpeaker(item, fromSharing: true);
                        break;
                    case SharedDataTypes.PublicSpeakerRequest:
                        item = JsonConvert.DeserializeObject<PublicSpeakerRequest>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdatePublicSpeakerRequest(item, fromSharing: true);
                        break;
                    case SharedDataTypes.MeetingAttendanceRecord:
                        item = JsonConvert.DeserializeObject<MeetingAttendanceRecord>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateMeetingAttendanceRecord(item, fromSharing: true);
                        break;
                    case SharedDataTypes.LiteratureRequest:
                        item = JsonConvert.DeserializeObject<LiteratureRequest>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateLiteratureRequest(item, fromSharing: true);
                        break;
                    case SharedDataTypes.LiteratureItem:
                        item = JsonConvert.DeserializeObject<LiteratureItem>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateLiteratureItem(item, fromSharing: true);
                        break;
                    case SharedDataTypes.Person:
                        item = JsonConvert.DeserializeObject<Person>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdatePerson(item, fromSharing: true);
                        break;
                    // The AwayPeriod enum value maps to the UnavailablePeriod model and store
                    // method; the names differ, but the pairing is fixed here and in
                    // GetLocalDataDictionary.
                    case SharedDataTypes.AwayPeriod:
                        item = JsonConvert.DeserializeObject<UnavailablePeriod>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateUnavailablePeriod(item, fromSharing: true);
                        break;
                    case SharedDataTypes.EmergencyContact:
                        item = JsonConvert.DeserializeObject<EmergencyContact>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateEmergencyContact(item, fromSharing: true);
                        break;
                    case SharedDataTypes.PublisherReport:
                        item = JsonConvert.DeserializeObject<PublisherReport>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdatePublisherReport(item, fromSharing: true);
                        break;
                    case SharedDataTypes.CLMSchedule:
                        item = JsonConvert.DeserializeObject<CLMSchedule>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateCLMSchedule(item, fromSharing: true);
                        break;
                    case SharedDataTypes.CLMAssignment:
                        item = JsonConvert.DeserializeObject<CLMAssignment>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateCLMAssignment(item, fromSharing: true);
                        break;
                    case SharedDataTypes.LocalNeed:
                        item = JsonConvert.DeserializeObject<LocalNeed>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateLocalNeed(item, fromSharing: true);
                        break;
                    case SharedDataTypes.WeekendMeetingSchedule:
                        item = JsonConvert.DeserializeObject<WeekendMeetingSchedule>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateWeekendMeetingSchedule(item, fromSharing: true);
                        break;
                    // All three assignment types deserialize to Assignment and call the same
                    // AddUpdateAssignment. The split matters only when reading, where
                    // GetLocalDataDictionary filters assignments by their Type for each enum
                    // value.
                    case SharedDataTypes.AssignmentPublicTalk:
                        item = JsonConvert.DeserializeObject<Assignment>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateAssignment(item, fromSharing: true);
                        break;
                    case SharedDataTypes.AssignmentWeekend:
                        item = JsonConvert.DeserializeObject<Assignment>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateAssignment(item, fromSharing: true);
                        break;
                    case SharedDataTypes.AssignmentFieldService:
                        item = JsonConvert.DeserializeObject<Assignment>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateAssignment(item, fromSharing: true);
                        break;
                    case SharedDataTypes.Duty:
                        item = JsonConvert.DeserializeObject<Duty>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateDuty(item, fromSharing: true);
                        break;
                    case SharedDataTypes.FieldServiceLocation:
                        item = JsonConvert.DeserializeObject<FieldServiceLocation>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateFieldServiceLocation(item, fromSharing: true);
                        break;
                    case SharedDataTypes.FieldServiceMeeting:
                        item = JsonConvert.DeserializeObject<FieldServiceMeeting>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateFieldServiceMeeting(item, fromSharing: true);
                        break;
                    case SharedDataTypes.FieldServiceTemplate:
                        item = JsonConvert.DeserializeObject<FieldServiceTemplate>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateFieldServiceTemplate(item, fromSharing: true);
                        break;
                    case SharedDataTypes.PublicWitnessingLocation:
                        item = JsonConvert.DeserializeObject<PublicWitnessingLocation>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdatePublicWitnessingLocation(item, fromSharing: true);
                        break;
                    // Reservations, territory addresses, apartments and territory assignments are
                    // the only calls here that also pass fromApp: false; the other store methods
                    // are called with fromSharing alone.
                    case SharedDataTypes.PublicWitnessingReservation:
                        item = JsonConvert.DeserializeObject<PublicWitnessingReservation>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(item, fromSharing: true, fromApp: false);
                        break;
                    case SharedDataTypes.PublicWitnessingTemplate:
                        item = JsonConvert.DeserializeObject<PublicWitnessingTemplate>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdatePublicWitnessingTemplate(item, fromSharing: true);
                        break;
                    case SharedDataTypes.MaintenanceTaskCategory:
                        item = JsonConvert.DeserializeObject<MaintenanceTaskCategory>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateMaintenanceTaskCategory(item, fromSharing: true);
                        break;
                    case SharedDataTypes.MaintenanceTask:
                        item = JsonConvert.DeserializeObject<MaintenanceTask>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateMaintenanceTask(item, fromSharing: true);
                        break;
                    case SharedDataTypes.COVisitActivity:
                        item = JsonConvert.DeserializeObject<COVisitActivity>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateCOVisitActivity(item, fromSharing: true);
                        break;
                    // The three numbered territory types share one model and store call; the
                    // number only selects an ID group when local data is read in
                    // GetLocalDataDictionary.
                    case SharedDataTypes.Territory1:
                    case SharedDataTypes.Territory2:
                    case SharedDataTypes.Territory3:
                        item = JsonConvert.DeserializeObject<Territory>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritory(item, fromSharing: true);
                        break;
                    // Same grouping as territories: address types 1 to 3 go to one store method,
                    // and their group number is used only on the read side.
                    case SharedDataTypes.TerritoryAddress1:
                    case SharedDataTypes.TerritoryAddress2:
                    case SharedDataTypes.TerritoryAddress3:
                        item = JsonConvert.DeserializeObject<TerritoryAddress>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritoryAddress(item, fromSharing: true, fromApp: false);
                        break;
                    // Apartments follow the same three-group pattern as territories and addresses.
                    case SharedDataTypes.TerritoryAddressApartment1:
                    case SharedDataTypes.TerritoryAddressApartment2:
                    case SharedDataTypes.TerritoryAddressApartment3:
                        item = JsonConvert.DeserializeObject<TerritoryAddressApartment>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(item, fromSharing: true, fromApp: false);
                        break;
                    case SharedDataTypes.TerritoryAssignment:
                        item = JsonConvert.DeserializeObject<TerritoryAssignment>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritoryAssignment(item, fromSharing: true, fromApp: false);
                        break;
                    case SharedDataTypes.TerritoryCampaign:
                        item = JsonConvert.DeserializeObject<TerritoryCampaign>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritoryCampaign(item, fromSharing: true);
                        break;
                    case SharedDataTypes.TerritoryCategory:
                        item = JsonConvert.DeserializeObject<TerritoryCategory>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritoryCategory(item, fromSharing: true);
                        break;
                    case SharedDataTypes.TerritoryArea:
                        item = JsonConvert.DeserializeObject<TerritoryArea>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritoryArea(item, fromSharing: true);
                        break;
                    case SharedDataTypes.TerritoryLabel:
                        item = JsonConvert.DeserializeObject<TerritoryLabel>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritoryLabel(item, fromSharing: true);
                        break;
                    case SharedDataTypes.TaskUser:
                        item = JsonConvert.DeserializeObject<TaskUser>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTaskUser(item, fromSharing: true);
                        break;
                    case SharedDataTypes.EmailTemplate:
                        item = JsonConvert.DeserializeObject<EmailTemplate>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateEmailTemplate(item, fromSharing: true);
                        break;
                }


                // Appends one log entry per element, built from the type, the store and the
                // deserialized item, with sent: false. Entries are concatenated exactly as
                // returned; no separator is added here.
                text += CongregationSharingLogCreator.CreateSharingDataSyncLog(sharedDataType, JWSchedulerDataObject, item, sent: false);
            }

            // The combined log for every element, in list order.
            return text;
        }

        /// <summary>
        /// The local data of a shared data type, keyed by ID as the server's list is (the counterpart of AddUpdateLocalSharedDataList):
        /// the same selections as the Sync... methods of SharingConnector (territory lists by ID group, assignments by type,
        /// only custom e-mail templates, user tasks that are not local to this user).
        /// </summary>
        public static Dictionary<string, object> GetLocalDataDictionary(SharedDataTypes sharedDataType, JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Each case returns a new dictionary from ToLocalDataDictionary. The single
            // congregation records are wrapped in one-element arrays, and the list types are
            // passed whole or through a Where filter.
            switch (sharedDataType)
            {
                case SharedDataTypes.Congregation:
                    // A one-element array lets the single record use the same helper. If the
                    // property is null, the helper skips it and the result is an empty dictionary.
                    return ToLocalDataDictionary(new[] { JWSchedulerDataObject.Congregation });
                case SharedDataTypes.CongregationApp:
                    return ToLocalDataDictionary(new[] { JWSchedulerDataObject.CongregationApp });
                case SharedDataTypes.CongregationSchedule:
                    return ToLocalDataDictionary(new[] { JWSchedulerDataObject.CongregationSchedule });
                case SharedDataTypes.CongregationTerritory:
                    return ToLocalDataDictionary(new[] { JWSchedulerDataObject.CongregationTerritory });
                case SharedDataTypes.CongregationAnnouncement:
                    return ToLocalDataDictionary(JWSchedulerDataObject.CongregationAnnouncements);
                case SharedDataTypes.CongregationDocument:
                    return ToLocalDataDictionary(JWSchedulerDataObject.CongregationDocuments);
                case SharedDataTypes.CongregationEvent:
                    return ToLocalDataDictionary(JWSchedulerDataObject.CongregationEvents);
                case SharedDataTypes.CongregationFieldServiceReport:
                    return ToLocalDataDictionary(JWSchedulerDataObject.CongregationFieldServiceReports);
                case SharedDataTypes.FieldServiceGroup:
                    return ToLocalDataDictionary(JWSchedulerDataObject.FieldServiceGroups);
                case SharedDataTypes.OtherGroup:
                    return ToLocalDataDictionary(JWSchedulerDataObject.OtherGroups);
                case SharedDataTypes.Family:
                    return ToLocalDataDictionary(JWSchedulerDataObject.Families);
                case SharedDataTypes.Circuit:
                    return ToLocalDataDictionary(JWSchedulerDataObject.Circuits);
                case SharedDataTypes.PublicSpeakerCongregation:
                    return ToLocalDataDictionary(JWSchedulerDataObject.PublicSpeakerCongregations);
                case SharedDataTypes.PublicSpeaker:
                    // Public speakers come from their own PublicSpeakers list, separate from
                    // Persons below, matching the separate store methods used when adding.
                    return ToLocalDataDictionary(JWSchedulerDataObject.PublicSpeakers);
                case SharedDataTypes.PublicSpeakerRequest:
                    return ToLocalDataDictionary(JWSchedulerDataObject.PublicSpeakerRequests);
                case SharedDataTypes.MeetingAttendanceRecord:
                    return ToLocalDataDictionary(JWSchedulerDataObject.MeetingAttendanceRecords);
                case SharedDataTypes.LiteratureRequest:
                    return ToLocalDataDictionary(JWSchedulerDataObject.LiteratureRequests);
                case SharedDataTypes.LiteratureItem:
                    return ToLocalDataDictionary(JWSchedulerDataObject.LiteratureItems);
                case SharedDataTypes.Person:
                    return ToLocalDataDictionary(JWSchedulerDataObject.Persons);
                case SharedDataTypes.AwayPeriod:
                    // AwayPeriod reads the UnavailablePeriods list, the same list the add side
                    // writes to through AddUpdateUnavailablePeriod.
                    return ToLocalDataDictionary(JWSchedulerDataObject.UnavailablePeriods);
                case SharedDataTypes.EmergencyContact:
                    return ToLocalDataDictionary(JWSchedulerDataObject.EmergencyContacts);
                case SharedDataTypes.PublisherReport:
                    return ToLocalDataDictionary(JWSchedulerDataObject.PublisherReports);
                case SharedDataTypes.CLMSchedule:
                    return ToLocalDataDictionary(JWSchedulerDataObject.CLMSchedules);
                case SharedDataTypes.CLMAssignment:
                    return ToLocalDataDictionary(JWSchedulerDataObject.CLMAssignments);
                case SharedDataTypes.LocalNeed:
                    return ToLocalDataDictionary(JWSchedulerDataObject.LocalNeeds);
                case SharedDataTypes.WeekendMeetingSchedule:
                    return ToLocalDataDictionary(JWSchedulerDataObject.WeekendMeetingSchedules);
                case SharedDataTypes.AssignmentPublicTalk:
                    // Assignments share one list, so each assignment enum value keeps only items
                    // whose Type passes that value's HelperMethods check. An assignment whose Type
                    // passes none of the three checks appears in none of these dictionaries.
                    return ToLocalDataDictionary(JWSchedulerDataObject.Assignments.Where(x => HelperMethods.IsAssignmentPublicTalk(x.Type)));
                case SharedDataTypes.AssignmentWeekend:
                    // Weekend assignments are picked by IsAssignmentWeekend on the same shared
                    // Assignments list.
                    return ToLocalDataDictionary(JWSchedulerDataObject.Assignments.Where(x => HelperMethods.IsAssignmentWeekend(x.Type)));
                case SharedDataTypes.AssignmentFieldService:
                    // Field service assignments are picked by IsAssignmentFieldService, again from
                    // the shared list.
                    return ToLocalDataDictionary(JWSchedulerDataObject.Assignments.Where(x => HelperMethods.IsAssignmentFieldService(x.Type)));
                case SharedDataTypes.Duty:
                    return ToLocalDataDictionary(JWSchedulerDataObject.Duties);
                case SharedDataTypes.FieldServiceLocation:
                    return ToLocalDataDictionary(JWSchedulerDataObject.FieldServiceLocations);
                case SharedDataTypes.FieldServiceMeeting:
                    return ToLocalDataDictionary(JWSchedulerDataObject.FieldServiceMeetings);
                case SharedDataTypes.FieldServiceTemplate:
                    return ToLocalDataDictionary(JWSchedulerDataObject.FieldServiceTemplates);
                case SharedDataTypes.PublicWitnessingLocation:
                    return ToLocalDataDictionary(JWSchedulerDataObject.PublicWitnessingLocations);
                case SharedDataTypes.PublicWitnessingReservation:
                    return ToLocalDataDictionary(JWSchedulerDataObject.PublicWitnessingReservations);
                case SharedDataTypes.PublicWitnessingTemplate:
                    return ToLocalDataDictionary(JWSchedulerDataObject.PublicWitnessingTemplates);
                case SharedDataTypes.MaintenanceTaskCategory:
                    return ToLocalDataDictionary(JWSchedulerDataObject.MaintenanceTaskCategories);
                case SharedDataTypes.MaintenanceTask:
                    return ToLocalDataDictionary(JWSchedulerDataObject.MaintenanceTasks);
                case SharedDataTypes.COVisitActivity:
                    return ToLocalDataDictionary(JWSchedulerDataObject.COVisitActivities);
                case SharedDataTypes.Territory1:
                    // Territories are split into three lists by IsIDInGroup with groups 1, 2 and
                    // 3. Each numbered enum value reads only its own group, while the add side
                    // sends all three to one store method.
                    return ToLocalDataDictionary(JWSchedulerDataObject.Territories.Where(x => HelperMethods.IsIDInGroup(x.ID, 1)));
                case SharedDataTypes.Territory2:
                    return ToLocalDataDictionary(JWSchedulerDataObject.Territories.Where(x => HelperMethods.IsIDInGroup(x.ID, 2)));
                case SharedDataTypes.Territory3:
                    return ToLocalDataDictionary(JWSchedulerDataObject.Territories.Where(x => HelperMethods.IsIDInGroup(x.ID, 3)));
                case SharedDataTypes.TerritoryAddress1:
                    // Territory addresses use the same three-way ID grouping as territories.
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryAddresses.Where(x => HelperMethods.IsIDInGroup(x.ID, 1)));
                case SharedDataTypes.TerritoryAddress2:
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryAddresses.Where(x => HelperMethods.IsIDInGroup(x.ID, 2)));
                case SharedDataTypes.TerritoryAddress3:
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryAddresses.Where(x => HelperMethods.IsIDInGroup(x.ID, 3)));
                case SharedDataTypes.TerritoryAddressApartment1:
                    // Apartments use the same ID grouping, with group numbers 1 to 3.
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryAddressApartments.Where(x => HelperMethods.IsIDInGroup(x.ID, 1)));
                case SharedDataTypes.TerritoryAddressApartment2:
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryAddressApartments.Where(x => HelperMethods.IsIDInGroup(x.ID, 2)));
                case SharedDataTypes.TerritoryAddressApartment3:
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryAddressApartments.Where(x => HelperMethods.IsIDInGroup(x.ID, 3)));
                case SharedDataTypes.TerritoryAssignment:
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryAssignments);
                case SharedDataTypes.TerritoryCampaign:
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryCampaigns);
                case SharedDataTypes.TerritoryCategory:
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryCategories);
                case SharedDataTypes.TerritoryArea:
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryAreas);
                case SharedDataTypes.TerritoryLabel:
                    return ToLocalDataDictionary(JWSchedulerDataObject.TerritoryLabels);
                case SharedDataTypes.TaskUser:
                    // Keeps user tasks for which IsMyLocalTask, called with the settings'
                    // SharedPersonID, returns false; tasks for which it returns true are left out
                    // of the dictionary.
                    return ToLocalDataDictionary(JWSchedulerDataObject.TasksUser.Where(x => x.IsMyLocalTask(JWSchedulerDataObject.Settings.SharedPersonID) == false));
                case SharedDataTypes.EmailTemplate:
                    // The pattern match keeps only templates whose Custom is exactly true; all
                    // others are left out.
                    return ToLocalDataDictionary(JWSchedulerDataObject.EmailTemplates.Where(x => x.Custom is true));
                // A type not listed above yields an empty dictionary, never null, so callers can
                // always enumerate or look up the result.
                default:
                    return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Builds an ID-keyed dictionary from any sequence of models. The key is each item's ID
        /// turned into a string, and the value is the item itself. A null element is skipped, and
        /// for repeated IDs the first item wins. Example: items with IDs 5, 7, 5 give two entries,
        /// "5" and "7", where "5" holds the first of the two items.
        /// </summary>
        private static Dictionary<string, object> ToLocalDataDictionary(IEnumerable<dynamic> localData)
        {
            // A new dictionary on each call, so an empty input sequence returns an empty
            // dictionary.
            Dictionary<string, object> localDataDictionary = new Dictionary<string, object>();
            foreach (dynamic data in localData)
            {
                // The null-conditional makes id null for a null element instead of throwing.
                // ToString turns a numeric or other ID into the string key, so ID 42 becomes "42".
                string id = data?.ID.ToString();
                // ContainsKey guards Add, which would throw on a repeated key; with this check
                // later duplicates are silently dropped instead.
                if (id != null && !localDataDictionary.ContainsKey(id))
                {
                    localDataDictionary.Add(id, data);
                }
            }

            // One entry per distinct non-null ID, in first-seen order of the input.
            return localDataDictionary;
        }
    }
}
