/*
 * Shows one week's meeting schedules as a WPF view model, keyed by a Monday and a Saturday for the
 * current week and an optional language group. SetSchedule rebuilds everything for that week from
 * the shared JWSchedulerDataObject: the midweek schedule, the weekend assignments and duties, the
 * field service schedule, the week's events, the date-range text and seven per-day field service
 * strings. It runs when the selected language group index changes and when either week command
 * moves both dates by seven days. Visibility and day-name properties are computed on every read
 * from the congregation settings and culture. SetSchedule raises change notifications for the
 * custom-talk and duty visibilities so bindings re-read them after a reload.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using MicroMvvm;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    internal class ScheduleViewModel : ObservableObject
    {
        /// <summary>
        /// Shared data source for every lookup in this class. It is assigned once in the
        /// constructor, and all schedule objects are built from it.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Start of the displayed week. It is set in the constructor and changed only by the week
        /// commands, always by exactly seven days, so each reload sees a whole week. The midweek
        /// schedule, events, field service and date range are all keyed on it.
        /// </summary>
        private DateTime Monday;
        /// <summary>
        /// Weekend anchor for the displayed week, passed to both weekend CreateSchedule calls. It
        /// always moves together with Monday, so the gap between them set in the constructor is
        /// kept.
        /// </summary>
        private DateTime Saturday;
        private int _selectedLanguageGroupIndex;
        /// <summary>
        /// Index into JWSchedulerDataObject.LanguageGroupsAll, read back through
        /// SelectedLanguageGroup.
        /// </summary>
        public int SelectedLanguageGroupIndex
        {
            get { return _selectedLanguageGroupIndex; }
            set
            {
                // Setting the same index again does nothing, so no reload happens. Any new index
                // notifies both derived properties before SetSchedule, then rebuilds the whole
                // week for the new group.
                if (this._selectedLanguageGroupIndex != value)
                {
                    this._selectedLanguageGroupIndex = value;
                    RaisePropertyChanged("SelectedLanguageGroupIndex");
                    RaisePropertyChanged("SelectedLanguageGroup");
                    RaisePropertyChanged("IsLanguageGroupSelected");
                    SetSchedule();
                }
            }
        }
        /// <summary>
        /// ElementAtOrDefault returns null for an index outside the list, for example -1 or one
        /// past the end, instead of throwing. Every caller uses null-conditional access on the
        /// result for that reason.
        /// </summary>
        public OtherGroup SelectedLanguageGroup
        {
            get
            {
                return JWSchedulerDataObject.LanguageGroupsAll
                    .ElementAtOrDefault(this.SelectedLanguageGroupIndex);
            }
        }
        /// <summary>
        /// The lifted comparison is false when the group is null, and also when its ID is zero or
        /// negative. So an existing group entry with a non-positive ID counts as "not selected".
        /// </summary>
        public bool IsLanguageGroupSelected 
        { 
            get 
            { 
                return SelectedLanguageGroup?.ID > 0; 
            } 
        }
        /// <summary>
        /// Replaced with a new instance on every SetSchedule. It is only filled when a stored
        /// schedule matches the week and group, otherwise it stays as freshly constructed.
        /// </summary>
        private LifeAndMinistryMeetingSchedule _lifeAndMinistryMeetingSchedule;
        public LifeAndMinistryMeetingSchedule LifeAndMinistryMeetingSchedule
        {
            get { return _lifeAndMinistryMeetingSchedule; }
            set
            {
                if (this._lifeAndMinistryMeetingSchedule != value)
                {
                    this._lifeAndMinistryMeetingSchedule = value;
                    RaisePropertyChanged("LifeAndMinistryMeetingSchedule");
                }
            }
        }
        private WeekendMeetingScheduleAssignmentsAppObject _weekendMeetingScheduleAssignmentsAppObject;
        public WeekendMeetingScheduleAssignmentsAppObject WeekendMeetingScheduleAssignmentsAppObject
        {
            get { return _weekendMeetingScheduleAssignmentsAppObject; }
            set
            {
                if (this._weekendMeetingScheduleAssignmentsAppObject != value)
                {
                    this._weekendMeetingScheduleAssignmentsAppObject = value;
                    RaisePropertyChanged("WeekendMeetingScheduleAssignmentsAppObject");
                }
            }
        }
        private WeekendMeetingScheduleDutiesAppObject _weekendMeetingScheduleDutiesAppObject;
        public WeekendMeetingScheduleDutiesAppObject WeekendMeetingScheduleDutiesAppObject
        {
            get { return _weekendMeetingScheduleDutiesAppObject; }
            set
            {
                if (this._weekendMeetingScheduleDutiesAppObject != value)
                {
                    this._weekendMeetingScheduleDutiesAppObject = value;
                    RaisePropertyChanged("WeekendMeetingScheduleDutiesAppObject");
                }
            }
        }
        private FieldServiceSchedule _fieldServiceSchedule;
        public FieldServiceSchedule FieldServiceSchedule
        {
            get { return _fieldServiceSchedule; }
            set
            {
                if (this._fieldServiceSchedule != value)
                {
                    this._fieldServiceSchedule = value;
                    RaisePropertyChanged("FieldServiceSchedule");
                }
            }
        }
        /// <summary>
        /// Starts as an empty list so the two derived getters below never see null before the first
        /// SetSchedule.
        /// </summary>
        private List<CongregationEvent> _congregationEventsThisWeek = new List<CongregationEvent>();
        public List<CongregationEvent> CongregationEventsThisWeek
        {
            get { return _congregationEventsThisWeek; }
            set
            {
                // Compares by reference, so bindings are notified only when a new list is
                // assigned. Adding to or removing from the current list raises nothing, including
                // for the names and Has properties.
                if (this._congregationEventsThisWeek != value)
                {
                    this._congregationEventsThisWeek = value;
                    RaisePropertyChanged("CongregationEventsThisWeek");
                    RaisePropertyChanged("CongregationEventsThisWeekNames");
                    RaisePropertyChanged("HasCongregationEventsThisWeek");
                }
            }
        }
        /// <summary>
        /// Joins the localised type names of this week's events, looked up through EventTypeToIndex
        /// into ProgramUI.EventTypes.
        /// </summary>
        public string CongregationEventsThisWeekNames
        {
            get 
            {
                string eventNames = "";

                // Each name gets ", " appended. For two events the loop builds "A, B, ", which the
                // trims below reduce to "A, B". With no events the result is an empty string.
                foreach (CongregationEvent cEvent in CongregationEventsThisWeek)
                {
                    eventNames += JWSchedulerDataObject
                        .ProgramUI
                        .EventTypes[HelperMethods
                        .EventTypeToIndex(cEvent.Type)] + ", ";
                }

                // Trims the trailing space first and then the comma. TrimEnd removes every
                // trailing comma, so a name that itself ends in a comma loses it too.
                return eventNames.TrimEnd(' ').TrimEnd(',');
            }
        }
        public bool HasCongregationEventsThisWeek
        {
            get { return CongregationEventsThisWeek.Count > 0; }
        }
        private string _displayDate;
        public string DisplayDate
        {
            get { return _displayDate; }
            set
            {
                if (this._displayDate != value)
                {
                    this._displayDate = value;
                    RaisePropertyChanged("DisplayDate");
                }
            }
        }
        /// <summary>
        /// Each visibility below reads the congregation settings live on every get. It only changes
        /// on screen when a change notification is raised, which SetSchedule does for this one, the
        /// second custom talk and the duty visibilities.
        /// </summary>
        public Visibility WeekendAssignmentCustom1Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal1))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility WeekendAssignmentCustom2Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal2))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// Only the stored value 1 shows the per-meeting duties block. Any other value collapses
        /// it.
        /// </summary>
        public Visibility PerMeetingDutiesVisibility
        {
            get
            {
                if (JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy != 1)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Duty1Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty1Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Duty2Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty2Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Duty3Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty3Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Duty4Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty4Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Duty5Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty5Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Duty6Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty6Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Duty7Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty7Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Duty8Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty8Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Duty9Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty9Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// Shown only when cleaning is assigned per meeting, compared through the
        /// CleaningAssignByOptions enum cast to int.
        /// </summary>
        public Visibility PerMeetingCleaningVisibility
        {
            get
            {
                if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy != (int)CleaningAssignByOptions.Meeting)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Cleaning1Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType1))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Cleaning2Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType2))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Cleaning3Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType3))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility Cleaning4Visibility
        {
            get
            {
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType4))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// DateTimeFormatInfo.DayNames is indexed from Sunday as 0, so Monday is 1 and Sunday
        /// (below) is 0. The names come from the congregation's culture, not the program's.
        /// </summary>
        public string MondayText
        {
            get
            {
                return JWSchedulerDataObject
                    .CongregationLanguageCultureInfo
                    .DateTimeFormat
                    .DayNames[1];
            }
        }
        public string TuesdayText
        {
            get
            {
                return JWSchedulerDataObject
                    .CongregationLanguageCultureInfo
                    .DateTimeFormat
                    .DayNames[2];
            }
        }
        public string WednesdayText
        {
            get
            {
                return JWSchedulerDataObject
                    .CongregationLanguageCultureInfo
                    .DateTimeFormat
                    .DayNames[3];
            }
        }
        public string ThursdayText
        {
            get
            {
                return JWSchedulerDataObject
                    .CongregationLanguageCultureInfo
                    .DateTimeFormat
                    .DayNames[4];
            }
        }
        public string FridayText
        {
            get
            {
                return JWSchedulerDataObject
                    .CongregationLanguageCultureInfo
                    .DateTimeFormat
                    .DayNames[5];
            }
        }
        public string SaturdayText
        {
            get
            {
                return JWSchedulerDataObject
                    .CongregationLanguageCultureInfo
                    .DateTimeFormat
                    .DayNames[6];
            }
        }
        public string SundayText
        {
            get
            {
                return JWSchedulerDataObject
                    .CongregationLanguageCultureInfo
                    .DateTimeFormat
                    .DayNames[0];
            }
        }
        /// <summary>
        /// These seven per-day strings are filled only by SetFieldServiceText, from meetings whose
        /// date falls on Monday plus 0 to 6 days.
        /// </summary>
        private string _mondayFSMeetingsText;
        public string MondayFSMeetingsText
        {
            get { return _mondayFSMeetingsText; }
            set
            {
                if (this._mondayFSMeetingsText != value)
                {
                    this._mondayFSMeetingsText = value;
                    RaisePropertyChanged("MondayFSMeetingsText");
                }
            }
        }
        private string _tuesdayFSMeetingsText;
        public string TuesdayFSMeetingsText
        {
            get { return _tuesdayFSMeetingsText; }
            set
            {
                if (this._tuesdayFSMeetingsText != value)
                {
                    this._tuesdayFSMeetingsText = value;
                    RaisePropertyChanged("TuesdayFSMeetingsText");
                }
            }
        }
        private string _wednesdayFSMeetingsText;
        public string WednesdayFSMeetingsText
        {
            get { return _wednesdayFSMeetingsText; }
            set
            {
                if (this._wednesdayFSMeetingsText != value)
                {
                    this._wednesdayFSMeetingsText = value;
                    RaisePropertyChanged("WednesdayFSMeetingsText");
                }
            }
        }
        private string _thursdayFSMeetingsText;
        public string ThursdayFSMeetingsText
        {
            get { return _thursdayFSMeetingsText; }
            set
            {
                if (this._thursdayFSMeetingsText != value)
                {
                    this._thursdayFSMeetingsText = value;
                    RaisePropertyChanged("ThursdayFSMeetingsText");
                }
            }
        }
        private string _fridayFSMeetingsText;
        public string FridayFSMeetingsText
        {
            get { return _fridayFSMeetingsText; }
            set
            {
                if (this._fridayFSMeetingsText != value)
                {
                    this._fridayFSMeetingsText = value;
                    RaisePropertyChanged("FridayFSMeetingsText");
                }
            }
        }
        private string _saturdayFSMeetingsText;
        public string SaturdayFSMeetingsText
        {
            get { return _saturdayFSMeetingsText; }
            set
            {
                if (this._saturdayFSMeetingsText != value)
                {
                    this._saturdayFSMeetingsText = value;
                    RaisePropertyChanged("SaturdayFSMeetingsText");
                }
            }
        }
        private string _sundayFSMeetingsText;
        public string SundayFSMeetingsText
        {
            get { return _sundayFSMeetingsText; }
            set
            {
                if (this._sundayFSMeetingsText != value)
                {
                    this._sundayFSMeetingsText = value;
                    RaisePropertyChanged("SundayFSMeetingsText");
                }
            }
        }

        /// <summary>
        /// The data object must be assigned before anything else runs, because every getter and
        /// SetSchedule read it. SetSchedule is not called here. The schedules stay null until the
        /// group index changes or a week command runs, unless a caller invokes SetSchedule.
        /// </summary>
        public ScheduleViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;

            // The searches start six days and one day before today, so the week shown is worked
            // out from today's date. The time part is dropped so that later Date comparisons match
            // whole days.
            this.Monday = HelperMethods.GetNextWeekday(DateTime.Now.Date.AddDays(-6), DayOfWeek.Monday);
            this.Saturday = HelperMethods.GetNextWeekday(DateTime.Now.Date.AddDays(-1), DayOfWeek.Saturday);

        }
        /// <summary>
        /// Rebuilds the entire week view. Fresh schedule objects are assigned first, so bindings
        /// never show the previous week's data mixed with the new week's.
        /// </summary>
        public void SetSchedule()
        {
            this.LifeAndMinistryMeetingSchedule = new LifeAndMinistryMeetingSchedule(JWSchedulerDataObject);
            this.WeekendMeetingScheduleAssignmentsAppObject = new WeekendMeetingScheduleAssignmentsAppObject();
            this.WeekendMeetingScheduleDutiesAppObject = new WeekendMeetingScheduleDutiesAppObject();
            this.FieldServiceSchedule = new FieldServiceSchedule();
            SetDisplayDate();
            var mainUI = JWSchedulerDataObject.CongregationLanguageUI;
            var mainLangOutlines = JWSchedulerDataObject.CongregationLanguageOutlines;
            var mainLangSongs = JWSchedulerDataObject.CongregationLanguageSongs;
            if (SelectedLanguageGroup?.ID > 0)
            {
                var otherUI = SelectedLanguageGroup.LanguageUI;
                var otherLangOutlines = SelectedLanguageGroup.LanguageOutlines;
                var otherLangSongs = SelectedLanguageGroup.LanguageSongs;
            }

            // Events must be loaded before the midweek schedule is built, because its
            // CreateSchedule receives this week's circuit-overseer event. When no group is
            // selected, -2 is the group key, the same fallback used in the schedule match below,
            // so both lookups use one key.
            CongregationEventsThisWeek = JWSchedulerDataObject
                .GetCongregationEventsThisWeek(Monday, SelectedLanguageGroup?.ID ?? -2);

            // Matches a stored midweek schedule by the date part of Monday and the group ID. Only
            // the first match is used if duplicates exist.
            var existingSchedule = JWSchedulerDataObject.CLMSchedulesList
                .FirstOrDefault(x => x.Date.Date == Monday.Date && x.LanguageGroupID == (SelectedLanguageGroup?.ID ?? -2));
            if (existingSchedule != null)
            {
                // FirstOrDefault passes null when the week has no circuit-overseer event.
                // LocalNeedsList is passed as a new list built by ToList.
                this.LifeAndMinistryMeetingSchedule.CreateSchedule(existingSchedule, CongregationEventsThisWeek.FirstOrDefault(x => x.Type == EventTypes.CircuitOverseer), JWSchedulerDataObject.LocalNeedsList.ToList());
            }

            // Both weekend schedules are built for the Saturday date and the selected group, which
            // may be null. Field service is built from Monday and has no group argument.
            WeekendMeetingScheduleAssignmentsAppObject.CreateSchedule(JWSchedulerDataObject, Saturday, SelectedLanguageGroup, false);
            WeekendMeetingScheduleDutiesAppObject.CreateSchedule(JWSchedulerDataObject, Saturday, SelectedLanguageGroup, false);
            this.FieldServiceSchedule.CreateSchedule(JWSchedulerDataObject, Monday, false);

            // Must come after FieldServiceSchedule.CreateSchedule, because it reads the
            // FieldServiceMeetings that call produces.
            SetFieldServiceText();

            // The computed visibility getters have no setters. Raising their names here makes
            // bindings re-read the congregation settings after each reload.
            RaisePropertyChanged("WeekendAssignmentCustom1Visibility");
            RaisePropertyChanged("WeekendAssignmentCustom2Visibility");
            RaisePropertyChanged("PerMeetingDutiesVisibility");
            RaisePropertyChanged("Duty1Visibility");
            RaisePropertyChanged("Duty2Visibility");
            RaisePropertyChanged("Duty3Visibility");
            RaisePropertyChanged("Duty4Visibility");
            RaisePropertyChanged("Duty5Visibility");
            RaisePropertyChanged("Duty6Visibility");
            RaisePropertyChanged("Duty7Visibility");
            RaisePropertyChanged("Duty8Visibility");
            RaisePropertyChanged("Duty9Visibility");
        }
        /// <summary>
        /// Formats the seven-day range from Monday to Monday plus six days, using the configured
        /// DateRangeFormat and the program's culture.
        /// </summary>
        public void SetDisplayDate()
        {
            this.DisplayDate = HelperMethods.GetDateRangeString(Monday, Monday.Date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo, false, false);
        }
        /// <summary>
        /// Splits the week's field service meetings by calendar day. Day n gets the meetings whose
        /// date part equals Monday plus n days, so Wednesday uses Monday.AddDays(2). The time of
        /// day is ignored, and a day with no meetings passes an empty list to
        /// GetFieldServiceMeetingsText.
        /// </summary>
        private void SetFieldServiceText()
        {
            MondayFSMeetingsText = HelperMethods.GetFieldServiceMeetingsText(JWSchedulerDataObject, FieldServiceSchedule.FieldServiceMeetings.Where(x => x.Date.Date == Monday.Date).ToList());
            TuesdayFSMeetingsText = HelperMethods.GetFieldServiceMeetingsText(JWSchedulerDataObject, FieldServiceSchedule.FieldServiceMeetings.Where(x => x.Date.Date == Monday.AddDays(1).Date).ToList());
            WednesdayFSMeetingsText = HelperMethods.GetFieldServiceMeetingsText(JWSchedulerDataObject, FieldServiceSchedule.FieldServiceMeetings.Where(x => x.Date.Date == Monday.AddDays(2).Date).ToList());
            ThursdayFSMeetingsText = HelperMethods.GetFieldServiceMeetingsText(JWSchedulerDataObject, FieldServiceSchedule.FieldServiceMeetings.Where(x => x.Date.Date == Monday.AddDays(3).Date).ToList());
            FridayFSMeetingsText = HelperMethods.GetFieldServiceMeetingsText(JWSchedulerDataObject, FieldServiceSchedule.FieldServiceMeetings.Where(x => x.Date.Date == Monday.AddDays(4).Date).ToList());
            SaturdayFSMeetingsText = HelperMethods.GetFieldServiceMeetingsText(JWSchedulerDataObject, FieldServiceSchedule.FieldServiceMeetings.Where(x => x.Date.Date == Monday.AddDays(5).Date).ToList());
            SundayFSMeetingsText = HelperMethods.GetFieldServiceMeetingsText(JWSchedulerDataObject, FieldServiceSchedule.FieldServiceMeetings.Where(x => x.Date.Date == Monday.AddDays(6).Date).ToList());
        }
        /// <summary>
        /// Each read of this property creates a new RelayCommand bound to the handler below.
        /// </summary>
        public ICommand WeeklyOverviewPreviousWeek
        {
            get
            {
                return new RelayCommand(this.WeeklyOverviewPreviousWeekExecute);
            }
        }
        /// <summary>
        /// Moves both anchor dates back by one week before the reload, so every lookup in
        /// SetSchedule uses the new week. The selected language group stays the same.
        /// </summary>
        private void WeeklyOverviewPreviousWeekExecute()
        {
            Monday = Monday.AddDays(-7);
            Saturday = Saturday.AddDays(-7);
            SetSchedule();
        }
        public ICommand WeeklyOverviewNextWeek
        {
            get
            {
                return new RelayCommand(this.WeeklyOverviewNextWeekExecute);
            }
        }
        /// <summary>
        /// Same as the previous-week handler, but seven days forward. Monday and Saturday stay one
        /// paired week apart.
        /// </summary>
        private void WeeklyOverviewNextWeekExecute()
        {
            Monday = Monday.AddDays(7);
            Saturday = Saturday.AddDays(7);
            SetSchedule();
        }
    }
}
