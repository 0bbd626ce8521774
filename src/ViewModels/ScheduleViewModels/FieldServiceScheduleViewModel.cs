/*
 * Drives a field-service schedule screen that shows the meetings in JWSchedulerDataObject either
 * as one week of morning and afternoon cells or as a 42-cell month grid, depending on
 * Settings.ScheduleFieldServiceByMonth. Changing SelectedMonth, SelectedWeek, SelectedDate or
 * SelectedTimeCategory rebuilds FieldServiceMeetings, which selects the earliest meeting, which in
 * turn loads that meeting's time, groups, location, territories, notes and assignments into the
 * editor properties. Edits are written straight into the selected FieldServiceMeeting object and
 * then UpdateDayText refreshes the calendar text built by GetFieldServiceMeetingDisplay. Commands
 * open modal dialogs that use this same object as DataContext for templates, copy and paste,
 * locations and picking a conductor or custom-assignment person.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using JW_Scheduler.Views.ScheduleViews;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    /// <summary>
    /// Every RaisePropertyChanged call passes the property name as a literal string, so renaming a
    /// property also means updating each string that refers to it, or the bound view silently stops
    /// refreshing.
    /// </summary>
    class FieldServiceScheduleViewModel : MicroMvvm.ObservableObject
    {
        /// <summary>
        /// Holds the person-picker dialog opened by SelectConductorExecute or SelectCustomExecute,
        /// so that SelectPublisherOKExecute, running while that dialog is open, can close it.
        /// </summary>
        private ScheduleSelectOnePersonView scheduleSelectOnePersonView;
        /// <summary>
        /// Tells CreatePersonDisplayList which people and assignments to use and tells
        /// SelectPublisherOKExecute which meeting field to write, so it must be set before either
        /// runs.
        /// </summary>
        private AssignmentTypes selectedAssignmentType;

        #region Constructor

        /// <summary>
        /// The 42 calendar cells must exist before any selection is set, because the SelectedWeek
        /// and SelectedMonth setters can reach UpdateMonthDisplay, which indexes cells 0 to 41.
        /// </summary>
        public FieldServiceScheduleViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;

            // Create 42 (6 weeks) days of empty FieldServiceScheduleByMonthDays
            for (int i = 1; i <= 42; i++)
            {
                // The cells are created once and afterwards only changed in place by
                // UpdateMonthDisplay, so views bound to this list keep the same item objects.
                FieldServiceScheduleByMonthDays.Add(new FieldServiceScheduleByMonthDay());
            }

            // Create weeks range; grab one previous month and 3 months from now to get more {give breathing room} then needed
            DateTime startingDateTime = DateTime.UtcNow.Date.AddMonths(-1);
            // Example: with today in mid-May, startingDateTime falls in mid-April and
            // endingDateTime in mid-September, so weeks are collected from April until before the
            // first of September.
            DateTime endingDateTime = DateTime.UtcNow.Date.AddMonths(4);

            // WeeksList starts at the Monday that HelperMethods.GetNextWeekday returns for the
            // first day of the previous month, so every entry is a Monday and each is seven days
            // after the one before.
            DateTime startingWeekMonday = HelperMethods.GetNextWeekday(new DateTime(startingDateTime.Year, startingDateTime.Month, 1), DayOfWeek.Monday);

            // The bound is the first day of the month four months ahead, so the last Monday added
            // is the last one before that day.
            while (startingWeekMonday < new DateTime(endingDateTime.Year, endingDateTime.Month, 1))
            {
                WeeksList.Add(startingWeekMonday);
                startingWeekMonday = startingWeekMonday.AddDays(7);
            }

            // Select current week
            SelectedWeek = WeeksList.FirstOrDefault(x => DateTime.Now.Date >= x.Date && DateTime.Now.Date < x.Date.AddDays(7));
            // SelectedWeek is the Monday whose seven-day span contains today, or DateTime.MinValue
            // if no listed week does; the week-cell getters and DisplayDate treat MinValue as "no
            // week". SelectedMonth is always the first of a month, which UpdateMonthDisplay needs.
            SelectedMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // This subscribes to the initial empty collection;
            // UpdateSelectedFieldServiceMeetingData later replaces the collection and subscribes
            // to each replacement.
            SelectedFieldServiceGroups.CollectionChanged += OnCollectionChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The shared data store; every list read and every add, update or delete of meetings,
        /// templates and locations goes through it.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Backed directly by the saved setting rather than a field, so every other property
        /// reading Settings.ScheduleFieldServiceByMonth sees the new mode as soon as the setter
        /// assigns it, before the refresh calls below run.
        /// </summary>
        public bool ScheduleFieldServiceByMonth
        {
            get
            {
                return JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth;
            }
            set
            {
                if (JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth != value)
                {
                    JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth = value;
                    RaisePropertyChanged("ScheduleFieldServiceByMonth");
                    RaisePropertyChanged("DisplayDate");
                    UpdateDayText();
                    // Runs last so the day text is already rebuilt for the new mode before the
                    // selection, template list and period count are reset.
                    SwapScheduleWeekToMonth();
                }
            }
        }

        /// <summary>
        /// Always 42 entries laid out as six rows of seven, Monday first; UpdateMonthDisplay fills
        /// them and the view reads Day and DayText from each.
        /// </summary>
        private List<FieldServiceScheduleByMonthDay> _fieldServiceScheduleByMonthDays = new List<FieldServiceScheduleByMonthDay>();

        // Displayed days of Calendar
        public List<FieldServiceScheduleByMonthDay> FieldServiceScheduleByMonthDays
        {
            get { return _fieldServiceScheduleByMonthDays; }
            set
            {
                if (_fieldServiceScheduleByMonthDays != value)
                {
                    _fieldServiceScheduleByMonthDays = value;
                    RaisePropertyChanged("FieldServiceScheduleByMonthDays");
                }
            }
        }

        // Hides or shows the last row of calendar days
        public bool HideLastRow
        {
            get
            {
                // Index 35 is the first cell of the sixth row; if it holds no day the month fits
                // in five rows. Example: a 28-day month starting on Monday fills cells 0 to 27, so
                // cell 35 is empty and the row is hidden; a 31-day month starting on Sunday fills
                // cells 6 to 36, so it is shown.
                return FieldServiceScheduleByMonthDays[35].Day == null;
            }
        }

        /// <summary>
        /// Mondays between the previous month and about three months ahead; it supplies the week
        /// choices and the first and last bounds that CanPreviousPeriodExecute and
        /// CanNextPeriodExecute check against.
        /// </summary>
        private List<DateTime> _weeksList = new List<DateTime>();

        public List<DateTime> WeeksList
        {
            get { return _weeksList; }
            set
            {
                if (_weeksList != value)
                {
                    _weeksList = value;
                    RaisePropertyChanged("WeeksList");
                }
            }
        }

        private DateTime _selectedMonth;
        /// <summary>
        /// Expected to be the first day of a month, because UpdateMonthDisplay takes its DayOfWeek
        /// as the weekday of day 1; the constructor and the Previous/Next commands only ever set
        /// such values.
        /// </summary>
        public DateTime SelectedMonth
        {
            get { return _selectedMonth; }
            set
            {
                if (_selectedMonth != value)
                {
                    _selectedMonth = value;
                    RaisePropertyChanged("SelectedMonth");
                    // The month grid is rebuilt before the meeting list so the grid text reflects
                    // the new month even if no date in it is selected.
                    UpdateMonthDisplay();
                    UpdateFieldServiceMeetingsList();
                    RaisePropertyChanged("DisplayDate");
                }
            }
        }

        private DateTime _selectedWeek;
        /// <summary>
        /// A Monday taken from WeeksList; the week cells and the Select day commands add 0 to 6
        /// days to it to get each weekday.
        /// </summary>
        public DateTime SelectedWeek
        {
            get { return _selectedWeek; }
            set
            {
                if (_selectedWeek != value)
                {
                    _selectedWeek = value;
                    RaisePropertyChanged("SelectedWeek");
                    RaisePropertyChanged("DisplayDate");
                    UpdateDayText();
                    UpdateFieldServiceMeetingsList();
                }
            }
        }

        private DateTime _selectedDate;
        /// <summary>
        /// DateTime.MinValue means no date is chosen; DisplaySelectedDate then shows a placeholder
        /// and the Add and Paste commands are disabled.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                if (_selectedDate != value)
                {
                    _selectedDate = value;
                    RaisePropertyChanged("SelectedDate");
                    RaisePropertyChanged("DisplaySelectedDate");
                    UpdateFieldServiceMeetingsList();
                }
            }
        }

        /// <summary>
        /// In week mode the range is the Monday in SelectedWeek through the Sunday six days later,
        /// formatted with the user's DateRangeFormat and program culture.
        /// </summary>
        public string DisplayDate
        {
            get
            {
                if (JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth)
                {
                    return SelectedMonth.ToString("MMMM yyyy", JWSchedulerDataObject.ProgramLanguageCultureInfo);
                }
                else
                {
                    return HelperMethods.GetDateRangeString(SelectedWeek, SelectedWeek.Date.AddDays(6), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo);
                }
            }
        }

        /// <summary>
        /// Week mode adds the AM or PM label, taken from ProgramUI.TimeCategories by the enum's
        /// integer value; ElementAtOrDefault gives null past the end of that list, which
        /// concatenates as nothing.
        /// </summary>
        public string DisplaySelectedDate
        {
            get
            {
                if (SelectedDate != DateTime.MinValue)
                {
                    if (JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth)
                    {
                        return JWSchedulerDataObject.ProgramLanguageCultureInfo.DateTimeFormat.GetDayName(SelectedDate.DayOfWeek) + ", " + SelectedDate.ToString(JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo);
                    }
                    else
                    {
                        return JWSchedulerDataObject.ProgramLanguageCultureInfo.DateTimeFormat.GetDayName(SelectedDate.DayOfWeek) + " " + JWSchedulerDataObject.ProgramUI.TimeCategories.ElementAtOrDefault((int)SelectedTimeCategory) + ", " + SelectedDate.ToString(JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo);
                    }
                }
                else
                {
                    return JWSchedulerDataObject.ProgramUI.NoDateSelected;
                }
            }
        }

        private TimeCategories _selectedTimeCategory;

        /// <summary>
        /// Only week mode filters meetings by this value; in month mode it still decides the
        /// default time that AddFieldServiceMeetingExecute uses.
        /// </summary>
        public TimeCategories SelectedTimeCategory
        {
            get { return _selectedTimeCategory; }
            set
            {
                if (_selectedTimeCategory != value)
                {
                    _selectedTimeCategory = value;
                    RaisePropertyChanged("SelectedTimeCategory");
                    RaisePropertyChanged("DisplaySelectedDate");
                    UpdateFieldServiceMeetingsList();
                }
            }
        }

        private string _searchPersonNameText = "";

        /// <summary>
        /// Each change re-filters the person picker through CreatePersonDisplayList, which needs
        /// SelectedFieldServiceMeeting to be set.
        /// </summary>
        public string SearchPersonNameText
        {
            get { return _searchPersonNameText; }
            set
            {
                if (_searchPersonNameText != value)
                {
                    _searchPersonNameText = value;
                    RaisePropertyChanged("SearchPersonNameText");
                    CreatePersonDisplayList();
                }
            }
        }

        #endregion

        #region Previous Period

        /// <summary>
        /// Week mode offers loading a template into 1 to 8 consecutive weeks; month mode offers
        /// only a single month.
        /// </summary>
        public List<int> LoadTemplatePeriodsList
        {
            get
            {
                if (!ScheduleFieldServiceByMonth)
                {
                    return Enumerable.Range(1, 8).ToList();
                }
                else
                {
                    return Enumerable.Range(1, 1).ToList(); ;
                }
            }
        }

        /// <summary>
        /// Unit label shown beside the period count, switched with the schedule mode.
        /// </summary>
        public string PeriodType
        {
            get
            {
                if (!ScheduleFieldServiceByMonth)
                {
                    return JWSchedulerDataObject.ProgramUI.Weeks;
                }
                else
                {
                    return JWSchedulerDataObject.ProgramUI.Months;
                }
            }
        }

        /// <summary>
        /// A new filtered list is built on every read, showing only templates whose IsMonthly
        /// matches the current mode, sorted by name; code that adds or deletes templates raises
        /// this property's change to refresh the view.
        /// </summary>
        public List<FieldServiceTemplate> FieldServiceTemplates
        {
            get
            {
                return JWSchedulerDataObject.FieldServiceTemplatesList.Where(x => x.IsMonthly == ScheduleFieldServiceByMonth).OrderBy(x => x.Name).ToList();
            }
        }

        /// <summary>
        /// Number of weeks or months that OpenLoadTemplateExecute clears and fills;
        /// SwapScheduleWeekToMonth resets it to 1.
        /// </summary>
        private int _loadTemplatePeriods = 1;
        public int LoadTemplatePeriods
        {
            get { return _loadTemplatePeriods; }
            set
            {
                if (_loadTemplatePeriods != value)
                {
                    _loadTemplatePeriods = value;
                    RaisePropertyChanged("LoadTemplatePeriods");
                }
            }
        }

        private FieldServiceTemplate _selectedTemplate;

        public FieldServiceTemplate SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                if (_selectedTemplate != value)
                {
                    _selectedTemplate = value;
                    RaisePropertyChanged("SelectedTemplate");
                }
            }
        }

        /// <summary>
        /// Name typed for SaveAsTemplate; a blank or whitespace name keeps that command disabled.
        /// </summary>
        private string _newTemplateName = "";

        public string NewTemplateName
        {
            get { return _newTemplateName; }
            set
            {
                if (_newTemplateName != value)
                {
                    _newTemplateName = value;
                    RaisePropertyChanged("NewTemplateName");
                }
            }
        }
        #endregion

        #region Field Service Meeting

        /// <summary>
        /// Meetings of the selected date, and in week mode of the selected half-day, sorted by
        /// time; UpdateFieldServiceMeetingsList replaces it with a new collection rather than
        /// editing it.
        /// </summary>
        private ObservableCollection<FieldServiceMeeting> _fieldServiceMeetings;
        public ObservableCollection<FieldServiceMeeting> FieldServiceMeetings
        {
            get { return _fieldServiceMeetings; }
            set
            {
                if (_fieldServiceMeetings != value)
                {
                    _fieldServiceMeetings = value;
                    RaisePropertyChanged("FieldServiceMeetings");
                }
            }
        }

        /// <summary>
        /// Filled by CopyAllFieldServiceMeetingsExecute with references to the listed meetings;
        /// pasting clones them and then empties this list.
        /// </summary>
        private List<FieldServiceMeeting> _copiedFieldServiceMeetings = new List<FieldServiceMeeting>();

        public List<FieldServiceMeeting> CopiedFieldServiceMeetings
        {
            get { return _copiedFieldServiceMeetings; }
            set
            {
                if (_copiedFieldServiceMeetings != value)
                {
                    _copiedFieldServiceMeetings = value;
                    RaisePropertyChanged("CopiedFieldServiceMeetings");
                }
            }
        }

        private FieldServiceMeeting _selectedFieldServiceMeeting;

        /// <summary>
        /// Loading the editor fields only happens for a non-null meeting; setting the same object
        /// again does not run the setter, which is why several commands call
        /// UpdateSelectedFieldServiceMeetingData themselves afterwards.
        /// </summary>
        public FieldServiceMeeting SelectedFieldServiceMeeting
        {
            get { return _selectedFieldServiceMeeting; }
            set
            {
                if (_selectedFieldServiceMeeting != value)
                {
                    _selectedFieldServiceMeeting = value;
                    RaisePropertyChanged("SelectedFieldServiceMeeting");
                    RaisePropertyChanged("IsFieldServiceMeetingSelected");

                    if (value != null)
                    {
                        UpdateSelectedFieldServiceMeetingData();
                    }
                }
            }
        }

        public bool IsFieldServiceMeetingSelected
        {
            get
            {
                return SelectedFieldServiceMeeting != null;
            }
        }

        private Assignment _conductorAssignment;

        /// <summary>
        /// Set by SetFieldServiceMeetingAssignments from the assignments linked to the selected
        /// meeting, not from the meeting's ConductorID.
        /// </summary>
        public Assignment ConductorAssignment
        {
            get { return _conductorAssignment; }
            set
            {
                if (_conductorAssignment != value)
                {
                    _conductorAssignment = value;
                    RaisePropertyChanged("ConductorAssignment");
                    RaisePropertyChanged("SelectedFieldServiceMeetingConductorName");
                }
            }
        }

        /// <summary>
        /// Empty when no conductor assignment is found, otherwise the name from GetPersonName in
        /// display format.
        /// </summary>
        public string SelectedFieldServiceMeetingConductorName
        {
            get
            {
                if (ConductorAssignment == null)
                {
                    return "";
                }
                else
                {
                    return JWSchedulerDataObject.GetPersonName(ConductorAssignment.PersonID, NameFormats.DisplayName);
                }
            }
        }

        private Assignment _customAssignment;

        public Assignment CustomAssignment
        {
            get { return _customAssignment; }
            set
            {
                if (_customAssignment != value)
                {
                    _customAssignment = value;
                    RaisePropertyChanged("CustomAssignment");
                    RaisePropertyChanged("SelectedFieldServiceMeetingCustomName");
                }
            }
        }

        /// <summary>
        /// Same pattern as the conductor name, for the custom field-service assignment.
        /// </summary>
        public string SelectedFieldServiceMeetingCustomName
        {
            get
            {
                if (CustomAssignment == null)
                {
                    return "";
                }
                else
                {
                    return JWSchedulerDataObject.GetPersonName(CustomAssignment.PersonID, NameFormats.DisplayName);
                }
            }
        }

        /// <summary>
        /// Clears both assignments first, then scans the assignments whose FieldServiceMeetingID
        /// matches the selected meeting; when several of one type exist, the last one in list order
        /// is kept.
        /// </summary>
        private void SetFieldServiceMeetingAssignments()
        {
            ConductorAssignment = CustomAssignment = null;
            if (SelectedFieldServiceMeeting != null)
            {
                foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.FieldServiceMeetingID == SelectedFieldServiceMeeting.ID))
                {
                    if (assignment.Type == AssignmentTypes.FieldServiceConductor)
                    {
                        ConductorAssignment = assignment;
                    }
                    else if (assignment.Type == AssignmentTypes.CustomFieldService)
                    {
                        CustomAssignment = assignment;
                    }
                }
            }
        }

        private DateTime _selectedFieldServiceMeetingTime;

        /// <summary>
        /// Only the hour and minute of this value are used; the meeting keeps its own date and its
        /// seconds become 0. Example: a meeting at 09:30 set to 10:15 becomes 10:15 on the same
        /// day.
        /// </summary>
        public DateTime SelectedFieldServiceMeetingTime
        {
            get { return _selectedFieldServiceMeetingTime; }
            set
            {
                if (_selectedFieldServiceMeetingTime != value)
                {
                    _selectedFieldServiceMeetingTime = value;
                    RaisePropertyChanged("SelectedFieldServiceMeetingTime");

                    if (SelectedFieldServiceMeeting != null)
                    {
                        // Skips the write when the time already matches, which is the case when
                        // UpdateSelectedFieldServiceMeetingData pushes the meeting's own time into
                        // this property.
                        if (SelectedFieldServiceMeeting.Date.Hour != value.Hour || SelectedFieldServiceMeeting.Date.Minute != value.Minute)
                        {
                            SelectedFieldServiceMeeting.Date = SelectedFieldServiceMeeting.Date.ChangeTime(value.Hour, value.Minute, 0, 0);
                        }
                    }

                    // Runs even with no selected meeting, so the calendar text is refreshed on
                    // every change of this value.
                    UpdateDayText();
                }
            }
        }

        /// <summary>
        /// Holds the groups chosen for the selected meeting; it is replaced on each selection, and
        /// each replacement is subscribed to OnCollectionChanged.
        /// </summary>
        private ObservableCollection<FieldServiceGroup> _selectedFieldServiceGroups = new ObservableCollection<FieldServiceGroup>();

        public ObservableCollection<FieldServiceGroup> SelectedFieldServiceGroups
        {
            get { return _selectedFieldServiceGroups; }
            set
            {
                if (_selectedFieldServiceGroups != value)
                {
                    _selectedFieldServiceGroups = value;
                    RaisePropertyChanged("SelectedFieldServiceGroups");
                }
            }
        }

        /// <summary>
        /// On every add or remove, the meeting's FieldServiceGroups is pointed at this same
        /// collection object, so from then on the meeting and the editor share one collection.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (SelectedFieldServiceMeeting != null)
            {
                SelectedFieldServiceMeeting.FieldServiceGroups = SelectedFieldServiceGroups;
            }
            UpdateDayText();
        }

        /// <summary>
        /// Looks up the location by the meeting's LocationID; returns null when no location has
        /// that ID, for example after ClearLocation sets it to 0.
        /// </summary>
        public FieldServiceLocation SelectedFieldServiceMeetingLocation
        {
            get
            {
                if (SelectedFieldServiceMeeting == null)
                {
                    return null;
                }
                else
                {
                    return JWSchedulerDataObject.FieldServiceLocationsList.FirstOrDefault(x => x.ID == SelectedFieldServiceMeeting.LocationID);
                }
            }
            set
            {
                if (SelectedFieldServiceMeeting != null)
                {
                    // A null value is ignored here, so clearing a location goes through the
                    // ClearLocation command instead.
                    if (value != null)
                    {
                        if (SelectedFieldServiceMeeting.LocationID != value.ID)
                        {
                            SelectedFieldServiceMeeting.LocationID = value.ID;
                            RaisePropertyChanged("SelectedFieldServiceMeetingLocation");
                            UpdateDayText();
                        }
                    }
                }
            }
        }


        #region ScheduleSelectOnePersonView

        /// <summary>
        /// Plain property without change notification, so it must be set before the picker dialog
        /// is created to show the right title.
        /// </summary>
        public string ScheduleSelectPersonTitle { get; set; }

        /// <summary>
        /// Rebuilt by CreatePersonDisplayList each time the picker opens or the search text
        /// changes.
        /// </summary>
        private List<PersonDisplay> _personDisplayList = new List<PersonDisplay>();

        public List<PersonDisplay> PersonDisplayList
        {
            get { return _personDisplayList; }
            set
            {
                if (_personDisplayList != value)
                {
                    _personDisplayList = value;
                    RaisePropertyChanged("PersonDisplayList");
                }
            }
        }

        private PersonDisplay _selectedPersonDisplay;

        /// <summary>
        /// Person currently highlighted in the picker; null means the chosen assignment will be
        /// cleared to 0 when confirmed.
        /// </summary>
        public PersonDisplay SelectedPersonDisplay
        {
            get { return _selectedPersonDisplay; }
            set
            {
                if (_selectedPersonDisplay != value)
                {
                    _selectedPersonDisplay = value;
                    RaisePropertyChanged("SelectedPersonDisplay");
                }
            }
        }
        #endregion

        #region SelectedFieldServiceMeetingData

        /// <summary>
        /// First of three territory slots on the meeting; like the location, the setter ignores
        /// null and writes only a changed ID, then refreshes the calendar text.
        /// </summary>
        public Territory SelectedFieldServiceMeetingTerritory
        {
            get
            {
                if (SelectedFieldServiceMeeting == null)
                {
                    return null;
                }
                else
                {
                    return JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == SelectedFieldServiceMeeting.TerritoryID1);
                }
            }
            set
            {
                if (SelectedFieldServiceMeeting != null && value != null)
                {
                    if (SelectedFieldServiceMeeting.TerritoryID1 != value.ID)
                    {
                        SelectedFieldServiceMeeting.TerritoryID1 = value.ID;
                        RaisePropertyChanged("SelectedFieldServiceMeetingTerritory");
                        UpdateDayText();
                    }
                }
            }
        }

        /// <summary>
        /// Second territory slot, same rules as the first.
        /// </summary>
        public Territory SelectedFieldServiceMeetingTerritory2
        {
            get
            {
                if (SelectedFieldServiceMeeting == null)
                {
                    return null;
                }
                else
                {
                    return JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == SelectedFieldServiceMeeting.TerritoryID2);
                }
            }
            set
            {
                if (SelectedFieldServiceMeeting != null && value != null)
                {
                    if (SelectedFieldServiceMeeting.TerritoryID2 != value.ID)
                    {
                        SelectedFieldServiceMeeting.TerritoryID2 = value.ID;
                        RaisePropertyChanged("SelectedFieldServiceMeetingTerritory2");
                        UpdateDayText();
                    }
                }
            }
        }

        /// <summary>
        /// Third territory slot, same rules as the first.
        /// </summary>
        public Territory SelectedFieldServiceMeetingTerritory3
        {
            get
            {
                if (SelectedFieldServiceMeeting == null)
                {
                    return null;
                }
                else
                {
                    return JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == SelectedFieldServiceMeeting.TerritoryID3);
                }
            }
            set
            {
                if (SelectedFieldServiceMeeting != null && value != null)
                {
                    if (SelectedFieldServiceMeeting.TerritoryID3 != value.ID)
                    {
                        SelectedFieldServiceMeeting.TerritoryID3 = value.ID;
                        RaisePropertyChanged("SelectedFieldServiceMeetingTerritory3");
                        UpdateDayText();
                    }
                }
            }
        }

        /// <summary>
        /// Empty string with no meeting selected; the setter writes into the meeting only when the
        /// text differs.
        /// </summary>
        public String SelectedFieldServiceMeetingNotes
        {
            get
            {
                if (SelectedFieldServiceMeeting == null)
                {
                    return "";
                }
                else
                {
                    return SelectedFieldServiceMeeting.Notes;
                }
            }
            set
            {
                if (SelectedFieldServiceMeeting != null)
                {
                    if (SelectedFieldServiceMeeting.Notes != value)
                    {
                        SelectedFieldServiceMeeting.Notes = value;
                        RaisePropertyChanged("SelectedFieldServiceMeetingNotes");
                        UpdateDayText();
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Text Display Properties

        /// <summary>
        /// DayNames from a .NET culture starts with Sunday at index 0, so Monday is index 1; these
        /// headings use the congregation culture, while the date texts above use the program
        /// culture.
        /// </summary>
        public string Monday
        {
            get
            {
                return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(1);
            }
        }
        public string Tuesday
        {
            get
            {
                return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(2);
            }
        }
        public string Wednesday
        {
            get
            {
                return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(3);
            }
        }
        public string Thursday
        {
            get
            {
                return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(4);
            }
        }
        public string Friday
        {
            get
            {
                return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(5);
            }
        }
        public string Saturday
        {
            get
            {
                return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(6);
            }
        }
        public string Sunday
        {
            get
            {
                return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(0);
            }
        }

        /// <summary>
        /// Week cells read SelectedWeek as Monday and add 0 to 6 days; each returns an empty string
        /// when no week is selected (DateTime.MinValue).
        /// </summary>
        public string MondayAM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date, TimeCategories.AM);
                }
                else
                {
                    return "";
                }
            }
        }
        public string MondayPM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date, TimeCategories.PM);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Tuesday is SelectedWeek plus one day; the later cells follow the same offset pattern up
        /// to Sunday at plus six.
        /// </summary>
        public string TuesdayAM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(1), TimeCategories.AM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string TuesdayPM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(1), TimeCategories.PM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string WednesdayAM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(2), TimeCategories.AM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string WednesdayPM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(2), TimeCategories.PM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string ThursdayAM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(3), TimeCategories.AM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string ThursdayPM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(3), TimeCategories.PM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string FridayAM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(4), TimeCategories.AM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string FridayPM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(4), TimeCategories.PM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string SaturdayAM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(5), TimeCategories.AM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string SaturdayPM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(5), TimeCategories.PM);
                }
                else
                {
                    return "";
                }
            }
        }

        public string SundayAM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(6), TimeCategories.AM);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Sunday afternoon cell, the last of the fourteen names that UpdateDayText raises in week
        /// mode.
        /// </summary>
        public string SundayPM
        {
            get
            {
                if (SelectedWeek != DateTime.MinValue)
                {
                    return GetFieldServiceMeetingDisplay(SelectedWeek.Date.AddDays(6), TimeCategories.PM);
                }
                else
                {
                    return "";
                }
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Each read returns a new RelayCommand wrapping the Execute and CanExecute methods below.
        /// </summary>
        public ICommand PreviousPeriod
        {
            get { return new MicroMvvm.RelayCommand(PreviousPeriodExecute, CanPreviousPeriodExecute); }
        }
        /// <summary>
        /// Month mode allows going back while SelectedMonth is after the first of last month.
        /// Example: with today in May the limit is April 1, so from May one step back to April is
        /// allowed but not to March. Week mode allows it until the first Monday in WeeksList.
        /// </summary>
        private bool CanPreviousPeriodExecute()
        {
            if (JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth)
            {
                if (SelectedMonth.Date > new DateTime(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month, 1))
                {
                    return true;
                }
            }
            else if (SelectedWeek != WeeksList.First())
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// The selected date moves by the same step as the period so it stays in the newly shown
        /// month or week; AddMonths keeps the day number where possible and otherwise uses the last
        /// day, so the 31st becomes the 30th in a 30-day month.
        /// </summary>
        private void PreviousPeriodExecute()
        {
            if (JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth)
            {
                SelectedMonth = SelectedMonth.AddMonths(-1);
                if (SelectedDate != DateTime.MinValue)
                {
                    SelectedDate = SelectedDate.AddMonths(-1);
                }
            }
            else
            {
                SelectedWeek = SelectedWeek.AddDays(-7);
                if (SelectedDate != DateTime.MinValue)
                {
                    SelectedDate = SelectedDate.AddDays(-7);
                }
            }
        }

        public ICommand NextPeriod
        {
            get { return new MicroMvvm.RelayCommand(NextPeriodExecute, CanNextPeriodExecute); }
        }
        /// <summary>
        /// Month mode allows going forward while SelectedMonth is before the first of the month
        /// three months ahead, so from May the last reachable month is August; week mode allows it
        /// until the last Monday in WeeksList.
        /// </summary>
        private bool CanNextPeriodExecute()
        {
            if (JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth)
            {
                if (SelectedMonth.Date < new DateTime(DateTime.Now.AddMonths(3).Year, DateTime.Now.AddMonths(3).Month, 1))
                {
                    return true;
                }
            }
            else if (SelectedWeek != WeeksList.Last())
            {
                return true;
            }

            return false;
        }
        private void NextPeriodExecute()
        {
            if (JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth)
            {
                SelectedMonth = SelectedMonth.AddMonths(1);
                if (SelectedDate != DateTime.MinValue)
                {
                    SelectedDate = SelectedDate.AddMonths(1);
                }
            }
            else
            {
                SelectedWeek = SelectedWeek.AddDays(7);
                if (SelectedDate != DateTime.MinValue)
                {
                    SelectedDate = SelectedDate.AddDays(7);
                }
            }
        }

        public ICommand OpenLoadTemplate
        {
            get { return new MicroMvvm.RelayCommand(OpenLoadTemplateExecute, CanOpenLoadTemplateExecute); }
        }
        private bool CanOpenLoadTemplateExecute()
        {
            return SelectedTemplate != null;
        }
        /// <summary>
        /// The load dialog binds to this object, where the user picks LoadTemplatePeriods and
        /// confirms; a non-true result from ShowDialog leaves the schedule untouched.
        /// </summary>
        private void OpenLoadTemplateExecute()
        {
            ScheduleLoadTemplateView scheduleLoadTemplateView = new ScheduleLoadTemplateView
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            };
            if ((bool)scheduleLoadTemplateView.ShowDialog())
            {
                if (ScheduleFieldServiceByMonth)
                {
                    // Remove field service assignments that are between selectedMonth and next LoadTemplatePeriods Months
                    foreach (FieldServiceMeeting fieldServiceMeetingWithAssignment in JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date >= SelectedMonth.Date && x.Date < SelectedMonth.AddMonths(LoadTemplatePeriods).Date).ToList())
                    {
                        // The ToList snapshot above keeps this loop independent of any change
                        // DeleteFieldServiceMeeting makes to FieldServiceMeetingsList. Every
                        // existing meeting in the target period is removed before the template's
                        // meetings are added.
                        JWSchedulerDataObject.DeleteFieldServiceMeeting(fieldServiceMeetingWithAssignment.ID);
                    }
                }
                else
                {
                    // Remove field service assignments that are between selectedWeek and next LoadTemplatePeriods Weeks
                    foreach (FieldServiceMeeting fieldServiceMeetingWithAssignment in JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date >= SelectedWeek.Date && x.Date.Date < SelectedWeek.Date.AddDays(7 * LoadTemplatePeriods)).ToList())
                    {
                        JWSchedulerDataObject.DeleteFieldServiceMeeting(fieldServiceMeetingWithAssignment.ID);
                    }
                }

                DayOfWeek dayOfWeek;
                DateTime firstDateOfWeek;
                int dayDifference;
                if (ScheduleFieldServiceByMonth)
                {
                    // Month mode aligns weekdays rather than day numbers: the weekday of the
                    // template's earliest meeting is found in the selected month through
                    // GetNextWeekday, and every template meeting is shifted by the difference in
                    // day numbers. Example: earliest meeting on a Tuesday the 3rd and the returned
                    // Tuesday the 6th give dayDifference 3, so a template meeting on the 10th
                    // lands on the 13th.
                    var firstFieldServiceMeeting = SelectedTemplate.FieldServiceMeetings.OrderBy(x => x.Date).FirstOrDefault();
                    dayOfWeek = firstFieldServiceMeeting.Date.DayOfWeek;
                    firstDateOfWeek = HelperMethods.GetNextWeekday(SelectedMonth, dayOfWeek);
                    dayDifference = firstDateOfWeek.Day - firstFieldServiceMeeting.Date.Day;

                    foreach (FieldServiceMeeting newFieldServiceMeetingFromTemplate in SelectedTemplate.FieldServiceMeetings)
                    {
                        // Day numbers the selected month does not have are skipped before the
                        // DateTime is built, because new DateTime throws for a day past the
                        // month's end. Example: a template meeting on the 31st is skipped when
                        // loading into a 30-day month.
                        if (newFieldServiceMeetingFromTemplate.Date.Day <= DateTime.DaysInMonth(SelectedMonth.Year, SelectedMonth.Month))
                        {
                            // Copies the template meeting with the second argument false and gives
                            // it a fresh ID so it is stored as a separate meeting.
                            FieldServiceMeeting fieldServiceMeeting = new FieldServiceMeeting(newFieldServiceMeetingFromTemplate, false)
                            {
                                // Get new FieldServiceMeeting ID
                                ID = JWSchedulerDataObject.FieldServiceMeetingsNextID()
                            };

                            fieldServiceMeeting.Date = new DateTime(SelectedMonth.Year, SelectedMonth.Month, fieldServiceMeeting.Date.Day, fieldServiceMeeting.Date.Hour, fieldServiceMeeting.Date.Minute, 0).AddDays(dayDifference);
                            // After the shift a date can leave the month and is then dropped.
                            // Example: dayDifference 3 moves the 29th of a 30-day month to the 2nd
                            // of the next month, and dayDifference -2 moves the 1st into the
                            // previous month.
                            if (fieldServiceMeeting.Date >= SelectedMonth.Date && fieldServiceMeeting.Date < SelectedMonth.AddMonths(1).Date)
                            {
                                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(fieldServiceMeeting, false);
                            }
                        }
                    }
                }
                else
                {
                    // Add new FieldServiceMeetings from selected Template
                    for (DateTime week = SelectedWeek.Date; week < SelectedWeek.Date.AddDays(7 * LoadTemplatePeriods); week = week.AddDays(7))
                    {
                        // Stops once a week would lie after the last Monday in WeeksList, even if
                        // LoadTemplatePeriods asked for more weeks.
                        if (week.Date > WeeksList.Last().Date)
                        {
                            break;
                        }

                        foreach (FieldServiceMeeting defaultFieldServiceMeeting in SelectedTemplate.FieldServiceMeetings)
                        {
                            // Week mode keeps each template meeting's weekday and time; DayOfWeek
                            // counts from Sunday as 0, so it is turned into an offset from Monday:
                            // Sunday becomes 6, Monday 0 and Saturday 5.
                            FieldServiceMeeting fieldServiceMeeting = new FieldServiceMeeting(defaultFieldServiceMeeting, false);
                            // Set day
                            int dayToSet = 0;
                            if (fieldServiceMeeting.Date.DayOfWeek == DayOfWeek.Sunday)
                            {
                                dayToSet = 6;
                            }
                            else
                            {
                                dayToSet = (int)fieldServiceMeeting.Date.DayOfWeek - 1;
                            }

                            // Get new FieldServiceMeeting ID
                            fieldServiceMeeting.ID = JWSchedulerDataObject.FieldServiceMeetingsNextID();
                            // Example: a template meeting on a Wednesday at 18:00 loaded into a
                            // week whose Monday is the 8th lands on the 10th at 18:00.
                            fieldServiceMeeting.Date = new DateTime(week.AddDays(dayToSet).Year, week.AddDays(dayToSet).Month, week.AddDays(dayToSet).Day, fieldServiceMeeting.Date.Hour, fieldServiceMeeting.Date.Minute, 0);
                            JWSchedulerDataObject.AddUpdateFieldServiceMeeting(fieldServiceMeeting, false);
                        }
                    }
                }
                // Refreshes the calendar cells after the bulk add.
                UpdateDayText();
            }
        }

        public ICommand SaveAsTemplate
        {
            get { return new MicroMvvm.RelayCommand(SaveAsTemplateExecute, CanSaveAsTemplateExecute); }
        }
        /// <summary>
        /// Saving requires at least one stored meeting in the shown month or week and a non-blank
        /// template name.
        /// </summary>
        private bool CanSaveAsTemplateExecute()
        {
            if (ScheduleFieldServiceByMonth)
            {
                if (!JWSchedulerDataObject.FieldServiceMeetingsList.Any(x => x.Date.Year == SelectedMonth.Year && x.Date.Month == SelectedMonth.Month))
                {
                    return false;
                }
            }
            else
            {
                if (!JWSchedulerDataObject.FieldServiceMeetingsList.Any(x => x.Date.Date >= SelectedWeek.Date && x.Date.Date < SelectedWeek.Date.AddDays(7)))
                {
                    return false;
                }
            }

            if (string.IsNullOrWhiteSpace(NewTemplateName))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// An existing template with the same name and mode is deleted first, so saving under a
        /// used name replaces it; the comparison is exact and case-sensitive. The template keeps
        /// copies of the period's meetings with their original dates, from which the loader later
        /// reads weekday, day number and time.
        /// </summary>
        private void SaveAsTemplateExecute()
        {
            {
                // Remove previous template with same name
                FieldServiceTemplate fieldServiceTemplateToDelete = JWSchedulerDataObject.FieldServiceTemplatesList.FirstOrDefault(x => x.Name == NewTemplateName && x.IsMonthly == ScheduleFieldServiceByMonth);
                if (fieldServiceTemplateToDelete != null)
                {
                    JWSchedulerDataObject.DeleteFieldServiceTemplate(fieldServiceTemplateToDelete.ID);
                }

                // Create new FieldServiceTemplate
                FieldServiceTemplate fieldServiceTemplate = new FieldServiceTemplate
                {
                    ID = JWSchedulerDataObject.FieldServiceTemplatesNextID(),
                    Name = NewTemplateName,
                    IsMonthly = ScheduleFieldServiceByMonth
                };


                if (ScheduleFieldServiceByMonth)
                {
                    // Copy FieldServiceMeetings of selected month into template
                    var fieldServiceMeetingsInSelectedWeek = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Year == SelectedMonth.Year && x.Date.Month == SelectedMonth.Month);
                    // Each meeting is copied with the second argument false, so the template holds
                    // its own objects rather than the live schedule's.
                    foreach (FieldServiceMeeting fieldServiceMeeting in fieldServiceMeetingsInSelectedWeek)
                    {
                        fieldServiceTemplate.FieldServiceMeetings.Add(new FieldServiceMeeting(fieldServiceMeeting, false));
                    }

                }
                else
                {
                    // Copy FieldServiceMeetings of selected week into template
                    var fieldServiceMeetingsInSelectedWeek = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date >= SelectedWeek.Date && x.Date.Date < SelectedWeek.Date.AddDays(7));
                    foreach (FieldServiceMeeting fieldServiceMeeting in fieldServiceMeetingsInSelectedWeek)
                    {
                        fieldServiceTemplate.FieldServiceMeetings.Add(new FieldServiceMeeting(fieldServiceMeeting, false));
                    }
                }

                // The template is stored before the confirmation message, so it is kept even if
                // the message is dismissed in any way.
                JWSchedulerDataObject.AddUpdateFieldServiceTemplate(fieldServiceTemplate, false);
                new CustomMessageInformationSmallView(NewTemplateName + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Saved)
                {
                    Owner = App.Current.MainWindow,
                    DataContext = this
                }.ShowDialog(); // {NewTemplateName} saved
                // Selecting the new template, clearing the name and refreshing the list leave the
                // load and delete commands ready for it.
                SelectedTemplate = fieldServiceTemplate;
                NewTemplateName = "";
                RaisePropertyChanged("FieldServiceTemplates");
            }
        }

        public ICommand DeleteTemplate
        {
            get { return new MicroMvvm.RelayCommand(DeleteTemplateExecute, CanDeleteTemplateExecute); }
        }
        private bool CanDeleteTemplateExecute()
        {
            return SelectedTemplate != null;
        }
        /// <summary>
        /// Deletes only when the warning dialog returns true; the template list is refreshed in
        /// either case.
        /// </summary>
        private void DeleteTemplateExecute()
        {
            CustomWarningSmallView warningView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            };
            if (warningView.ShowDialog() == true)
            {
                JWSchedulerDataObject.DeleteFieldServiceTemplate(SelectedTemplate.ID);
            }
            RaisePropertyChanged("FieldServiceTemplates");
        }

        public ICommand AddFieldServiceMeeting
        {
            get { return new MicroMvvm.RelayCommand(AddFieldServiceMeetingExecute, CanAddFieldServiceMeetingExecute); }
        }
        private bool CanAddFieldServiceMeetingExecute()
        {
            return SelectedDate != default(DateTime);
        }
        /// <summary>
        /// A new meeting starts at 9:30 on the selected date, or at 13:30 when the time category is
        /// PM, with a fresh ID.
        /// </summary>
        private void AddFieldServiceMeetingExecute()
        {
            DateTime dateTimeToUse = new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day, 9, 30, 0);
            if (SelectedTimeCategory == TimeCategories.PM)
            {
                dateTimeToUse = new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day, 13, 30, 0);
            }

            SelectedFieldServiceMeeting = new FieldServiceMeeting
            {
                ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                Date = dateTimeToUse
            };

            JWSchedulerDataObject.AddUpdateFieldServiceMeeting(SelectedFieldServiceMeeting, false);
            // Rebuilding the list selects its earliest meeting, which is the new one only when no
            // earlier meeting exists in that day or half-day; if the same object stays selected
            // its setter does not run, so the editor data is reloaded explicitly below.
            UpdateFieldServiceMeetingsList();
            UpdateDayText();
            UpdateSelectedFieldServiceMeetingData();
        }

        public ICommand DuplicateFieldServiceMeeting
        {
            get { return new MicroMvvm.RelayCommand(DuplicateFieldServiceMeetingExecute, CanDuplicateFieldServiceMeetingExecute); }
        }
        private bool CanDuplicateFieldServiceMeetingExecute()
        {
            return SelectedFieldServiceMeeting != null;
        }
        /// <summary>
        /// The copy, made with the second argument true, is stored one hour later than the
        /// original. Example: a 9:30 meeting is duplicated at 10:30; an 11:30 one becomes 12:30 and
        /// in week mode falls into the PM list instead of the AM one.
        /// </summary>
        private void DuplicateFieldServiceMeetingExecute()
        {
            FieldServiceMeeting fieldServiceMeeting = new FieldServiceMeeting(SelectedFieldServiceMeeting, true);
            fieldServiceMeeting.ID = JWSchedulerDataObject.FieldServiceMeetingsNextID();
            fieldServiceMeeting.Date = fieldServiceMeeting.Date.AddHours(1);
            JWSchedulerDataObject.AddUpdateFieldServiceMeeting(fieldServiceMeeting, false);

            SelectedFieldServiceMeeting = fieldServiceMeeting;

            UpdateFieldServiceMeetingsList();
            UpdateDayText();
            UpdateSelectedFieldServiceMeetingData();
        }

        public ICommand RemoveFieldServiceMeeting
        {
            get { return new MicroMvvm.RelayCommand(RemoveFieldServiceMeetingExecute, CanRemoveFieldServiceMeetingExecute); }
        }
        private bool CanRemoveFieldServiceMeetingExecute()
        {
            return SelectedFieldServiceMeeting != null;
        }
        /// <summary>
        /// After confirmation the meeting is deleted and the list rebuilt, which selects the
        /// earliest remaining meeting or null.
        /// </summary>
        private void RemoveFieldServiceMeetingExecute()
        {
            CustomWarningSmallView warningView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            };
            if ((bool)warningView.ShowDialog())
            {
                JWSchedulerDataObject.DeleteFieldServiceMeeting(SelectedFieldServiceMeeting.ID);
                UpdateFieldServiceMeetingsList();
                UpdateDayText();
            }
        }

        public ICommand CopyAllFieldServiceMeetings
        {
            get { return new MicroMvvm.RelayCommand(CopyAllFieldServiceMeetingsExecute, CanCopyAllFieldServiceMeetingsExecute); }
        }
        private bool CanCopyAllFieldServiceMeetingsExecute()
        {
            return FieldServiceMeetings.Count > 0;
        }
        /// <summary>
        /// Copies the references of the meetings currently listed and reports how many were copied.
        /// </summary>
        private void CopyAllFieldServiceMeetingsExecute()
        {
            CopiedFieldServiceMeetings = FieldServiceMeetings.ToList();
            new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.Copied + JWSchedulerDataObject.ProgramUI.SPACECHAR + FieldServiceMeetings.Count.ToString() + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.FieldServiceMeetings)
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            }.ShowDialog();
        }

        public ICommand PasteFieldServiceMeetings
        {
            get { return new MicroMvvm.RelayCommand(PasteFieldServiceMeetingsExecute, CanPasteFieldServiceMeetingsExecute); }
        }
        private bool CanPasteFieldServiceMeetingsExecute()
        {
            if (CopiedFieldServiceMeetings.Count > 0)
            {
                return SelectedDate != default(DateTime);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Each copied meeting is cloned with a new ID onto SelectedDate at its original hour and
        /// minute. The clipboard is emptied afterwards, so one copy can be pasted only once.
        /// </summary>
        private void PasteFieldServiceMeetingsExecute()
        {
            // Work with copied field service meetings
            foreach (FieldServiceMeeting copiedFieldServiceMeeting in CopiedFieldServiceMeetings)
            {
                FieldServiceMeeting newFieldServiceMeeting = new FieldServiceMeeting(copiedFieldServiceMeeting, true);
                newFieldServiceMeeting.ID = JWSchedulerDataObject.FieldServiceMeetingsNextID();
                newFieldServiceMeeting.Date = new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day, copiedFieldServiceMeeting.Date.Hour, copiedFieldServiceMeeting.Date.Minute, 0);
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(newFieldServiceMeeting, false);
            }

            CopiedFieldServiceMeetings = new List<FieldServiceMeeting>();

            UpdateFieldServiceMeetingsList();
            UpdateDayText();
        }

        public ICommand ClearLocation
        {
            get { return new MicroMvvm.RelayCommand(ClearLocationExecute, CanClearLocationExecute); }
        }
        private bool CanClearLocationExecute()
        {
            return SelectedFieldServiceMeeting != null;
        }
        /// <summary>
        /// After confirmation LocationID is set to 0 directly, since the location setter ignores
        /// null, and the editor and calendar are refreshed.
        /// </summary>
        private void ClearLocationExecute()
        {
            CustomAreYouSure customAreYouSure = new CustomAreYouSure
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            };
            if ((bool)customAreYouSure.ShowDialog())
            {
                SelectedFieldServiceMeeting.LocationID = 0;
                UpdateSelectedFieldServiceMeetingData();
                UpdateDayText();
            }
        }

        public ICommand ClearTerritory
        {
            get { return new MicroMvvm.RelayCommand(ClearTerritoryExecute, CanClearTerritoryExecute); }
        }
        private bool CanClearTerritoryExecute()
        {
            return SelectedFieldServiceMeeting != null;
        }
        private void ClearTerritoryExecute()
        {
            CustomAreYouSure customAreYouSure = new CustomAreYouSure
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            };
            if ((bool)customAreYouSure.ShowDialog())
            {
                // The chained assignment sets all three territory IDs to 0.
                SelectedFieldServiceMeeting.TerritoryID2 = SelectedFieldServiceMeeting.TerritoryID3 = SelectedFieldServiceMeeting.TerritoryID1 = 0;
                UpdateSelectedFieldServiceMeetingData();
                UpdateDayText();
            }
        }

        public ICommand ClearSelectedPersonDisplay
        {
            get { return new MicroMvvm.RelayCommand(ClearSelectedPersonDisplayExecute, CanClearSelectedPersonDisplayExecute); }
        }
        private bool CanClearSelectedPersonDisplayExecute()
        {
            return SelectedPersonDisplay != null;
        }
        /// <summary>
        /// Clearing the picker selection makes the next confirm store 0 for the assignment.
        /// </summary>
        private void ClearSelectedPersonDisplayExecute()
        {
            SelectedPersonDisplay = null;
        }

        public ICommand SelectMondayAM
        {
            get { return new MicroMvvm.RelayCommand(SelectMondayAMExecute); }
        }
        /// <summary>
        /// The date is set before the time category, and each setter rebuilds the meeting list, so
        /// one click can rebuild it twice.
        /// </summary>
        private void SelectMondayAMExecute()
        {
            SelectedDate = SelectedWeek;
            SelectedTimeCategory = TimeCategories.AM;
        }

        public ICommand SelectMondayPM
        {
            get { return new MicroMvvm.RelayCommand(SelectMondayPMExecute); }
        }
        private void SelectMondayPMExecute()
        {
            SelectedDate = SelectedWeek;
            SelectedTimeCategory = TimeCategories.PM;
        }

        public ICommand SelectTuesdayAM
        {
            get { return new MicroMvvm.RelayCommand(SelectTuesdayAMExecute); }
        }
        private void SelectTuesdayAMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(1);
            SelectedTimeCategory = TimeCategories.AM;
        }

        public ICommand SelectTuesdayPM
        {
            get { return new MicroMvvm.RelayCommand(SelectTuesdayPMExecute); }
        }
        private void SelectTuesdayPMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(1);
            SelectedTimeCategory = TimeCategories.PM;
        }

        public ICommand SelectWednesdayAM
        {
            get { return new MicroMvvm.RelayCommand(SelectWednesdayAMExecute); }
        }
        private void SelectWednesdayAMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(2);
            SelectedTimeCategory = TimeCategories.AM;
        }

        public ICommand SelectWednesdayPM
        {
            get { return new MicroMvvm.RelayCommand(SelectWednesdayPMExecute); }
        }
        private void SelectWednesdayPMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(2);
            SelectedTimeCategory = TimeCategories.PM;
        }

        public ICommand SelectThursdayAM
        {
            get { return new MicroMvvm.RelayCommand(SelectThursdayAMExecute); }
        }
        private void SelectThursdayAMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(3);
            SelectedTimeCategory = TimeCategories.AM;
        }

        public ICommand SelectThursdayPM
        {
            get { return new MicroMvvm.RelayCommand(SelectThursdayPMExecute); }
        }
        private void SelectThursdayPMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(3);
            SelectedTimeCategory = TimeCategories.PM;
        }

        public ICommand SelectFridayAM
        {
            get { return new MicroMvvm.RelayCommand(SelectFridayAMExecute); }
        }
        private void SelectFridayAMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(4);
            SelectedTimeCategory = TimeCategories.AM;
        }

        public ICommand SelectFridayPM
        {
            get { return new MicroMvvm.RelayCommand(SelectFridayPMExecute); }
        }
        private void SelectFridayPMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(4);
            SelectedTimeCategory = TimeCategories.PM;
        }

        public ICommand SelectSaturdayAM
        {
            get { return new MicroMvvm.RelayCommand(SelectSaturdayAMExecute); }
        }
        private void SelectSaturdayAMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(5);
            SelectedTimeCategory = TimeCategories.AM;
        }

        public ICommand SelectSaturdayPM
        {
            get { return new MicroMvvm.RelayCommand(SelectSaturdayPMExecute); }
        }
        private void SelectSaturdayPMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(5);
            SelectedTimeCategory = TimeCategories.PM;
        }

        public ICommand SelectSundayAM
        {
            get { return new MicroMvvm.RelayCommand(SelectSundayAMExecute); }
        }
        private void SelectSundayAMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(6);
            SelectedTimeCategory = TimeCategories.AM;
        }

        public ICommand SelectSundayPM
        {
            get { return new MicroMvvm.RelayCommand(SelectSundayPMExecute); }
        }
        private void SelectSundayPMExecute()
        {
            SelectedDate = SelectedWeek.AddDays(6);
            SelectedTimeCategory = TimeCategories.PM;
        }

        public ICommand SelectDay
        {
            get { return new MicroMvvm.RelayCommand<string>(SelectDayExecute); }
        }
        /// <summary>
        /// The parameter is a cell index from the view; if parsing fails, day is 0 and cell 0 is
        /// used. Padding cells with no Day are ignored. Example: in a month starting on Wednesday,
        /// cell "4" holds day 3.
        /// </summary>
        private void SelectDayExecute(string dayString)
        {
            Int32.TryParse(dayString, out int day);
            if (FieldServiceScheduleByMonthDays[day].Day.HasValue)
            {
                SelectedDate = new DateTime(SelectedMonth.Year, SelectedMonth.Month, FieldServiceScheduleByMonthDays[day].Day.Value);
            }
        }

        #region Location

        /// <summary>
        /// Location being edited in the locations dialog.
        /// </summary>
        private FieldServiceLocation _selectedLocation;

        public FieldServiceLocation SelectedLocation
        {
            get { return _selectedLocation; }
            set
            {
                if (_selectedLocation != value)
                {
                    _selectedLocation = value;
                    RaisePropertyChanged("SelectedLocation");
                    RaisePropertyChanged("IsEditableLocationSelected");
                }
            }
        }

        public bool IsEditableLocationSelected
        {
            get
            {
                // Only locations with a positive ID count as editable and deletable.
                return SelectedLocation != null && SelectedLocation.ID > 0;
            }
        }

        public ICommand OpenLocations
        {
            get { return new MicroMvvm.RelayCommand(OpenLocationsExecute, CanOpenLocationsExecute); }
        }
        /// <summary>
        /// Location editing needs a valid congregation ID and edit access to shared field-service
        /// meeting data.
        /// </summary>
        private bool CanOpenLocationsExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationIDError && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceMeeting);
        }
        private void OpenLocationsExecute()
        {
            LocationsView locationsView = new LocationsView
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            };
            locationsView.ShowDialog();
        }

        public ICommand NewLocation
        {
            get { return new MicroMvvm.RelayCommand(NewLocationExecute, CanNewLocationExecute); }
        }
        private bool CanNewLocationExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationIDError && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceMeeting);
        }
        /// <summary>
        /// A new location is stored at once under a bracketed placeholder name and selected for
        /// editing.
        /// </summary>
        private void NewLocationExecute()
        {
            SelectedLocation = new FieldServiceLocation
            {
                ID = JWSchedulerDataObject.FieldServiceLocationsNextID(),
                Name = "<" + JWSchedulerDataObject.ProgramUI.Name + ">",

            };
            JWSchedulerDataObject.AddUpdateFieldServiceLocation(SelectedLocation, false);
        }

        public ICommand DeleteLocation
        {
            get { return new MicroMvvm.RelayCommand(DeleteLocationExecute, CanDeleteLocationExecute); }
        }
        private bool CanDeleteLocationExecute()
        {
            return IsEditableLocationSelected && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationIDError && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceMeeting);
        }
        /// <summary>
        /// After confirmation the selected location is deleted and the selection cleared.
        /// </summary>
        private void DeleteLocationExecute()
        {
            CustomWarningSmallView warningView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            };
            if ((bool)warningView.ShowDialog())
            {
                JWSchedulerDataObject.DeleteFieldServiceLocation(SelectedLocation.ID);
                SelectedLocation = null;
            }
        }

        #endregion

        #region Assignments

        public ICommand SelectConductor
        {
            get { return new MicroMvvm.RelayCommand(SelectConductorExecute, CanSelectConductorExecute); }
        }
        /// <summary>
        /// Picking a person needs a selected meeting, a valid congregation ID and edit access to
        /// field-service meeting data.
        /// </summary>
        private bool CanSelectConductorExecute()
        {
            return SelectedFieldServiceMeeting != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationIDError && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceMeeting);
        }
        /// <summary>
        /// Clearing the search text can already rebuild the list with the previous assignment type,
        /// so the type is set and the list rebuilt again before preselecting the meeting's current
        /// conductor and opening the modal picker.
        /// </summary>
        private void SelectConductorExecute()
        {
            SearchPersonNameText = "";
            ScheduleSelectPersonTitle = JWSchedulerDataObject.ProgramUI.Conductor;
            selectedAssignmentType = AssignmentTypes.FieldServiceConductor;
            CreatePersonDisplayList();
            SelectedPersonDisplay = PersonDisplayList.FirstOrDefault(x => x.PersonID == SelectedFieldServiceMeeting.ConductorID);

            scheduleSelectOnePersonView = new ScheduleSelectOnePersonView
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            };
            scheduleSelectOnePersonView.ShowDialog();
        }

        public ICommand SelectCustom
        {
            get { return new MicroMvvm.RelayCommand(SelectCustomExecute, CanSelectCustomExecute); }
        }
        private bool CanSelectCustomExecute()
        {
            return SelectedFieldServiceMeeting != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationIDError && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.FieldServiceMeeting);
        }
        private void SelectCustomExecute()
        {
            // Same sequence as the conductor picker, using the custom assignment's name as title
            // and the meeting's CustomAssignmentPersonID for the preselection.
            SearchPersonNameText = "";
            ScheduleSelectPersonTitle = JWSchedulerDataObject.CongregationSchedule.CustomFSAssignmentName;
            selectedAssignmentType = AssignmentTypes.CustomFieldService;
            CreatePersonDisplayList();
            SelectedPersonDisplay = PersonDisplayList.FirstOrDefault(x => x.PersonID == SelectedFieldServiceMeeting.CustomAssignmentPersonID);

            scheduleSelectOnePersonView = new ScheduleSelectOnePersonView
            {
                Owner = App.Current.MainWindow,
                DataContext = this
            };
            scheduleSelectOnePersonView.ShowDialog();
        }

        public ICommand SelectPublisherOK
        {
            get { return new MicroMvvm.RelayCommand(SelectPublisherOKExecute); }
        }
        /// <summary>
        /// Closes the picker, writes the chosen PersonID, or 0 when nobody is selected, into the
        /// meeting field that matches selectedAssignmentType, then reloads the editor and calendar
        /// text.
        /// </summary>
        private void SelectPublisherOKExecute()
        {
            scheduleSelectOnePersonView?.Close();

            if (selectedAssignmentType == AssignmentTypes.FieldServiceConductor)
            {
                if (SelectedPersonDisplay != null)
                {
                    SelectedFieldServiceMeeting.ConductorID = SelectedPersonDisplay.PersonID;
                }
                else
                {
                    SelectedFieldServiceMeeting.ConductorID = 0;
                }
            }
            else
            {
                if (SelectedPersonDisplay != null)
                {
                    SelectedFieldServiceMeeting.CustomAssignmentPersonID = SelectedPersonDisplay.PersonID;
                }
                else
                {
                    SelectedFieldServiceMeeting.CustomAssignmentPersonID = 0;
                }
            }

            UpdateSelectedFieldServiceMeetingData();
            UpdateDayText();
        }

        #endregion
        #endregion


        #region Private Methods

        /// <summary>
        /// After a mode change the selected date moves to the first of SelectedMonth or to the
        /// Monday in SelectedWeek, the meeting selection is cleared, and the template choices are
        /// reset for the new mode.
        /// </summary>
        private void SwapScheduleWeekToMonth()
        {
            if (JWSchedulerDataObject.Settings.ScheduleFieldServiceByMonth)
            {
                SelectedDate = SelectedMonth;
            }
            else
            {
                SelectedDate = SelectedWeek;
            }

            SelectedFieldServiceMeeting = null;
            RaisePropertyChanged("FieldServiceTemplates");
            RaisePropertyChanged("LoadTemplatePeriodsList");
            RaisePropertyChanged("PeriodType");
            SelectedTemplate = null;
            LoadTemplatePeriods = 1;
        }

        /// <summary>
        /// Month mode lists every meeting on SelectedDate; week mode splits the day at noon, so
        /// 11:59 is AM and 12:00 is PM. The earliest listed meeting, or null when none, becomes the
        /// selection.
        /// </summary>
        private void UpdateFieldServiceMeetingsList()
        {
            if (ScheduleFieldServiceByMonth)
            {
                FieldServiceMeetings = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == SelectedDate.Date).OrderBy(x => x.Date).ToObservableCollection();
            }
            else
            {
                if (SelectedTimeCategory == TimeCategories.AM)
                {
                    FieldServiceMeetings = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == SelectedDate.Date && x.Date.Hour < 12).OrderBy(x => x.Date).ToObservableCollection();
                }
                else
                {
                    FieldServiceMeetings = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == SelectedDate.Date && x.Date.Hour >= 12).OrderBy(x => x.Date).ToObservableCollection();
                }
            }

            SelectedFieldServiceMeeting = FieldServiceMeetings.FirstOrDefault();
        }

        /// <summary>
        /// Builds a calendar cell's text with the same date and noon split as the meeting list.
        /// Each meeting gives its time with groups in brackets, then conductor, location and
        /// territories on separate lines, and meetings are separated by a blank line, e.g. "9:30
        /// (A, B)", then a name line, then "N-12 5".
        /// </summary>
        private string GetFieldServiceMeetingDisplay(DateTime date, TimeCategories timeCategory = TimeCategories.AM)
        {
            string display = "";

            List<FieldServiceMeeting> fieldServiceMeetings = new List<FieldServiceMeeting>();
            if (ScheduleFieldServiceByMonth)
            {
                fieldServiceMeetings = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == date.Date).OrderBy(x => x.Date).ToList();
            }
            else
            {
                if (timeCategory == TimeCategories.AM)
                {
                    fieldServiceMeetings = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == date.Date && x.Date.Hour < 12).OrderBy(x => x.Date).ToList();
                }
                else
                {
                    fieldServiceMeetings = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == date.Date && x.Date.Hour >= 12).OrderBy(x => x.Date).ToList();
                }
            }

            foreach (FieldServiceMeeting fieldServiceMeeting in fieldServiceMeetings)
            {
                // Compares with the first list element by reference, so the blank-line separator
                // goes before every meeting except the first.
                if (fieldServiceMeeting != fieldServiceMeetings.FirstOrDefault())
                {
                    display += Environment.NewLine + Environment.NewLine;
                }

                display += fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat);

                string fieldServiceGroupDisplay = "";
                foreach (FieldServiceGroup fieldServiceGroup in fieldServiceMeeting.FieldServiceGroups)
                {
                    fieldServiceGroupDisplay += fieldServiceGroup.Name + ", ";
                }
                if (!string.IsNullOrWhiteSpace(fieldServiceGroupDisplay))
                {
                    // Removes the trailing separator: "A, B, " becomes "A, B" after trimming
                    // spaces and then commas.
                    display += " (" + fieldServiceGroupDisplay.TrimEnd(' ').TrimEnd(',') + ")";
                }

                // The conductor is looked up only among PersonListFieldServiceConductors, so a
                // ConductorID not in that list shows no name line.
                Person conductor = JWSchedulerDataObject.PersonListFieldServiceConductors.FirstOrDefault(x => x.PersonID == fieldServiceMeeting.ConductorID);
                if (conductor != null)
                {
                    display += Environment.NewLine + conductor.DisplayName;
                }

                FieldServiceLocation fieldServiceLocation = JWSchedulerDataObject.FieldServiceLocationsList.FirstOrDefault(x => x.ID == fieldServiceMeeting.LocationID);
                if (fieldServiceLocation != null)
                {
                    display += Environment.NewLine + fieldServiceLocation.Name;
                }

                // Each found territory adds "Code-Number " when its category exists, otherwise
                // "Number "; the final Trim removes the last space, e.g. "N-12 5".
                string territoryDisplay = "";
                Territory territory1 = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == fieldServiceMeeting.TerritoryID1);
                if (territory1 != null)
                {
                    TerritoryCategory territoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => x.ID == territory1.CategoryID);
                    if (territoryCategory != null)
                    {
                        territoryDisplay += territoryCategory.Code + "-" + territory1.DisplayNumber + " ";
                    }
                    else
                    {
                        territoryDisplay += territory1.DisplayNumber + " ";
                    }
                }

                Territory territory2 = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == fieldServiceMeeting.TerritoryID2);
                if (territory2 != null)
                {
                    TerritoryCategory territoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => x.ID == territory2.CategoryID);
                    if (territoryCategory != null)
                    {
                        territoryDisplay += territoryCategory.Code + "-" + territory2.DisplayNumber + " ";
                    }
                    else
                    {
                        territoryDisplay += territory2.DisplayNumber + " ";
                    }
                }

                Territory territory3 = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == fieldServiceMeeting.TerritoryID3);
                if (territory3 != null)
                {
                    TerritoryCategory territoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => x.ID == territory3.CategoryID);
                    if (territoryCategory != null)
                    {
                        territoryDisplay += territoryCategory.Code + "-" + territory3.DisplayNumber + " ";
                    }
                    else
                    {
                        territoryDisplay += territory3.DisplayNumber + " ";
                    }
                }
                if (!string.IsNullOrWhiteSpace(territoryDisplay))
                {
                    display += Environment.NewLine + territoryDisplay.Trim(' ');
                }
            }

            return display;
        }

        /// <summary>
        /// Copies the selected meeting's state into the editor properties and raises each one so
        /// bound controls reread them, then finds its assignments.
        /// </summary>
        private void UpdateSelectedFieldServiceMeetingData()
        {
            if (SelectedFieldServiceMeeting != null)
            {
                // Going through the time setter also refreshes the day text; because the hour and
                // minute already match, nothing is written back to the meeting.
                SelectedFieldServiceMeetingTime = SelectedFieldServiceMeeting.Date;
                if (SelectedFieldServiceMeeting.FieldServiceGroups != null && JWSchedulerDataObject.FieldServiceGroupsList != null)
                {
                    // The selection is rebuilt from the master groups list by matching IDs, so it
                    // holds the master objects the group chooser shows; the new collection then
                    // gets its own OnCollectionChanged subscription.
                    SelectedFieldServiceGroups = JWSchedulerDataObject.FieldServiceGroupsList.Where(x => SelectedFieldServiceMeeting.FieldServiceGroups.Any(y => y.ID == x.ID)).ToObservableCollection();
                    SelectedFieldServiceGroups.CollectionChanged += OnCollectionChanged;
                }
            }

            RaisePropertyChanged("SelectedFieldServiceMeetingTime");
            RaisePropertyChanged("SelectedFieldServiceMeetingLocation");
            RaisePropertyChanged("SelectedFieldServiceMeetingTerritory");
            RaisePropertyChanged("SelectedFieldServiceMeetingTerritory2");
            RaisePropertyChanged("SelectedFieldServiceMeetingTerritory3");
            RaisePropertyChanged("SelectedFieldServiceMeetingNotes");

            SetFieldServiceMeetingAssignments();
        }

        /// <summary>
        /// Month mode rebuilds the whole grid; week mode only re-raises the fourteen cell
        /// properties, whose getters recompute their text.
        /// </summary>
        private void UpdateDayText()
        {
            if (ScheduleFieldServiceByMonth)
            {
                UpdateMonthDisplay();
            }
            else
            {
                RaisePropertyChanged("MondayAM");
                RaisePropertyChanged("MondayPM");
                RaisePropertyChanged("TuesdayAM");
                RaisePropertyChanged("TuesdayPM");
                RaisePropertyChanged("WednesdayAM");
                RaisePropertyChanged("WednesdayPM");
                RaisePropertyChanged("ThursdayAM");
                RaisePropertyChanged("ThursdayPM");
                RaisePropertyChanged("FridayAM");
                RaisePropertyChanged("FridayPM");
                RaisePropertyChanged("SaturdayAM");
                RaisePropertyChanged("SaturdayPM");
                RaisePropertyChanged("SundayAM");
                RaisePropertyChanged("SundayPM");
            }
        }

        /// <summary>
        /// DayOfWeek counts from Sunday as 0, so it is turned into a Monday-first offset: Sunday
        /// becomes 6, others drop by 1. Example: a 31-day month starting on Wednesday gets offset 2
        /// and fills cells 2 to 32; all other cells get no day and empty text.
        /// </summary>
        private void UpdateMonthDisplay()
        {
            int dayOfWeekCounter = (int)SelectedMonth.DayOfWeek;
            if (dayOfWeekCounter == 0)
            {
                dayOfWeekCounter = 6;
            }
            else
            {
                dayOfWeekCounter--;
            }

            int daysInMonth = System.DateTime.DaysInMonth(SelectedMonth.Year, SelectedMonth.Month);

            int day = 1;
            for (int i = 0; i < 42; i++)
            {
                if (i >= dayOfWeekCounter && day <= daysInMonth)
                {
                    FieldServiceScheduleByMonthDays[i].Day = day;
                    // Always passes AM; in month mode GetFieldServiceMeetingDisplay ignores the
                    // category, while in week mode, reached through the SelectedMonth setter, the
                    // text holds only morning meetings.
                    FieldServiceScheduleByMonthDays[i].DayText = GetFieldServiceMeetingDisplay(new DateTime(SelectedMonth.Year, SelectedMonth.Month, day), TimeCategories.AM);
                    day++;
                }
                else
                {
                    FieldServiceScheduleByMonthDays[i].Day = null;
                    FieldServiceScheduleByMonthDays[i].DayText = "";
                }
            }

            // Raised after filling, since whether cell 35 holds a day depends on the month just
            // laid out.
            RaisePropertyChanged("HideLastRow");
        }

        /// <summary>
        /// Uses SelectedFieldServiceMeeting's date for the away warning and weekday, so a meeting
        /// must be selected. The search is a case-insensitive substring match on first, last or
        /// display name; an empty search keeps everyone.
        /// </summary>
        private void CreatePersonDisplayList()
        {
            PersonDisplayList.Clear();

            List<Person> listPeople = new List<Person>();

            if (selectedAssignmentType == AssignmentTypes.FieldServiceConductor)
            {
                listPeople = JWSchedulerDataObject.PersonListFieldServiceConductors;
            }
            else
            {
                listPeople = JWSchedulerDataObject.PersonListFieldServiceCustomAssignment;
            }

            foreach (Person person in listPeople)
            {
                if (string.IsNullOrWhiteSpace(SearchPersonNameText) || person.FirstName.ToLower().Contains(SearchPersonNameText.ToLower()) || person.LastName.ToLower().Contains(SearchPersonNameText.ToLower()) || person.DisplayName.ToLower().Contains(SearchPersonNameText.ToLower()))
                {
                    // Create Warning Text
                    string warningText = HelperMethods.GetAwayWarningText(JWSchedulerDataObject, person, SelectedFieldServiceMeeting.Date);

                    // Grab most recent assignment
                    DateTime? selectedDate = null;
                    // The most recent assignment counts only if it has the same type, falls on the
                    // same weekday as the selected meeting and belongs to a meeting that is not
                    // Recurring.
                    Assignment mostRecentAssignment = JWSchedulerDataObject.AssignmentsList.Where(x => x.PersonID == person.PersonID && x.Type == selectedAssignmentType && x.Date.DayOfWeek == SelectedFieldServiceMeeting.Date.DayOfWeek && JWSchedulerDataObject.FieldServiceMeetings.Any(y => y.ID == x.FieldServiceMeetingID && !y.Recurring)).OrderByDescending(x => x.Date).FirstOrDefault();
                    if (mostRecentAssignment != null)
                    {
                        selectedDate = mostRecentAssignment.Date;
                    }

                    PersonDisplay personDisplay = new PersonDisplay
                    {
                        PersonID = person.PersonID,
                        FirstName = person.FirstName,
                        LastName = person.LastName,
                        WarningText = warningText,
                        IsAway = !string.IsNullOrWhiteSpace(warningText),
                        RecentAssignmentDate = selectedDate
                    };
                    PersonDisplayList.Add(personDisplay);
                }
            }

            // Entries whose PersonID is -2 sort last; the rest sort by RecentAssignmentDate
            // ascending, with null dates first, so people never assigned come first, then those
            // assigned longest ago.
            PersonDisplayList = PersonDisplayList.OrderBy(x => x.PersonID == -2).ThenBy(x => x.RecentAssignmentDate).ToList();
        }
        #endregion
    }
}
