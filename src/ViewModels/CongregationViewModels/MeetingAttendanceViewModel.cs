/*
 * Lets a view pick a language group, year and month, then shows the matching attendance record and
 * up to five midweek and five weekend meeting dates for that month. The selection is kept in three
 * private fields. The record, the group and every date are recomputed from the shared data object
 * on each read rather than cached. Each setter raises change notices for its own property and the
 * properties that depend on it, then calls RefreshData so bound views re-read the ten dates.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    /// <summary>
    /// View model for the meeting attendance window, showing attendance records per language group, year and month.
    /// </summary>
    class MeetingAttendanceViewModel : ObservableObject
    {
        /// <summary>
        /// This is a position in LanguageGroupsAll, not a group ID.
        /// </summary>
        private int _selectedLanguageGroupIndex = 0;

        /// <summary>
        /// Year and month start at the current date, so the view first shows this month's record if
        /// one exists.
        /// </summary>
        private int _selectedYear = DateTime.Now.Year;
        private int _selectedMonth = DateTime.Now.Month;

        public MeetingAttendanceViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;

            // Maps 1–12 to month names in the congregation's culture. Year 2000 only carries the
            // month, since only "MMMM" is formatted; for example, key 3 becomes that culture's
            // name for March.
            MonthNames = Enumerable.Range(1, 12)
                                    .Select(i => new KeyValuePair<int, string>(i, new DateTime(2000, i, 1).ToString("MMMM", JWSchedulerDataObject.CongregationLanguageCultureInfo)))
                                   .ToDictionary(x => x.Key, x => x.Value);
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        public int SelectedLanguageGroupIndex
        {
            get => _selectedLanguageGroupIndex;
            set
            {
                // Notices and the refresh fire only on a real change; the group and the record
                // depend on this index, so they are raised too.
                if (_selectedLanguageGroupIndex != value)
                {
                    _selectedLanguageGroupIndex = value;
                    RaisePropertyChanged(nameof(SelectedLanguageGroupIndex));
                    RaisePropertyChanged(nameof(SelectedLanguageGroup));
                    RaisePropertyChanged(nameof(SelectedMeetingAttendanceRecord));
                    RaisePropertyChanged(nameof(IsMeetingAttendanceRecordSelected));
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// ElementAtOrDefault yields null for an out-of-range index instead of throwing, which the
        /// -2 fallbacks below rely on.
        /// </summary>
        public OtherGroup SelectedLanguageGroup => JWSchedulerDataObject.LanguageGroupsAll.ElementAtOrDefault(SelectedLanguageGroupIndex);

        public int SelectedYear
        {
            get => _selectedYear;
            set
            {
                if (_selectedYear != value)
                {
                    _selectedYear = value;
                    RaisePropertyChanged(nameof(SelectedYear));
                    RaisePropertyChanged(nameof(SelectedMeetingAttendanceRecord));
                    RaisePropertyChanged(nameof(IsMeetingAttendanceRecordSelected));

                    RefreshData();
                }
            }
        }

        public int SelectedMonth
        {
            get => _selectedMonth;
            set
            {
                if (_selectedMonth != value)
                {
                    _selectedMonth = value;
                    RaisePropertyChanged(nameof(SelectedMonth));
                    RaisePropertyChanged(nameof(SelectedMeetingAttendanceRecord));
                    RaisePropertyChanged(nameof(IsMeetingAttendanceRecordSelected));

                    RefreshData();
                }
            }
        }

        public bool ShowMeetingDates
        {
            // Reads and writes the shared settings directly; toggling it refreshes the dates
            // because GetMeetingDate returns empty text while it is off.
            get => JWSchedulerDataObject.Settings.ShowMeetingDates;
            set
            {
                if (JWSchedulerDataObject.Settings.ShowMeetingDates != value)
                {
                    JWSchedulerDataObject.Settings.ShowMeetingDates = value;
                    RaisePropertyChanged(nameof(ShowMeetingDates));
                    RefreshData();
                }
            }
        }

        public Dictionary<int, string> MonthNames { get; set; }
        /// <summary>
        /// Returns the first record in the selected year and month with a matching group ID; with
        /// no group selected, it matches records whose LanguageGroupID is -2.
        /// </summary>
        public MeetingAttendanceRecord SelectedMeetingAttendanceRecord => JWSchedulerDataObject.MeetingAttendanceRecords.FirstOrDefault(x => x.Date.Year == SelectedYear && x.Date.Month == SelectedMonth && x.LanguageGroupID == (SelectedLanguageGroup?.ID ?? -2));
        /// <summary>
        /// Lists the distinct years in the order they are first seen in the records; the list is
        /// empty when there are none.
        /// </summary>
        public List<int> Years => JWSchedulerDataObject.MeetingAttendanceRecords.Select(x => x.Date.Year).Distinct().ToList();
        public bool IsMeetingAttendanceRecordSelected => SelectedMeetingAttendanceRecord != null;

        public string Week1MidweekDate => GetMeetingDate(1, true);
        public string Week2MidweekDate => GetMeetingDate(2, true);
        public string Week3MidweekDate => GetMeetingDate(3, true);
        public string Week4MidweekDate => GetMeetingDate(4, true);
        public string Week5MidweekDate => GetMeetingDate(5, true);

        public string Week1WeekendDate => GetMeetingDate(1, false);
        public string Week2WeekendDate => GetMeetingDate(2, false);
        public string Week3WeekendDate => GetMeetingDate(3, false);
        public string Week4WeekendDate => GetMeetingDate(4, false);
        public string Week5WeekendDate => GetMeetingDate(5, false);

        /// <summary>
        /// Returns the week's meeting date formatted with ShortDateFormat, or empty text when dates
        /// are hidden, no record matches, or the date leaves the record's month.
        /// </summary>
        private string GetMeetingDate(int week, bool midweekMeeting)
        {
            if (JWSchedulerDataObject.Settings.ShowMeetingDates && SelectedMeetingAttendanceRecord != null)
            {
                DayOfWeek midweekMeetingDay;

                // With no group, or group ID -2, the congregation's days are used; other groups'
                // stored day numbers are cast to DayOfWeek.
                if (SelectedLanguageGroup == null || SelectedLanguageGroup.ID == -2)
                {
                    if (midweekMeeting)
                        midweekMeetingDay = JWSchedulerDataObject.Congregation.MidweekMeetingDay;
                    else
                        midweekMeetingDay = JWSchedulerDataObject.Congregation.WeekendMeetingDay;
                }
                else
                {
                    if (midweekMeeting)
                        midweekMeetingDay = (DayOfWeek)SelectedLanguageGroup.MidweekMeetingDay;
                    else
                        midweekMeetingDay = (DayOfWeek)SelectedLanguageGroup.WeekendMeetingDay;
                }

                // Shifts the record's date by whole weeks before finding the meeting weekday; for
                // example, week 3 adds 14 days.
                var week1Date = HelperMethods.GetNextWeekday(SelectedMeetingAttendanceRecord.Date.AddDays((week - 1) * 7), midweekMeetingDay);

                // Drops a default result and any date past the record's month, so week 5 is often
                // blank: a record dated the 1st plus 28 days reaches the 29th, and the next
                // meeting day may fall in the next month.
                if (week1Date != default && week1Date.Month == SelectedMeetingAttendanceRecord.Date.Month)
                {
                    return week1Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                }
            }

            return "";
        }

        /// <summary>
        /// Re-announces all ten date properties, since each one depends on the group, the year, the
        /// month and ShowMeetingDates.
        /// </summary>
        private void RefreshData()
        {
            RaisePropertyChanged(nameof(Week1MidweekDate));
            RaisePropertyChanged(nameof(Week2MidweekDate));
            RaisePropertyChanged(nameof(Week3MidweekDate));
            RaisePropertyChanged(nameof(Week4MidweekDate));
            RaisePropertyChanged(nameof(Week5MidweekDate));

            RaisePropertyChanged(nameof(Week1WeekendDate));
            RaisePropertyChanged(nameof(Week2WeekendDate));
            RaisePropertyChanged(nameof(Week3WeekendDate));
            RaisePropertyChanged(nameof(Week4WeekendDate));
            RaisePropertyChanged(nameof(Week5WeekendDate));
        }
    }
}
