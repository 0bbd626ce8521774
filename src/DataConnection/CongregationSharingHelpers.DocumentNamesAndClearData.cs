/*
 * Maps each congregation-sharing data type to the name of the document that holds it, and wipes
 * the locally held copy of that type's data. Both methods switch over the same set of
 * SharedDataTypes members, so a type added to one switch should also be added to the other. Most
 * types have a document of their own and a matching ClearAll method on the data object. The
 * exceptions are the four congregation-level types, which only have a timestamp reset, and the
 * numbered territory, address and apartment types, which share one clear call per family.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.DataConnection
{
	internal static partial class CongregationSharingHelpers
	{
		/// <summary>
		/// Returns the document name for the given data type by picking a fixed string from
		/// ProgramConstants. No input is rejected: a type without a case falls through to the
		/// default branch and still gets a name.
		/// </summary>
		public static string GetCongregationSharingDataDocumentName(SharedDataTypes sharedDataType)
		{
			// Each case returns a constant of its own, so each listed type is stored under its own
			// document name. Two types never share a name unless two constants hold the same text.
			switch (sharedDataType)
			{
				// The four congregation-level types each have their own document.
				// ClearLocalSharedData handles all four the same way, by resetting a timestamp
				// instead of removing records.
				case SharedDataTypes.Congregation:
					return ProgramConstants.CONGREGATION_SHARING_CONGREGATION;
				case SharedDataTypes.CongregationApp:
					return ProgramConstants.CONGREGATION_SHARING_CONGREGATION_APP;
				case SharedDataTypes.CongregationSchedule:
					return ProgramConstants.CONGREGATION_SHARING_CONGREGATION_SCHEDULE;
				case SharedDataTypes.CongregationTerritory:
					return ProgramConstants.CONGREGATION_SHARING_CONGREGATION_TERRITORY;
				case SharedDataTypes.CongregationAnnouncement:
					return ProgramConstants.CONGREGATION_SHARING_CONGREGATION_ANNOUNCEMENTS;
				case SharedDataTypes.CongregationDocument:
					return ProgramConstants.CONGREGATION_SHARING_CONGREGATION_DOCUMENTS;
				case SharedDataTypes.CongregationEvent:
					return ProgramConstants.CONGREGATION_SHARING_CONGREGATION_EVENTS;
				case SharedDataTypes.CongregationFieldServiceReport:
					return ProgramConstants.CONGREGATION_SHARING_CONGREGATION_FIELD_SERVICE_REPORT;
				case SharedDataTypes.FieldServiceGroup:
					return ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_GROUPS;
				case SharedDataTypes.OtherGroup:
					return ProgramConstants.CONGREGATION_SHARING_OTHER_GROUPS;
				case SharedDataTypes.Family:
					return ProgramConstants.CONGREGATION_SHARING_FAMILIES;
				case SharedDataTypes.Circuit:
					return ProgramConstants.CONGREGATION_SHARING_CIRCUITS;
				// The enum member and the constant use different terms: PublicSpeakerCongregation
				// is stored under the neighbor-congregations name.
				case SharedDataTypes.PublicSpeakerCongregation:
					return ProgramConstants.CONGREGATION_SHARING_NEIGHBOR_CONGREGATIONS;
				case SharedDataTypes.PublicSpeaker:
					return ProgramConstants.CONGREGATION_SHARING_PUBLIC_SPEAKERS;
				case SharedDataTypes.PublicSpeakerRequest:
					return ProgramConstants.CONGREGATION_SHARING_PUBLIC_SPEAKER_REQUESTS;
				case SharedDataTypes.MeetingAttendanceRecord:
					return ProgramConstants.CONGREGATION_SHARING_MEETING_ATTENDANCE_RECORDS;
				case SharedDataTypes.LiteratureRequest:
					return ProgramConstants.CONGREGATION_SHARING_LITERATURE_REQUESTS;
				case SharedDataTypes.LiteratureItem:
					return ProgramConstants.CONGREGATION_SHARING_LITERATURE_ITEMS;
				case SharedDataTypes.Person:
					return ProgramConstants.CONGREGATION_SHARING_PERSONS;
				// AwayPeriod is stored under the unavailable-periods name. ClearLocalSharedData
				// likewise clears it through ClearAllUnavailablePeriods.
				case SharedDataTypes.AwayPeriod:
					return ProgramConstants.CONGREGATION_SHARING_UNAVAILABLE_PERIODS;
				case SharedDataTypes.EmergencyContact:
					return ProgramConstants.CONGREGATION_SHARING_EMERGENCY_CONTACTS;
				case SharedDataTypes.PublisherReport:
					return ProgramConstants.CONGREGATION_SHARING_PUBLISHER_REPORTS;
				case SharedDataTypes.CLMSchedule:
					return ProgramConstants.CONGREGATION_SHARING_CLM_SCHEDULES;
				case SharedDataTypes.CLMAssignment:
					return ProgramConstants.CONGREGATION_SHARING_CLM_ASSIGNMENTS;
				case SharedDataTypes.LocalNeed:
					return ProgramConstants.CONGREGATION_SHARING_LOCAl_NEEDS;
				case SharedDataTypes.WeekendMeetingSchedule:
					return ProgramConstants.CONGREGATION_SHARING_WEEKEND_MEETING_SCHEDULES;
				case SharedDataTypes.AssignmentPublicTalk:
					return ProgramConstants.CONGREGATION_SHARING_ASSIGNMENTS_PUBLIC_TALK;
				case SharedDataTypes.AssignmentWeekend:
					return ProgramConstants.CONGREGATION_SHARING_ASSIGNMENTS_WEEKEND;
				case SharedDataTypes.AssignmentFieldService:
					return ProgramConstants.CONGREGATION_SHARING_ASSIGNMENTS_FIELD_SERVICE;
				case SharedDataTypes.Duty:
					return ProgramConstants.CONGREGATION_SHARING_DUTIES;
				case SharedDataTypes.FieldServiceLocation:
					return ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_LOCATIONS;
				case SharedDataTypes.FieldServiceMeeting:
					return ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_MEETINGS;
				case SharedDataTypes.FieldServiceTemplate:
					return ProgramConstants.CONGREGATION_SHARING_FIELD_SERVICE_TEMPLATES;
				case SharedDataTypes.PublicWitnessingLocation:
					return ProgramConstants.CONGREGATION_SHARING_PUBLIC_WITNESSING_LOCATIONS;
				case SharedDataTypes.PublicWitnessingReservation:
					return ProgramConstants.CONGREGATION_SHARING_PUBLIC_WITNESSING_RESERVATIONS;
				case SharedDataTypes.PublicWitnessingTemplate:
					return ProgramConstants.CONGREGATION_SHARING_PUBLIC_WITNESSING_TEMPLATES;
				case SharedDataTypes.MaintenanceTaskCategory:
					return ProgramConstants.CONGREGATION_SHARING_MAINTENANCE_CATEGORIES;
				case SharedDataTypes.MaintenanceTask:
					return ProgramConstants.CONGREGATION_SHARING_MAINTENANCE_TASKS;
				case SharedDataTypes.COVisitActivity:
					return ProgramConstants.CONGREGATION_SHARING_CO_VISIT_ACTIVITIES;
				// The three numbered territory types each get a separate document name. When local
				// data is cleared, however, the three are treated as one, as shown in
				// ClearLocalSharedData.
				case SharedDataTypes.Territory1:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORIES1;
				case SharedDataTypes.Territory2:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORIES2;
				case SharedDataTypes.Territory3:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORIES3;
				case SharedDataTypes.TerritoryAddress1:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESSES1;
				case SharedDataTypes.TerritoryAddress2:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESSES2;
				case SharedDataTypes.TerritoryAddress3:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESSES3;
				case SharedDataTypes.TerritoryAddressApartment1:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS1;
				case SharedDataTypes.TerritoryAddressApartment2:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS2;
				case SharedDataTypes.TerritoryAddressApartment3:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS3;
				case SharedDataTypes.TerritoryAssignment:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_ASSIGNMENTS;
				case SharedDataTypes.TerritoryCampaign:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_CAMPAIGNS;
				case SharedDataTypes.TerritoryCategory:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_CATEGORIES;
				case SharedDataTypes.TerritoryArea:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_AREAS;
				case SharedDataTypes.TerritoryLabel:
					return ProgramConstants.CONGREGATION_SHARING_TERRITORY_LABELS;
				case SharedDataTypes.TaskUser:
					return ProgramConstants.CONGREGATION_SHARING_TASKS_USER;
				case SharedDataTypes.EmailTemplate:
					return ProgramConstants.CONGREGATION_SHARING_EMAIL_TEMPLATE;
				// Falls back to the enum's own text. For a defined member without a case, this is
				// its identifier, such as "Foo" for SharedDataTypes.Foo. For a value outside the
				// enum, ToString yields the number, such as "999".
				default:
					return sharedDataType.ToString();
			}
		}

		/// <summary>
		/// Removes the locally held data for one shared type from the given data object, choosing
		/// the ClearAll method that matches the type. Types not listed below fall through the
		/// switch without any effect or exception.
		/// </summary>
		public static void ClearLocalSharedData(SharedDataTypes sharedDataType, JWSchedulerDataObject JWSchedulerDataObject)
		{
			switch (sharedDataType)
			{
				// For these four types no collection is cleared here. Only the local data
				// timestamp for the given type is set to 0 through SetLocalDataTimestamp, which
				// receives the actual sharedDataType, so each of the four resets its own
				// timestamp.
				case SharedDataTypes.Congregation:
				case SharedDataTypes.CongregationApp:
				case SharedDataTypes.CongregationSchedule:
				case SharedDataTypes.CongregationTerritory:
					SetLocalDataTimestamp(sharedDataType, JWSchedulerDataObject, 0);
					break;
				// Every ClearAll call in this switch passes false, so changing the meaning of that
				// argument affects every type alike.
				case SharedDataTypes.CongregationAnnouncement:
					JWSchedulerDataObject.ClearAllCongregationAnnouncements(false);
					break;
				case SharedDataTypes.CongregationDocument:
					JWSchedulerDataObject.ClearAllCongregationDocuments(false);
					break;
				case SharedDataTypes.CongregationEvent:
					JWSchedulerDataObject.ClearAllCongregationEvents(false);
					break;
				case SharedDataTypes.CongregationFieldServiceReport:
					JWSchedulerDataObject.ClearAllCongregationFieldServiceReports(false);
					break;
				case SharedDataTypes.FieldServiceGroup:
					JWSchedulerDataObject.ClearAllFieldServiceGroups(false);
					break;
				case SharedDataTypes.OtherGroup:
					JWSchedulerDataObject.ClearAllOtherGroups(false);
					break;
				case SharedDataTypes.Family:
					JWSchedulerDataObject.ClearAllFamilies(false);
					break;
				case SharedDataTypes.Circuit:
					JWSchedulerDataObject.ClearAllCircuits(false);
					break;
				case SharedDataTypes.PublicSpeakerCongregation:
					JWSchedulerDataObject.ClearAllPublicSpeakerCongregations(false);
					break;
				case SharedDataTypes.PublicSpeaker:
					JWSchedulerDataObject.ClearAllPublicSpeakers(false);
					break;
				case SharedDataTypes.PublicSpeakerRequest:
					JWSchedulerDataObject.ClearAllPublicSpeakerRequests(false);
					break;
				case SharedDataTypes.MeetingAttendanceRecord:
					JWSchedulerDataObject.ClearAllMeetingAttendanceRecords(false);
					break;
				case SharedDataTypes.LiteratureRequest:
					JWSchedulerDataObject.ClearAllLiteratureRequests(false);
					break;
				case SharedDataTypes.LiteratureItem:
					JWSchedulerDataObject.ClearAllLiteratureItems(false);
					break;
				case SharedDataTypes.Person:
					JWSchedulerDataObject.ClearAllPersons(false);
					break;
				// AwayPeriod data lives in the unavailable-periods collection, which matches the
				// document name chosen for it above.
				case SharedDataTypes.AwayPeriod:
					JWSchedulerDataObject.ClearAllUnavailablePeriods(false);
					break;
				case SharedDataTypes.EmergencyContact:
					JWSchedulerDataObject.ClearAllEmergencyContacts(false);
					break;
				case SharedDataTypes.PublisherReport:
					JWSchedulerDataObject.ClearAllPublisherReports(false);
					break;
				case SharedDataTypes.CLMSchedule:
					JWSchedulerDataObject.ClearAllCLMSchedules(false);
					break;
				case SharedDataTypes.CLMAssignment:
					JWSchedulerDataObject.ClearAllCLMAssignments(false);
					break;
				case SharedDataTypes.LocalNeed:
					JWSchedulerDataObject.ClearAllLocalNeeds(false);
					break;
				case SharedDataTypes.WeekendMeetingSchedule:
					JWSchedulerDataObject.ClearAllWeekendMeetingSchedules(false);
					break;
				case SharedDataTypes.AssignmentPublicTalk:
					JWSchedulerDataObject.ClearAllAssignmentsPT(false);
					break;
				case SharedDataTypes.AssignmentWeekend:
					JWSchedulerDataObject.ClearAllAssignmentsWeekend(false);
					break;
				case SharedDataTypes.AssignmentFieldService:
					JWSchedulerDataObject.ClearAllAssignmentsFieldService(false);
					break;
				case SharedDataTypes.Duty:
					JWSchedulerDataObject.ClearAllDuties(false);
					break;
				case SharedDataTypes.FieldServiceLocation:
					JWSchedulerDataObject.ClearAllFieldServiceLocations(false);
					break;
				case SharedDataTypes.FieldServiceMeeting:
					JWSchedulerDataObject.ClearAllFieldServiceMeetings(false);
					break;
				case SharedDataTypes.FieldServiceTemplate:
					JWSchedulerDataObject.ClearAllFieldServiceTemplates(false);
					break;
				case SharedDataTypes.PublicWitnessingLocation:
					JWSchedulerDataObject.ClearAllPublicWitnessingLocations(false);
					break;
				case SharedDataTypes.PublicWitnessingReservation:
					JWSchedulerDataObject.ClearAllPublicWitnessingReservations(false);
					break;
				case SharedDataTypes.PublicWitnessingTemplate:
					JWSchedulerDataObject.ClearAllPublicWitnessingTemplates(false);
					break;
				case SharedDataTypes.MaintenanceTaskCategory:
					JWSchedulerDataObject.ClearAllMaintenanceTaskCategories(false);
					break;
				case SharedDataTypes.MaintenanceTask:
					JWSchedulerDataObject.ClearAllMaintenanceTasks(false);
					break;
				case SharedDataTypes.COVisitActivity:
					JWSchedulerDataObject.ClearAllCOVisitActivities(false);
					break;
				// The three numbered types share one collection locally, so clearing any of them
				// removes all territories. For example, clearing Territory2 also wipes territories
				// that arrived through the Territory1 and Territory3 documents, even though those
				// have separate document names.
				case SharedDataTypes.Territory1:
				case SharedDataTypes.Territory2:
				case SharedDataTypes.Territory3:
					JWSchedulerDataObject.ClearAllTerritories(false);
					break;
				// As with territories, any of the three numbered address types clears every
				// territory address, not only those from its own document.
				case SharedDataTypes.TerritoryAddress1:
				case SharedDataTypes.TerritoryAddress2:
				case SharedDataTypes.TerritoryAddress3:
					JWSchedulerDataObject.ClearAllTerritoryAddresses(false);
					break;
				// Any of the three numbered apartment types clears every territory address
				// apartment held locally.
				case SharedDataTypes.TerritoryAddressApartment1:
				case SharedDataTypes.TerritoryAddressApartment2:
				case SharedDataTypes.TerritoryAddressApartment3:
					JWSchedulerDataObject.ClearAllTerritoryAddressApartments(false);
					break;
				case SharedDataTypes.TerritoryAssignment:
					JWSchedulerDataObject.ClearAllTerritoryAssignments(false);
					break;
				case SharedDataTypes.TerritoryCampaign:
					JWSchedulerDataObject.ClearAllTerritoryCampaigns(false);
					break;
				case SharedDataTypes.TerritoryCategory:
					JWSchedulerDataObject.ClearAllTerritoryCategories(false);
					break;
				case SharedDataTypes.TerritoryArea:
					JWSchedulerDataObject.ClearAllTerritoryAreas(false);
					break;
				case SharedDataTypes.TerritoryLabel:
					JWSchedulerDataObject.ClearAllTerritoryLabels(false);
					break;
				case SharedDataTypes.TaskUser:
					JWSchedulerDataObject.ClearAllTasksUser(false);
					break;
				// This is the last case and the switch has no default. An unlisted type, which
				// would get its enum text as a document name above, leaves the local data
				// untouched here.
				case SharedDataTypes.EmailTemplate:
					JWSchedulerDataObject.ClearAllEmailTemplates(false);
					break;
			}
		}
	}
}
