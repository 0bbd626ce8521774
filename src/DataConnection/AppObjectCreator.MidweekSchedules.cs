/*
 * Builds the data sent to the app for midweek meeting schedules. For each midweek language group
 * it walks week by week from a recent Monday up to a month horizon, finds the CLMSchedule for that
 * date and group, and turns it into an assignments or duties app object that is flagged when the
 * caller's updated list holds that week and group. Weeks that fail are left out and their messages
 * are gathered into one error string. The successful objects are serialized to JSON and passed to
 * CompressEncryptData with the congregation's app data key.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
	public static partial class AppObjectCreator
	{
        /// <summary>
        /// Produces one ExpandoObject per activity of the given event, ordered by date, with short
        /// keys. For Shepherding activities the notes, location, link and publisher keys are never
        /// added, so a reader of this data must treat them as optional.
        /// </summary>
        private static List<ExpandoObject> CreateCOVisitActivitiesObject(JWSchedulerDataObject JWSchedulerDataObject, int congregationEventID)
        {
            List<ExpandoObject> appObjects = [];
            foreach (var cOVisitActivity in JWSchedulerDataObject.COVisitActivitiesList.Where(z => z.EventID == congregationEventID).OrderBy(y => y.Date))
            {
                dynamic appObject = new ExpandoObject();
                // The quoted colons are literal characters, so the current culture's time
                // separator cannot change the output.
                appObject.dT = cOVisitActivity.Date.ToString("yyyy-MM-dd HH':'mm':'ss");
                appObject.t = cOVisitActivity.Type;
                appObject.tC = cOVisitActivity.TimeCategory;
                appObject.nA = cOVisitActivity.NoArrangements;

                if (cOVisitActivity.Type != COVisitActivityTypes.Shepherding)
                {
                    appObject.n = cOVisitActivity.Notes;
                    appObject.l = JWSchedulerDataObject.GetLocationName(cOVisitActivity.LocationID, true);
                    // Gives an empty string when no field service location has this ID or when the
                    // matching link is null.
                    appObject.lL = JWSchedulerDataObject.FieldServiceLocationsList.FirstOrDefault(x => x.ID == cOVisitActivity.LocationID)?.Link ?? "";
                    appObject.pN = JWSchedulerDataObject.GetPersonName(cOVisitActivity.PublisherID, NameFormats.DisplayName, "", false);
                    appObject.pID = cOVisitActivity.PublisherID.ToString();
                }

                // The name and ID lists come from the same partner sequence, so index i in each
                // refers to the same person.
                appObject.cOPNs = cOVisitActivity.COPartnersIDs.Select(x => JWSchedulerDataObject.GetPersonName(x)).ToList();
                appObject.cOPIDs = cOVisitActivity.COPartnersIDs.Select(x => x.ToString()).ToList();
                appObject.cOWPNs = cOVisitActivity.COWifePartnersIDs.Select(x => JWSchedulerDataObject.GetPersonName(x)).ToList();
                appObject.cOWPIDs = cOVisitActivity.COWifePartnersIDs.Select(x => x.ToString()).ToList();
                appObject.mT = cOVisitActivity.MeetingType;

                appObjects.Add(appObject);
            }

            return appObjects;
        }

        public static (string error, string data) CreateMidweekScheduleAssignmentsObjects(JWSchedulerDataObject JWSchedulerDataObject, List<(DateTime, int)> updatedMidweekMeetingSchedulesAssignments)
        {
            string error = "";
            List<MidweekMeetingScheduleAssignmentsAppObject> midweekMeetingScheduleAssignmentsAppObjects = [];
            int monthsToSendSchedule = ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE;
            // With more than one language group the horizon becomes two months, whatever the
            // constant holds.
            if (JWSchedulerDataObject.LanguageGroupsMidweekMeeting.Count > 1)
                monthsToSendSchedule = 2;

            foreach (var languageGroup in JWSchedulerDataObject.LanguageGroupsMidweekMeeting)
            {
                // Date drops the time of day; the lookup below uses exact DateTime equality, so
                // only schedules stored at midnight on this Monday, or on each later Monday, can
                // match.
                DateTime date = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday).Date;

                // The limit is recomputed from DateTime.Now on each pass, so it also moves if the
                // loop runs across midnight.
                while (date < DateTime.Now.AddMonths(monthsToSendSchedule))
                {
                    CLMSchedule? schedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date == date && x.LanguageGroupID == languageGroup.ID);

                    if (schedule != null)
                    {
                        // The flag is true only when the updated list holds this exact date paired
                        // with this group's ID.
                        bool updated = updatedMidweekMeetingSchedulesAssignments.Any(z => z.Item1 == date && z.Item2 == languageGroup.ID);
                        (MidweekMeetingScheduleAssignmentsAppObject? obj, string err) = CreateMidweekScheduleAssignmentsObject(JWSchedulerDataObject, schedule, updated);

                        // A failed week is left out of the list and only its message goes into the
                        // error string; messages are joined with no separator.
                        if (obj != null)
                            midweekMeetingScheduleAssignmentsAppObjects.Add(obj);
                        else
                            error += "Midweek Meeting Schedule Assignments " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " ERROR: " + err;
                    }

                    // Weeks with no schedule for this group are skipped without any error.
                    date = date.AddDays(7);
                }
            }

            // This runs even when the list is empty, so the data string is produced whether or not
            // any week succeeded.
            string data = CompressEncryptData(JsonConvert.SerializeObject(midweekMeetingScheduleAssignmentsAppObjects, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey);

            return (error, data);
        }

        /// <summary>
        /// Any exception thrown by CreateSchedule is caught here and returned as a null object plus
        /// the full exception text, so one bad week does not stop the loop.
        /// </summary>
        private static (MidweekMeetingScheduleAssignmentsAppObject?, string) CreateMidweekScheduleAssignmentsObject(JWSchedulerDataObject JWSchedulerDataObject, CLMSchedule cLMSchedule, bool updated)
        {
            try
            {
                MidweekMeetingScheduleAssignmentsAppObject obj = new();
                obj.CreateSchedule(JWSchedulerDataObject, cLMSchedule, updated);
                return (obj, "");
            }
            catch (Exception ex)
            {
                return (null, "Error CreateMidweekScheduleAssignmentsObject: " + ex.ToString());
            }
        }

        /// <summary>
        /// Same walk, horizon and error handling as the assignments method, but it builds duties
        /// objects and reads its own updated list.
        /// </summary>
        public static (string error, string data) CreateMidweekScheduleDutiesObjects(JWSchedulerDataObject JWSchedulerDataObject, List<(DateTime, int)> updatedMidweekMeetingSchedulesDuties)
        {
            string error = "";
            List<MidweekMeetingScheduleDutiesAppObject> midweekMeetingScheduleDutiesAppObjects = [];
            int monthsToSendSchedule = ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE;
            if (JWSchedulerDataObject.LanguageGroupsMidweekMeeting.Count > 1)
                monthsToSendSchedule = 2;

            foreach (var languageGroup in JWSchedulerDataObject.LanguageGroupsMidweekMeeting)
            {
                DateTime date = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday).Date;

                while (date < DateTime.Now.AddMonths(monthsToSendSchedule))
                {
                    CLMSchedule? schedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date == date && x.LanguageGroupID == languageGroup.ID);

                    if (schedule != null)
                    {
                        // The updated flag for duties comes from this separate list, so the duties
                        // and assignments of one week can be flagged differently.
                        bool updated = updatedMidweekMeetingSchedulesDuties.Any(z => z.Item1 == date && z.Item2 == languageGroup.ID);
                        (MidweekMeetingScheduleDutiesAppObject? obj, string err) = CreateMidweekScheduleDutiesObject(JWSchedulerDataObject, schedule, updated);

                        if (obj != null)
                            midweekMeetingScheduleDutiesAppObjects.Add(obj);
                        else
                            error += "Midweek Meeting Schedule Duties " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " ERROR: " + err;
                    }

                    date = date.AddDays(7);
                }
            }

            string data = CompressEncryptData(JsonConvert.SerializeObject(midweekMeetingScheduleDutiesAppObjects, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey);

            return (error, data);
        }
    }
}
