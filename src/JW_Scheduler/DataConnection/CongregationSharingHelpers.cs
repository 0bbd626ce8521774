using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JW_Scheduler.DataConnection
{
    static partial class CongregationSharingHelpers
    {
        public static string AddUpdateLocalSharedDataList(SharedDataTypes sharedDataType, JWSchedulerDataObject JWSchedulerDataObject, List<object> localDataToAddUpdateList)
        {
            string text = "";
            foreach (dynamic data in localDataToAddUpdateList)
            {
                dynamic jsonOfObject = JsonConvert.SerializeObject(data);
                dynamic item = null;
                switch (sharedDataType)
                {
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
                    case SharedDataTypes.Territory1:
                    case SharedDataTypes.Territory2:
                    case SharedDataTypes.Territory3:
                        item = JsonConvert.DeserializeObject<Territory>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritory(item, fromSharing: true);
                        break;
                    case SharedDataTypes.TerritoryAddress1:
                    case SharedDataTypes.TerritoryAddress2:
                    case SharedDataTypes.TerritoryAddress3:
                        item = JsonConvert.DeserializeObject<TerritoryAddress>(jsonOfObject);
                        JWSchedulerDataObject.AddUpdateTerritoryAddress(item, fromSharing: true, fromApp: false);
                        break;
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


                text += CongregationSharingLogCreator.CreateSharingDataSyncLog(sharedDataType, JWSchedulerDataObject, item, sent: false);
            }

            return text;
        }
    }
}
