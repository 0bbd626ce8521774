/*
 * Holds one congregation's record for the public speaker schedule, shaped for Json.NET with short
 * JSON keys and raising change notifications through ObservableObject. Almost every property
 * follows one pattern: a private field with a starting value, and a setter that stores a new value
 * and raises a notification only when it differs, so assigning the same value again stays silent.
 * Delete turns the record into a deleted marker: it keeps the name in DeleteLog, blanks the
 * contact and circuit fields, stamps the caller's timestamp and sets an expiry date. Setting the
 * weekend meeting day or time also overwrites the matching next-year value, so the current value
 * must be assigned before the next-year one.
 */
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class PublicSpeakerCongregation : ObservableObject
    {
        /// <summary>
        /// ID has no JsonProperty and no change notification, so it is written under its own name
        /// and edits to it are not announced.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Include forces Timestamp into the JSON even when it is 0, overriding any serializer
        /// setting that drops default values; Deleted and ExpiryDate below follow the same rule.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Write-only private member: the attribute lets Json.NET fill it, so an incoming "ts" key
        /// lands in Timestamp. With no getter it is never written, so output carries only the
        /// Timestamp key. If both keys appear, whichever is read last wins.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Marks the record deleted and strips its data, using the timestamp the caller passes in.
        /// Events, the meeting days and times, NextYear, Shared, Type, SyncCircuitID and
        /// MaximumAwaySpeakersPerWeek keep their values.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            // Name must be copied before the blanking line below, or DeleteLog would hold an empty
            // string.
            DeleteLog = Name;
            Timestamp = timestamp;
            // The chained assignment runs right to left, so each setter receives "" and raises its
            // own notification only for a field that was not already empty.
            Name = CircuitName = KingdomHallAddress = COBEFirstName = COBELastName = COBEEmail = COBEEmail2 = COBEPhone = PTCFirstName = PTCLastName = PTCEmail = PTCEmail2 = PTCPhone = Notes = "";
            Status = CircuitSharedCongregationStatuses.NotRequested;
            // Restores the field's starting value, the same one its [DefaultValue] declares.
            CircuitID = "0000-0000";
            // Expiry counts from the current UTC time, not from the timestamp passed in.
            ExpiryDate = DateTime.UtcNow.AddDays(JW_Scheduler.UI_Objects.ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        /// <summary>
        /// Stays empty until Delete copies the name into it.
        /// </summary>
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        private string _name = "";

        /// <summary>
        /// [DefaultValue("")] tells Json.NET which value counts as the default when the serializer
        /// is set to ignore or populate defaults; the field's starting value is the same, so both
        /// paths agree. Only the key "a" is stored, so renaming the property keeps existing JSON
        /// readable, while changing the key would not.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string Name
        {
            get { return _name; }
            set
            {
                // The same guard appears in every setter below; string comparison is by value, so
                // assigning an equal string raises no notification.
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        private string _circuitID = "0000-0000";

        /// <summary>
        /// "0000-0000" matches the field's starting value and the value Delete restores.
        /// </summary>
        [DefaultValue("0000-0000")]
        [JsonProperty(PropertyName = "b")]
        public string CircuitID
        {
            get { return _circuitID; }
            set
            {
                if (_circuitID != value)
                {
                    _circuitID = value;
                    RaisePropertyChanged("CircuitID");
                }
            }
        }

        private string _circuitName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "c")]
        public string CircuitName
        {
            get { return _circuitName; }
            set
            {
                if (_circuitName != value)
                {
                    _circuitName = value;
                    RaisePropertyChanged("CircuitName");
                }
            }
        }

        private DayOfWeek _weekendMeetingDay;

        /// <summary>
        /// Unlike "w", this key has no Include, so under settings that drop defaults a Sunday
        /// (DayOfWeek value 0) is left out and reads back as the field's default, which is also
        /// Sunday.
        /// </summary>
        [JsonProperty(PropertyName = "v")]
        public DayOfWeek WeekendMeetingDay
        {
            get { return _weekendMeetingDay; }
            set
            {
                if (_weekendMeetingDay != value)
                {
                    _weekendMeetingDay = value;
                    // Copies the new day into the next-year slot, so a next-year day set earlier
                    // is lost. The same happens while Json.NET reads if the "w" key comes before
                    // "v".
                    WeekendMeetingDayNextYear = value;
                    RaisePropertyChanged("WeekendMeetingDay");
                }
            }
        }

        /// <summary>
        /// Convert.ToDateTime on a time-only string gives 09:30 on the current day, so the date
        /// part is whatever day the object was created.
        /// </summary>
        private DateTime _weekendMeetingTime = Convert.ToDateTime("09:30:00");

        [JsonProperty(PropertyName = "e")]
        public DateTime WeekendMeetingTime
        {
            get { return _weekendMeetingTime; }
            set
            {
                if (_weekendMeetingTime != value)
                {
                    _weekendMeetingTime = value;
                    // Mirrors the time the same way the day is mirrored. The current time is
                    // stored under "e" and the next-year time under "h".
                    WeekendMeetingTimeNextYear = value;
                    RaisePropertyChanged("WeekendMeetingTime");
                }
            }
        }

        private int _nextYear;

        [JsonProperty(PropertyName = "f")]
        public int NextYear
        {
            get { return _nextYear; }
            set
            {
                if (_nextYear != value)
                {
                    _nextYear = value;
                    RaisePropertyChanged("NextYear");
                }
            }
        }

        private DayOfWeek _weekendMeetingDayNextYear;

        /// <summary>
        /// Include writes the next-year day even when it is Sunday, value 0, so a Sunday survives a
        /// round trip under settings that drop defaults.
        /// </summary>
        [JsonProperty(PropertyName = "w", DefaultValueHandling = DefaultValueHandling.Include)]
        public DayOfWeek WeekendMeetingDayNextYear
        {
            get { return _weekendMeetingDayNextYear; }
            set
            {
                if (_weekendMeetingDayNextYear != value)
                {
                    _weekendMeetingDayNextYear = value;
                    RaisePropertyChanged("WeekendMeetingDayNextYear");
                }
            }
        }

        private DateTime _weekendMeetingTimeNextYear = Convert.ToDateTime("09:30:00");

        [JsonProperty(PropertyName = "h")]
        public DateTime WeekendMeetingTimeNextYear
        {
            get { return _weekendMeetingTimeNextYear; }
            set
            {
                if (_weekendMeetingTimeNextYear != value)
                {
                    _weekendMeetingTimeNextYear = value;
                    RaisePropertyChanged("WeekendMeetingTimeNextYear");
                }
            }
        }

        private string _kingdomHallAddress = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "i")]
        public string KingdomHallAddress
        {
            get { return _kingdomHallAddress; }
            set
            {
                if (_kingdomHallAddress != value)
                {
                    _kingdomHallAddress = value;
                    RaisePropertyChanged("KingdomHallAddress");
                }
            }
        }

        private string _cOBEFirstName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "j")]
        public string COBEFirstName
        {
            get { return _cOBEFirstName; }
            set
            {
                if (_cOBEFirstName != value)
                {
                    _cOBEFirstName = value;
                    RaisePropertyChanged("COBEFirstName");
                }
            }
        }

        private string _cOBELastName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "x")]
        public string COBELastName
        {
            get { return _cOBELastName; }
            set
            {
                if (_cOBELastName != value)
                {
                    _cOBELastName = value;
                    RaisePropertyChanged("COBELastName");
                }
            }
        }

        private string _cOBEPhone = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "k")]
        public string COBEPhone
        {
            get { return _cOBEPhone; }
            set
            {
                if (_cOBEPhone != value)
                {
                    _cOBEPhone = value;
                    RaisePropertyChanged("COBEPhone");
                }
            }
        }

        private string _cOBEEmail = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "l")]
        public string COBEEmail
        {
            get { return _cOBEEmail; }
            set
            {
                if (_cOBEEmail != value)
                {
                    _cOBEEmail = value;
                    RaisePropertyChanged("COBEEmail");
                }
            }
        }

        /// <summary>
        /// Two-letter keys carry on from the single letters. Each key must stay unique within the
        /// class, since Json.NET refuses a type with two members under one name.
        /// </summary>
        private string _cOBEEmail2 = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "aa")]
        public string COBEEmail2
        {
            get { return _cOBEEmail2; }
            set
            {
                if (_cOBEEmail2 != value)
                {
                    _cOBEEmail2 = value;
                    RaisePropertyChanged("COBEEmail2");
                }
            }
        }

        private string _pTCFirstName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "m")]
        public string PTCFirstName
        {
            get { return _pTCFirstName; }
            set
            {
                if (_pTCFirstName != value)
                {
                    _pTCFirstName = value;
                    RaisePropertyChanged("PTCFirstName");
                }
            }
        }

        private string _pTCLastName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "y")]
        public string PTCLastName
        {
            get { return _pTCLastName; }
            set
            {
                if (_pTCLastName != value)
                {
                    _pTCLastName = value;
                    RaisePropertyChanged("PTCLastName");
                }
            }
        }

        private string _pTCPhone = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "n")]
        public string PTCPhone
        {
            get { return _pTCPhone; }
            set
            {
                if (_pTCPhone != value)
                {
                    _pTCPhone = value;
                    RaisePropertyChanged("PTCPhone");
                }
            }
        }

        private string _pTCEmail = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "o")]
        public string PTCEmail
        {
            get { return _pTCEmail; }
            set
            {
                if (_pTCEmail != value)
                {
                    _pTCEmail = value;
                    RaisePropertyChanged("PTCEmail");
                }
            }
        }

        private string _pTCEmail2 = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "ab")]
        public string PTCEmail2
        {
            get { return _pTCEmail2; }
            set
            {
                if (_pTCEmail2 != value)
                {
                    _pTCEmail2 = value;
                    RaisePropertyChanged("PTCEmail2");
                }
            }
        }

        private string _notes = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "p")]
        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes != value)
                {
                    _notes = value;
                    RaisePropertyChanged("Notes");
                }
            }
        }

        private CircuitSharedCongregationStatuses _status;

        [JsonProperty(PropertyName = "q")]
        public CircuitSharedCongregationStatuses Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        private bool _shared;

        [JsonProperty(PropertyName = "t")]
        public bool Shared
        {
            get { return _shared; }
            set
            {
                if (_shared != value)
                {
                    _shared = value;
                    RaisePropertyChanged("Shared");
                }
            }
        }

        private List<CongregationEvent> _events = new List<CongregationEvent>();

        [JsonProperty(PropertyName = "u")]
        public List<CongregationEvent> Events
        {
            get { return _events; }
            set
            {
                // The guard compares references, so only assigning a different list notifies. Add
                // or Remove on the list never passes through this setter and raises nothing here.
                if (_events != value)
                {
                    _events = value;
                    RaisePropertyChanged("Events");
                }
            }
        }

        private int _maximumAwaySpeakersPerWeek;

        [JsonProperty(PropertyName = "ad")]
        public int MaximumAwaySpeakersPerWeek
        {
            get { return _maximumAwaySpeakersPerWeek; }
            set
            {
                if (_maximumAwaySpeakersPerWeek != value)
                {
                    _maximumAwaySpeakersPerWeek = value;
                    RaisePropertyChanged("MaximumAwaySpeakersPerWeek");
                }
            }
        }

        private CircuitSharedTypes _type;

        [JsonProperty(PropertyName = "z")]
        public CircuitSharedTypes Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        private string _syncCircuitID = "";

        [JsonProperty(PropertyName = "ac")]
        public string SyncCircuitID
        {
            get { return _syncCircuitID; }
            set
            {
                if (_syncCircuitID != value)
                {
                    _syncCircuitID = value;
                    RaisePropertyChanged("SyncCircuitID");
                }
            }
        }

        /// <summary>
        /// Everything from here on carries [JsonIgnore] and lives only in memory: after
        /// deserialization the strings are null, IsLocalCongregation is false and ImportID is 0.
        /// </summary>
        [JsonIgnore]
        public string EncryptedCOBEInformation { get; set; }

        [JsonIgnore]
        public string DecryptedCOBEInformation { get; set; }

        [JsonIgnore]
        public string EncryptedPTCInformation { get; set; }

        [JsonIgnore]
        public string DecryptedPTCInformation { get; set; }

        [JsonIgnore]
        public string EncryptedPTCEmail { get; set; }

        [JsonIgnore]
        public string DecryptedPTCEmail { get; set; }

        [JsonIgnore]
        public bool IsLocalCongregation { get; set; }

        [JsonIgnore]
        public int ImportID { get; set; }
    }
}
