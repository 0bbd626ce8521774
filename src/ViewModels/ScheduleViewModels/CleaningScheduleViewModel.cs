/*
 * Builds and edits an eight-slot cleaning roster (four cleaning types, two slots each) for a WPF
 * schedule screen, reading and writing duties through the shared JWSchedulerDataObject.
 * SetCleaningSchedule turns DutiesList into one DisplayCleaning row per week, or two rows per week
 * when cleaning is assigned by meeting, and then restores the selected row by date. The Select
 * commands open a picker dialog bound to this view model. SetCleaningUsersList fills that dialog's
 * candidates, sorted by who cleaned that type longest ago, and the chosen assignee is saved back
 * as a Duty. AutoAssign clears the chosen slots from a start date and fills them week by week with
 * the first candidate of each freshly built list. Each confirmed dialog that can change duties
 * ends with a call to SetCleaningSchedule.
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
    /// The dialogs share all of their state through this one instance: the selected row, the slot
    /// being edited (SelectedDutyType), the assign-to kind and the candidate list. The picker and
    /// auto-assign views get this object as DataContext, and the Execute methods read the results
    /// from it once ShowDialog returns.
    /// </summary>
    class CleaningScheduleViewModel: ObservableObject
    {
        /// <summary>
        /// These are the grid rows. SetCleaningSchedule swaps in a new collection instead of
        /// editing this one in place, so the CleaningSchedule setter's change notification is what
        /// refreshes the view.
        /// </summary>
        private ObservableCollection<DisplayCleaning> _cleaningSchedule = new ObservableCollection<DisplayCleaning>();
        private DisplayCleaning _selectedDisplayCleaningSchedule;
        /// <summary>
        /// This is the assignee chosen in the picker. Null means no assignee, and a confirmed
        /// dialog with null deletes the slot's duty. For the own-congregation choice it holds a
        /// synthetic item with GroupID -1 and the congregation's ID.
        /// </summary>
        private SelectDutyPersonItem _selectedUser;
        /// <summary>
        /// SetCleaningUsersList clears and refills this instance in place, then replaces it with a
        /// new collection sorted by RecentThisDuty. Callers must therefore read SelectDutyUserList
        /// after that call rather than keep an older reference.
        /// </summary>
        private ObservableCollection<SelectDutyPersonItem> _selectDutyUserList = new ObservableCollection<SelectDutyPersonItem>();
        private int _selectedAssignToTypeIndex;
        /// <summary>
        /// This is the date the selection returns to after every rebuild. It starts at the current
        /// local time, so the first build selects the first row dated at or after now. Row dates
        /// fall at midnight, so on a Wednesday at 10:00 in Week mode this week's Monday row is
        /// skipped and next Monday's row is selected.
        /// </summary>
        private DateTime _selectedDate = DateTime.Now;
        /// <summary>
        /// The default auto-assign span is 4. The dialog offers the values 1 to 12 from
        /// AutoAssignPeriodsAvailable.
        /// </summary>
        private int _selectedAutoAssignPeriod = 4;
        /// <summary>
        /// In the auto-assign dialog only the first slot of types 1 and 2 starts ticked. The other
        /// six flags, declared further down, default to false.
        /// </summary>
        public bool AutoAssignCleaningType1U1 { get; set; } = true;
        public bool AutoAssignCleaningType2U1 { get; set; } = true;

        /// <summary>
        /// The constructor only stores the data object. CleaningSchedule stays empty until
        /// something calls SetCleaningSchedule.
        /// </summary>
        public CleaningScheduleViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// The setter raises a change notification only when a different collection instance is
        /// assigned, which SetCleaningSchedule always does.
        /// </summary>
        public ObservableCollection<DisplayCleaning> CleaningSchedule
        {
            get { return _cleaningSchedule; }
            set 
            {
                if (_cleaningSchedule != value)
                {
                    _cleaningSchedule = value;

                    RaisePropertyChanged("CleaningSchedule");
                }
            }
        }

        /// <summary>
        /// The selected row drives the header text, the event label and the date used by every
        /// command. Changing it raises notifications for those derived properties.
        /// </summary>
        public DisplayCleaning SelectedDisplayCleaningSchedule
        {
            get { return _selectedDisplayCleaningSchedule; }
            set 
            {
                if (_selectedDisplayCleaningSchedule != value)
                {
                    _selectedDisplayCleaningSchedule = value;

                    RaisePropertyChanged("SelectedDisplayCleaningSchedule");
                    RaisePropertyChanged("IsSelectedDisplayCleaningScheduleSelected");
                    RaisePropertyChanged("DisplayDate");
                    RaisePropertyChanged("SpecialEventName");

                    // A null selection leaves _selectedDate alone. If a rebuild finds no row at or
                    // after the saved date, that date survives for the next rebuild.
                    if (value != null)
                    {
                        _selectedDate = value.Date;
                    }
                }
            }
        }
        public bool IsSelectedDisplayCleaningScheduleSelected
        {
            get { return SelectedDisplayCleaningSchedule != null; }
        }
        /// <summary>
        /// The value is stored on CongregationSchedule.CleaningAssignBy and compared with
        /// CleaningAssignByOptions.Week and CleaningAssignByOptions.Meeting elsewhere. Negative
        /// values, such as the -1 a WPF selector reports when it has no selection, are ignored. Any
        /// real change rebuilds the grid, because the row layout and the date labels depend on this
        /// setting.
        /// </summary>
        public int SelectedAssignByIndex
        {
            get
            {
                return JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy;
            }
            set
            {
                if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy != value && value >= 0)
                {
                    JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy = value;
                    SetCleaningSchedule();
                }
            }
        }

        /// <summary>
        /// Changing the assignee also refreshes IsUserSelected, which the dialog can bind to.
        /// </summary>
        public SelectDutyPersonItem SelectedUser
        {
            get { return _selectedUser; }
            set
            {
                if (_selectedUser != value)
                {
                    _selectedUser = value;

                    RaisePropertyChanged("SelectedUser");
                    RaisePropertyChanged("IsUserSelected");
                }
            }
        }
        public bool IsUserSelected
        {
            get { return SelectedUser != null; }
        }
        /// <summary>
        /// The picker lists this collection. It is replaced rather than only edited, so the
        /// setter's notification is what rebinds the list.
        /// </summary>
        public ObservableCollection<SelectDutyPersonItem> SelectDutyUserList
        {
            get { return _selectDutyUserList; }
            set
            {
                if (_selectDutyUserList != value)
                {
                    _selectDutyUserList = value;

                    RaisePropertyChanged("SelectDutyUserList");
                }
            }
        }
        /// <summary>
        /// This is a position in ScheduleAssignToTypes. Every real change rebuilds the candidate
        /// list for the new kind.
        /// </summary>
        public int SelectedAssignToTypeIndex
        {
            get { return _selectedAssignToTypeIndex; }
            set
            {
                if (_selectedAssignToTypeIndex != value)
                {
                    _selectedAssignToTypeIndex = value;

                    RaisePropertyChanged("SelectedAssignToTypeIndex");
                    RaisePropertyChanged("SelectedAssignToType");
                    RaisePropertyChanged("IsAssignedToPerson");
                    RaisePropertyChanged("IsAssignedToCongregation");

                    // This reads the selected row's date, so a row must be selected whenever this
                    // index changes. It also uses SelectedDutyType, which each Select*Execute sets
                    // before ProcesssSelectCleaningUser can change this index. For the
                    // Congregation kind, the rebuild sets SelectedUser to the own-congregation
                    // item.
                    SetCleaningUsersList(SelectedDisplayCleaningSchedule.Date, SelectedDutyType, (ScheduleAssignToTypes)value);
                }
            }
        }
        /// <summary>
        /// The cast assumes list positions equal the enum's numeric values.
        /// ProcesssSelectCleaningUser relies on the same mapping when it writes (int)AssignTo back
        /// into the index.
        /// </summary>
        public ScheduleAssignToTypes SelectedAssignToType
        {
            get { return (ScheduleAssignToTypes)SelectedAssignToTypeIndex; }
        }
        public bool IsAssignedToPerson
        {
            get { return SelectedAssignToType == ScheduleAssignToTypes.Person; }
        }
        public bool IsAssignedToCongregation
        {
            get { return SelectedAssignToType == ScheduleAssignToTypes.Congregation; }
        }
        /// <summary>
        /// SelectedDutyType is the slot being edited and SelectedTypeName is its label. Each
        /// Select*Execute sets both, and both slots of a type share the type's name from
        /// CongregationSchedule.
        /// </summary>
        public DutyTypes SelectedDutyType { get; set; }
        public string SelectedTypeName { get; set; }
        /// <summary>
        /// This returns the selected row's event type in parentheses, or an empty string. The
        /// lookup mirrors SetCleaningSchedule. In Week mode it takes the first event of the week.
        /// In Meeting mode, Monday rows look up the midweek event and all other rows, the extra
        /// rows five days later, look up the weekend event.
        /// </summary>
        public string SpecialEventName
        {
            get 
            {
                if (SelectedDisplayCleaningSchedule != null)
                {
                    if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week)
                    {
                        CongregationEvent congregationEvent = JWSchedulerDataObject.GetCongregationEventsThisWeek(SelectedDisplayCleaningSchedule.Date, -2).FirstOrDefault();
                        if (congregationEvent != null)
                        {
                            // EventTypeToIndex turns the event's type into a position in
                            // ProgramUI.EventTypes, which holds the display names.
                            return "(" + JWSchedulerDataObject.ProgramUI.EventTypes[HelperMethods.EventTypeToIndex(congregationEvent.Type)] + ")";
                        }
                    }
                    else
                    {
                        if (SelectedDisplayCleaningSchedule.Date.DayOfWeek == DayOfWeek.Monday)
                        {
                            CongregationEvent congregationEvent = JWSchedulerDataObject.GetEventThisMidweek(SelectedDisplayCleaningSchedule.Date, -2);
                            if (congregationEvent != null)
                            {
                                return "(" + JWSchedulerDataObject.ProgramUI.EventTypes[HelperMethods.EventTypeToIndex(congregationEvent.Type)] + ")";
                            }
                        }
                        else
                        {
                            CongregationEvent congregationEvent = HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, SelectedDisplayCleaningSchedule.Date, -2);
                            if (congregationEvent != null)
                            {
                                return "(" + JWSchedulerDataObject.ProgramUI.EventTypes[HelperMethods.EventTypeToIndex(congregationEvent.Type)] + ")";
                            }
                        }
                    }
                }

                return "";
            }
        }
        /// <summary>
        /// This is the header text for the selected row. It passes shortMonth false and no event,
        /// so in Meeting mode it shows the helper's standard meeting date even where a circuit
        /// overseer visit or a day change moves the date shown in the grid.
        /// </summary>
        public string DisplayDate
        {
            get
            {
                if (SelectedDisplayCleaningSchedule == null) { return ""; }
                return GetDisplayDate(SelectedDisplayCleaningSchedule.Date, false, null);
            }
        }
        /// <summary>
        /// This list of 1 to 12 is rebuilt on every read. The values are counts of weekly steps for
        /// SetAutoAssign.
        /// </summary>
        public List<int> AutoAssignPeriodsAvailable
        {
            get
            {
                return Enumerable.Range(1, 12).ToList();
            }
        }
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
        /// This chooses the unit label next to the period selector: Weeks in Week mode, Meetings
        /// otherwise. SetAutoAssign still steps in weeks in both modes.
        /// </summary>
        public string AutoAssignPeriodType
        {
            get
            {
                if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week)
                {
                    return JWSchedulerDataObject.ProgramUI.Weeks;
                }
                else
                {
                    return JWSchedulerDataObject.ProgramUI.Meetings;
                }
            }
        }
        /// <summary>
        /// These are the remaining six auto-assign slot flags. They start false.
        /// </summary>
        public bool AutoAssignCleaningType1U2 { get; set; }
        public bool AutoAssignCleaningType2U2 { get; set; }
        public bool AutoAssignCleaningType3U1 { get; set; }
        public bool AutoAssignCleaningType3U2 { get; set; }
        public bool AutoAssignCleaningType4U1 { get; set; }
        public bool AutoAssignCleaningType4U2 { get; set; }


        /// <summary>
        /// This rebuilds every grid row from DutiesList. It steps weekly from about three months
        /// before today to six months ahead, and in Meeting mode it adds a second row five days
        /// after each weekly date. Each row gets its date label, an event flag and the display
        /// names of the eight slots. Afterwards it reselects the first row on or after
        /// _selectedDate.
        /// </summary>
        public void SetCleaningSchedule()
        {
            ObservableCollection<DisplayCleaning> cleaningSchedule = new ObservableCollection<DisplayCleaning>();

            // The grid is anchored to Mondays. GetNextWeekday is asked for a Monday starting from
            // today's UTC date minus three months, and adding 7 days per step keeps every primary
            // row on that weekday.
            DateTime startDate = HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-3), DayOfWeek.Monday);

            // The end bound is UtcNow plus six months, including the time of day. That gives
            // roughly nine months of weeks: about 39 rows, or about 78 in Meeting mode.
            for (DateTime date = startDate; date <= DateTime.UtcNow.AddMonths(6); date = date.AddDays(7))
            {
                CongregationEvent congregationEvent = null;

                // In Week mode any event in the week marks the row. In Meeting mode the primary
                // row only considers the midweek event, and the weekend event is looked up for the
                // second row below.
                if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week)
                {
                    congregationEvent = JWSchedulerDataObject.GetCongregationEventsThisWeek(date, -2).FirstOrDefault();
                }
                else
                {
                    congregationEvent = JWSchedulerDataObject.GetEventThisMidweek(date, -2);
                }

                // Each slot takes the first duty on this calendar date whose UserID or
                // NeighborCongregationID is set. A duty with UserID 0 and an empty
                // NeighborCongregationID counts as blank. The suffixes U1 to U8 count the slots in
                // order: Type1U1, Type1U2, Type2U1 and so on up to Type4U2. If two duties share a
                // date and slot, whichever comes first in DutiesList is shown.
                Duty cleaningDutyU1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType1U1);
                Duty cleaningDutyU2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType1U2);
                Duty cleaningDutyU3 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType2U1);
                Duty cleaningDutyU4 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType2U2);
                Duty cleaningDutyU5 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType3U1);
                Duty cleaningDutyU6 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType3U2);
                Duty cleaningDutyU7 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType4U1);
                Duty cleaningDutyU8 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType4U2);

                // An unassigned slot keeps an empty string, so its cell shows blank.
                string cleaningUserNameU1 = "";
                string cleaningUserNameU2 = "";
                string cleaningUserNameU3 = "";
                string cleaningUserNameU4 = "";
                string cleaningUserNameU5 = "";
                string cleaningUserNameU6 = "";
                string cleaningUserNameU7 = "";
                string cleaningUserNameU8 = "";

                if (cleaningDutyU1 != null)
                {
                    cleaningUserNameU1 = GetCleaningUserName(cleaningDutyU1);
                }
                if (cleaningDutyU2 != null)
                {
                    cleaningUserNameU2 = GetCleaningUserName(cleaningDutyU2);
                }
                if (cleaningDutyU3 != null)
                {
                    cleaningUserNameU3 = GetCleaningUserName(cleaningDutyU3);
                }
                if (cleaningDutyU4 != null)
                {
                    cleaningUserNameU4 = GetCleaningUserName(cleaningDutyU4);
                }
                if (cleaningDutyU5 != null)
                {
                    cleaningUserNameU5 = GetCleaningUserName(cleaningDutyU5);
                }
                if (cleaningDutyU6 != null)
                {
                    cleaningUserNameU6 = GetCleaningUserName(cleaningDutyU6);
                }
                if (cleaningDutyU7 != null)
                {
                    cleaningUserNameU7 = GetCleaningUserName(cleaningDutyU7);
                }
                if (cleaningDutyU8 != null)
                {
                    cleaningUserNameU8 = GetCleaningUserName(cleaningDutyU8);
                }

                // DisplayDate uses the short month form for the grid. HasEvent lets the view mark
                // rows that have an event.
                cleaningSchedule.Add(new DisplayCleaning
                {
                    Date = date,
                    DisplayDate = GetDisplayDate(date, true, congregationEvent),
                    HasEvent = congregationEvent != null,
                    CleaningType1U1 = cleaningUserNameU1,
                    CleaningType1U2 = cleaningUserNameU2,
                    CleaningType2U1 = cleaningUserNameU3,
                    CleaningType2U2 = cleaningUserNameU4,
                    CleaningType3U1 = cleaningUserNameU5,
                    CleaningType3U2 = cleaningUserNameU6,
                    CleaningType4U1 = cleaningUserNameU7,
                    CleaningType4U2 = cleaningUserNameU8
                });

                // In Meeting mode each weekly step adds a second row five days later, after the
                // primary row. The grid stays in date order: a Monday row is followed by the row
                // for the coming Saturday.
                if (SelectedAssignByIndex == (int)CleaningAssignByOptions.Meeting)
                {
                    DateTime weekendDate = date.AddDays(5);
                    // The weekend event comes from HelperMethods rather than the data object, and
                    // GetDisplayDate uses it to apply a weekend day change.
                    congregationEvent = HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, weekendDate, -2);

                    cleaningDutyU1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == weekendDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType1U1);
                    cleaningDutyU2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == weekendDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType1U2);
                    cleaningDutyU3 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == weekendDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType2U1);
                    cleaningDutyU4 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == weekendDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType2U2);
                    cleaningDutyU5 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == weekendDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType3U1);
                    cleaningDutyU6 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == weekendDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType3U2);
                    cleaningDutyU7 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == weekendDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType4U1);
                    cleaningDutyU8 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == weekendDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.CleaningType4U2);

                    // The name variables still hold the primary row's values. Without this reset,
                    // a slot that is empty on the second date would show the name assigned on the
                    // primary date.
                    cleaningUserNameU1 = "";
                    cleaningUserNameU2 = "";
                    cleaningUserNameU3 = "";
                    cleaningUserNameU4 = "";
                    cleaningUserNameU5 = "";
                    cleaningUserNameU6 = "";
                    cleaningUserNameU7 = "";
                    cleaningUserNameU8 = "";

                    if (cleaningDutyU1 != null)
                    {
                        cleaningUserNameU1 = GetCleaningUserName(cleaningDutyU1);
                    }
                    if (cleaningDutyU2 != null)
                    {
                        cleaningUserNameU2 = GetCleaningUserName(cleaningDutyU2);
                    }
                    if (cleaningDutyU3 != null)
                    {
                        cleaningUserNameU3 = GetCleaningUserName(cleaningDutyU3);
                    }
                    if (cleaningDutyU4 != null)
                    {
                        cleaningUserNameU4 = GetCleaningUserName(cleaningDutyU4);
                    }
                    if (cleaningDutyU5 != null)
                    {
                        cleaningUserNameU5 = GetCleaningUserName(cleaningDutyU5);
                    }
                    if (cleaningDutyU6 != null)
                    {
                        cleaningUserNameU6 = GetCleaningUserName(cleaningDutyU6);
                    }
                    if (cleaningDutyU7 != null)
                    {
                        cleaningUserNameU7 = GetCleaningUserName(cleaningDutyU7);
                    }
                    if (cleaningDutyU8 != null)
                    {
                        cleaningUserNameU8 = GetCleaningUserName(cleaningDutyU8);
                    }

                    cleaningSchedule.Add(new DisplayCleaning
                    {
                        Date = weekendDate,
                        DisplayDate = GetDisplayDate(weekendDate, true, congregationEvent),
                        HasEvent = congregationEvent != null,
                        CleaningType1U1 = cleaningUserNameU1,
                        CleaningType1U2 = cleaningUserNameU2,
                        CleaningType2U1 = cleaningUserNameU3,
                        CleaningType2U2 = cleaningUserNameU4,
                        CleaningType3U1 = cleaningUserNameU5,
                        CleaningType3U2 = cleaningUserNameU6,
                        CleaningType4U1 = cleaningUserNameU7,
                        CleaningType4U2 = cleaningUserNameU8
                    });
                }
            }

            // Assigning the new collection raises CleaningSchedule's notification. The selection
            // then moves to the first row at or after the saved date, which is the rebuilt copy of
            // the same row when that date still exists. After switching from Meeting to Week mode
            // with a Saturday row selected, the selection moves to the following Monday's row.
            CleaningSchedule = cleaningSchedule;
            SelectedDisplayCleaningSchedule = CleaningSchedule.FirstOrDefault(x => x.Date >= _selectedDate);
        }
        /// <summary>
        /// UserID holds a different kind of ID depending on AssignTo: a person, a field service
        /// group or another group. A neighbor congregation is identified by NeighborCongregationID
        /// instead, and Congregation shows the congregation's own name. Any other AssignTo value
        /// returns an empty string, so that duty's cell looks empty.
        /// </summary>
        private string GetCleaningUserName(Duty duty)
        {
            if (duty.AssignTo == ScheduleAssignToTypes.Person)
            {
                return JWSchedulerDataObject.GetPersonName(duty.UserID, NameFormats.DisplayName);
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
                return JWSchedulerDataObject.Congregation.Name;
            }

            return "";
        }
        /// <summary>
        /// This produces the label for a row. In Week mode it is a seven-day range from the row's
        /// date to six days later, formatted with the configured DateRangeFormat and the program
        /// culture. shortMonth is true for the grid and false for the header. In Meeting mode it
        /// shows the actual meeting day.
        /// </summary>
        private string GetDisplayDate(DateTime date, bool shortMonth, CongregationEvent congregationEvent)
        {
            if (SelectedAssignByIndex == (int)CleaningAssignByOptions.Week)
            {
                return HelperMethods.GetDateRangeString(date, date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo, shortMonth);
            }
            else
            {
                // Only the primary weekly rows fall on Monday. In Meeting mode every other row is
                // a weekend row.
                if (date.DayOfWeek == DayOfWeek.Monday)
                {
                    DateTime midweekDateTime = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(date.Date, JWSchedulerDataObject);

                    // During a circuit overseer visit the midweek date becomes the Tuesday that
                    // GetNextWeekday returns from this Monday, instead of the congregation's usual
                    // day.
                    if (congregationEvent != null && congregationEvent.Type == EventTypes.CircuitOverseer)
                    {
                        midweekDateTime = HelperMethods.GetNextWeekday(date.Date, DayOfWeek.Tuesday);
                    }
                    else if (congregationEvent?.Type == EventTypes.MeetingDayChange)
                    {
                        if (congregationEvent != null && congregationEvent.StartDate != null)
                        {
                            if (congregationEvent == null || congregationEvent.StartDate.Value.DayOfWeek != DayOfWeek.Saturday)
                            {
                                if (congregationEvent == null || congregationEvent.StartDate.Value.DayOfWeek != DayOfWeek.Sunday)
                                {
                                    midweekDateTime = congregationEvent.StartDate.Value;
                                }
                            }
                        }
                    }


                    // The label is the date in the configured ShortDateFormat followed by the
                    // abbreviated day name in the program's culture. For an English culture on a
                    // Tuesday it ends with "(Tue)".
                    return midweekDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + JWSchedulerDataObject.ProgramLanguageCultureInfo.DateTimeFormat.GetAbbreviatedDayName(midweekDateTime.DayOfWeek) + ")";
                }
                else
                {
                    // This branch handles weekend rows. The Saturday date is turned into the
                    // congregation's weekend meeting date, which is overridden only by a day
                    // change whose StartDate falls on a Saturday or Sunday.
                    DateTime weekendDateTime = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(date.Date, JWSchedulerDataObject);

                    if (congregationEvent?.Type == EventTypes.MeetingDayChange)
                    {
                        if (congregationEvent != null && congregationEvent.StartDate != null && (congregationEvent.StartDate.Value.DayOfWeek == DayOfWeek.Saturday || congregationEvent.StartDate.Value.DayOfWeek == DayOfWeek.Sunday))
                        {
                            weekendDateTime = congregationEvent.StartDate.Value;
                        }
                    }

                    return weekendDateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + JWSchedulerDataObject.ProgramLanguageCultureInfo.DateTimeFormat.GetAbbreviatedDayName(weekendDateTime.DayOfWeek) + ")";
                }
            }
        }
        /// <summary>
        /// This fills SelectDutyUserList with the candidates for one slot on one date, for the
        /// given assignee kind. When autoAssign is true, anyone who already has a cleaning duty on
        /// that date is dropped. Manual picking lists everyone eligible. The list always ends
        /// sorted by least recent cleaning of the same type.
        /// </summary>
        private void SetCleaningUsersList(DateTime date, DutyTypes cleaningType, ScheduleAssignToTypes userType, bool autoAssign = false)
        {
            SelectDutyUserList.Clear();

            if (userType == ScheduleAssignToTypes.Person)
            {
                List<Person> personsList = new List<Person>();

                if (cleaningType == DutyTypes.CleaningType1U1 || cleaningType == DutyTypes.CleaningType1U2)
                {
                    // Both slots of a type draw on the same UseForCleaningType flag. A
                    // cleaningType outside the four pairs leaves personsList empty.
                    personsList = JWSchedulerDataObject.PersonsListHere.Where(x => x.UseForCleaningType1 && (!autoAssign || !HasCleaningThisWeek(date, x.PersonID))).OrderBy(x => x.FullNameReverse).ToList();
                }
                else if (cleaningType == DutyTypes.CleaningType2U1 || cleaningType == DutyTypes.CleaningType2U2)
                {
                    personsList = JWSchedulerDataObject.PersonsListHere.Where(x => x.UseForCleaningType2 && (!autoAssign || !HasCleaningThisWeek(date, x.PersonID))).OrderBy(x => x.FullNameReverse).ToList();
                }
                else if (cleaningType == DutyTypes.CleaningType3U1 || cleaningType == DutyTypes.CleaningType3U2)
                {
                    personsList = JWSchedulerDataObject.PersonsListHere.Where(x => x.UseForCleaningType3 && (!autoAssign || !HasCleaningThisWeek(date, x.PersonID))).OrderBy(x => x.FullNameReverse).ToList();
                }
                else if (cleaningType == DutyTypes.CleaningType4U1 || cleaningType == DutyTypes.CleaningType4U2)
                {
                    personsList = JWSchedulerDataObject.PersonsListHere.Where(x => x.UseForCleaningType4 && (!autoAssign || !HasCleaningThisWeek(date, x.PersonID))).OrderBy(x => x.FullNameReverse).ToList();
                }

                // Persons that IsAway reports for this date are removed, for manual picking as
                // well as auto-assign.
                personsList = personsList.Where(x => !JWSchedulerDataObject.IsAway(x.ID, date)).ToList();

                foreach (Person person in personsList)
                {
                    // GroupID carries the PersonID here. Duty.UserID and the preselect match read
                    // that single int, whatever the assignee kind.
                    SelectDutyUserList.Add(new SelectDutyPersonItem
                    {
                        GroupID = person.PersonID,
                        FirstName = person.FirstName,
                        LastName = person.LastName,
                        RecentThisDuty = GetRecentCleaning(cleaningType, person.PersonID)
                    });
                }
            }
            else if (userType == ScheduleAssignToTypes.FieldServiceGroup)
            {
                // Field service groups have no UseFor flag or away check. Only the autoAssign
                // same-date exclusion applies, by group ID.
                foreach (FieldServiceGroup group in JWSchedulerDataObject.FieldServiceGroupsList.Where(x => !autoAssign || !HasCleaningThisWeek(date, x.ID)).OrderBy(x => x.Name).ToList())
                {
                    SelectDutyUserList.Add(new SelectDutyPersonItem
                    {
                        GroupID = group.ID,
                        FirstName = group.Name,
                        RecentThisDuty = GetRecentCleaning(cleaningType, group.ID)
                    });
                }
            }
            else if (userType == ScheduleAssignToTypes.OtherGroup)
            {
                // Other groups follow the same rules as field service groups.
                foreach (OtherGroup group in JWSchedulerDataObject.OtherGroupsList.Where(x => !autoAssign || !HasCleaningThisWeek(date, x.ID)).OrderBy(x => x.Name).ToList())
                {
                    SelectDutyUserList.Add(new SelectDutyPersonItem
                    {
                        GroupID = group.ID,
                        FirstName = group.Name,
                        RecentThisDuty = GetRecentCleaning(cleaningType, group.ID)
                    });
                }
            }
            else if (userType == ScheduleAssignToTypes.NeighborCongregation)
            {
                // Neighbor congregations are neither filtered nor sorted by name. Recency is
                // looked up by congregation ID, with userID 0.
                foreach (PublicSpeakerCongregation congregation in JWSchedulerDataObject.PublicSpeakerCongregationsList)
                {
                    SelectDutyUserList.Add(new SelectDutyPersonItem
                    {
                        NeighborCongregationID = congregation.ID,
                        FirstName = congregation.Name,
                        RecentThisDuty = GetRecentCleaning(cleaningType, 0, congregation.ID)
                    });
                }
            }
            else if (userType == ScheduleAssignToTypes.Congregation)
            {
                // Nothing is listed for the own congregation. SelectedUser is set directly to a
                // marker item with GroupID -1 and the congregation's ID. The list then stays
                // empty, so SetAutoAssign's Count check adds no duty for this kind.
                SelectedUser = new SelectDutyPersonItem
                {
                    NeighborCongregationID = JWSchedulerDataObject.Congregation.ID,
                    GroupID = -1
                };
            }

            // The comparison for DateTime? puts null before any date, so candidates with no duty
            // of this type come first, followed by the oldest last date. OrderBy is stable, so
            // ties keep the name order set above. Example: A (never), B (last cleaned day 10) and
            // C (day 3) sort as A, C, B.
            SelectDutyUserList = new ObservableCollection<SelectDutyPersonItem>(SelectDutyUserList.OrderBy(x => x.RecentThisDuty));
        }
        /// <summary>
        /// Despite the name, this matches only duties on the same calendar date, of any cleaning
        /// type, by UserID. In Meeting mode the Monday and the weekend date are therefore checked
        /// separately.
        /// </summary>
        private bool HasCleaningThisWeek(DateTime date, int userID)
        {
            return JWSchedulerDataObject.DutiesList.Any(x => x.Date.Date == date.Date && x.UserID == userID && HelperMethods.IsCleaningDuty(x.Type));
        }
        /// <summary>
        /// This returns the latest date of any duty in either slot of the given cleaning type for
        /// this assignee, or null if there is none. A non-blank neighborCongregationID matches by
        /// congregation, otherwise UserID matches. DutiesList isn't bounded by date, so already
        /// scheduled future duties count as the most recent. Any type outside pairs 1 to 3 falls
        /// into the type-4 branch.
        /// </summary>
        public DateTime? GetRecentCleaning(DutyTypes cleaningType, int userID, string neighborCongregationID = "")
        {
            Duty duty = null;

            if (cleaningType == DutyTypes.CleaningType1U1 || cleaningType == DutyTypes.CleaningType1U2)
            {
                if (!string.IsNullOrWhiteSpace(neighborCongregationID))
                {
                    duty = JWSchedulerDataObject.DutiesList.Where(x => x.NeighborCongregationID == neighborCongregationID && (x.Type == DutyTypes.CleaningType1U1 || x.Type == DutyTypes.CleaningType1U2)).OrderByDescending(d => d.Date).FirstOrDefault();
                }
                else
                {
                    duty = JWSchedulerDataObject.DutiesList.Where(x => x.UserID == userID && (x.Type == DutyTypes.CleaningType1U1 || x.Type == DutyTypes.CleaningType1U2)).OrderByDescending(d => d.Date).FirstOrDefault();
                }
            }
            else  if (cleaningType == DutyTypes.CleaningType2U1 || cleaningType == DutyTypes.CleaningType2U2)
            {
                if (!string.IsNullOrWhiteSpace(neighborCongregationID))
                {
                    duty = JWSchedulerDataObject.DutiesList.Where(x => x.NeighborCongregationID == neighborCongregationID && (x.Type == DutyTypes.CleaningType2U1 || x.Type == DutyTypes.CleaningType2U2)).OrderByDescending(d => d.Date).FirstOrDefault();
                }
                else
                {
                    duty = JWSchedulerDataObject.DutiesList.Where(x => x.UserID == userID && (x.Type == DutyTypes.CleaningType2U1 || x.Type == DutyTypes.CleaningType2U2)).OrderByDescending(d => d.Date).FirstOrDefault();
                }
            }
            else if (cleaningType == DutyTypes.CleaningType3U1 || cleaningType == DutyTypes.CleaningType3U2)
            {
                if (!string.IsNullOrWhiteSpace(neighborCongregationID))
                {
                    duty = JWSchedulerDataObject.DutiesList.Where(x => x.NeighborCongregationID == neighborCongregationID && (x.Type == DutyTypes.CleaningType3U1 || x.Type == DutyTypes.CleaningType3U2)).OrderByDescending(d => d.Date).FirstOrDefault();
                }
                else
                {
                    duty = JWSchedulerDataObject.DutiesList.Where(x => x.UserID == userID && (x.Type == DutyTypes.CleaningType3U1 || x.Type == DutyTypes.CleaningType3U2)).OrderByDescending(d => d.Date).FirstOrDefault();
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(neighborCongregationID))
                {
                    duty = JWSchedulerDataObject.DutiesList.Where(x => x.NeighborCongregationID == neighborCongregationID && (x.Type == DutyTypes.CleaningType4U1 || x.Type == DutyTypes.CleaningType4U2)).OrderByDescending(d => d.Date).FirstOrDefault();
                }
                else
                {
                    duty = JWSchedulerDataObject.DutiesList.Where(x => x.UserID == userID && (x.Type == DutyTypes.CleaningType4U1 || x.Type == DutyTypes.CleaningType4U2)).OrderByDescending(d => d.Date).FirstOrDefault();
                }
            }

            return duty?.Date;
        }
        /// <summary>
        /// This clears the ticked slots from startDate onward, then runs weeksToAutoAssign weekly
        /// steps. Each ticked slot on each date gets the first candidate from a fresh
        /// SetCleaningUsersList call with autoAssign set. Each pick re-reads DutiesList, so the
        /// outcome depends on what earlier AddUpdateDuty calls in the same run have put there. The
        /// picker state (SelectDutyUserList and, for Congregation, SelectedUser) is overwritten
        /// along the way.
        /// </summary>
        public void SetAutoAssign(DateTime startDate, int weeksToAutoAssign, ScheduleAssignToTypes groupType, bool autoAssignCleaningType1Group1, bool autoAssignCleaningType1Group2, bool autoAssignCleaningType2Group1, bool autoAssignCleaningType2Group2,
                                                                                                                                                  bool autoAssignCleaningType3Group1, bool autoAssignCleaningType3Group2, bool autoAssignCleaningType4Group1, bool autoAssignCleaningType4Group2)
        {
            // Clearing first removes old assignments in the ticked slots so they don't sit beside
            // the new ones. It also keeps their future dates from counting as recent when
            // GetRecentCleaning ranks candidates. With zero weeks the loop below is skipped, but
            // the clearing has still happened.
            ClearFutureDuties(startDate, autoAssignCleaningType1Group1, autoAssignCleaningType1Group2, autoAssignCleaningType2Group1, autoAssignCleaningType2Group2,
                                         autoAssignCleaningType3Group1, autoAssignCleaningType3Group2, autoAssignCleaningType4Group1, autoAssignCleaningType4Group2);

            // The end is exclusive. With 4 weeks from date S, the loop visits S, S+7, S+14 and
            // S+21, and stops before S+28.
            for (DateTime date = startDate; date < startDate.AddDays(7 * weeksToAutoAssign); date = date.AddDays(7))
            {
                if (autoAssignCleaningType1Group1)
                {
                    // This is the pick pattern repeated for every slot. Rebuild the list for this
                    // date and slot, take the first entry (the one that cleaned this type longest
                    // ago, or never), and store its GroupID as UserID under the requested assignee
                    // kind. If the list is empty, no duty is added for the slot.
                    SetCleaningUsersList(date, DutyTypes.CleaningType1U1, groupType, true);
                    if (SelectDutyUserList.Count > 0)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty
                        {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = date,
                            Type = DutyTypes.CleaningType1U1,
                            UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                            AssignTo = groupType
                        }, false);
                    }
                }
                if (autoAssignCleaningType1Group2)
                {
                    SetCleaningUsersList(date, DutyTypes.CleaningType1U2, groupType, true);
                    if (SelectDutyUserList.Count > 0)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty
                        {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = date,
                            Type = DutyTypes.CleaningType1U2,
                            UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                            AssignTo = groupType
                        }, false);
                    }
                }
                if (autoAssignCleaningType2Group1)
                {
                    SetCleaningUsersList(date, DutyTypes.CleaningType2U1, groupType, true);
                    if (SelectDutyUserList.Count > 0)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty
                        {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = date,
                            Type = DutyTypes.CleaningType2U1,
                            UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                            AssignTo = groupType
                        }, false);
                    }
                }
                if (autoAssignCleaningType2Group2)
                {
                    SetCleaningUsersList(date, DutyTypes.CleaningType2U2, groupType, true);
                    if (SelectDutyUserList.Count > 0)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty
                        {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = date,
                            Type = DutyTypes.CleaningType2U2,
                            UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                            AssignTo = groupType
                        }, false);
                    }
                }
                if (autoAssignCleaningType3Group1)
                {
                    SetCleaningUsersList(date, DutyTypes.CleaningType3U1, groupType, true);
                    if (SelectDutyUserList.Count > 0)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty
                        {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = date,
                            Type = DutyTypes.CleaningType3U1,
                            UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                            AssignTo = groupType
                        }, false);
                    }
                }
                if (autoAssignCleaningType3Group2)
                {
                    SetCleaningUsersList(date, DutyTypes.CleaningType3U2, groupType, true);
                    if (SelectDutyUserList.Count > 0)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty
                        {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = date,
                            Type = DutyTypes.CleaningType3U2,
                            UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                            AssignTo = groupType
                        }, false);
                    }
                }
                if (autoAssignCleaningType4Group1)
                {
                    SetCleaningUsersList(date, DutyTypes.CleaningType4U1, groupType, true);
                    if (SelectDutyUserList.Count > 0)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty
                        {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = date,
                            Type = DutyTypes.CleaningType4U1,
                            UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                            AssignTo = groupType
                        }, false);
                    }
                }
                if (autoAssignCleaningType4Group2)
                {
                    SetCleaningUsersList(date, DutyTypes.CleaningType4U2, groupType, true);
                    if (SelectDutyUserList.Count > 0)
                    {
                        JWSchedulerDataObject.AddUpdateDuty(new Duty
                        {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = date,
                            Type = DutyTypes.CleaningType4U2,
                            UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                            AssignTo = groupType
                        }, false);
                    }
                }

                // In Meeting mode every weekly step also fills a second date, using the same slot
                // order and the same pick rule.
                if (SelectedAssignByIndex == (int)CleaningAssignByOptions.Meeting)
                {
                    DateTime weekendDate = date.AddDays(5);
                    // From a Monday the second date is five days later. When the start row isn't a
                    // Monday, for example a weekend row picked as the start, the second date is
                    // whatever GetNextWeekday returns for Monday from that date.
                    if (date.DayOfWeek != DayOfWeek.Monday)
                    {
                        weekendDate = HelperMethods.GetNextWeekday(date, DayOfWeek.Monday);
                    }

                    if (autoAssignCleaningType1Group1)
                    {
                        SetCleaningUsersList(weekendDate, DutyTypes.CleaningType1U1, groupType, true);
                        if (SelectDutyUserList.Count > 0)
                        {
                            JWSchedulerDataObject.AddUpdateDuty(new Duty
                            {
                                ID = JWSchedulerDataObject.DutyNextID(),
                                Date = weekendDate,
                                Type = DutyTypes.CleaningType1U1,
                                UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                                AssignTo = groupType
                            }, false);
                        }
                    }
                    if (autoAssignCleaningType1Group2)
                    {
                        SetCleaningUsersList(weekendDate, DutyTypes.CleaningType1U2, groupType, true);
                        if (SelectDutyUserList.Count > 0)
                        {
                            JWSchedulerDataObject.AddUpdateDuty(new Duty
                            {
                                ID = JWSchedulerDataObject.DutyNextID(),
                                Date = weekendDate,
                                Type = DutyTypes.CleaningType1U2,
                                UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                                AssignTo = groupType
                            }, false);
                        }
                    }
                    if (autoAssignCleaningType2Group1)
                    {
                        SetCleaningUsersList(weekendDate, DutyTypes.CleaningType2U1, groupType, true);
                        if (SelectDutyUserList.Count > 0)
                        {
                            JWSchedulerDataObject.AddUpdateDuty(new Duty
                            {
                                ID = JWSchedulerDataObject.DutyNextID(),
                                Date = weekendDate,
                                Type = DutyTypes.CleaningType2U1,
                                UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                                AssignTo = groupType
                            }, false);
                        }
                    }
                    if (autoAssignCleaningType2Group2)
                    {
                        SetCleaningUsersList(weekendDate, DutyTypes.CleaningType2U2, groupType, true);
                        if (SelectDutyUserList.Count > 0)
                        {
                            JWSchedulerDataObject.AddUpdateDuty(new Duty
                            {
                                ID = JWSchedulerDataObject.DutyNextID(),
                                Date = weekendDate,
                                Type = DutyTypes.CleaningType2U2,
                                UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                                AssignTo = groupType
                            }, false);
                        }
                    }
                    if (autoAssignCleaningType3Group1)
                    {
                        SetCleaningUsersList(weekendDate, DutyTypes.CleaningType3U1, groupType, true);
                        if (SelectDutyUserList.Count > 0)
                        {
                            JWSchedulerDataObject.AddUpdateDuty(new Duty
                            {
                                ID = JWSchedulerDataObject.DutyNextID(),
                                Date = weekendDate,
                                Type = DutyTypes.CleaningType3U1,
                                UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                                AssignTo = groupType
                            }, false);
                        }
                    }
                    if (autoAssignCleaningType3Group2)
                    {
                        SetCleaningUsersList(weekendDate, DutyTypes.CleaningType3U2, groupType, true);
                        if (SelectDutyUserList.Count > 0)
                        {
                            JWSchedulerDataObject.AddUpdateDuty(new Duty
                            {
                                ID = JWSchedulerDataObject.DutyNextID(),
                                Date = weekendDate,
                                Type = DutyTypes.CleaningType3U2,
                                UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                                AssignTo = groupType
                            }, false);
                        }
                    }
                    if (autoAssignCleaningType4Group1)
                    {
                        SetCleaningUsersList(weekendDate, DutyTypes.CleaningType4U1, groupType, true);
                        if (SelectDutyUserList.Count > 0)
                        {
                            JWSchedulerDataObject.AddUpdateDuty(new Duty
                            {
                                ID = JWSchedulerDataObject.DutyNextID(),
                                Date = weekendDate,
                                Type = DutyTypes.CleaningType4U1,
                                UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                                AssignTo = groupType
                            }, false);
                        }
                    }
                    if (autoAssignCleaningType4Group2)
                    {
                        SetCleaningUsersList(weekendDate, DutyTypes.CleaningType4U2, groupType, true);
                        if (SelectDutyUserList.Count > 0)
                        {
                            JWSchedulerDataObject.AddUpdateDuty(new Duty
                            {
                                ID = JWSchedulerDataObject.DutyNextID(),
                                Date = weekendDate,
                                Type = DutyTypes.CleaningType4U2,
                                UserID = SelectDutyUserList.FirstOrDefault().GroupID,
                                AssignTo = groupType
                            }, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This deletes every duty, of any assignee kind, in the ticked slots on or after the
        /// calendar date of date. Slots whose flag is false are untouched, even when the other slot
        /// of the same type is cleared.
        /// </summary>
        private void ClearFutureDuties(DateTime date, bool autoAssignCleaningType1U1, bool autoAssignCleaningType1U2, bool autoAssignCleaningType2U1, bool autoAssignCleaningType2U2, bool autoAssignCleaningType3U1, bool autoAssignCleaningType3U2, bool autoAssignCleaningType4U1, bool autoAssignCleaningType4U2)
        {
            if (autoAssignCleaningType1U1 || autoAssignCleaningType1U2)
            {
                // ToList materializes the matches before the first DeleteDuty call. Without it,
                // the deletes would run while the query over DutiesList is still being enumerated.
                foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date >= date.Date && ((autoAssignCleaningType1U1 && x.Type == DutyTypes.CleaningType1U1) || (autoAssignCleaningType1U2 && x.Type == DutyTypes.CleaningType1U2))).ToList())
                {
                    JWSchedulerDataObject.DeleteDuty(duty.ID);
                }
            }
            if (autoAssignCleaningType2U1 || autoAssignCleaningType2U2)
            {
                foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date >= date.Date && ((autoAssignCleaningType2U1 && x.Type == DutyTypes.CleaningType2U1) || (autoAssignCleaningType2U2 && x.Type == DutyTypes.CleaningType2U2))).ToList())
                {
                    JWSchedulerDataObject.DeleteDuty(duty.ID);
                }
            }
            if (autoAssignCleaningType3U1 || autoAssignCleaningType3U2)
            {
                foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date >= date.Date && ((autoAssignCleaningType3U1 && x.Type == DutyTypes.CleaningType3U1) || (autoAssignCleaningType3U2 && x.Type == DutyTypes.CleaningType3U2))).ToList())
                {
                    JWSchedulerDataObject.DeleteDuty(duty.ID);
                }
            }
            if (autoAssignCleaningType4U1 || autoAssignCleaningType4U2)
            {
                foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date >= date.Date && ((autoAssignCleaningType4U1 && x.Type == DutyTypes.CleaningType4U1) || (autoAssignCleaningType4U2 && x.Type == DutyTypes.CleaningType4U2))).ToList())
                {
                    JWSchedulerDataObject.DeleteDuty(duty.ID);
                }
            }
        }

        #region " Commands "

        /// <summary>
        /// This opens the picker for the current slot and row and writes the result back. It
        /// preloads the existing duty's assignee kind and assignee, shows the dialog, and on OK
        /// replaces the duty only when the choice differs or is null or is the own congregation. It
        /// assumes the row is selected, which every caller's CanExecute checks.
        /// </summary>
        private void ProcesssSelectCleaningUser()
        {
            int groupID = 0;
            string neighborCongregationID = "";
            
            // Unlike the grid lookup, this match doesn't require a UserID or
            // NeighborCongregationID, so a blank duty on this slot is found too.
            Duty existingCleaningDutyU1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == SelectedDisplayCleaningSchedule.Date && x.Type == SelectedDutyType);
            
            if (existingCleaningDutyU1 != null)
            {
                // Setting the index goes through its setter, which rebuilds the candidates when
                // the kind actually changes. When no duty exists, the kind used last time is kept.
                SelectedAssignToTypeIndex = (int)existingCleaningDutyU1.AssignTo;
            }

            if (SelectedAssignToType != ScheduleAssignToTypes.Congregation)
            {
                // The list is rebuilt explicitly because the setter above skips the rebuild when
                // the index didn't change.
                SetCleaningUsersList(SelectedDisplayCleaningSchedule.Date, SelectedDutyType, SelectedAssignToType);

                // Zero GroupIDs and empty congregation IDs are excluded from matching so that
                // blank fields never match each other. A neighbor congregation item has GroupID 0,
                // so it can only match by congregation ID.
                SelectedUser = existingCleaningDutyU1 != null ? SelectDutyUserList.FirstOrDefault(x => (x.GroupID != 0 && x.GroupID == existingCleaningDutyU1.UserID) || (x.NeighborCongregationID != "" && x.NeighborCongregationID == existingCleaningDutyU1.NeighborCongregationID)) : null;

                if (SelectedUser != null)
                {
                    // The original identity is remembered so the OK branch can tell whether the
                    // user changed it.
                    groupID = SelectedUser.GroupID;
                    neighborCongregationID = SelectedUser.NeighborCongregationID;
                }
            }
            else
            {
                // For the own congregation the assignee is fixed, so the marker item is set
                // directly and groupID records -1.
                SelectedUser = new SelectDutyPersonItem()
                {
                    NeighborCongregationID = JWSchedulerDataObject.Congregation.ID,
                    GroupID = -1
                };
                groupID = -1;
            }

            CleaningSelectUserView cleaningSelectUserView = new CleaningSelectUserView();
            cleaningSelectUserView.Owner = Application.Current.MainWindow;
            cleaningSelectUserView.DataContext = this;

            // ShowDialog returns true only when the dialog is confirmed. Cancelling writes nothing
            // and skips the rebuild.
            if (cleaningSelectUserView.ShowDialog() == true)
            {
                // The duty is rewritten when the assignee was cleared, when it is the own
                // congregation (always rewritten), or when its GroupID or congregation ID changed.
                // Example: the existing person has ID 12 and the user picks 15, so 12 != 15 and
                // the old duty is deleted before the new one is added. Picking 12 again leaves it
                // alone.
                if (SelectedUser == null || SelectedUser.NeighborCongregationID == JWSchedulerDataObject.Congregation.ID || groupID != SelectedUser.GroupID || neighborCongregationID != SelectedUser.NeighborCongregationID)
                {
                    if (existingCleaningDutyU1 != null)
                    {
                        JWSchedulerDataObject.DeleteDuty(existingCleaningDutyU1.ID);
                    }

                    if (SelectedUser != null)
                    {     
                        JWSchedulerDataObject.AddUpdateDuty(new Duty
                        {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = SelectedDisplayCleaningSchedule.Date,
                            Type = SelectedDutyType,
                            UserID = SelectedUser.GroupID,
                            NeighborCongregationID = SelectedUser.NeighborCongregationID,
                            AssignTo = SelectedAssignToType
                        }, false);
                    }
                }

                // The grid is rebuilt even when nothing was written, which also refreshes the
                // selection.
                SetCleaningSchedule();
            }
        }

        /// <summary>
        /// Every read of a command property builds a new RelayCommand. The eight Select commands
        /// differ only in the slot and label they set before calling ProcesssSelectCleaningUser.
        /// </summary>
        public ICommand SelectCleaningType1U1
        {
            get { return new RelayCommand(SelectCleaningType1U1Execute, CanSelectCleaningType1U1Execute); }
        }
        /// <summary>
        /// The eight Select commands and AutoAssign are enabled only while a row is selected,
        /// because they all read the selected row's date.
        /// </summary>
        private bool CanSelectCleaningType1U1Execute()
        {
            return (SelectedDisplayCleaningSchedule != null);
        }
        private void SelectCleaningType1U1Execute()
        {
            SelectedDutyType = DutyTypes.CleaningType1U1;
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.CleaningType1;

            ProcesssSelectCleaningUser();
        }

        public ICommand SelectCleaningType1U2
        {
            get { return new RelayCommand(SelectCleaningType1U2Execute, CanSelectCleaningType1U2Execute); }
        }
        private bool CanSelectCleaningType1U2Execute()
        {
            return (SelectedDisplayCleaningSchedule != null);
        }
        private void SelectCleaningType1U2Execute()
        {
            SelectedDutyType = DutyTypes.CleaningType1U2;
            // The second slot of type 1 reuses the CleaningType1 label. Only SelectedDutyType
            // tells the two slots apart.
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.CleaningType1;

            ProcesssSelectCleaningUser();
        }

        public ICommand SelectCleaningType2U1
        {
            get { return new RelayCommand(SelectCleaningType2U1Execute, CanSelectCleaningType2U1Execute); }
        }
        private bool CanSelectCleaningType2U1Execute()
        {
            return (SelectedDisplayCleaningSchedule != null);
        }
        private void SelectCleaningType2U1Execute()
        {
            SelectedDutyType = DutyTypes.CleaningType2U1;
            // Both slots of type 2 show CongregationSchedule.CleaningType2 as their label.
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.CleaningType2;

            ProcesssSelectCleaningUser();
        }

        public ICommand SelectCleaningType2U2
        {
            get { return new RelayCommand(SelectCleaningType2U2Execute, CanSelectCleaningType2U2Execute); }
        }
        private bool CanSelectCleaningType2U2Execute()
        {
            return (SelectedDisplayCleaningSchedule != null);
        }
        private void SelectCleaningType2U2Execute()
        {
            SelectedDutyType = DutyTypes.CleaningType2U2;
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.CleaningType2;

            ProcesssSelectCleaningUser();
        }

        public ICommand SelectCleaningType3U1
        {
            get { return new RelayCommand(SelectCleaningType3U1Execute, CanSelectCleaningType3U1Execute); }
        }
        private bool CanSelectCleaningType3U1Execute()
        {
            return (SelectedDisplayCleaningSchedule != null);
        }
        private void SelectCleaningType3U1Execute()
        {
            SelectedDutyType = DutyTypes.CleaningType3U1;
            // Both slots of type 3 show CongregationSchedule.CleaningType3 as their label.
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.CleaningType3;

            ProcesssSelectCleaningUser();
        }

        public ICommand SelectCleaningType3U2
        {
            get { return new RelayCommand(SelectCleaningType3U2Execute, CanSelectCleaningType3U2Execute); }
        }
        private bool CanSelectCleaningType3U2Execute()
        {
            return (SelectedDisplayCleaningSchedule != null);
        }
        private void SelectCleaningType3U2Execute()
        {
            SelectedDutyType = DutyTypes.CleaningType3U2;
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.CleaningType3;

            ProcesssSelectCleaningUser();
        }

        public ICommand SelectCleaningType4U1
        {
            get { return new RelayCommand(SelectCleaningType4U1Execute, CanSelectCleaningType4U1Execute); }
        }
        private bool CanSelectCleaningType4U1Execute()
        {
            return (SelectedDisplayCleaningSchedule != null);
        }
        private void SelectCleaningType4U1Execute()
        {
            SelectedDutyType = DutyTypes.CleaningType4U1;
            // Both slots of type 4 show CongregationSchedule.CleaningType4 as their label.
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.CleaningType4;

            ProcesssSelectCleaningUser();
        }

        public ICommand SelectCleaningType4U2
        {
            get { return new RelayCommand(SelectCleaningType4U2Execute, CanSelectCleaningType4U2Execute); }
        }
        private bool CanSelectCleaningType4U2Execute()
        {
            return (SelectedDisplayCleaningSchedule != null);
        }
        private void SelectCleaningType4U2Execute()
        {
            SelectedDutyType = DutyTypes.CleaningType4U2;
            SelectedTypeName = JWSchedulerDataObject.CongregationSchedule.CleaningType4;

            ProcesssSelectCleaningUser();
        }

        /// <summary>
        /// Clearing only nulls SelectedUser inside the picker. The duty is deleted when the picker
        /// is then confirmed, through the null case in ProcesssSelectCleaningUser.
        /// </summary>
        public ICommand ClearUser
        {
            get { return new RelayCommand(ClearUserExecute, CanClearUserExecute); }
        }
        private bool CanClearUserExecute()
        {
            return (SelectedUser != null);
        }
        private void ClearUserExecute()
        {
            SelectedUser = null;
        }

        public ICommand AutoAssign
        {
            get { return new RelayCommand(AutoAssignExecute, CanAutoAssignExecute); }
        }
        private bool CanAutoAssignExecute()
        {
            return (SelectedDisplayCleaningSchedule != null);
        }
        /// <summary>
        /// The auto-assign dialog edits the period, the assign-to kind and the eight flags on this
        /// instance. On OK they are passed to SetAutoAssign starting from the selected row's date,
        /// so clearing also starts at that date.
        /// </summary>
        private void AutoAssignExecute()
        {
            CleaningAutoAssignView CleaningAutoAssignView = new CleaningAutoAssignView();
            CleaningAutoAssignView.Owner = Application.Current.MainWindow;
            CleaningAutoAssignView.DataContext = this;

            if (CleaningAutoAssignView.ShowDialog() == true)
            {
                SetAutoAssign(SelectedDisplayCleaningSchedule.Date, SelectedAutoAssignPeriod, SelectedAssignToType, AutoAssignCleaningType1U1, AutoAssignCleaningType1U2, AutoAssignCleaningType2U1, AutoAssignCleaningType2U2,
                                                                                                                    AutoAssignCleaningType3U1, AutoAssignCleaningType3U2, AutoAssignCleaningType4U1, AutoAssignCleaningType4U2);

                SetCleaningSchedule();
            }
        }

        public ICommand ClearAll
        {
            get { return new RelayCommand(ClearAllExecute, CanClearAllExecute); }
        }
        /// <summary>
        /// Clearing all is enabled only when a row is selected, the program status isn't
        /// Registration, and the user has Edit access to the cleaning schedule.
        /// </summary>
        private bool CanClearAllExecute()
        {
            return (SelectedDisplayCleaningSchedule != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Registration && JWSchedulerDataObject.UserAccess.ScheduleCleaningAccess == ViewAccessTypes.Edit);
        }
        private void ClearAllExecute()
        {
            CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure);
            customWarningSmallView.Owner = Application.Current.MainWindow;
            customWarningSmallView.DataContext = this;

            if (customWarningSmallView.ShowDialog() == true)
            {
                // After confirmation, every cleaning duty on the selected row's calendar date is
                // deleted, whoever it is assigned to. In Meeting mode that covers only this one
                // meeting row, not the other row of the week.
                foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == SelectedDisplayCleaningSchedule.Date.Date && HelperMethods.IsCleaningDuty(x.Type)).ToList())
                {
                    JWSchedulerDataObject.DeleteDuty(duty.ID);
                }

                SetCleaningSchedule();
            }
        }

        /// <summary>
        /// This command has no CanExecute, so it is always enabled. The descriptions dialog shares
        /// this view model as its DataContext and returns nothing that is used.
        /// </summary>
        public ICommand OpenDescription
        {
            get { return new RelayCommand(OpenDescriptionExecute); }
        }
        private void OpenDescriptionExecute()
        {
            CleaningDescriptionsView descriptionsView = new CleaningDescriptionsView();
            descriptionsView.Owner = Application.Current.MainWindow;
            descriptionsView.DataContext = this;

            descriptionsView.ShowDialog();
        }
        #endregion
    }
}
