using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace JW_Scheduler.Helpers
{
    /// <summary>
    /// Date rules of the program. A meeting week runs from Monday to Sunday: schedules keep the week's Monday as the date of the
    /// midweek meeting week and the week's Saturday as the date of the weekend, and the congregation's meeting day and time turn
    /// those into the date and time of the meeting itself.
    /// </summary>
    public static partial class HelperMethods
    {
        #region Days of the week

        /// <summary>
        /// The first date on or after <paramref name="start"/> that falls on <paramref name="day"/> (the time of day is kept).
        /// GetNextWeekday(date.AddDays(-6), DayOfWeek.Monday) is the Monday of the week of date.
        /// </summary>
        public static DateTime GetNextWeekday(this DateTime start, DayOfWeek day)
        {
            int daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
            return start.AddDays(daysToAdd);
        }

        /// <summary>
        /// The Monday of the (Monday to Sunday) week that holds the date, at midnight.
        /// </summary>
        public static DateTime GetMondayOfWeek(DateTime date)
        {
            return GetNextWeekday(date.Date.AddDays(-6), DayOfWeek.Monday);
        }

        /// <summary>
        /// The Saturday of the (Monday to Sunday) week that holds the date, at midnight: a Sunday belongs to the Saturday before it.
        /// </summary>
        public static DateTime GetSaturdayOfWeek(DateTime date)
        {
            return GetMondayOfWeek(date).AddDays(5);
        }

        /// <summary>
        /// Days after the Monday of its week that the day falls on: Monday 0 ... Sunday 6.
        /// </summary>
        public static int DaysFromMonday(DayOfWeek day)
        {
            return ((int)day + 6) % 7;
        }

        /// <summary>
        /// Saturday or Sunday.
        /// </summary>
        public static bool IsWeekendDate(this DateTime date)
        {
            return date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday;
        }

        /// <summary>
        /// The day named in the text (English or invariant names, abbreviations of three letters or more, or the number 0-6 with
        /// Sunday 0, or 7 for Sunday as the app sends it). Unknown text gives Sunday.
        /// </summary>
        public static DayOfWeek StringToDayOfWeek(string day)
        {
            if (string.IsNullOrWhiteSpace(day))
            {
                return DayOfWeek.Sunday;
            }

            string text = day.Trim();

            if (int.TryParse(text, out int number))
            {
                return (DayOfWeek)(((number % 7) + 7) % 7);
            }

            if (Enum.TryParse(text, true, out DayOfWeek parsed) && Enum.IsDefined(typeof(DayOfWeek), parsed))
            {
                return parsed;
            }

            if (text.Length >= 2)
            {
                foreach (DayOfWeek d in Enum.GetValues(typeof(DayOfWeek)))
                {
                    if (d.ToString().StartsWith(text, StringComparison.OrdinalIgnoreCase))
                    {
                        return d;
                    }
                }
            }

            return DayOfWeek.Sunday;
        }

        #endregion

        #region Times

        /// <summary>
        /// The same date with the time of day set to the given hours, minutes, seconds and milliseconds.
        /// </summary>
        public static DateTime ChangeTime(this DateTime dateTime, int hours, int minutes, int seconds, int milliseconds)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hours, minutes, seconds, milliseconds, dateTime.Kind);
        }

        #endregion

        #region Meeting dates

        /// <summary>
        /// The date and time of the midweek meeting of the week that starts on (or holds) <paramref name="mondayDate"/>, for a
        /// congregation that meets on <paramref name="meetingDay"/> at the time of day of <paramref name="meetingTime"/>.
        /// </summary>
        public static DateTime MondayDateToMidweekMeetingDateTime(DateTime mondayDate, DayOfWeek meetingDay, DateTime meetingTime)
        {
            return GetMondayOfWeek(mondayDate).AddDays(DaysFromMonday(meetingDay)).Add(meetingTime.TimeOfDay);
        }

        /// <summary>
        /// The date and time of the weekend meeting of the week whose Saturday is (or whose week holds) <paramref name="saturdayDate"/>,
        /// for a congregation that meets on <paramref name="meetingDay"/> at the time of day of <paramref name="meetingTime"/>.
        /// The weekend meeting is held on Saturday or Sunday; a meeting day given as a weekday is taken as that day of the same week.
        /// </summary>
        public static DateTime SaturdayDateToWeekendMeetingDateTime(DateTime saturdayDate, DayOfWeek meetingDay, DateTime meetingTime)
        {
            return GetMondayOfWeek(saturdayDate).AddDays(DaysFromMonday(meetingDay)).Add(meetingTime.TimeOfDay);
        }

        /// <summary>
        /// The meeting day and time in force on a date: the values for next year apply from 1 January of <paramref name="nextYear"/> on.
        /// </summary>
        public static (DayOfWeek day, DateTime time) GetMeetingDayAndTime(DateTime date, DayOfWeek day, DateTime time, int nextYear, DayOfWeek dayNextYear, DateTime timeNextYear)
        {
            if (nextYear > 0 && date.Year >= nextYear)
            {
                return (dayNextYear, timeNextYear);
            }

            return (day, time);
        }

        #endregion

        #region Service year and expiry

        /// <summary>
        /// The service year of a date: it runs from September to August and is named by the year in which it ends.
        /// </summary>
        public static int DateToServiceYear(DateTime date)
        {
            return date.Month >= 9 ? date.Year + 1 : date.Year;
        }

        /// <summary>
        /// True when an expiry date has been set (DateTime.MinValue and null mean none) and has passed.
        /// </summary>
        public static bool HasDataExpired(DateTime? expiryDate)
        {
            if (!expiryDate.HasValue || expiryDate.Value == DateTime.MinValue)
            {
                return false;
            }

            return expiryDate.Value < DateTime.UtcNow;
        }

        #endregion

        #region Collections

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return source == null ? new ObservableCollection<T>() : new ObservableCollection<T>(source);
        }

        #endregion
    }
}
