using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Linq;

namespace JW_Scheduler.Helpers
{
    /// <summary>
    /// The date and time of a meeting from the meeting day and time of the congregation, of one of its language groups, or of another
    /// congregation (a public talk given there), with the congregation's events of that week: a meeting day change moves the meeting to
    /// the event's date (and time, when it has one), and in the week of the circuit overseer's visit the midweek meeting is on Tuesday.
    /// The rules themselves are in HelperMethods.Dates.cs.
    /// </summary>
    public static partial class HelperMethods
    {
        public static DateTime MondayDateToCongregationMidweekMeetingDateTime(this DateTime mondayDate, JWSchedulerDataObject jwSchedulerDataObject, OtherGroup languageGroup = null, int languageGroupID = 0)
        {
            DateTime monday = GetMondayOfWeek(mondayDate);
            Congregation congregation = jwSchedulerDataObject.Congregation;

            OtherGroup group = GetMeetingLanguageGroup(jwSchedulerDataObject, languageGroup, languageGroupID);

            DayOfWeek day;
            DateTime time;
            if (group != null && group.HasMidweekMeeting)
            {
                day = (DayOfWeek)group.MidweekMeetingDay;
                time = group.MidweekMeetingTime;
            }
            else
            {
                (day, time) = GetMeetingDayAndTime(monday, congregation.MidweekMeetingDay, congregation.MidweekMeetingTime,
                    congregation.NextYear, congregation.MidweekMeetingDayNextYear, congregation.MidweekMeetingTimeNextYear);
            }

            int eventGroupID = group != null ? group.ID : languageGroupID;
            var weekEvents = jwSchedulerDataObject.CongregationEventsList.Where(x => !x.Deleted && x.StartDate.HasValue
                && x.StartDate.Value.Date >= monday && x.StartDate.Value.Date < monday.AddDays(7)).ToList();

            var dayChange = weekEvents.FirstOrDefault(x => x.Type == EventTypes.MeetingDayChange && !x.StartDate.Value.IsWeekendDate()
                && IsSameMeetingGroup(x.LanguageGroupID, eventGroupID));
            if (dayChange != null)
            {
                return dayChange.StartDate.Value.Date.Add((dayChange.StartTime ?? time).TimeOfDay);
            }

            if (weekEvents.Any(x => x.Type == EventTypes.CircuitOverseer))
            {
                day = DayOfWeek.Tuesday;
            }

            return MondayDateToMidweekMeetingDateTime(monday, day, time);
        }

        public static DateTime SaturdayDateToCongregationWeekendMeetingDateTime(this DateTime saturdayDate, JWSchedulerDataObject jwSchedulerDataObject, OtherGroup languageGroup = null, PublicSpeakerCongregation publicSpeakerCongregation = null, int languageGroupID = 0)
        {
            DateTime saturday = GetSaturdayOfWeek(saturdayDate);

            // a talk given in another congregation: its own meeting day and time, none of our events
            if (publicSpeakerCongregation != null)
            {
                var (otherDay, otherTime) = GetMeetingDayAndTime(saturday, publicSpeakerCongregation.WeekendMeetingDay, publicSpeakerCongregation.WeekendMeetingTime,
                    publicSpeakerCongregation.NextYear, publicSpeakerCongregation.WeekendMeetingDayNextYear, publicSpeakerCongregation.WeekendMeetingTimeNextYear);
                return SaturdayDateToWeekendMeetingDateTime(saturday, otherDay, otherTime);
            }

            Congregation congregation = jwSchedulerDataObject.Congregation;
            OtherGroup group = GetMeetingLanguageGroup(jwSchedulerDataObject, languageGroup, languageGroupID);

            DayOfWeek day;
            DateTime time;
            if (group != null && group.HasWeekendMeeting)
            {
                day = (DayOfWeek)group.WeekendMeetingDay;
                time = group.WeekendMeetingTime;
            }
            else
            {
                (day, time) = GetMeetingDayAndTime(saturday, congregation.WeekendMeetingDay, congregation.WeekendMeetingTime,
                    congregation.NextYear, congregation.WeekendMeetingDayNextYear, congregation.WeekendMeetingTimeNextYear);
            }

            int eventGroupID = group != null ? group.ID : languageGroupID;
            DateTime monday = GetMondayOfWeek(saturday);
            var dayChange = jwSchedulerDataObject.CongregationEventsList.FirstOrDefault(x => !x.Deleted && x.StartDate.HasValue
                && x.Type == EventTypes.MeetingDayChange && x.StartDate.Value.IsWeekendDate()
                && x.StartDate.Value.Date >= monday && x.StartDate.Value.Date < monday.AddDays(7)
                && IsSameMeetingGroup(x.LanguageGroupID, eventGroupID));
            if (dayChange != null)
            {
                return dayChange.StartDate.Value.Date.Add((dayChange.StartTime ?? time).TimeOfDay);
            }

            return SaturdayDateToWeekendMeetingDateTime(saturday, day, time);
        }

        private static OtherGroup GetMeetingLanguageGroup(JWSchedulerDataObject jwSchedulerDataObject, OtherGroup languageGroup, int languageGroupID)
        {
            if (languageGroup != null)
            {
                return languageGroup.IsLanguageGroup ? languageGroup : null;
            }

            if (languageGroupID > 0)
            {
                return jwSchedulerDataObject.OtherGroups.FirstOrDefault(x => x.ID == languageGroupID && x.IsLanguageGroup && !x.Deleted);
            }

            return null;
        }

        // the congregation itself is written as -2 (the default of an event) or 0 (what callers pass)
        private static bool IsSameMeetingGroup(int eventLanguageGroupID, int languageGroupID)
        {
            if (eventLanguageGroupID <= 0 && languageGroupID <= 0)
            {
                return true;
            }

            return eventLanguageGroupID == languageGroupID;
        }
    }
}
