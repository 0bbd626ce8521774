/*
 * Each public builder reads the shared JWSchedulerDataObject and turns one data kind into app
 * objects. It serializes them once with the shared jsonSettings and returns the JSON after
 * CompressEncryptData with AppCongregationDataKey. The week windows start from the day six days
 * ago, so the week in progress is still sent. The two weekend builders catch each week's failure,
 * leave that week out and return the messages alongside the data. The other builders catch
 * nothing, so their exceptions reach the catch in UpdateCongregationObject.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Builders of the congregation's data sent to the app (AppConnector.UpdateCongregationObject). Each returns the JSON text
    /// compressed and encrypted with the congregation's app key (CompressEncryptData with AppCongregationDataKey), as the other
    /// Create...Object methods do. Every builder sends the whole current window of its kind (the app keeps what the field holds);
    /// the weeks that were changed carry a timestamp ("t"), as the midweek meeting builders do.
    /// </summary>
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// Builds one week's midweek duties object and turns a failure into a null object and a
        /// message instead of an exception.
        /// </summary>
        private static (MidweekMeetingScheduleDutiesAppObject, string) CreateMidweekScheduleDutiesObject(JWSchedulerDataObject JWSchedulerDataObject, CLMSchedule cLMSchedule, bool updated)
        {
            try
            {
                MidweekMeetingScheduleDutiesAppObject obj = new MidweekMeetingScheduleDutiesAppObject();
                obj.CreateSchedule(JWSchedulerDataObject, cLMSchedule, updated);
                return (obj, "");
            }
            catch (Exception ex)
            {
                return (null, "Error CreateMidweekScheduleDutiesObject: " + ex.ToString());
            }
        }

        /// <summary>
        /// Sends every Saturday of the window for every weekend language group, not only the
        /// changed ones; the changed weeks only set the updated flag of their objects.
        /// </summary>
        public static (string error, string data) CreateWeekendScheduleAssignmentsObjects(JWSchedulerDataObject JWSchedulerDataObject, List<(DateTime, int)> updatedWeekendMeetingSchedulesAssignments)
        {
            string error = "";
            List<WeekendMeetingScheduleAssignmentsAppObject> weekendMeetingScheduleAssignmentsAppObjects = new List<WeekendMeetingScheduleAssignmentsAppObject>();

            foreach (var languageGroup in JWSchedulerDataObject.LanguageGroupsWeekendMeeting)
            {
                // The start is cut to midnight so the updated check's equality with z.Item1.Date
                // can match, and adding 7 days keeps it at midnight.
                DateTime date = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Saturday).Date;

                // The bound keeps the current time of day, so a Saturday on the bound's day is
                // still sent; with a two-month window and a start three days ago, this gives nine
                // or ten Saturdays.
                while (date < DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_WEEKEND_SCHEDULE))
                {
                    // A week counts as changed only when both its Saturday and the language
                    // group's ID match an entry, the second value of each pair being that ID.
                    bool updated = updatedWeekendMeetingSchedulesAssignments.Any(z => z.Item1.Date == date && z.Item2 == languageGroup.ID);
                    // A failing week is left out of the list and its message added, and the loop
                    // goes on with the next week.
                    try
                    {
                        WeekendMeetingScheduleAssignmentsAppObject obj = new WeekendMeetingScheduleAssignmentsAppObject();
                        obj.CreateSchedule(JWSchedulerDataObject, date, languageGroup, updated);
                        weekendMeetingScheduleAssignmentsAppObjects.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        error += "Weekend Meeting Schedule Assignments " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " ERROR: " + ex.ToString();
                    }

                    date = date.AddDays(7);
                }
            }

            // The list is serialized once, after all groups, ordered by group and then by date; an
            // empty list still gives data.
            string data = CompressEncryptData(JsonConvert.SerializeObject(weekendMeetingScheduleAssignmentsAppObjects, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey);

            return (error, data);
        }

        /// <summary>
        /// Works as the assignments builder above, with duties objects and its own updated list.
        /// </summary>
        public static (string error, string data) CreateWeekendScheduleDutiesObjects(JWSchedulerDataObject JWSchedulerDataObject, List<(DateTime, int)> updatedWeekendMeetingSchedulesDuties)
        {
            string error = "";
            List<WeekendMeetingScheduleDutiesAppObject> weekendMeetingScheduleDutiesAppObjects = new List<WeekendMeetingScheduleDutiesAppObject>();

            foreach (var languageGroup in JWSchedulerDataObject.LanguageGroupsWeekendMeeting)
            {
                DateTime date = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Saturday).Date;

                while (date < DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_WEEKEND_SCHEDULE))
                {
                    bool updated = updatedWeekendMeetingSchedulesDuties.Any(z => z.Item1.Date == date && z.Item2 == languageGroup.ID);
                    try
                    {
                        WeekendMeetingScheduleDutiesAppObject obj = new WeekendMeetingScheduleDutiesAppObject();
                        obj.CreateSchedule(JWSchedulerDataObject, date, languageGroup, updated);
                        weekendMeetingScheduleDutiesAppObjects.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        error += "Weekend Meeting Schedule Duties " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " ERROR: " + ex.ToString();
                    }

                    date = date.AddDays(7);
                }
            }

            string data = CompressEncryptData(JsonConvert.SerializeObject(weekendMeetingScheduleDutiesAppObjects, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey);

            return (error, data);
        }

        /// <summary>
        /// The information board: the announcements ("cA") and documents ("cD") that are not deleted, under the names their
        /// models give them (JsonProperty).
        /// </summary>
        public static string CreateInformationBoardObject(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Any property set on the ExpandoObject becomes a JSON key, so cA and cD are the names
            // the app reads; the two lists go in as the data object holds them.
            dynamic informationBoardObject = new ExpandoObject();
            informationBoardObject.cA = JWSchedulerDataObject.CongregationAnnouncementsList;
            informationBoardObject.cD = JWSchedulerDataObject.CongregationDocumentsList;

            return CompressEncryptData(JsonConvert.SerializeObject(informationBoardObject, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey);
        }

        /// <summary>
        /// The congregation events not deleted and not over before this week (as the persons' objects, from six days ago), under
        /// the names their model gives them; a circuit overseer's visit carries its activities ("cOVA", CreateCOVisitActivitiesObject).
        /// </summary>
        public static string CreateCongregationEventsObject(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // One serializer from jsonSettings, so each JObject is built with the same settings as
            // the final serialization.
            JsonSerializer serializer = JsonSerializer.Create(jsonSettings);
            List<JObject> congregationEventObjects = new List<JObject>();

            // An event is kept when it has neither date, or when its end date, or its start date
            // if it has no end date, falls on or after the day six days ago: with today a
            // Wednesday, an event ending last Thursday is kept and one ending last Wednesday is
            // not.
            foreach (CongregationEvent congregationEvent in JWSchedulerDataObject.CongregationEventsList.Where(x => (x.EndDate ?? x.StartDate) == null || (x.EndDate ?? x.StartDate).Value.Date >= DateTime.Now.AddDays(-6).Date))
            {
                // Going through JObject lets the cOVA key be added without a field on the model.
                JObject congregationEventObject = JObject.FromObject(congregationEvent, serializer);
                if (congregationEvent.Type == EventTypes.CircuitOverseer)
                {
                    congregationEventObject["cOVA"] = JArray.FromObject(CreateCOVisitActivitiesObject(JWSchedulerDataObject, congregationEvent.ID), serializer);
                }
                congregationEventObjects.Add(congregationEventObject);
            }

            return CompressEncryptData(JsonConvert.SerializeObject(congregationEventObjects, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey);
        }

        /// <summary>The field service schedule of each week (from Monday) from this week for MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE months.</summary>
        public static string CreateFieldServiceSchedulesObject(JWSchedulerDataObject JWSchedulerDataObject)
        {
            List<FieldServiceSchedule> fieldServiceSchedules = new List<FieldServiceSchedule>();

            for (DateTime monday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday).Date; monday < DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE); monday = monday.AddDays(7))
            {
                // Each Monday is set as Date before CreateSchedule runs, and every schedule is
                // created with the flag set to true; nothing is caught, so one failing week stops
                // the whole builder.
                FieldServiceSchedule fieldServiceSchedule = new FieldServiceSchedule() { Date = monday };
                fieldServiceSchedule.CreateSchedule(JWSchedulerDataObject, monday, true);
                fieldServiceSchedules.Add(fieldServiceSchedule);
            }

            return CompressEncryptData(JsonConvert.SerializeObject(fieldServiceSchedules, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey);
        }

        /// <summary>The public witnessing locations and shifts, as PublicWitnessingSchedule makes them for the app.</summary>
        public static string CreatePublicWitnessingScheduleObject(JWSchedulerDataObject JWSchedulerDataObject)
        {
            PublicWitnessingSchedule publicWitnessingSchedule = new PublicWitnessingSchedule();
            // The flag true is passed as for the field service schedules; the whole object is
            // serialized, not a list.
            publicWitnessingSchedule.CreateSchedule(JWSchedulerDataObject, true);

            return CompressEncryptData(JsonConvert.SerializeObject(publicWitnessingSchedule, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey);
        }
    }
}
