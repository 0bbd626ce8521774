/*
 * Shows the midweek meeting schedules of one language group and fills in the unassigned parts of a
 * week. Setting SelectedLanguageGroupIndex looks up the group, whose setter reloads CLMSchedules
 * from the shared data object and picks a week. SetAutoAssign reads persons, unavailable periods
 * and existing assignments from the same data object and adds new assignments through it one part
 * at a time, so each choice limits the next.
 */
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
    /// The Christian Life and Ministry (midweek meeting) schedule.
    /// </summary>
    internal class CLMViewModel : ObservableObject
    {
        public CLMViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        private int _selectedLanguageGroupIndex;

        public int SelectedLanguageGroupIndex
        {
            get { return _selectedLanguageGroupIndex; }
            set
            {
                if (_selectedLanguageGroupIndex != value)
                {
                    _selectedLanguageGroupIndex = value;
                    RaisePropertyChanged("SelectedLanguageGroupIndex");
                    // An index outside the group list gives null, which the reload treats as group
                    // ID -2.
                    SelectedLanguageGroup = JWSchedulerDataObject.LanguageGroupsMidweekMeeting.ElementAtOrDefault(value);
                }
            }
        }

        private OtherGroup _selectedLanguageGroup;

        public OtherGroup SelectedLanguageGroup
        {
            get { return _selectedLanguageGroup; }
            set
            {
                // There is no equality check, so assigning the same group again still reloads the
                // schedules.
                _selectedLanguageGroup = value;
                RaisePropertyChanged("SelectedLanguageGroup");
                RefreshCLMSchedulesCollection();
            }
        }

        public ObservableCollection<CLMSchedule> CLMSchedules { get; } = new ObservableCollection<CLMSchedule>();

        private CLMSchedule _selectedCLMSchedule;

        public CLMSchedule SelectedCLMSchedule
        {
            get { return _selectedCLMSchedule; }
            set
            {
                if (_selectedCLMSchedule != value)
                {
                    _selectedCLMSchedule = value;
                    RaisePropertyChanged("SelectedCLMSchedule");
                }
            }
        }

        /// <summary>
        /// Reloads the schedules of the selected language group and selects the week of the given date
        /// (default: the current week, else the first week that is not past).
        /// </summary>
        public void RefreshCLMSchedulesCollection(DateTime date = default)
        {
            int languageGroupID = SelectedLanguageGroup?.ID ?? -2;

            CLMSchedules.Clear();
            foreach (CLMSchedule schedule in JWSchedulerDataObject.CLMSchedulesList.Where(x => x.LanguageGroupID == languageGroupID).OrderBy(x => x.Date))
            {
                CLMSchedules.Add(schedule);
            }

            DateTime target = date == default || date == DateTime.MinValue ? DateTime.Today : date.Date;
            // Schedules are sorted by date, so this takes the latest week on or before the target:
            // with weeks on days 3, 10 and 17, a target of day 12 picks 10, and day 1 falls back
            // to 3; an empty collection gives null.
            SelectedCLMSchedule = CLMSchedules.LastOrDefault(x => x.Date.Date <= target) ?? CLMSchedules.FirstOrDefault();

            RaisePropertyChanged("CLMSchedules");
        }

        /// <summary>
        /// Assigns the parts of a week's schedule that nobody has yet: each part to an active brother who may take it,
        /// is not away that week, has no other part that week, and has had that part longest ago.
        /// </summary>
        /// <returns>true when at least one part was assigned.</returns>
        public bool SetAutoAssign(CLMSchedule schedule)
        {
            // Nothing is assigned for a missing schedule or a week marked as having no meeting.
            if (schedule == null || schedule.NoMeeting) return false;

            // Parts are filled in this order, and a brother gets at most one part a week, so
            // earlier parts get first pick; both prayers use the same flag.
            var parts = new List<(PartTypes part, Func<Person, bool> canTake)>
            {
                (PartTypes.Chairman, x => x.UseForChairman),
                (PartTypes.OpeningPrayer, x => x.UseForPrayers),
                (PartTypes.TreasuresTalk, x => x.UseForTreasuresTalk),
                (PartTypes.SpiritualGems, x => x.UseForTreasuresGems),
                (PartTypes.BibleReading, x => x.UseForTreasuresBR),
                (PartTypes.CBS, x => x.UseForCBS),
                (PartTypes.CBSReader, x => x.UseForCBSReader),
                (PartTypes.ClosingPrayer, x => x.UseForPrayers)
            };

            // A negative group ID marks the main hall, where brothers flagged for language groups
            // only are left out.
            bool mainHall = schedule.LanguageGroupID < 0;
            List<CLMAssignment> weekAssignments = JWSchedulerDataObject.CLMAssignmentsList
                .Where(x => x.Date.Date == schedule.Date.Date && x.LanguageGroupID == schedule.LanguageGroupID).ToList();
            bool assigned = false;

            foreach (var (part, canTake) in parts)
            {
                // Only an existing assignment with School 0 counts as the part being taken.
                if (weekAssignments.Any(x => x.PartType == part && x.School == 0)) continue;

                // Brothers who never had this part sort first, as DateTime.MinValue, then whoever
                // had it longest ago; OrderBy is stable, so ties keep the order of
                // PersonsListActive. Unavailable periods match on ID, assignments on PersonID.
                Person person = JWSchedulerDataObject.PersonsListActive
                    .Where(x => canTake(x) && (mainHall ? !x.UseForLanguageGroupOnly : true))
                    .Where(x => !weekAssignments.Any(a => a.PersonID == x.PersonID))
                    .Where(x => !JWSchedulerDataObject.UnavailablePeriodsList.Any(u => u.PersonID == x.ID && u.FromDate.Date <= schedule.Date.Date && u.ToDate.Date >= schedule.Date.Date))
                    .OrderBy(x => JWSchedulerDataObject.CLMAssignmentsList.Where(a => a.PersonID == x.PersonID && a.PartType == part).Select(a => a.Date).DefaultIfEmpty(DateTime.MinValue).Max())
                    .FirstOrDefault();

                // With nobody eligible, the part stays empty and the remaining parts are still
                // tried.
                if (person == null) continue;

                // The new ID is one above the highest in CLMAssignments, so IDs 4 and 9 give 10,
                // or 1 when the list is empty.
                CLMAssignment assignment = new CLMAssignment()
                {
                    ID = JWSchedulerDataObject.CLMAssignments.Count == 0 ? 1 : JWSchedulerDataObject.CLMAssignments.Max(x => x.ID) + 1,
                    Date = schedule.Date,
                    PersonID = person.PersonID,
                    PartType = part,
                    School = 0,
                    LanguageGroupID = schedule.LanguageGroupID,
                    Draft = schedule.Draft
                };

                JWSchedulerDataObject.AddUpdateCLMAssignment(assignment, false);
                // Adding it here makes later parts see this brother as busy for the week.
                weekAssignments.Add(assignment);
                assigned = true;
            }

            return assigned;
        }
    }
}
