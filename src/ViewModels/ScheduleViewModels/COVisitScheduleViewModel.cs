/*
 * Drives a week grid for planning the activities of one congregation event of the circuit-overseer
 * type: six days counted from the event's start date, each split into five time slots (morning,
 * lunch, afternoon, evening meal, evening). The constructor and the language-group selector call
 * SetCOEvent, which chooses the event. The thirty Select commands then set SelectedTimeCategory
 * and SelectedDate and pick a default activity for that slot, and the edit commands change, add or
 * delete COVisitActivity records held in the shared JWSchedulerDataObject. Every change ends in
 * RefreshView, which raises PropertyChanged for the activity list, the thirty slot texts and the
 * thirty highlight flags, because none of them are stored. A separate block manages field-service
 * locations through their own dialog.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    /// <summary>
    /// Keeps no copy of the activity data. Every list and slot text is recomputed from
    /// JWSchedulerDataObject on each read, so the only state held here is the current selection:
    /// language group, event, day, slot, activity, partner pickers and location.
    /// </summary>
    class COVisitScheduleViewModel : ObservableObject
    {
        #region Constructor

        /// <summary>
        /// The data object must be assigned before SetCOEvent runs, because the event lookup and
        /// RefreshView both read it. The group index is still 0 at this point, so the first entry
        /// of LanguageGroupsAnyMeeting decides which event is found, or no group at all if that
        /// list is empty.
        /// </summary>
        public COVisitScheduleViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
      
            SetCOEvent();
        }

        #endregion

        #region Properties - Public

        /// <summary>
        /// Shared program data. This view model reads its lists and writes activities and locations
        /// back only through its AddUpdate and Delete methods.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public int SelectedLanguageGroupIndex
        {
            get { return _selectedLanguageGroupIndex; }
            set
            {
                // Equal values are ignored, so re-selecting the same group does not re-run the
                // event lookup or clear the selected activity.
                if (_selectedLanguageGroupIndex != value)
                {
                    _selectedLanguageGroupIndex = value;
                    RaisePropertyChanged("SelectedLanguageGroupIndex");
                    RaisePropertyChanged("SelectedLanguageGroup");
                    RaisePropertyChanged("IsLanguageGroupSelected");
                    // Re-running SetCOEvent makes the event, the grid texts and the selected
                    // activity follow the new group. SelectedDate and SelectedTimeCategory keep
                    // their old values, so the highlight can stay on a slot of the previous
                    // event's week.
                    SetCOEvent();
                }
            }
        }
        private int _selectedLanguageGroupIndex;

        /// <summary>
        /// ElementAtOrDefault returns null for a negative or too-large index instead of throwing,
        /// so an out-of-range index simply means that no group is selected.
        /// </summary>
        public OtherGroup SelectedLanguageGroup { get { return JWSchedulerDataObject.LanguageGroupsAnyMeeting.ElementAtOrDefault(SelectedLanguageGroupIndex); } }

        /// <summary>
        /// A null group gives a null comparison, which is false. So no group and a group whose ID
        /// is 0 or less both count as not selected.
        /// </summary>
        public bool IsLanguageGroupSelected { get { return SelectedLanguageGroup?.ID > 0; } }

        public string DisplayDate
        {
            get
            {
                // An empty string rather than null, so a bound text shows blank while no event is
                // selected.
                if (SelectedCOEvent == null) { return ""; }
                // Covers six calendar days from the start date: a start on the 3rd gives the range
                // 3rd to 8th. The time of day of StartDate is dropped by .Date. StartDate.Value is
                // read without a check, and SetCOEvent only picks events whose StartDate has a
                // value.
                return HelperMethods.GetDateRangeString(SelectedCOEvent.StartDate.Value.Date, SelectedCOEvent.StartDate.Value.Date.AddDays(5), JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.ProgramLanguageCultureInfo, false, false);
            }
        }

        public CongregationEvent SelectedCOEvent
        {
            get { return _selectedCOEvent; }
            set
            {
                // Only IsCOEventSelected is raised here. The slot texts, DisplayDate and
                // CurrentActivities also depend on the event, but callers refresh them through
                // RefreshView.
                if (_selectedCOEvent != value)
                {
                    _selectedCOEvent = value;
                    RaisePropertyChanged("SelectedCOEvent");
                    RaisePropertyChanged("IsCOEventSelected");
                }
            }
        }
        private CongregationEvent _selectedCOEvent;

        public bool IsCOEventSelected { get { return SelectedCOEvent != null; } }

        /// <returns> List of Persons With PersonID = 0 Prepended </returns>
        public List<Person> Hosts { get { return JWSchedulerDataObject.PersonsListActive.Prepend(new Person() { PersonID = 0, LastName = JWSchedulerDataObject.ProgramUI.None }).ToList(); } }

        /// <summary>
        /// The filters compare only SelectedDate.Date, and the highlight flags compare only its
        /// DayOfWeek. Any time of day carried over from the event's StartDate by the Select
        /// commands is therefore ignored.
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
                    // RefreshView is needed because CurrentActivities, CanCheckNoArrangements and
                    // the highlight flags all read this date.
                    RefreshView();
                }
            }
        }
        private DateTime _selectedDate;

        /// <summary>
        /// Serves both as the editor for the current activity's time and as a mirror of it. When
        /// SelectedActivity changes, its setter pushes the activity's Date here.
        /// </summary>
        public DateTime SelectedTime
        {
            get { return _selectedTime; }
            set
            {
                if (_selectedTime != value)
                {
                    _selectedTime = value;
                    RaisePropertyChanged("SelectedTime");

                    if (SelectedActivity!=null)
                    {
                        // The hour and minute check stops a write-back loop. When the value came
                        // from SelectedActivity's setter, hour and minute already match and
                        // nothing is written. A user change from 09:30 to 10:15 does pass the
                        // check and rewrites the activity.
                        if (SelectedActivity.Date.Hour != value.Hour || SelectedActivity.Date.Minute != value.Minute)
                        {
                            // Only the clock time changes: hour and minute are taken from the new
                            // value, and seconds and milliseconds are set to 0. The activity keeps
                            // its calendar day, because the date part of SelectedTime is not used.
                            SelectedActivity.Date = HelperMethods.ChangeTime(SelectedActivity.Date, value.Hour, value.Minute, 0, 0);
                        }
                    }

                    // Refreshes the slot text so it shows the new time. CurrentActivities is
                    // rebuilt too, and its order can change because the list is sorted by time.
                    RefreshView();
                }
            }
        }
        private DateTime _selectedTime;

        /// <summary>
        /// The slot half of the selection, used together with SelectedDate. The CurrentActivities
        /// filter, the highlight flags and new activities all read it.
        /// </summary>
        public COVisitTimeCategories SelectedTimeCategory
        {
            get { return _selectedTimeCategory; }
            set
            {
                if (_selectedTimeCategory != value)
                {
                    _selectedTimeCategory = value;
                    RaisePropertyChanged("SelectedTimeCategory");
                    // Refreshes the list and highlights for the new slot. The selected activity is
                    // left unchanged here; the Select commands follow this with
                    // SetDefaultActivity.
                    RefreshView();
                }
            }
        }
        private COVisitTimeCategories _selectedTimeCategory;

        public COVisitActivity SelectedActivity
        {
            get { return _selectedActivity; }
            set
            {
                // Compared by reference, so assigning the same object again raises nothing and
                // does not refresh.
                if (_selectedActivity != value)
                {
                    _selectedActivity = value;
                    // Raises every property that is derived from the activity, so the type,
                    // meeting type and no-arrangements controls rebind together with the
                    // selection.
                    RaisePropertyChanged("SelectedActivity");
                    RaisePropertyChanged("IsActivitySelected");
                    RaisePropertyChanged("SelectedActivityTypeIndex");
                    RaisePropertyChanged("SelectedActivityType");
                    RaisePropertyChanged("SelectedActivityMeetingType");
                    RaisePropertyChanged("SelectedPeriodNoArrangements");

                    // A null activity leaves SelectedTime unchanged, so the time editor keeps its
                    // last value until another activity is picked.
                    if (value != null) { SelectedTime = value.Date; }

                    // The refresh runs after SelectedTime is set, so the slot text and list
                    // already reflect the newly selected activity's time.
                    RefreshView();

                }
            }
        }
        private COVisitActivity _selectedActivity;      

        /// <summary>
        /// Activities for the selected event, day and slot, earliest first. A new list is built on
        /// every read, so bound views see changes only after RefreshView raises CurrentActivities.
        /// </summary>
        public List<COVisitActivity> CurrentActivities
        {
            get 
            {
                return JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCOEvent?.ID
                                                                          && x.Date.Date == SelectedDate.Date
                                                                          && x.TimeCategory == SelectedTimeCategory)
                                                                  .OrderBy(x=> x.Date)
                                                                  .ToList(); 
            }
        }

        public bool IsActivitySelected { get { return SelectedActivity != null; } }

        /// <summary>
        /// True only when SelectedDate lies inside the same six-day window as DisplayDate, with
        /// both ends included. With a start on the 3rd, days 3 through 8 allow the check and the
        /// 9th does not. This window is StartDate plus 5 days, while NewActivity checks against
        /// EndDate instead.
        /// </summary>
        public bool CanCheckNoArrangements
        {
            get
            {
                return SelectedCOEvent != null
                    && SelectedDate.Date >= SelectedCOEvent?.StartDate.Value.Date
                    && SelectedDate.Date <= SelectedCOEvent?.StartDate.Value.Date.AddDays(5);                   
            }
        }

        /// <summary>
        /// Exposes the activity type as its enum integer for an index-based selector. It returns 0
        /// when nothing is selected, so the selector and SelectedActivityType both fall back to
        /// enum value 0.
        /// </summary>
        public int SelectedActivityTypeIndex
        {
            get { return SelectedActivity != null ? (int)SelectedActivity.Type : 0; }
            set
            {
                // The value is cast straight to COVisitActivityTypes without a range check, so the
                // selector's item order must match the enum's numbering. GetActivitiesDisplay uses
                // the same integer to look up the type name.
                if (SelectedActivity != null && ((int)SelectedActivity.Type) != value)
                {
                    SelectedActivity.Type = (COVisitActivityTypes)value;
                    RaisePropertyChanged("SelectedActivityTypeIndex");
                    RaisePropertyChanged("SelectedActivityType");                   
                    // Refreshes the view because the slot texts print the type name, and show
                    // meetings differently from other types.
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Same pattern as SelectedActivityTypeIndex, but for COVisitMeetingTypes. The integer also
        /// indexes ProgramUI.COVisitMeetingTypes when a meeting is rendered in the grid, so both
        /// lists must follow the enum order.
        /// </summary>
        public int SelectedActivityMeetingType
        {
            get { return SelectedActivity != null ? (int)SelectedActivity.MeetingType : 0; }
            set
            {
                if (SelectedActivity != null && ((int)SelectedActivity.MeetingType) != value)
                {
                    SelectedActivity.MeetingType = (COVisitMeetingTypes)value;
                    RaisePropertyChanged("SelectedActivityMeetingType");  
                    RefreshView();
                }
            }
        }

        public bool SelectedPeriodNoArrangements
        {
            // Reads the activity's flag with == true. It is false when no activity is selected, so
            // the check box shows unchecked for an empty slot.
            get { return SelectedActivity != null && SelectedActivity.NoArrangements == true; }
            set
            {
                // The confirmation dialog opens on every set, before any other check, with this
                // view model as its DataContext.
                var wnd = new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this };
                var result = wnd.ShowDialog();

                // Only an explicit confirmation counts. Closing the dialog any other way gives
                // false or null and leaves the data untouched.
                if (result == true)
                {
                    // With an activity selected, work is done only if the flag actually changes.
                    // With no activity selected, the value is passed on as it is: true creates a
                    // no-arrangements entry for the slot, and false removes any such entries left
                    // there.
                    if (SelectedActivity != null && SelectedActivity.NoArrangements != value)
                    {
                        ProcessNoArrangements(value);
                    }
                    else if (SelectedActivity == null)
                    {
                        ProcessNoArrangements(value);
                    }

                    // The refresh runs only after confirmation. ProcessNoArrangements may already
                    // have raised the activity properties through the SelectedActivity setter.
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Derived from the index, so it is enum value 0 when no activity is selected.
        /// </summary>
        public COVisitActivityTypes SelectedActivityType { get { return (COVisitActivityTypes)SelectedActivityTypeIndex; } }

        /// <summary>
        /// DateTimeFormatInfo.DayNames starts at Sunday, so Monday is index 1 and Sunday is index
        /// 0. The names follow the congregation's culture, not the program's.
        /// </summary>
        public string Monday { get { return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(1); } }

        public string Tuesday { get { return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(2); } }

        public string Wednesday { get { return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(3); } }

        public string Thursday { get { return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(4); } }

        public string Friday { get { return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(5); } }

        public string Saturday { get { return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(6); } }

        /// <summary>
        /// Index 0 is Sunday in DayNames, which is why this property alone uses 0.
        /// </summary>
        public string Sunday { get { return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(0); } }

        /// <summary>
        /// The person chosen in a picker to be added as a CO partner. It is kept apart from
        /// SelectedCOPartnerID, which names an entry to remove from the activity's existing list.
        /// </summary>
        public Person SelectedCOPartner
        {
            get { return _selectedCOPartner; }
            set
            {
                if (_selectedCOPartner != value)
                {
                    _selectedCOPartner = value;
                    RaisePropertyChanged("SelectedCOPartner");
                }
            }
        }
        private Person _selectedCOPartner;

        /// <summary>
        /// ID of an entry picked in the activity's partner list, with 0 meaning none.
        /// RemoveCOPartner sets it back to 0 after removing that entry.
        /// </summary>
        public int SelectedCOPartnerID
        {
            get { return _selectedCOPartnerID; }
            set
            {
                if (_selectedCOPartnerID != value)
                {
                    _selectedCOPartnerID = value;
                    RaisePropertyChanged("SelectedCOPartnerID");
                }
            }
        }
        private int _selectedCOPartnerID;

        /// <summary>
        /// The person chosen to be added to the activity's second partner list. It works like
        /// SelectedCOPartner and is used only by AddCOWifePartner.
        /// </summary>
        public Person SelectedCOWifePartner
        {
            get { return _selectedCOWifePartner; }
            set
            {
                if (_selectedCOWifePartner != value)
                {
                    _selectedCOWifePartner = value;
                    RaisePropertyChanged("SelectedCOWifePartner");
                }
            }
        }
        private Person _selectedCOWifePartner;

        /// <summary>
        /// The entry picked for removal from the second partner list, with 0 meaning none.
        /// RemoveCOWifePartner sets it back to 0.
        /// </summary>
        public int SelectedCOWifePartnerID
        {
            get { return _selectedCOWifePartnerID; }
            set
            {
                if (_selectedCOWifePartnerID != value)
                {
                    _selectedCOWifePartnerID = value;
                    RaisePropertyChanged("SelectedCOWifePartnerID");
                }
            }
        }
        private int _selectedCOWifePartnerID;

        #region Properties - Public [Week Displays]

        /// <summary>
        /// Each slot text passes the event start date plus a day offset to GetActivitiesDisplay: 0
        /// for the Tuesday texts, up to 5 for the Sunday texts. The texts are computed on every
        /// read and raise no change notification of their own; UpdateWeekDisplay raises all thirty.
        /// </summary>
        public string TuesdayMorning
        {
            get 
            {
                if (SelectedCOEvent == null) { return ""; }
                // Offset 0, so the Tuesday column is the start date itself, whatever weekday that
                // date is.
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date, COVisitTimeCategories.Morning);
            }
        }

        public string TuesdayLunch
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date, COVisitTimeCategories.Lunch);
            }
        }

        public string TuesdayAfternoon
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date, COVisitTimeCategories.Afternoon);
            }
        }
        public string TuesdayEveningMeal
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date, COVisitTimeCategories.EveningMeal);
            }
        }

        public string TuesdayEvening
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date, COVisitTimeCategories.Evening);
            }
        }

        /// <summary>
        /// The highlight flags test SelectedDate's real weekday and the slot, while the slot texts
        /// use offsets from the start date. The two agree when the event starts on a Tuesday. A
        /// SelectedDate outside the event week still lights up the slot for its weekday.
        /// </summary>
        public bool TuesdayMorningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Tuesday && SelectedTimeCategory == COVisitTimeCategories.Morning; } }

        public bool TuesdayLunchSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Tuesday && SelectedTimeCategory == COVisitTimeCategories.Lunch; } }

        public bool TuesdayAfternoonSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Tuesday && SelectedTimeCategory == COVisitTimeCategories.Afternoon; } }

        public bool TuesdayEveningMealSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Tuesday && SelectedTimeCategory == COVisitTimeCategories.EveningMeal; } }

        public bool TuesdayEveningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Tuesday && SelectedTimeCategory == COVisitTimeCategories.Evening; } }


        public string WednesdayMorning
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                // Offset 1: the day after the start date.
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(1), COVisitTimeCategories.Morning);
            }
        }

        public string WednesdayLunch
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(1), COVisitTimeCategories.Lunch);
            }
        }

        public string WednesdayAfternoon
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(1), COVisitTimeCategories.Afternoon);
            }
        }
        public string WednesdayEveningMeal
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(1), COVisitTimeCategories.EveningMeal);
            }
        }

        public string WednesdayEvening
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(1), COVisitTimeCategories.Evening);
            }
        }

        /// <summary>
        /// Same weekday-and-slot test as the Tuesday flags, for Wednesday.
        /// </summary>
        public bool WednesdayMorningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Wednesday && SelectedTimeCategory == COVisitTimeCategories.Morning; } }

        public bool WednesdayLunchSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Wednesday && SelectedTimeCategory == COVisitTimeCategories.Lunch; } }

        public bool WednesdayAfternoonSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Wednesday && SelectedTimeCategory == COVisitTimeCategories.Afternoon; } }

        public bool WednesdayEveningMealSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Wednesday && SelectedTimeCategory == COVisitTimeCategories.EveningMeal; } }

        public bool WednesdayEveningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Wednesday && SelectedTimeCategory == COVisitTimeCategories.Evening; } }



        public string ThursdayMorning
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                // Offset 2: two days after the start date.
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(2), COVisitTimeCategories.Morning);
            }
        }

        public string ThursdayLunch
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(2), COVisitTimeCategories.Lunch);
            }
        }

        public string ThursdayAfternoon
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(2), COVisitTimeCategories.Afternoon);
            }
        }
        public string ThursdayEveningMeal
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(2), COVisitTimeCategories.EveningMeal);
            }
        }

        public string ThursdayEvening
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(2), COVisitTimeCategories.Evening);
            }
        }

        /// <summary>
        /// Weekday-and-slot test for Thursday.
        /// </summary>
        public bool ThursdayMorningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Thursday && SelectedTimeCategory == COVisitTimeCategories.Morning; } }

        public bool ThursdayLunchSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Thursday && SelectedTimeCategory == COVisitTimeCategories.Lunch; } }

        public bool ThursdayAfternoonSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Thursday && SelectedTimeCategory == COVisitTimeCategories.Afternoon; } }

        public bool ThursdayEveningMealSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Thursday && SelectedTimeCategory == COVisitTimeCategories.EveningMeal; } }

        public bool ThursdayEveningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Thursday && SelectedTimeCategory == COVisitTimeCategories.Evening; } }



        public string FridayMorning
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                // Offset 3: three days after the start date.
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(3), COVisitTimeCategories.Morning);
            }
        }

        public string FridayLunch
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(3), COVisitTimeCategories.Lunch);
            }
        }

        public string FridayAfternoon
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(3), COVisitTimeCategories.Afternoon);
            }
        }
        public string FridayEveningMeal
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(3), COVisitTimeCategories.EveningMeal);
            }
        }

        public string FridayEvening
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(3), COVisitTimeCategories.Evening);
            }
        }

        /// <summary>
        /// Weekday-and-slot test for Friday.
        /// </summary>
        public bool FridayMorningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Friday && SelectedTimeCategory == COVisitTimeCategories.Morning; } }

        public bool FridayLunchSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Friday && SelectedTimeCategory == COVisitTimeCategories.Lunch; } }

        public bool FridayAfternoonSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Friday && SelectedTimeCategory == COVisitTimeCategories.Afternoon; } }

        public bool FridayEveningMealSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Friday && SelectedTimeCategory == COVisitTimeCategories.EveningMeal; } }

        public bool FridayEveningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Friday && SelectedTimeCategory == COVisitTimeCategories.Evening; } }


        public string SaturdayMorning
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                // Offset 4: four days after the start date.
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(4), COVisitTimeCategories.Morning);
            }
        }

        public string SaturdayLunch
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(4), COVisitTimeCategories.Lunch);
            }
        }

        public string SaturdayAfternoon
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(4), COVisitTimeCategories.Afternoon);
            }
        }

        public string SaturdayEveningMeal
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(4), COVisitTimeCategories.EveningMeal);
            }
        }
        public string SaturdayEvening
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(4), COVisitTimeCategories.Evening);
            }
        }

        /// <summary>
        /// Weekday-and-slot test for Saturday.
        /// </summary>
        public bool SaturdayMorningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Saturday && SelectedTimeCategory == COVisitTimeCategories.Morning; } }

        public bool SaturdayLunchSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Saturday && SelectedTimeCategory == COVisitTimeCategories.Lunch; } }

        public bool SaturdayAfternoonSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Saturday && SelectedTimeCategory == COVisitTimeCategories.Afternoon; } }

        public bool SaturdayEveningMealSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Saturday && SelectedTimeCategory == COVisitTimeCategories.EveningMeal; } }

        public bool SaturdayEveningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Saturday && SelectedTimeCategory == COVisitTimeCategories.Evening; } }


        public string SundayMorning
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                // Offset 5, the last day. This is the same day that closes the DisplayDate range
                // and the CanCheckNoArrangements window.
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(5), COVisitTimeCategories.Morning);
            }
        }

        public string SundayLunch
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(5), COVisitTimeCategories.Lunch);
            }
        }

        public string SundayAfternoon
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(5), COVisitTimeCategories.Afternoon);
            }
        }
        public string SundayEveningMeal
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(5), COVisitTimeCategories.EveningMeal);
            }
        }

        public string SundayEvening
        {
            get
            {
                if (SelectedCOEvent == null) { return ""; }
                return GetActivitiesDisplay(SelectedCOEvent.StartDate.Value.Date.AddDays(5), COVisitTimeCategories.Evening);
            }
        }

        /// <summary>
        /// Weekday-and-slot test for Sunday, the last column of the grid.
        /// </summary>
        public bool SundayMorningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Sunday && SelectedTimeCategory == COVisitTimeCategories.Morning; } }

        public bool SundayLunchSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Sunday && SelectedTimeCategory == COVisitTimeCategories.Lunch; } }

        public bool SundayAfternoonSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Sunday && SelectedTimeCategory == COVisitTimeCategories.Afternoon; } }

        public bool SundayEveningMealSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Sunday && SelectedTimeCategory == COVisitTimeCategories.EveningMeal; } }

        public bool SundayEveningSelected { get { return SelectedDate.DayOfWeek == DayOfWeek.Sunday && SelectedTimeCategory == COVisitTimeCategories.Evening; } }

        #endregion

        #endregion

        #region COMMAND - ICommand Properties

        /// <summary>
        /// A new RelayCommand is built on every read of this property. Its CanExecute check reads
        /// the current selection each time it is asked.
        /// </summary>
        public ICommand NewActivity { get { return new RelayCommand(NewActivityExecute, CanNewActivityExecute); } }
        private bool CanNewActivityExecute()
        {
            // Needs both a start and an end date, with SelectedDate inside StartDate..EndDate by
            // calendar day. An event with no EndDate blocks new activities entirely.
            return SelectedCOEvent != null
                && SelectedCOEvent.StartDate.HasValue
                && SelectedCOEvent.EndDate.HasValue
                && SelectedDate.Date >= SelectedCOEvent.StartDate.Value.Date
                && SelectedDate.Date <= SelectedCOEvent.EndDate.Value.Date;
        }
        private void NewActivityExecute()
        {
            // The new activity gets the next free ID from the data object and belongs to the
            // selected event and slot.
            var newActivity = new COVisitActivity()
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                TimeCategory = SelectedTimeCategory,
                EventID = SelectedCOEvent.ID,
            };

            // The time comes from the slot's default: Lunch on the 5th gives 12:30 on the 5th.
            newActivity.Date = GetDefaultDateTime(SelectedDate, SelectedTimeCategory);

            // Lunch and evening meal start as Meal, and Evening starts as Meeting. Morning and
            // afternoon keep whatever default value the Type property has.
            if (SelectedTimeCategory == COVisitTimeCategories.Lunch || SelectedTimeCategory == COVisitTimeCategories.EveningMeal)
            {
                newActivity.Type = COVisitActivityTypes.Meal;
            }
            else if (SelectedTimeCategory == COVisitTimeCategories.Evening)
            {
                newActivity.Type = COVisitActivityTypes.Meeting;
            }

            // The activity is stored before it is selected, so CurrentActivities and the slot text
            // already contain it when the SelectedActivity setter refreshes the view.
            JWSchedulerDataObject.AddUpdateCOVisitActivity(newActivity, false);
            // Selecting it also copies its default time into SelectedTime, so the time editor
            // shows the new activity's time.
            SelectedActivity = newActivity;

            RefreshView();
        }

        public ICommand DeleteActivity { get { return new RelayCommand(DeleteActivityExecute, CanDeleteActivityExecute); } }
        private bool CanDeleteActivityExecute()
        {
            // Both an event and an activity are required before the delete can run.
            return SelectedCOEvent != null
                && SelectedActivity != null;
        }
        private void DeleteActivityExecute()
        {
            // Deleting asks for confirmation first, with this view model as the dialog's
            // DataContext.
            var wnd = new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this };
            var result = wnd.ShowDialog();

            if (result == true)
            {
                // Removed by ID from the shared list. SelectedActivity itself is not reassigned
                // here.
                JWSchedulerDataObject.DeleteCOVisitActivity(SelectedActivity.ID);
            }

            // Runs even when the dialog is cancelled; nothing changed in that case, so the refresh
            // only re-reads the same data.
            RefreshView();
        }

        public ICommand ClearActivity { get { return new RelayCommand(ClearActivityExecute, CanClearActivityExecute); } }
        private bool CanClearActivityExecute()
        {
            return SelectedActivity != null;
        }
        private void ClearActivityExecute()
        {
            // Asks for confirmation before clearing the selected activity's assignments.
            var wnd = new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this };
            var result = wnd.ShowDialog();

            if (result == true)
            {
                // Clears the publisher, both partner lists, the location and the notes. Type,
                // time, slot and the NoArrangements flag stay, and the activity remains in the
                // list.
                SelectedActivity.PublisherID = 0;
                SelectedActivity.COPartnersIDs.Clear();
                SelectedActivity.COWifePartnersIDs.Clear();
                SelectedActivity.LocationID = 0;
                SelectedActivity.Notes = "";
            }

            RefreshView();
        }

        public ICommand AddCOPartner { get { return new RelayCommand(AddCOPartnerExecute, CanAddCOPartnerExecute); } }
        private bool CanAddCOPartnerExecute()
        {
            // Needs both a target activity and a person picked for adding.
            return SelectedActivity != null && SelectedCOPartner != null;
        }
        private void AddCOPartnerExecute()
        {
            // Only the PersonID is passed. What happens with an ID that is already in the list is
            // up to COVisitActivity.AddCOPartnersID.
            SelectedActivity.AddCOPartnersID(SelectedCOPartner.PersonID);

            RefreshView();
        }

        public ICommand RemoveCOPartner { get { return new RelayCommand(RemoveCOPartnerExecute, CanRemoveCOPartnerExecute); } }
        private bool CanRemoveCOPartnerExecute()
        {
            return SelectedActivity != null && SelectedCOPartnerID > 0;
        }
        private void RemoveCOPartnerExecute()
        {
            // Removes by ID, the value picked from the activity's current partner list.
            SelectedActivity.RemoveCOPartnersID(SelectedCOPartnerID);

            // Reset to 0 so the same ID is not removed twice. It also makes
            // CanRemoveCOPartnerExecute false until another entry is picked.
            SelectedCOPartnerID = 0;
            RefreshView();
        }

        public ICommand AddCOWifePartner { get { return new RelayCommand(AddCOWifePartnerExecute, CanAddCOWifePartnerExecute); } }
        private bool CanAddCOWifePartnerExecute()
        {
            return SelectedActivity != null && SelectedCOWifePartner != null;
        }
        private void AddCOWifePartnerExecute()
        {
            // Same as AddCOPartner, but for the second partner list.
            SelectedActivity.AddCOWifePartnersID(SelectedCOWifePartner.PersonID);

            RefreshView();
        }

        public ICommand RemoveCOWifePartner { get { return new RelayCommand(RemoveCOWifePartnerExecute, CanRemoveCOWifePartnerExecute); } }
        private bool CanRemoveCOWifePartnerExecute()
        {
            return SelectedActivity != null && SelectedCOWifePartnerID > 0;
        }
        private void RemoveCOWifePartnerExecute()
        {
            // Removes by the ID picked from the activity's second partner list.
            SelectedActivity.RemoveCOWifePartnersID(SelectedCOWifePartnerID);

            // Reset to 0 so the remove command disables itself until another entry is picked.
            SelectedCOWifePartnerID = 0;
            RefreshView();
        }

        public ICommand ClearPublisher { get { return new RelayCommand(ClearPublisherExecute, CanClearPublisherExecute); } }
        private bool CanClearPublisherExecute()
        {
            // Needs only a selected activity. Clearing the publisher when none is set just writes
            // 0 again.
            return SelectedActivity != null;
        }
        private void ClearPublisherExecute()
        {
            // Asks for confirmation before removing the publisher.
            var wnd = new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this };
            var result = wnd.ShowDialog();

            if (result == true)
            {
                // Only the publisher is cleared; partners, location and notes stay. Note that
                // ClearActivity also resets this field.
                SelectedActivity.PublisherID = 0;
            }

            RefreshView();
        }

        /// <summary>
        /// The thirty Select commands share one pattern. Each is enabled whenever an event is
        /// selected, then sets the slot, sets the day as the start date plus that day's offset, and
        /// picks a default activity.
        /// </summary>
        public ICommand SelectTuesdayMorning { get { return new RelayCommand(SelectTuesdayMorningExecute, CanSelectTuesdayMorningExecute); } }
        private bool CanSelectTuesdayMorningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectTuesdayMorningExecute()
        {
            // The category is set before the date. Each setter refreshes on change, and
            // SetDefaultActivity must come last so its filter sees both new values.
            SelectedTimeCategory = COVisitTimeCategories.Morning;
            // The Tuesday commands use the start date as it is, time of day included. The filters
            // and the highlights ignore that time.
            SelectedDate = SelectedCOEvent.StartDate.Value;
            // Replaces the selected activity with the first one stored for the new slot, or with
            // null if the slot is empty.
            SetDefaultActivity();
        }

        public ICommand SelectTuesdayLunch { get { return new RelayCommand(SelectTuesdayLunchExecute, CanSelectTuesdayLunchExecute); } }
        private bool CanSelectTuesdayLunchExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectTuesdayLunchExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Lunch;
            SelectedDate = SelectedCOEvent.StartDate.Value;

            SetDefaultActivity();
        }

        public ICommand SelectTuesdayAfternoon { get { return new RelayCommand(SelectTuesdayAfternoonExecute, CanSelectTuesdayAfternoonExecute); } }
        private bool CanSelectTuesdayAfternoonExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectTuesdayAfternoonExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Afternoon;
            SelectedDate = SelectedCOEvent.StartDate.Value;
            SetDefaultActivity();
        }

        public ICommand SelectTuesdayEveningMeal { get { return new RelayCommand(SelectTuesdayEveningMealExecute, CanSelectTuesdayEveningMealExecute); } }
        private bool CanSelectTuesdayEveningMealExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectTuesdayEveningMealExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.EveningMeal;
            SelectedDate = SelectedCOEvent.StartDate.Value;
            SetDefaultActivity();
        }

        public ICommand SelectTuesdayEvening { get { return new RelayCommand(SelectTuesdayEveningExecute, CanSelectTuesdayEveningExecute); } }
        private bool CanSelectTuesdayEveningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectTuesdayEveningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Evening;
            SelectedDate = SelectedCOEvent.StartDate.Value;
            SetDefaultActivity();
        }

        public ICommand SelectWednesdayMorning { get { return new RelayCommand(SelectWednesdayMorningExecute, CanSelectWednesdayMorningExecute); } }
        private bool CanSelectWednesdayMorningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectWednesdayMorningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Morning;
            // Offset 1 from the start date. The other Wednesday commands below use the same offset
            // with a different slot.
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(1);
            SetDefaultActivity();
        }

        public ICommand SelectWednesdayLunch { get { return new RelayCommand(SelectWednesdayLunchExecute, CanSelectWednesdayLunchExecute); } }
        private bool CanSelectWednesdayLunchExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectWednesdayLunchExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Lunch;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(1);

            SetDefaultActivity();
        }

        public ICommand SelectWednesdayAfternoon { get { return new RelayCommand(SelectWednesdayAfternoonExecute, CanSelectWednesdayAfternoonExecute); } }
        private bool CanSelectWednesdayAfternoonExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectWednesdayAfternoonExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Afternoon;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(1);
            SetDefaultActivity();
        }

        public ICommand SelectWednesdayEveningMeal { get { return new RelayCommand(SelectWednesdayEveningMealExecute, CanSelectWednesdayEveningMealExecute); } }
        private bool CanSelectWednesdayEveningMealExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectWednesdayEveningMealExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.EveningMeal;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(1);
            SetDefaultActivity();
        }

        public ICommand SelectWednesdayEvening { get { return new RelayCommand(SelectWednesdayEveningExecute, CanSelectWednesdayEveningExecute); } }
        private bool CanSelectWednesdayEveningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectWednesdayEveningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Evening;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(1);
            SetDefaultActivity();
        }

        public ICommand SelectThursdayMorning { get { return new RelayCommand(SelectThursdayMorningExecute, CanSelectThursdayMorningExecute); } }
        private bool CanSelectThursdayMorningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectThursdayMorningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Morning;
            // Offset 2 from the start date for every Thursday command.
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(2);
            SetDefaultActivity();
        }

        public ICommand SelectThursdayLunch { get { return new RelayCommand(SelectThursdayLunchExecute, CanSelectThursdayLunchExecute); } }
        private bool CanSelectThursdayLunchExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectThursdayLunchExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Lunch;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(2);
            SetDefaultActivity();
        }

        public ICommand SelectThursdayAfternoon { get { return new RelayCommand(SelectThursdayAfternoonExecute, CanSelectThursdayAfternoonExecute); } }
        private bool CanSelectThursdayAfternoonExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectThursdayAfternoonExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Afternoon;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(2);
            SetDefaultActivity();
        }

        public ICommand SelectThursdayEveningMeal { get { return new RelayCommand(SelectThursdayEveningMealExecute, CanSelectThursdayEveningMealExecute); } }
        private bool CanSelectThursdayEveningMealExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectThursdayEveningMealExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.EveningMeal;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(2);
            SetDefaultActivity();
        }

        public ICommand SelectThursdayEvening { get { return new RelayCommand(SelectThursdayEveningExecute, CanSelectThursdayEveningExecute); } }
        private bool CanSelectThursdayEveningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectThursdayEveningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Evening;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(2);
            SetDefaultActivity();
        }

        public ICommand SelectFridayMorning { get { return new RelayCommand(SelectFridayMorningExecute, CanSelectFridayMorningExecute); } }
        private bool CanSelectFridayMorningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectFridayMorningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Morning;
            // Offset 3 from the start date for every Friday command.
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(3);
            SetDefaultActivity();
        }

        public ICommand SelectFridayLunch { get { return new RelayCommand(SelectFridayLunchExecute, CanSelectFridayLunchExecute); } }
        private bool CanSelectFridayLunchExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectFridayLunchExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Lunch;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(3);
            SetDefaultActivity();
        }

        public ICommand SelectFridayAfternoon { get { return new RelayCommand(SelectFridayAfternoonExecute, CanSelectFridayAfternoonExecute); } }
        private bool CanSelectFridayAfternoonExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectFridayAfternoonExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Afternoon;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(3);
            SetDefaultActivity();
        }

        public ICommand SelectFridayEveningMeal { get { return new RelayCommand(SelectFridayEveningMealExecute, CanSelectFridayEveningMealExecute); } }
        private bool CanSelectFridayEveningMealExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectFridayEveningMealExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.EveningMeal;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(3);
            SetDefaultActivity();
        }

        public ICommand SelectFridayEvening { get { return new RelayCommand(SelectFridayEveningExecute, CanSelectFridayEveningExecute); } }
        private bool CanSelectFridayEveningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectFridayEveningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Evening;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(3);
            SetDefaultActivity();
        }

        public ICommand SelectSaturdayMorning { get { return new RelayCommand(SelectSaturdayMorningExecute, CanSelectSaturdayMorningExecute); } }
        private bool CanSelectSaturdayMorningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSaturdayMorningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Morning;
            // Offset 4 from the start date for every Saturday command.
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(4);
            SetDefaultActivity();
        }

        public ICommand SelectSaturdayLunch { get { return new RelayCommand(SelectSaturdayLunchExecute, CanSelectSaturdayLunchExecute); } }
        private bool CanSelectSaturdayLunchExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSaturdayLunchExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Lunch;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(4);
            SetDefaultActivity();
        }

        public ICommand SelectSaturdayAfternoon { get { return new RelayCommand(SelectSaturdayAfternoonExecute, CanSelectSaturdayAfternoonExecute); } }
        private bool CanSelectSaturdayAfternoonExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSaturdayAfternoonExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Afternoon;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(4);
            SetDefaultActivity();
        }

        public ICommand SelectSaturdayEveningMeal { get { return new RelayCommand(SelectSaturdayEveningMealExecute, CanSelectSaturdayEveningMealExecute); } }
        private bool CanSelectSaturdayEveningMealExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSaturdayEveningMealExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.EveningMeal;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(4);
            SetDefaultActivity();
        }

        public ICommand SelectSaturdayEvening { get { return new RelayCommand(SelectSaturdayEveningExecute, CanSelectSaturdayEveningExecute); } }
        private bool CanSelectSaturdayEveningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSaturdayEveningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Evening;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(4);
            SetDefaultActivity();
        }

        public ICommand SelectSundayMorning { get { return new RelayCommand(SelectSundayMorningExecute, CanSelectSundayMorningExecute); } }
        private bool CanSelectSundayMorningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSundayMorningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Morning;
            // Offset 5 from the start date for every Sunday command, the last day of the grid.
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(5);
            SetDefaultActivity();
        }

        public ICommand SelectSundayLunch { get { return new RelayCommand(SelectSundayLunchExecute, CanSelectSundayLunchExecute); } }
        private bool CanSelectSundayLunchExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSundayLunchExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Lunch;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(5);
            SetDefaultActivity();
        }

        public ICommand SelectSundayAfternoon { get { return new RelayCommand(SelectSundayAfternoonExecute, CanSelectSundayAfternoonExecute); } }
        private bool CanSelectSundayAfternoonExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSundayAfternoonExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Afternoon;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(5);
            SetDefaultActivity();
        }

        public ICommand SelectSundayEveningMeal { get { return new RelayCommand(SelectSundayEveningMealExecute, CanSelectSundayEveningMealExecute); } }
        private bool CanSelectSundayEveningMealExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSundayEveningMealExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.EveningMeal;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(5);
            SetDefaultActivity();
        }

        public ICommand SelectSundayEvening { get { return new RelayCommand(SelectSundayEveningExecute, CanSelectSundayEveningExecute); } }
        private bool CanSelectSundayEveningExecute()
        {
            return SelectedCOEvent != null;
        }
        private void SelectSundayEveningExecute()
        {
            SelectedTimeCategory = COVisitTimeCategories.Evening;
            SelectedDate = SelectedCOEvent.StartDate.Value.AddDays(5);
            // Like every Select command, this replaces the selected activity; any edit in progress
            // on the previous activity has already been written to that object.
            SetDefaultActivity();
        }


        #endregion


        #region Location

        /// <summary>
        /// The location currently picked in the locations window. Compared by reference, so
        /// assigning the same object raises nothing.
        /// </summary>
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
        private FieldServiceLocation _selectedLocation;

        /// <summary>
        /// Locations whose ID is 0 or less count as not editable, so they cannot be deleted from
        /// here.
        /// </summary>
        public bool IsEditableLocationSelected { get { return SelectedLocation != null && SelectedLocation.ID > 0; } }

        #endregion

        #region Location COMMANDS

        public ICommand OpenLocations { get { return new RelayCommand(OpenLocationsExecute, CanOpenLocationsExecute); } }
        private bool CanOpenLocationsExecute()
        {
            // Blocked while the program is in Viewing status, or when the user lacks Edit access
            // to the field-service schedule.
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Viewing
                && JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
        }
        private void OpenLocationsExecute()
        {
            // The locations window binds to this same view model, so it shares SelectedLocation
            // and the location commands with the grid.
            var wnd = new JW_Scheduler.Views.ScheduleViews.LocationsView() { Owner = Application.Current.MainWindow, DataContext = this };
            wnd.ShowDialog();
        }

        public ICommand NewLocation { get { return new RelayCommand(NewLocationExecute, CanNewLocationExecute); } }
        private bool CanNewLocationExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Viewing
                && JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
        }
        private void NewLocationExecute()
        {
            // A new location gets the next free ID, and a placeholder name made from the localized
            // word for name in angle brackets.
            SelectedLocation = new FieldServiceLocation()
            {
                ID = JWSchedulerDataObject.FieldServiceLocationsNextID(),
                Name = "<" + JWSchedulerDataObject.ProgramUI.Name + ">",
            };

            // Stored right away, so the new location exists in the data even if the user never
            // renames it.
            JWSchedulerDataObject.AddUpdateFieldServiceLocation(SelectedLocation, false);
        }

        public ICommand DeleteLocation { get { return new RelayCommand(DeleteLocationExecute, CanDeleteLocationExecute); } }
        private bool CanDeleteLocationExecute()
        {
            // Requires an editable selection as well as the same status and access checks as the
            // other location commands.
            return IsEditableLocationSelected
                && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Viewing
                && JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
        }
        private void DeleteLocationExecute()
        {
            // A permanent-delete warning is shown instead of the plain are-you-sure dialog used
            // for activities.
            var wnd = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            { Owner = Application.Current.MainWindow, DataContext = this };

            if(wnd.ShowDialog() == true)
            {
                // Deletes by ID from the shared data. Activities that still hold this LocationID
                // are not changed here.
                JWSchedulerDataObject.DeleteFieldServiceLocation(SelectedLocation.ID);
                // Clearing the selection makes IsEditableLocationSelected false, so the delete
                // command disables itself.
                SelectedLocation = null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Picks the first event in list order, not the earliest one, that has a start date no more
        /// than 7 days in the past, is of the circuit-overseer type and belongs to the selected
        /// language group. If today is the 10th, any start on or after the 3rd qualifies. When
        /// nothing matches, SelectedCOEvent becomes null and every slot text turns empty.
        /// </summary>
        public void SetCOEvent()
        {
            SelectedCOEvent = JWSchedulerDataObject.CongregationEventsList
                                                   .FirstOrDefault(x => x.StartDate.HasValue
                                                                        && x.StartDate.Value.Date >= DateTime.Now.AddDays(-7).Date
                                                                        && x.Type == EventTypes.CircuitOverseer
                                                                        && x.LanguageGroupID == SelectedLanguageGroup?.ID);

            // The view is refreshed before the selection is cleared. Clearing raises the activity
            // properties, and refreshes again if an activity had been selected.
            RefreshView();
            SelectedActivity = null;
        }

        /// <summary>
        /// Takes the first matching activity in list order, which is not always the earliest by
        /// time. An empty slot gives null, so the editor clears.
        /// </summary>
        private void SetDefaultActivity()
        {
            SelectedActivity = JWSchedulerDataObject.COVisitActivitiesList
                                                   .FirstOrDefault(x => x.EventID == SelectedCOEvent?.ID
                                                                         && x.Date.Date == SelectedDate.Date
                                                                         && x.TimeCategory == SelectedTimeCategory);
        }

        private void ProcessNoArrangements(bool noArrangements)
        {
            // Without an event nothing happens, because the new entry would need its event ID.
            if (SelectedCOEvent != null)
            {
                if (noArrangements)
                {                   
                    // The new marker is created and selected before the old entries go. It is not
                    // yet in the list, so the delete loop below cannot remove it.
                    SelectedActivity = new COVisitActivity()
                    {
                        ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                        EventID = SelectedCOEvent.ID,
                        TimeCategory = SelectedTimeCategory,
                        Type = COVisitActivityTypes.None,
                        NoArrangements = true,
                        Date = GetDefaultDateTime(SelectedDate, SelectedTimeCategory),
                    };

                    //All other COVisitActivities deleted, except current
                    foreach (var item in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCOEvent.ID
                                                                                            && x.Date.Date == SelectedDate.Date
                                                                                            && x.TimeCategory == SelectedTimeCategory)
                                                                                            .ToList())
                    {
                        // ToList takes a snapshot, so deleting from COVisitActivitiesList inside
                        // the loop does not change the sequence being enumerated.
                        JWSchedulerDataObject.DeleteCOVisitActivity(item.ID);
                    }

                    // Added last, which leaves the slot with exactly one activity: the marker, of
                    // type None, at the slot's default time.
                    JWSchedulerDataObject.AddUpdateCOVisitActivity(SelectedActivity, false);
                }
                else
                {
                    // The selection is cleared first, so the editor does not show an entry that is
                    // about to be deleted. Ordinary activities in the slot are kept.
                    SelectedActivity = null;

                    //Only the No Arrangement Section is deleted
                    foreach (var item in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCOEvent.ID
                                                                                              && x.Date.Date == SelectedDate.Date 
                                                                                              && x.TimeCategory == SelectedTimeCategory
                                                                                              && x.NoArrangements == true)
                                                                                              .ToList())
                    {
                        // Deletes by ID from a snapshot, like the loop above, but only entries
                        // marked NoArrangements.
                        JWSchedulerDataObject.DeleteCOVisitActivity(item.ID);
                    }

                }
            }
        }

        /// <summary>
        /// The single refresh point for everything computed from the event, day, slot or activity
        /// data. Anything newly derived from those must be raised here or it goes stale.
        /// </summary>
        private void RefreshView()
        {
            RaisePropertyChanged("CanCheckNoArrangements");
            RaisePropertyChanged("DisplayDate");
            RaisePropertyChanged("CurrentActivities");
            
            // The highlight flags are raised before the slot texts. The two groups do not depend
            // on each other, so their order here is not significant.
            UpdateSelectedFieldServiceMeetingData();
            UpdateWeekDisplay();
        }

        /// <summary>
        /// Builds the text of one grid cell from the activities of the selected event on the given
        /// day and slot.
        /// </summary>
        private string GetActivitiesDisplay(DateTime date, COVisitTimeCategories timeCategory)
        {
            var retDisplay = "";

            // Sorted by time, so the cell lists activities from earliest to latest.
            var queryActivities = JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCOEvent?.ID
                                                                        && x.Date.Date == date.Date
                                                                        && x.TimeCategory == timeCategory)
                                                                .OrderBy(x => x.Date)
                                                                .ToList();
            foreach (var activity in queryActivities)
            {
                // A no-arrangements entry shows only the localized phrase, with no time or
                // details.
                if (activity.NoArrangements)
                {
                    retDisplay += JWSchedulerDataObject.ProgramUI.NoArrangements + Environment.NewLine;
                }
                else
                {
                    // The time is formatted with the user's TimeFormat setting, plus one space.
                    // The non-meeting branch adds another space, so there are two spaces before
                    // the type name.
                    var timeDisplay = activity.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat) + " ";
                    // The type name is looked up by the enum's integer value. An index beyond the
                    // list gives null, which concatenates as an empty string.
                    var typeDisplay = JWSchedulerDataObject.ProgramUI.COVisitActivitiesList.ElementAtOrDefault((int)activity.Type);

                    // Meetings show the time on its own line, and on the next line the
                    // meeting-type name instead of the activity-type name.
                    if(activity.Type == COVisitActivityTypes.Meeting)
                    {
                        retDisplay += timeDisplay + Environment.NewLine
                                    + JWSchedulerDataObject.ProgramUI.COVisitMeetingTypes.ElementAtOrDefault((int)activity.MeetingType) + Environment.NewLine;
                    }
                    else
                    {
                        retDisplay += timeDisplay + " " + typeDisplay + Environment.NewLine;
                    }

                    // At most one detail line is added, chosen in this order: the location name;
                    // else, for shepherding, the first CO partner; else the publisher. An activity
                    // with a location never shows its publisher.
                    if (activity.LocationID != 0)
                    {
                        retDisplay += JWSchedulerDataObject.GetLocationName(activity.LocationID, false) + Environment.NewLine;
                    }
                    else if (activity.Type == COVisitActivityTypes.Shepherding 
                        && activity.COPartnersIDs.Count > 0)
                    {
                        // Only the first partner is shown, even when the activity lists several.
                        retDisplay += JWSchedulerDataObject.GetPersonName(activity.COPartnersIDs.FirstOrDefault(), NameFormats.DisplayName, "", false) + Environment.NewLine;
                    }
                    else if (activity.PublisherID != 0)
                    {
                        retDisplay += JWSchedulerDataObject.GetPersonName(activity.PublisherID, NameFormats.DisplayName, "", false) + Environment.NewLine;
                    }
                }

                // A blank line separates activities but does not follow the last one, found by
                // reference comparison with the last list item. Two activities give the first
                // one's lines, one empty line, then the second one's lines ending in a single
                // newline.
                if (activity != queryActivities.Last()) { retDisplay += Environment.NewLine; }
            }

            // An empty string when the slot has no activities.
            return retDisplay;
        }

        private DateTime GetDefaultDateTime(DateTime date, COVisitTimeCategories timeCategory)
        {
            // Morning, and any category not listed below, gets 09:30. Only the year, month and day
            // of the input are kept, and the result has 0 seconds.
            var retDefault = new DateTime(date.Year, date.Month, date.Day, 9, 30, 0); //Morning 

            // Lunch gets 12:30, afternoon 13:30, evening meal 17:30 and evening 19:30, all on the
            // same day.
            if (timeCategory == COVisitTimeCategories.Lunch)
            {
                retDefault = new DateTime(date.Year, date.Month, date.Day, 12, 30, 0);
            }
            else if (timeCategory == COVisitTimeCategories.Afternoon)
            {
                retDefault = new DateTime(date.Year, date.Month, date.Day, 13, 30, 0);
            }
            else if (timeCategory == COVisitTimeCategories.EveningMeal)
            {
                retDefault = new DateTime(date.Year, date.Month, date.Day, 17, 30, 0);
            }
            else if (timeCategory == COVisitTimeCategories.Evening)
            {
                retDefault = new DateTime(date.Year, date.Month, date.Day, 19, 30, 0);
            }
            
            return retDefault;
        }

        private void UpdateSelectedFieldServiceMeetingData()
        {
            // RaisePropertyChanged takes plain strings, so these names must match the flag
            // properties exactly. Renaming a property without updating its string here leaves that
            // highlight stale.
            RaisePropertyChanged("TuesdayLunchSelected");
            RaisePropertyChanged("TuesdayMorningSelected");
            RaisePropertyChanged("TuesdayAfternoonSelected");
            RaisePropertyChanged("TuesdayEveningMealSelected");
            RaisePropertyChanged("TuesdayEveningSelected");

            RaisePropertyChanged("WednesdayLunchSelected");
            RaisePropertyChanged("WednesdayMorningSelected");
            RaisePropertyChanged("WednesdayAfternoonSelected");
            RaisePropertyChanged("WednesdayEveningMealSelected");
            RaisePropertyChanged("WednesdayEveningSelected");

            RaisePropertyChanged("ThursdayLunchSelected");
            RaisePropertyChanged("ThursdayMorningSelected");
            RaisePropertyChanged("ThursdayAfternoonSelected");
            RaisePropertyChanged("ThursdayEveningMealSelected");
            RaisePropertyChanged("ThursdayEveningSelected");

            RaisePropertyChanged("FridayLunchSelected");
            RaisePropertyChanged("FridayMorningSelected");
            RaisePropertyChanged("FridayAfternoonSelected");
            RaisePropertyChanged("FridayEveningMealSelected");
            RaisePropertyChanged("FridayEveningSelected");

            RaisePropertyChanged("SaturdayLunchSelected");
            RaisePropertyChanged("SaturdayMorningSelected");
            RaisePropertyChanged("SaturdayAfternoonSelected");
            RaisePropertyChanged("SaturdayEveningMealSelected");
            RaisePropertyChanged("SaturdayEveningSelected");

            RaisePropertyChanged("SundayLunchSelected");
            RaisePropertyChanged("SundayMorningSelected");
            RaisePropertyChanged("SundayAfternoonSelected");
            RaisePropertyChanged("SundayEveningMealSelected");
            RaisePropertyChanged("SundayEveningSelected");
        }

        private void UpdateWeekDisplay()
        {

            // Thirty slot texts, with the same rule that names must match exactly. Each raise lets
            // a bound view re-read its text, which runs GetActivitiesDisplay and its query over
            // the whole activity list.
            RaisePropertyChanged("TuesdayLunch");
            RaisePropertyChanged("TuesdayMorning");
            RaisePropertyChanged("TuesdayAfternoon");
            RaisePropertyChanged("TuesdayEveningMeal");
            RaisePropertyChanged("TuesdayEvening");

            RaisePropertyChanged("WednesdayLunch");
            RaisePropertyChanged("WednesdayMorning");
            RaisePropertyChanged("WednesdayAfternoon");
            RaisePropertyChanged("WednesdayEveningMeal");
            RaisePropertyChanged("WednesdayEvening");

            RaisePropertyChanged("ThursdayLunch");
            RaisePropertyChanged("ThursdayMorning");
            RaisePropertyChanged("ThursdayAfternoon");
            RaisePropertyChanged("ThursdayEveningMeal");
            RaisePropertyChanged("ThursdayEvening");

            RaisePropertyChanged("FridayLunch");
            RaisePropertyChanged("FridayMorning");
            RaisePropertyChanged("FridayAfternoon");
            RaisePropertyChanged("FridayEveningMeal");
            RaisePropertyChanged("FridayEvening");

            RaisePropertyChanged("SaturdayLunch");
            RaisePropertyChanged("SaturdayMorning");
            RaisePropertyChanged("SaturdayAfternoon");
            RaisePropertyChanged("SaturdayEveningMeal");
            RaisePropertyChanged("SaturdayEvening");

            RaisePropertyChanged("SundayLunch");
            RaisePropertyChanged("SundayMorning");
            RaisePropertyChanged("SundayAfternoon");
            RaisePropertyChanged("SundayEveningMeal");
            RaisePropertyChanged("SundayEvening");
        }

        #endregion
    }
}
