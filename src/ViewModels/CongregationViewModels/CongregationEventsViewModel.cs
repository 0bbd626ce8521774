/*
 * Lets the user browse and edit congregation events for one language group at a time. Picking a
 * language group clears the event selection. Picking an event copies its type, date and time state
 * into UI flags, and changing those flags writes back to the event, clearing end dates, times or
 * group IDs. The ValidateDates command runs CheckCODates and then CheckEndDate: circuit overseer
 * visits are pinned to a Tuesday-to-Sunday span with their activities moved to match, and other
 * end dates must fall within 60 days of the start. New and delete commands require an online
 * program and edit access.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    internal class CongregationEventsViewModel : ObservableObject
    {
        public CongregationEventsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Computed from the current clock on every read, so the limit moves forward with time and
        /// is never cached.
        /// </summary>
        public DateTime CongregationEventMaximumStartDate => DateTime.Now.AddMonths(18);

        private int _selectedLanguageGroupIndex;
        /// <summary>
        /// A change raises notifications for every property derived from the index, then clears the
        /// selected event because it belongs to the previous group's list; that assignment runs the
        /// event setter's own chain.
        /// </summary>
        public int SelectedLanguageGroupIndex
        {
            get { return _selectedLanguageGroupIndex; }
            set
            {
                if (_selectedLanguageGroupIndex != value)
                {
                    _selectedLanguageGroupIndex = value;
                    RaisePropertyChanged(nameof(SelectedLanguageGroupIndex));
                    RaisePropertyChanged(nameof(SelectedLanguageGroup));
                    RaisePropertyChanged(nameof(IsLanguageGroupSelected));
                    RaisePropertyChanged(nameof(CongregationEventsOrdered));
                    SelectedCongregationEvent = null;
                }
            }
        }

        /// <summary>
        /// ElementAtOrDefault returns null for an index outside the list, such as -1, so every
        /// dependent property uses null-conditional access.
        /// </summary>
        public OtherGroup SelectedLanguageGroup => JWSchedulerDataObject.LanguageGroupsAnyMeeting.ElementAtOrDefault(SelectedLanguageGroupIndex);
        /// <summary>
        /// With no group, the lifted comparison null &gt; 0 is false, so this is false rather than
        /// throwing.
        /// </summary>
        public bool IsLanguageGroupSelected => SelectedLanguageGroup?.ID > 0;

        /// <summary>
        /// Events whose LanguageGroupID equals the selected group's ID, or -2 with no group, sorted
        /// by StartDate with null start dates first. A new list is built on each read, so it only
        /// refreshes in the UI when a PropertyChanged is raised for it.
        /// </summary>
        public List<CongregationEvent> CongregationEventsOrdered =>
            JWSchedulerDataObject.CongregationEventsList.Where(x => x.LanguageGroupID == (SelectedLanguageGroup?.ID ?? -2)).OrderBy(x => x.StartDate).ToList();

        private CongregationEvent _selectedCongregationEvent;
        /// <summary>
        /// On change, SetFieldServiceGroupSelected runs before the group ID notification because
        /// the group ID getter reads that flag. If the flag flips, ClearGroupID resets the unused
        /// group ID on the new event. The type index, OneDayOnly and time flags are then copied
        /// from the event; because they match the event's own state, their setters' clearing steps
        /// do nothing, except that group IDs are reset for types other than service overseer visit
        /// and Other. Deselecting (null) leaves those flags at their previous values.
        /// </summary>
        public CongregationEvent SelectedCongregationEvent
        {
            get { return _selectedCongregationEvent; }
            set
            {
                if (_selectedCongregationEvent != value)
                {
                    _selectedCongregationEvent = value;
                    RaisePropertyChanged(nameof(SelectedCongregationEvent));
                    RaisePropertyChanged(nameof(IsCongregationEventSelected));
                    SetFieldServiceGroupSelected();
                    RaisePropertyChanged(nameof(SelectedCongregationEventGroupID));
                    if (value is not null)
                    {
                        CongregationEventTypeIndex = HelperMethods.EventTypeToIndex(SelectedCongregationEvent.Type);
                        OneDayOnly = !SelectedCongregationEvent.EndDate.HasValue;
                        ShowStartTime = SelectedCongregationEvent.StartTime.HasValue;
                        ShowEndTime = SelectedCongregationEvent.EndTime.HasValue;
                    }
                }
            }
        }

        private int _congregationEventTypeIndex;
        /// <summary>
        /// Order matters: the name check compares against the default for the event's old Type
        /// before Type is overwritten below. For example, an event still named with the Assembly
        /// default is switched to Memorial and gets the Memorial default name, while a custom name
        /// is kept.
        /// </summary>
        public int CongregationEventTypeIndex
        {
            get { return _congregationEventTypeIndex; }
            set
            {
                if (_congregationEventTypeIndex != value)
                {
                    _congregationEventTypeIndex = value;
                    RaisePropertyChanged(nameof(CongregationEventTypeIndex));
                    RaisePropertyChanged(nameof(CanSelectGroup));
                    if (SelectedCongregationEvent is not null)
                    {
                        // A meeting day change keeps only a start date. OneDayOnly is not updated
                        // here.
                        if (HelperMethods.IndexToEventType(CongregationEventTypeIndex) == Enums.EventTypes.MeetingDayChange)
                        {
                            SelectedCongregationEvent.EndDate = null;
                        }

                        if (string.IsNullOrWhiteSpace(SelectedCongregationEvent.Name) || SelectedCongregationEvent.Name == GetDefaultEventName(SelectedCongregationEvent.Type))
                        {
                            SelectedCongregationEvent.Name = GetDefaultEventName(HelperMethods.IndexToEventType(CongregationEventTypeIndex));
                        }

                        SelectedCongregationEvent.Type = HelperMethods.IndexToEventType(CongregationEventTypeIndex);

                        // Only these two types allow a group (see CanSelectGroup), so both group
                        // IDs are reset for every other type.
                        if (SelectedCongregationEvent.Type != Enums.EventTypes.ServiceOverseerVisit && SelectedCongregationEvent.Type != Enums.EventTypes.Other)
                        {
                            SelectedCongregationEvent.FieldServiceGroupID = 0;
                            SelectedCongregationEvent.OtherGroupID = -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read from the index rather than the event, so it is correct even before an event is
        /// selected.
        /// </summary>
        public bool CanSelectGroup => HelperMethods.IndexToEventType(CongregationEventTypeIndex) == Enums.EventTypes.Other 
            || HelperMethods.IndexToEventType(CongregationEventTypeIndex) == Enums.EventTypes.ServiceOverseerVisit;

        private bool _fieldServiceGroupSelected;
        /// <summary>
        /// Toggling the flag calls ClearGroupID, which resets the ID of the kind not chosen, so at
        /// most one of FieldServiceGroupID and OtherGroupID keeps a value.
        /// </summary>
        public bool FieldServiceGroupSelected
        {
            get { return _fieldServiceGroupSelected; }
            set
            {
                if (_fieldServiceGroupSelected != value)
                {
                    _fieldServiceGroupSelected = value;
                    RaisePropertyChanged(nameof(FieldServiceGroupSelected));
                    ClearGroupID();
                }
            }
        }

        private bool _showStartTime;
        /// <summary>
        /// Unchecking erases the event's start time. Checking again leaves it null until the user
        /// enters one.
        /// </summary>
        public bool ShowStartTime
        {
            get { return _showStartTime; }
            set
            {
                if (_showStartTime != value)
                {
                    _showStartTime = value;
                    RaisePropertyChanged(nameof(ShowStartTime));
                    if (!value && SelectedCongregationEvent is not null)
                    {
                        SelectedCongregationEvent.StartTime = null;
                    }
                }
            }
        }

        private bool _showEndTime;
        /// <summary>
        /// Same rule as ShowStartTime, applied to EndTime.
        /// </summary>
        public bool ShowEndTime
        {
            get { return _showEndTime; }
            set
            {
                if (_showEndTime != value)
                {
                    _showEndTime = value;
                    RaisePropertyChanged(nameof(ShowEndTime));
                    if (!value && SelectedCongregationEvent is not null)
                    {
                        SelectedCongregationEvent.EndTime = null;
                    }
                }
            }
        }

        private bool _oneDayOnly;
        /// <summary>
        /// True clears any end date, which makes the event a single day. False does not create an
        /// end date; that is left to the user.
        /// </summary>
        public bool OneDayOnly
        {
            get { return _oneDayOnly; }
            set
            {
                if (_oneDayOnly != value)
                {
                    _oneDayOnly = value;
                    RaisePropertyChanged(nameof(OneDayOnly));
                    RaisePropertyChanged(nameof(NotOneDayOnly));
                    if (value && SelectedCongregationEvent is not null && SelectedCongregationEvent.EndDate.HasValue)
                    {
                        SelectedCongregationEvent.EndDate = null;
                    }
                }
            }
        }

        public bool NotOneDayOnly => !OneDayOnly;

        /// <summary>
        /// Applies only to a non-deleted circuit overseer event that has a start date. A start that
        /// is not on a Tuesday is replaced by GetNextWeekday's Tuesday and a modal message is
        /// shown. The end is then forced to start plus five days, truncated to a date. Activities
        /// and the CO name are updated only if one of these changed; for example, a Tuesday start
        /// with no end date gets the following Sunday as its end, and then ProcessCOVisit runs.
        /// </summary>
        private void CheckCODates()
        {
            // a CO visit runs from Tuesday to Sunday
            if (SelectedCongregationEvent is not null
                && SelectedCongregationEvent.Deleted == false
                && SelectedCongregationEvent.Type == Enums.EventTypes.CircuitOverseer)
            {
                if (SelectedCongregationEvent.StartDate.HasValue)
                {
                    bool update = false;

                    // start on Tuesday
                    if (SelectedCongregationEvent.StartDate.Value.DayOfWeek != DayOfWeek.Tuesday)
                    {
                        // The time of day from the original start is kept as far as GetNextWeekday
                        // preserves it. The end date below drops it with .Date.
                        SelectedCongregationEvent.StartDate = SelectedCongregationEvent.StartDate.Value.GetNextWeekday(DayOfWeek.Tuesday);

                        update = true;

                        CustomMessageInformationSmallView informationView = new(JWSchedulerDataObject.ProgramUI.CircuitOverseerVisitStartOnTuesday)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        informationView.ShowDialog();
                    }

                    // end of CO visit is startdate +5 days
                    if (SelectedCongregationEvent.EndDate is null || SelectedCongregationEvent.EndDate.Value.Date != SelectedCongregationEvent.StartDate.Value.AddDays(5).Date)
                    {
                        SelectedCongregationEvent.EndDate = SelectedCongregationEvent.StartDate.Value.AddDays(5).Date;
                        update = true;
                    }

                    if (update)
                    {
                        // update the number of days of activities for the meeting
                        ProcessCOVisit();
                    }
                }
            }
        }

        /// <summary>
        /// Runs after CheckCODates. For a circuit overseer event with a start date, it re-enforces
        /// the five-day end and returns, which skips the 60-day rule. Otherwise an end date with no
        /// start, or one before the start or after start plus 60 days, is cleared and a message is
        /// shown. For example, an end at start plus 60 days is kept, and start plus 61 days is
        /// cleared.
        /// </summary>
        private void CheckEndDate()
        {
            if (SelectedCongregationEvent is not null && !SelectedCongregationEvent.Deleted)
            {
                if (SelectedCongregationEvent.Type == Enums.EventTypes.CircuitOverseer && SelectedCongregationEvent.StartDate is not null)
                {
                    // a CO visit ends 5 days after the start date
                    if (SelectedCongregationEvent.EndDate is null || SelectedCongregationEvent.StartDate.Value.AddDays(5).Date != SelectedCongregationEvent.EndDate.Value.Date)
                    {
                        SelectedCongregationEvent.EndDate = SelectedCongregationEvent.StartDate.Value.AddDays(5).Date;
                        return;
                    }
                }

                // Dates are compared with .Date on both sides, so an end on the same day as a noon
                // start passes.
                if (SelectedCongregationEvent.EndDate.HasValue)
                {
                    // End date must lie between the start date and start date + 60 days
                    if (SelectedCongregationEvent.StartDate is null ||
                        SelectedCongregationEvent.EndDate.Value.Date < SelectedCongregationEvent.StartDate.Value.Date || SelectedCongregationEvent.EndDate.Value.Date > SelectedCongregationEvent.StartDate.Value.AddDays(60).Date)
                    {
                        SelectedCongregationEvent.EndDate = null;

                        // Warning
                        CustomMessageInformationSmallView informationView = new(JWSchedulerDataObject.ProgramUI.EventEndDateLaterTodayAndWithin60Days)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        informationView.ShowDialog();
                    }
                }
            }
        }

        public bool IsCongregationEventSelected => SelectedCongregationEvent is not null;

        /// <summary>
        /// One bound property that routes to FieldServiceGroupID or OtherGroupID depending on
        /// FieldServiceGroupSelected. It returns 0 when no event is selected.
        /// </summary>
        public int SelectedCongregationEventGroupID
        {
            get
            {
                if (SelectedCongregationEvent is not null)
                {
                    if (!FieldServiceGroupSelected)
                    {
                        return SelectedCongregationEvent.OtherGroupID;
                    }
                    else
                    {
                        return SelectedCongregationEvent.FieldServiceGroupID;
                    }
                }
                else
                {
                    return 0;
                }
            }
            // Writes only the ID chosen by the flag and notifies only if it changed. The ordered
            // list is re-raised on every set while an event is selected.
            set
            {
                if (SelectedCongregationEvent is not null)
                {
                    if (FieldServiceGroupSelected && SelectedCongregationEvent.FieldServiceGroupID != value)
                    {
                        SelectedCongregationEvent.FieldServiceGroupID = value;
                        RaisePropertyChanged(nameof(SelectedCongregationEventGroupID));
                    }
                    else if (!FieldServiceGroupSelected && SelectedCongregationEvent.OtherGroupID != value)
                    {
                        SelectedCongregationEvent.OtherGroupID = value;
                        RaisePropertyChanged(nameof(SelectedCongregationEventGroupID));
                    }
                    RaisePropertyChanged(nameof(CongregationEventsOrdered));
                }
            }
        }

        /// <summary>
        /// Derived from the stored data: a nonzero FieldServiceGroupID marks the event as using a
        /// field service group. A null event gives false.
        /// </summary>
        private void SetFieldServiceGroupSelected()
        {
            FieldServiceGroupSelected = SelectedCongregationEvent is not null && SelectedCongregationEvent.FieldServiceGroupID != 0;
        }

        /// <summary>
        /// Keeps the ID matching the flag and resets the other one, OtherGroupID to -1 or
        /// FieldServiceGroupID to 0. These are the same values the type index setter writes.
        /// </summary>
        private void ClearGroupID()
        {
            if (SelectedCongregationEvent is not null)
            {
                if (FieldServiceGroupSelected)
                {
                    SelectedCongregationEvent.OtherGroupID = -1;
                }
                else
                {
                    SelectedCongregationEvent.FieldServiceGroupID = 0;
                }
            }
        }

        /// <summary>
        /// Called only from CheckCODates after StartDate.HasValue has been checked, so .Value
        /// cannot throw here. It also rebuilds COName from the congregation's stored names joined
        /// by " &amp; ", overwriting any name typed for the event.
        /// </summary>
        private void ProcessCOVisit()
        {
            // move around the dates of activities for a CO visit
            UpdateCOVisitAcitivies(SelectedCongregationEvent.StartDate.Value);

            // reset the CO name
            SelectedCongregationEvent.COName = $"{JWSchedulerDataObject.Congregation.CircuitOverseerName} & {JWSchedulerDataObject.Congregation.CircuitOverseerWifeName}";
        }

        /// <summary>
        /// Each activity of the selected event keeps its weekday but is moved into the visit week:
        /// Tuesday to startDate, Wednesday to +1, and so on through Sunday at +5. This matches only
        /// when startDate is a Tuesday, which CheckCODates ensures. The assigned value carries
        /// startDate's time of day; for example, with a noon Tuesday start, a Thursday activity
        /// becomes start+2 at noon. Activities already on the right date, and any on Monday, are
        /// left alone.
        /// </summary>
        private void UpdateCOVisitAcitivies(DateTime startDate)
        {
            // Tuesday Service Sessions
            foreach (COVisitActivity workbook in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCongregationEvent.ID
                && x.Date.DayOfWeek == DayOfWeek.Tuesday && x.Date.Date != startDate.Date))
            {
                workbook.Date = startDate;
            }

            // Wednesday Service Sessions
            foreach (COVisitActivity workbook in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCongregationEvent.ID
                && x.Date.DayOfWeek == DayOfWeek.Wednesday && x.Date.Date != startDate.AddDays(1).Date))
            {
                workbook.Date = startDate.AddDays(1);
            }

            // Thursday Service Sessions
            foreach (COVisitActivity workbook in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCongregationEvent.ID
                && x.Date.DayOfWeek == DayOfWeek.Thursday && x.Date.Date != startDate.AddDays(2).Date))
            {
                workbook.Date = startDate.AddDays(2);
            }

            // Friday Service Sessions
            foreach (COVisitActivity workbook in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCongregationEvent.ID
                && x.Date.DayOfWeek == DayOfWeek.Friday && x.Date.Date != startDate.AddDays(3).Date))
            {
                workbook.Date = startDate.AddDays(3);
            }

            // Saturday: CO Special Talks
            foreach (COVisitActivity workbook in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCongregationEvent.ID
                && x.Date.DayOfWeek == DayOfWeek.Saturday && x.Date.Date != startDate.AddDays(4).Date))
            {
                workbook.Date = startDate.AddDays(4);
            }

            // Sunday: CO Talks and Attendant / Group Overseer Briefing
            foreach (COVisitActivity workbook in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCongregationEvent.ID
                && x.Date.DayOfWeek == DayOfWeek.Sunday && x.Date.Date != startDate.AddDays(5).Date))
            {
                workbook.Date = startDate.AddDays(5);
            }
        }

        /// <summary>
        /// Localised default name for each event type, taken from the congregation language
        /// strings. Any other type gets the generic EventName in angle brackets. The type index
        /// setter also uses it to tell whether a name is still untouched.
        /// </summary>
        private string GetDefaultEventName(Enums.EventTypes eventType)
        {
            return eventType switch
            {
                (Enums.EventTypes.CircuitOverseer) => JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseerVisit,
                (Enums.EventTypes.ServiceOverseerVisit) => JWSchedulerDataObject.CongregationLanguageUI.ServiceOverseerVisit,
                (Enums.EventTypes.Assembly) => JWSchedulerDataObject.CongregationLanguageUI.CircuitAssembly,
                (Enums.EventTypes.Convention) => JWSchedulerDataObject.CongregationLanguageUI.Convention,
                (Enums.EventTypes.Memorial) => JWSchedulerDataObject.CongregationLanguageUI.Memorial,
                (Enums.EventTypes.MeetingDayChange) => JWSchedulerDataObject.CongregationLanguageUI.MeetingDayChange,
                (Enums.EventTypes.NoMeeting) => JWSchedulerDataObject.CongregationLanguageUI.NoMeeting,
                _ => "<" + JWSchedulerDataObject.CongregationLanguageUI.EventName + ">"
            };
        }

        #region Command Methods
        /// <summary>
        /// A new RelayCommand is created on each read. It has no CanExecute, so it always runs.
        /// </summary>
        public System.Windows.Input.ICommand ValidateDates => new RelayCommand(ValidateDatesExecute);

        /// <summary>
        /// The CO check runs first so that its corrected start and end are what CheckEndDate then
        /// validates.
        /// </summary>
        public void ValidateDatesExecute()
        {
            CheckCODates();
            CheckEndDate();
        }

        public System.Windows.Input.ICommand NewCongregationEvent => new RelayCommand(NewCongregationEventExecute, CanNewCongregationEventExecute);

        /// <summary>
        /// Requires a congregation ID other than "", a program status that is not Offline, and Edit
        /// access to congregation events.
        /// </summary>
        private bool CanNewCongregationEventExecute()
        {
            return JWSchedulerDataObject.Congregation.ID != "" && JWSchedulerDataObject.ProgramStatus != Enums.ProgramStatusTypes.Offline && JWSchedulerDataObject.UserAccess.CongregationEventsAccess == Enums.ViewAccessTypes.Edit;
        }

        /// <summary>
        /// The new event goes through the property setter first, so the UI flags sync to an
        /// Assembly event before Name and StartDate are filled in. The start is today at 12:00. The
        /// event is then passed to AddUpdateCongregationEvent with false, and the list is refreshed
        /// so it appears in date order.
        /// </summary>
        public void NewCongregationEventExecute()
        {
            SelectedCongregationEvent = new()
            {
                ID = JWSchedulerDataObject.CongregationEventsNextID(),
                Type = Enums.EventTypes.Assembly,
                LanguageGroupID = SelectedLanguageGroup?.ID ?? -2
            };
            SelectedCongregationEvent.Name = GetDefaultEventName(SelectedCongregationEvent.Type);
            SelectedCongregationEvent.StartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0);

            JWSchedulerDataObject.AddUpdateCongregationEvent(SelectedCongregationEvent, false);
            RaisePropertyChanged(nameof(CongregationEventsOrdered));
        }

        public System.Windows.Input.ICommand DeleteCongregationEvent => new RelayCommand(DeleteCongregationEventExecute, CanDeleteCongregationEventExecute);

        /// <summary>
        /// Same status and access rules as creating an event, but it needs a selected event instead
        /// of a congregation ID.
        /// </summary>
        private bool CanDeleteCongregationEventExecute()
        {
            return SelectedCongregationEvent is not null && JWSchedulerDataObject.ProgramStatus != Enums.ProgramStatusTypes.Offline && JWSchedulerDataObject.UserAccess.CongregationEventsAccess == Enums.ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Asks for confirmation first. ShowDialog returns a nullable bool, so only an explicit
        /// true proceeds. Linked visit activities are deleted before the event itself.
        /// </summary>
        private void DeleteCongregationEventExecute()
        {
            // warning
            CustomWarningSmallView warningView = new(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if (warningView.ShowDialog() == true)
            {
                // delete any workbook_activities linked to a CO visit
                if (SelectedCongregationEvent.Type == Enums.EventTypes.CircuitOverseer && SelectedCongregationEvent.StartDate.HasValue)
                {
                    // ToList takes a snapshot of the matching activities, so the query is not
                    // enumerated while DeleteCOVisitActivity runs. Only circuit overseer events
                    // with a start date go through this step.
                    foreach (COVisitActivity visitActivity in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.EventID == SelectedCongregationEvent.ID).ToList())
                    {
                        JWSchedulerDataObject.DeleteCOVisitActivity(visitActivity.ID);
                    }
                }

                // SelectedCongregationEvent is not reset here. Only the ordered list is re-raised
                // afterwards.
                JWSchedulerDataObject.DeleteCongregationEvent(SelectedCongregationEvent.ID);

                RaisePropertyChanged(nameof(CongregationEventsOrdered));
            }
        }
        #endregion
    }
}
