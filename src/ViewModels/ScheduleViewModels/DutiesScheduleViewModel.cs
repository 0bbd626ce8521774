/*
 * Builds a 60-week duty table from the shared data object's duty list, one row per Monday-started
 * week, and can fill empty duty slots for chosen weeks automatically. SetDutiesSchedule replaces
 * DutiesSchedule with fresh rows and maps each standard duty onto a row property named after its
 * type, using reflection. SetDefaultDutyScheduleIndex looks up the current week in those rows, so
 * the schedule must be built first. ProcessAutoAssign writes new duties through the data object
 * and then rebuilds the table so the view shows them.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    /// <summary>
    /// The duties schedule (attendants, sound, microphones ...), one row per week.
    /// </summary>
    internal class DutiesScheduleViewModel : ObservableObject
    {
        public DutiesScheduleViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// SetDutiesSchedule replaces this collection whole rather than editing it in place, so the
        /// setter's change notice is what refreshes the bound view.
        /// </summary>
        private ObservableCollection<DisplayDuties> _dutiesSchedule = new ObservableCollection<DisplayDuties>();

        public ObservableCollection<DisplayDuties> DutiesSchedule
        {
            get { return _dutiesSchedule; }
            set
            {
                if (_dutiesSchedule != value)
                {
                    _dutiesSchedule = value;
                    RaisePropertyChanged("DutiesSchedule");
                }
            }
        }

        /// <summary>
        /// -1 means no row is selected, and it stays -1 when SetDefaultDutyScheduleIndex finds no
        /// row for the current week.
        /// </summary>
        private int _selectedDisplayDutiesIndex = -1;

        public int SelectedDisplayDutiesIndex
        {
            get { return _selectedDisplayDutiesIndex; }
            set
            {
                if (_selectedDisplayDutiesIndex != value)
                {
                    _selectedDisplayDutiesIndex = value;
                    RaisePropertyChanged("SelectedDisplayDutiesIndex");
                }
            }
        }

        /// <summary>
        /// Returns the Monday at or before the date, with the time cleared. DayOfWeek counts Sunday
        /// as 0, so adding 6 mod 7 gives the days since Monday: Wednesday (3) gives 2 and steps
        /// back two days, Sunday (0) gives 6 and steps back to the previous Monday.
        /// </summary>
        private static DateTime WeekStart(DateTime date)
        {
            int diff = ((int)date.DayOfWeek + 6) % 7;
            return date.Date.AddDays(-diff);
        }

        /// <summary>
        /// Builds the weekly rows (from 8 weeks back to a year ahead) with the names of the persons on each standard duty.
        /// </summary>
        public void SetDutiesSchedule()
        {
            // Starts on the Monday eight weeks (56 days) before this week. With 60 rows the table
            // runs to 51 weeks after the current week, which sits at row 8.
            DateTime first = WeekStart(DateTime.Today).AddDays(-7 * 8);
            var rows = new ObservableCollection<DisplayDuties>();

            List<Duty> duties = JWSchedulerDataObject.DutiesList.Where(x => HelperMethods.IsStandardDuty(x.Type)).ToList();

            for (int week = 0; week < 60; week++)
            {
                DateTime date = first.AddDays(7 * week);
                DisplayDuties row = new DisplayDuties()
                {
                    Date = date,
                    DisplayDate = date.ToString(JWSchedulerDataObject.Settings.DateFormat)
                };

                // A duty matches a row by the Monday of its week, so a duty on any day of that
                // week lands in it. A second duty of the same type in one week overwrites the
                // first.
                foreach (Duty duty in duties.Where(x => WeekStart(x.Date) == date))
                {
                    // The row property is named by the duty type plus "Name", and a type with no
                    // such property is skipped. A null user name is written as an empty string.
                    var property = typeof(DisplayDuties).GetProperty(duty.Type.ToString() + "Name");
                    if (property != null)
                    {
                        property.SetValue(row, duty.UserName ?? "");
                    }
                }

                rows.Add(row);
            }

            DutiesSchedule = rows;
        }

        /// <summary>
        /// Selects the current week.
        /// </summary>
        public void SetDefaultDutyScheduleIndex()
        {
            DateTime thisWeek = WeekStart(DateTime.Today);
            // FindIndex gives -1 when the schedule is empty or lacks this week; after
            // SetDutiesSchedule the current week is at index 8.
            SelectedDisplayDutiesIndex = DutiesSchedule.ToList().FindIndex(x => x.Date.Date == thisWeek);
        }

        /// <summary>
        /// Assigns the given duties for a number of periods from the start date: a duty left empty goes to the active person
        /// marked for that duty who is not away, has no other duty that period, and did that duty longest ago.
        /// </summary>
        public void ProcessAutoAssign(DateTime startDate, int numberOfPeriods, DutyAssignByPeriods assignByPeriod, List<int> dutiesToAutoAssign)
        {
            // Periods are whole weeks counted from the Monday of startDate's week, and each covers
            // [date, date + 7 days).
            DateTime periodStart = WeekStart(startDate);

            for (int period = 0; period < numberOfPeriods; period++)
            {
                DateTime date = periodStart.AddDays(7 * period);
                DateTime periodEnd = date.AddDays(7);

                foreach (int dutyNumber in dutiesToAutoAssign)
                {
                    // Numbers that are not DutyTypes values, and duties that are not standard, are
                    // skipped without notice.
                    if (!Enum.IsDefined(typeof(DutyTypes), dutyNumber)) continue;
                    DutyTypes dutyType = (DutyTypes)dutyNumber;
                    if (!HelperMethods.IsStandardDuty(dutyType)) continue;

                    // This is re-read for each duty, so it holds the duty list as it stands at
                    // that point. A duty type already filled in this period is left alone.
                    List<Duty> periodDuties = JWSchedulerDataObject.DutiesList.Where(x => x.Date >= date && x.Date < periodEnd).ToList();
                    if (periodDuties.Any(x => x.Type == dutyType)) continue;

                    // "Duty4P2" -> the person flag "UseForDuty4".
                    string dutyName = dutyType.ToString();
                    var useFor = typeof(Person).GetProperty("UseFor" + dutyName.Substring(0, dutyName.IndexOf('P')));
                    if (useFor == null) continue;

                    // Candidates are persons with the matching flag, no other duty this period and
                    // no unavailable period overlapping the week. They are ordered by the last
                    // date they did this duty type, or DateTime.MinValue if never, and OrderBy is
                    // stable, so ties keep list order. Example: A did it 2 weeks ago, B 6 weeks
                    // ago and C never, so C is chosen.
                    Person person = JWSchedulerDataObject.PersonsListActive
                        .Where(x => (bool)useFor.GetValue(x))
                        .Where(x => !periodDuties.Any(d => d.UserID == x.PersonID))
                        .Where(x => !JWSchedulerDataObject.UnavailablePeriodsList.Any(u => u.PersonID == x.ID && u.FromDate.Date < periodEnd && u.ToDate.Date >= date))
                        .OrderBy(x => JWSchedulerDataObject.DutiesList.Where(d => d.UserID == x.PersonID && d.Type == dutyType).Select(d => d.Date).DefaultIfEmpty(DateTime.MinValue).Max())
                        .FirstOrDefault();

                    // When no one qualifies, the slot stays empty.
                    if (person == null) continue;

                    // The new ID is one more than the highest existing ID, or 1 when there are
                    // none.
                    JWSchedulerDataObject.AddUpdateDuty(new Duty()
                    {
                        ID = JWSchedulerDataObject.Duties.Count == 0 ? 1 : JWSchedulerDataObject.Duties.Max(x => x.ID) + 1,
                        Date = date,
                        Type = dutyType,
                        AssignTo = ScheduleAssignToTypes.Person,
                        UserID = person.PersonID,
                        UserName = person.DisplayName
                    }, false);
                }
            }

            // Rebuilds the table so it shows the new duties; SelectedDisplayDutiesIndex is not
            // changed.
            SetDutiesSchedule();
        }
    }
}
