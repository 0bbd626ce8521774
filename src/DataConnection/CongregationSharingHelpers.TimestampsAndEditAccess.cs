/*
 * Keeps per-data-type bookkeeping for shared congregation data on a JWSchedulerDataObject. It
 * stores a new timestamp in the matching DataTimestamps field, and reads a server-side timestamp
 * from a Firestore document snapshot, falling back to 0. It also decides whether a date has
 * expired against today's UTC date and finds a shared data type's display name by its enum
 * position. Last, it decides whether the current user may edit a given shared data type by mapping
 * that type to one or more UserAccess flags. The methods share no state of their own: everything
 * they read or write lives on the data object passed in.
 */
using System;
using System.Linq;
using Flurl.Http;
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.DataConnection
{
    static internal partial class CongregationSharingHelpers
    {
        #region API Requests

        #region Local Data Timestamps
        /// <summary>
        /// Writes newTimestamp into exactly one DataTimestamps field, chosen by sharedDataType;
        /// nothing is returned and no other field changes. Some field names differ from the enum
        /// member names, so the mapping has to be read case by case: for example AwayPeriod writes
        /// UnavailablePeriodsTimestamp and AssignmentPublicTalk writes AssignmentsPTTimestamp.
        /// </summary>
        public static void SetLocalDataTimestamp(SharedDataTypes sharedDataType, JWSchedulerDataObject JWSchedulerDataObject, long newTimestamp)
        {
            // A sharedDataType with no case here matches nothing and the call returns silently
            // with every timestamp unchanged, so a newly added shared data type needs its own case
            // here as well as in the edit-access switch below.
            switch (sharedDataType)
            {
                // Congregation and CongregationApp keep separate timestamps even though both are
                // gated by the same CongregationSharingAccess flag further down.
                case SharedDataTypes.Congregation:
                    JWSchedulerDataObject.DataTimestamps.CongregationTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.CongregationApp:
                    JWSchedulerDataObject.DataTimestamps.CongregationAppTimestamp = newTimestamp;
                    break;


                // The schedule timestamp is a single field, yet edit rights for it come from any
                // of six schedule-related flags via HasScheduleEditUserAccess.
                case SharedDataTypes.CongregationSchedule:
                    JWSchedulerDataObject.DataTimestamps.CongregationScheduleTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.CongregationTerritory:
                    JWSchedulerDataObject.DataTimestamps.CongregationTerritoryTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.CongregationAnnouncement:
                    JWSchedulerDataObject.DataTimestamps.CongregationAnnouncementsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.CongregationDocument:
                    JWSchedulerDataObject.DataTimestamps.CongregationDocumentsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.CongregationEvent:
                    JWSchedulerDataObject.DataTimestamps.CongregationEventsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.CongregationFieldServiceReport:
                    JWSchedulerDataObject.DataTimestamps.CongregationFieldServiceReportsTimestamp = newTimestamp;
                    break;
                // FieldServiceGroup, Family and OtherGroup each keep their own timestamp, though
                // the first two share PersonInformationAccess for editing.
                case SharedDataTypes.FieldServiceGroup:
                    JWSchedulerDataObject.DataTimestamps.FieldServiceGroupsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.OtherGroup:
                    JWSchedulerDataObject.DataTimestamps.OtherGroupsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.Family:
                    JWSchedulerDataObject.DataTimestamps.FamiliesTimestamp = newTimestamp;
                    break;

                case SharedDataTypes.Circuit:
                    JWSchedulerDataObject.DataTimestamps.CircuitsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.PublicSpeakerCongregation:
                    JWSchedulerDataObject.DataTimestamps.PublicSpeakerCongregationsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.PublicSpeaker:
                    JWSchedulerDataObject.DataTimestamps.PublicSpeakersTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.PublicSpeakerRequest:
                    JWSchedulerDataObject.DataTimestamps.PublicSpeakerRequestsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.MeetingAttendanceRecord:
                    JWSchedulerDataObject.DataTimestamps.MeetingAttendanceRecordsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.LiteratureRequest:
                    JWSchedulerDataObject.DataTimestamps.LiteratureRequestsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.LiteratureItem:
                    JWSchedulerDataObject.DataTimestamps.LiteratureItemsTimestamp = newTimestamp;
                    break;

                case SharedDataTypes.Person:
                    JWSchedulerDataObject.DataTimestamps.PersonsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.AwayPeriod:
                    // AwayPeriod is stored under the field named UnavailablePeriodsTimestamp; this
                    // pairing is the only place the two names are tied together here.
                    JWSchedulerDataObject.DataTimestamps.UnavailablePeriodsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.EmergencyContact:
                    JWSchedulerDataObject.DataTimestamps.EmergencyContactsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.PublisherReport:
                    JWSchedulerDataObject.DataTimestamps.PublisherReportsTimestamp = newTimestamp;
                    break;

                // CLMSchedule and CLMAssignment have separate timestamps, so updating one leaves
                // the other's stamp as it was.
                case SharedDataTypes.CLMSchedule:
                    JWSchedulerDataObject.DataTimestamps.CLMSchedulesTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.CLMAssignment:
                    JWSchedulerDataObject.DataTimestamps.CLMAssignmentsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.LocalNeed:
                    JWSchedulerDataObject.DataTimestamps.LocalNeedsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.WeekendMeetingSchedule:
                    JWSchedulerDataObject.DataTimestamps.WeekendMeetingSchedulesTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.AssignmentPublicTalk:
                    // AssignmentPublicTalk maps to the abbreviated field AssignmentsPTTimestamp
                    // rather than a name built from the enum member.
                    JWSchedulerDataObject.DataTimestamps.AssignmentsPTTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.AssignmentWeekend:
                    JWSchedulerDataObject.DataTimestamps.AssignmentsWeekendTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.AssignmentFieldService:
                    JWSchedulerDataObject.DataTimestamps.AssignmentsFieldServiceTimestamp = newTimestamp;
                    break;

                // The duty, field service, public witnessing, maintenance and visit-activity types
                // below each get a distinct timestamp even where they share one access flag.
                case SharedDataTypes.Duty:
                    JWSchedulerDataObject.DataTimestamps.DutiesTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.FieldServiceLocation:
                    JWSchedulerDataObject.DataTimestamps.FieldServiceLocationsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.FieldServiceMeeting:
                    JWSchedulerDataObject.DataTimestamps.FieldServiceMeetingsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.FieldServiceTemplate:
                    JWSchedulerDataObject.DataTimestamps.FieldServiceTemplatesTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.PublicWitnessingLocation:
                    JWSchedulerDataObject.DataTimestamps.PublicWitnessingLocationsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.PublicWitnessingReservation:
                    JWSchedulerDataObject.DataTimestamps.PublicWitnessingReservationsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.PublicWitnessingTemplate:
                    JWSchedulerDataObject.DataTimestamps.PublicWitnessingTemplatesTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.MaintenanceTaskCategory:
                    JWSchedulerDataObject.DataTimestamps.MaintenanceTaskCategoriesTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.MaintenanceTask:
                    JWSchedulerDataObject.DataTimestamps.MaintenanceTasksTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.COVisitActivity:
                    JWSchedulerDataObject.DataTimestamps.COVisitActivitiesTimestamp = newTimestamp;
                    break;

                // The numbered territory, address and apartment variants each have their own
                // field, so stamping Territory2 leaves the Territory1 and Territory3 stamps
                // untouched.
                case SharedDataTypes.Territory1:
                    JWSchedulerDataObject.DataTimestamps.Territories1Timestamp = newTimestamp;
                    break;
                case SharedDataTypes.Territory2:
                    JWSchedulerDataObject.DataTimestamps.Territories2Timestamp = newTimestamp;
                    break;
                case SharedDataTypes.Territory3:
                    JWSchedulerDataObject.DataTimestamps.Territories3Timestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryAddress1:
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddresses1Timestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryAddress2:
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddresses2Timestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryAddress3:
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddresses3Timestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryAddressApartment1:
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments1Timestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryAddressApartment2:
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments2Timestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryAddressApartment3:
                    JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments3Timestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryAssignment:
                    JWSchedulerDataObject.DataTimestamps.TerritoryAssignmentsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryCampaign:
                    JWSchedulerDataObject.DataTimestamps.TerritoryCampaignsTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryCategory:
                    JWSchedulerDataObject.DataTimestamps.TerritoryCategoriesTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryArea:
                    JWSchedulerDataObject.DataTimestamps.TerritoryAreasTimestamp = newTimestamp;
                    break;
                case SharedDataTypes.TerritoryLabel:
                    JWSchedulerDataObject.DataTimestamps.TerritoryLabelsTimestamp = newTimestamp;
                    break;

                case SharedDataTypes.TaskUser:
                    // TaskUser writes TasksUserTimestamp, with the plural placed on the first word
                    // rather than the second.
                    JWSchedulerDataObject.DataTimestamps.TasksUserTimestamp = newTimestamp;
                    break;

                /* Congregation PELDENOR Admin */
                case SharedDataTypes.EmailTemplate:
                    // EmailTemplate is stamped the same way as the other types; it differs only in
                    // the edit-access check, where it is always allowed.
                    JWSchedulerDataObject.DataTimestamps.EmailTemplatesTimestamp = newTimestamp;
                    break;
                
            }
        }
        /// <summary>
        /// Reads a long-typed timestamp named fieldName from a Firestore snapshot, returning 0 when
        /// the document does not exist or does not contain that field. Callers therefore cannot
        /// tell a missing document from a missing field; both look like a timestamp of 0.
        /// </summary>
        public static long GetServerTimestamp(DocumentSnapshot serverDataTimestampsDocumentSnapshot, string fieldName)
        {
            //The field value does not exist in the document, which can happen if a new field has been added 
            if (!serverDataTimestampsDocumentSnapshot.Exists || !serverDataTimestampsDocumentSnapshot.ContainsField(fieldName))
            {
                // Returning 0 instead of throwing lets a document written before a field existed
                // be read without special handling by the caller.
                return 0;
            }
            else
            {
                // The || above short-circuits, so ContainsField is only consulted when the
                // document exists, and GetValue is only reached when the field is present.
                return serverDataTimestampsDocumentSnapshot.GetValue<long>(fieldName);
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when expiryDate has a value, is not DateTime.MinValue, falls after
        /// ProgramConstants.MOBILE_MINIMUM_DATE and is strictly before today's UTC date. Only
        /// calendar dates are compared, so time of day is ignored. For example, an expiry of
        /// yesterday gives true, an expiry of today gives false, and null gives false.
        /// </summary>
        public static bool HasDataExpired(DateTime? expiryDate)
        {
            // Null and DateTime.MinValue are both read as no expiry being set, so neither can ever
            // count as expired.
            if (expiryDate.HasValue && expiryDate.Value != DateTime.MinValue)
            {
                // Dates on or before the program's minimum mobile date are treated like unset
                // values and return false rather than expired.
                if (expiryDate.Value.Date > ProgramConstants.MOBILE_MINIMUM_DATE.Date)
                {
                    // The comparison is strict and uses the UTC date, so data stays valid for the
                    // whole of its expiry day and turns expired on the next UTC day.
                    if (expiryDate.Value.Date < DateTime.UtcNow.Date)
                    { return true; }
                    else
                    { return false; }
                }
                else
                { return false; } // has no expired
            }
            else
            { return false; } // has no expired
        }

        #endregion

        #region UI Naming

        /// <summary>
        /// Uses the enum's integer value as an index into ProgramUI.SharedDataTypes, so that list
        /// must be kept in the same order as the enum. ElementAtOrDefault yields null for an index
        /// outside the list, and ?? then turns it into an empty string; a null entry inside the
        /// list also becomes an empty string. For example, a value of 3 picks the fourth entry.
        /// </summary>
        internal static string GetSharedDataTypeName(SharedDataTypes sharedDataType, JWSchedulerDataObject JWSchedulerDataObject)
        {
           return JWSchedulerDataObject.ProgramUI.SharedDataTypes.ElementAtOrDefault((int)sharedDataType) ?? "";
        }

        #endregion


        #region Access Helpers
        /// <summary>
        /// Maps a shared data type to the UserAccess flag or flags that govern it, and returns true
        /// only when one of those flags equals ViewAccessTypes.Edit; any other access value gives
        /// false. Several types share a flag, so widening one flag can grant edit rights across
        /// many data types at once.
        /// </summary>
        internal static bool HasEditUserAccessToThisSharedData(JWSchedulerDataObject JWSchedulerDataObject, SharedDataTypes sharedDataType)
        {
            switch (sharedDataType)
            {
                case SharedDataTypes.Congregation:
                case SharedDataTypes.CongregationApp:
                    // Both congregation-level types are editable only with Edit on
                    // CongregationSharingAccess.
                    return JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.CongregationSchedule:
                    // Delegates to HasScheduleEditUserAccess, so Edit on any one of six
                    // schedule-related areas is enough to edit the congregation schedule.
                    return HasScheduleEditUserAccess(JWSchedulerDataObject);
                case SharedDataTypes.CongregationTerritory:
                    return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.CongregationAnnouncement:
                case SharedDataTypes.CongregationDocument:
                    return JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.CongregationEvent:
                    return JWSchedulerDataObject.UserAccess.CongregationEventsAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.CongregationFieldServiceReport:
                    return JWSchedulerDataObject.UserAccess.CongregationFieldServiceReportAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.FieldServiceGroup:
                    // Field service groups are governed by person information access, not by a
                    // field-service schedule flag.
                    return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.OtherGroup:
                    return JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.Family:
                    return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.Circuit:
                case SharedDataTypes.PublicSpeakerCongregation:
                case SharedDataTypes.PublicSpeaker:
                case SharedDataTypes.PublicSpeakerRequest:
                    return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.MeetingAttendanceRecord:
                    return JWSchedulerDataObject.UserAccess.CongregationMeetingAttendanceAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.LiteratureRequest:
                case SharedDataTypes.LiteratureItem:
                    return JWSchedulerDataObject.UserAccess.LiteratureAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.Person:
                    // Any one of three person flags is enough: a user whose only Edit right is
                    // PersonSpiritualAccess still passes.
                    return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit ||
                        JWSchedulerDataObject.UserAccess.PersonAssignAccess == ViewAccessTypes.Edit ||
                        JWSchedulerDataObject.UserAccess.PersonSpiritualAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.AwayPeriod:
                case SharedDataTypes.EmergencyContact:
                    return JWSchedulerDataObject.UserAccess.PersonInformationAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.PublisherReport:
                    return JWSchedulerDataObject.UserAccess.PersonPublisherRecordsAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.CLMSchedule:
                case SharedDataTypes.CLMAssignment:
                    return JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.LocalNeed:
                    // Local needs can be edited either through their own flag or through Life and
                    // Ministry meeting edit rights.
                    return JWSchedulerDataObject.UserAccess.ScheduleLocalNeedsAccess == ViewAccessTypes.Edit
                        || JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.WeekendMeetingSchedule:
                case SharedDataTypes.AssignmentPublicTalk:
                case SharedDataTypes.AssignmentWeekend:
                    // Weekend meeting schedules and both weekend assignment types share the public
                    // talks flag with the speaker-related types above.
                    return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.AssignmentFieldService:
                    return JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.Duty:
                    // Duties pass if any one of four schedule flags is Edit, including the public
                    // talks flag.
                    return JWSchedulerDataObject.UserAccess.ScheduleDutiesAccess == ViewAccessTypes.Edit || 
                        JWSchedulerDataObject.UserAccess.ScheduleCleaningAccess == ViewAccessTypes.Edit || 
                        JWSchedulerDataObject.UserAccess.ScheduleMaintenanceAccess == ViewAccessTypes.Edit || 
                        JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.FieldServiceLocation:
                case SharedDataTypes.FieldServiceMeeting:
                case SharedDataTypes.FieldServiceTemplate:
                case SharedDataTypes.PublicWitnessingLocation:
                case SharedDataTypes.PublicWitnessingReservation:
                case SharedDataTypes.PublicWitnessingTemplate:
                    // All six field service and public witnessing types share
                    // ScheduleFieldServiceAccess with AssignmentFieldService above.
                    return JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.MaintenanceTaskCategory:
                case SharedDataTypes.MaintenanceTask:
                    return JWSchedulerDataObject.UserAccess.ScheduleMaintenanceAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.COVisitActivity:
                    // Visit activities are gated by the congregation events flag rather than by a
                    // schedule flag.
                    return JWSchedulerDataObject.UserAccess.CongregationEventsAccess == ViewAccessTypes.Edit;
                case SharedDataTypes.Territory1:
                case SharedDataTypes.Territory2:
                case SharedDataTypes.Territory3:
                case SharedDataTypes.TerritoryAddress1:
                case SharedDataTypes.TerritoryAddress2:
                case SharedDataTypes.TerritoryAddress3:
                case SharedDataTypes.TerritoryAddressApartment1:
                case SharedDataTypes.TerritoryAddressApartment2:
                case SharedDataTypes.TerritoryAddressApartment3:
                case SharedDataTypes.TerritoryAssignment:
                case SharedDataTypes.TerritoryCampaign:
                case SharedDataTypes.TerritoryCategory:
                case SharedDataTypes.TerritoryArea:
                case SharedDataTypes.TerritoryLabel:
                    // All fourteen territory, address, apartment, assignment, campaign, category,
                    // area and label types share TerritoriesAccess, the same flag used for
                    // CongregationTerritory.
                    return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;

                /* Congregation PELDENOR Admin */
                case SharedDataTypes.EmailTemplate:
                    // EmailTemplate returns true without consulting UserAccess at all.
                    return true;

                case SharedDataTypes.TaskUser:
                    // TaskUser depends only on TasksAccess.
                    return JWSchedulerDataObject.UserAccess.TasksAccess == ViewAccessTypes.Edit;
                default:
                    // Any type without a case is treated as not editable, so a new enum member is
                    // denied until it gets a case here.
                    return false;
            }
        }

        /// <summary>
        /// Returns true when any of six access flags is Edit: four schedule flags,
        /// ScheduleMaintenanceAccess and also CongregationEventsAccess. For example, a user whose
        /// only Edit right is maintenance passes. The same check backs the CongregationSchedule
        /// case above.
        /// </summary>
        internal static bool HasScheduleEditUserAccess(JWSchedulerDataObject JWSchedulerDataObject)
        {
            return JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess == ViewAccessTypes.Edit
                || JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit
                || JWSchedulerDataObject.UserAccess.ScheduleDutiesAccess == ViewAccessTypes.Edit
                || JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit
                || JWSchedulerDataObject.UserAccess.ScheduleMaintenanceAccess == ViewAccessTypes.Edit
                || JWSchedulerDataObject.UserAccess.CongregationEventsAccess == ViewAccessTypes.Edit;
        }
        #endregion
    }
}
