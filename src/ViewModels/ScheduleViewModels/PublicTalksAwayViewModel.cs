/*
 * Drives a WPF screen for scheduling a congregation's own speakers to give talks elsewhere. It
 * shows a grid with one row per week, from about three months back to eighteen months ahead, and
 * one column for each speaker on the current page of away speakers, then lets the user assign,
 * clear or swap a talk through dialogs. Selecting a cell sets SelectedCell, which maps the column
 * to a speaker. Selecting a row sets SelectedDate. Either change runs RefreshView, which looks up
 * the matching assignment. Paging commands move AwaySpeakerStartIndex and rebuild the grid with
 * SetPublicTalkAwaySchedule, which also refreshes the _awaySpeakers snapshot that column lookups
 * depend on, so the grid must be built before any cell selection means anything.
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
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    /// <summary>
    /// Most setters compare against the stored value before raising a change, so binding a control
    /// back to the same value causes no notification and no cascading refresh.
    /// </summary>
    internal class PublicTalksAwayViewModel : ObservableObject
    {
        /// <summary>
        /// Bound to the selected grid row; its setter copies the row's Date into SelectedDate,
        /// which is what actually drives the rest of the view.
        /// </summary>
        private DisplayAwayPublicTalkSchedule _selectedDisplayAwayPublicTalks;

        private DateTime _selectedDate;

        /// <summary>
        /// Only the column part of the cell is used: its DisplayIndex is turned into a speaker on
        /// the current page by SetSelectedPublicSpeaker.
        /// </summary>
        private DataGridCellInfo _selectedCell;

        private Person _selectedPublicSpeaker;

        private Assignment _selectedAssignment;

        /// <summary>
        /// Chooses between a listed congregation (SelectedPublicSpeakerCongregation) and a typed-in
        /// name (OtherCongregationName); its setter clears whichever of the two does not apply.
        /// </summary>
        private bool _otherCongregationSelected;

        private PublicSpeakerCongregation _selectedPublicSpeakerCongregation;

        private Outline _selectedOutline;

        private bool _showAllOutlines;

        /// <summary>
        /// Position in the date list SwapExecute builds, which lines up with SwapDatesDisplay; it
        /// becomes -1 when SelectedDate is not one of the listed dates, because List.IndexOf
        /// returns -1 on no match.
        /// </summary>
        private int _selectedSwapToDateIndex;

        private Person _selectedSwapToSpeaker;

        private PublicSpeakerSharingStatus _sharingStatus;

        private PublicSpeakerRequest _selectedPublicSpeakerRequest;

        /// <summary>
        /// Snapshot of AwayPublicSpeakersListWithPending taken each time the grid is rebuilt;
        /// column numbers resolve against this snapshot, so a speaker added to the live list does
        /// not appear until the next rebuild.
        /// </summary>
        private List<Person> _awaySpeakers = new List<Person>();

        private ObservableCollection<DisplayAwayPublicTalkSchedule> _publicTalkAwaySchedule = new ObservableCollection<DisplayAwayPublicTalkSchedule>();

        private DisplayAwaySpeakers _displayAwaySpeakers = new DisplayAwaySpeakers();

        /// <summary>
        /// Starts at the value that PublicSpeakerCongregations treats as "no circuit filter",
        /// listing congregations from every circuit in CircuitsListWithAll instead of matching one
        /// CircuitID.
        /// </summary>
        private string _selectedCircuitID = "0001-0001";

        private string _otherCongregationName = "";

        /// <summary>
        /// Display strings that parallel the local date list in SwapExecute, one entry per grid
        /// week, index for index.
        /// </summary>
        private List<string> _swapDatesDisplay = new List<string>();

        private string _errorMessage = "";

        private string _selectedRequestMessage = "";

        /// <summary>
        /// One-based position in _awaySpeakers of the first speaker column on the current page; 1
        /// shows the list from its first speaker.
        /// </summary>
        private int _awaySpeakerStartIndex = 1;

        /// <summary>
        /// Plain property with no change notification; SetExistingAwayPublicTalkData fills it from
        /// the current assignment and SetOutgoingTalk writes it back.
        /// </summary>
        public string Notes { get; set; } = "";

        public PublicTalksAwayViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// AssignTalkExecute raises a change notification for this name when the chosen assignment
        /// is linked to a speaker request, without setting the value, so a listener reacts to the
        /// notification itself rather than to a new value.
        /// </summary>
        public bool ProcessIncomingOpenRequest { get; set; }

        public DisplayAwayPublicTalkSchedule SelectedDisplayAwayPublicTalks
        {
            get
            {
                return _selectedDisplayAwayPublicTalks;
            }
            set
            {
                if (_selectedDisplayAwayPublicTalks != value)
                {
                    _selectedDisplayAwayPublicTalks = value;
                    RaisePropertyChanged("SelectedDisplayAwayPublicTalks");
                    // A null row (selection cleared) leaves SelectedDate at its last value, so the
                    // detail panel keeps showing the previous week.
                    if (value != null)
                    {
                        SelectedDate = value.Date;
                    }
                }
            }
        }

        /// <summary>
        /// The comparison includes the time of day, but grid rows always carry midnight dates, so
        /// picking a row twice does not refresh again.
        /// </summary>
        public DateTime SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                if (_selectedDate != value)
                {
                    _selectedDate = value;
                    RaisePropertyChanged("SelectedDate");
                    // Re-resolves SelectedAssignment and re-raises every date-dependent display
                    // property.
                    RefreshView();
                }
            }
        }

        public DataGridCellInfo SelectedCell
        {
            get
            {
                return _selectedCell;
            }
            set
            {
                if (_selectedCell != value)
                {
                    _selectedCell = value;
                    RaisePropertyChanged("SelectedCell");
                    // The speaker only changes when the column maps to a real speaker; clicking
                    // the first column or a blank column keeps the previous speaker.
                    SetSelectedPublicSpeaker();
                }
            }
        }

        public Person SelectedPublicSpeaker
        {
            get
            {
                return _selectedPublicSpeaker;
            }
            set
            {
                if (_selectedPublicSpeaker != value)
                {
                    _selectedPublicSpeaker = value;
                    RaisePropertyChanged("SelectedPublicSpeaker");
                    // A new speaker or null also goes through RefreshView, so SelectedAssignment
                    // is recomputed for the same date.
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Raises the four properties derived from the assignment, because none of them has its own
        /// backing field.
        /// </summary>
        public Assignment SelectedAssignment
        {
            get
            {
                return _selectedAssignment;
            }
            set
            {
                if (_selectedAssignment != value)
                {
                    _selectedAssignment = value;
                    RaisePropertyChanged("SelectedAssignment");
                    RaisePropertyChanged("IsLocalTalk");
                    RaisePropertyChanged("AssignmentHasNotes");
                    RaisePropertyChanged("CanSendEmailReminder");
                    RaisePropertyChanged("AssignTalkButtonText");
                }
            }
        }

        /// <summary>
        /// Finds the talk shown in the detail panel: matched by calendar date (time ignored), by
        /// speaker PersonID, by this congregation as the owner of the speaker, and by type away or
        /// local talk; if several match, the first in AssignmentsList wins.
        /// </summary>
        private void SetSelectedAssignment()
        {
            // Both a week and a speaker are needed; with either missing the assignment is cleared,
            // so derived properties fall back to false or empty.
            if (SelectedDate != DateTime.MinValue && SelectedPublicSpeaker != null)
            {
                SelectedAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault((Assignment x) => x.Date.Date == SelectedDate.Date && x.PersonID == SelectedPublicSpeaker.PersonID && x.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID && (x.Type == AssignmentTypes.AwayPublicTalk || x.Type == AssignmentTypes.LocalPublicTalk));
            }
            else
            {
                SelectedAssignment = null;
            }
        }

        /// <summary>
        /// False when nothing is selected, so a local talk is reported only for an existing
        /// assignment of that type.
        /// </summary>
        public bool IsLocalTalk
        {
            get
            {
                if (SelectedAssignment != null)
                {
                    return SelectedAssignment.Type == AssignmentTypes.LocalPublicTalk;
                }
                return false;
            }
        }

        public bool AssignmentHasNotes
        {
            get
            {
                if (SelectedAssignment != null)
                {
                    return !string.IsNullOrWhiteSpace(SelectedAssignment.Notes);
                }
                return false;
            }
        }

        /// <summary>
        /// Only an away talk later than now qualifies. The time of day counts: SetOutgoingTalk
        /// stores midnight, so on the day of the talk itself, at 09:00 Now is already past 00:00
        /// and this returns false.
        /// </summary>
        public bool CanSendEmailReminder
        {
            get
            {
                if (SelectedAssignment != null && SelectedAssignment.Type == AssignmentTypes.AwayPublicTalk)
                {
                    return SelectedAssignment.Date > DateTime.Now;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds "&lt;congregation name&gt; #&lt;outline&gt;"; an assignment saved without an
        /// outline has OutlineNumber 0 from SetOutgoingTalk, giving a text ending in " #0".
        /// </summary>
        public string AssignTalkButtonText
        {
            get
            {
                if (SelectedAssignment == null)
                {
                    return "";
                }
                return JWSchedulerDataObject.GetPublicSpeakerCongregationName(SelectedAssignment.OutgoingTalkCongregationID, SelectedAssignment) + " #" + SelectedAssignment.OutlineNumber;
            }
        }

        /// <summary>
        /// Recomputed on every read, with no caching; the -2 is passed through unchanged as the
        /// helper's offset argument, and null is returned when no week is selected.
        /// </summary>
        public CongregationEvent SpecialEvent
        {
            get
            {
                if (SelectedDate != DateTime.MinValue)
                {
                    return HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, SelectedDate.Date, -2);
                }
                return null;
            }
        }

        /// <summary>
        /// EventTypeToIndex maps the event's type to a position in the localized EventTypes array,
        /// so that array's order must follow the helper's mapping.
        /// </summary>
        public string SpecialEventName
        {
            get
            {
                if (SpecialEvent != null)
                {
                    return JWSchedulerDataObject.ProgramUI.EventTypes[HelperMethods.EventTypeToIndex(SpecialEvent.Type)];
                }
                return "";
            }
        }

        /// <summary>
        /// Counts away talks on the selected date across the whole assignment list, for every
        /// speaker and congregation, not just those on the current page.
        /// </summary>
        public int SpeakersAwayThisWeekCount => JWSchedulerDataObject.AssignmentsList.Count((Assignment x) => x.Date.Date == SelectedDate.Date && x.Type == AssignmentTypes.AwayPublicTalk);

        /// <summary>
        /// Shows the selected day and the day after. Within one month only the second day number is
        /// added: March 15 gives "March 15 - 16". Across a month end both months are written:
        /// August 31 gives "August 31 - September 01". Month names come from
        /// ProgramLanguageCultureInfo.
        /// </summary>
        public string DisplayDate
        {
            get
            {
                if (SelectedDate != DateTime.MinValue)
                {
                    if (SelectedDate.Date.Month == SelectedDate.Date.AddDays(1.0).Month)
                    {
                        return SelectedDate.Date.ToString("MMMM dd", JWSchedulerDataObject.ProgramLanguageCultureInfo) + " - " + SelectedDate.Date.AddDays(1.0).ToString("dd");
                    }
                    return SelectedDate.Date.ToString("MMMM dd", JWSchedulerDataObject.ProgramLanguageCultureInfo) + " - " + SelectedDate.Date.AddDays(1.0).ToString("MMMM dd", JWSchedulerDataObject.ProgramLanguageCultureInfo);
                }
                return "";
            }
        }

        /// <summary>
        /// Red only when a limit is set (greater than zero) and strictly exceeded. With a limit of
        /// 3, three away talks stay black here, while SetPublicTalkAwaySchedule, which uses &gt;=,
        /// already flags that week's row.
        /// </summary>
        public Brush MaximumAwaySpeakersPerWeekColor
        {
            get
            {
                if (JWSchedulerDataObject.Settings.MaximumAwaySpeakersPerWeek > 0 && JWSchedulerDataObject.Settings.MaximumAwaySpeakersPerWeek < SpeakersAwayThisWeekCount)
                {
                    return Brushes.Red;
                }
                return Brushes.Black;
            }
        }

        public ObservableCollection<DisplayAwayPublicTalkSchedule> PublicTalkAwaySchedule
        {
            get
            {
                return _publicTalkAwaySchedule;
            }
            set
            {
                if (_publicTalkAwaySchedule != value)
                {
                    _publicTalkAwaySchedule = value;
                    RaisePropertyChanged("PublicTalkAwaySchedule");
                }
            }
        }

        public DisplayAwaySpeakers DisplayAwaySpeakers
        {
            get
            {
                return _displayAwaySpeakers;
            }
            set
            {
                if (_displayAwaySpeakers != value)
                {
                    _displayAwaySpeakers = value;
                    RaisePropertyChanged("DisplayAwaySpeakers");
                }
            }
        }

        /// <summary>
        /// The two choices are exclusive: turning this on drops the listed congregation, and
        /// turning it off blanks the typed name; SetExistingAwayPublicTalkData relies on this by
        /// setting the flag before the field it keeps.
        /// </summary>
        public bool OtherCongregationSelected
        {
            get
            {
                return _otherCongregationSelected;
            }
            set
            {
                if (_otherCongregationSelected != value)
                {
                    _otherCongregationSelected = value;
                    RaisePropertyChanged("OtherCongregationSelected");
                    if (value)
                    {
                        SelectedPublicSpeakerCongregation = null;
                    }
                    else
                    {
                        OtherCongregationName = "";
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list, sorted by Name, on every read; SelectedCircuitID's setter raises this
        /// name so the combo box re-reads it.
        /// </summary>
        public List<PublicSpeakerCongregation> PublicSpeakerCongregations
        {
            get
            {
                // A specific circuit keeps only congregations whose CircuitID equals it exactly.
                if (!(SelectedCircuitID == "0001-0001"))
                {
                    return (from x in JWSchedulerDataObject.PublicSpeakerCongregationsList
                        where x.CircuitID == SelectedCircuitID
                        orderby x.Name
                        select x).ToList();
                }
                // The default circuit value keeps every congregation whose CircuitID exists in
                // CircuitsListWithAll, so congregations tied to an unknown circuit are left out.
                return (from x in JWSchedulerDataObject.PublicSpeakerCongregationsList
                    where JWSchedulerDataObject.CircuitsListWithAll.Any((Circuit y) => y.ID == x.CircuitID)
                    orderby x.Name
                    select x).ToList();
            }
        }

        public PublicSpeakerCongregation SelectedPublicSpeakerCongregation
        {
            get
            {
                return _selectedPublicSpeakerCongregation;
            }
            set
            {
                if (_selectedPublicSpeakerCongregation != value)
                {
                    _selectedPublicSpeakerCongregation = value;
                    RaisePropertyChanged("SelectedPublicSpeakerCongregation");
                    // The meeting text depends on the chosen congregation, so it is refreshed
                    // together with it.
                    RaisePropertyChanged("SelectedPublicSpeakerCongregationMeetingText");
                }
            }
        }

        /// <summary>
        /// Uses the chosen congregation if there is one, otherwise the congregation stored on
        /// SelectedAssignment. The current-year day and time are used only when SelectedDate falls
        /// in the current calendar year; any other year, past ones included, takes the next-year
        /// fields. The result is empty when neither source resolves.
        /// </summary>
        public string SelectedPublicSpeakerCongregationMeetingText
        {
            get
            {
                if (SelectedPublicSpeakerCongregation != null)
                {
                    if (SelectedDate.Year == DateTime.Now.Year)
                    {
                        // The day name is localized with CongregationLanguageCultureInfo and the
                        // time is formatted with the user's TimeFormat setting.
                        return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(SelectedPublicSpeakerCongregation.WeekendMeetingDay) + " " + SelectedPublicSpeakerCongregation.WeekendMeetingTime.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                    }
                    return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(SelectedPublicSpeakerCongregation.WeekendMeetingDayNextYear) + " " + SelectedPublicSpeakerCongregation.WeekendMeetingTimeNextYear.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                }
                if (SelectedAssignment != null)
                {
                    // Fallback for an assignment whose congregation is not the one chosen in the
                    // dialog, matched by its OutgoingTalkCongregationID.
                    PublicSpeakerCongregation publicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault((PublicSpeakerCongregation x) => x.ID == SelectedAssignment.OutgoingTalkCongregationID);
                    if (publicSpeakerCongregation != null)
                    {
                        if (SelectedDate.Year == DateTime.Now.Year)
                        {
                            return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(publicSpeakerCongregation.WeekendMeetingDay) + " " + publicSpeakerCongregation.WeekendMeetingTime.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                        }
                        return JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(publicSpeakerCongregation.WeekendMeetingDayNextYear) + " " + publicSpeakerCongregation.WeekendMeetingTimeNextYear.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                    }
                }
                return "";
            }
        }

        public Outline SelectedOutline
        {
            get
            {
                return _selectedOutline;
            }
            set
            {
                if (_selectedOutline != value)
                {
                    _selectedOutline = value;
                    RaisePropertyChanged("SelectedOutline");
                }
            }
        }

        /// <summary>
        /// Switches PersonPublicTalks between every outline and the speaker's own list, so the
        /// dependent list and its empty flag are raised too.
        /// </summary>
        public bool ShowAllOutlines
        {
            get
            {
                return _showAllOutlines;
            }
            set
            {
                if (_showAllOutlines != value)
                {
                    _showAllOutlines = value;
                    RaisePropertyChanged("ShowAllOutlines");
                    RaisePropertyChanged("PersonPublicTalks");
                    RaisePropertyChanged("IsNoOutlines");
                }
            }
        }

        /// <summary>
        /// Evaluates PersonPublicTalks on each read; it is true when no speaker is selected and
        /// ShowAllOutlines is off, because that path returns an empty list.
        /// </summary>
        public bool IsNoOutlines => PersonPublicTalks.Count() <= 0;

        public string SelectedCircuitID
        {
            get
            {
                return _selectedCircuitID;
            }
            set
            {
                if (_selectedCircuitID != value)
                {
                    _selectedCircuitID = value;
                    RaisePropertyChanged("SelectedCircuitID");
                    RaisePropertyChanged("PublicSpeakerCongregations");
                }
            }
        }

        public string OtherCongregationName
        {
            get
            {
                return _otherCongregationName;
            }
            set
            {
                if (_otherCongregationName != value)
                {
                    _otherCongregationName = value;
                    RaisePropertyChanged("OtherCongregationName");
                }
            }
        }

        /// <summary>
        /// Outlines are matched by Number against the speaker's PublicTalkNumbersCanGive; a number
        /// that is in the speaker's list but not in ProgramLanguageOutlines simply does not show.
        /// </summary>
        public List<Outline> PersonPublicTalks
        {
            get
            {
                if (ShowAllOutlines)
                {
                    return JWSchedulerDataObject.ProgramLanguageOutlines;
                }
                if (SelectedPublicSpeaker != null)
                {
                    return JWSchedulerDataObject.ProgramLanguageOutlines.Where((Outline X) => SelectedPublicSpeaker.PublicTalkNumbersCanGive.Any((int Y) => Y == X.Number)).ToList();
                }
                return new List<Outline>();
            }
        }

        /// <summary>
        /// SwapExecute refills the existing list in place with Clear and Add, which raises no
        /// change notification for this property.
        /// </summary>
        public List<string> SwapDatesDisplay
        {
            get
            {
                return _swapDatesDisplay;
            }
            set
            {
                if (_swapDatesDisplay != value)
                {
                    _swapDatesDisplay = value;
                    RaisePropertyChanged("SwapDatesDisplay");
                }
            }
        }

        /// <summary>
        /// Index into the swap date list; SwapExecute uses it to index that list directly after the
        /// dialog closes.
        /// </summary>
        public int SelectedSwapToDateIndex
        {
            get
            {
                return _selectedSwapToDateIndex;
            }
            set
            {
                if (_selectedSwapToDateIndex != value)
                {
                    _selectedSwapToDateIndex = value;
                    RaisePropertyChanged("SelectedSwapToDateIndex");
                }
            }
        }

        public Person SelectedSwapToSpeaker
        {
            get
            {
                return _selectedSwapToSpeaker;
            }
            set
            {
                if (_selectedSwapToSpeaker != value)
                {
                    _selectedSwapToSpeaker = value;
                    RaisePropertyChanged("SelectedSwapToSpeaker");
                }
            }
        }

        public PublicSpeakerSharingStatus SharingStatus
        {
            get
            {
                return _sharingStatus;
            }
            set
            {
                if (_sharingStatus != value)
                {
                    _sharingStatus = value;
                    RaisePropertyChanged("SharingStatus");
                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }

        public PublicSpeakerRequest SelectedPublicSpeakerRequest
        {
            get
            {
                return _selectedPublicSpeakerRequest;
            }
            set
            {
                if (_selectedPublicSpeakerRequest != value)
                {
                    _selectedPublicSpeakerRequest = value;
                    RaisePropertyChanged("SelectedPublicSpeakerRequest");
                    RaisePropertyChanged("SelectedRequestStatusText");
                    RaisePropertyChanged("SelectedRequestStatusColor");
                    RaisePropertyChanged("NoPendingRequest");
                }
            }
        }

        /// <summary>
        /// True when there is no request or the request was cancelled; ClearCongregation and
        /// ClearOutline are enabled only while this holds.
        /// </summary>
        public bool NoPendingRequest
        {
            get
            {
                if (SelectedPublicSpeakerRequest != null)
                {
                    return SelectedPublicSpeakerRequest.Status == PublicSpeakerRequestStatus.Cancelled;
                }
                return true;
            }
        }

        /// <summary>
        /// Shown only for a listed congregation that is not this congregation, is marked Shared,
        /// and has a request that is Requested or Approved.
        /// </summary>
        public bool ShowSharingView
        {
            get
            {
                if (SelectedPublicSpeakerCongregation != null && SelectedPublicSpeakerCongregation.ID != JWSchedulerDataObject.Congregation.ID && SelectedPublicSpeakerCongregation.Shared && SelectedPublicSpeakerRequest != null)
                {
                    if (SelectedPublicSpeakerRequest.Status != PublicSpeakerRequestStatus.Requested)
                    {
                        return SelectedPublicSpeakerRequest.Status == PublicSpeakerRequestStatus.Approved;
                    }
                    return true;
                }
                return false;
            }
        }

        public string SelectedRequestHeading { get; set; }

        public string SelectedRequestSummary { get; set; }

        public string SelectedRequestMessage
        {
            get
            {
                return _selectedRequestMessage;
            }
            set
            {
                if (_selectedRequestMessage != value)
                {
                    _selectedRequestMessage = value;
                    RaisePropertyChanged("SelectedRequestMessage");
                }
            }
        }

        /// <summary>
        /// The request status is cast to int and used as an index into the localized status array,
        /// so that array must follow the enum's numeric order.
        /// </summary>
        public string SelectedRequestStatusText
        {
            get
            {
                if (SelectedPublicSpeakerRequest == null)
                {
                    return JWSchedulerDataObject.ProgramUI.NotRequested;
                }
                return JWSchedulerDataObject.ProgramUI.PublicSpeakerRequestStatus[(int)SelectedPublicSpeakerRequest.Status];
            }
        }

        /// <summary>
        /// Orange marks a request still awaiting an answer; every other status, and no request at
        /// all, shows green.
        /// </summary>
        public Brush SelectedRequestStatusColor
        {
            get
            {
                if (SelectedPublicSpeakerRequest != null && SelectedPublicSpeakerRequest.Status == PublicSpeakerRequestStatus.Requested)
                {
                    return Brushes.DarkOrange;
                }
                return Brushes.DarkGreen;
            }
        }

        /// <summary>
        /// Changing the start index also shifts AwaySpeakerEndIndex, so both are raised for the
        /// page label.
        /// </summary>
        public int AwaySpeakerStartIndex
        {
            get
            {
                return _awaySpeakerStartIndex;
            }
            set
            {
                if (_awaySpeakerStartIndex != value)
                {
                    _awaySpeakerStartIndex = value;
                    RaisePropertyChanged("AwaySpeakerStartIndex");
                    RaisePropertyChanged("AwaySpeakerEndIndex");
                }
            }
        }

        /// <summary>
        /// Last one-based speaker position on the page, e.g. start 7 with 6 per page gives 12; it
        /// is not clamped to the number of speakers, so a short last page can show an end beyond
        /// the list.
        /// </summary>
        public int AwaySpeakerEndIndex => AwaySpeakerStartIndex + JWSchedulerDataObject.Settings.AwaySpeakersPerPage - 1;

        /// <summary>
        /// Rebuilds the whole grid from scratch: clears the rows, refreshes the speaker snapshot,
        /// creates one row per Saturday in the window, fills one slot per speaker on the page, then
        /// rewrites the column headers.
        /// </summary>
        public void SetPublicTalkAwaySchedule()
        {
            PublicTalkAwaySchedule.Clear();
            // Refreshing the snapshot here keeps SetSelectedPublicSpeaker's column mapping in step
            // with what the grid shows.
            _awaySpeakers = JWSchedulerDataObject.AwayPublicSpeakersListWithPending;
            DateTime date;
            // The window runs from the Saturday that GetNextWeekday gives for three months before
            // today (UTC) to eighteen months ahead, in seven-day steps, so it holds roughly 91
            // weekly rows and each row's date is a midnight Saturday.
            for (date = HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-3), DayOfWeek.Saturday); date <= DateTime.UtcNow.Date.AddMonths(18); date = date.AddDays(7.0))
            {
                // The same helper and offset as SpecialEvent, so a row's event flag agrees with
                // the detail panel for that week.
                bool hasEvent = HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, date, -2) != null;
                int awayTalksCount = JWSchedulerDataObject.AssignmentsList.Count((Assignment x) => x.Date.Date == date.Date && x.Type == AssignmentTypes.AwayPublicTalk);
                // Flagged once the count reaches the limit: with a limit of 2, a week with two
                // away talks is already marked; a limit of 0 turns the flag off.
                bool tooManySpeakersAway = JWSchedulerDataObject.Settings.MaximumAwaySpeakersPerWeek > 0 && awayTalksCount >= JWSchedulerDataObject.Settings.MaximumAwaySpeakersPerWeek;
                DisplayAwayPublicTalkSchedule displayAwayPublicTalkSchedule = new DisplayAwayPublicTalkSchedule
                {
                    Date = date,
                    Month = date.ToString("yyyyMM"),
                    HasEvent = hasEvent,
                    TooManySpeakersAway = tooManySpeakersAway
                };
                // Slots past the end of the speaker list are skipped and keep their default
                // values, so the last page can have empty columns.
                for (int i = 0; i < JWSchedulerDataObject.Settings.AwaySpeakersPerPage; i++)
                {
                    // Converts the one-based page start into a zero-based list index: start 7 and
                    // slot 0 read element 6, the seventh speaker.
                    Person person = _awaySpeakers.ElementAtOrDefault(AwaySpeakerStartIndex - 1 + i);
                    if (person == null)
                    {
                        continue;
                    }
                    (PublicTalkOutlineAvailabilityTypes, string, Assignment, PublicSpeakerRequestStatuses) publicSpeakerAvailability = HelperMethods.GetPublicSpeakerAvailability(JWSchedulerDataObject, date, person, true);
                    PublicTalkOutlineAvailabilityTypes availability = publicSpeakerAvailability.Item1;
                    Assignment awayTalkAssignment = publicSpeakerAvailability.Item3;
                    PublicSpeakerRequestStatuses sharingRequestStatus = publicSpeakerAvailability.Item4;
                    string text = "";
                    if (awayTalkAssignment != null)
                    {
                        // The cell text names the congregation and outline, with two spaces before
                        // the "#" unlike AssignTalkButtonText.
                        text = JWSchedulerDataObject.GetPublicSpeakerCongregationName(awayTalkAssignment.OutgoingTalkCongregationID, awayTalkAssignment) + "  #" + awayTalkAssignment.OutlineNumber;
                    }
                    // The switch has cases for slots 0 to 11 only, so a row holds data for at most
                    // twelve speakers.
                    switch (i)
                    {
                        case 0:
                            displayAwayPublicTalkSchedule.Speaker1AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker1Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker1SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 1:
                            displayAwayPublicTalkSchedule.Speaker2AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker2Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker2SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 2:
                            displayAwayPublicTalkSchedule.Speaker3AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker3Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker3SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 3:
                            displayAwayPublicTalkSchedule.Speaker4AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker4Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker4SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 4:
                            displayAwayPublicTalkSchedule.Speaker5AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker5Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker5SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 5:
                            displayAwayPublicTalkSchedule.Speaker6AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker6Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker6SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 6:
                            displayAwayPublicTalkSchedule.Speaker7AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker7Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker7SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 7:
                            displayAwayPublicTalkSchedule.Speaker8AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker8Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker8SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 8:
                            displayAwayPublicTalkSchedule.Speaker9AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker9Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker9SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 9:
                            displayAwayPublicTalkSchedule.Speaker10AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker10Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker10SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 10:
                            displayAwayPublicTalkSchedule.Speaker11AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker11Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker11SharingRequestStatus = sharingRequestStatus;
                            break;
                        case 11:
                            displayAwayPublicTalkSchedule.Speaker12AssignmentText = text;
                            displayAwayPublicTalkSchedule.Speaker12Availability = availability;
                            displayAwayPublicTalkSchedule.Speaker12SharingRequestStatus = sharingRequestStatus;
                            break;
                    }
                }
                PublicTalkAwaySchedule.Add(displayAwayPublicTalkSchedule);
            }
            // Headers are blanked first so that columns with no speaker on a short page show
            // nothing instead of a name left from an earlier page.
            ClearDisplayAwaySpeakers();
            for (int j = 0; j < JWSchedulerDataObject.Settings.AwaySpeakersPerPage; j++)
            {
                // Uses the same index formula as the row loop, so header n names the speaker whose
                // data fills slot n.
                Person awaySpeaker = _awaySpeakers.ElementAtOrDefault(AwaySpeakerStartIndex - 1 + j);
                if (awaySpeaker != null)
                {
                    switch (j)
                    {
                        case 0:
                            DisplayAwaySpeakers.Speaker1 = awaySpeaker.DisplayName;
                            break;
                        case 1:
                            DisplayAwaySpeakers.Speaker2 = awaySpeaker.DisplayName;
                            break;
                        case 2:
                            DisplayAwaySpeakers.Speaker3 = awaySpeaker.DisplayName;
                            break;
                        case 3:
                            DisplayAwaySpeakers.Speaker4 = awaySpeaker.DisplayName;
                            break;
                        case 4:
                            DisplayAwaySpeakers.Speaker5 = awaySpeaker.DisplayName;
                            break;
                        case 5:
                            DisplayAwaySpeakers.Speaker6 = awaySpeaker.DisplayName;
                            break;
                        case 6:
                            DisplayAwaySpeakers.Speaker7 = awaySpeaker.DisplayName;
                            break;
                        case 7:
                            DisplayAwaySpeakers.Speaker8 = awaySpeaker.DisplayName;
                            break;
                        case 8:
                            DisplayAwaySpeakers.Speaker9 = awaySpeaker.DisplayName;
                            break;
                        case 9:
                            DisplayAwaySpeakers.Speaker10 = awaySpeaker.DisplayName;
                            break;
                        case 10:
                            DisplayAwaySpeakers.Speaker11 = awaySpeaker.DisplayName;
                            break;
                        case 11:
                            DisplayAwaySpeakers.Speaker12 = awaySpeaker.DisplayName;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Column 0 is never a speaker. Column n maps to zero-based index start-1+n-1, and the
        /// bound check start-1+n &lt;= count keeps that index below count. Example: start 5 and
        /// column 2 give index 5, the sixth speaker, which needs at least six speakers.
        /// </summary>
        private void SetSelectedPublicSpeaker()
        {
            if (SelectedCell.Column != null && SelectedCell.Column.DisplayIndex > 0 && AwaySpeakerStartIndex - 1 + SelectedCell.Column.DisplayIndex <= _awaySpeakers.Count())
            {
                SelectedPublicSpeaker = _awaySpeakers.ElementAtOrDefault(AwaySpeakerStartIndex - 1 + SelectedCell.Column.DisplayIndex - 1);
            }
        }

        /// <summary>
        /// Loads the selected assignment into the editing fields that the dialog binds to; when
        /// there is no assignment only Notes is reset here, and the other fields are expected to be
        /// blank already from the end of AssignTalkExecute.
        /// </summary>
        private void SetExistingAwayPublicTalkData()
        {
            SetSelectedAssignment();
            SelectedPublicSpeakerRequest = null;
            if (SelectedAssignment != null)
            {
                // Only a request linked through RequestID and not cancelled or denied counts, so a
                // closed request no longer blocks the dialog.
                SelectedPublicSpeakerRequest = JWSchedulerDataObject.PublicSpeakerRequestsList.FirstOrDefault((PublicSpeakerRequest x) => x.ID == SelectedAssignment.RequestID && x.Status != PublicSpeakerRequestStatus.Cancelled && x.Status != PublicSpeakerRequestStatus.Denied);
                // An empty OutgoingTalkCongregationID means the talk went to a typed-in
                // congregation name instead of a listed one.
                if (!string.IsNullOrWhiteSpace(SelectedAssignment.OutgoingTalkCongregationID))
                {
                    // The flag is set before the field it keeps, because the flag's setter clears
                    // the other field; reversing the order would wipe the value just loaded.
                    OtherCongregationSelected = false;
                    SelectedPublicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault((PublicSpeakerCongregation x) => x.ID == SelectedAssignment.OutgoingTalkCongregationID);
                }
                else
                {
                    OtherCongregationSelected = true;
                    OtherCongregationName = SelectedAssignment.VisitingCongregationName;
                }
                // An OutlineNumber with no matching outline, such as the 0 saved when none was
                // picked, leaves SelectedOutline null.
                SelectedOutline = JWSchedulerDataObject.ProgramLanguageOutlines.FirstOrDefault((Outline x) => x.Number == SelectedAssignment.OutlineNumber);
                Notes = SelectedAssignment.Notes;
            }
            else
            {
                Notes = "";
            }
        }

        /// <summary>
        /// Creates or updates the away talk for the selected week and speaker from the dialog
        /// fields. AssignTalkExecute calls it only when a listed congregation is chosen or the
        /// typed name is not blank, so one of the two branches below fills the assignment.
        /// </summary>
        private void SetOutgoingTalk()
        {
            // With no outline picked the talk is saved with outline number 0.
            int number = 0;
            if (SelectedOutline != null)
            {
                number = SelectedOutline.Number;
            }
            Assignment assignment = new Assignment();
            // Only an away talk is looked up here, so a local talk for the same week is left alone
            // and a separate away talk is created.
            Assignment existingAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault((Assignment x) => x.Date.Date == SelectedDate.Date && x.PersonID == SelectedPublicSpeaker.PersonID && x.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID && x.Type == AssignmentTypes.AwayPublicTalk);
            if (existingAssignment != null)
            {
                assignment = existingAssignment;
            }
            if (SelectedPublicSpeakerCongregation != null)
            {
                // A new assignment gets its ID only when it is first saved; an existing one keeps
                // its ID.
                if (assignment.ID == 0)
                {
                    assignment.ID = JWSchedulerDataObject.AssignmentNextID();
                }
                assignment.Date = SelectedDate.Date;
                assignment.Type = AssignmentTypes.AwayPublicTalk;
                assignment.PersonID = SelectedPublicSpeaker.PersonID;
                assignment.OutgoingTalkCongregationID = SelectedPublicSpeakerCongregation.ID;
                assignment.PublicSpeakerCongregationID = JWSchedulerDataObject.Congregation.ID;
                assignment.OutlineNumber = number;
            }
            else if (OtherCongregationName != "")
            {
                if (assignment.ID == 0)
                {
                    assignment.ID = JWSchedulerDataObject.AssignmentNextID();
                }
                assignment.Date = SelectedDate.Date;
                assignment.Type = AssignmentTypes.AwayPublicTalk;
                assignment.PersonID = SelectedPublicSpeaker.PersonID;
                assignment.PublicSpeakerCongregationID = JWSchedulerDataObject.Congregation.ID;
                assignment.OutlineNumber = number;
                // Blanking the congregation ID marks the talk as going to a typed-in name, which
                // is how SetExistingAwayPublicTalkData tells the two kinds apart.
                assignment.OutgoingTalkCongregationID = "";
                assignment.VisitingCongregationName = OtherCongregationName;
            }
            assignment.Notes = Notes;
            // An existing assignment was changed on the object returned by AssignmentsList and is
            // not passed back through AddUpdateAssignment; only a new one is added.
            if (existingAssignment == null)
            {
                JWSchedulerDataObject.AddUpdateAssignment(assignment, false);
            }
            // Clearing the speaker runs RefreshView, which also clears SelectedAssignment until
            // the user selects a cell again.
            SelectedPublicSpeaker = null;
        }

        /// <summary>
        /// Each command property builds a new RelayCommand on every read, so no command holds state
        /// between uses.
        /// </summary>
        public ICommand DataGridSelectionChanged => new RelayCommand(DataGridSelectionChangedExecute);

        private void DataGridSelectionChangedExecute()
        {
        }

        public ICommand PreviousPage => new RelayCommand(PreviousPageExecute, CanPreviousPageExecute);

        /// <summary>
        /// Stepping back one column is allowed only while the page does not start at the first
        /// speaker.
        /// </summary>
        private bool CanPreviousPageExecute()
        {
            return AwaySpeakerStartIndex > 1;
        }

        private void PreviousPageExecute()
        {
            AwaySpeakerStartIndex--;
            SetPublicTalkAwaySchedule();
            SelectedPublicSpeaker = null;
        }

        public ICommand PreviousPageMultiple => new RelayCommand(PreviousPageMultipleExecute, CanPreviousPageMultipleExecute);

        private bool CanPreviousPageMultipleExecute()
        {
            return AwaySpeakerStartIndex > 1;
        }

        /// <summary>
        /// Moves back a full page, clamped at 1: start 4 with 6 per page gives -2, which becomes 1.
        /// </summary>
        private void PreviousPageMultipleExecute()
        {
            AwaySpeakerStartIndex -= JWSchedulerDataObject.Settings.AwaySpeakersPerPage;
            if (AwaySpeakerStartIndex < 1)
            {
                AwaySpeakerStartIndex = 1;
            }
            SetPublicTalkAwaySchedule();
            SelectedPublicSpeaker = null;
        }

        public ICommand NextPage => new RelayCommand(NextPageExecute, CanNextPageExecute);

        /// <summary>
        /// Enabled while at least one speaker lies beyond the current page: with 10 speakers and 6
        /// per page, start 4 (showing 4 to 9) is allowed and moves to 5; start 5 (showing 5 to 10)
        /// is not.
        /// </summary>
        private bool CanNextPageExecute()
        {
            // Reads the live list count, not the _awaySpeakers snapshot, so a speaker added since
            // the last rebuild can enable paging.
            return AwaySpeakerStartIndex <= JWSchedulerDataObject.AwayPublicSpeakersListWithPending.Count - JWSchedulerDataObject.Settings.AwaySpeakersPerPage;
        }

        private void NextPageExecute()
        {
            AwaySpeakerStartIndex++;
            SetPublicTalkAwaySchedule();
            SelectedPublicSpeaker = null;
        }

        public ICommand NextPageMultiple => new RelayCommand(NextPageMultipleExecute, CanNextPageMultipleExecute);

        private bool CanNextPageMultipleExecute()
        {
            return AwaySpeakerStartIndex <= JWSchedulerDataObject.AwayPublicSpeakersListWithPending.Count - JWSchedulerDataObject.Settings.AwaySpeakersPerPage;
        }

        /// <summary>
        /// Moves forward a full page but clamps so the last page is full: with 10 speakers and 6
        /// per page, start 1 becomes 7, which exceeds 5 and is set back to 5, showing speakers 5 to
        /// 10.
        /// </summary>
        private void NextPageMultipleExecute()
        {
            AwaySpeakerStartIndex += JWSchedulerDataObject.Settings.AwaySpeakersPerPage;
            if (AwaySpeakerStartIndex > JWSchedulerDataObject.AwayPublicSpeakersListWithPending.Count() - JWSchedulerDataObject.Settings.AwaySpeakersPerPage + 1)
            {
                AwaySpeakerStartIndex = JWSchedulerDataObject.AwayPublicSpeakersListWithPending.Count() - JWSchedulerDataObject.Settings.AwaySpeakersPerPage + 1;
            }
            SetPublicTalkAwaySchedule();
            SelectedPublicSpeaker = null;
        }

        public ICommand UpdateAwaySpeakersPerPage => new RelayCommand(UpdateAwaySpeakersPerPageExecute);

        /// <summary>
        /// Applies a changed speakers-per-page setting: the end index is raised again and the grid
        /// is rebuilt; the start index is kept as it was.
        /// </summary>
        private void UpdateAwaySpeakersPerPageExecute()
        {
            RaisePropertyChanged("AwaySpeakerEndIndex");
            SetPublicTalkAwaySchedule();
            SelectedPublicSpeaker = null;
        }

        public ICommand AssignTalk => new RelayCommand(AssignTalkExecute, CanAssignTalkExecute);

        /// <summary>
        /// Requires Edit access to public-talk scheduling plus a selected week and speaker; an
        /// existing assignment whose type is None disables the button.
        /// </summary>
        private bool CanAssignTalkExecute()
        {
            if (JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit && SelectedDate != DateTime.MinValue && SelectedPublicSpeaker != null)
            {
                if (SelectedAssignment != null)
                {
                    return SelectedAssignment.Type != AssignmentTypes.None;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the assign dialog for the selected week and speaker, then saves, deletes or leaves
        /// the talk depending on what the user changed, and finally rebuilds the grid and blanks
        /// the editing fields.
        /// </summary>
        public void AssignTalkExecute()
        {
            Assignment existingAssignmentThisWeekend = GetExistingAssignmentThisWeekend(SelectedDate.Date, SelectedPublicSpeaker);
            // Another kind of weekend assignment only raises a warning; the dialog result is not
            // checked and the flow continues either way.
            if (existingAssignmentThisWeekend != null && existingAssignmentThisWeekend.Type != AssignmentTypes.AwayPublicTalk)
            {
                new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.WarningPersonAlreadyHasAssignmentThisWeekend + Environment.NewLine + JWSchedulerDataObject.GetAssignmentName(existingAssignmentThisWeekend.Type))
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                }.ShowDialog();
            }
            // The fields are loaded first and then copied, so the copies hold the values from
            // before the dialog and show whether the user changed anything.
            SetExistingAwayPublicTalkData();
            PublicSpeakerCongregation oldSpeakerCongregation = SelectedPublicSpeakerCongregation;
            string oldOtherCongregationName = OtherCongregationName;
            Outline oldSelectedOutline = SelectedOutline;
            string oldNotes = Notes;
            // A talk tied to an open request is not edited here; the notification lets a listener
            // take over the request.
            if (SelectedPublicSpeakerRequest != null)
            {
                RaisePropertyChanged("ProcessIncomingOpenRequest");
            }
            else if (new PublicTalksAwaySelectPublicTalkView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() == true)
            {
                // A blank congregation and a name that is empty or only spaces mean the user
                // cleared the talk, so it is deleted.
                if (SelectedPublicSpeakerCongregation == null && string.IsNullOrWhiteSpace(OtherCongregationName))
                {
                    // SelectedAssignment can be an away or a local talk, and whichever it is gets
                    // deleted here.
                    if (SelectedAssignment != null)
                    {
                        JWSchedulerDataObject.DeleteAssignment(SelectedAssignment.ID);
                    }
                    else
                    {
                        // Fallback when SelectedAssignment was not resolved: only an away talk of
                        // this speaker for this congregation on that date is deleted.
                        Assignment assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault((Assignment x) => x.Date.Date == SelectedDate.Date && x.PersonID == SelectedPublicSpeaker.PersonID && x.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID && x.Type == AssignmentTypes.AwayPublicTalk);
                        if (assignment != null)
                        {
                            JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                        }
                    }
                }
                else if (oldSpeakerCongregation != SelectedPublicSpeakerCongregation || oldOtherCongregationName != OtherCongregationName || oldSelectedOutline != SelectedOutline || oldNotes != Notes)
                {
                    // Congregation and outline are compared by reference, so picking the same
                    // object again counts as no change and nothing is saved.
                    SetOutgoingTalk();
                }
            }
            // The grid is rebuilt whether the dialog was confirmed or cancelled, and the fields
            // are blanked so the next dialog does not start with this talk's values.
            SetPublicTalkAwaySchedule();
            SelectedPublicSpeakerCongregation = null;
            OtherCongregationName = "";
            SelectedOutline = null;
        }

        public ICommand ClearCongregation => new RelayCommand(ClearCongregationExecute, CanClearCongregationExecute);

        /// <summary>
        /// Clearing is blocked while a request that is not cancelled is linked, so the user cannot
        /// drop a congregation with a live request.
        /// </summary>
        private bool CanClearCongregationExecute()
        {
            return NoPendingRequest;
        }

        private void ClearCongregationExecute()
        {
            SelectedPublicSpeakerCongregation = null;
            OtherCongregationName = "";
        }

        public ICommand ClearOutline => new RelayCommand(ClearOutlineExecute, CanClearOutlineExecute);

        private bool CanClearOutlineExecute()
        {
            if (SelectedOutline != null)
            {
                return NoPendingRequest;
            }
            return false;
        }

        private void ClearOutlineExecute()
        {
            SelectedOutline = null;
        }

        public ICommand Swap => new RelayCommand(SwapExecute, CanSwapExecute);

        /// <summary>
        /// Only an away talk not tied to a request (RequestID 0) can be moved; it also needs a
        /// non-zero ProgramStatus and Edit access.
        /// </summary>
        private bool CanSwapExecute()
        {
            if (SelectedPublicSpeaker != null && SelectedAssignment != null && SelectedAssignment.RequestID == 0 && SelectedAssignment.Type == AssignmentTypes.AwayPublicTalk && JWSchedulerDataObject.ProgramStatus != 0)
            {
                return JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
            }
            return false;
        }

        /// <summary>
        /// Moves the selected away talk to another week and/or another speaker: it builds the list
        /// of grid weeks, opens the swap dialog with the current week and speaker preselected, asks
        /// for confirmation, then replaces the old assignment with a new one.
        /// </summary>
        private void SwapExecute()
        {
            SwapDatesDisplay.Clear();
            List<DateTime> swapDates = new List<DateTime>();
            // The rows are seven days apart from the first to the last, so this list has the same
            // dates in the same order as the grid rows.
            for (DateTime dateTime = PublicTalkAwaySchedule.FirstOrDefault().Date; dateTime <= PublicTalkAwaySchedule.LastOrDefault().Date; dateTime = dateTime.AddDays(7.0))
            {
                SwapDatesDisplay.Add(dateTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat));
                swapDates.Add(dateTime);
            }
            // IndexOf compares the full DateTime; a SelectedDate taken from a row is a midnight
            // Saturday and matches, any other value gives -1.
            SelectedSwapToDateIndex = swapDates.IndexOf(SelectedDate);
            // Preselects the same speaker, found by ID in the live list, so the default choice is
            // "same speaker".
            SelectedSwapToSpeaker = JWSchedulerDataObject.AwayPublicSpeakersListWithPending.FirstOrDefault((Person x) => x.ID == SelectedPublicSpeaker.ID);
            // All three conditions must pass in order: the dialog is confirmed, the week or the
            // speaker actually differs, and the user confirms again.
            if (new PublicTalksAwaySwapView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() == true && (swapDates[SelectedSwapToDateIndex].Date != SelectedDate.Date || SelectedPublicSpeaker.ID != SelectedSwapToSpeaker.ID) && new CustomAreYouSure
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() == true)
            {
                // The target speaker must have no away or local talk on the target date, for any
                // congregation; if one exists the swap stops and the grid is not rebuilt.
                if (JWSchedulerDataObject.AssignmentsList.Any((Assignment x) => x.Date.Date == swapDates[SelectedSwapToDateIndex].Date && x.PersonID == SelectedSwapToSpeaker.PersonID && (x.Type == AssignmentTypes.AwayPublicTalk || x.Type == AssignmentTypes.LocalPublicTalk)))
                {
                    new CustomMessageInformationSmallView("Error: Already has a Public Talk on that date.")
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();
                    return;
                }
                // The source talk is looked up without the congregation filter used in
                // SetSelectedAssignment, by date, speaker and away type only.
                Assignment assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault((Assignment x) => x.Date.Date == SelectedDate.Date && x.PersonID == SelectedPublicSpeaker.PersonID && x.Type == AssignmentTypes.AwayPublicTalk);
                if (assignment != null)
                {
                    // A swap is a new assignment with a new ID rather than an edit, keeping the
                    // congregation fields and notes of the old one.
                    Assignment swappedAssignment = new Assignment
                    {
                        ID = JWSchedulerDataObject.AssignmentNextID(),
                        Date = swapDates[SelectedSwapToDateIndex],
                        Type = AssignmentTypes.AwayPublicTalk,
                        PersonID = SelectedSwapToSpeaker.PersonID,
                        OutgoingTalkCongregationID = assignment.OutgoingTalkCongregationID,
                        PublicSpeakerCongregationID = assignment.PublicSpeakerCongregationID,
                        VisitingCongregationName = assignment.VisitingCongregationName,
                        Notes = assignment.Notes
                    };
                    // The outline carries over only when the speaker stays the same; for a new
                    // speaker it is left unset on the new assignment.
                    if (SelectedPublicSpeaker.ID == SelectedSwapToSpeaker.ID)
                    {
                        swappedAssignment.OutlineNumber = assignment.OutlineNumber;
                    }
                    // The new ID is taken before the old one is deleted, so the two IDs are always
                    // different.
                    JWSchedulerDataObject.DeleteAssignment(assignment.ID);
                    JWSchedulerDataObject.AddUpdateAssignment(swappedAssignment, false);
                }
                SetPublicTalkAwaySchedule();
            }
        }

        /// <summary>
        /// Blanks all twelve header slots, including ones past the current page size.
        /// </summary>
        private void ClearDisplayAwaySpeakers()
        {
            DisplayAwaySpeakers.Speaker1 = "";
            DisplayAwaySpeakers.Speaker2 = "";
            DisplayAwaySpeakers.Speaker3 = "";
            DisplayAwaySpeakers.Speaker4 = "";
            DisplayAwaySpeakers.Speaker5 = "";
            DisplayAwaySpeakers.Speaker6 = "";
            DisplayAwaySpeakers.Speaker7 = "";
            DisplayAwaySpeakers.Speaker8 = "";
            DisplayAwaySpeakers.Speaker9 = "";
            DisplayAwaySpeakers.Speaker10 = "";
            DisplayAwaySpeakers.Speaker11 = "";
            DisplayAwaySpeakers.Speaker12 = "";
        }

        /// <summary>
        /// Recomputes the assignment first, because several of the raised properties read
        /// SelectedAssignment and would otherwise show stale values.
        /// </summary>
        private void RefreshView()
        {
            SetSelectedAssignment();
            RaisePropertyChanged("SelectedPublicSpeakerCongregationMeetingText");
            RaisePropertyChanged("SpecialEvent");
            RaisePropertyChanged("SpecialEventName");
            RaisePropertyChanged("DisplayDate");
            RaisePropertyChanged("AssignTalkButtonText");
            RaisePropertyChanged("NoPendingRequest");
            RaisePropertyChanged("SpeakersAwayThisWeekCount");
            RaisePropertyChanged("MaximumAwaySpeakersPerWeekColor");
        }

        /// <summary>
        /// Despite the name, only assignments on the same calendar date are matched, not the whole
        /// weekend; the type filter comes from IsAssignmentPublicTalkOrWeekend, and a null speaker
        /// gives null.
        /// </summary>
        private Assignment GetExistingAssignmentThisWeekend(DateTime date, Person speaker)
        {
            if (speaker == null)
            {
                return null;
            }
            return JWSchedulerDataObject.AssignmentsList.FirstOrDefault(delegate(Assignment x)
            {
                if (HelperMethods.IsAssignmentPublicTalkOrWeekend(x.Type) && x.Date.Date == date.Date)
                {
                    return x.PersonID == speaker.PersonID;
                }
                return false;
            });
        }
    }
}
