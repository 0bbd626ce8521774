/*
 * Stores one weekend meeting's duty, cleaning and garden care slots as display names plus IDs. The
 * name properties raise change notifications for bound views, and all values are saved under short
 * Newtonsoft JSON keys. CreateSchedule fills the object from the shared JWSchedulerDataObject for
 * a given date and language group. It stamps the week and meeting dates, then for each slot takes
 * the first matching DutiesList entry and resolves a name through the data object's lookup
 * methods. Duties, cleaning and garden care each work out their own lookup day from congregation
 * settings. Every slot is overwritten on each call, and Timestamp changes only when the caller
 * asks for it.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Derives from ObservableObject so each name property can announce changes through
    /// RaisePropertyChanged. The ID, date, timestamp and language group properties are plain
    /// auto-properties that raise nothing, so a view bound to them only sees new values when it
    /// reads them again.
    /// </summary>
    internal class WeekendMeetingScheduleDutiesAppObject : ObservableObject
    {
        /// <summary>
        /// First slot of duty 1. CreateSchedule fills it from the first DutiesList entry of type
        /// Duty1P1 on the duty lookup day that is assigned to a Person with a UserID above 0. It
        /// sets the slot to an empty string when no entry qualifies.
        /// </summary>
        public string Duty1P1Name
        {
            get => _duty1P1Name;
            set
            {
                // String != compares contents, so writing the same text again raises no event.
                // Null and an empty string differ, so switching between them does store the value
                // and notify.
                if (_duty1P1Name != value)
                {
                    // The field is written before the notification, so a handler that reads
                    // Duty1P1Name inside its PropertyChanged callback already sees the new value.
                    _duty1P1Name = value;
                    // nameof keeps the event's property name in step if the property is renamed. A
                    // hand-typed string that fell out of step would stop bound views from
                    // refreshing without any error.
                    RaisePropertyChanged(nameof(Duty1P1Name));
                }
            }
        }

        /// <summary>
        /// Duties 1 through 9 each have a P1 and a P2 slot built this same way, and only duty 4
        /// adds P3 and P4. That gives twenty duty name slots, each paired with a string ID property
        /// of the same prefix.
        /// </summary>
        public string Duty1P2Name
        {
            get => _duty1P2Name;
            set
            {
                if (_duty1P2Name != value)
                {
                    _duty1P2Name = value;
                    RaisePropertyChanged(nameof(Duty1P2Name));
                }
            }
        }

        public string Duty2P1Name
        {
            get => _duty2P1Name;
            set
            {
                if (_duty2P1Name != value)
                {
                    _duty2P1Name = value;
                    RaisePropertyChanged(nameof(Duty2P1Name));
                }
            }
        }

        public string Duty2P2Name
        {
            get => _duty2P2Name;
            set
            {
                if (_duty2P2Name != value)
                {
                    _duty2P2Name = value;
                    RaisePropertyChanged(nameof(Duty2P2Name));
                }
            }
        }

        public string Duty3P1Name
        {
            get => _duty3P1Name;
            set
            {
                if (_duty3P1Name != value)
                {
                    _duty3P1Name = value;
                    RaisePropertyChanged(nameof(Duty3P1Name));
                }
            }
        }

        public string Duty3P2Name
        {
            get => _duty3P2Name;
            set
            {
                if (_duty3P2Name != value)
                {
                    _duty3P2Name = value;
                    RaisePropertyChanged(nameof(Duty3P2Name));
                }
            }
        }

        public string Duty4P1Name
        {
            get => _duty4P1Name;
            set
            {
                if (_duty4P1Name != value)
                {
                    _duty4P1Name = value;
                    RaisePropertyChanged(nameof(Duty4P1Name));
                }
            }
        }

        public string Duty4P2Name
        {
            get => _duty4P2Name;
            set
            {
                if (_duty4P2Name != value)
                {
                    _duty4P2Name = value;
                    RaisePropertyChanged(nameof(Duty4P2Name));
                }
            }
        }

        /// <summary>
        /// Third slot of duty 4, one of the two slots no other duty has. CreateSchedule fills it
        /// only from entries whose type is Duty4P3.
        /// </summary>
        public string Duty4P3Name
        {
            get => _duty4P3Name;
            set
            {
                if (_duty4P3Name != value)
                {
                    _duty4P3Name = value;
                    RaisePropertyChanged(nameof(Duty4P3Name));
                }
            }
        }

        /// <summary>
        /// Last of the four duty 4 slots. Like every duty slot it can only hold a person's display
        /// name, because the duty lookups skip entries whose AssignTo is not Person.
        /// </summary>
        public string Duty4P4Name
        {
            get => _duty4P4Name;
            set
            {
                if (_duty4P4Name != value)
                {
                    _duty4P4Name = value;
                    RaisePropertyChanged(nameof(Duty4P4Name));
                }
            }
        }

        public string Duty5P1Name
        {
            get => _duty5P1Name;
            set
            {
                if (_duty5P1Name != value)
                {
                    _duty5P1Name = value;
                    RaisePropertyChanged(nameof(Duty5P1Name));
                }
            }
        }

        public string Duty5P2Name
        {
            get => _duty5P2Name;
            set
            {
                if (_duty5P2Name != value)
                {
                    _duty5P2Name = value;
                    RaisePropertyChanged(nameof(Duty5P2Name));
                }
            }
        }

        public string Duty6P1Name
        {
            get => _duty6P1Name;
            set
            {
                if (_duty6P1Name != value)
                {
                    _duty6P1Name = value;
                    RaisePropertyChanged(nameof(Duty6P1Name));
                }
            }
        }

        public string Duty6P2Name
        {
            get => _duty6P2Name;
            set
            {
                if (_duty6P2Name != value)
                {
                    _duty6P2Name = value;
                    RaisePropertyChanged(nameof(Duty6P2Name));
                }
            }
        }

        public string Duty7P1Name
        {
            get => _duty7P1Name;
            set
            {
                if (_duty7P1Name != value)
                {
                    _duty7P1Name = value;
                    RaisePropertyChanged(nameof(Duty7P1Name));
                }
            }
        }

        public string Duty7P2Name
        {
            get => _duty7P2Name;
            set
            {
                if (_duty7P2Name != value)
                {
                    _duty7P2Name = value;
                    RaisePropertyChanged(nameof(Duty7P2Name));
                }
            }
        }

        public string Duty8P1Name
        {
            get => _duty8P1Name;
            set
            {
                if (_duty8P1Name != value)
                {
                    _duty8P1Name = value;
                    RaisePropertyChanged(nameof(Duty8P1Name));
                }
            }
        }

        public string Duty8P2Name
        {
            get => _duty8P2Name;
            set
            {
                if (_duty8P2Name != value)
                {
                    _duty8P2Name = value;
                    RaisePropertyChanged(nameof(Duty8P2Name));
                }
            }
        }

        public string Duty9P1Name
        {
            get => _duty9P1Name;
            set
            {
                if (_duty9P1Name != value)
                {
                    _duty9P1Name = value;
                    RaisePropertyChanged(nameof(Duty9P1Name));
                }
            }
        }

        public string Duty9P2Name
        {
            get => _duty9P2Name;
            set
            {
                if (_duty9P2Name != value)
                {
                    _duty9P2Name = value;
                    RaisePropertyChanged(nameof(Duty9P2Name));
                }
            }
        }

        /// <summary>
        /// Cleaning slots hold whatever the matched entry points at: a person's display name, a
        /// field service group name, an other group name, or a congregation name looked up by
        /// NeighborCongregationID for any other AssignTo value. Four cleaning types with U1 and U2
        /// each give eight slots.
        /// </summary>
        public string CleaningType1U1Name
        {
            get => _cleaningType1U1Name;
            set
            {
                if (_cleaningType1U1Name != value)
                {
                    _cleaningType1U1Name = value;
                    RaisePropertyChanged(nameof(CleaningType1U1Name));
                }
            }
        }

        public string CleaningType1U2Name
        {
            get => _cleaningType1U2Name;
            set
            {
                if (_cleaningType1U2Name != value)
                {
                    _cleaningType1U2Name = value;
                    RaisePropertyChanged(nameof(CleaningType1U2Name));
                }
            }
        }

        public string CleaningType2U1Name
        {
            get => _cleaningType2U1Name;
            set
            {
                if (_cleaningType2U1Name != value)
                {
                    _cleaningType2U1Name = value;
                    RaisePropertyChanged(nameof(CleaningType2U1Name));
                }
            }
        }

        public string CleaningType2U2Name
        {
            get => _cleaningType2U2Name;
            set
            {
                if (_cleaningType2U2Name != value)
                {
                    _cleaningType2U2Name = value;
                    RaisePropertyChanged(nameof(CleaningType2U2Name));
                }
            }
        }

        public string CleaningType3U1Name
        {
            get => _cleaningType3U1Name;
            set
            {
                if (_cleaningType3U1Name != value)
                {
                    _cleaningType3U1Name = value;
                    RaisePropertyChanged(nameof(CleaningType3U1Name));
                }
            }
        }

        public string CleaningType3U2Name
        {
            get => _cleaningType3U2Name;
            set
            {
                if (_cleaningType3U2Name != value)
                {
                    _cleaningType3U2Name = value;
                    RaisePropertyChanged(nameof(CleaningType3U2Name));
                }
            }
        }

        public string CleaningType4U1Name
        {
            get => _cleaningType4U1Name;
            set
            {
                if (_cleaningType4U1Name != value)
                {
                    _cleaningType4U1Name = value;
                    RaisePropertyChanged(nameof(CleaningType4U1Name));
                }
            }
        }

        public string CleaningType4U2Name
        {
            get => _cleaningType4U2Name;
            set
            {
                if (_cleaningType4U2Name != value)
                {
                    _cleaningType4U2Name = value;
                    RaisePropertyChanged(nameof(CleaningType4U2Name));
                }
            }
        }

        /// <summary>
        /// Garden care has two types with U1 and U2 each, four slots in all. CreateSchedule clears
        /// all four names to an empty string before filling them, so a slot whose entry has an
        /// AssignTo outside the four kinds it checks stays empty.
        /// </summary>
        public string GardenCareType1U1Name
        {
            get => _gardenCareType1U1Name;
            set
            {
                if (_gardenCareType1U1Name != value)
                {
                    _gardenCareType1U1Name = value;
                    RaisePropertyChanged(nameof(GardenCareType1U1Name));
                }
            }
        }

        public string GardenCareType1U2Name
        {
            get => _gardenCareType1U2Name;
            set
            {
                if (_gardenCareType1U2Name != value)
                {
                    _gardenCareType1U2Name = value;
                    RaisePropertyChanged(nameof(GardenCareType1U2Name));
                }
            }
        }

        public string GardenCareType2U1Name
        {
            get => _gardenCareType2U1Name;
            set
            {
                if (_gardenCareType2U1Name != value)
                {
                    _gardenCareType2U1Name = value;
                    RaisePropertyChanged(nameof(GardenCareType2U1Name));
                }
            }
        }

        public string GardenCareType2U2Name
        {
            get => _gardenCareType2U2Name;
            set
            {
                if (_gardenCareType2U2Name != value)
                {
                    _gardenCareType2U2Name = value;
                    RaisePropertyChanged(nameof(GardenCareType2U2Name));
                }
            }
        }
        /// <summary>
        /// The date is only the week. Not the date you shoukd sign in for duties.
        /// </summary>
        [JsonProperty(PropertyName = "wd")]
        public string WeekDate { get; set; } = "";

        /// <summary>
        /// The actual date you should sign in for duties/
        /// </summary>
        [JsonProperty(PropertyName = "d")]
        public string Date { get; set; } = "";

        /// <summary>
        /// Only used for history for the actual date the schedule was ran.
        /// Used to store when the schedule was ran.
        /// </summary>
        [JsonProperty(PropertyName = "t")]
        public string Timestamp { get; set; } = "";

        /// <summary>
        /// CreateSchedule writes the language group's ID here as text, or "-2" when no group is
        /// passed.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "lGID")]
        public string LanguageGroupID { get; set; } = "";

        /// <summary>
        /// The backing fields carry the short JsonProperty keys, and Newtonsoft reads and writes a
        /// private field when it is marked this way. On load, a value is stored straight into the
        /// field without going through the property setter, so no PropertyChanged is raised for
        /// loaded names.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d1P1N")]
        private string _duty1P1Name = "";
        /// <summary>
        /// An attribute applies to the next declaration even across a blank line, so this
        /// DefaultValue belongs to _duty1P2Name and not to the field above. Newtonsoft only
        /// consults DefaultValue under a DefaultValueHandling setting other than its default
        /// Include. The field initializer is what makes a new instance start with an empty string.
        /// </summary>
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d1P2N")]
        private string _duty1P2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d2P1N")]
        private string _duty2P1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d2P2N")]
        private string _duty2P2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d3P1N")]
        private string _duty3P1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d3P2N")]
        private string _duty3P2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d4P1N")]
        private string _duty4P1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d4P2N")]
        private string _duty4P2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d4P3N")]
        private string _duty4P3Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d4P4N")]
        private string _duty4P4Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d5P1N")]
        private string _duty5P1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d5P2N")]
        private string _duty5P2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d6P1N")]
        private string _duty6P1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d6P2N")]
        private string _duty6P2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d7P1N")]
        private string _duty7P1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d7P2N")]
        private string _duty7P2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d8P1N")]
        private string _duty8P1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d8P2N")]
        private string _duty8P2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d9P1N")]
        private string _duty9P1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d9P2N")]
        private string _duty9P2Name = "";
        /// <summary>
        /// Cleaning name keys take the form cT, type number, G, slot number, N, while the matching
        /// properties use U for the slot. Saved data is keyed by these strings, so a property can
        /// be renamed without touching stored schedules, but changing a key stops old values from
        /// loading into that field.
        /// </summary>
        [DefaultValue("")]

        [JsonProperty(PropertyName = "cT1G1N")]
        private string _cleaningType1U1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "cT1G2N")]
        private string _cleaningType1U2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "cT2G1N")]
        private string _cleaningType2U1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "cT2G2N")]
        private string _cleaningType2U2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "cT3G1N")]
        private string _cleaningType3U1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "cT3G2N")]
        private string _cleaningType3U2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "cT4G1N")]
        private string _cleaningType4U1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "cT4G2N")]
        private string _cleaningType4U2Name = "";
        /// <summary>
        /// Garden care name keys start with gCT and, unlike the cleaning keys, keep U in the slot
        /// part.
        /// </summary>
        [DefaultValue("")]

        [JsonProperty(PropertyName = "gCT1U1N")]
        private string _gardenCareType1U1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "gCT1U2N")]
        private string _gardenCareType1U2Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "gCT2U1N")]
        private string _gardenCareType2U1Name = "";
        [DefaultValue("")]

        [JsonProperty(PropertyName = "gCT2U2N")]
        private string _gardenCareType2U2Name = "";

        /// <summary>
        /// Cleaning IDs are ints copied from the matched entry's UserID in every AssignTo branch,
        /// including the congregation branch, and reset to 0 when no entry is found. What the
        /// number refers to therefore depends on the entry's AssignTo, which this object does not
        /// store.
        /// </summary>
        [JsonProperty(PropertyName = "cT1G1ID")]
        public int CleaningType1U1ID { get; set; }

        [JsonProperty(PropertyName = "cT1G2ID")]
        public int CleaningType1U2ID { get; set; }

        [JsonProperty(PropertyName = "cT2G1ID")]
        public int CleaningType2U1ID { get; set; }

        [JsonProperty(PropertyName = "cT2G2ID")]
        public int CleaningType2U2ID { get; set; }

        [JsonProperty(PropertyName = "cT3G1ID")]
        public int CleaningType3U1ID { get; set; }

        [JsonProperty(PropertyName = "cT3G2ID")]
        public int CleaningType3U2ID { get; set; }

        [JsonProperty(PropertyName = "cT4G1ID")]
        public int CleaningType4U1ID { get; set; }

        [JsonProperty(PropertyName = "cT4G2ID")]
        public int CleaningType4U2ID { get; set; }


        /// <summary>
        /// Duty IDs are strings. CreateSchedule writes the UserID as decimal text, such as "42" for
        /// user 42, or an empty string when the slot has no qualifying entry. An empty string, not
        /// 0, marks an unfilled duty slot.
        /// </summary>
        [DefaultValue("")]

        [JsonProperty(PropertyName = "d1P1ID")]
        public string Duty1P1ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d1P2ID")]
        public string Duty1P2ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d2P1ID")]
        public string Duty2P1ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d2P2ID")]
        public string Duty2P2ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d3P1ID")]
        public string Duty3P1ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d3P2ID")]
        public string Duty3P2ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d4P1ID")]
        public string Duty4P1ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d4P2ID")]
        public string Duty4P2ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d4P3ID")]
        public string Duty4P3ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d4P4ID")]
        public string Duty4P4ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d5P1ID")]
        public string Duty5P1ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d5P2ID")]
        public string Duty5P2ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d6P1ID")]
        public string Duty6P1ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d6P2ID")]
        public string Duty6P2ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d7P1ID")]
        public string Duty7P1ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d7P2ID")]
        public string Duty7P2ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d8P1ID")]
        public string Duty8P1ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d8P2ID")]
        public string Duty8P2ID { get; set; } = "";

        [DefaultValue("")]

        [JsonProperty(PropertyName = "d9P1ID")]
        public string Duty9P1ID { get; set; } = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d9P2ID")]
        public string Duty9P2ID { get; set; } = "";



        /// <summary>
        /// Garden care IDs are reset to 0 on each CreateSchedule call. They take the entry's UserID
        /// only for Person, FieldServiceGroup and OtherGroup entries; a NeighborCongregation entry
        /// sets the name but leaves the ID at 0.
        /// </summary>
        [JsonProperty(PropertyName = "gCT1U1ID")]
        public int GardenCareType1U1ID { get; set; }

        /// <summary>
        /// The JSON key is gCT1U12D exactly as spelled here, so anything that reads or writes saved
        /// schedules must match it character for character.
        /// </summary>
        [JsonProperty(PropertyName = "gCT1U12D")]
        public int GardenCareType1U2ID { get; set; }

        [JsonProperty(PropertyName = "gCT2U1ID")]
        public int GardenCareType2U1ID { get; set; }

        [JsonProperty(PropertyName = "gCT2U12D")]
        public int GardenCareType2U2ID { get; set; }

        /// <summary>
        /// Rebuilds every slot for one meeting from the passed data object. Entries come from its
        /// DutiesList, and names come from GetPersonName, GetFieldServiceGroupName,
        /// GetOtherGroupName and GetPublicSpeakerCongregationName. Pass true for updated to stamp
        /// Timestamp with the current time; the date argument seeds the week, duty, cleaning and
        /// garden care lookup days.
        /// </summary>
        public void CreateSchedule(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, OtherGroup languageGroup, bool updated)
        {
            // WeekDate keeps the date argument itself as day-only text. The custom yyyy-MM-dd
            // pattern gives a four-digit year and zero-padded month and day, so stored week values
            // sort as text in date order.
            WeekDate = date.ToString("yyyy-MM-dd");
            // A helper turns the date argument into this congregation's meeting date and time for
            // the language group. The format quotes each colon because an unquoted ':' in a .NET
            // custom format is the culture's time separator; quoting forces a literal colon
            // whatever the current culture is.
            Date = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(date, JWSchedulerDataObject, languageGroup, null, 0).ToString("yyyy-MM-dd HH':'mm':'ss");

            // The conditional handles a null languageGroup by storing "-2" instead of reading ID
            // from a null reference; otherwise the group's ID becomes text.
            LanguageGroupID = (languageGroup == null ? "-2" : languageGroup.ID.ToString());
            // When updated is false, Timestamp keeps the value the instance already had: an empty
            // string on a new object, or the loaded value after deserialization. DateTime.Now is
            // local machine time, written with the same literal-colon format as Date.
            if (updated)
                Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH':'mm':'ss");

            // Duties match entries stored on the date argument itself unless the setting below
            // moves the lookup day.
            DateTime dutyDate = date;
            // When DutiesAssignBy equals 0, the lookup day becomes the Monday that GetNextWeekday
            // returns, starting from six days before the date. A duty entry then matches only if
            // its own date is that Monday; any other setting value keeps matching on the date
            // itself.
            if (JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == 0)
            {
                // AddDays moves only the calendar day and keeps the time of day, which does not
                // matter because the comparisons below use Date.Date.
                dutyDate = HelperMethods.GetNextWeekday(date.AddDays(-6), DayOfWeek.Monday);
            }


            // Each duty lookup needs the exact type, the same calendar day, a UserID above 0 and
            // an AssignTo of Person. Date.Date drops the time part, so an entry stamped 19:00
            // still matches the lookup day. FirstOrDefault walks DutiesList in order, so when two
            // entries qualify for one slot the earlier one wins; null means the slot is empty.
            var duty1P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty1P1 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty1P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty1P2 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty2P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty2P1 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty2P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty2P2 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty3P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty3P1 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty3P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty3P2 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty4P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P1 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty4P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P2 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty4P3 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P3 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty4P4 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P4 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty5P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty5P1 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty5P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty5P2 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty6P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty6P1 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty6P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty6P2 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty7P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty7P1 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty7P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty7P2 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty8P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty8P1 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty8P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty8P2 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            var duty9P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty9P1 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);
            // Each of the twenty duty lookups scans DutiesList on its own, so the cost grows with
            // the list length times the number of slots.
            var duty9P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty9P2 && x.Date.Date == dutyDate.Date && x.UserID > 0 && x.AssignTo == ScheduleAssignToTypes.Person);

            // Name and ID for a slot come from the same lookup result, so both describe the same
            // entry. A null result gives an empty string for each.
            Duty1P1Name = duty1P1 == null ? "" : JWSchedulerDataObject.GetPersonName(duty1P1.UserID, NameFormats.DisplayName, "");
            Duty1P2Name = duty1P2 == null ? "" : JWSchedulerDataObject.GetPersonName(duty1P2.UserID, NameFormats.DisplayName, "");

            Duty2P1Name = duty2P1 == null ? "" : JWSchedulerDataObject.GetPersonName(duty2P1.UserID, NameFormats.DisplayName, "");
            Duty2P2Name = duty2P2 == null ? "" : JWSchedulerDataObject.GetPersonName(duty2P2.UserID, NameFormats.DisplayName, "");

            Duty3P1Name = duty3P1 == null ? "" : JWSchedulerDataObject.GetPersonName(duty3P1.UserID, NameFormats.DisplayName, "");
            Duty3P2Name = duty3P2 == null ? "" : JWSchedulerDataObject.GetPersonName(duty3P2.UserID, NameFormats.DisplayName, "");

            Duty4P1Name = duty4P1 == null ? "" : JWSchedulerDataObject.GetPersonName(duty4P1.UserID, NameFormats.DisplayName, "");
            Duty4P2Name = duty4P2 == null ? "" : JWSchedulerDataObject.GetPersonName(duty4P2.UserID, NameFormats.DisplayName, "");
            Duty4P3Name = duty4P3 == null ? "" : JWSchedulerDataObject.GetPersonName(duty4P3.UserID, NameFormats.DisplayName, "");
            Duty4P4Name = duty4P4 == null ? "" : JWSchedulerDataObject.GetPersonName(duty4P4.UserID, NameFormats.DisplayName, "");

            Duty5P1Name = duty5P1 == null ? "" : JWSchedulerDataObject.GetPersonName(duty5P1.UserID, NameFormats.DisplayName, "");
            Duty5P2Name = duty5P2 == null ? "" : JWSchedulerDataObject.GetPersonName(duty5P2.UserID, NameFormats.DisplayName, "");

            Duty6P1Name = duty6P1 == null ? "" : JWSchedulerDataObject.GetPersonName(duty6P1.UserID, NameFormats.DisplayName, "");
            Duty6P2Name = duty6P2 == null ? "" : JWSchedulerDataObject.GetPersonName(duty6P2.UserID, NameFormats.DisplayName, "");

            Duty7P1Name = duty7P1 == null ? "" : JWSchedulerDataObject.GetPersonName(duty7P1.UserID, NameFormats.DisplayName, "");
            Duty7P2Name = duty7P2 == null ? "" : JWSchedulerDataObject.GetPersonName(duty7P2.UserID, NameFormats.DisplayName, "");

            Duty8P1Name = duty8P1 == null ? "" : JWSchedulerDataObject.GetPersonName(duty8P1.UserID, NameFormats.DisplayName, "");
            Duty8P2Name = duty8P2 == null ? "" : JWSchedulerDataObject.GetPersonName(duty8P2.UserID, NameFormats.DisplayName, "");

            Duty9P1Name = duty9P1 == null ? "" : JWSchedulerDataObject.GetPersonName(duty9P1.UserID, NameFormats.DisplayName, "");
            Duty9P2Name = duty9P2 == null ? "" : JWSchedulerDataObject.GetPersonName(duty9P2.UserID, NameFormats.DisplayName, "");

            // The ID section reuses the lookup results from above instead of scanning DutiesList
            // again. For a positive int, ToString gives plain digits, such as "17".
            Duty1P1ID = duty1P1 == null ? "" : duty1P1.UserID.ToString();
            Duty1P2ID = duty1P2 == null ? "" : duty1P2.UserID.ToString();

            Duty2P1ID = duty2P1 == null ? "" : duty2P1.UserID.ToString();
            Duty2P2ID = duty2P2 == null ? "" : duty2P2.UserID.ToString();

            Duty3P1ID = duty3P1 == null ? "" : duty3P1.UserID.ToString();
            Duty3P2ID = duty3P2 == null ? "" : duty3P2.UserID.ToString();

            Duty4P1ID = duty4P1 == null ? "" : duty4P1.UserID.ToString();
            Duty4P2ID = duty4P2 == null ? "" : duty4P2.UserID.ToString();
            Duty4P3ID = duty4P3 == null ? "" : duty4P3.UserID.ToString();
            Duty4P4ID = duty4P4 == null ? "" : duty4P4.UserID.ToString();

            Duty5P1ID = duty5P1 == null ? "" : duty5P1.UserID.ToString();
            Duty5P2ID = duty5P2 == null ? "" : duty5P2.UserID.ToString();

            Duty6P1ID = duty6P1 == null ? "" : duty6P1.UserID.ToString();
            Duty6P2ID = duty6P2 == null ? "" : duty6P2.UserID.ToString();

            Duty7P1ID = duty7P1 == null ? "" : duty7P1.UserID.ToString();
            Duty7P2ID = duty7P2 == null ? "" : duty7P2.UserID.ToString();

            Duty8P1ID = duty8P1 == null ? "" : duty8P1.UserID.ToString();
            Duty8P2ID = duty8P2 == null ? "" : duty8P2.UserID.ToString();

            Duty9P1ID = duty9P1 == null ? "" : duty9P1.UserID.ToString();
            Duty9P2ID = duty9P2 == null ? "" : duty9P2.UserID.ToString();


            // The cleaning lookup day is worked out separately from the duty day, so duties and
            // cleaning can follow different assign-by settings.
            DateTime cleaningDate = date;

            // Only the Week option switches cleaning to the Monday lookup day, computed the same
            // way as for duties when DutiesAssignBy is 0. Every other setting matches entries on
            // the date itself.
            if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week)
            {
                cleaningDate = HelperMethods.GetNextWeekday(date.AddDays(-6), DayOfWeek.Monday);
            }

            // Unlike the duty lookups, cleaning lookups filter only on day and type. The first
            // entry in list order is taken whatever its UserID or AssignTo.
            var cleaningGroup1U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType1U1);
            var cleaningGroup1U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType1U2);

            var cleaningGroup2U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType2U1);
            var cleaningGroup2U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType2U2);

            var cleaningGroup3U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType3U1);
            var cleaningGroup3U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType3U2);

            var cleaningGroup4U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType4U1);
            var cleaningGroup4U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cleaningDate.Date && x.Type == DutyTypes.CleaningType4U2);

            // Each cleaning slot follows one shape: find the entry, pick a name lookup from its
            // AssignTo, then copy its UserID. With no entry, the name becomes an empty string and
            // the ID 0, overwriting values from any earlier call on this instance.
            if (cleaningGroup1U1 != null)
            {

                // Person entries resolve through GetPersonName in the display name format.
                if (cleaningGroup1U1.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType1U1Name = JWSchedulerDataObject.GetPersonName(cleaningGroup1U1.UserID, NameFormats.DisplayName, "");
                }
                else if (cleaningGroup1U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    // For FieldServiceGroup entries, UserID is the key passed to the group name
                    // lookup.
                    CleaningType1U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningGroup1U1.UserID);
                }
                else if (cleaningGroup1U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    // OtherGroup entries pass UserID to GetOtherGroupName in the same way.
                    CleaningType1U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningGroup1U1.UserID);
                }
                else
                {
                    // Any AssignTo other than the three checked above falls through to here and is
                    // named from NeighborCongregationID, so any further AssignTo value would also
                    // be named as a congregation.
                    CleaningType1U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningGroup1U1.NeighborCongregationID, null);
                }
                // UserID is copied in every branch, including this fall-through one, where the
                // name came from NeighborCongregationID instead.
                CleaningType1U1ID = cleaningGroup1U1.UserID;
            }
            else
            {
                // Resetting both name and ID makes a reused instance drop the previous meeting's
                // assignment for this slot.
                CleaningType1U1Name = "";
                CleaningType1U1ID = 0;
            }

            // The U1 and U2 lookups are independent, so one slot of a cleaning type may be filled
            // while the other stays empty.
            if (cleaningGroup1U2 != null)
            {

                if (cleaningGroup1U2.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetPersonName(cleaningGroup1U2.UserID, NameFormats.DisplayName, "");
                }
                else if (cleaningGroup1U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningGroup1U2.UserID);
                }
                else if (cleaningGroup1U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningGroup1U2.UserID);
                }
                else
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningGroup1U2.NeighborCongregationID, null);
                }
                CleaningType1U2ID = cleaningGroup1U2.UserID;
            }
            else
            {
                CleaningType1U2Name = "";
                CleaningType1U2ID = 0;
            }

            if (cleaningGroup2U1 != null)
            {

                if (cleaningGroup2U1.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetPersonName(cleaningGroup2U1.UserID, NameFormats.DisplayName, "");
                }
                else if (cleaningGroup2U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningGroup2U1.UserID);
                }
                else if (cleaningGroup2U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningGroup2U1.UserID);
                }
                else
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningGroup2U1.NeighborCongregationID, null);
                }
                CleaningType2U1ID = cleaningGroup2U1.UserID;
            }
            else
            {
                CleaningType2U1Name = "";
                CleaningType2U1ID = 0;
            }

            if (cleaningGroup2U2 != null)
            {

                if (cleaningGroup2U2.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetPersonName(cleaningGroup2U2.UserID, NameFormats.DisplayName, "");
                }
                else if (cleaningGroup2U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningGroup2U2.UserID);
                }
                else if (cleaningGroup2U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningGroup2U2.UserID);
                }
                else
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningGroup2U2.NeighborCongregationID, null);
                }
                CleaningType2U2ID = cleaningGroup2U2.UserID;
            }
            else
            {
                CleaningType2U2Name = "";
                CleaningType2U2ID = 0;
            }

            if (cleaningGroup3U1 != null)
            {

                if (cleaningGroup3U1.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetPersonName(cleaningGroup3U1.UserID, NameFormats.DisplayName, "");
                }
                else if (cleaningGroup3U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningGroup3U1.UserID);
                }
                else if (cleaningGroup3U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningGroup3U1.UserID);
                }
                else
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningGroup3U1.NeighborCongregationID, null);
                }
                CleaningType3U1ID = cleaningGroup3U1.UserID;
            }
            else
            {
                CleaningType3U1Name = "";
                CleaningType3U1ID = 0;
            }

            if (cleaningGroup3U2 != null)
            {

                if (cleaningGroup3U2.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetPersonName(cleaningGroup3U2.UserID, NameFormats.DisplayName, "");
                }
                else if (cleaningGroup3U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningGroup3U2.UserID);
                }
                else if (cleaningGroup3U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningGroup3U2.UserID);
                }
                else
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningGroup3U2.NeighborCongregationID, null);
                }
                CleaningType3U2ID = cleaningGroup3U2.UserID;
            }
            else
            {
                CleaningType3U2Name = "";
                CleaningType3U2ID = 0;
            }

            // Type 4 is the last cleaning type. Each of the eight cleaning slots is assigned on
            // every call, either from an entry or by its else branch.
            if (cleaningGroup4U1 != null)
            {

                if (cleaningGroup4U1.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetPersonName(cleaningGroup4U1.UserID, NameFormats.DisplayName, "");
                }
                else if (cleaningGroup4U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningGroup4U1.UserID);
                }
                else if (cleaningGroup4U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningGroup4U1.UserID);
                }
                else
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningGroup4U1.NeighborCongregationID, null);
                }
                CleaningType4U1ID = cleaningGroup4U1.UserID;
            }
            else
            {
                CleaningType4U1Name = "";
                CleaningType4U1ID = 0;
            }

            // This closes the cleaning section. The garden care code below does not read any
            // cleaning value, so the two sections do not depend on each other.
            if (cleaningGroup4U2 != null)
            {

                if (cleaningGroup4U2.AssignTo == ScheduleAssignToTypes.Person)
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetPersonName(cleaningGroup4U2.UserID, NameFormats.DisplayName, "");
                }
                else if (cleaningGroup4U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningGroup4U2.UserID);
                }
                else if (cleaningGroup4U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningGroup4U2.UserID);
                }
                else
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningGroup4U2.NeighborCongregationID, null);
                }
                CleaningType4U2ID = cleaningGroup4U2.UserID;
            }
            else
            {
                CleaningType4U2Name = "";
                CleaningType4U2ID = 0;
            }

            // Garden care always starts from the Monday lookup day, computed as for weekly duties
            // and cleaning; no setting makes it use the date argument itself.
            DateTime gardenCareDate = HelperMethods.GetNextWeekday(date.AddDays(-6), DayOfWeek.Monday);

            // Under the Month period, the lookup day becomes the first day of the date's month, so
            // a date on the 20th matches entries stored on the 1st of that month. Any other period
            // keeps the Monday lookup day.
            if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Month)
            {
                // The new DateTime has no time part, and the lookup compares Date.Date in any
                // case.
                gardenCareDate = new DateTime(date.Year, date.Month, 1);
            }

            // A garden care entry qualifies only if its UserID is non-zero or its
            // NeighborCongregationID is not an empty string, so entries with neither are skipped.
            // Unlike duties, a negative UserID passes. ToList copies the matches before
            // FirstOrDefault, which still returns the first one in list order.
            var gardenCareType1U1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType1U1).ToList().FirstOrDefault();
            var gardenCareType1U2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType1U2).ToList().FirstOrDefault();

            var gardenCareType2U1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType2U1).ToList().FirstOrDefault();
            var gardenCareType2U2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType2U2).ToList().FirstOrDefault();

            // The chained assignment runs right to left and gives all four names an empty string
            // before any is filled. Each setter raises PropertyChanged only if its slot was not
            // already empty.
            GardenCareType1U1Name = GardenCareType1U2Name = GardenCareType2U1Name = GardenCareType2U2Name = "";
            // All four IDs are reset to 0 together, which is why the ID stays 0 for
            // NeighborCongregation entries and for AssignTo values that no branch checks.
            GardenCareType1U1ID = GardenCareType1U2ID = GardenCareType2U1ID = GardenCareType2U2ID = 0;

            // Unlike the cleaning code, every garden branch tests AssignTo explicitly, and only
            // the person and group branches copy UserID.
            if (gardenCareType1U1 != null)
            {
                if (gardenCareType1U1.AssignTo == ScheduleAssignToTypes.Person)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetPersonName(gardenCareType1U1.UserID, NameFormats.DisplayName, "");
                    GardenCareType1U1ID = gardenCareType1U1.UserID;
                }
                else if (gardenCareType1U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1U1.UserID);
                    GardenCareType1U1ID = gardenCareType1U1.UserID;
                }
                else if (gardenCareType1U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1U1.UserID);
                    GardenCareType1U1ID = gardenCareType1U1.UserID;
                }
                else if (gardenCareType1U1.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
                {
                    // Neighbor congregation entries are named from NeighborCongregationID and
                    // leave GardenCareType1U1ID at the 0 set above.
                    GardenCareType1U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1U1.NeighborCongregationID, null);
                }
            }

            // The U2 slot of type 1 has its own lookup, so it is filled or left empty
            // independently of U1.
            if (gardenCareType1U2 != null)
            {
                if (gardenCareType1U2.AssignTo == ScheduleAssignToTypes.Person)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetPersonName(gardenCareType1U2.UserID, NameFormats.DisplayName, "");
                    GardenCareType1U2ID = gardenCareType1U2.UserID;
                }
                else if (gardenCareType1U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1U2.UserID);
                    GardenCareType1U2ID = gardenCareType1U2.UserID;
                }
                else if (gardenCareType1U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1U2.UserID);
                    GardenCareType1U2ID = gardenCareType1U2.UserID;
                }
                else if (gardenCareType1U2.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1U2.NeighborCongregationID, null);
                }
            }

            // Type 2 garden care uses the same lookup day as type 1, so both types always come
            // from the same week or month.
            if (gardenCareType2U1 != null)
            {
                if (gardenCareType2U1.AssignTo == ScheduleAssignToTypes.Person)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetPersonName(gardenCareType2U1.UserID, NameFormats.DisplayName, "");
                    GardenCareType2U1ID = gardenCareType2U1.UserID;
                }
                else if (gardenCareType2U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2U1.UserID);
                    GardenCareType2U1ID = gardenCareType2U1.UserID;
                }
                else if (gardenCareType2U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2U1.UserID);
                    GardenCareType2U1ID = gardenCareType2U1.UserID;
                }
                else if (gardenCareType2U1.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2U1.NeighborCongregationID, null);
                }
            }

            // Last slot. After it, every garden name and ID has either been filled from its entry
            // or still holds the reset value.
            if (gardenCareType2U2 != null)
            {
                if (gardenCareType2U2.AssignTo == ScheduleAssignToTypes.Person)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetPersonName(gardenCareType2U2.UserID, NameFormats.DisplayName, "");
                    GardenCareType2U2ID = gardenCareType2U2.UserID;
                }
                else if (gardenCareType2U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2U2.UserID);
                    GardenCareType2U2ID = gardenCareType2U2.UserID;
                }
                else if (gardenCareType2U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2U2.UserID);
                    GardenCareType2U2ID = gardenCareType2U2.UserID;
                }
                else if (gardenCareType2U2.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2U2.NeighborCongregationID, null);
                }
            }
        }
    }
}
