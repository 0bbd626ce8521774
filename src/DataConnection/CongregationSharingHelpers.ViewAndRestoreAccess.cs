/*
 * Decides from the user's access record on a JWSchedulerDataObject whether the user may view or
 * restore a given kind of shared data, and classifies error text as connectivity related.
 * HasViewUserAccess maps each SharedDataTypes value to one or more UserAccess fields and requires
 * ViewAccessTypes.View, while CanRestoreDataType maps the coarser DataTypesCanRestore categories
 * to the same fields but requires ViewAccessTypes.Edit. Both use a schedule helper for the
 * congregation schedule case, grant email templates unconditionally and return false for any value
 * without a case. IsInternetError works only on message text, independent of the access checks.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.DataConnection
{
    internal static partial class CongregationSharingHelpers
    {
        /// <summary>
        /// Every case compares a field with ViewAccessTypes.View by exact equality, so a field
        /// holding any other value, Edit included, fails here. Many data types share one access
        /// field, so changing what a field controls changes every type mapped to it.
        /// </summary>
        internal static bool HasViewUserAccess(JWSchedulerDataObject JWSchedulerDataObject, SharedDataTypes sharedDataType)
        {
            switch (sharedDataType)
            {
                // CONGREGATION
                case SharedDataTypes.Congregation:
                    {
                        // Congregation and CongregationApp are both gated by the same congregation
                        // sharing field.
                        return JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.CongregationApp:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.CongregationSchedule:
                    {
                        // The schedule has no field of its own and passes when any one of the six
                        // schedule or event fields checked in HasScheduleViewUserAccess is View.
                        return HasScheduleViewUserAccess(JWSchedulerDataObject);
                    }

                case SharedDataTypes.CongregationTerritory:
                    {
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.CongregationAnnouncement:
                    {
                        // Announcements and documents both read InformationBoardAccess, so they
                        // are always visible or hidden together.
                        return JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.CongregationDocument:
                    {
                        return JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.CongregationEvent:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationEventsAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.CongregationFieldServiceReport:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationFieldServiceReportAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.FieldServiceGroup:
                    {
                        // Field service groups are gated by person information access, as are
                        // Family, AwayPeriod and EmergencyContact below, so all four follow one
                        // field.
                        return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.OtherGroup:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.Family:
                    {
                        return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.Circuit or SharedDataTypes.PublicSpeakerCongregation or SharedDataTypes.PublicSpeaker or SharedDataTypes.PublicSpeakerRequest:
                    {
                        // Circuits, visiting congregations, speakers and speaker requests all
                        // depend on the public talk schedule field, which also covers the weekend
                        // meeting types and one of the Duty fields.
                        return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.MeetingAttendanceRecord:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationMeetingAttendanceAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.LiteratureItem:
                    {
                        return JWSchedulerDataObject.UserAccess.LiteratureAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.LiteratureRequest:
                    {
                        return JWSchedulerDataObject.UserAccess.LiteratureAccess == ViewAccessTypes.View;
                    }

                // PERSONS
                case SharedDataTypes.Person:
                    {
                        // A person is viewable when any of three person fields is View. Example:
                        // PersonInformationAccess not View but PersonAssignAccess View gives false
                        // || true, so the result is true.
                        return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.View || JWSchedulerDataObject.UserAccess.PersonAssignAccess == ViewAccessTypes.View || JWSchedulerDataObject.UserAccess.PersonSpiritualAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.AwayPeriod or SharedDataTypes.EmergencyContact:
                    {
                        return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.PublisherReport:
                    {
                        return JWSchedulerDataObject.UserAccess.PersonPublisherRecordsAccess == ViewAccessTypes.View;
                    }

                // SCHEDULE
                case SharedDataTypes.CLMSchedule or SharedDataTypes.CLMAssignment:
                    {
                        return JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.LocalNeed:
                    {
                        return JWSchedulerDataObject.UserAccess.ScheduleLocalNeedsAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.WeekendMeetingSchedule or SharedDataTypes.AssignmentPublicTalk or SharedDataTypes.AssignmentWeekend:
                    {
                        return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.AssignmentFieldService:
                    {
                        return JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.Duty:
                    {
                        // Duties pass when any of four schedule fields is View. Example: only
                        // ScheduleCleaningAccess is View, so the first test fails, the second
                        // passes and the result is true.
                        return JWSchedulerDataObject.UserAccess.ScheduleDutiesAccess == ViewAccessTypes.View
                            || JWSchedulerDataObject.UserAccess.ScheduleCleaningAccess == ViewAccessTypes.View
                            || JWSchedulerDataObject.UserAccess.ScheduleMaintenanceAccess == ViewAccessTypes.View
                            || JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.FieldServiceLocation or SharedDataTypes.FieldServiceMeeting or SharedDataTypes.FieldServiceTemplate or SharedDataTypes.PublicWitnessingLocation or SharedDataTypes.PublicWitnessingReservation or SharedDataTypes.PublicWitnessingTemplate:
                    {
                        // All six field service and public witnessing types share the field
                        // service schedule field with AssignmentFieldService above.
                        return JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.MaintenanceTaskCategory or SharedDataTypes.MaintenanceTask:
                    {
                        return JWSchedulerDataObject.UserAccess.ScheduleMaintenanceAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.COVisitActivity:
                    {
                        // Circuit overseer visit activities follow the congregation events field,
                        // not a schedule field.
                        return JWSchedulerDataObject.UserAccess.CongregationEventsAccess == ViewAccessTypes.View;
                    }

                // TERRITORY
                case SharedDataTypes.Territory1 or SharedDataTypes.Territory2 or SharedDataTypes.Territory3 or SharedDataTypes.TerritoryAddress1 or SharedDataTypes.TerritoryAddress2 or SharedDataTypes.TerritoryAddress3 or SharedDataTypes.TerritoryAddressApartment1 or SharedDataTypes.TerritoryAddressApartment2 or SharedDataTypes.TerritoryAddressApartment3 or SharedDataTypes.TerritoryAssignment or SharedDataTypes.TerritoryCampaign or SharedDataTypes.TerritoryCategory or SharedDataTypes.TerritoryArea or SharedDataTypes.TerritoryLabel:
                    {
                        // All fourteen territory, address, apartment, assignment, campaign,
                        // category, area and label types read the single territories field.
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.View;
                    }

                case SharedDataTypes.EmailTemplate:
                    {
                        // Email templates are viewable without consulting UserAccess at all.
                        return true;
                    }

                case SharedDataTypes.TaskUser:
                    {
                        return JWSchedulerDataObject.UserAccess.TasksAccess == ViewAccessTypes.View;
                    }

                default:
                    {
                        // Any SharedDataTypes value without a case is denied, so a new member
                        // stays hidden until a case is added here.
                        return false;
                    }
            }
        }

        /// <summary>
        /// True when at least one of six fields is View: life and ministry meeting, public talks,
        /// duties, field service, maintenance or congregation events. Cleaning and local needs
        /// fields are not among them, so a user holding only those gets false.
        /// </summary>
        internal static bool HasScheduleViewUserAccess(JWSchedulerDataObject JWSchedulerDataObject)
        {
            return JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess == ViewAccessTypes.View || JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.View || JWSchedulerDataObject.UserAccess.ScheduleDutiesAccess == ViewAccessTypes.View || JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.View || JWSchedulerDataObject.UserAccess.ScheduleMaintenanceAccess == ViewAccessTypes.View || JWSchedulerDataObject.UserAccess.CongregationEventsAccess == ViewAccessTypes.View;
        }

        /// <summary>
        /// Mirrors HasViewUserAccess over the restore categories, but every field is compared with
        /// ViewAccessTypes.Edit, so a user whose field is View can see a type yet not restore it.
        /// Several view types collapse into one restore category, for example all territory address
        /// levels into TerritoryAddresses.
        /// </summary>
        internal static bool CanRestoreDataType(JWSchedulerDataObject JWSchedulerDataObject, DataTypesCanRestore dataTypeToRestore)
        {
            switch (dataTypeToRestore)
            {
                // CONGREGATION
                case DataTypesCanRestore.Congregation:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.CongregationApp:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.CongregationSchedule:
                    {
                        // Restoring the schedule goes through HasScheduleEditUserAccess rather
                        // than a single field, matching how the view check uses its schedule
                        // helper.
                        return HasScheduleEditUserAccess(JWSchedulerDataObject);
                    }

                case DataTypesCanRestore.CongregationTerritory:
                    {
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.InformationBoard:
                    {
                        // One InformationBoard category covers what the view check splits into
                        // announcements and documents.
                        return JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.CongregationEvents:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationEventsAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.CongregationFieldServiceReportS1:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationFieldServiceReportAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.FieldServiceGroups:
                    {
                        // FieldServiceGroups, Persons and EmergencyContacts all need Edit on
                        // person information; unlike the view check, Persons ignores the
                        // assignment and spiritual fields.
                        return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.OtherGroups:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.Circuits:
                    {
                        // Circuits, congregations and speakers, speaker requests and both public
                        // talk and weekend assignments require Edit on the public talk schedule
                        // field.
                        return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.CongregationsAndSpeakers:
                    {
                        return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.PublicSpeakerRequests:
                    {
                        return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.MeetingAttendanceRecords:
                    {
                        return JWSchedulerDataObject.UserAccess.CongregationMeetingAttendanceAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.Literature:
                    {
                        return JWSchedulerDataObject.UserAccess.LiteratureAccess == ViewAccessTypes.Edit;
                    }

                // PERSONS
                case DataTypesCanRestore.Persons:
                    {
                        return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.EmergencyContacts:
                    {
                        return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.PublisherReports:
                    {
                        return JWSchedulerDataObject.UserAccess.PersonPublisherRecordsAccess == ViewAccessTypes.Edit;
                    }

                // SCHEDULE
                case DataTypesCanRestore.CLMAssignments:
                    {
                        return JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.AssignmentsPublicTalks:
                    {
                        return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.AssignmentsWeekend:
                    {
                        return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.AssignmentsFieldService:
                    {
                        return JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.FieldServiceSchedules:
                    {
                        // Field service schedules and public witnessing share the field service
                        // schedule field with field service assignments.
                        return JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.PublicWitnessing:
                    {
                        return JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.Duties:
                    {
                        // Restoring duties accepts Edit on either the duties or the public talk
                        // field. Cleaning and maintenance are separate restore categories with
                        // their own single fields, whereas the view check folds them into Duty.
                        return JWSchedulerDataObject.UserAccess.ScheduleDutiesAccess == ViewAccessTypes.Edit
                            || JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.CleaningAndGardenCare:
                    {
                        return JWSchedulerDataObject.UserAccess.ScheduleCleaningAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.Maintenance:
                    {
                        return JWSchedulerDataObject.UserAccess.ScheduleMaintenanceAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.CircuitOverseerVisitSchedule:
                    {
                        // The circuit overseer visit schedule is restored under congregation
                        // events rights, matching the view rule for its activities.
                        return JWSchedulerDataObject.UserAccess.CongregationEventsAccess == ViewAccessTypes.Edit;
                    }

                // TERRITORY
                case DataTypesCanRestore.Territories:
                    {
                        // Every territory category from here to TerritoryLabels requires Edit on
                        // the one territories field.
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.TerritoryAddresses:
                    {
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.TerritoryAssignmentRecords:
                    {
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.TerritoryCampaigns:
                    {
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.TerritoryCategories:
                    {
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.TerritoryAreas:
                    {
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.TerritoryLabels:
                    {
                        return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
                    }

                case DataTypesCanRestore.EmailTemplates:
                    {
                        // Email templates can be restored without any access check.
                        return true;
                    }

                case DataTypesCanRestore.Tasks:
                    {
                        return JWSchedulerDataObject.UserAccess.TasksAccess == ViewAccessTypes.Edit;
                    }

                default:
                    {
                        // Unlisted restore categories are refused.
                        return false;
                    }
            }
        }

        /// <summary>
        /// Returns true when the message contains any of a fixed set of phrases that point to
        /// network, timeout or connection trouble.
        /// </summary>
        public static bool IsInternetError(string errorMessage)
        {
            // Null, empty or whitespace-only messages are treated as not connectivity related,
            // which also keeps the string calls below from running on null.
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                return false;
            }

            // Each phrase is searched for in an uppercased copy of the message, so matching
            // ignores letter case, and both the spaced and the joined spelling of deadline
            // exceeded are listed. Example: "Call failed: timeout" becomes "CALL FAILED: TIMEOUT",
            // which contains "CALL FAILED", so the result is true; "Invalid token" matches no
            // phrase and gives false.
            return
                errorMessage.ToUpper().Contains("STREAM REMOVED") ||
                errorMessage.ToUpper().Contains("DNS RESOLUTION") ||
                errorMessage.ToUpper().Contains("REMOTE NAME") ||
                errorMessage.ToUpper().Contains("DEADLINE EXCEEDED") ||
                errorMessage.ToUpper().Contains("DEADLINEEXCEEDED") ||
                errorMessage.ToUpper().Contains("NO RESPONSE FROM SERVER") ||
                errorMessage.ToUpper().Contains("COULD NOT CREATE SSL") ||
                errorMessage.ToUpper().Contains("DEADLINE EXCEEDED") ||
                errorMessage.ToUpper().Contains("CALL FAILED") ||
                errorMessage.ToUpper().Contains("FAILED TO CONNECT");
        }
    }
}
