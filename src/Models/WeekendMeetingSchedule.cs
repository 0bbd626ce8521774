/*
 * Defines two objects for weekend meetings. The first is a stored record for one date and one
 * language group, holding a no-meeting flag and keyed by date plus group ID. The second is a flat,
 * JSON-serializable summary of one weekend's program, filled by CreateSchedule from a
 * JWSchedulerDataObject. CreateSchedule works out the meeting start time and picks the
 * congregation's or the language group's UI text, outlines and songs. It then checks the matching
 * record for the no-meeting flag and copies event text, assignments, hospitality duty and away
 * speakers into string properties. Notifying setters raise a change event only when the new value
 * differs from the old one.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Per-date, per-language-group record; CreateSchedule locates it by comparing the date part of
    /// Date and LanguageGroupID as a string.
    /// </summary>
    public class WeekendMeetingSchedule : ObservableObject
    {
        private DateTime _date;
        private bool _noMeeting;

        /// <summary>
        /// Computed and read-only, yet still serialized: eight digits of year, month and day, a
        /// hyphen, then LanguageGroupID, so with the default group ID the value ends in "--2".
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public string ID
        {

            get => $"{this.Date:yyyyMMdd}-{this.LanguageGroupID}";
        }

        /// <summary>
        /// DefaultValueHandling.Include makes Json.NET write this value even when it equals the
        /// type default, whatever the serializer-wide setting is.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Only the date part matters to the lookup in CreateSchedule; the time part is ignored
        /// there.
        /// </summary>
        [JsonProperty(PropertyName = "d")]
        public DateTime Date
        {
            get
            {
                return this._date;
            }
            set
            {
                if (this._date != value)
                {
                    this._date = value;
                    this.RaisePropertyChanged("Date");
                }
            }
        }

        /// <summary>
        /// Read by CreateSchedule to stop filling a weekend's summary after its header fields are
        /// set.
        /// </summary>
        [JsonProperty(PropertyName = "nm")]
        public bool NoMeeting
        {
            get
            {
                return this._noMeeting;
            }
            set
            {
                if (this._noMeeting != value)
                {
                    this._noMeeting = value;
                    this.RaisePropertyChanged("NoMeeting");
                }
            }
        }

        /// <summary>
        /// Kept as a string, so it must match languageGroup.ID.ToString() exactly for the lookup in
        /// CreateSchedule to find this record.
        /// </summary>
        [JsonProperty(PropertyName = "lGID")]
        public string LanguageGroupID { get; set; } = "-2";
    }

    /// <summary> An object used by the Weekend Meeting Schedule Assignment Cloud App to display property data. </summary>
    class WeekendMeetingScheduleAssignmentsAppObject : ObservableObject
    {
        #region "Constructors"

        /// <summary>
        /// No setup is done here; every property relies on its initializer or backing-field default
        /// until CreateSchedule runs.
        /// </summary>
        public WeekendMeetingScheduleAssignmentsAppObject()
        {
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Holds the date argument given to CreateSchedule in yyyy-MM-dd form, while Date holds the
        /// computed meeting start time.
        /// </summary>
        [JsonProperty(PropertyName = "wd")]
        public string WeekDate { get; set; } = "";

        [JsonProperty(PropertyName = "d")]
        public string Date { get; set; } = "";

        /// <summary>
        /// Set only when CreateSchedule is called with updated true; otherwise it stays empty or
        /// keeps an earlier value.
        /// </summary>
        [JsonProperty(PropertyName = "t")]
        public string Timestamp { get; set; } = "";

        [JsonProperty(PropertyName = "nM")]
        public bool NoMeeting { get; set; }

        /// <summary>
        /// DefaultValue tells Json.NET that "" is this property's default, for serializer settings
        /// that ignore or populate default values.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "pTT")]
        public string PublicTalkTitle
        {
            get
            {
                return this._publicTalkTitle;
            }

            set
            {
                if (this._publicTalkTitle != value)
                {
                    this._publicTalkTitle = value;
                    this.RaisePropertyChanged("PublicTalkTitle");
                }
            }
        }

        /// <summary>
        /// Stays 0 unless an outline with a matching number is found in the chosen outline list.
        /// </summary>
        private int _publicTalkNumber;

        /// <summary>
        /// CreateSchedule sets this only when an outline with the matching number is found; the
        /// OutlineName fallbacks leave it unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "pTN")]
        public int PublicTalkNumber
        {
            get
            {
                return this._publicTalkNumber;
            }

            set
            {
                if (this._publicTalkNumber != value)
                {
                    this._publicTalkNumber = value;
                    this.RaisePropertyChanged("PublicTalkNumber");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "pTST")]
        public string PublicTalkSongTitle
        {
            get
            {
                return this._publicTalkSongTitle;
            }

            set
            {
                if (this._publicTalkSongTitle != value)
                {
                    this._publicTalkSongTitle = value;
                    this.RaisePropertyChanged("PublicTalkSongTitle");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "pSN")]
        public string PublicSpeakerName
        {
            get
            {
                return this._publicSpeakerName;
            }

            set
            {
                if (this._publicSpeakerName != value)
                {
                    this._publicSpeakerName = value;
                    this.RaisePropertyChanged("PublicSpeakerName");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "pSID")]
        public string PublicSpeakerPersonID { get; set; } = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "pSC")]
        public string PublicSpeakerCongregation
        {
            get
            {
                return this._publicSpeakerCongregation;
            }

            set
            {
                if (this._publicSpeakerCongregation != value)
                {
                    this._publicSpeakerCongregation = value;
                    this.RaisePropertyChanged("PublicSpeakerCongregation");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cOT")]
        public string COServiceTalkThemeAndSong
        {
            get
            {
                return this._cOServiceTalkThemeAndSong;
            }

            set
            {
                if (this._cOServiceTalkThemeAndSong != value)
                {
                    this._cOServiceTalkThemeAndSong = value;
                    this.RaisePropertyChanged("COServiceTalkThemeAndSong");
                }
            }
        }

        /// <summary>
        /// The setter compares references, so replacing the list notifies both this property and
        /// the derived names text. Changing the existing list in place does not notify anyone,
        /// which is why CreateSchedule raises both events by hand.
        /// </summary>
        [JsonProperty(PropertyName = "wASNL")]
        public List<string> WeekendAwaySpeakersList
        {
            get
            {
                return this._weekendAwaySpeakersList;
            }

            set
            {
                if (this._weekendAwaySpeakersList != value)
                {
                    this._weekendAwaySpeakersList = value;
                    this.RaisePropertyChanged("WeekendAwaySpeakersList");
                    this.RaisePropertyChanged("WeekendAwaySpeakersNames");
                }
            }
        }

        /// <summary>
        /// Each list entry already contains a line break between name and congregation, so two away
        /// speakers produce four lines here.
        /// </summary>
        [JsonIgnore]
        public string WeekendAwaySpeakersNames
        {
            get
            {
                return string.Join(Environment.NewLine, WeekendAwaySpeakersList);
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cN")]
        public string WeekendChairmanName
        {
            get
            {
                return this._weekendChairmanName;
            }

            set
            {
                if (this._weekendChairmanName != value)
                {
                    this._weekendChairmanName = value;
                    this.RaisePropertyChanged("WeekendChairmanName");
                }
            }
        }

        /// <summary>
        /// Plain auto-property, so setting it raises no change notification, unlike the matching
        /// name property.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cID")]
        public string WeekendChairmanPersonID { get; set; } = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "rN")]
        public string WeekendReaderName
        {
            get
            {
                return this._weekendReaderName;
            }

            set
            {
                if (this._weekendReaderName != value)
                {
                    this._weekendReaderName = value;
                    this.RaisePropertyChanged("WeekendReaderName");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "rID")]
        public string WeekendReaderPersonID { get; set; } = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "c1N")]
        public string WeekendCustom1Name
        {
            get
            {
                return this._weekendCustom1Name;
            }

            set
            {
                if (this._weekendCustom1Name != value)
                {
                    this._weekendCustom1Name = value;
                    this.RaisePropertyChanged("WeekendCustom1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "c1ID")]
        public string WeekendCustom1PersonID { get; set; } = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "c2N")]
        public string WeekendCustom2Name
        {
            get
            {
                return this._weekendCustom2Name;
            }

            set
            {
                if (this._weekendCustom2Name != value)
                {
                    this._weekendCustom2Name = value;
                    this.RaisePropertyChanged("WeekendCustom2Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "c2ID")]
        public string WeekendCustom2PersonID { get; set; } = "";

        /// <summary>
        /// Copied from the local public talk assignment's SpeakerAvailableHospitality, not from the
        /// hospitality duty.
        /// </summary>
        [JsonProperty(PropertyName = "hA")]
        public bool WeekendHospitalityAvailability { get; set; }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "hN")]
        public string WeekendHospitalityName
        {
            get
            {
                return this._weekendHospitalityName;
            }

            set
            {
                if (this._weekendHospitalityName != value)
                {
                    this._weekendHospitalityName = value;
                    this.RaisePropertyChanged("WeekendHospitalityName");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "hID")]
        public string WeekendHospitalityPersonID { get; set; } = "";

        /// <summary>
        /// Filled in step with WeekendAwaySpeakersList, so index i in both lists refers to the same
        /// assignment.
        /// </summary>
        [JsonProperty(PropertyName = "wASIDL")]
        public List<string> WeekendAwayPublicSpeakersPersonIDList { get; set; } = new List<string>();

        /// <summary>
        /// Filled from languageGroup.ID.ToString() by CreateSchedule.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "lGID")]
        public string LanguageGroupID { get; set; } = "";

        #endregion

        #region "Methods"

        /// <summary> Creates this object with values from the JWSchedulerDataObject as it relates to the specified week. </summary>
        public void CreateSchedule(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, OtherGroup languageGroup, bool updated)
        {

            // On a minimum date or a null group it returns before touching anything, so every
            // property keeps its previous value.
            if (date == DateTime.MinValue || languageGroup == null)
            {
                return;
            }

            // The date part alone gives WeekDate; the time of the meeting comes from the helper
            // below.
            this.WeekDate = date.ToString("yyyy-MM-dd");

            // The helper turns the week's date into the actual start date and time for this
            // group's weekend meeting.
            DateTime startTime = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(date, JWSchedulerDataObject, languageGroup);

            // Quoting each colon makes it a literal ':' instead of the current culture's time
            // separator, so the text is the same on any machine.
            this.Date = startTime.ToString("yyyy-MM-dd HH':'mm':'ss");

            // DateTime.Now gives local time; with updated false, Timestamp is left as it was.
            if (updated)
            {
                this.Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH':'mm':'ss");
            }

            this.LanguageGroupID = languageGroup.ID.ToString();

            var congregationLanguageUI = JWSchedulerDataObject.CongregationLanguageUI;
            var congregationLanguageOutlines = JWSchedulerDataObject.CongregationLanguageOutlines;
            var congregationLanguageSongs = JWSchedulerDataObject.CongregationLanguageSongs;

            // Only a positive group ID switches to the group's own resources; an ID of 0 or below
            // keeps the congregation's.
            if (languageGroup.ID > 0)
            {
                congregationLanguageUI = languageGroup.LanguageUI;
                congregationLanguageOutlines = languageGroup.LanguageOutlines;
                congregationLanguageSongs = languageGroup.LanguageSongs;
            }

            // Matching uses .Date on both sides, so a time stored on the record does not stop a
            // match.
            var weekendMeetingSchedule = JWSchedulerDataObject.WeekendMeetingSchedules.FirstOrDefault(x => x.Date.Date == date.Date && x.LanguageGroupID == languageGroup.ID.ToString());

            // With no matching record, NoMeeting keeps its current value (false on a new object).
            if (weekendMeetingSchedule != null)
            {
                this.NoMeeting = weekendMeetingSchedule.NoMeeting;

                // Returning here leaves WeekDate, Date, Timestamp and LanguageGroupID set. Every
                // program field keeps whatever it held before, which stays empty on a freshly
                // created object.
                if (this.NoMeeting)
                {
                    return;
                }
            }

            // When no event is found, COServiceTalkThemeAndSong is left unchanged rather than
            // cleared.
            var congregationEvent = HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, date, languageGroup.ID);

            if (congregationEvent != null)
            {
                // Any other event type clears the circuit overseer text, so a reused object does
                // not carry stale theme text.
                if (congregationEvent.Type == Enums.EventTypes.CircuitOverseer)
                {
                    this.COServiceTalkThemeAndSong = congregationEvent.WeekendServiceTalkTheme;

                    // A closing song of 0 adds nothing. For example, theme "T" with song 12 gives
                    // "T", a line break, then the group's ClosingSong label, ": 12".
                    if (congregationEvent.WeekendClosingSong != 0)
                    {
                        this.COServiceTalkThemeAndSong += Environment.NewLine + congregationLanguageUI.ClosingSong + ": " + congregationEvent.WeekendClosingSong;
                    }
                }
                else
                {
                    this.COServiceTalkThemeAndSong = "";
                }
            }

            // Each lookup takes the first match for this date, group and type. The hospitality
            // lookup below does not filter by language group, so every group for the date gets the
            // same duty.
            var publicTalkAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == Enums.AssignmentTypes.LocalPublicTalk && x.Date.Date == date.Date && x.LanguageGroupID == languageGroup.ID);
            var chairmanAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == Enums.AssignmentTypes.Chairman && x.Date.Date == date.Date && x.LanguageGroupID == languageGroup.ID);
            var readerAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == Enums.AssignmentTypes.WatchtowerReader && x.Date.Date == date.Date && x.LanguageGroupID == languageGroup.ID);
            var custom1Assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == Enums.AssignmentTypes.Custom1 && x.Date.Date == date.Date && x.LanguageGroupID == languageGroup.ID);
            var custom2Assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == Enums.AssignmentTypes.Custom2 && x.Date.Date == date.Date && x.LanguageGroupID == languageGroup.ID);
            var hospitalityDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == Enums.DutyTypes.Hospitality && x.Date.Date == date.Date);

            if (publicTalkAssignment != null)
            {
                // With no outline list, the stored OutlineName is used and PublicTalkNumber is
                // left unchanged.
                if (congregationLanguageOutlines == null)
                {
                    this.PublicTalkTitle = publicTalkAssignment.OutlineName;
                }
                else
                {
                    // Outlines are matched by number, so the title comes from the chosen
                    // language's list rather than the name stored on the assignment.
                    var outline = congregationLanguageOutlines.FirstOrDefault(x => x.Number == publicTalkAssignment.OutlineNumber);

                    if (outline != null)
                    {
                        this.PublicTalkTitle = outline.Title;
                        this.PublicTalkNumber = outline.Number;
                    }
                    else
                    {
                        // The number was not found in the list, so the stored name is used and
                        // PublicTalkNumber stays as before.
                        this.PublicTalkTitle = publicTalkAssignment.OutlineName;
                    }
                }

                // With no song, PublicTalkSongTitle is not reset and keeps any earlier value.
                if (publicTalkAssignment.Song != null)
                {
                    this.PublicTalkSongTitle = JWSchedulerDataObject.GetSongAndTitle(publicTalkAssignment.Song, congregationLanguageSongs);
                }

                // A speaker from this congregation is named through GetPersonName, passing 0 as
                // the first argument and SpeakerID as the last. A visiting speaker is named
                // through GetPublicSpeakerName in first-last format.
                if (publicTalkAssignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                {
                    this.PublicSpeakerName = JWSchedulerDataObject.GetPersonName(0, Enums.NameFormats.DisplayName, publicTalkAssignment.SpeakerID);
                }
                else
                {
                    this.PublicSpeakerName = JWSchedulerDataObject.GetPublicSpeakerName(publicTalkAssignment.SpeakerID, Enums.NameFormats.FirstLastName, publicTalkAssignment);
                }

                // The ID comes from PersonID, while both name lookups above use SpeakerID.
                this.PublicSpeakerPersonID = publicTalkAssignment.PersonID.ToString();
                this.PublicSpeakerCongregation = JWSchedulerDataObject.GetPublicSpeakerCongregationName(publicTalkAssignment.PublicSpeakerCongregationID, publicTalkAssignment);
                this.WeekendHospitalityAvailability = publicTalkAssignment.SpeakerAvailableHospitality;
            }
            else
            {
                // With no public talk, every talk-related field is reset, including hospitality
                // availability.
                this.PublicTalkTitle = "";
                this.PublicTalkNumber = 0;
                this.PublicTalkSongTitle = "";
                this.PublicSpeakerName = "";
                this.PublicSpeakerPersonID = "";
                this.PublicSpeakerCongregation = "";
                this.WeekendHospitalityAvailability = false;
            }

            if (chairmanAssignment != null)
            {
                // Both name and ID come from the same assignment's PersonID, so they stay
                // consistent.
                this.WeekendChairmanName = JWSchedulerDataObject.GetPersonName(chairmanAssignment.PersonID, Enums.NameFormats.DisplayName);
                this.WeekendChairmanPersonID = chairmanAssignment.PersonID.ToString();
            }
            else
            {
                // The chained assignment sets both the name and the ID to "".
                this.WeekendChairmanName = this.WeekendChairmanPersonID = "";
            }

            if (readerAssignment != null)
            {
                this.WeekendReaderName = JWSchedulerDataObject.GetPersonName(readerAssignment.PersonID, Enums.NameFormats.DisplayName);
                this.WeekendReaderPersonID = readerAssignment.PersonID.ToString();
            }
            else
            {
                this.WeekendReaderName = this.WeekendReaderPersonID = "";
            }

            if (custom1Assignment != null)
            {
                // A PersonID of 0 marks a free-text name in PersonName. In that branch the ID
                // property is not touched, and a blank PersonName leaves the old name in place.
                if (custom1Assignment.PersonID != 0)
                {
                    this.WeekendCustom1Name = JWSchedulerDataObject.GetPersonName(custom1Assignment.PersonID, Enums.NameFormats.DisplayName);
                    this.WeekendCustom1PersonID = custom1Assignment.PersonID.ToString();
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(custom1Assignment.PersonName))
                    {
                        this.WeekendCustom1Name = custom1Assignment.PersonName;
                    }
                }
            }
            else
            {
                this.WeekendCustom1Name = this.WeekendCustom1PersonID = "";
            }

            if (custom2Assignment != null)
            {
                // Same rules as Custom1: a nonzero PersonID is looked up by ID, and 0 falls back
                // to the free-text PersonName.
                if (custom2Assignment.PersonID != 0)
                {
                    this.WeekendCustom2Name = JWSchedulerDataObject.GetPersonName(custom2Assignment.PersonID, Enums.NameFormats.DisplayName);
                    this.WeekendCustom2PersonID = custom2Assignment.PersonID.ToString();
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(custom2Assignment.PersonName))
                    {
                        this.WeekendCustom2Name = custom2Assignment.PersonName;
                    }
                }
            }
            else
            {
                this.WeekendCustom2Name = this.WeekendCustom2PersonID = "";
            }

            if (hospitalityDuty != null)
            {
                // The duty's name comes from GetDutyUserName and its ID from UserID, rather than
                // from a PersonID.
                this.WeekendHospitalityName = JWSchedulerDataObject.GetDutyUserName(hospitalityDuty);
                this.WeekendHospitalityPersonID = hospitalityDuty.UserID.ToString();
            }
            else
            {
                this.WeekendHospitalityName = this.WeekendHospitalityPersonID = "";
            }

            // Both lists are cleared and rebuilt in place. Away talks are selected by date and
            // type only, not by language group, and any with PersonID -5 are skipped.
            this.WeekendAwaySpeakersList.Clear();
            this.WeekendAwayPublicSpeakersPersonIDList.Clear();
            foreach (var weekendAwayAssignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == date.Date && x.Type == Enums.AssignmentTypes.AwayPublicTalk).Where(x => x.PersonID != -5))
            {
                // Each entry is the person's display name, a line break, and the outgoing
                // congregation's name in parentheses.
                this.WeekendAwaySpeakersList.Add(JWSchedulerDataObject.GetPersonName(weekendAwayAssignment.PersonID, Enums.NameFormats.DisplayName) + Environment.NewLine + "(" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(weekendAwayAssignment.OutgoingTalkCongregationID, weekendAwayAssignment) + ")");
                this.WeekendAwayPublicSpeakersPersonIDList.Add(weekendAwayAssignment.PersonID.ToString());
            }

            // Clear and Add bypass the setter, so both notifications are raised here so that bound
            // views pick up the rebuilt list and joined text.
            this.RaisePropertyChanged("WeekendAwaySpeakersList");
            this.RaisePropertyChanged("WeekendAwaySpeakersNames");
        }

        #endregion

        #region "Fields"

        /// <summary>
        /// The backing strings start empty, so the getters return "" rather than null until a value
        /// is assigned.
        /// </summary>
        private string _publicTalkTitle = "";
        private string _publicTalkSongTitle = "";
        private string _publicSpeakerName = "";
        private string _publicSpeakerCongregation = "";
        private string _cOServiceTalkThemeAndSong = "";
        /// <summary>
        /// Created here because CreateSchedule calls Clear and Add on this list and never assigns a
        /// new one.
        /// </summary>
        private List<string> _weekendAwaySpeakersList = new List<string>();
        private string _weekendChairmanName = "";
        private string _weekendReaderName = "";
        private string _weekendCustom1Name = "";
        private string _weekendCustom2Name = "";

        private string _weekendHospitalityName = "";

        #endregion
    }
}
