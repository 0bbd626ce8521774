/*
 * Keeps a 60-week list of local public talks for the selected weekend language group, built from
 * the shared data object's assignments, along with the details of the selected talk. Changing the
 * language group rebuilds the list. Selecting a talk looks up its congregation, speaker, outline
 * and request, and the two commands are enabled only when these are set. SetAutoAssign writes
 * speaker assignments through the data object and then rebuilds the list without changing the
 * selection. Weeks are keyed by their Monday, so a talk on any day of a week matches that week's
 * row.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
    /// <summary>
    /// The incoming (local) public talk schedule: who gives the public talk here each weekend.
    /// Asks MainViewModel (through PropertyChanged "ProcessOutgoingNewRequest" / "ProcessOutgoingOpenRequest") to open a
    /// public speaker sharing request for the selected speaker, congregation, outline and date.
    /// </summary>
    internal class PublicTalksLocalViewModel : ObservableObject
    {
        public PublicTalksLocalViewModel(JWSchedulerDataObject jwSchedulerDataObject)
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
                    // Rebuilds with selectWeek true, so in the new group the row for UpdatedDate,
                    // or for this week, becomes selected.
                    SetPublicTalkIncomingSchedule(true);
                }
            }
        }

        /// <summary>
        /// A date to show when the view opens next (set when navigating here from elsewhere).
        /// </summary>
        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// The reference never changes: the list is cleared and refilled in place, so bindings keep
        /// the same collection.
        /// </summary>
        public ObservableCollection<Assignment> PublicTalkIncomingSchedule { get; } = new ObservableCollection<Assignment>();

        private Assignment _selectedPublicTalk;

        public Assignment SelectedPublicTalk
        {
            get { return _selectedPublicTalk; }
            set
            {
                if (_selectedPublicTalk != value)
                {
                    _selectedPublicTalk = value;
                    RaisePropertyChanged("SelectedPublicTalk");

                    // Setting null leaves the detail properties at their previous values.
                    if (value != null)
                    {
                        SelectedPublicSpeakerRequestDate = value.Date;
                        SelectedPublicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsWithSelf.FirstOrDefault(x => x.ID == value.PublicSpeakerCongregationID);
                        // The speaker is looked up by SpeakerID among public speakers first, then
                        // among persons, and is null if found in neither.
                        SelectedPublicSpeaker = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == value.SpeakerID)
                            ?? JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == value.SpeakerID);
                        SelectedOutline = JWSchedulerDataObject.CongregationLanguageOutlines.FirstOrDefault(x => x.Number == value.OutlineNumber);
                        SelectedPublicSpeakerRequest = JWSchedulerDataObject.PublicSpeakerRequestsList.FirstOrDefault(x => x.ID == value.RequestID);
                    }
                }
            }
        }

        private PublicSpeakerCongregation _selectedPublicSpeakerCongregation;

        public PublicSpeakerCongregation SelectedPublicSpeakerCongregation
        {
            get { return _selectedPublicSpeakerCongregation; }
            // This and the other detail setters raise a change notice on every set, even when the
            // value is equal.
            set { _selectedPublicSpeakerCongregation = value; RaisePropertyChanged("SelectedPublicSpeakerCongregation"); }
        }

        private Person _selectedPublicSpeaker;

        public Person SelectedPublicSpeaker
        {
            get { return _selectedPublicSpeaker; }
            set { _selectedPublicSpeaker = value; RaisePropertyChanged("SelectedPublicSpeaker"); }
        }

        private Outline _selectedOutline;

        public Outline SelectedOutline
        {
            get { return _selectedOutline; }
            set { _selectedOutline = value; RaisePropertyChanged("SelectedOutline"); }
        }

        private PublicSpeakerRequest _selectedPublicSpeakerRequest;

        public PublicSpeakerRequest SelectedPublicSpeakerRequest
        {
            get { return _selectedPublicSpeakerRequest; }
            set { _selectedPublicSpeakerRequest = value; RaisePropertyChanged("SelectedPublicSpeakerRequest"); }
        }

        /// <summary>
        /// Holds today until a talk is selected.
        /// </summary>
        private DateTime _selectedPublicSpeakerRequestDate = DateTime.Today;

        public DateTime SelectedPublicSpeakerRequestDate
        {
            get { return _selectedPublicSpeakerRequestDate; }
            set { _selectedPublicSpeakerRequestDate = value; RaisePropertyChanged("SelectedPublicSpeakerRequestDate"); }
        }

        /// <summary>
        /// The ID of the language group at the selected index, or -2 when there is none; the
        /// schedule then matches only assignments carrying that ID.
        /// </summary>
        private int SelectedLanguageGroupID => JWSchedulerDataObject.LanguageGroupsWeekendMeeting.ElementAtOrDefault(SelectedLanguageGroupIndex)?.ID ?? -2;

        /// <summary>
        /// Returns the Monday at or before the date, without time. For Sunday, (0 + 6) % 7 = 6, so
        /// it steps back six days.
        /// </summary>
        private static DateTime WeekStart(DateTime date)
        {
            int diff = ((int)date.DayOfWeek + 6) % 7;
            return date.Date.AddDays(-diff);
        }

        /// <summary>
        /// Fills the schedule with the local public talk of each week (8 weeks back to a year ahead; an empty row where none is set).
        /// </summary>
        /// <param name="selectWeek">true: select the week of UpdatedDate (else this week).</param>
        public void SetPublicTalkIncomingSchedule(bool selectWeek)
        {
            int languageGroupID = SelectedLanguageGroupID;
            List<Assignment> talks = JWSchedulerDataObject.AssignmentsList
                .Where(x => x.Type == AssignmentTypes.LocalPublicTalk && x.LanguageGroupID == languageGroupID).ToList();

            PublicTalkIncomingSchedule.Clear();
            // Rows start on the Monday eight weeks before this week and run for 60 weeks, ending
            // 51 weeks after the current week.
            DateTime first = WeekStart(DateTime.Today).AddDays(-7 * 8);
            for (int week = 0; week < 60; week++)
            {
                DateTime date = first.AddDays(7 * week);
                // When two talks fall in one week, only the first in AssignmentsList is shown. A
                // week with no talk gets a placeholder carrying the date, type and group, and that
                // placeholder is added only to this list.
                Assignment talk = talks.FirstOrDefault(x => WeekStart(x.Date) == date)
                    ?? new Assignment() { Date = date, Type = AssignmentTypes.LocalPublicTalk, LanguageGroupID = languageGroupID };
                PublicTalkIncomingSchedule.Add(talk);
            }

            if (selectWeek)
            {
                // UpdatedDate is used once and then cleared, so later rebuilds fall back to this
                // week.
                DateTime target = WeekStart(UpdatedDate ?? DateTime.Today);
                // Null when no row matches, for example when UpdatedDate lies outside the 60
                // weeks.
                SelectedPublicTalk = PublicTalkIncomingSchedule.FirstOrDefault(x => WeekStart(x.Date) == target);
                UpdatedDate = null;
            }

            RaisePropertyChanged("PublicTalkIncomingSchedule");
        }

        /// <summary>
        /// Assigns local public talks for a number of weeks from the start date.
        /// </summary>
        /// <param name="useOwnSpeakers">use the congregation's own speakers (persons marked for local public talks).</param>
        /// <param name="chooseOutlines">give each talk the outline of the speaker's that was given here longest ago.</param>
        /// <param name="replaceExisting">also replace weeks that already have a talk.</param>
        /// <param name="speakerConfirmed">mark the assigned talks as confirmed.</param>
        public void SetAutoAssign(DateTime startDate, int numberOfWeeks, bool useOwnSpeakers, bool chooseOutlines, bool replaceExisting, bool speakerConfirmed)
        {
            // Only the congregation's own speakers are assigned here. With useOwnSpeakers false,
            // or with no active person flagged for local talks, nothing changes.
            if (!useOwnSpeakers) return;

            int languageGroupID = SelectedLanguageGroupID;
            List<Person> speakers = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForPublicTalksLocal).ToList();
            if (speakers.Count == 0) return;

            for (int week = 0; week < numberOfWeeks; week++)
            {
                // Dates step by whole weeks from startDate's own day and are not moved to Monday,
                // so an existing talk matches only on that exact day.
                DateTime date = startDate.Date.AddDays(7 * week);
                // Re-read from AssignmentsList each week, across all language groups; it feeds the
                // existing-talk check, the speaker order and the outline order.
                List<Assignment> talks = JWSchedulerDataObject.AssignmentsList.Where(x => x.Type == AssignmentTypes.LocalPublicTalk).ToList();
                Assignment existing = talks.FirstOrDefault(x => x.Date.Date == date && x.LanguageGroupID == languageGroupID);
                // Without replaceExisting, a week that already has a talk for this group is
                // skipped.
                if (existing != null && !replaceExisting) continue;

                // Drops speakers whose unavailable period covers the date, then orders the rest by
                // the last date each gave a local talk for this congregation (DateTime.MinValue if
                // never) and takes the first. Example: A spoke 3 weeks ago and B 10 weeks ago, so
                // B is picked; a speaker who never spoke would come before both.
                Person speaker = speakers
                    .Where(x => !JWSchedulerDataObject.UnavailablePeriodsList.Any(u => u.PersonID == x.ID && u.FromDate.Date <= date && u.ToDate.Date >= date))
                    .OrderBy(x => talks.Where(a => a.PersonID == x.PersonID && a.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID).Select(a => a.Date).DefaultIfEmpty(DateTime.MinValue).Max())
                    .FirstOrDefault();
                if (speaker == null) continue;

                // An existing talk is reused and overwritten and keeps its ID. A new talk takes
                // the highest assignment ID plus one, or 1 when there are none.
                Assignment talk = existing ?? new Assignment()
                {
                    ID = JWSchedulerDataObject.Assignments.Count == 0 ? 1 : JWSchedulerDataObject.Assignments.Max(x => x.ID) + 1,
                    Date = date,
                    Type = AssignmentTypes.LocalPublicTalk,
                    LanguageGroupID = languageGroupID
                };
                talk.AssignTo = ScheduleAssignToTypes.Person;
                talk.PublicSpeakerCongregationID = JWSchedulerDataObject.Congregation.ID;
                talk.PersonID = speaker.PersonID;
                talk.PersonName = speaker.DisplayName;
                talk.SpeakerConfirmed = speakerConfirmed;

                // Without chooseOutlines, or when the speaker has no outline numbers, a reused
                // talk keeps its previous outline.
                if (chooseOutlines && speaker.PublicTalkNumbersCanGive != null && speaker.PublicTalkNumbersCanGive.Count > 0)
                {
                    // Picks the speaker's outline whose latest local talk, given by anyone, is
                    // oldest. Outlines never given come first, and ties keep the speaker's list
                    // order. Example: with numbers 12 and 40, where 12 was given 5 weeks ago and
                    // 40 never, 40 is chosen.
                    int outlineNumber = speaker.PublicTalkNumbersCanGive
                        .OrderBy(n => talks.Where(a => a.OutlineNumber == n).Select(a => a.Date).DefaultIfEmpty(DateTime.MinValue).Max())
                        .First();
                    talk.OutlineNumber = outlineNumber;
                    // The title is empty when the number has no outline in the congregation's
                    // language.
                    talk.OutlineName = JWSchedulerDataObject.CongregationLanguageOutlines.FirstOrDefault(x => x.Number == outlineNumber)?.Title ?? "";
                }

                JWSchedulerDataObject.AddUpdateAssignment(talk, false);
            }

            // Rebuilds with selectWeek false, so SelectedPublicTalk and UpdatedDate are not
            // reassigned.
            SetPublicTalkIncomingSchedule(false);
        }

        /// <summary>
        /// Asks for a new public speaker sharing request for the selected speaker, outline and date.
        /// </summary>
        public ICommand ProcessOutgoingNewRequest => new RelayCommand(() => RaisePropertyChanged("ProcessOutgoingNewRequest"), () => SelectedPublicSpeakerCongregation != null);

        /// <summary>
        /// Opens the selected public speaker sharing request.
        /// </summary>
        public ICommand ProcessOutgoingOpenRequest => new RelayCommand(() => RaisePropertyChanged("ProcessOutgoingOpenRequest"), () => SelectedPublicSpeakerRequest != null);
    }
}
