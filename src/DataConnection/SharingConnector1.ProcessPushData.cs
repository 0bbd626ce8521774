/*
 * Stamps one category of shared congregation data with a fresh timestamp and gathers what the
 * five-argument ProcessPushData overload needs to push it. A log entry, a document name and a
 * local data dictionary are prepared first. A chain of if statements keyed on the SharedDataTypes
 * value then picks the branch that restamps JWSchedulerDataObject, reads an array name from its
 * ProgramUI and builds an anonymous sync object. The timestamp is written before the sync object
 * is built, so the pushed object carries the value just stored.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
	public partial class SharingConnector1 : ObservableObject
	{
		/// <summary>
		/// The ifs below are independent rather than an else-if chain, but the argument holds one
		/// enum value, so at most one branch runs. PublisherReport may run none. When nothing
		/// matches, arrayName and syncDictionary keep their empty-string starting values, and the
		/// final call is still made with them. JWSchedulerDataObject timestamps change as a side
		/// effect, so calling this twice restamps the data twice even if nothing else changed.
		/// </summary>
		public async Task ProcessPushData(SharedDataTypes sharedDataType)
		{
			// The title depends on both the data object and the pushed type, and is computed
			// before any branch below touches timestamps.
			string logText = CongregationSharingLogCreator.GetSharedDataPushTitle(JWSchedulerDataObject, sharedDataType);
			// The one log entry is tagged SharedDataTypes.Congregation whatever type is being
			// pushed, so the actual type shows only through the title text. Its Date uses
			// DateTime.Now in local time, while the timestamps below come from DateTime.UtcNow, so
			// the two differ by the machine's UTC offset.
			List<SharingLog> LogItems = new List<SharingLog>()
			{
				new SharingLog(){SharedDataType = SharedDataTypes.Congregation, SharingLogText = logText, Date = DateTime.Now}
			};

			// Stays empty for a type with no branch below, or for PublisherReport while sharing of
			// publisher reports is disabled.
			string arrayName = "";
			// The document name depends only on the type, not on anything a branch does, so it is
			// settled before the timestamps change.
			string documentName = CongregationSharingHelpers.GetCongregationSharingDataDocumentName(sharedDataType);
			// Fetched before the matching branch restamps the data; moving this line below the
			// branches would change which state the helper sees.
			var dictionary = CongregationSharingHelpers.GetLocalDataDictionary(sharedDataType, JWSchedulerDataObject);
			// Declared dynamic so one variable can hold this starting string and later an
			// anonymous object. The string is what the final call receives when no branch matches.
			dynamic syncDictionary = "";

			// Congregation is one of four single-object types, with CongregationApp,
			// CongregationSchedule and CongregationTerritory. Their branches write the timestamp
			// themselves instead of calling an UpdateAll method.
			if (sharedDataType == SharedDataTypes.Congregation)
			{
				// The UTC clock is formatted as year, month, day, hour, minute and second digits
				// run together and parsed as a long. The result is a 14-digit number whose numeric
				// order matches time order, because each field is fixed width and the most
				// significant comes first. For example, a time of 09:05:03 makes the value end in
				// 090503. Two pushes within the same second get the same value, and 14 digits fit
				// well inside long's 19-digit range.
				JWSchedulerDataObject.DataTimestamps.CongregationTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
				// The Congregation object keeps its own copy of the timestamp, set from
				// DataTimestamps so both hold the same number.
				JWSchedulerDataObject.Congregation.Timestamp = JWSchedulerDataObject.DataTimestamps.CongregationTimestamp;

				// The array name is read from ProgramUI when the method runs, not from a constant,
				// so it follows whatever that object holds at that moment.
				arrayName = JWSchedulerDataObject.ProgramUI.Congregation;
				// Every branch builds the sync object in this same three-member shape. timestamp
				// and localTimestamp get the identical value, and localPersonID comes from
				// Settings.SharedPersonID.
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CongregationTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// Same steps as the Congregation branch, applied to the CongregationApp object and its
			// own DataTimestamps field. The array name comes from
			// ProgramUI.NWPublisherAppSettings, not from a name matching the enum value.
			if (sharedDataType == SharedDataTypes.CongregationApp)
			{
				// Each single-object branch reads the clock afresh, so only the branch that runs
				// produces a new value; the other three fields keep what they held.
				JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
				JWSchedulerDataObject.CongregationApp.Timestamp = JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp;

				arrayName = JWSchedulerDataObject.ProgramUI.NWPublisherAppSettings;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// Same steps for the schedule object, with its array name taken from
			// ProgramUI.ScheduleSettings.
			if (sharedDataType == SharedDataTypes.CongregationSchedule)
			{
				JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
				JWSchedulerDataObject.CongregationSchedule.Timestamp = JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp;

				arrayName = JWSchedulerDataObject.ProgramUI.ScheduleSettings;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// Same steps for the territory settings object, the last of the four branches that
			// write a timestamp directly.
			if (sharedDataType == SharedDataTypes.CongregationTerritory)
			{
				JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
				JWSchedulerDataObject.CongregationTerritory.Timestamp = JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp;

				arrayName = JWSchedulerDataObject.ProgramUI.TerritorySettings;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// From here, each collection type calls an UpdateAll...Timestamp method on the data
			// object, then reads the matching DataTimestamps field into the sync object. The
			// pushed value is whatever that field holds after the call returns. If the call writes
			// that field, swapping the call and the object creation would push the previous value.
			if (sharedDataType == SharedDataTypes.CongregationAnnouncement)
			{
				JWSchedulerDataObject.UpdateAllCongregationAnnouncementsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.CongregationAnnouncements;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CongregationAnnouncementsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationAnnouncementsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// The field read here is CongregationDocumentsTimestamp, plural, while the enum value
			// is singular; the names must be lined up by hand in each branch.
			if (sharedDataType == SharedDataTypes.CongregationDocument)
			{
				JWSchedulerDataObject.UpdateAllCongregationDocumentsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.CongregationDocuments;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CongregationDocumentsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationDocumentsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// Like the other collection branches, nothing here reads the collection itself. Only
			// its timestamp and array name reach the sync object, and the data travels through the
			// dictionary fetched at the top.
			if (sharedDataType == SharedDataTypes.CongregationEvent)
			{
				JWSchedulerDataObject.UpdateAllCongregationEventsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.CongregationEvents;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CongregationEventsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationEventsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.CongregationFieldServiceReport)
			{
				JWSchedulerDataObject.UpdateAllCongregationFieldServiceReportsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.CongregationFieldServiceReports;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CongregationFieldServiceReportsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CongregationFieldServiceReportsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// Adding a new shared type means adding a branch like this one, with the enum value,
			// UpdateAll method, ProgramUI name and DataTimestamps field matched by hand. A type
			// left out falls through to the empty defaults.
			if (sharedDataType == SharedDataTypes.FieldServiceGroup)
			{
				JWSchedulerDataObject.UpdateAllFieldServiceGroupsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.FieldServiceGroups;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceGroupsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceGroupsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.OtherGroup)
			{
				JWSchedulerDataObject.UpdateAllOtherGroupsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.OtherGroups;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.OtherGroupsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.OtherGroupsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.Family)
			{
				JWSchedulerDataObject.UpdateAllFamiliesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.Families;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.FamiliesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.FamiliesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// An exception from any UpdateAll method, or from a null data member read in a branch,
			// ends this method before the push is attempted.
			if (sharedDataType == SharedDataTypes.Circuit)
			{
				JWSchedulerDataObject.UpdateAllCircuitsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.Circuits;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CircuitsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CircuitsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.PublicSpeakerCongregation)
			{
				JWSchedulerDataObject.UpdateAllPublicSpeakerCongregationsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.PublicSpeakerCongregations;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakerCongregationsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakerCongregationsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.PublicSpeaker)
			{
				JWSchedulerDataObject.UpdateAllPublicSpeakersTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.PublicSpeakers;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakersTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakersTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.PublicSpeakerRequest)
			{
				JWSchedulerDataObject.UpdateAllPublicSpeakerRequestsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.PublicSpeakerRequests;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakerRequestsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakerRequestsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.MeetingAttendanceRecord)
			{
				JWSchedulerDataObject.UpdateAllMeetingAttendanceRecordsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.MeetingAttendanceRecords;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.MeetingAttendanceRecordsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.MeetingAttendanceRecordsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.LiteratureItem)
			{
				JWSchedulerDataObject.UpdateAllLiteratureItemsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.LiteratureItems;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.LiteratureItemsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.LiteratureItemsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.LiteratureRequest)
			{
				JWSchedulerDataObject.UpdateAllLiteratureRequestsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.LiteratureRequests;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.LiteratureRequestsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.LiteratureRequestsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.Person)
			{
				JWSchedulerDataObject.UpdateAllPersonsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.Persons;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.PersonsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.PersonsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// The AwayPeriod enum value maps onto names that say UnavailablePeriods for the update
			// method, the array and the timestamp field.
			if (sharedDataType == SharedDataTypes.AwayPeriod)
			{
				JWSchedulerDataObject.UpdateAllUnavailablePeriodsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.UnavailablePeriods;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.UnavailablePeriodsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.UnavailablePeriodsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.EmergencyContact)
			{
				JWSchedulerDataObject.UpdateAllEmergencyContactsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.EmergencyContacts;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.EmergencyContactsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.EmergencyContactsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// This is the only branch with a second condition. When
			// Congregation.DisablePublisherReportsSharing is true, nothing runs for
			// PublisherReport: the timestamp is left alone, and the final call gets an empty
			// arrayName and the empty-string sync object. The log entry above is still built in
			// that case.
			if (sharedDataType == SharedDataTypes.PublisherReport && !JWSchedulerDataObject.Congregation.DisablePublisherReportsSharing)
			{
				JWSchedulerDataObject.UpdateAllPublisherReportsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.PublisherReports;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.PublisherReportsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.PublisherReportsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// CLMSchedule and CLMAssignment are separate enum values, and each call handles
			// exactly one type, so keeping both current takes two calls.
			if (sharedDataType == SharedDataTypes.CLMSchedule)
			{
				JWSchedulerDataObject.UpdateAllCLMSchedulesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.CLMSchedules;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CLMSchedulesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CLMSchedulesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.CLMAssignment)
			{
				JWSchedulerDataObject.UpdateAllCLMAssignmentsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.CLMAssignments;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.CLMAssignmentsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.CLMAssignmentsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.LocalNeed)
			{
				JWSchedulerDataObject.UpdateAllLocalNeedsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.LocalNeeds;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.LocalNeedsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.LocalNeedsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.WeekendMeetingSchedule)
			{
				JWSchedulerDataObject.UpdateAllWeekendMeetingSchedulesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.WeekendMeetingSchedules;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.WeekendMeetingSchedulesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.WeekendMeetingSchedulesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// AssignmentPublicTalk maps to the abbreviated UpdateAllAssignmentsPTTimestamp and
			// AssignmentsPTTimestamp, while the array name spells out AssignmentsPublicTalks.
			if (sharedDataType == SharedDataTypes.AssignmentPublicTalk)
			{
				JWSchedulerDataObject.UpdateAllAssignmentsPTTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.AssignmentsPublicTalks;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.AssignmentsPTTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.AssignmentsPTTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.AssignmentWeekend)
			{
				JWSchedulerDataObject.UpdateAllAssignmentsWeekendTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.AssignmentsWeekend;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.AssignmentsWeekendTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.AssignmentsWeekendTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.AssignmentFieldService)
			{
				JWSchedulerDataObject.UpdateAllAssignmentsFieldServiceTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.AssignmentsFieldService;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.AssignmentsFieldServiceTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.AssignmentsFieldServiceTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.Duty)
			{
				JWSchedulerDataObject.UpdateAllDutiesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.Duties;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.DutiesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.DutiesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// The three field service collection branches, for locations, meetings and templates,
			// each read only their own timestamp field into the sync object.
			if (sharedDataType == SharedDataTypes.FieldServiceLocation)
			{
				JWSchedulerDataObject.UpdateAllFieldServiceLocationsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.FieldServiceLocations;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceLocationsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceLocationsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.FieldServiceMeeting)
			{
				JWSchedulerDataObject.UpdateAllFieldServiceMeetingsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.FieldServiceMeetings;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceMeetingsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceMeetingsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.FieldServiceTemplate)
			{
				JWSchedulerDataObject.UpdateAllFieldServiceTemplatesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.FieldServiceTemplates;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceTemplatesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.FieldServiceTemplatesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.PublicWitnessingLocation)
			{
				JWSchedulerDataObject.UpdateAllPublicWitnessingLocationsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.PublicWitnessingLocations;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.PublicWitnessingLocationsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.PublicWitnessingLocationsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.PublicWitnessingReservation)
			{
				JWSchedulerDataObject.UpdateAllPublicWitnessingReservationsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.PublicWitnessingReservations;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.PublicWitnessingReservationsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.PublicWitnessingReservationsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.PublicWitnessingTemplate)
			{
				JWSchedulerDataObject.UpdateAllPublicWitnessingTemplatesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.PublicWitnessingTemplates;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.PublicWitnessingTemplatesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.PublicWitnessingTemplatesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.MaintenanceTaskCategory)
			{
				JWSchedulerDataObject.UpdateAllMaintenanceTaskCategoriesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.MaintenanceTaskCategories;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.MaintenanceTaskCategoriesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.MaintenanceTaskCategoriesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.MaintenanceTask)
			{
				JWSchedulerDataObject.UpdateAllMaintenanceTasksTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.MaintenanceTasks;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.MaintenanceTasksTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.MaintenanceTasksTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.COVisitActivity)
			{
				JWSchedulerDataObject.UpdateAllCOVisitActivitiesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.COVisitActivities;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.COVisitActivitiesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.COVisitActivitiesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// Territory1, Territory2 and Territory3 all call UpdateAllTerritoriesTimestamp and use
			// the same ProgramUI.Territories array. They differ only in which DataTimestamps field
			// is read and in the type passed to the helpers at the top. Pushing any one of them
			// still runs the shared territory update method.
			if (sharedDataType == SharedDataTypes.Territory1)
			{
				JWSchedulerDataObject.UpdateAllTerritoriesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.Territories;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.Territories1Timestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.Territories1Timestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// Same update method and array as Territory1; only Territories2Timestamp goes into the
			// sync object.
			if (sharedDataType == SharedDataTypes.Territory2)
			{
				JWSchedulerDataObject.UpdateAllTerritoriesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.Territories;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.Territories2Timestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.Territories2Timestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// Third territory variant, differing from the other two only by Territories3Timestamp.
			if (sharedDataType == SharedDataTypes.Territory3)
			{
				JWSchedulerDataObject.UpdateAllTerritoriesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.Territories;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.Territories3Timestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.Territories3Timestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// The three address variants split the same way as territories: one shared update
			// method and array, and one timestamp field per variant.
			if (sharedDataType == SharedDataTypes.TerritoryAddress1)
			{
				JWSchedulerDataObject.UpdateAllTerritoryAddressesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryAddresses;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses1Timestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses1Timestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.TerritoryAddress2)
			{
				JWSchedulerDataObject.UpdateAllTerritoryAddressesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryAddresses;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses2Timestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses2Timestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.TerritoryAddress3)
			{
				JWSchedulerDataObject.UpdateAllTerritoryAddressesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryAddresses;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses3Timestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses3Timestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// The apartment variants use the array name TerritoryApartments, while the update
			// method and the timestamp fields say TerritoryAddressApartments.
			if (sharedDataType == SharedDataTypes.TerritoryAddressApartment1)
			{
				JWSchedulerDataObject.UpdateAllTerritoryAddressApartmentsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryApartments;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments1Timestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments1Timestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.TerritoryAddressApartment2)
			{
				JWSchedulerDataObject.UpdateAllTerritoryAddressApartmentsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryApartments;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments2Timestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments2Timestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.TerritoryAddressApartment3)
			{
				JWSchedulerDataObject.UpdateAllTerritoryAddressApartmentsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryApartments;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments3Timestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments3Timestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// TerritoryAssignment has a single enum value and a single timestamp field, unlike the
			// numbered territory, address and apartment variants.
			if (sharedDataType == SharedDataTypes.TerritoryAssignment)
			{
				JWSchedulerDataObject.UpdateAllTerritoryAssignmentsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryAssignments;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAssignmentsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAssignmentsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// The array name is ProgramUI.Campaigns, without the Territory prefix that the enum
			// value, update method and timestamp field carry.
			if (sharedDataType == SharedDataTypes.TerritoryCampaign)
			{
				JWSchedulerDataObject.UpdateAllTerritoryCampaignsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.Campaigns;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryCampaignsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryCampaignsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.TerritoryCategory)
			{
				JWSchedulerDataObject.UpdateAllTerritoryCategoriesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryCategories;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryCategoriesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryCategoriesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.TerritoryArea)
			{
				JWSchedulerDataObject.UpdateAllTerritoryAreasTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryAreas;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAreasTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAreasTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			if (sharedDataType == SharedDataTypes.TerritoryLabel)
			{
				JWSchedulerDataObject.UpdateAllTerritoryLabelsTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.TerritoryLabels;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryLabelsTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TerritoryLabelsTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// TaskUser maps to the Tasks array and the TasksUserTimestamp field, so the enum and
			// array names do not match word for word.
			if (sharedDataType == SharedDataTypes.TaskUser)
			{
				JWSchedulerDataObject.UpdateAllTasksUserTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.Tasks;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.TasksUserTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.TasksUserTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// This is the last branch; a value that gets past it without a match keeps the
			// defaults set at the top.
			if (sharedDataType == SharedDataTypes.EmailTemplate)
			{
				JWSchedulerDataObject.UpdateAllEmailTemplatesTimestamp();

				arrayName = JWSchedulerDataObject.ProgramUI.EmailTemplates;
				syncDictionary = new
				{
					timestamp = JWSchedulerDataObject.DataTimestamps.EmailTemplatesTimestamp,
					localTimestamp = JWSchedulerDataObject.DataTimestamps.EmailTemplatesTimestamp,
					localPersonID = JWSchedulerDataObject.Settings.SharedPersonID
				};
			}

			// The overload is awaited with everything gathered above, so this task completes only
			// after it does, and any exception it throws reaches this caller. The timestamps
			// changed above stay changed in that case.
			await ProcessPushData(arrayName, documentName, dictionary, syncDictionary, LogItems);
		}
	}
}
