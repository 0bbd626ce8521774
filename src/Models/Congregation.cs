/*
 * Holds one congregation's settings as a bindable model that Json.NET writes and reads under short
 * JSON keys. Congregation inherits ObservableObject, and almost every setting follows one pattern:
 * a private field with an initializer, and a property whose setter compares the incoming value
 * with the field, stores it and calls RaisePropertyChanged with the property's name only when the
 * two differ. The settings cover weekend and midweek meeting days and times with a separate
 * NextYear set, online meeting and hall details, sharing options, import flags, and integer person
 * IDs for each role with up to two assistants. A few members are plain auto properties or
 * JsonIgnore'd values that either raise no notification or never reach JSON. One computed flag
 * relies on two other setters raising its name.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows;








namespace JW_Scheduler.Models
{
    /// <summary>
    /// Bindings observe the class through PropertyChanged from ObservableObject, and Json.NET
    /// stores it through the JsonProperty names on each public property. Adding a setting means
    /// adding a field, a property with the same compare-store-raise setter, and a JSON key that no
    /// other member of this class already uses. Json.NET refuses to build a contract when two
    /// members map to the same name, so a duplicate key fails serialization of the whole object,
    /// not just that member.
    /// </summary>
    public class Congregation : ObservableObject
    {
        /// <summary>
        /// JsonIgnore keeps this value out of both writing and reading, so it exists only on the
        /// in-memory instance and is lost on any round trip through JSON. As an auto property it
        /// raises no PropertyChanged, so a binding to it does not update when code assigns it.
        /// </summary>
        [JsonIgnore]
        public string ImportCongregationID { get; set; }
        /// <summary>
        /// Like ImportCongregationID, this flag is never serialized and raises no notification. A
        /// deserialized congregation always starts with it false, whatever value the object it was
        /// saved from held.
        /// </summary>
        [JsonIgnore]
        public bool SendToApp { get; set; }

        


        //Congregation Details
        private string _id = "";
        /// <summary>
        /// There is no JsonProperty attribute here, so Json.NET uses the member name itself, ID, as
        /// the key, unlike the one- or two-letter keys used below. The field starts as an empty
        /// string, so a new congregation has an ID of "" until code assigns one.
        /// </summary>
        public string ID
        {
            get { return _id; }
            set
            {
                // The guard raises the event only on a real change. Assigning the same string
                // again does nothing, so bound controls do not refresh and no listener runs.
                // String inequality compares the characters ordinally, so "abc" and "ABC" count as
                // different, and assigning null over "" counts as a change that stores null.
                if (_id != value)
                {
                    _id = value;
                    // The literal must match the property name exactly. Bindings and listeners
                    // look the name up as text, so a typo or a rename that misses this string
                    // leaves the UI showing the old value with no error. Every setter below
                    // depends on the same rule.
                    RaisePropertyChanged("ID");
                }
            }
        }
        /// <summary>
        /// DefaultValueHandling.Include on this member overrides any serializer-wide Ignore
        /// setting, so Timestamp is written even when it is 0, the value it starts with. Its JSON
        /// key is the member name. Being an auto property, it raises no change notification.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; } = 0;
        /// <summary>
        /// Stored under the key "log" and starting empty. As a plain auto property, assigning it
        /// raises no notification.
        /// </summary>
        [JsonProperty("log")]
        public string DeleteLog { get; set; } = "";
        private string _name = "";
        /// <summary>
        /// The JSON key is "a", not "Name". Changing a key means values saved under the old key are
        /// no longer matched on reading, and the property silently keeps its initializer value,
        /// here an empty string.
        /// </summary>
        [JsonProperty(PropertyName = "a")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        private string _number = "";
        /// <summary>
        /// Json.NET consults DefaultValue only when DefaultValueHandling is Ignore or Populate.
        /// Under Ignore, a Number equal to "" is left out of the output. Under Populate, a missing
        /// "b" key is filled with "". Under the library's default Include handling the attribute
        /// has no effect, and a missing key leaves the field initializer's "" in place.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string Number
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged("Number");
                }
            }
        }
        /// <summary>
        /// The initializer and the DefaultValue attribute agree on "E". An omitted "c" key
        /// therefore yields "E" whether the property is left untouched or populated from the
        /// attribute, and under Ignore handling a value of "E" is the one that gets omitted.
        /// </summary>
        private string _languageCode = "E";
        [DefaultValue("E")]
        [JsonProperty(PropertyName = "c")]
        public string LanguageCode
        {
            get { return _languageCode; }
            set
            {
                if (_languageCode != value)
                {
                    _languageCode = value;
                    RaisePropertyChanged("LanguageCode");
                }
            }
        }
        /// <summary>
        /// Stored under "fr" and starting empty, with a matching DefaultValue, so an empty country
        /// code and a missing key read back the same way.
        /// </summary>
        private string _countryCode = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "fr")]
        public string CountryCode
        {
            get { return _countryCode; }
            set
            {
                if (_countryCode != value)
                {
                    _countryCode = value;
                    RaisePropertyChanged("CountryCode");
                }
            }
        }
        /// <summary>
        /// The initializer captures TimeZoneInfo.Local when each instance is constructed, so a new
        /// congregation takes the time zone of the machine it is created on until one is assigned
        /// or read from the "d" key.
        /// </summary>
        private TimeZoneInfo _timeZone = TimeZoneInfo.Local;
        [JsonProperty(PropertyName = "d")]
        public TimeZoneInfo TimeZone
        {
            get { return _timeZone; }
            set
            {
                // TimeZoneInfo defines no equality operator, so this comparison is by reference.
                // Assigning another TimeZoneInfo instance that describes the same zone still
                // stores it and raises the event. Assigning the very same instance again raises
                // nothing.
                if (_timeZone != value)
                {
                    _timeZone = value;
                    RaisePropertyChanged("TimeZone");
                }
            }
        }
        /// <summary>
        /// With no initializer the field holds default(DayOfWeek), which is Sunday (0). Unlike the
        /// midweek day, there is no DefaultValue attribute, so under Ignore handling a Sunday
        /// weekend day is the value Json.NET omits.
        /// </summary>
        private DayOfWeek _weekendMeetingDay;
        [JsonProperty(PropertyName = "cj")]
        public DayOfWeek WeekendMeetingDay
        {
            get { return _weekendMeetingDay; }
            set
            {
                if (_weekendMeetingDay != value)
                {
                    _weekendMeetingDay = value;
                    RaisePropertyChanged("WeekendMeetingDay");
                }
            }
        }
        /// <summary>
        /// Convert.ToDateTime on a time-only string fills in the current date, so each instance
        /// starts with the day it was created at 09:30:00 with an unspecified Kind. For example,
        /// two congregations created on different days have the same time of day but unequal
        /// DateTime values.
        /// </summary>
        private DateTime _weekendMeetingTime = Convert.ToDateTime("09:30:00");
        [JsonProperty(PropertyName = "f")]
        public DateTime WeekendMeetingTime
        {
            get { return _weekendMeetingTime; }
            set
            {
                // DateTime inequality compares ticks only. A value with the same ticks but a
                // different Kind is treated as unchanged and raises nothing, while the same time
                // of day on a different date counts as a change.
                if (_weekendMeetingTime != value)
                {
                    _weekendMeetingTime = value;
                    RaisePropertyChanged("WeekendMeetingTime");
                }
            }
        }
        /// <summary>
        /// Starts on Wednesday, and the DefaultValue matches. Under Ignore handling a Wednesday
        /// midweek day is omitted from the output, and under Populate a missing "ck" key becomes
        /// Wednesday.
        /// </summary>
        private DayOfWeek _midweekMeetingDay = DayOfWeek.Wednesday;
        [DefaultValue(DayOfWeek.Wednesday)]
        [JsonProperty(PropertyName = "ck")]
        public DayOfWeek MidweekMeetingDay
        {
            get { return _midweekMeetingDay; }
            set
            {
                if (_midweekMeetingDay != value)
                {
                    _midweekMeetingDay = value;
                    RaisePropertyChanged("MidweekMeetingDay");
                }
            }
        }
        /// <summary>
        /// Parsed the same way as the weekend time, giving the creation date at 19:30:00. Stored
        /// under "h".
        /// </summary>
        private DateTime _midweekMeetingTime = Convert.ToDateTime("19:30:00");
        [JsonProperty(PropertyName = "h")]
        public DateTime MidweekMeetingTime
        {
            get { return _midweekMeetingTime; }
            set
            {
                if (_midweekMeetingTime != value)
                {
                    _midweekMeetingTime = value;
                    RaisePropertyChanged("MidweekMeetingTime");
                }
            }
        }
        /// <summary>
        /// An auto property under "i" that starts at 0 and raises no change notification, so bound
        /// views do not see updates to it unless they refresh some other way.
        /// </summary>
        [JsonProperty(PropertyName = "i")]
        public int NextYear { get; set; }


        /// <summary>
        /// Starts as Sunday by default, like the current-year weekend day, but is stored under its
        /// own key "cl". The two values are independent: setting one never copies into or notifies
        /// for the other.
        /// </summary>
        private DayOfWeek _weekendMeetingDayNextYear;
        [JsonProperty(PropertyName = "cl")]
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
        /// <summary>
        /// Mirrors WeekendMeetingTime: the initializer parses to the creation date at 09:30:00, and
        /// the value is stored separately under "k".
        /// </summary>
        private DateTime _weekendMeetingTimeNextYear = Convert.ToDateTime("09:30:00");
        [JsonProperty(PropertyName = "k")]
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
        /// <summary>
        /// Mirrors MidweekMeetingDay with the same Wednesday initializer and DefaultValue, under
        /// the key "cm".
        /// </summary>
        private DayOfWeek _midweekMeetingDayNextYear = DayOfWeek.Wednesday;
        [DefaultValue(DayOfWeek.Wednesday)]
        [JsonProperty(PropertyName = "cm")]
        public DayOfWeek MidweekMeetingDayNextYear
        {
            get { return _midweekMeetingDayNextYear; }
            set
            {
                if (_midweekMeetingDayNextYear != value)
                {
                    _midweekMeetingDayNextYear = value;
                    RaisePropertyChanged("MidweekMeetingDayNextYear");
                }
            }
        }
        /// <summary>
        /// Mirrors MidweekMeetingTime, starting on the creation date at 19:30:00, under the key
        /// "m".
        /// </summary>
        private DateTime _midweekMeetingTimeNextYear = Convert.ToDateTime("19:30:00");
        [JsonProperty(PropertyName = "m")]
        public DateTime MidweekMeetingTimeNextYear
        {
            get { return _midweekMeetingTimeNextYear; }
            set
            {
                if (_midweekMeetingTimeNextYear != value)
                {
                    _midweekMeetingTimeNextYear = value;
                    RaisePropertyChanged("MidweekMeetingTimeNextYear");
                }
            }
        }
        /// <summary>
        /// The initializer is a non-empty software name while the DefaultValue attribute is "", so
        /// these two paths differ. When "fi" is missing and nothing populates it, the initializer's
        /// name stays. Under Populate handling the property becomes "". Under Ignore handling an
        /// empty value is the one omitted.
        /// </summary>
        private string _onlineMeetingsSoftware = "Zoom";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "fi")]
        public string OnlineMeetingsSoftware
        {
            get { return _onlineMeetingsSoftware; }
            set
            {
                if (_onlineMeetingsSoftware != value)
                {
                    _onlineMeetingsSoftware = value;
                    RaisePropertyChanged("OnlineMeetingsSoftware");
                }
            }
        }
        /// <summary>
        /// Starts empty with a matching DefaultValue, so an empty meeting ID and a missing "n" key
        /// read back alike.
        /// </summary>
        private string _onlineMeetingID = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "n")]
        public string OnlineMeetingID
        {
            get { return _onlineMeetingID; }
            set
            {
                if (_onlineMeetingID != value)
                {
                    _onlineMeetingID = value;
                    RaisePropertyChanged("OnlineMeetingID");
                }
            }
        }
        /// <summary>
        /// Follows the same string pattern as the other online meeting fields, stored under "o" and
        /// starting empty.
        /// </summary>
        private string _onlineMeetingPassword = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "o")]
        public string OnlineMeetingPassword
        {
            get { return _onlineMeetingPassword; }
            set
            {
                if (_onlineMeetingPassword != value)
                {
                    _onlineMeetingPassword = value;
                    RaisePropertyChanged("OnlineMeetingPassword");
                }
            }
        }
        /// <summary>
        /// Stored under "p". Like every string setter here, assigning null over the initial ""
        /// counts as a change and stores null.
        /// </summary>
        private string _onlineMeetingLink = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "p")]
        public string OnlineMeetingLink
        {
            get { return _onlineMeetingLink; }
            set
            {
                if (_onlineMeetingLink != value)
                {
                    _onlineMeetingLink = value;
                    RaisePropertyChanged("OnlineMeetingLink");
                }
            }
        }
        /// <summary>
        /// Stored under "q", starting empty with a matching DefaultValue.
        /// </summary>
        private string _dialInNumber = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "q")]
        public string DialInNumber
        {
            get { return _dialInNumber; }
            set
            {
                if (_dialInNumber != value)
                {
                    _dialInNumber = value;
                    RaisePropertyChanged("DialInNumber");
                }
            }
        }
        /// <summary>
        /// Stored under "r", starting empty with a matching DefaultValue.
        /// </summary>
        private string _kingdomHallAddress = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "r")]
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
        /// <summary>
        /// This name and the wife's name, phone and email that follow are four independent strings
        /// under "v", "gs", "gt" and "gu". Each starts empty with a matching DefaultValue and
        /// raises only its own name.
        /// </summary>
        private string _circuitOverseerName = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "v")]
        public string CircuitOverseerName
        {
            get { return _circuitOverseerName; }
            set
            {
                if (_circuitOverseerName != value)
                {
                    _circuitOverseerName = value;
                    RaisePropertyChanged("CircuitOverseerName");
                }
            }
        }
        private string _circuitOverseerWifeName = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gs")]
        public string CircuitOverseerWifeName
        {
            get { return _circuitOverseerWifeName; }
            set
            {
                if (_circuitOverseerWifeName != value)
                {
                    _circuitOverseerWifeName = value;
                    RaisePropertyChanged("CircuitOverseerWifeName");
                }
            }
        }
        private string _circuitOverseerPhone = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gt")]
        public string CircuitOverseerPhone
        {
            get { return _circuitOverseerPhone; }
            set
            {
                if (_circuitOverseerPhone != value)
                {
                    _circuitOverseerPhone = value;
                    RaisePropertyChanged("CircuitOverseerPhone");
                }
            }
        }
        private string _circuitOverseerEmail = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gu")]
        public string CircuitOverseerEmail
        {
            get { return _circuitOverseerEmail; }
            set
            {
                if (_circuitOverseerEmail != value)
                {
                    _circuitOverseerEmail = value;
                    RaisePropertyChanged("CircuitOverseerEmail");
                }
            }
        }

        //Congregation Sharing
        private bool _receiveBetaVersionUpdates;
        /// <summary>
        /// The sharing booleans start false through default initialization, and none carries a
        /// DefaultValue attribute. Under Ignore handling a false value is omitted, and a missing
        /// key leaves false in place.
        /// </summary>
        [JsonProperty(PropertyName = "x")]
        public bool ReceiveBetaVersionUpdates
        {
            get { return _receiveBetaVersionUpdates; }
            set
            {
                if (_receiveBetaVersionUpdates != value)
                {
                    _receiveBetaVersionUpdates = value;
                    RaisePropertyChanged("ReceiveBetaVersionUpdates");
                }
            }
        }
        /// <summary>
        /// Stored under "y". The setter only records the flag and raises the event. Nothing in this
        /// class reacts to it being switched on or off.
        /// </summary>
        private bool _congregationSharingEnabled;
        [JsonProperty(PropertyName = "y")]
        public bool CongregationSharingEnabled
        {
            get { return _congregationSharingEnabled; }
            set
            {
                if (_congregationSharingEnabled != value)
                {
                    _congregationSharingEnabled = value;
                    RaisePropertyChanged("CongregationSharingEnabled");
                }
            }
        }
        /// <summary>
        /// Starts at 7 but has no DefaultValue attribute, so Json.NET's notion of default here is
        /// 0. Under Ignore handling a region of 7 is still written and 0 is omitted, and reading
        /// JSON without a "z" key leaves 7 in place.
        /// </summary>
        private int _sharingServerRegion = 7;
        [JsonProperty(PropertyName = "z")]
        public int SharingServerRegion
        {
            get { return _sharingServerRegion; }
            set
            {
                if (_sharingServerRegion != value)
                {
                    _sharingServerRegion = value;
                    RaisePropertyChanged("SharingServerRegion");
                }
            }
        }
        /// <summary>
        /// The initializer is "-" while DefaultValue is "". Reading JSON that lacks "cf" keeps "-"
        /// unless Populate handling sets it to "". Under Ignore handling an empty hint is omitted
        /// and "-" is written.
        /// </summary>
        private string _sharingPasswordHint = "-";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cf")]
        public string SharingPasswordHint
        {
            get { return _sharingPasswordHint; }
            set
            {
                if (_sharingPasswordHint != value)
                {
                    _sharingPasswordHint = value;
                    RaisePropertyChanged("SharingPasswordHint");
                }
            }
        }
        /// <summary>
        /// With no initializer this starts at DateTime.MinValue, which is also what Ignore handling
        /// would omit and what remains when "ct" is missing.
        /// </summary>
        private DateTime _sharingPasswordLastChangedDate;
        [JsonProperty(PropertyName = "ct")]
        public DateTime SharingPasswordLastChangedDate
        {
            get { return _sharingPasswordLastChangedDate; }
            set
            {
                if (_sharingPasswordLastChangedDate != value)
                {
                    _sharingPasswordLastChangedDate = value;
                    RaisePropertyChanged("SharingPasswordLastChangedDate");
                }
            }
        }
        /// <summary>
        /// An int starting at 0, stored under "cu", and raised under its own name when changed.
        /// </summary>
        private int _sharingPasswordLastChangedByPersonID;
        [JsonProperty(PropertyName = "cu")]
        public int SharingPasswordLastChangedByPersonID
        {
            get { return _sharingPasswordLastChangedByPersonID; }
            set
            {
                if (_sharingPasswordLastChangedByPersonID != value)
                {
                    _sharingPasswordLastChangedByPersonID = value;
                    RaisePropertyChanged("SharingPasswordLastChangedByPersonID");
                }
            }
        }
        /// <summary>
        /// Stored under "ex" and starting false. Only the flag and its notification live here.
        /// </summary>
        private bool _disablePublisherReportsSharing;
        [JsonProperty(PropertyName = "ex")]
        public bool DisablePublisherReportsSharing
        {
            get { return _disablePublisherReportsSharing; }
            set
            {
                if (_disablePublisherReportsSharing != value)
                {
                    _disablePublisherReportsSharing = value;
                    RaisePropertyChanged("DisablePublisherReportsSharing");
                }
            }
        }
        /// <summary>
        /// An int starting at 0 under "eu". The class places no range check on it, so negative
        /// values are stored and raised like any other.
        /// </summary>
        private int _sharingPersonsMustReVerifyPeriod;
        [JsonProperty(PropertyName = "eu")]
        public int SharingPersonsMustReVerifyPeriod
        {
            get { return _sharingPersonsMustReVerifyPeriod; }
            set
            {
                if (_sharingPersonsMustReVerifyPeriod != value)
                {
                    _sharingPersonsMustReVerifyPeriod = value;
                    RaisePropertyChanged("SharingPersonsMustReVerifyPeriod");
                }
            }
        }
        /// <summary>
        /// Stored under "ha", starting empty with a matching DefaultValue.
        /// </summary>
        private string _sharingDataEncryptionType = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ha")]
        public string SharingDataEncryptionType
        {
            get { return _sharingDataEncryptionType; }
            set
            {
                if (_sharingDataEncryptionType != value)
                {
                    _sharingDataEncryptionType = value;
                    RaisePropertyChanged("SharingDataEncryptionType");
                }
            }
        }

        //Other
        private bool _sample;
        /// <summary>
        /// The flags in this section all start false with no DefaultValue, so under Ignore handling
        /// only the ones set to true appear in the output.
        /// </summary>
        [JsonProperty(PropertyName = "ag")]
        public bool Sample
        {
            get { return _sample; }
            set
            {
                if (_sample != value)
                {
                    _sample = value;
                    RaisePropertyChanged("Sample");
                }
            }
        }
        private bool _exportedForCO;
        /// <summary>
        /// Stored under "co" and starting false.
        /// </summary>
        [JsonProperty(PropertyName = "co")]
        public bool ExportedForCO
        {
            get { return _exportedForCO; }
            set
            {
                if (_exportedForCO != value)
                {
                    _exportedForCO = value;
                    RaisePropertyChanged("ExportedForCO");
                }
            }
        }
        /// <summary>
        /// Each Imported flag has its own key ("ah", "ai", "aj", "ak", "hs") and setter, and none
        /// clears the others. Several can be true at once unless calling code prevents it.
        /// </summary>
        private bool _importedFromKHS;
        [JsonProperty(PropertyName = "ah")]
        public bool ImportedFromKHS
        {
            get { return _importedFromKHS; }
            set
            {
                if (_importedFromKHS != value)
                {
                    _importedFromKHS = value;
                    RaisePropertyChanged("ImportedFromKHS");
                }
            }
        }
        private bool _importedFromCLMExplorer;
        [JsonProperty(PropertyName = "ai")]
        public bool ImportedFromCLMExplorer
        {
            get { return _importedFromCLMExplorer; }
            set
            {
                if (_importedFromCLMExplorer != value)
                {
                    _importedFromCLMExplorer = value;
                    RaisePropertyChanged("ImportedFromCLMExplorer");
                }
            }
        }
        private bool _importedFromTSWin;
        [JsonProperty(PropertyName = "aj")]
        public bool ImportedFromTSWin
        {
            get { return _importedFromTSWin; }
            set
            {
                if (_importedFromTSWin != value)
                {
                    _importedFromTSWin = value;
                    RaisePropertyChanged("ImportedFromTSWin");
                }
            }
        }
        private bool _importedFromHourglass;
        [JsonProperty(PropertyName = "ak")]
        public bool ImportedFromHourglass
        {
            get { return _importedFromHourglass; }
            set
            {
                if (_importedFromHourglass != value)
                {
                    _importedFromHourglass = value;
                    RaisePropertyChanged("ImportedFromHourglass");
                }
            }
        }
        private bool _importedFromDeckhand;
        [JsonProperty(PropertyName = "hs")]
        public bool ImportedFromDeckhand
        {
            get { return _importedFromDeckhand; }
            set
            {
                if (_importedFromDeckhand != value)
                {
                    _importedFromDeckhand = value;
                    RaisePropertyChanged("ImportedFromDeckhand");
                }
            }
        }
        /// <summary>
        /// Nullable, starting null, under "cp". The lifted != operator treats null and null as
        /// equal, so clearing an already-null date raises nothing, while going from null to a
        /// value, or the reverse, raises the event.
        /// </summary>
        private DateTime? _importedDate;
        [JsonProperty(PropertyName = "cp")]
        public DateTime? ImportedDate
        {
            get { return _importedDate; }
            set
            {
                if (_importedDate != value)
                {
                    _importedDate = value;
                    RaisePropertyChanged("ImportedDate");
                }
            }
        }

        //Persons that coordinate things here
        private int _cOBEPersonID;
        /// <summary>
        /// Each role below keeps integer person IDs that start at 0, usually a principal plus
        /// Assistant1 and Assistant2, each under its own key. The class does not check that an ID
        /// refers to an existing person or that one person fills only one slot.
        /// </summary>
        [JsonProperty(PropertyName = "am")]
        public int COBEPersonID
        {
            get { return _cOBEPersonID; }
            set
            {
                if (_cOBEPersonID != value)
                {
                    _cOBEPersonID = value;
                    RaisePropertyChanged("COBEPersonID");
                }
            }
        }
        /// <summary>
        /// Stored under "an". It changes independently of COBEPersonID, so assigning the principal
        /// leaves both assistants as they were.
        /// </summary>
        private int _cOBEAssistant1PersonID;
        [JsonProperty(PropertyName = "an")]
        public int COBEAssistant1PersonID
        {
            get { return _cOBEAssistant1PersonID; }
            set
            {
                if (_cOBEAssistant1PersonID != value)
                {
                    _cOBEAssistant1PersonID = value;
                    RaisePropertyChanged("COBEAssistant1PersonID");
                }
            }
        }
        /// <summary>
        /// Stored under "dg", the second assistant slot beside COBEAssistant1PersonID.
        /// </summary>
        private int _cOBEAssistant2PersonID;
        [JsonProperty(PropertyName = "dg")]
        public int COBEAssistant2PersonID
        {
            get { return _cOBEAssistant2PersonID; }
            set
            {
                if (_cOBEAssistant2PersonID != value)
                {
                    _cOBEAssistant2PersonID = value;
                    RaisePropertyChanged("COBEAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The attendants role uses keys "as", "at" and "dh" for the principal and two assistants.
        /// </summary>
        private int _attendantsServantPersonID;
        [JsonProperty(PropertyName = "as")]
        public int AttendantsServantPersonID
        {
            get { return _attendantsServantPersonID; }
            set
            {
                if (_attendantsServantPersonID != value)
                {
                    _attendantsServantPersonID = value;
                    RaisePropertyChanged("AttendantsServantPersonID");
                }
            }
        }
        private int _attendantsServantAssistant1PersonID;
        [JsonProperty(PropertyName = "at")]
        public int AttendantsServantAssistant1PersonID
        {
            get { return _attendantsServantAssistant1PersonID; }
            set
            {
                if (_attendantsServantAssistant1PersonID != value)
                {
                    _attendantsServantAssistant1PersonID = value;
                    RaisePropertyChanged("AttendantsServantAssistant1PersonID");
                }
            }
        }
        private int _attendantsServantAssistant2PersonID;
        [JsonProperty(PropertyName = "dh")]
        public int AttendantsServantAssistant2PersonID
        {
            get { return _attendantsServantAssistant2PersonID; }
            set
            {
                if (_attendantsServantAssistant2PersonID != value)
                {
                    _attendantsServantAssistant2PersonID = value;
                    RaisePropertyChanged("AttendantsServantAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The backing field is named _soundAndVideoServantPersonID, but the event raises the
        /// property name AudioVideoSupportCoordinatorPersonID, and that property name is what
        /// bindings use. Renaming the field alone is harmless. Renaming the property requires
        /// changing the raised string as well.
        /// </summary>
        private int _soundAndVideoServantPersonID;
        [JsonProperty(PropertyName = "au")]
        public int AudioVideoSupportCoordinatorPersonID
        {
            get { return _soundAndVideoServantPersonID; }
            set
            {
                if (_soundAndVideoServantPersonID != value)
                {
                    _soundAndVideoServantPersonID = value;
                    RaisePropertyChanged("AudioVideoSupportCoordinatorPersonID");
                }
            }
        }
        /// <summary>
        /// Uses the same field-versus-property naming split as the principal: the field says
        /// soundAndVideo, while the raised name and binding path use AudioVideoSupportCoordinator.
        /// Stored under "av".
        /// </summary>
        private int _soundAndVideoServantAssistant1PersonID;
        [JsonProperty(PropertyName = "av")]
        public int AudioVideoSupportCoordinatorAssistant1PersonID
        {
            get { return _soundAndVideoServantAssistant1PersonID; }
            set
            {
                if (_soundAndVideoServantAssistant1PersonID != value)
                {
                    _soundAndVideoServantAssistant1PersonID = value;
                    RaisePropertyChanged("AudioVideoSupportCoordinatorAssistant1PersonID");
                }
            }
        }
        /// <summary>
        /// Second assistant for the same role under "di", with the raised name again following the
        /// property, not the field.
        /// </summary>
        private int _soundAndVideoServantAssistant2PersonID;
        [JsonProperty(PropertyName = "di")]
        public int AudioVideoSupportCoordinatorAssistant2PersonID
        {
            get { return _soundAndVideoServantAssistant2PersonID; }
            set
            {
                if (_soundAndVideoServantAssistant2PersonID != value)
                {
                    _soundAndVideoServantAssistant2PersonID = value;
                    RaisePropertyChanged("AudioVideoSupportCoordinatorAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The public talk role uses keys "aw", "ax" and "dj".
        /// </summary>
        private int _publicTalkCoordinatorPersonID;
        [JsonProperty(PropertyName = "aw")]
        public int PublicTalkCoordinatorPersonID
        {
            get { return _publicTalkCoordinatorPersonID; }
            set
            {
                if (_publicTalkCoordinatorPersonID != value)
                {
                    _publicTalkCoordinatorPersonID = value;
                    RaisePropertyChanged("PublicTalkCoordinatorPersonID");
                }
            }
        }
        /// <summary>
        /// Stored under "ax". Unlike most setters here, this one has a blank line inside the setter
        /// block, which has no effect on behavior.
        /// </summary>
        private int _publicTalkCoordinatorAssistant1PersonID;
        [JsonProperty(PropertyName = "ax")]
        public int PublicTalkCoordinatorAssistant1PersonID
        {
            get { return _publicTalkCoordinatorAssistant1PersonID; }
            set
            {
                if (_publicTalkCoordinatorAssistant1PersonID != value)
                {
                    _publicTalkCoordinatorAssistant1PersonID = value;
                    RaisePropertyChanged("PublicTalkCoordinatorAssistant1PersonID");
                }

            }
        }
        /// <summary>
        /// Stored under "dj", starting at 0.
        /// </summary>
        private int _publicTalkCoordinatorAssistant2PersonID;
        [JsonProperty(PropertyName = "dj")]
        public int PublicTalkCoordinatorAssistant2PersonID
        {
            get { return _publicTalkCoordinatorAssistant2PersonID; }
            set
            {
                if (_publicTalkCoordinatorAssistant2PersonID != value)
                {
                    _publicTalkCoordinatorAssistant2PersonID = value;
                    RaisePropertyChanged("PublicTalkCoordinatorAssistant2PersonID");
                }

            }
        }
        /// <summary>
        /// The secretary role uses keys "ao", "ap" and "dk".
        /// </summary>
        private int _secretaryPersonID;
        [JsonProperty(PropertyName = "ao")]
        public int SecretaryPersonID
        {
            get { return _secretaryPersonID; }
            set
            {
                if (_secretaryPersonID != value)
                {
                    _secretaryPersonID = value;
                    RaisePropertyChanged("SecretaryPersonID");
                }
            }
        }
        private int _secretaryAssistant1PersonID;
        [JsonProperty(PropertyName = "ap")]
        public int SecretaryAssistant1PersonID
        {
            get { return _secretaryAssistant1PersonID; }
            set
            {
                if (_secretaryAssistant1PersonID != value)
                {
                    _secretaryAssistant1PersonID = value;
                    RaisePropertyChanged("SecretaryAssistant1PersonID");
                }
            }
        }
        private int _secretaryAssistant2PersonID;
        [JsonProperty(PropertyName = "dk")]
        public int SecretaryAssistant2PersonID
        {
            get { return _secretaryAssistant2PersonID; }
            set
            {
                if (_secretaryAssistant2PersonID != value)
                {
                    _secretaryAssistant2PersonID = value;
                    RaisePropertyChanged("SecretaryAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The reports role uses keys "ay", "az" and "dl", each starting at 0.
        /// </summary>
        private int _reportsServantPersonID;
        [JsonProperty(PropertyName = "ay")]
        public int ReportsServantPersonID
        {
            get { return _reportsServantPersonID; }
            set
            {
                if (_reportsServantPersonID != value)
                {
                    _reportsServantPersonID = value;
                    RaisePropertyChanged("ReportsServantPersonID");
                }
            }
        }
        private int _reportsServantAssistant1PersonID;
        [JsonProperty(PropertyName = "az")]
        public int ReportsServantAssistant1PersonID
        {
            get { return _reportsServantAssistant1PersonID; }
            set
            {
                if (_reportsServantAssistant1PersonID != value)
                {
                    _reportsServantAssistant1PersonID = value;
                    RaisePropertyChanged("ReportsServantAssistant1PersonID");
                }
            }
        }
        private int _reportsServantAssistant2PersonID;
        [JsonProperty(PropertyName = "dl")]
        public int ReportsServantAssistant2PersonID
        {
            get { return _reportsServantAssistant2PersonID; }
            set
            {
                if (_reportsServantAssistant2PersonID != value)
                {
                    _reportsServantAssistant2PersonID = value;
                    RaisePropertyChanged("ReportsServantAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The accounts role uses keys "ba", "bb" and "dm".
        /// </summary>
        private int _accountsServantPersonID;
        [JsonProperty(PropertyName = "ba")]
        public int AccountsServantPersonID
        {
            get { return _accountsServantPersonID; }
            set
            {
                if (_accountsServantPersonID != value)
                {
                    _accountsServantPersonID = value;
                    RaisePropertyChanged("AccountsServantPersonID");
                }
            }
        }
        private int _accountsServantAssistant1PersonID;
        [JsonProperty(PropertyName = "bb")]
        public int AccountsServantAssistant1PersonID
        {
            get { return _accountsServantAssistant1PersonID; }
            set
            {
                if (_accountsServantAssistant1PersonID != value)
                {
                    _accountsServantAssistant1PersonID = value;
                    RaisePropertyChanged("AccountsServantAssistant1PersonID");
                }
            }
        }
        private int _accountsServantAssistant2PersonID;
        [JsonProperty(PropertyName = "dm")]
        public int AccountsServantAssistant2PersonID
        {
            get { return _accountsServantAssistant2PersonID; }
            set
            {
                if (_accountsServantAssistant2PersonID != value)
                {
                    _accountsServantAssistant2PersonID = value;
                    RaisePropertyChanged("AccountsServantAssistant2PersonID");
                }
            }

        }
        /// <summary>
        /// The service overseer role uses keys "aq", "ar" and "dn".
        /// </summary>
        private int _serviceOverseerPersonID;
        [JsonProperty(PropertyName = "aq")]
        public int ServiceOverseerPersonID
        {
            get { return _serviceOverseerPersonID; }
            set
            {
                if (_serviceOverseerPersonID != value)
                {
                    _serviceOverseerPersonID = value;
                    RaisePropertyChanged("ServiceOverseerPersonID");
                }
            }
        }
        private int _serviceOverseerAssistant1PersonID;
        [JsonProperty(PropertyName = "ar")]
        public int ServiceOverseerAssistant1PersonID
        {
            get { return _serviceOverseerAssistant1PersonID; }
            set
            {
                if (_serviceOverseerAssistant1PersonID != value)
                {
                    _serviceOverseerAssistant1PersonID = value;
                    RaisePropertyChanged("ServiceOverseerAssistant1PersonID");
                }
            }
        }
        private int _serviceOverseerAssistant2PersonID;
        [JsonProperty(PropertyName = "dn")]
        public int ServiceOverseerAssistant2PersonID
        {
            get { return _serviceOverseerAssistant2PersonID; }
            set
            {
                if (_serviceOverseerAssistant2PersonID != value)
                {
                    _serviceOverseerAssistant2PersonID = value;
                    RaisePropertyChanged("ServiceOverseerAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The literature role uses keys "bc", "bd" and "do".
        /// </summary>
        private int _literatureServantPersonID;
        [JsonProperty(PropertyName = "bc")]
        public int LiteratureServantPersonID
        {
            get { return _literatureServantPersonID; }
            set
            {
                if (_literatureServantPersonID != value)
                {
                    _literatureServantPersonID = value;
                    RaisePropertyChanged("LiteratureServantPersonID");
                }
            }
        }
        private int _literatureServantAssistant1PersonID;
        [JsonProperty(PropertyName = "bd")]
        public int LiteratureServantAssistant1PersonID
        {
            get { return _literatureServantAssistant1PersonID; }
            set
            {
                if (_literatureServantAssistant1PersonID != value)
                {
                    _literatureServantAssistant1PersonID = value;
                    RaisePropertyChanged("LiteratureServantAssistant1PersonID");
                }
            }
        }
        private int _literatureServantAssistant2PersonID;
        [JsonProperty(PropertyName = "do")]
        public int LiteratureServantAssistant2PersonID
        {
            get { return _literatureServantAssistant2PersonID; }
            set
            {
                if (_literatureServantAssistant2PersonID != value)
                {
                    _literatureServantAssistant2PersonID = value;
                    RaisePropertyChanged("LiteratureServantAssistant2PersonID");
                }
            }
        }

        /// <summary>
        /// The territory role uses keys "be", "bf" and "dp".
        /// </summary>
        private int _territoryServantPersonID;
        [JsonProperty(PropertyName = "be")]
        public int TerritoryServantPersonID
        {
            get { return _territoryServantPersonID; }
            set
            {
                if (_territoryServantPersonID != value)
                {
                    _territoryServantPersonID = value;
                    RaisePropertyChanged("TerritoryServantPersonID");
                }
            }
        }
        private int _territoryServantAssistant1PersonID;
        [JsonProperty(PropertyName = "bf")]
        public int TerritoryServantAssistant1PersonID
        {
            get { return _territoryServantAssistant1PersonID; }
            set
            {
                if (_territoryServantAssistant1PersonID != value)
                {
                    _territoryServantAssistant1PersonID = value;
                    RaisePropertyChanged("TerritoryServantAssistant1PersonID");
                }
            }
        }
        private int _territoryServantAssistant2PersonID;
        [JsonProperty(PropertyName = "dp")]
        public int TerritoryServantAssistant2PersonID
        {
            get { return _territoryServantAssistant2PersonID; }
            set
            {
                if (_territoryServantAssistant2PersonID != value)
                {
                    _territoryServantAssistant2PersonID = value;
                    RaisePropertyChanged("TerritoryServantAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// LMMOPersonID and its two assistants use keys "bg", "bh" and "dq". The names are used as
        /// they stand in the raised strings and must stay in step with the property names.
        /// </summary>
        private int _lMMOPersonID;
        [JsonProperty(PropertyName = "bg")]
        public int LMMOPersonID
        {
            get { return _lMMOPersonID; }
            set
            {
                if (_lMMOPersonID != value)
                {
                    _lMMOPersonID = value;
                    RaisePropertyChanged("LMMOPersonID");
                }
            }
        }
        private int _lMMOAssistant1PersonID;
        [JsonProperty(PropertyName = "bh")]
        public int LMMOAssistant1PersonID
        {
            get { return _lMMOAssistant1PersonID; }
            set
            {
                if (_lMMOAssistant1PersonID != value)
                {
                    _lMMOAssistant1PersonID = value;
                    RaisePropertyChanged("LMMOAssistant1PersonID");
                }
            }
        }
        private int _lMMOAssistant2PersonID;
        [JsonProperty(PropertyName = "dq")]
        public int LMMOAssistant2PersonID
        {
            get { return _lMMOAssistant2PersonID; }
            set
            {
                if (_lMMOAssistant2PersonID != value)
                {
                    _lMMOAssistant2PersonID = value;
                    RaisePropertyChanged("LMMOAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The auxiliary counselor role uses keys "bi", "dr" and "ds".
        /// </summary>
        private int _auxiliaryCounselorPersonID;
        [JsonProperty(PropertyName = "bi")]
        public int AuxiliaryCounselorPersonID
        {
            get { return _auxiliaryCounselorPersonID; }
            set
            {
                if (_auxiliaryCounselorPersonID != value)
                {
                    _auxiliaryCounselorPersonID = value;
                    RaisePropertyChanged("AuxiliaryCounselorPersonID");
                }
            }
        }
        private int _auxiliaryCounselorAssistant1PersonID;
        [JsonProperty(PropertyName = "dr")]
        public int AuxiliaryCounselorAssistant1PersonID
        {
            get { return _auxiliaryCounselorAssistant1PersonID; }
            set
            {
                if (_auxiliaryCounselorAssistant1PersonID != value)
                {
                    _auxiliaryCounselorAssistant1PersonID = value;
                    RaisePropertyChanged("AuxiliaryCounselorAssistant1PersonID");
                }
            }
        }
        private int _auxiliaryCounselorAssistant2PersonID;
        [JsonProperty(PropertyName = "ds")]
        public int AuxiliaryCounselorAssistant2PersonID
        {
            get { return _auxiliaryCounselorAssistant2PersonID; }
            set
            {
                if (_auxiliaryCounselorAssistant2PersonID != value)
                {
                    _auxiliaryCounselorAssistant2PersonID = value;
                    RaisePropertyChanged("AuxiliaryCounselorAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The Watchtower study conductor role uses keys "bj", "bk" and "dt".
        /// </summary>
        private int _watchtowerStudyConductorPersonID;
        [JsonProperty(PropertyName = "bj")]
        public int WatchtowerStudyConductorPersonID
        {
            get { return _watchtowerStudyConductorPersonID; }
            set
            {
                if (_watchtowerStudyConductorPersonID != value)
                {
                    _watchtowerStudyConductorPersonID = value;
                    RaisePropertyChanged("WatchtowerStudyConductorPersonID");
                }
            }
        }
        private int _watchtowerStudyConductorAssistant1PersonID;
        [JsonProperty(PropertyName = "bk")]
        public int WatchtowerStudyConductorAssistant1PersonID
        {
            get { return _watchtowerStudyConductorAssistant1PersonID; }
            set
            {
                if (_watchtowerStudyConductorAssistant1PersonID != value)
                {
                    _watchtowerStudyConductorAssistant1PersonID = value;
                    RaisePropertyChanged("WatchtowerStudyConductorAssistant1PersonID");
                }
            }
        }
        private int _watchtowerStudyConductorAssistant2PersonID;
        [JsonProperty(PropertyName = "dt")]
        public int WatchtowerStudyConductorAssistant2PersonID
        {
            get { return _watchtowerStudyConductorAssistant2PersonID; }
            set
            {
                if (_watchtowerStudyConductorAssistant2PersonID != value)
                {
                    _watchtowerStudyConductorAssistant2PersonID = value;
                    RaisePropertyChanged("WatchtowerStudyConductorAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The operating committee has three numbered peer slots under "cr", "cs" and "du" and no
        /// assistant fields, unlike the roles above.
        /// </summary>
        private int _kingdomHallOperatingCommittee1PersonID;
        [JsonProperty(PropertyName = "cr")]
        public int KingdomHallOperatingCommittee1PersonID
        {
            get { return _kingdomHallOperatingCommittee1PersonID; }
            set
            {
                if (_kingdomHallOperatingCommittee1PersonID != value)
                {
                    _kingdomHallOperatingCommittee1PersonID = value;
                    RaisePropertyChanged("KingdomHallOperatingCommittee1PersonID");
                }
            }
        }
        private int _kingdomHallOperatingCommittee2PersonID;
        [JsonProperty(PropertyName = "cs")]
        public int KingdomHallOperatingCommittee2PersonID
        {
            get { return _kingdomHallOperatingCommittee2PersonID; }
            set
            {
                if (_kingdomHallOperatingCommittee2PersonID != value)
                {
                    _kingdomHallOperatingCommittee2PersonID = value;
                    RaisePropertyChanged("KingdomHallOperatingCommittee2PersonID");
                }
            }
        }
        private int _kingdomHallOperatingCommittee3PersonID;
        [JsonProperty(PropertyName = "du")]
        public int KingdomHallOperatingCommittee3PersonID
        {
            get { return _kingdomHallOperatingCommittee3PersonID; }
            set
            {
                if (_kingdomHallOperatingCommittee3PersonID != value)
                {
                    _kingdomHallOperatingCommittee3PersonID = value;
                    RaisePropertyChanged("KingdomHallOperatingCommittee3PersonID");
                }
            }
        }
        /// <summary>
        /// The maintenance role uses keys "bl", "bm" and "dv".
        /// </summary>
        private int _maintenanceCoordinatorPersonID;
        [JsonProperty(PropertyName = "bl")]
        public int MaintenanceCoordinatorPersonID
        {
            get { return _maintenanceCoordinatorPersonID; }
            set
            {
                if (_maintenanceCoordinatorPersonID != value)
                {
                    _maintenanceCoordinatorPersonID = value;
                    RaisePropertyChanged("MaintenanceCoordinatorPersonID");
                }
            }
        }
        private int _maintenanceCoordinatorAssistant1PersonID;
        [JsonProperty(PropertyName = "bm")]
        public int MaintenanceCoordinatorAssistant1PersonID
        {
            get { return _maintenanceCoordinatorAssistant1PersonID; }
            set
            {
                if (_maintenanceCoordinatorAssistant1PersonID != value)
                {
                    _maintenanceCoordinatorAssistant1PersonID = value;
                    RaisePropertyChanged("MaintenanceCoordinatorAssistant1PersonID");
                }
            }
        }
        private int _maintenanceCoordinatorAssistant2PersonID;
        [JsonProperty(PropertyName = "dv")]
        public int MaintenanceCoordinatorAssistant2PersonID
        {
            get { return _maintenanceCoordinatorAssistant2PersonID; }
            set
            {
                if (_maintenanceCoordinatorAssistant2PersonID != value)
                {
                    _maintenanceCoordinatorAssistant2PersonID = value;
                    RaisePropertyChanged("MaintenanceCoordinatorAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// The cleaning role uses keys "bn", "bo" and "dw".
        /// </summary>
        private int _cleaningCoordinatorPersonID;
        [JsonProperty(PropertyName = "bn")]
        public int CleaningCoordinatorPersonID
        {
            get { return _cleaningCoordinatorPersonID; }
            set
            {
                if (_cleaningCoordinatorPersonID != value)
                {
                    _cleaningCoordinatorPersonID = value;
                    RaisePropertyChanged("CleaningCoordinatorPersonID");
                }
            }
        }
        private int _cleaningCoordinatorAssistant1PersonID;
        [JsonProperty(PropertyName = "bo")]
        public int CleaningCoordinatorAssistant1PersonID
        {
            get { return _cleaningCoordinatorAssistant1PersonID; }
            set
            {
                if (_cleaningCoordinatorAssistant1PersonID != value)
                {
                    _cleaningCoordinatorAssistant1PersonID = value;
                    RaisePropertyChanged("CleaningCoordinatorAssistant1PersonID");
                }
            }
        }
        private int _cleaningCoordinatorAssistant2PersonID;
        [JsonProperty(PropertyName = "dw")]
        public int CleaningCoordinatorAssistant2PersonID
        {
            get { return _cleaningCoordinatorAssistant2PersonID; }
            set
            {
                if (_cleaningCoordinatorAssistant2PersonID != value)
                {
                    _cleaningCoordinatorAssistant2PersonID = value;
                    RaisePropertyChanged("CleaningCoordinatorAssistant2PersonID");
                }
            }
        }
        /// <summary>
        /// Each of the three custom responsibilities has a principal and two assistants, whose keys
        /// extend one base: "dx", "dx1", "dx2", then "dy…" and "dz…". The matching Title properties
        /// further down are separate members, so changing a title leaves these IDs untouched.
        /// </summary>
        private int _customResponsibility1PersonID;
        [JsonProperty(PropertyName = "dx")]
        public int CustomResponsibility1PersonID
        {
            get { return _customResponsibility1PersonID; }
            set
            {
                if (_customResponsibility1PersonID != value)
                {
                    _customResponsibility1PersonID = value;
                    RaisePropertyChanged("CustomResponsibility1PersonID");
                }
            }
        }
        /// <summary>
        /// Stored under "dx1", starting at 0, and raised under its own full property name.
        /// </summary>
        private int _customResponsibility1Assistant1PersonID;
        [JsonProperty(PropertyName = "dx1")]
        public int CustomResponsibility1Assistant1PersonID
        {
            get { return _customResponsibility1Assistant1PersonID; }
            set
            {
                if (_customResponsibility1Assistant1PersonID != value)
                {
                    _customResponsibility1Assistant1PersonID = value;
                    RaisePropertyChanged("CustomResponsibility1Assistant1PersonID");
                }
            }
        }
        private int _customResponsibility1Assistant2PersonID;
        [JsonProperty(PropertyName = "dx2")]
        public int CustomResponsibility1Assistant2PersonID
        {
            get { return _customResponsibility1Assistant2PersonID; }
            set
            {
                if (_customResponsibility1Assistant2PersonID != value)
                {
                    _customResponsibility1Assistant2PersonID = value;
                    RaisePropertyChanged("CustomResponsibility1Assistant2PersonID");
                }
            }
        }
        /// <summary>
        /// Second custom responsibility: principal under "dy" with assistants under "dy1" and
        /// "dy2".
        /// </summary>
        private int _customResponsibility2PersonID;
        [JsonProperty(PropertyName = "dy")]
        public int CustomResponsibility2PersonID
        {
            get { return _customResponsibility2PersonID; }
            set
            {
                if (_customResponsibility2PersonID != value)
                {
                    _customResponsibility2PersonID = value;
                    RaisePropertyChanged("CustomResponsibility2PersonID");
                }
            }
        }
        private int _customResponsibility2Assistant1PersonID;
        [JsonProperty(PropertyName = "dy1")]
        public int CustomResponsibility2Assistant1PersonID
        {
            get { return _customResponsibility2Assistant1PersonID; }
            set
            {
                if (_customResponsibility2Assistant1PersonID != value)
                {
                    _customResponsibility2Assistant1PersonID = value;
                    RaisePropertyChanged("CustomResponsibility2Assistant1PersonID");
                }
            }
        }
        private int _customResponsibility2Assistant2PersonID;
        [JsonProperty(PropertyName = "dy2")]
        public int CustomResponsibility2Assistant2PersonID
        {
            get { return _customResponsibility2Assistant2PersonID; }
            set
            {
                if (_customResponsibility2Assistant2PersonID != value)
                {
                    _customResponsibility2Assistant2PersonID = value;
                    RaisePropertyChanged("CustomResponsibility2Assistant2PersonID");
                }
            }
        }
        /// <summary>
        /// Third custom responsibility: principal under "dz" with assistants under "dz1" and "dz2".
        /// </summary>
        private int _customResponsibility3PersonID;
        [JsonProperty(PropertyName = "dz")]
        public int CustomResponsibility3PersonID
        {
            get { return _customResponsibility3PersonID; }
            set
            {
                if (_customResponsibility3PersonID != value)
                {
                    _customResponsibility3PersonID = value;
                    RaisePropertyChanged("CustomResponsibility3PersonID");
                }
            }
        }
        private int _customResponsibility3Assistant1PersonID;
        [JsonProperty(PropertyName = "dz1")]
        public int CustomResponsibility3Assistant1PersonID
        {
            get { return _customResponsibility3Assistant1PersonID; }
            set
            {
                if (_customResponsibility3Assistant1PersonID != value)
                {
                    _customResponsibility3Assistant1PersonID = value;
                    RaisePropertyChanged("CustomResponsibility3Assistant1PersonID");
                }
            }
        }
        private int _customResponsibility3Assistant2PersonID;
        [JsonProperty(PropertyName = "dz2")]
        public int CustomResponsibility3Assistant2PersonID
        {
            get { return _customResponsibility3Assistant2PersonID; }
            set
            {
                if (_customResponsibility3Assistant2PersonID != value)
                {
                    _customResponsibility3Assistant2PersonID = value;
                    RaisePropertyChanged("CustomResponsibility3Assistant2PersonID");
                }
            }
        }
        /// <summary>
        /// Titles for the three custom responsibilities are stored under "ea", "eb" and "ec". Each
        /// starts empty with a matching DefaultValue, and each raises only its own name, not the ID
        /// properties of its role.
        /// </summary>
        private string _customResponsibility1Title = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ea")]
        public string CustomResponsibility1Title
        {
            get { return _customResponsibility1Title; }
            set
            {
                if (_customResponsibility1Title != value)
                {
                    _customResponsibility1Title = value;
                    RaisePropertyChanged("CustomResponsibility1Title");
                }
            }
        }
        private string _customResponsibility2Title = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "eb")]
        public string CustomResponsibility2Title
        {
            get { return _customResponsibility2Title; }
            set
            {
                if (_customResponsibility2Title != value)
                {
                    _customResponsibility2Title = value;
                    RaisePropertyChanged("CustomResponsibility2Title");
                }
            }
        }
        private string _customResponsibility3Title = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ec")]
        public string CustomResponsibility3Title
        {
            get { return _customResponsibility3Title; }
            set
            {
                if (_customResponsibility3Title != value)
                {
                    _customResponsibility3Title = value;
                    RaisePropertyChanged("CustomResponsibility3Title");
                }
            }
        }
        /// <summary>
        /// This label and the Spiritual labels below start with non-empty text and have no
        /// DefaultValue attribute. A missing key keeps that text, and under Ignore handling only
        /// null would count as the default to omit.
        /// </summary>
        private string _customPersonInformation1 = "Custom Information";
        [JsonProperty(PropertyName = "by")]
        public string CustomPersonInformation1
        {
            get { return _customPersonInformation1; }
            set
            {
                if (_customPersonInformation1 != value)
                {
                    _customPersonInformation1 = value;
                    RaisePropertyChanged("CustomPersonInformation1");
                }
            }
        }
        /// <summary>
        /// Labels 1 to 7 sit under keys "bz", "ca", "es", "cb", "cc", "et" and "hx". The key order
        /// does not follow the label number, so look up a label's key here, not by position.
        /// </summary>
        private string _customPersonSpiritual1 = "Custom Spiritual 1";
        [JsonProperty(PropertyName = "bz")]
        public string CustomPersonSpiritual1
        {
            get { return _customPersonSpiritual1; }
            set
            {
                if (_customPersonSpiritual1 != value)
                {
                    _customPersonSpiritual1 = value;
                    RaisePropertyChanged("CustomPersonSpiritual1");
                }
            }
        }
        private string _customPersonSpiritual2 = "Custom Spiritual 2";
        [JsonProperty(PropertyName = "ca")]
        public string CustomPersonSpiritual2
        {
            get { return _customPersonSpiritual2; }
            set
            {
                if (_customPersonSpiritual2 != value)
                {
                    _customPersonSpiritual2 = value;
                    RaisePropertyChanged("CustomPersonSpiritual2");
                }
            }
        }
        private string _customPersonSpiritual3 = "Custom Spiritual 3";
        [JsonProperty(PropertyName = "es")]
        public string CustomPersonSpiritual3
        {
            get { return _customPersonSpiritual3; }
            set
            {
                if (_customPersonSpiritual3 != value)
                {
                    _customPersonSpiritual3 = value;
                    RaisePropertyChanged("CustomPersonSpiritual3");
                }
            }
        }
        private string _customPersonSpiritual4 = "Custom Spiritual 4";
        [JsonProperty(PropertyName = "cb")]
        public string CustomPersonSpiritual4
        {
            get { return _customPersonSpiritual4; }
            set
            {
                if (_customPersonSpiritual4 != value)
                {
                    _customPersonSpiritual4 = value;
                    RaisePropertyChanged("CustomPersonSpiritual4");
                }
            }
        }
        private string _customPersonSpiritual5 = "Custom Spiritual 5";
        [JsonProperty(PropertyName = "cc")]
        public string CustomPersonSpiritual5
        {
            get { return _customPersonSpiritual5; }
            set
            {
                if (_customPersonSpiritual5 != value)
                {
                    _customPersonSpiritual5 = value;
                    RaisePropertyChanged("CustomPersonSpiritual5");
                }
            }
        }
        private string _customPersonSpiritual6 = "Custom Spiritual 6";
        [JsonProperty(PropertyName = "et")]
        public string CustomPersonSpiritual6
        {
            get { return _customPersonSpiritual6; }
            set
            {
                if (_customPersonSpiritual6 != value)
                {
                    _customPersonSpiritual6 = value;
                    RaisePropertyChanged("CustomPersonSpiritual6");
                }
            }
        }
        private string _customPersonSpiritual7 = "Custom Spiritual 7";
        [JsonProperty(PropertyName = "hx")]
        public string CustomPersonSpiritual7
        {
            get { return _customPersonSpiritual7; }
            set
            {
                if (_customPersonSpiritual7 != value)
                {
                    _customPersonSpiritual7 = value;
                    RaisePropertyChanged("CustomPersonSpiritual7");
                }
            }
        }
        /// <summary>
        /// Stored under "ht" and starting false. The setter raises only its own name and does not
        /// touch the show-attendance flags that follow.
        /// </summary>
        private bool _disableOnlineMeetingAttendance;
        [JsonProperty(PropertyName = "ht")]
        public bool DisableOnlineMeetingAttendance
        {
            get { return _disableOnlineMeetingAttendance; }
            set
            {
                if (_disableOnlineMeetingAttendance != value)
                {
                    _disableOnlineMeetingAttendance = value;
                    RaisePropertyChanged("DisableOnlineMeetingAttendance");
                }
            }
        }
        /// <summary>
        /// Starts true with a matching DefaultValue(true). Under Ignore handling a true value is
        /// omitted, and under Populate or with a missing "hu" key it reads back as true.
        /// </summary>
        private bool _showMeetingAttendanceOnline = true;
        [DefaultValue(true)]
        [JsonProperty(PropertyName = "hu")]
        public bool ShowMeetingAttendanceOnline
        {
            get { return _showMeetingAttendanceOnline; }
            set
            {
                if (_showMeetingAttendanceOnline != value)
                {
                    _showMeetingAttendanceOnline = value;
                    RaisePropertyChanged("ShowMeetingAttendanceOnline");
                    // ShowEitherMeetingAttendanceOnlineOrCustom has no setter of its own, so this
                    // extra notification is the only way its bindings learn of the change. Without
                    // it, a view bound to the combined flag would keep showing the old result.
                    RaisePropertyChanged("ShowEitherMeetingAttendanceOnlineOrCustom");
                }
            }
        }
        /// <summary>
        /// Starts false with no DefaultValue, under "hv". Together with ShowMeetingAttendanceOnline
        /// it decides the computed combined flag.
        /// </summary>
        private bool _showMeetingAttendanceCustom;
        [JsonProperty(PropertyName = "hv")]
        public bool ShowMeetingAttendanceCustom
        {
            get { return _showMeetingAttendanceCustom; }
            set
            {
                if (_showMeetingAttendanceCustom != value)
                {
                    _showMeetingAttendanceCustom = value;
                    RaisePropertyChanged("ShowMeetingAttendanceCustom");
                    // Raises the combined flag as ShowMeetingAttendanceOnline does. Both setters
                    // must raise it, since either input can change the result.
                    RaisePropertyChanged("ShowEitherMeetingAttendanceOnlineOrCustom");
                }
            }
        }

        /// <summary>
        /// Starts as "Custom" with no DefaultValue, so missing JSON keeps that text. Stored under
        /// "hw".
        /// </summary>
        private string _meetingAttendanceCustomName = "Custom";
        [JsonProperty(PropertyName = "hw")]
        public string MeetingAttendanceCustomName
        {
            get { return _meetingAttendanceCustomName; }
            set
            {
                if (_meetingAttendanceCustomName != value)
                {
                    _meetingAttendanceCustomName = value;
                    RaisePropertyChanged("MeetingAttendanceCustomName");
                }
            }
        }

        /// <summary>
        /// JsonIgnore keeps this derived value out of JSON, so it is always recomputed from the two
        /// stored flags and never read back on its own. It holds no state, and the notifications
        /// for it come from the two setters above.
        /// </summary>
        [JsonIgnore]
        public bool ShowEitherMeetingAttendanceOnlineOrCustom
        {
            get
            {
                // The result is true when either flag is true. For example, starting from Online
                // true and Custom false gives true. Setting Online to false gives false, and that
                // setter raises both names. Setting Custom to true then gives true again.
                return ShowMeetingAttendanceOnline || ShowMeetingAttendanceCustom;
            }
        }


    }

}
