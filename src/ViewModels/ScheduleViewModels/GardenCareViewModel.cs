/*
 * Runs the garden care schedule screen, with rows for each week or each month built from the
 * garden care duties in the shared JWSchedulerDataObject and four duty columns per row (two types,
 * each with a U1 and a U2 column). Every edit goes through JWSchedulerDataObject.DeleteDuty or
 * AddUpdateDuty. SetGardenCareSchedule then rebuilds the rows and restores the selection from
 * _selectedDate. The per-column commands fill candidate lists with CreateUserLists, preselect the
 * current assignee and open a selection dialog bound to this object, rewriting the duty only when
 * HasUserChanged reports a difference. Auto-assign steps forward one period at a time and, for
 * each enabled column, picks the candidate whose last duty of that type is oldest.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using JW_Scheduler.Views.ScheduleViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    /// <summary>
    /// Acts as DataContext for the garden care view and for each dialog it opens (selection,
    /// auto-assign and warning), so those dialogs read and write the same selection properties held
    /// here.
    /// </summary>
    internal class GardenCareViewModel : ObservableObject
    {
        /// <summary>
        /// Column switches read by SetAutoAssign and ClearFutureAssignments. Only Type1U1 starts
        /// on, so an auto-assign run with untouched switches clears and fills that column alone.
        /// </summary>
        public bool AutoAssignGardenCareType1U1 { get; set; } = true;
        public bool AutoAssignGardenCareType1U2 { get; set; } 
        public bool AutoAssignGardenCareType2U1 { get; set; } 
        public bool AutoAssignGardenCareType2U2 { get; set; } 

		/// <summary>
		/// Start date of the last selected row, kept so that a rebuild in SetGardenCareSchedule can
		/// reselect the first row at or after it. The initial value carries the current time of
		/// day, so the first build selects the first row that starts after this moment rather than
		/// the row that contains today.
		/// </summary>
		private DateTime _selectedDate = DateTime.Now;

		public GardenCareViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Index into GardenCareAssignByPeriods, stored on CongregationSchedule rather than in this
        /// object, so it persists with the congregation data and AutoAssignPeriodType,
        /// SetAutoAssign and the display code all read the same mode.
        /// </summary>
        public int SelectedAssignByPeriodIndex
        {
            get { return JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod; }
            set
            {
                // Setting the current value again does nothing, so re-binding the selector cannot
                // trigger the warning dialog.
                if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod != value)
                {
                    // Switching modes is gated by a warning dialog because confirming deletes
                    // every garden care duty on every date, not only those in the visible range.
                    if (new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog() == true)
                    {
                        // ToList copies the matching duties first, so the loop is not enumerating
                        // DutiesList while DeleteDuty runs.
                        foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => HelperMethods.IsGardenCareDuty(x.Type)).ToList())
                        {
                            JWSchedulerDataObject.DeleteDuty(duty.ID);
                        }

                        // The new mode is stored before the notifications and the rebuild, because
                        // SelectedGardenCareAssignByPeriod casts this stored value and
                        // SetGardenCareSchedule reads it to choose weekly or monthly rows.
                        JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod = value;

                        // SelectedGardenCareAssignByPeriod has no setter of its own, so its change
                        // is raised here alongside the index.
                        RaisePropertyChanged("SelectedAssignByPeriodIndex");
                        RaisePropertyChanged("SelectedGardenCareAssignByPeriod");

                        // Rebuilds the rows in the new mode; all garden care duties were just
                        // deleted, so every name column comes out empty.
                        SetGardenCareSchedule();
                    }
                    else
                    {
                        // On cancel the value is not stored. Raising the change anyway makes the
                        // bound selector re-read the stored index and snap back to the previous
                        // mode.
                        RaisePropertyChanged("SelectedAssignByPeriodIndex");
                    }
                }
            }
        }

        /// <summary>
        /// Typed view of the stored mode. Any index outside the enum still casts without error, and
        /// code comparing against Week treats such a value like Month.
        /// </summary>
        public GardenCareAssignByPeriods SelectedGardenCareAssignByPeriod
        {
            get { return (GardenCareAssignByPeriods)SelectedAssignByPeriodIndex; }
        }

        /// <summary>
        /// Replaced as a whole by SetGardenCareSchedule rather than edited in place, so views bound
        /// to it see a single property change per rebuild.
        /// </summary>
        private ObservableCollection<DisplayGardenCareSchedule> _gardenCareSchedule = new ObservableCollection<DisplayGardenCareSchedule>();

        public ObservableCollection<DisplayGardenCareSchedule> GardenCareSchedule
        {
            get { return _gardenCareSchedule; }
            set
            {
                if (_gardenCareSchedule != value)
                {
                    _gardenCareSchedule = value;
                    RaisePropertyChanged("GardenCareSchedule");
                }
            }
        }

        private DisplayGardenCareSchedule _selectedDisplayGardenCareSchedule;

        /// <summary>
        /// Row chosen in the schedule grid. Every per-row command and DisplayDate depend on it.
        /// </summary>
        public DisplayGardenCareSchedule SelectedDisplayGardenCareSchedule
        {
            get { return _selectedDisplayGardenCareSchedule; }
            set
            {
                if (_selectedDisplayGardenCareSchedule != value)
                {
                    _selectedDisplayGardenCareSchedule = value;
                    RaisePropertyChanged("SelectedDisplayGardenCareSchedule");
                    // Both IsSelectedDisplayGardenCareScheduleSelected and DisplayDate are
                    // computed from this field, so they are raised here to keep bindings current.
                    RaisePropertyChanged("IsSelectedDisplayGardenCareScheduleSelected");
                    RaisePropertyChanged("DisplayDate");

                    // A null selection, for example while the grid is refilled, leaves
                    // _selectedDate untouched, so the last real choice is still used when
                    // SetGardenCareSchedule reselects.
                    if (value != null)
                    {
                        _selectedDate = value.Date;
                    }
                }
            }
        }
        /// <summary>
        /// True only while a row is selected; lets the view tie control state to having a row.
        /// </summary>
        public bool IsSelectedDisplayGardenCareScheduleSelected
        {
            get { return SelectedDisplayGardenCareSchedule != null ? true : false; }
        }

        private int _selectedAssignToTypeIndex;

        /// <summary>
        /// Position of the chosen assign-to kind, cast to ScheduleAssignToTypes by
        /// SelectedAssignToType.
        /// </summary>
        public int SelectedAssignToTypeIndex
        {
            get { return _selectedAssignToTypeIndex; }
            set
            {
                // Negative values such as -1, which a selector can send when it loses its
                // selection, are ignored and the previous kind is kept.
                if (_selectedAssignToTypeIndex != value && value >= 0)
                {
                    _selectedAssignToTypeIndex = value;
                    RaisePropertyChanged("SelectedAssignToTypeIndex");
                    RaisePropertyChanged("SelectedAssignToType");

                    // The own congregation has no pick list, so choosing it fills
                    // SelectedNeighborCongregation with an object carrying only the congregation's
                    // ID. That lets the non-null checks in AddNewSelectUserDuty and HasUserChanged
                    // pass for this kind.
                    if (SelectedAssignToType == ScheduleAssignToTypes.Congregation)
                    {
                        SelectedNeighborCongregation = new PublicSpeakerCongregation { ID = JWSchedulerDataObject.Congregation.ID };
                    }
                }
            }
        }
        public ScheduleAssignToTypes SelectedAssignToType
        {
            get { return (ScheduleAssignToTypes)SelectedAssignToTypeIndex; }
        }
        /// <summary>
        /// Column being edited or auto-assigned. CreateUserLists reads it to choose the candidate
        /// filter and the ordering, so it must be set before each call.
        /// </summary>
        public DutyTypes SelectedDutyType { get; set; }
        /// <summary>
        /// Configured name of garden care type 1 or 2, shared by that type's U1 and U2 columns.
        /// </summary>
        public string SelectedTypeName { get; set; }

        private List<Person> _personsList;

        /// <summary>
        /// Candidates for the current column, filled by CreateUserLists with the least recently
        /// assigned first.
        /// </summary>
        public List<Person> PersonsList
        {
            get { return _personsList; }
            set
            {
                if (_personsList != value)
                {
                    _personsList = value;
                    RaisePropertyChanged("PersonsList");
                }
            }
        }

        private Person _selectedPerson;

        public Person SelectedPerson
        {
            get { return _selectedPerson; }
            set
            {
                if (_selectedPerson != value)
                {
                    _selectedPerson = value;
                    RaisePropertyChanged("SelectedPerson");
                }
            }
        }

        private List<FieldServiceGroup> _fieldServiceGroupsList;

        /// <summary>
        /// All field service groups, unfiltered, ordered by CreateUserLists like PersonsList.
        /// </summary>
        public List<FieldServiceGroup> FieldServiceGroupsList
        {
            get { return _fieldServiceGroupsList; }
            set
            {
                if (_fieldServiceGroupsList != value)
                {
                    _fieldServiceGroupsList = value;
                    RaisePropertyChanged("FieldServiceGroupsList");
                }
            }
        }

        private FieldServiceGroup _selectedFieldServiceGroup;

        public FieldServiceGroup SelectedFieldServiceGroup
        {
            get { return _selectedFieldServiceGroup; }
            set
            {
                if (_selectedFieldServiceGroup != value)
                {
                    _selectedFieldServiceGroup = value;
                    RaisePropertyChanged("SelectedFieldServiceGroup");
                }
            }
        }

        private List<OtherGroup> _otherGroupsList;

        /// <summary>
        /// All other groups, unfiltered, ordered the same way as FieldServiceGroupsList.
        /// </summary>
        public List<OtherGroup> OtherGroupsList
        {
            get { return _otherGroupsList; }
            set
            {
                if (_otherGroupsList != value)
                {
                    _otherGroupsList = value;
                    RaisePropertyChanged("OtherGroupsList");
                }
            }
        }

        private OtherGroup _selectedOtherGroup;

        public OtherGroup SelectedOtherGroup
        {
            get { return _selectedOtherGroup; }
            set
            {
                if (_selectedOtherGroup != value)
                {
                    _selectedOtherGroup = value;
                    RaisePropertyChanged("SelectedOtherGroup");
                }
            }
        }

        private PublicSpeakerCongregation _selectedNeighborCongregation;

        /// <summary>
        /// Holds either a neighbouring congregation or, for the Congregation kind, an object with
        /// only the own congregation's ID set.
        /// </summary>
        public PublicSpeakerCongregation SelectedNeighborCongregation
        {
            get { return _selectedNeighborCongregation; }
            set
            {
                if (_selectedNeighborCongregation != value)
                {
                    _selectedNeighborCongregation = value;
                    RaisePropertyChanged("SelectedNeighborCongregation");
                }
            }
        }

        /// <summary>
        /// Choices of 1 through 12 for the auto-assign period count; a new list is built on each
        /// read.
        /// </summary>
        public List<int> AutoAssignPeriodsAvailable
        {
            get { return Enumerable.Range(1, 12).ToList(); }
        }

        /// <summary>
        /// Number of weeks or months, depending on the mode, that an auto-assign run covers; four
        /// by default.
        /// </summary>
        private int _selectedAutoAssignPeriod = 4;

        public int SelectedAutoAssignPeriod
        {
            get { return _selectedAutoAssignPeriod; }
            set
            {
                if (_selectedAutoAssignPeriod != value)
                {
                    _selectedAutoAssignPeriod = value;
                    RaisePropertyChanged("SelectedAutoAssignPeriod");
                }
            }
        }

        /// <summary>
        /// Unit label for the period count. Any mode other than Week shows the months text.
        /// </summary>
        public string AutoAssignPeriodType
        {
            get
            {
                if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod != (int)GardenCareAssignByPeriods.Week)
                {
                    return JWSchedulerDataObject.ProgramUI.Months;
                }
                else
                {
                    return JWSchedulerDataObject.ProgramUI.Weeks;
                }
            }
        }

        /// <summary>
        /// Heading for the selected row, formatted the same way as
        /// DisplayGardenCareSchedule.DisplayDate in SetGardenCareSchedule. Week mode shows the
        /// seven days from the row date to six days later, month mode shows month and year in the
        /// program's culture, and no selection shows an empty string.
        /// </summary>
        public string DisplayDate
        {
            get
            {
                if (SelectedDisplayGardenCareSchedule != null)
                {
                    if (SelectedGardenCareAssignByPeriod == GardenCareAssignByPeriods.Week)
                    {
                        return HelperMethods.GetDateRangeString(SelectedDisplayGardenCareSchedule.Date, SelectedDisplayGardenCareSchedule.Date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo, false, false);
                    }
                    else
                    {
                        return SelectedDisplayGardenCareSchedule.Date.ToString("MMMM yyyy", JWSchedulerDataObject.ProgramLanguageCultureInfo);
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole row list from DutiesList and reselects a row. Each assigning command
        /// calls it after changing duties, so it is the only place the grid gets refreshed.
        /// </summary>
        public void SetGardenCareSchedule()
        {
            ObservableCollection<DisplayGardenCareSchedule> gardenCareScheduleDisplay = new ObservableCollection<DisplayGardenCareSchedule>();
            // Week mode starts on the Monday that GetNextWeekday returns for the date three months
            // back, and runs up to six months ahead.
            DateTime date = HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-3), System.DayOfWeek.Monday);
            // The end is compared against row dates that carry no time of day, so a row starting
            // on the end day itself is still produced when the current time is later that day.
            DateTime endDate = DateTime.UtcNow.AddMonths(6);

            if (SelectedGardenCareAssignByPeriod == GardenCareAssignByPeriods.Month)
            {
                // Month mode starts on the first day of the month three months back and runs nine
                // months ahead. When the current month is M, the first row is the first of M minus
                // 3 and the last row is the month about nine months on, roughly thirteen rows.
                date = new DateTime(DateTime.UtcNow.Date.AddMonths(-3).Year, DateTime.UtcNow.Date.AddMonths(-3).Month, 1);
                endDate = DateTime.UtcNow.AddMonths(9);
            }

            while (date < endDate)
            {
                // Finds the first duty of this column on the row's start date that has either a
                // user or a congregation ID. Duties dated on any other day of the week or month
                // are not shown on the row.
                Duty gardenCareType1U1Schedule = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType1U1).ToList().FirstOrDefault();
                Duty gardenCareType1U2Schedule = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType1U2).ToList().FirstOrDefault();
                Duty gardenCareType2U1Schedule = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == date.Date && (x.UserID !=0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType2U1).ToList().FirstOrDefault();
                Duty gardenCareType2U2Schedule = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType2U2).ToList().FirstOrDefault();

                // Columns without a duty stay as empty strings, so the grid shows a blank cell.
                string type1U1Name = "";
                string type1U2Name = "";
                string type2U1Name = "";
                string type2U2Name = "";

                if (gardenCareType1U1Schedule != null)
                {
                    type1U1Name = GetGardenCareUserName(gardenCareType1U1Schedule);
                }
                if (gardenCareType1U2Schedule != null)
                {
                    type1U2Name = GetGardenCareUserName(gardenCareType1U2Schedule);
                }
                if (gardenCareType2U1Schedule != null)
                {
                    type2U1Name = GetGardenCareUserName(gardenCareType2U1Schedule);

                }
                if (gardenCareType2U2Schedule != null)
                {
                    type2U2Name = GetGardenCareUserName(gardenCareType2U2Schedule);
                }

                gardenCareScheduleDisplay.Add(new DisplayGardenCareSchedule 
                { 
                    Date = date,
                    DisplayDate = SelectedGardenCareAssignByPeriod == GardenCareAssignByPeriods.Week ? HelperMethods.GetDateRangeString(date, date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo, false, false) : date.ToString("MMMM yyyy", JWSchedulerDataObject.ProgramLanguageCultureInfo),
                    Type1U1Name = type1U1Name,
                    Type1U2Name = type1U2Name,
                    Type2U1Name = type2U1Name,
                    Type2U2Name = type2U2Name
                });

                // Week rows advance by seven days from a Monday, so every row date stays a Monday.
                // Month rows advance by one month from the first, so every row date stays on the
                // first.
                if (SelectedGardenCareAssignByPeriod == GardenCareAssignByPeriods.Week)
                {
                    date = date.AddDays(7);
                }
                else
                {
                    date = date.AddMonths(1);
                }
            }

            // The new collection is assigned through the property so one change notification
            // reaches the grid.
            GardenCareSchedule = gardenCareScheduleDisplay;
            // Reselects the first row whose date is not before the remembered date. If every row
            // lies before it, FirstOrDefault gives null and nothing is selected.
            SelectedDisplayGardenCareSchedule = GardenCareSchedule.Where(x => x.Date >= _selectedDate).FirstOrDefault();
        }

        /// <summary>
        /// Resolves the display text for a duty's assignee according to AssignTo. Persons, field
        /// service groups and other groups are looked up by UserID, and neighbouring congregations
        /// by NeighborCongregationID. Any other AssignTo value yields an empty string.
        /// </summary>
        private string GetGardenCareUserName(Duty duty)
        {
            if (duty.AssignTo == ScheduleAssignToTypes.Person)
            {
                return JWSchedulerDataObject.GetPersonName(duty.UserID, NameFormats.DisplayName, "", false);
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
            {
                return JWSchedulerDataObject.GetFieldServiceGroupName(duty.UserID);
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
            {
                return JWSchedulerDataObject.GetOtherGroupName(duty.UserID);
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
            {
                return JWSchedulerDataObject.GetPublicSpeakerCongregationName(duty.NeighborCongregationID);
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.Congregation)
            {
                // Congregation duties store UserID -1, so the name comes from the own
                // congregation, not from an ID lookup.
                return JWSchedulerDataObject.Congregation.Name;
            }

            return "";
        }

        /// <summary>
        /// Fills the three candidate lists for SelectedDutyType. Each list is ordered by the date
        /// of the candidate's latest duty of the same garden care type, where U1 and U2 count alike
        /// through IsSameType.
        /// </summary>
        private void CreateUserLists()
        {
            if (SelectedDutyType == DutyTypes.GardenCareType1U1 || SelectedDutyType == DutyTypes.GardenCareType1U2)
            {
                // OrderBy on a nullable date puts candidates with no such duty (null) first, then
                // the oldest latest date. For example, with A never assigned, B last assigned two
                // weeks ago and C last week, the order is A, B, C. SetAutoAssign takes the first
                // entry.
                PersonsList = JWSchedulerDataObject.PersonsListHere.Where(x => x.UseForGardenCareType1 == true).OrderBy(x => JWSchedulerDataObject.DutiesList.Where(y => y.UserID == x.PersonID && IsSameType(y.Type, SelectedDutyType)).OrderByDescending(a => a.Date).FirstOrDefault()?.Date).ToList();
            }
            else
            {
                // Columns other than the two type-1 columns fall here, so they use the type-2 flag
                // on the person.
                PersonsList = JWSchedulerDataObject.PersonsListHere.Where(x => x.UseForGardenCareType2 == true).OrderBy(x => JWSchedulerDataObject.DutiesList.Where(y => y.UserID == x.PersonID && IsSameType(y.Type, SelectedDutyType)).OrderByDescending(a => a.Date).FirstOrDefault()?.Date).ToList();
            }

            // Groups are matched by comparing their ID against Duty.UserID, the same field persons
            // use. Duties of any assign-to kind whose UserID equals a group's ID therefore count
            // toward that group's date.
            FieldServiceGroupsList = JWSchedulerDataObject.FieldServiceGroupsList.OrderBy(x => JWSchedulerDataObject.DutiesList.Where(y => y.UserID == x.ID && IsSameType(y.Type, SelectedDutyType)).OrderByDescending(a => a.Date).FirstOrDefault()?.Date).ToList();
            OtherGroupsList = JWSchedulerDataObject.OtherGroupsList.OrderBy(x => JWSchedulerDataObject.DutiesList.Where(y => y.UserID == x.ID && IsSameType(y.Type, SelectedDutyType)).OrderByDescending(a => a.Date).FirstOrDefault()?.Date).ToList();
        }

        /// <summary>
        /// Clears the enabled columns from startDate onward, then creates one duty per enabled
        /// column for each week or month up to the limit. Person, FieldServiceGroup and OtherGroup
        /// are the assign-to kinds that produce duties here; for any other kind the run only
        /// clears. A column whose candidate list is empty gets no duty for that period.
        /// </summary>
        public void SetAutoAssign(DateTime startDate, int autoAssignPeriod, ScheduleAssignToTypes dutyAssignedToType)
        {
            // remove existing future assignments
            ClearFutureAssignments(startDate);

            // Dates are stepped from the given start unchanged, so a start on the row date keeps
            // them aligned with the rows SetGardenCareSchedule builds.
            DateTime date = startDate;
            // The span is counted in periods. In week mode with 4 periods the end is 28 days after
            // the start, giving dates at start plus 0, 7, 14 and 21 days; in month mode it is four
            // months later.
            DateTime endDate = JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Week ? startDate.AddDays(7 * autoAssignPeriod) : startDate.AddMonths(autoAssignPeriod);

            // don't add garden care maintenance after 9 months for months or 6 months for weeks
            if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Month)
            {
                // Month mode caps the end at nine months from now and week mode at six months,
                // matching how far ahead SetGardenCareSchedule shows rows. For example, 12 months
                // requested from the current month stops after about nine months' worth of duties.
                if (endDate > DateTime.UtcNow.AddMonths(9))
                {
                    endDate = DateTime.UtcNow.AddMonths(9);
                }
            }
            else if (endDate > DateTime.UtcNow.AddMonths(6))
            {
                endDate = DateTime.UtcNow.AddMonths(6);
            }

            while (date < endDate)
            {
                if (AutoAssignGardenCareType1U1 == true)
                {
                    // SelectedDutyType must be set before CreateUserLists, since it picks the
                    // candidate filter and the ordering.
                    SelectedDutyType = DutyTypes.GardenCareType1U1;
                    // Lists are rebuilt for every column of every period, reading DutiesList
                    // afresh each time. Duties written earlier in this run can then affect who
                    // comes first next.
                    CreateUserLists();

                    // FirstOrDefault is the candidate with no same-type duty or the oldest one,
                    // per the ordering in CreateUserLists.
                    if (dutyAssignedToType == ScheduleAssignToTypes.Person && PersonsList.FirstOrDefault() != null)
                    {
                        // The duty is dated at the start of the period with the time stripped, the
                        // same form SetGardenCareSchedule matches against row dates.
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = PersonsList.FirstOrDefault().PersonID, AssignTo = dutyAssignedToType }, false);
                    }
                    else if (dutyAssignedToType == ScheduleAssignToTypes.FieldServiceGroup && FieldServiceGroupsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = FieldServiceGroupsList.FirstOrDefault().ID, AssignTo = dutyAssignedToType }, false);
                    }
                    else if (dutyAssignedToType == ScheduleAssignToTypes.OtherGroup && OtherGroupsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = OtherGroupsList.FirstOrDefault().ID, AssignTo = dutyAssignedToType }, false);
                    }
                }

                // The U2 column runs after U1 on the same date. Because IsSameType treats both as
                // one type, the U1 pick can affect who comes first for U2.
                if (AutoAssignGardenCareType1U2 == true)
                {
                    SelectedDutyType = DutyTypes.GardenCareType1U2;
                    CreateUserLists();

                    if (dutyAssignedToType == ScheduleAssignToTypes.Person && PersonsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = PersonsList.FirstOrDefault().PersonID, AssignTo = dutyAssignedToType }, false);
                    }
                    else if (dutyAssignedToType == ScheduleAssignToTypes.FieldServiceGroup && FieldServiceGroupsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = FieldServiceGroupsList.FirstOrDefault().ID, AssignTo = dutyAssignedToType }, false);
                    }
                    else if (dutyAssignedToType == ScheduleAssignToTypes.OtherGroup && OtherGroupsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = OtherGroupsList.FirstOrDefault().ID, AssignTo = dutyAssignedToType }, false);
                    }
                }

                // Type-2 columns draw persons flagged for type 2 and share their own ordering
                // history.
                if (AutoAssignGardenCareType2U1 == true)
                {
                    SelectedDutyType = DutyTypes.GardenCareType2U1;
                    CreateUserLists();

                    if (dutyAssignedToType == ScheduleAssignToTypes.Person && PersonsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = PersonsList.FirstOrDefault().PersonID, AssignTo = dutyAssignedToType }, false);
                    }
                    else if (dutyAssignedToType == ScheduleAssignToTypes.FieldServiceGroup && FieldServiceGroupsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = FieldServiceGroupsList.FirstOrDefault().ID, AssignTo = dutyAssignedToType }, false);
                    }
                    else if (dutyAssignedToType == ScheduleAssignToTypes.OtherGroup && OtherGroupsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = OtherGroupsList.FirstOrDefault().ID, AssignTo = dutyAssignedToType }, false);
                    }
                }

                if (AutoAssignGardenCareType2U2 == true)
                {
                    SelectedDutyType = DutyTypes.GardenCareType2U2;
                    CreateUserLists();

                    if (dutyAssignedToType == ScheduleAssignToTypes.Person && PersonsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = PersonsList.FirstOrDefault().PersonID, AssignTo = dutyAssignedToType }, false);
                    }
                    else if (dutyAssignedToType == ScheduleAssignToTypes.FieldServiceGroup && FieldServiceGroupsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = FieldServiceGroupsList.FirstOrDefault().ID, AssignTo = dutyAssignedToType }, false);
                    }
                    else if (dutyAssignedToType == ScheduleAssignToTypes.OtherGroup && OtherGroupsList.FirstOrDefault() != null)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = date.Date, Type = SelectedDutyType, UserID = OtherGroupsList.FirstOrDefault().ID, AssignTo = dutyAssignedToType }, false);
                    }
                }

                // The step reads the stored mode again, so it matches the span computed above:
                // seven days in week mode, one month otherwise.
                date = JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Week ? date.AddDays(7) : date.AddMonths(1);
            }
        }

        /// <summary>
        /// Deletes garden care duties dated on or after the given day, limited to the columns whose
        /// auto-assign switch is on. For example, with only Type1U1 on, Type1U2 and the type-2
        /// duties in that range are kept.
        /// </summary>
        private void ClearFutureAssignments(DateTime date)
        {
            // The date is compared without its time, so duties on the start day itself are
            // removed. ToList copies the matches before DeleteDuty runs.
            foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date >= date.Date && HelperMethods.IsGardenCareDuty(x.Type)
                                                                                && ((x.Type == DutyTypes.GardenCareType1U1 && AutoAssignGardenCareType1U1)
                                                                                    || (x.Type == DutyTypes.GardenCareType1U2 && AutoAssignGardenCareType1U2)
                                                                                    || (x.Type == DutyTypes.GardenCareType2U1 && AutoAssignGardenCareType2U1)
                                                                                    || (x.Type == DutyTypes.GardenCareType2U2 && AutoAssignGardenCareType2U2))).ToList())
            {
                JWSchedulerDataObject.DeleteDuty(duty.ID);
            }
        }

        /// <summary>
        /// Puts an existing duty's assignee into the matching Selected property so the selection
        /// dialog opens with it chosen. A null duty leaves every selection as it is.
        /// </summary>
        private void SetExistingSelectedUser(Duty duty)
        {
            if (duty == null)
            {
                return;
            }

            if (duty.AssignTo == ScheduleAssignToTypes.Person)
            {
                // Looks up the person in the full JWSchedulerDataObject.PersonsList rather than
                // the filtered candidate list. If no ID matches, FirstOrDefault leaves the
                // selection null.
                SelectedPerson = JWSchedulerDataObject.PersonsList.Where(x => x.PersonID == duty.UserID).FirstOrDefault();
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
            {
                SelectedFieldServiceGroup = JWSchedulerDataObject.FieldServiceGroupsList.Where(x => x.ID == duty.UserID).FirstOrDefault();
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
            {
                SelectedOtherGroup = JWSchedulerDataObject.OtherGroupsList.Where(x => x.ID == duty.UserID).FirstOrDefault();
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
            {
                SelectedNeighborCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.Where(x => x.ID == duty.NeighborCongregationID).FirstOrDefault();
            }
            else if (duty.AssignTo == ScheduleAssignToTypes.Congregation)
            {
                // Same ID-only congregation object that SelectedAssignToTypeIndex creates, so
                // HasUserChanged sees a non-null selection.
                SelectedNeighborCongregation = new PublicSpeakerCongregation { ID = JWSchedulerDataObject.Congregation.ID };
            }
        }

        /// <summary>
        /// Writes a new duty for the selected row's date from whichever selection matches the
        /// current assign-to kind. If that selection is null, for example after ClearUser, no duty
        /// is written. The caller has already deleted the old one, so the column ends up empty.
        /// </summary>
        private void AddNewSelectUserDuty(DutyTypes dutyType)
        {
            // has a person been selected?
            if (SelectedAssignToType == ScheduleAssignToTypes.Person && SelectedPerson != null)
            {
                // The date comes from SelectedDisplayGardenCareSchedule, so the caller requires a
                // selected row; every command that reaches here checks for one in its CanExecute.
                JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = SelectedDisplayGardenCareSchedule.Date, Type = dutyType, UserID = SelectedPerson.PersonID, AssignTo = SelectedAssignToType }, false);
            }
            else if (SelectedAssignToType == ScheduleAssignToTypes.FieldServiceGroup && SelectedFieldServiceGroup != null)
            {
                JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = SelectedDisplayGardenCareSchedule.Date, Type = dutyType, UserID = SelectedFieldServiceGroup.ID, AssignTo = SelectedAssignToType }, false);
            }
            else if (SelectedAssignToType == ScheduleAssignToTypes.OtherGroup && SelectedOtherGroup != null)
            {
                JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = SelectedDisplayGardenCareSchedule.Date, Type = dutyType, UserID = SelectedOtherGroup.ID, AssignTo = SelectedAssignToType }, false);
            }
            else if (SelectedAssignToType == ScheduleAssignToTypes.NeighborCongregation && SelectedNeighborCongregation != null)
            {
                JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = SelectedDisplayGardenCareSchedule.Date, Type = dutyType, NeighborCongregationID = SelectedNeighborCongregation.ID, AssignTo = SelectedAssignToType }, false);
            }
            else if (SelectedAssignToType == ScheduleAssignToTypes.Congregation && SelectedNeighborCongregation != null)
            {
                // The own congregation is stored as UserID -1 together with its ID in
                // NeighborCongregationID, so the filters that need a non-zero UserID or a
                // non-empty congregation ID treat it as assigned.
                JWSchedulerDataObject.AddUpdateDuty(new Duty { ID = JWSchedulerDataObject.DutyNextID(), Date = SelectedDisplayGardenCareSchedule.Date, Type = dutyType, UserID = -1, NeighborCongregationID = JWSchedulerDataObject.Congregation.ID, AssignTo = SelectedAssignToType }, false);
            }
        }

        /// <summary>
        /// Decides whether the dialog result differs from the existing duty. No existing duty, or a
        /// different assign-to kind, always counts as a change.
        /// </summary>
        private bool HasUserChanged(Duty duty)
        {
            if (duty == null)
            {
                return true;
            }

            if (duty.AssignTo != SelectedAssignToType)
            {
                return true;
            }

            if (SelectedAssignToType == ScheduleAssignToTypes.Person)
            {
                // With no person selected the nullable comparison is int against null, which is
                // never equal, so clearing the selection counts as a change.
                return duty.UserID != SelectedPerson?.PersonID;
            }
            else if (SelectedAssignToType == ScheduleAssignToTypes.FieldServiceGroup)
            {
                return duty.UserID != SelectedFieldServiceGroup?.ID;
            }
            else if (SelectedAssignToType == ScheduleAssignToTypes.OtherGroup)
            {
                return duty.UserID != SelectedOtherGroup?.ID;
            }
            else if (SelectedAssignToType == ScheduleAssignToTypes.NeighborCongregation)
            {
                return duty.NeighborCongregationID != SelectedNeighborCongregation?.ID;
            }
            else if (SelectedAssignToType == ScheduleAssignToTypes.Congregation && SelectedNeighborCongregation != null)
            {
                // For the own congregation only the kind matters, since AddNewSelectUserDuty
                // writes the same IDs each time. A matching kind with a non-null selection is no
                // change, while a null selection falls through to true.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Groups the U1 and U2 columns of each type, so a person's latest type-1 duty in either
        /// column counts for both. For example, Type1U2 against Type1U1 gives true and Type2U1
        /// against Type1U1 gives false. Non-garden duty types are never the same as anything.
        /// </summary>
        private bool IsSameType(DutyTypes checkType, DutyTypes selectedDutyType)
        {
            if (checkType == DutyTypes.GardenCareType1U1 || checkType == DutyTypes.GardenCareType1U2)
            {
                if (selectedDutyType == DutyTypes.GardenCareType1U1 || selectedDutyType == DutyTypes.GardenCareType1U2)
                {
                    return true;
                }
            }

            if (checkType == DutyTypes.GardenCareType2U1 || checkType == DutyTypes.GardenCareType2U2)
            {
                if (selectedDutyType == DutyTypes.GardenCareType2U1 || selectedDutyType == DutyTypes.GardenCareType2U2)
                {
                    return true;
                }
            }

            return false;
        }

        // possible column types of garden care type 1 or 2

        public ICommand SelectGardenType1U1
        {
            // A new RelayCommand is created on every read of the property, each tied to the
            // execute and can-execute methods below.
            get { return new RelayCommand(SelectGardenType1U1Execute, CanSelectGardenType1U1Execute); }
        }

        /// <summary>
        /// Needs a selected row, because the execute method reads its date, and a program status
        /// other than NotConnected.
        /// </summary>
        private bool CanSelectGardenType1U1Execute()
        {
            return SelectedDisplayGardenCareSchedule != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotConnected ? true : false;
        }

        /// <summary>
        /// Edits the Type1U1 cell of the selected row through the selection dialog. It resets the
        /// selections, builds candidate lists, preselects the current assignee and shows the
        /// dialog. Only on OK with a changed assignee does it replace the duty and rebuild the
        /// grid.
        /// </summary>
        private void SelectGardenType1U1Execute()
        {
            SelectedDutyType = DutyTypes.GardenCareType1U1;
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.GardenCareType1;
            SelectedPerson = null;
            SelectedFieldServiceGroup = null;
            SelectedOtherGroup = null;
            SelectedNeighborCongregation = null;

            // Runs after the selections are cleared. Nothing in CreateUserLists reads them, so
            // this order has the same effect as the other three commands.
            CreateUserLists();

            // pre-select existing user, if any
            Duty existingDuty = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == SelectedDisplayGardenCareSchedule.Date.Date && (x.UserID != 0 || !string.IsNullOrEmpty(x.NeighborCongregationID)) && x.Type == DutyTypes.GardenCareType1U1).FirstOrDefault();

            // With no existing duty, SelectedAssignToTypeIndex keeps whatever kind the previous
            // dialog left, so the dialog opens on that kind with nothing chosen.
            if (existingDuty != null)
            {
                // The kind is set before SetExistingSelectedUser because setting the index to
                // Congregation itself fills SelectedNeighborCongregation, and the matching lookup
                // must come afterward.
                SelectedAssignToTypeIndex = (int)existingDuty.AssignTo;
                SetExistingSelectedUser(existingDuty);
            }

            // Covers the case where the kind was already Congregation, so the index setter did not
            // fire, and the selection was cleared above.
            if (SelectedAssignToType == ScheduleAssignToTypes.Congregation)
            {
                SelectedNeighborCongregation = new PublicSpeakerCongregation { ID = JWSchedulerDataObject.Congregation.ID };
            }

            Window window = new GardenCareSelectUserView { Owner = Application.Current.MainWindow, DataContext = this };

            // The dialog edits this object's Selected properties directly, so Cancel closes it and
            // leaves the duties as they were.
            if (window.ShowDialog() == true)
            {
                // An unchanged assignee skips the delete and the rebuild, so the existing duty
                // keeps its ID.
                if (HasUserChanged(existingDuty))
                {
                    // remove existing user, if any
                    if (existingDuty != null)
                    {
                        // The old duty is deleted before the new one is added, so the cell never
                        // holds two duties. If nothing is selected, AddNewSelectUserDuty writes
                        // nothing and the cell ends up cleared.
                        JWSchedulerDataObject.DeleteDuty(existingDuty.ID);
                    }

                    AddNewSelectUserDuty(DutyTypes.GardenCareType1U1);
                    // Rebuilds the rows so the new name shows; the selection returns to the same
                    // row through _selectedDate.
                    SetGardenCareSchedule();
                }
            }
        }

        public ICommand SelectGardenType1U2
        {
            get { return new RelayCommand(SelectGardenType1U2Execute, CanSelectGardenType1U2Execute); }
        }

        private bool CanSelectGardenType1U2Execute()
        {
            return SelectedDisplayGardenCareSchedule != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotConnected ? true : false;
        }

        /// <summary>
        /// Same flow as the Type1U1 command for the second type-1 column, sharing the type-1 name
        /// and candidate ordering.
        /// </summary>
        private void SelectGardenType1U2Execute()
        {
            SelectedDutyType = DutyTypes.GardenCareType1U2;
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.GardenCareType1;

            CreateUserLists();

            SelectedPerson = null;
            SelectedFieldServiceGroup = null;
            SelectedOtherGroup = null;
            SelectedNeighborCongregation = null;

            // pre-select existing user, if any
            Duty existingDuty = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == SelectedDisplayGardenCareSchedule.Date.Date && (x.UserID != 0 || !string.IsNullOrEmpty(x.NeighborCongregationID)) && x.Type == DutyTypes.GardenCareType1U2).FirstOrDefault();

            if (existingDuty != null)
            {
                // Sets the kind before the assignee for the same reason as in the Type1U1 command.
                SelectedAssignToTypeIndex = (int)existingDuty.AssignTo;
                SetExistingSelectedUser(existingDuty);
            }

            if (SelectedAssignToType == ScheduleAssignToTypes.Congregation)
            {
                SelectedNeighborCongregation = new PublicSpeakerCongregation { ID = JWSchedulerDataObject.Congregation.ID };
            }

            Window window = new GardenCareSelectUserView { Owner = Application.Current.MainWindow, DataContext = this };

            if (window.ShowDialog() == true)
            {
                if (HasUserChanged(existingDuty))
                {
                    // remove existing user, if any
                    if (existingDuty != null)
                    {
                        JWSchedulerDataObject.DeleteDuty(existingDuty.ID);
                    }

                    AddNewSelectUserDuty(DutyTypes.GardenCareType1U2);
                    SetGardenCareSchedule();
                }
            }
        }

        public ICommand SelectGardenType2U1
        {
            get { return new RelayCommand(SelectGardenType2U1Execute, CanSelectGardenType2U1Execute); }
        }

        private bool CanSelectGardenType2U1Execute()
        {
            return SelectedDisplayGardenCareSchedule != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotConnected ? true : false;
        }

        /// <summary>
        /// Same flow for the first type-2 column, using the type-2 name and persons flagged for
        /// type 2.
        /// </summary>
        private void SelectGardenType2U1Execute()
        {
            SelectedDutyType = DutyTypes.GardenCareType2U1;
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.GardenCareType2;

            CreateUserLists();

            SelectedPerson = null;
            SelectedFieldServiceGroup = null;
            SelectedOtherGroup = null;
            SelectedNeighborCongregation = null;

            // pre-select existing user, if any
            Duty existingDuty = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == SelectedDisplayGardenCareSchedule.Date.Date && (x.UserID != 0 || !string.IsNullOrEmpty(x.NeighborCongregationID)) && x.Type == DutyTypes.GardenCareType2U1).FirstOrDefault();

            if (existingDuty != null)
            {
                // Sets the kind before the assignee for the same reason as in the Type1U1 command.
                SelectedAssignToTypeIndex = (int)existingDuty.AssignTo;
                SetExistingSelectedUser(existingDuty);
            }

            if (SelectedAssignToType == ScheduleAssignToTypes.Congregation)
            {
                SelectedNeighborCongregation = new PublicSpeakerCongregation { ID = JWSchedulerDataObject.Congregation.ID };
            }

            Window window = new GardenCareSelectUserView { Owner = Application.Current.MainWindow, DataContext = this };

            if (window.ShowDialog() == true)
            {
                if (HasUserChanged(existingDuty))
                {
                    // remove existing user, if any
                    if (existingDuty != null)
                    {
                        JWSchedulerDataObject.DeleteDuty(existingDuty.ID);
                    }

                    AddNewSelectUserDuty(DutyTypes.GardenCareType2U1);
                    SetGardenCareSchedule();
                }
            }
        }

        public ICommand SelectGardenType2U2
        {
            get { return new RelayCommand(SelectGardenType2U2Execute, CanSelectGardenType2U2Execute); }
        }

        private bool CanSelectGardenType2U2Execute()
        {
            return SelectedDisplayGardenCareSchedule != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotConnected ? true : false;
        }

        /// <summary>
        /// Same flow for the second type-2 column.
        /// </summary>
        private void SelectGardenType2U2Execute()
        {
            SelectedDutyType = DutyTypes.GardenCareType2U2;
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.GardenCareType2;

            CreateUserLists();

            SelectedPerson = null;
            SelectedFieldServiceGroup = null; 
            SelectedOtherGroup = null;
            SelectedNeighborCongregation = null;

            // pre-select existing user, if any
            Duty existingDuty = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == SelectedDisplayGardenCareSchedule.Date.Date && (x.UserID != 0 || !string.IsNullOrEmpty(x.NeighborCongregationID)) && x.Type == DutyTypes.GardenCareType2U2).FirstOrDefault();

            if (existingDuty != null)
            {
                // Sets the kind before the assignee for the same reason as in the Type1U1 command.
                SelectedAssignToTypeIndex = (int)existingDuty.AssignTo;
                SetExistingSelectedUser(existingDuty);
            }

            if (SelectedAssignToType == ScheduleAssignToTypes.Congregation)
            {
                SelectedNeighborCongregation = new PublicSpeakerCongregation { ID = JWSchedulerDataObject.Congregation.ID };
            }

            Window window = new GardenCareSelectUserView { Owner = Application.Current.MainWindow, DataContext = this };

            if (window.ShowDialog() == true)
            {
                if (HasUserChanged(existingDuty))
                {
                    // remove existing user, if any
                    if (existingDuty != null)
                    {
                        JWSchedulerDataObject.DeleteDuty(existingDuty.ID);
                    }

                    AddNewSelectUserDuty(DutyTypes.GardenCareType2U2);
                    SetGardenCareSchedule();
                }
            }
        }

        public ICommand ClearUser
        {
            get { return new RelayCommand(ClearUserExecute, CanClearUserExecute); }
        }

        /// <summary>
        /// Available only while at least one of the four selections is set.
        /// </summary>
        private bool CanClearUserExecute()
        {
            if (SelectedPerson == null && SelectedFieldServiceGroup == null && SelectedOtherGroup == null && SelectedNeighborCongregation == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears every selection, not just the one for the current kind. Confirming the dialog
        /// afterward makes HasUserChanged report a change when a duty existed, and
        /// AddNewSelectUserDuty then writes nothing, which empties the cell.
        /// </summary>
        private void ClearUserExecute()
        {
            SelectedPerson = null;
            SelectedFieldServiceGroup = null;
            SelectedOtherGroup = null;
            SelectedNeighborCongregation = null;
        }
        public ICommand AutoAssign
        {
            get { return new RelayCommand(AutoAssignExecute, CanAutoAssignExecute); }
        }

        /// <summary>
        /// Besides a selected row and a connected status, this requires edit rights on the cleaning
        /// access setting.
        /// </summary>
        private bool CanAutoAssignExecute()
        {
            return SelectedDisplayGardenCareSchedule != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotConnected && JWSchedulerDataObject.UserAccess.ScheduleCleaningAccess == ViewAccessTypes.Edit ? true : false;
        }

        /// <summary>
        /// Shows the auto-assign dialog bound to this object, where the column switches, period
        /// count and assign-to kind are set. On OK it runs SetAutoAssign from the selected row's
        /// date and rebuilds the grid.
        /// </summary>
        private void AutoAssignExecute()
        {
            GardenCareAutoAssignView gardenCareAutoAssignView = new GardenCareAutoAssignView { Owner = Application.Current.MainWindow, DataContext = this };

            if (gardenCareAutoAssignView.ShowDialog() == true)
            {
                // The selected row's date is the start, so duties before that row are left
                // untouched.
                SetAutoAssign(SelectedDisplayGardenCareSchedule.Date, SelectedAutoAssignPeriod, SelectedAssignToType);
                SetGardenCareSchedule();
            }
        }
        public ICommand ClearAll
        {
            get { return new RelayCommand(ClearAllExecute, CanClearAllExecute); }
        }

        /// <summary>
        /// Uses the same access rule as CanAutoAssignExecute.
        /// </summary>
        private bool CanClearAllExecute()
        {
            return SelectedDisplayGardenCareSchedule != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotConnected && JWSchedulerDataObject.UserAccess.ScheduleCleaningAccess == ViewAccessTypes.Edit ? true : false;
        }

        /// <summary>
        /// After confirmation, deletes every garden care duty dated on the selected row's start
        /// day, across all four columns regardless of the auto-assign switches, then rebuilds the
        /// rows.
        /// </summary>
        private void ClearAllExecute()
        {
            Window window = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure) { Owner = Application.Current.MainWindow, DataContext = this };

            if (window.ShowDialog() == true)
            {
                // Only duties on the row's exact start date are matched, the same date rule
                // SetGardenCareSchedule uses to show them. ToList copies the matches before
                // DeleteDuty runs.
                foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == SelectedDisplayGardenCareSchedule.Date.Date 
                                                                                   && HelperMethods.IsGardenCareDuty(x.Type)).ToList())
                {
                    JWSchedulerDataObject.DeleteDuty(duty.ID);
                }

                SetGardenCareSchedule();
            }
        }
    }
}
