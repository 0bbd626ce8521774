/*
 * Builds the list of dated entries that a congregation calendar view binds to, drawing on
 * congregation events and people's unavailable periods held in the shared data object. Each of the
 * three filter properties rebuilds the list through AddCalendarEvents whenever its value changes.
 * The constructor never calls that method, so the list stays empty until a filter changes or the
 * method is called directly.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    internal class CongregationCalendarViewModel : ObservableObject
    {
        /// <summary>
        /// Cast straight to CalendarAwayPeriodsToShowTypes, so the default 0 selects whichever enum
        /// member has the value 0.
        /// </summary>
        private int _selectedCalendarAwayPeriodsToShowTypeIndex;
        /// <summary>
        /// The setter raises a change only when a different height is assigned.
        /// </summary>
        private int _calendarHeight = 700;
        private bool _showCongregationEvents = true;
        private bool _showAwayPeriods = true;

        public CongregationCalendarViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        public int CalendarHeight
        {
            get
            {
                return _calendarHeight;
            }
            set
            {
                if (_calendarHeight != value)
                {
                    _calendarHeight = value;
                    RaisePropertyChanged("CalendarHeight");
                }
            }
        }
        public bool ShowCongregationEvents
        {
            get
            {
                return _showCongregationEvents;
            }
            set
            {
                if (_showCongregationEvents != value)
                {
                    _showCongregationEvents = value;
                    RaisePropertyChanged("ShowCongregationEvents");
                    // The list is rebuilt after the notification, so the calendar shows entries
                    // matching the new filter.
                    AddCalendarEvents();
                }
            }
        }
        public bool ShowAwayPeriods
        {
            get
            {
                return _showAwayPeriods;
            }
            set
            {
                if (_showAwayPeriods != value)
                {
                    _showAwayPeriods = value;
                    RaisePropertyChanged("ShowAwayPeriods");
                    AddCalendarEvents();
                }
            }
        }
        public int SelectedCalendarAwayPeriodsToShowTypeIndex
        {
            get
            {
                return _selectedCalendarAwayPeriodsToShowTypeIndex;
            }
            set
            {
                if (_selectedCalendarAwayPeriodsToShowTypeIndex != value)
                {
                    _selectedCalendarAwayPeriodsToShowTypeIndex = value;
                    RaisePropertyChanged("SelectedCalendarAwayPeriodsToShowTypeIndex");
                    // The enum property has no setter of its own, so its change is announced here
                    // together with the index.
                    RaisePropertyChanged("SelectedCalendarAwayPeriodsToShowType");
                    AddCalendarEvents();
                }
            }
        }
        public UI_Objects.Enums.CalendarAwayPeriodsToShowTypes SelectedCalendarAwayPeriodsToShowType
        {
            get
            {
                // This is a plain cast, so an index with no named member gives an unnamed value,
                // which falls to the final else branch in AddCalendarEvents.
                return ((UI_Objects.Enums.CalendarAwayPeriodsToShowTypes)SelectedCalendarAwayPeriodsToShowTypeIndex);
            }
        }
        /// <summary>
        /// This is the backing list for CalendarEvents, and AddCalendarEvents clears and refills
        /// this same instance instead of replacing it.
        /// </summary>
        public List<ICalendarEvent> _calendarEvents = new List<ICalendarEvent>();
        public List<ICalendarEvent> CalendarEvents
        {
            get
            {
                return _calendarEvents;
            }
            set
            {
                // This compares references, so assigning the same list does nothing, and changes
                // made inside the list never pass through here.
                if (_calendarEvents != value)
                {
                    _calendarEvents = value;
                    RaisePropertyChanged("CalendarEvents");
                }
            }
        }

        /// <summary>
        /// Rebuilds CalendarEvents, adding congregation events ordered by start date first and then
        /// away periods ordered by FromDate, each group only when its toggle is on.
        /// </summary>
        public void AddCalendarEvents()
        {
            CalendarEvents.Clear();

            if (ShowCongregationEvents == true)
            {
                // Events without a start date are left out.
                foreach (CongregationEvent item in JWSchedulerDataObject.CongregationEventsList.Where(x => x.StartDate != null).OrderBy(x => x.StartDate))
                {
                    // A missing end date gives a one-day entry: a start of 3 May with no end
                    // yields DateFrom and DateTo both 3 May, with .Date cutting off the time.
                    DateTime? endDate = item.StartDate;
                    if (item.EndDate != null)
                    {
                        endDate = item.EndDate.Value;
                    }
                    CalendarEvents.Add(new CalendarEvent
                    {
                        DateFrom = item.StartDate.Value.Date,
                        DateTo = endDate.Value.Date,
                        Label = item.Name
                    });
                }
            }
            if (ShowAwayPeriods == true)
            {
                // Only unavailable periods whose PersonID appears in this list are shown.
                List<string> personIDs = new List<string>();

                if (SelectedCalendarAwayPeriodsToShowType == CalendarAwayPeriodsToShowTypes.All)
                {
                    // The All option keeps persons whose Privilege is E.
                    personIDs = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.E).Select(x => x.ID).ToList();
                }
                else if (SelectedCalendarAwayPeriodsToShowType == CalendarAwayPeriodsToShowTypes.MinisterialServants)
                {
                    personIDs = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.MS).Select(x => x.ID).ToList();
                }
                else if (SelectedCalendarAwayPeriodsToShowType == CalendarAwayPeriodsToShowTypes.AppointedBrothers)
                {
                    personIDs = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.E || x.Privilege == Privilege.MS).Select(x => x.ID).ToList();
                }
                else if (SelectedCalendarAwayPeriodsToShowType == CalendarAwayPeriodsToShowTypes.AllPioneers)
                {
                    // Keeps persons whose PioneerStatus is anything but No, plus any person with a
                    // publisher report for the current month and year that has AP set.
                    personIDs = JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus != PioneerStatusTypes.No || JWSchedulerDataObject.PublisherReportsList.ToList().Any(y => y.PersonID == x.PersonID && (y.Date.Month == DateTime.Now.Month && y.Date.Year == DateTime.Now.Year) && y.AP)).Select(x => x.ID).ToList();
                    //this includes when the person is only half way through the month. So not only preserved/temp pioneers will show but also brothers currently pioneering on the PR.
                }
                else
                {
                    // Any other value, including an index with no named member, keeps everyone
                    // whose Privilege is not No.
                    personIDs = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege != Privilege.No).Select(x => x.ID).ToList();
                }

                // Each matching period becomes its own entry, so a person with three periods
                // appears three times.
                foreach (UnavailablePeriod item in JWSchedulerDataObject.UnavailablePeriodsList.Where(x => personIDs.Contains(x.PersonID)).OrderBy(x => x.FromDate))
                {
                    // The label is the program's Away text, followed by a space and the person's
                    // display name.
                    CalendarEvents.Add(new CalendarEvent
                    {
                        DateFrom = item.FromDate.Date,
                        DateTo = item.ToDate.Date,
                        Label = JWSchedulerDataObject.ProgramUI.Away + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.GetPersonName(0, NameFormats.DisplayName, item.PersonID, false)
                    });
                }
            }

            // The list was changed in place, so the CalendarEvents setter never fired, and bound
            // views would not refresh without this notification.
            RaisePropertyChanged("CalendarEvents");
        }
    }

    /// <summary>
    /// A plain holder for one calendar entry. Its dates are nullable, but AddCalendarEvents always
    /// fills both of them.
    /// </summary>
    public class CalendarEvent : ICalendarEvent
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string Label { get; set; }
    }
}
