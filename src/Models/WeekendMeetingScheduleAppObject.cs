/*
 * Holds one weekend meeting's schedule for one language group as a record that a view can bind to
 * and that is stored as JSON. The record covers the public talk, chairman, reader, two custom
 * parts, hospitality, speakers giving talks elsewhere, numbered duty slots, cleaning and garden
 * care. CreateSchedule fills it for one date by searching the shared JWSchedulerDataObject's
 * AssignmentsList and DutiesList. Each match becomes a display name plus an ID through that
 * object's name-lookup methods. Name properties raise change notifications through
 * ObservableObject so bound WPF views refresh, while ID properties are silent. The Visibility and
 * joined-names properties are derived, not stored, and CreateSchedule raises their notifications
 * itself after editing lists in place.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Every stored member carries a short JsonProperty key, and Newtonsoft matches those keys, not
    /// the C# names, against serialized data. Renaming a key stops saved values from loading into
    /// that property. Renaming the C# property leaves stored data readable. Members marked
    /// JsonIgnore are rebuilt from other state and are never written out.
    /// </summary>
    public class WeekendMeetingScheduleAppObject : ObservableObject
    {
        #region Properties

        /// <summary>
        /// ID properties like this one are plain auto-properties that raise no change notification,
        /// so a view bound straight to an ID would not refresh when CreateSchedule rewrites it; the
        /// paired name properties are the ones meant for binding. CreateSchedule stores the group's
        /// integer ID as text, so ID 7 becomes "7".
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "lGID")]
        public string LanguageGroupID { get; set; } = "";
        /// <summary>
        /// CreateSchedule writes this only when the language group's ID is above zero, so for a
        /// group with ID 0 or less the name keeps whatever it held before the call.
        /// </summary>
        private string _languageGroupName = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "lGN")]
        public string LanguageGroupName
        {
            get { return _languageGroupName; }
            set
            {
                // The inequality check means assigning the same text again raises nothing. Every
                // notifying setter in this class uses the same pattern. The string passed to
                // RaisePropertyChanged must match the property name exactly, or bindings to the
                // property will not update.
                if (_languageGroupName != value)
                {
                    _languageGroupName = value;
                    RaisePropertyChanged("LanguageGroupName");
                }
            }
        }

        /// <summary>
        /// Newtonsoft uses DefaultValue only under a DefaultValueHandling setting. The property
        /// starts as EventTypes.None from its initializer. CreateSchedule overwrites it only when a
        /// congregation event exists for the weekend; otherwise the earlier value stays.
        /// </summary>
        [DefaultValue(6)]
        [JsonProperty(PropertyName = "eT")]
        public EventTypes EventType { get; set; } = EventTypes.None;
        /// <summary>
        /// Holds the title from the supplied outline list when an outline with the assignment's
        /// number is found; when that list is null or lacks the number, it holds the assignment's
        /// own OutlineName text.
        /// </summary>
        private string _publicTalkTitle = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "pTT")]
        public string PublicTalkTitle
        {
            get { return _publicTalkTitle; }
            set
            {
                if (_publicTalkTitle != value)
                {
                    _publicTalkTitle = value;
                    RaisePropertyChanged("PublicTalkTitle");
                }
            }
        }
        /// <summary>
        /// Not serialized, so after loading from JSON it reads 0 until CreateSchedule runs again.
        /// Only a matching outline sets it to a number, and only a missing public talk assignment
        /// resets it to 0.
        /// </summary>
        private int _publicTalkNumber;
        [JsonIgnore]
        public int PublicTalkNumber
        {
            get { return _publicTalkNumber; }
            set
            {
                if (_publicTalkNumber != value)
                {
                    _publicTalkNumber = value;
                    RaisePropertyChanged("PublicTalkNumber");
                }
            }
        }
        /// <summary>
        /// Filled from GetSongAndTitle only when the public talk assignment carries a song; it is
        /// cleared to empty only when there is no public talk assignment at all.
        /// </summary>
        private string _publicTalkSongTitle = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "pTST")]
        public string PublicTalkSongTitle
        {
            get { return _publicTalkSongTitle; }
            set
            {
                if (_publicTalkSongTitle != value)
                {
                    _publicTalkSongTitle = value;
                    RaisePropertyChanged("PublicTalkSongTitle");
                }
            }
        }


        /// <summary>
        /// Stored from the assignment's PersonID, while the name lookups in CreateSchedule use
        /// SpeakerID, so the two values come from different fields of the same assignment.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "pSID")]
        public string PublicSpeakerPersonID { get; set; } = "";
        /// <summary>
        /// Formatted differently depending on where the speaker comes from: display-name format for
        /// a speaker from this congregation, first-last format for one from elsewhere.
        /// </summary>
        private string _publicSpeakerName = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "pSN")]
        public string PublicSpeakerName
        {
            get { return _publicSpeakerName; }
            set
            {
                if (_publicSpeakerName != value)
                {
                    _publicSpeakerName = value;
                    RaisePropertyChanged("PublicSpeakerName");
                }
            }
        }

        /// <summary>
        /// Resolved by GetPublicSpeakerCongregationName from the assignment's
        /// PublicSpeakerCongregationID, for local and visiting speakers alike.
        /// </summary>
        private string _publicSpeakerCongregation = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "pSC")]
        public string PublicSpeakerCongregation
        {
            get { return _publicSpeakerCongregation; }
            set
            {
                if (_publicSpeakerCongregation != value)
                {
                    _publicSpeakerCongregation = value;
                    RaisePropertyChanged("PublicSpeakerCongregation");
                }
            }
        }

        /// <summary>
        /// Empty unless the weekend's event is a circuit overseer visit. For such a visit it holds
        /// the service talk theme. When a closing song is set, a line break follows the theme, then
        /// the localized closing song label and the song number.
        /// </summary>
        private string _cOServiceTalkThemeAndSong = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cOT")]
        public string COServiceTalkThemeAndSong
        {
            get { return _cOServiceTalkThemeAndSong; }
            set
            {
                if (_cOServiceTalkThemeAndSong != value)
                {
                    _cOServiceTalkThemeAndSong = value;
                    RaisePropertyChanged("COServiceTalkThemeAndSong");
                }
            }
        }

        /// <summary>
        /// Display entries for speakers giving talks elsewhere that weekend, each two lines: the
        /// name, then the congregation in parentheses. CreateSchedule edits this list in place with
        /// Clear and Add, which never calls the setter, so it raises the dependent notifications by
        /// hand.
        /// </summary>
        private List<string> _weekendAwaySpeakersList = new List<string>();
        [JsonProperty(PropertyName = "wASNL")]
        public List<string> WeekendAwaySpeakersList
        {
            get { return _weekendAwaySpeakersList; }
            set
            {
                // Reference comparison: assigning the same list instance again raises nothing,
                // while any new instance, even one with equal contents, raises all three
                // notifications because both derived properties read this list.
                if (_weekendAwaySpeakersList != value)
                {
                    _weekendAwaySpeakersList = value;

                    RaisePropertyChanged("WeekendAwaySpeakersList");
                    RaisePropertyChanged("AwayPublicSpeakersVisibility");
                    RaisePropertyChanged("WeekendAwaySpeakersNames");
                }
            }
        }

        /// <summary>
        /// Joins the entries with line breaks into one text block. Each entry already contains a
        /// line break, so two speakers yield four lines: name A, then A's congregation in
        /// parentheses, then name B, then B's congregation. A null list gives an empty string.
        /// </summary>
        [JsonIgnore]
        public string WeekendAwaySpeakersNames
        {
            get
            {
                if (WeekendAwaySpeakersList != null)
                {
                    return string.Join(Environment.NewLine, WeekendAwaySpeakersList);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Returns Visible when the list has at least one entry and Collapsed when it is empty, so
        /// a bound view can hide the away-speakers section on weekends with none.
        /// </summary>
        [JsonIgnore]
        public Visibility AwayPublicSpeakersVisibility
        {
            get
            {
                if (WeekendAwaySpeakersList.Count > 0)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Parallel to WeekendAwaySpeakersList: CreateSchedule adds to both in the same loop
        /// iteration, so position i in each refers to the same assignment. It has no notifying
        /// setter, and CreateSchedule clears it in place rather than replacing it.
        /// </summary>
        [JsonProperty(PropertyName = "wASIDL")]
        public List<string> WeekendAwayPublicSpeakersPersonIDList { get; set; } = new List<string>();


        /// <summary>
        /// Holds the chairman assignment's PersonID as text, or an empty string when no chairman is
        /// assigned for that date and group.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cID")]
        public string WeekendChairmanPersonID { get; set; } = "";
        /// <summary>
        /// Resolved from PersonID with GetPersonName in display-name format; it is cleared together
        /// with the ID when no chairman assignment matches.
        /// </summary>
        private string _weekendChairmanName = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cN")]
        public string WeekendChairmanName
        {
            get { return _weekendChairmanName; }
            set
            {
                if (_weekendChairmanName != value)
                {
                    _weekendChairmanName = value;
                    RaisePropertyChanged("WeekendChairmanName");
                }
            }
        }

        /// <summary>
        /// Holds the reader assignment's PersonID as text, or an empty string when no reader is
        /// assigned.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "rID")]
        public string WeekendReaderPersonID { get; set; } = "";
        /// <summary>
        /// Resolved and cleared exactly like the chairman name, from the first Watchtower reader
        /// assignment for the date and group.
        /// </summary>
        private string _weekendReaderName = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "rN")]
        public string WeekendReaderName
        {
            get { return _weekendReaderName; }
            set
            {
                if (_weekendReaderName != value)
                {
                    _weekendReaderName = value;
                    RaisePropertyChanged("WeekendReaderName");
                }
            }
        }

        /// <summary>
        /// Written only when the Custom1 assignment links to a person record. An assignment with
        /// only a free-text name leaves this ID as it was.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "c1ID")]
        public string WeekendCustom1PersonID { get; set; } = "";
        /// <summary>
        /// The setter also raises Custom1Visibility, because that property is derived from this
        /// text and a bound view would otherwise keep the old visibility.
        /// </summary>
        private string _weekendCustom1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "c1N")]
        public string WeekendCustom1Name
        {
            get { return _weekendCustom1Name; }
            set
            {
                if (_weekendCustom1Name != value)
                {
                    _weekendCustom1Name = value;
                    RaisePropertyChanged("WeekendCustom1Name");
                    RaisePropertyChanged("Custom1Visibility");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "c2ID")]
        public string WeekendCustom2PersonID { get; set; } = "";
        /// <summary>
        /// Mirrors the Custom 1 name: its setter raises Custom2Visibility, and CreateSchedule fills
        /// it from a person record or a free-text name.
        /// </summary>
        private string _weekendCustom2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "c2N")]
        public string WeekendCustom2Name
        {
            get { return _weekendCustom2Name; }
            set
            {
                if (_weekendCustom2Name != value)
                {
                    _weekendCustom2Name = value;
                    RaisePropertyChanged("WeekendCustom2Name");
                    RaisePropertyChanged("Custom2Visibility");
                }
            }
        }

        /// <summary>
        /// Copied from the public talk assignment's SpeakerAvailableHospitality flag and false when
        /// no public talk is scheduled. It is set independently of the hospitality duty name and ID
        /// below.
        /// </summary>
        private bool _weekendHospitalityAvailability;
        [JsonProperty(PropertyName = "hA")]
        public bool WeekendHospitalityAvailability
        {
            get { return _weekendHospitalityAvailability; }
            set
            {
                if (_weekendHospitalityAvailability != value)
                {
                    _weekendHospitalityAvailability = value;
                    RaisePropertyChanged("WeekendHospitalityAvailability");
                }
            }
        }

        /// <summary>
        /// Holds the hospitality duty's UserID as text, or an empty string when no hospitality duty
        /// exists on the meeting date.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "hID")]
        public string WeekendHospitalityPersonID { get; set; } = "";
        /// <summary>
        /// Resolved with GetDutyUserName from the whole duty record, unlike the other names, which
        /// are resolved from a bare ID.
        /// </summary>
        private string _weekendHospitalityName = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "hN")]
        public string WeekendHospitalityName
        {
            get { return _weekendHospitalityName; }
            set
            {
                if (_weekendHospitalityName != value)
                {
                    _weekendHospitalityName = value;
                    RaisePropertyChanged("WeekendHospitalityName");
                }
            }
        }


        /// <summary>
        /// Duty slots follow the DutyNPm naming: CreateSchedule fills each slot's ID and name
        /// together, from duties assigned to individual people. Duty 4 has four slots and duties 1
        /// to 3 and 5 to 9 have two each, for twenty in all.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d1P1ID")]
        public string Duty1P1ID { get; set; } = "";
        /// <summary>
        /// Empty when no qualifying duty exists for the slot; otherwise the display name of the
        /// duty's UserID. Every duty name below follows the same rule.
        /// </summary>
        private string _duty1P1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d1P1N")]
        public string Duty1P1Name
        {
            get { return _duty1P1Name; }
            set
            {
                if (_duty1P1Name != value)
                {
                    _duty1P1Name = value;
                    RaisePropertyChanged("Duty1P1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d1P2ID")]
        public string Duty1P2ID { get; set; } = "";
        private string _duty1P2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d1P2N")]
        public string Duty1P2Name
        {
            get { return _duty1P2Name; }
            set
            {
                if (_duty1P2Name != value)
                {
                    _duty1P2Name = value;
                    RaisePropertyChanged("Duty1P2Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d2P1ID")]
        public string Duty2P1ID { get; set; } = "";
        private string _duty2P1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d2P1N")]
        public string Duty2P1Name
        {
            get { return _duty2P1Name; }
            set
            {
                if (_duty2P1Name != value)
                {
                    _duty2P1Name = value;
                    RaisePropertyChanged("Duty2P1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d2P2ID")]
        public string Duty2P2ID { get; set; } = "";
        private string _duty2P2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d2P2N")]
        public string Duty2P2Name
        {
            get { return _duty2P2Name; }
            set
            {
                if (_duty2P2Name != value)
                {
                    _duty2P2Name = value;
                    RaisePropertyChanged("Duty2P2Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d3P1ID")]
        public string Duty3P1ID { get; set; } = "";
        private string _duty3P1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d3P1N")]
        public string Duty3P1Name
        {
            get { return _duty3P1Name; }
            set
            {
                if (_duty3P1Name != value)
                {
                    _duty3P1Name = value;
                    RaisePropertyChanged("Duty3P1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d3P2ID")]
        public string Duty3P2ID { get; set; } = "";
        private string _duty3P2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d3P2N")]
        public string Duty3P2Name
        {
            get { return _duty3P2Name; }
            set
            {
                if (_duty3P2Name != value)
                {
                    _duty3P2Name = value;
                    RaisePropertyChanged("Duty3P2Name");
                }
            }
        }

        /// <summary>
        /// Duty 4 is the only group with third and fourth slots; CreateSchedule queries them with
        /// the same filter as every other slot.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P1ID")]
        public string Duty4P1ID { get; set; } = "";
        private string _duty4P1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P1N")]
        public string Duty4P1Name
        {
            get { return _duty4P1Name; }
            set
            {
                if (_duty4P1Name != value)
                {
                    _duty4P1Name = value;
                    RaisePropertyChanged("Duty4P1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P2ID")]
        public string Duty4P2ID { get; set; } = "";
        private string _duty4P2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P2N")]
        public string Duty4P2Name
        {
            get { return _duty4P2Name; }
            set
            {
                if (_duty4P2Name != value)
                {
                    _duty4P2Name = value;
                    RaisePropertyChanged("Duty4P2Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P3ID")]
        public string Duty4P3ID { get; set; } = "";
        private string _duty4P3Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P3N")]
        public string Duty4P3Name
        {
            get { return _duty4P3Name; }
            set
            {
                if (_duty4P3Name != value)
                {
                    _duty4P3Name = value;
                    RaisePropertyChanged("Duty4P3Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P4ID")]
        public string Duty4P4ID { get; set; } = "";
        private string _duty4P4Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P4N")]
        public string Duty4P4Name
        {
            get { return _duty4P4Name; }
            set
            {
                if (_duty4P4Name != value)
                {
                    _duty4P4Name = value;
                    RaisePropertyChanged("Duty4P4Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d5P1ID")]
        public string Duty5P1ID { get; set; } = "";
        private string _duty5P1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d5P1N")]
        public string Duty5P1Name
        {
            get { return _duty5P1Name; }
            set
            {
                if (_duty5P1Name != value)
                {
                    _duty5P1Name = value;
                    RaisePropertyChanged("Duty5P1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d5P2ID")]
        public string Duty5P2ID { get; set; } = "";
        private string _duty5P2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d5P2N")]
        public string Duty5P2Name
        {
            get { return _duty5P2Name; }
            set
            {
                if (_duty5P2Name != value)
                {
                    _duty5P2Name = value;
                    RaisePropertyChanged("Duty5P2Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d6P1ID")]
        public string Duty6P1ID { get; set; } = "";
        private string _duty6P1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d6P1N")]
        public string Duty6P1Name
        {
            get { return _duty6P1Name; }
            set
            {
                if (_duty6P1Name != value)
                {
                    _duty6P1Name = value;
                    RaisePropertyChanged("Duty6P1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d6P2ID")]
        public string Duty6P2ID { get; set; } = "";
        private string _duty6P2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d6P2N")]
        public string Duty6P2Name
        {
            get { return _duty6P2Name; }
            set
            {
                if (_duty6P2Name != value)
                {
                    _duty6P2Name = value;
                    RaisePropertyChanged("Duty6P2Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d7P1ID")]
        public string Duty7P1ID { get; set; } = "";
        private string _duty7P1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d7P1N")]
        public string Duty7P1Name
        {
            get { return _duty7P1Name; }
            set
            {
                if (_duty7P1Name != value)
                {
                    _duty7P1Name = value;
                    RaisePropertyChanged("Duty7P1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d7P2ID")]
        public string Duty7P2ID { get; set; } = "";
        private string _duty7P2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d7P2N")]
        public string Duty7P2Name
        {
            get { return _duty7P2Name; }
            set
            {
                if (_duty7P2Name != value)
                {
                    _duty7P2Name = value;
                    RaisePropertyChanged("Duty7P2Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d8P1ID")]
        public string Duty8P1ID { get; set; } = "";
        private string _duty8P1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d8P1N")]
        public string Duty8P1Name
        {
            get { return _duty8P1Name; }
            set
            {
                if (_duty8P1Name != value)
                {
                    _duty8P1Name = value;
                    RaisePropertyChanged("Duty8P1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d8P2ID")]
        public string Duty8P2ID { get; set; } = "";
        private string _duty8P2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d8P2N")]
        public string Duty8P2Name
        {
            get { return _duty8P2Name; }
            set
            {
                if (_duty8P2Name != value)
                {
                    _duty8P2Name = value;
                    RaisePropertyChanged("Duty8P2Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d9P1ID")]
        public string Duty9P1ID { get; set; } = "";
        private string _duty9P1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d9P1N")]
        public string Duty9P1Name
        {
            get { return _duty9P1Name; }
            set
            {
                if (_duty9P1Name != value)
                {
                    _duty9P1Name = value;
                    RaisePropertyChanged("Duty9P1Name");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d9P2ID")]
        public string Duty9P2ID { get; set; } = "";
        private string _duty9P2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d9P2N")]
        public string Duty9P2Name
        {
            get { return _duty9P2Name; }
            set
            {
                if (_duty9P2Name != value)
                {
                    _duty9P2Name = value;
                    RaisePropertyChanged("Duty9P2Name");
                }
            }
        }


        /// <summary>
        /// Cleaning slots come in four types with U1 and U2 entries each. Depending on the duty's
        /// AssignTo, the name may belong to a person, a field service group, another group or a
        /// neighbouring congregation. The JSON keys use G where the property names use U.
        /// </summary>
        private string _cleaningType1U1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT1G1N")]
        public string CleaningType1U1Name
        {
            get { return _cleaningType1U1Name; }
            set
            {
                if (_cleaningType1U1Name != value)
                {
                    _cleaningType1U1Name = value;
                    RaisePropertyChanged("CleaningType1U1Name");
                }
            }
        }

        private string _cleaningType1U2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT1G2N")]
        public string CleaningType1U2Name
        {
            get { return _cleaningType1U2Name; }
            set
            {
                if (_cleaningType1U2Name != value)
                {
                    _cleaningType1U2Name = value;
                    RaisePropertyChanged("CleaningType1U2Name");
                }
            }
        }

        private string _cleaningType2U1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT2G1N")]
        public string CleaningType2U1Name
        {
            get { return _cleaningType2U1Name; }
            set
            {
                if (_cleaningType2U1Name != value)
                {
                    _cleaningType2U1Name = value;
                    RaisePropertyChanged("CleaningType2U1Name");
                }
            }
        }

        private string _cleaningType2U2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT2G2N")]
        public string CleaningType2U2Name
        {
            get { return _cleaningType2U2Name; }
            set
            {
                if (_cleaningType2U2Name != value)
                {
                    _cleaningType2U2Name = value;
                    RaisePropertyChanged("CleaningType2U2Name");
                }
            }
        }

        private string _cleaningType3U1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT3G1N")]
        public string CleaningType3U1Name
        {
            get { return _cleaningType3U1Name; }
            set
            {
                if (_cleaningType3U1Name != value)
                {
                    _cleaningType3U1Name = value;
                    RaisePropertyChanged("CleaningType3U1Name");
                }
            }
        }

        private string _cleaningType3U2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT3G2N")]
        public string CleaningType3U2Name
        {
            get { return _cleaningType3U2Name; }
            set
            {
                if (_cleaningType3U2Name != value)
                {
                    _cleaningType3U2Name = value;
                    RaisePropertyChanged("CleaningType3U2Name");
                }
            }
        }

        private string _cleaningType4U1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT4G1N")]
        public string CleaningType4U1Name
        {
            get { return _cleaningType4U1Name; }
            set
            {
                if (_cleaningType4U1Name != value)
                {
                    _cleaningType4U1Name = value;
                    RaisePropertyChanged("CleaningType4U1Name");
                }
            }
        }

        private string _cleaningType4U2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT4G2N")]
        public string CleaningType4U2Name
        {
            get { return _cleaningType4U2Name; }
            set
            {
                if (_cleaningType4U2Name != value)
                {
                    _cleaningType4U2Name = value;
                    RaisePropertyChanged("CleaningType4U2Name");
                }
            }
        }


        /// <summary>
        /// Garden care has two types with U1 and U2 entries each. Unlike cleaning, these are keyed
        /// by week or by month depending on the congregation schedule setting.
        /// </summary>
        private string _gardenCareType1U1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gCT1U1N")]
        public string GardenCareType1U1Name
        {
            get { return _gardenCareType1U1Name; }
            set
            {
                if (_gardenCareType1U1Name != value)
                {
                    _gardenCareType1U1Name = value;
                    RaisePropertyChanged("GardenCareType1U1Name");
                }
            }
        }

        private string _gardenCareType1U2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gCT1U2N")]
        public string GardenCareType1U2Name
        {
            get { return _gardenCareType1U2Name; }
            set
            {
                if (_gardenCareType1U2Name != value)
                {
                    _gardenCareType1U2Name = value;
                    RaisePropertyChanged("GardenCareType1U2Name");
                }
            }
        }

        private string _gardenCareType2U1Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gCT2U1N")]
        public string GardenCareType2U1Name
        {
            get { return _gardenCareType2U1Name; }
            set
            {
                if (_gardenCareType2U1Name != value)
                {
                    _gardenCareType2U1Name = value;
                    RaisePropertyChanged("GardenCareType2U1Name");
                }
            }
        }

        private string _gardenCareType2U2Name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gCT2U2N")]
        public string GardenCareType2U2Name
        {
            get { return _gardenCareType2U2Name; }
            set
            {
                if (_gardenCareType2U2Name != value)
                {
                    _gardenCareType2U2Name = value;
                    RaisePropertyChanged("GardenCareType2U2Name");
                }
            }
        }


		/// <summary>
		/// Collapsed for an empty or whitespace-only name, so a custom part with no one assigned
		/// disappears from the view. The name's setter raises this property, and CreateSchedule
		/// raises it again at the end.
		/// </summary>
		[JsonIgnore]
		public Visibility Custom1Visibility
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(WeekendCustom1Name))
				{
					return Visibility.Visible;
				}
				else
				{
					return Visibility.Collapsed;
				}
			}
		}
		/// <summary>
		/// Same rule as Custom1Visibility, driven by WeekendCustom2Name.
		/// </summary>
		[JsonIgnore]
		public Visibility Custom2Visibility
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(WeekendCustom2Name))
				{
					return Visibility.Visible;
				}
				else
				{
					return Visibility.Collapsed;
				}
			}
		}


		/// <summary>
		/// These integer IDs hold the duty's UserID, which refers to a person, a field service
		/// group or another group depending on AssignTo; 0 means unassigned. They raise no
		/// notifications, and only CreateSchedule writes them.
		/// </summary>
		[JsonProperty(PropertyName = "cT1G1ID")]
        public int CleaningType1U1ID { get; set; } = 0;
        [JsonProperty(PropertyName = "cT1G2ID")]
        public int CleaningType1U2ID { get; set; } = 0;
        [JsonProperty(PropertyName = "cT2G1ID")]
        public int CleaningType2U1ID { get; set; } = 0;
        [JsonProperty(PropertyName = "cT2G2ID")]
        public int CleaningType2U2ID { get; set; } = 0;
        [JsonProperty(PropertyName = "cT3G1ID")]
        public int CleaningType3U1ID { get; set; } = 0;
        [JsonProperty(PropertyName = "cT3G2ID")]
        public int CleaningType3U2ID { get; set; } = 0;
        [JsonProperty(PropertyName = "cT4G1ID")]
        public int CleaningType4U1ID { get; set; } = 0;
        [JsonProperty(PropertyName = "cT4G2ID")]
        public int CleaningType4U2ID { get; set; } = 0;
        [JsonProperty(PropertyName = "gCT1U1ID")]
        public int GardenCareType1U1ID { get; set; } = 0;
        [JsonProperty(PropertyName = "gCT1U12D")]
        public int GardenCareType1U2ID { get; set; } = 0;
        [JsonProperty(PropertyName = "gCT2U1ID")]
        public int GardenCareType2U1ID { get; set; } = 0;
        [JsonProperty(PropertyName = "gCT2U12D")]
        public int GardenCareType2U2ID { get; set; } = 0;
		#endregion

		#region Methods
		/// <summary>
		/// Rebuilds the record for one date and language group from the data object. Most fields
		/// get either the found value or an empty one, so a later call for another date replaces
		/// the earlier contents; the steps below note the fields that can keep old values.
		/// languageOutlines may be null. languageUI is used only for a circuit overseer weekend
		/// with a closing song. The search over AssignmentsList and DutiesList repeats once per
		/// slot, so cost grows with list size times slot count.
		/// </summary>
		public void CreateSchedule(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, OtherGroup languageGroup, ProgramUI languageUI,
                                     List<Outline> languageOutlines, List<Song> languageSongs, CongregationEvent congregationEventThisWeekend)
        {
            // A MinValue date or a null group returns before any property is touched, leaving the
            // record exactly as it was; the caller gets no indication that nothing was rebuilt.
            if (date == DateTime.MinValue || languageGroup == null)
            {
                return;
            }

            // The ID is stored even when it is 0 or negative, so ID 0 becomes "0". The name is
            // copied only for positive IDs, so for such a group it keeps its previous value.
            LanguageGroupID = languageGroup.ID.ToString();
            if (languageGroup.ID > 0)
            {
                LanguageGroupName = languageGroup.Name;
            }

            // With no event this weekend, EventType is not reset and keeps whatever it held
            // before.
            if (congregationEventThisWeekend != null)
            {
                EventType = congregationEventThisWeekend.Type;
            }
            // Service Talk
            if (congregationEventThisWeekend != null && congregationEventThisWeekend.Type == EventTypes.CircuitOverseer)
            {
                COServiceTalkThemeAndSong = congregationEventThisWeekend.WeekendServiceTalkTheme;
                // A closing song of 0 means none, and the text stays as the bare theme.
                if (congregationEventThisWeekend.WeekendClosingSong != 0)
                {
                    // Example: theme T with closing song 57 becomes T, a line break, the
                    // ClosingSong label from languageUI, then ": 57". The label text comes from
                    // the localized UI object, not from this class.
                    COServiceTalkThemeAndSong = $"{COServiceTalkThemeAndSong}{Environment.NewLine}{languageUI.ClosingSong}: {congregationEventThisWeekend.WeekendClosingSong}";
                }
            }
            else
            {
                // Any weekend that is not a circuit overseer visit clears the text, including one
                // with no event at all.
                COServiceTalkThemeAndSong = "";
            }

            // Public Talk
            Assignment publicTalkAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => (x.Type == AssignmentTypes.LocalPublicTalk
                                                                                                               && x.Date.Date == date.Date
                                                                                                               && x.LanguageGroupID == languageGroup.ID));
            
            // The lookup just above matches on assignment type, calendar day (Date.Date drops the
            // time, so 09:30 and 14:00 on the same day both match) and language group ID. If
            // several assignments match, the first in AssignmentsList order wins; the chairman,
            // reader and custom lookups work the same way.
            if (publicTalkAssignment != null)
            {
                // A null outline list skips the number lookup, so only the OutlineName stored on
                // the assignment is available.
                if (languageOutlines != null)
                {
                    // The outline is matched by its Number against the assignment's OutlineNumber;
                    // on a match, the title and number both come from the supplied list rather
                    // than from the assignment.
                    Outline outline = languageOutlines.FirstOrDefault(x => x.Number == publicTalkAssignment.OutlineNumber);
                    if (outline != null)
                    {
                        PublicTalkTitle = outline.Title;
                        PublicTalkNumber = outline.Number;
                    }
                    else
                    {
                        // No outline with that number: the stored OutlineName is used, and
                        // PublicTalkNumber is not written on this path.
                        PublicTalkTitle = publicTalkAssignment.OutlineName;
                    }
                }
                else
                {
                    // With no outline list at all, the stored name is used the same way and the
                    // number is likewise not written.
                    PublicTalkTitle = publicTalkAssignment.OutlineName;
                }

                // Without a song on the assignment, PublicTalkSongTitle is not written and keeps
                // its previous text.
                if (publicTalkAssignment.Song != null)
                {
                    PublicTalkSongTitle = JWSchedulerDataObject.GetSongAndTitle(publicTalkAssignment.Song, languageSongs);
                }

                // A speaker whose congregation is this congregation is looked up as a person, by
                // SpeakerID with person ID 0, in display-name format. A speaker from any other
                // congregation goes through GetPublicSpeakerName with first-last format and the
                // whole assignment.
                if (publicTalkAssignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                {
                    PublicSpeakerName = JWSchedulerDataObject.GetPersonName(0, NameFormats.DisplayName, publicTalkAssignment.SpeakerID);
                }
                else
                {
                    PublicSpeakerName = JWSchedulerDataObject.GetPublicSpeakerName(publicTalkAssignment.SpeakerID, NameFormats.FirstLastName, publicTalkAssignment);
                }

                // PersonID, not SpeakerID, is stored as the speaker's ID string, so the ID and the
                // name can come from different fields of the assignment.
                PublicSpeakerPersonID = publicTalkAssignment.PersonID.ToString();
                // The congregation name is resolved for local and visiting speakers alike, passing
                // the assignment so the lookup can use more than the bare ID.
                PublicSpeakerCongregation = JWSchedulerDataObject.GetPublicSpeakerCongregationName(publicTalkAssignment.PublicSpeakerCongregationID, publicTalkAssignment);
                WeekendHospitalityAvailability = publicTalkAssignment.SpeakerAvailableHospitality;
            }
            else
            {
                // No public talk: every talk field is cleared, the number is reset to 0 and
                // hospitality availability is set to false, so nothing from an earlier date
                // remains.
                PublicTalkTitle = "";
                PublicTalkNumber = 0;
                PublicTalkSongTitle = "";
                PublicSpeakerName = "";
                PublicSpeakerPersonID = "";
                PublicSpeakerCongregation = "";
                WeekendHospitalityAvailability = false;
            }

            // Chairman
            Assignment chairmanAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => (x.Type == AssignmentTypes.Chairman
                                                                                                    && x.Date.Date == date.Date
                                                                                                    && x.LanguageGroupID == languageGroup.ID));
            // Same first-match rule as the public talk; the name comes from PersonID in
            // display-name format, and the ID is the same PersonID as text.
            if (chairmanAssignment != null)
            {
                WeekendChairmanName = JWSchedulerDataObject.GetPersonName(chairmanAssignment.PersonID, NameFormats.DisplayName);
                WeekendChairmanPersonID = chairmanAssignment.PersonID.ToString();
            }
            else
            {
                // The chained assignment evaluates right to left: the ID is set to the empty
                // string first, then the name is set to the same value, clearing both.
                WeekendChairmanName = WeekendChairmanPersonID = "";
            }

            // Watchtower Reader
            Assignment readerAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => (x.Type == AssignmentTypes.WatchtowerReader
                                                                                                 && x.Date.Date == date.Date
                                                                                                 && x.LanguageGroupID == languageGroup.ID));
            // The reader uses the same first-match lookup and name format as the chairman.
            if (readerAssignment != null)
            {
                WeekendReaderName = JWSchedulerDataObject.GetPersonName(readerAssignment.PersonID, NameFormats.DisplayName);
                WeekendReaderPersonID = readerAssignment.PersonID.ToString();
            }
            else
            {
                WeekendReaderName = WeekendReaderPersonID = "";
            }

            // Custom 1
            Assignment custom1Assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => (x.Type == AssignmentTypes.Custom1
                                                                                                    && x.Date.Date == date.Date
                                                                                                    && x.LanguageGroupID == languageGroup.ID));
            // Custom 1 can hold a linked person or only a typed name, so it needs the extra
            // branches below.
            if (custom1Assignment != null)
            {
                // PersonID 0 means no linked person record; in that case a non-blank free-text
                // PersonName is shown instead.
                if (custom1Assignment.PersonID != 0)
                {
                    WeekendCustom1Name = JWSchedulerDataObject.GetPersonName(custom1Assignment.PersonID, NameFormats.DisplayName);
                    WeekendCustom1PersonID = custom1Assignment.PersonID.ToString();
                }
                else if (!string.IsNullOrWhiteSpace(custom1Assignment.PersonName))
                {
                    // This branch does not write the ID. If PersonName is also blank, neither name
                    // nor ID is written, so values from an earlier call can remain.
                    WeekendCustom1Name = custom1Assignment.PersonName;
                }
            }
            else
            {
                // With no Custom 1 assignment, both name and ID are cleared; the name setter
                // raises Custom1Visibility whenever the name actually changes.
                WeekendCustom1Name = WeekendCustom1PersonID = "";
            }

            // Custom 2
            Assignment custom2Assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => (x.Type == AssignmentTypes.Custom2
                                                                                               && x.Date.Date == date.Date
                                                                                               && x.LanguageGroupID == languageGroup.ID));
            // Custom 2 repeats the Custom 1 rules: a linked person takes priority, otherwise a
            // non-blank free-text name is shown.
            if (custom2Assignment != null)
            {
                if (custom2Assignment.PersonID != 0)
                {
                    WeekendCustom2Name = JWSchedulerDataObject.GetPersonName(custom2Assignment.PersonID, NameFormats.DisplayName);
                    WeekendCustom2PersonID = custom2Assignment.PersonID.ToString();
                }
                else if (!string.IsNullOrWhiteSpace(custom2Assignment.PersonName))
                {
                    WeekendCustom2Name = custom2Assignment.PersonName;
                }
            }
            else
            {
                // With no Custom 2 assignment, both fields are cleared through the same chained
                // assignment.
                WeekendCustom2Name = WeekendCustom2PersonID = "";
            }


            // Hospitality
            Duty hospitalityDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Hospitality &&
                                                                           x.Date.Date == date.Date);
            // The hospitality lookup above matches only on duty type and calendar day, with no
            // language group filter. Every language group built for the same date therefore gets
            // the same hospitality entry.
            if (hospitalityDuty != null)
            {
                // GetDutyUserName receives the whole duty rather than an ID, and the ID stored
                // alongside is the duty's UserID.
                WeekendHospitalityName = JWSchedulerDataObject.GetDutyUserName(hospitalityDuty);
                WeekendHospitalityPersonID = hospitalityDuty.UserID.ToString();
            }
            else
            {
                // With no hospitality duty, the name and ID are cleared;
                // WeekendHospitalityAvailability, set from the public talk step, is left alone
                // here.
                WeekendHospitalityName = WeekendHospitalityPersonID = "";
            }


            // Away Speakers
            WeekendAwaySpeakersList.Clear();
            // Both lists are emptied before refilling, so entries from an earlier call never pile
            // up. Clearing them in place keeps the same list instances, which is why the setter's
            // notifications do not fire.
            WeekendAwayPublicSpeakersPersonIDList.Clear();
            // Away talks are filtered by date and type but not by language group. Assignments
            // still Requested or Denied are skipped, and so are those with PersonID -5. Example:
            // three away talks that day with statuses Requested, Denied and any other status
            // produce one entry.
            foreach (Assignment item in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.AwayPublicTalk
                                                                                         && x.Status != PublicSpeakerRequestStatus.Requested
                                                                                         && x.Status != PublicSpeakerRequestStatus.Denied).Where(x => x.PersonID != -5))
            {
                // Each entry is the display name, a line break, then the congregation resolved
                // from OutgoingTalkCongregationID in parentheses. The ID list receives PersonID in
                // the same iteration, which keeps the two lists aligned.
                WeekendAwaySpeakersList.Add(JWSchedulerDataObject.GetPersonName(item.PersonID, NameFormats.DisplayName) + Environment.NewLine +
                                    "(" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(item.OutgoingTalkCongregationID, item) + ")");
                // Appended right after the name so each list position pairs an entry with its
                // person ID.
                WeekendAwayPublicSpeakersPersonIDList.Add(item.PersonID.ToString());
            }
            // Clear and Add bypass the WeekendAwaySpeakersList setter, so without these two calls
            // a bound view would keep showing the old names and the old section visibility.
            RaisePropertyChanged("AwayPublicSpeakersVisibility");
            RaisePropertyChanged("WeekendAwaySpeakersNames");



            // Duties
            DateTime dutyDate = date;
            // In WeekToDate mode duties are keyed to a weekday instead of the meeting date. The
            // meeting date is moved back six days and then passed to GetNextWeekday for Monday;
            // for a Sunday meeting, six days back lands on the Monday of that same week. Any other
            // setting keeps the meeting date.
            if (JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == (int)ScheduleAssignByPeriod.WeekToDate)
            {
                dutyDate = date.AddDays(-6).GetNextWeekday(DayOfWeek.Monday);
            }


            // Each slot takes the first duty of its type on dutyDate that is assigned to a person
            // with a UserID above 0. Duties assigned to groups, or with UserID 0 or below, never
            // match, so such a slot shows empty here.
            Duty duty1P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty1P1 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty1P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty1P2 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty2P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty2P1 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty2P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty2P2 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty3P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty3P1 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty3P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty3P2 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty4P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P1 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty4P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P2 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty4P3 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P3 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty4P4 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P4 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty5P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty5P1 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty5P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty5P2 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty6P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty6P1 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty6P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty6P2 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty7P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty7P1 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty7P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty7P2 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty8P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty8P1 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty8P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty8P2 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty9P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty9P1 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            Duty duty9P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty9P2 &&
                                                                                x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);

            // A slot without a match gets an empty name. Otherwise the UserID is resolved in
            // display-name format, one GetPersonName call per filled slot.
            Duty1P1Name = (duty1P1 != null) ? JWSchedulerDataObject.GetPersonName(duty1P1.UserID, NameFormats.DisplayName) : "";
            Duty1P2Name = (duty1P2 != null) ? JWSchedulerDataObject.GetPersonName(duty1P2.UserID, NameFormats.DisplayName) : "";
            Duty2P1Name = (duty2P1 != null) ? JWSchedulerDataObject.GetPersonName(duty2P1.UserID, NameFormats.DisplayName) : "";
            Duty2P2Name = (duty2P2 != null) ? JWSchedulerDataObject.GetPersonName(duty2P2.UserID, NameFormats.DisplayName) : "";
            Duty3P1Name = (duty3P1 != null) ? JWSchedulerDataObject.GetPersonName(duty3P1.UserID, NameFormats.DisplayName) : "";
            Duty3P2Name = (duty3P2 != null) ? JWSchedulerDataObject.GetPersonName(duty3P2.UserID, NameFormats.DisplayName) : "";
            Duty4P1Name = (duty4P1 != null) ? JWSchedulerDataObject.GetPersonName(duty4P1.UserID, NameFormats.DisplayName) : "";
            Duty4P2Name = (duty4P2 != null) ? JWSchedulerDataObject.GetPersonName(duty4P2.UserID, NameFormats.DisplayName) : "";
            Duty4P3Name = (duty4P3 != null) ? JWSchedulerDataObject.GetPersonName(duty4P3.UserID, NameFormats.DisplayName) : "";
            Duty4P4Name = (duty4P4 != null) ? JWSchedulerDataObject.GetPersonName(duty4P4.UserID, NameFormats.DisplayName) : "";
            Duty5P1Name = (duty5P1 != null) ? JWSchedulerDataObject.GetPersonName(duty5P1.UserID, NameFormats.DisplayName) : "";
            Duty5P2Name = (duty5P2 != null) ? JWSchedulerDataObject.GetPersonName(duty5P2.UserID, NameFormats.DisplayName) : "";
            Duty6P1Name = (duty6P1 != null) ? JWSchedulerDataObject.GetPersonName(duty6P1.UserID, NameFormats.DisplayName) : "";
            Duty6P2Name = (duty6P2 != null) ? JWSchedulerDataObject.GetPersonName(duty6P2.UserID, NameFormats.DisplayName) : "";
            Duty7P1Name = (duty7P1 != null) ? JWSchedulerDataObject.GetPersonName(duty7P1.UserID, NameFormats.DisplayName) : "";
            Duty7P2Name = (duty7P2 != null) ? JWSchedulerDataObject.GetPersonName(duty7P2.UserID, NameFormats.DisplayName) : "";
            Duty8P1Name = (duty8P1 != null) ? JWSchedulerDataObject.GetPersonName(duty8P1.UserID, NameFormats.DisplayName) : "";
            Duty8P2Name = (duty8P2 != null) ? JWSchedulerDataObject.GetPersonName(duty8P2.UserID, NameFormats.DisplayName) : "";
            Duty9P1Name = (duty9P1 != null) ? JWSchedulerDataObject.GetPersonName(duty9P1.UserID, NameFormats.DisplayName) : "";
            Duty9P2Name = (duty9P2 != null) ? JWSchedulerDataObject.GetPersonName(duty9P2.UserID, NameFormats.DisplayName) : "";

            // The IDs repeat the same null check: an empty string for an unfilled slot, otherwise
            // the UserID as text, so each ID stays paired with the name set above.
            Duty1P1ID = (duty1P1 != null) ? duty1P1.UserID.ToString() : "";
            Duty1P2ID = (duty1P2 != null) ? duty1P2.UserID.ToString() : "";
            Duty2P1ID = (duty2P1 != null) ? duty2P1.UserID.ToString() : "";
            Duty2P2ID = (duty2P2 != null) ? duty2P2.UserID.ToString() : "";
            Duty3P1ID = (duty3P1 != null) ? duty3P1.UserID.ToString() : "";
            Duty3P2ID = (duty3P2 != null) ? duty3P2.UserID.ToString() : "";
            Duty4P1ID = (duty4P1 != null) ? duty4P1.UserID.ToString() : "";
            Duty4P2ID = (duty4P2 != null) ? duty4P2.UserID.ToString() : "";
            Duty4P3ID = (duty4P3 != null) ? duty4P3.UserID.ToString() : "";
            Duty4P4ID = (duty4P4 != null) ? duty4P4.UserID.ToString() : "";
            Duty5P1ID = (duty5P1 != null) ? duty5P1.UserID.ToString() : "";
            Duty5P2ID = (duty5P2 != null) ? duty5P2.UserID.ToString() : "";
            Duty6P1ID = (duty6P1 != null) ? duty6P1.UserID.ToString() : "";
            Duty6P2ID = (duty6P2 != null) ? duty6P2.UserID.ToString() : "";
            Duty7P1ID = (duty7P1 != null) ? duty7P1.UserID.ToString() : "";
            Duty7P2ID = (duty7P2 != null) ? duty7P2.UserID.ToString() : "";
            Duty8P1ID = (duty8P1 != null) ? duty8P1.UserID.ToString() : "";
            Duty8P2ID = (duty8P2 != null) ? duty8P2.UserID.ToString() : "";
            Duty9P1ID = (duty9P1 != null) ? duty9P1.UserID.ToString() : "";
            Duty9P2ID = (duty9P2 != null) ? duty9P2.UserID.ToString() : "";



            // Cleaning Duties
            DateTime cleaningDate = date;
            // Cleaning has its own CleaningAssignBy setting with the same week-to-date rule as
            // duties, so duties and cleaning for one weekend can be keyed to different dates.
            if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)ScheduleAssignByPeriod.WeekToDate)
            {
                cleaningDate = date.AddDays(-6).GetNextWeekday(DayOfWeek.Monday);
            }

            // Unlike the duty slots, cleaning lookups filter only on calendar day and type, so
            // duties assigned to groups or neighbouring congregations are found too. The first
            // match in DutiesList order wins, even one whose UserID is 0.
            Duty cleaningType1U1Duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType1U1);
            Duty cleaningType1U2Duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType1U2);
            Duty cleaningType2U1Duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType2U1);
            Duty cleaningType2U2Duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType2U2);
            Duty cleaningType3U1Duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType3U1);
            Duty cleaningType3U2Duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType3U2);
            Duty cleaningType4U1Duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType4U1);
            Duty cleaningType4U2Duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType4U2);

            if (cleaningType1U1Duty != null)
            {
                // AssignTo picks the lookup that turns the duty into text. Any value other than
                // Person, FieldServiceGroup or OtherGroup falls into the last branch and is named
                // from NeighborCongregationID.
                if (cleaningType1U1Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType1U1Name = JWSchedulerDataObject.GetPersonName(cleaningType1U1Duty.UserID, NameFormats.DisplayName);
                }
                else if (cleaningType1U1Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType1U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType1U1Duty.UserID);
                }
                else if (cleaningType1U1Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType1U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType1U1Duty.UserID);
                }
                else // neighbour cong
                {
                    CleaningType1U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType1U1Duty.NeighborCongregationID);
                }
                // The ID is UserID in every branch, including the neighbouring-congregation one,
                // where the name came from NeighborCongregationID instead.
                CleaningType1U1ID = cleaningType1U1Duty.UserID;
            }
            else
            {
                // With no duty for this slot, the name is cleared and the ID reset to 0, so no
                // earlier assignment remains.
                CleaningType1U1Name = "";
                CleaningType1U1ID = 0;
            }

            // The second entry of type 1 follows the same AssignTo branches and the same reset.
            if (cleaningType1U2Duty != null)
            {
                if (cleaningType1U2Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetPersonName(cleaningType1U2Duty.UserID, NameFormats.DisplayName);
                }
                else if (cleaningType1U2Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType1U2Duty.UserID);
                }
                else if (cleaningType1U2Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType1U2Duty.UserID);
                }
                else // neighbour cong
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType1U2Duty.NeighborCongregationID);
                }
                CleaningType1U2ID = cleaningType1U2Duty.UserID;
            }
            else
            {
                CleaningType1U2Name = "";
                CleaningType1U2ID = 0;
            }


            // Type 2 entries are resolved exactly like type 1, each from its own first match on
            // cleaningDate.
            if (cleaningType2U1Duty != null)
            {
                if (cleaningType2U1Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetPersonName(cleaningType2U1Duty.UserID, NameFormats.DisplayName);
                }
                else if (cleaningType2U1Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType2U1Duty.UserID);
                }
                else if (cleaningType2U1Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType2U1Duty.UserID);
                }
                else // neighbour cong
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType2U1Duty.NeighborCongregationID);
                }
                CleaningType2U1ID = cleaningType2U1Duty.UserID;
            }
            else
            {
                CleaningType2U1Name = "";
                CleaningType2U1ID = 0;
            }

            if (cleaningType2U2Duty != null)
            {
                if (cleaningType2U2Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetPersonName(cleaningType2U2Duty.UserID, NameFormats.DisplayName);
                }
                else if (cleaningType2U2Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType2U2Duty.UserID);
                }
                else if (cleaningType2U2Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType2U2Duty.UserID);
                }
                else // neighbour cong
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType2U2Duty.NeighborCongregationID);
                }
                CleaningType2U2ID = cleaningType2U2Duty.UserID;
            }
            else
            {
                CleaningType2U2Name = "";
                CleaningType2U2ID = 0;
            }


            // Type 3 repeats the pattern; any unrecognized AssignTo still falls into the
            // neighbouring-congregation branch.
            if (cleaningType3U1Duty != null)
            {
                if (cleaningType3U1Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetPersonName(cleaningType3U1Duty.UserID, NameFormats.DisplayName);
                }
                else if (cleaningType3U1Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType3U1Duty.UserID);
                }
                else if (cleaningType3U1Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType3U1Duty.UserID);
                }
                else // neighbour cong
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType3U1Duty.NeighborCongregationID);
                }
                CleaningType3U1ID = cleaningType3U1Duty.UserID;
            }
            else
            {
                CleaningType3U1Name = "";
                CleaningType3U1ID = 0;
            }

            if (cleaningType3U2Duty != null)
            {
                if (cleaningType3U2Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetPersonName(cleaningType3U2Duty.UserID, NameFormats.DisplayName);
                }
                else if (cleaningType3U2Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType3U2Duty.UserID);
                }
                else if (cleaningType3U2Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType3U2Duty.UserID);
                }
                else // neighbour cong
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType3U2Duty.NeighborCongregationID);
                }
                CleaningType3U2ID = cleaningType3U2Duty.UserID;
            }
            else
            {
                CleaningType3U2Name = "";
                CleaningType3U2ID = 0;
            }


            // Type 4 closes the cleaning slots, again storing UserID whichever branch produced the
            // name.
            if (cleaningType4U1Duty != null)
            {
                if (cleaningType4U1Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetPersonName(cleaningType4U1Duty.UserID, NameFormats.DisplayName);
                }
                else if (cleaningType4U1Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType4U1Duty.UserID);
                }
                else if (cleaningType4U1Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType4U1Duty.UserID);
                }
                else // neighbour cong
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType4U1Duty.NeighborCongregationID);
                }
                CleaningType4U1ID = cleaningType4U1Duty.UserID;
            }
            else
            {
                CleaningType4U1Name = "";
                CleaningType4U1ID = 0;
            }


            if (cleaningType4U2Duty != null)
            {
                if (cleaningType4U2Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetPersonName(cleaningType4U2Duty.UserID, NameFormats.DisplayName);
                }
                else if (cleaningType4U2Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType4U2Duty.UserID);
                }
                else if (cleaningType4U2Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType4U2Duty.UserID);
                }
                else // neighbour cong
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType4U2Duty.NeighborCongregationID);
                }
                CleaningType4U2ID = cleaningType4U2Duty.UserID;
            }
            else
            {
                CleaningType4U2Name = "";
                CleaningType4U2ID = 0;
            }



            // Garden Care
            DateTime gardenCareDate = date.AddDays(-6).GetNextWeekday(DayOfWeek.Monday); // Assume by week
            // gardenCareDate starts as the weekly key (six days back, then GetNextWeekday for
            // Monday) whatever the setting is. Only a Monthly setting replaces it with the first
            // of the month, so a meeting on the 20th looks for garden care dated the 1st of that
            // month.
            if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)ScheduleAssignByDuration.Monthly)
            {
                gardenCareDate = new DateTime(date.Year, date.Month, 1);
            }

            // A garden duty counts only when it names someone, either a nonzero UserID or a
            // non-empty NeighborCongregationID. Among those, the first of the type on
            // gardenCareDate is used.
            List<Duty> duties = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && 
                                                                        (x.UserID != 0 || x.NeighborCongregationID != "") &&
                                                                        x.Type == DutyTypes.GardenCareType1U1).ToList();
            Duty gardenCareType1U1Duty = duties.FirstOrDefault();

            // The second type 1 entry uses the identical filter with its own duty type; the shared
            // duties variable is replaced on each query.
            duties = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && 
                                                                        (x.UserID != 0 || x.NeighborCongregationID != "") &&
                                                                        x.Type == DutyTypes.GardenCareType1U2).ToList();
            Duty gardenCareType1U2Duty = duties.FirstOrDefault();

            duties = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && 
                                                                        (x.UserID != 0 || x.NeighborCongregationID != "") &&
                                                                        x.Type == DutyTypes.GardenCareType2U1).ToList();
            Duty gardenCareType2U1Duty = duties.FirstOrDefault();

            duties = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && 
                                                                        (x.UserID != 0 || x.NeighborCongregationID != "") &&
                                                                        x.Type == DutyTypes.GardenCareType2U2).ToList();
            Duty gardenCareType2U2Duty = duties.FirstOrDefault();

            // All four names and IDs are cleared first. A slot without a match, or with an
            // AssignTo none of the branches handle, therefore ends up empty with ID 0.
            GardenCareType1U1Name = GardenCareType1U2Name = GardenCareType2U1Name = GardenCareType2U2Name = "";
            GardenCareType1U1ID = GardenCareType1U2ID = GardenCareType2U1ID = GardenCareType2U2ID = 0;

            // Unlike cleaning, the neighbouring-congregation case is tested explicitly and sets
            // only the name, leaving the ID at the 0 from the reset above.
            if (gardenCareType1U1Duty != null)
            {
                if (gardenCareType1U1Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetPersonName(gardenCareType1U1Duty.UserID, NameFormats.DisplayName);
                    GardenCareType1U1ID = gardenCareType1U1Duty.UserID;
                }
                else if (gardenCareType1U1Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1U1Duty.UserID);
                    GardenCareType1U1ID = gardenCareType1U1Duty.UserID;
                }
                else if (gardenCareType1U1Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1U1Duty.UserID);
                    GardenCareType1U1ID = gardenCareType1U1Duty.UserID;
                }
                else if (gardenCareType1U1Duty.AssignTo == ScheduleAssignToTypes.NeighborCongregation) // neighbour cong
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1U1Duty.NeighborCongregationID);
                }
            }

            // Same branches for the second type 1 entry; a neighbouring congregation again sets
            // only the name.
            if (gardenCareType1U2Duty != null)
            {
                if (gardenCareType1U2Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetPersonName(gardenCareType1U2Duty.UserID, NameFormats.DisplayName);
                    GardenCareType1U2ID = gardenCareType1U2Duty.UserID;
                }
                else if (gardenCareType1U2Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1U2Duty.UserID);
                    GardenCareType1U2ID = gardenCareType1U2Duty.UserID;
                }
                else if (gardenCareType1U2Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1U2Duty.UserID);
                    GardenCareType1U2ID = gardenCareType1U2Duty.UserID;
                }
                else if (gardenCareType1U2Duty.AssignTo == ScheduleAssignToTypes.NeighborCongregation) // neighbour cong
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1U2Duty.NeighborCongregationID);
                }
            }

            // Type 2 entries repeat the pattern, each checked against its own first qualifying
            // duty.
            if (gardenCareType2U1Duty != null)
            {
                if (gardenCareType2U1Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetPersonName(gardenCareType2U1Duty.UserID, NameFormats.DisplayName);
                    GardenCareType2U1ID = gardenCareType2U1Duty.UserID;
                }
                else if (gardenCareType2U1Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2U1Duty.UserID);
                    GardenCareType2U1ID = gardenCareType2U1Duty.UserID;
                }
                else if (gardenCareType2U1Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2U1Duty.UserID);
                    GardenCareType2U1ID = gardenCareType2U1Duty.UserID;
                }
                else if (gardenCareType2U1Duty.AssignTo == ScheduleAssignToTypes.NeighborCongregation) // neighbour cong
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2U1Duty.NeighborCongregationID);
                }
            }

            // The last garden slot; after it every garden name and ID holds either a resolved
            // value or the cleared default.
            if (gardenCareType2U2Duty != null)
            {
                if (gardenCareType2U2Duty.AssignTo == ScheduleAssignToTypes.Person)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetPersonName(gardenCareType2U2Duty.UserID, NameFormats.DisplayName);
                    GardenCareType2U2ID = gardenCareType2U2Duty.UserID;
                }
                else if (gardenCareType2U2Duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2U2Duty.UserID);
                    GardenCareType2U2ID = gardenCareType2U2Duty.UserID;
                }
                else if (gardenCareType2U2Duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2U2Duty.UserID);
                    GardenCareType2U2ID = gardenCareType2U2Duty.UserID;
                }
                else if (gardenCareType2U2Duty.AssignTo == ScheduleAssignToTypes.NeighborCongregation) // neighbour cong
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2U2Duty.NeighborCongregationID);
                }
            }
            // Raised here whether or not the name setters already raised them, so bound views
            // re-read both custom visibilities after every rebuild, including on paths that left
            // the custom names unchanged.
            RaisePropertyChanged("Custom1Visibility");
            RaisePropertyChanged("Custom2Visibility");
        }

        #endregion
    }
}
