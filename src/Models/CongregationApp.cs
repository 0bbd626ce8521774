/*
 * Holds one block of settings as a single observable object: most settings are a private field
 * behind a property that raises a change notification only when the assigned value differs, which
 * keeps WPF bindings in step without firing redundant events. Newtonsoft.Json maps most properties
 * to short keys such as "a" or "cq", so the JSON names are independent of the C# names and the
 * keys act as the stored format. With Newtonsoft's default settings, a key missing from incoming
 * JSON leaves the field initializer's value in place, so the initializers double as defaults for
 * older or partial data. Three Brush properties are not stored at all; they are computed from
 * colour strings through one shared BrushConverter and kept out of the JSON.
 */
using MicroMvvm;
using System;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Inherits RaisePropertyChanged from MicroMvvm's ObservableObject. Every notifying property
    /// below passes its own name as a string literal, so renaming a property means changing that
    /// literal as well, or bindings on the new name receive no updates. The JSON key in each
    /// attribute is separate from both, so a rename touches neither the key nor stored data.
    /// </summary>
    public class CongregationApp : ObservableObject
    {
        /// <summary>
        /// Plain auto-property with no JsonProperty attribute, so it is serialized under its C#
        /// name "ID". Unlike the properties below it raises no PropertyChanged when set. It starts
        /// as an empty string rather than null on a new instance.
        /// </summary>
        public string ID { get; set; } = "";

        /// <summary>
        /// The property-level DefaultValueHandling.Include overrides any serializer-wide setting
        /// such as Ignore, so Timestamp is written even when it holds 0. A freshly constructed
        /// instance holds 0 because nothing initializes it. It is an auto-property, so assigning it
        /// raises no notification.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Serialized under the key "log" instead of its C# name. Like ID and Timestamp it is an
        /// auto-property, so changing it does not notify bindings. It starts as an empty string.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        /// <summary>
        /// Backing fields for the notifying properties. Their initializers are the values of a new
        /// instance and, under Newtonsoft's default settings, remain for any key absent from
        /// incoming JSON. For example, JSON without key "f" leaves AppAllowSubmitReport true, while
        /// JSON without key "a" leaves AppEnabled false.
        /// </summary>
        private bool _appEnabled;
        private string _congregationPIN = "";
        private string _congregationPINSetPersonName = "";
        /// <summary>
        /// An unassigned DateTime is DateTime.MinValue, so a new instance reports that date until
        /// CongregationPINSetDate is assigned or read from key "d".
        /// </summary>
        private DateTime _congregationPINSetDate;
        private int _appCOPIN;
        /// <summary>
        /// One of seventeen bool fields initialized to true. The others are the field service
        /// schedule, field service assignments and self-complete territories flags, the AtHome,
        /// NotHome and DoNotCall button flags of each of the four territory modes, and
        /// AppShowMyFieldServiceHistory. Each of these properties also carries DefaultValue(true),
        /// so the attribute and the initializer agree for every one of them.
        /// </summary>
        private bool _appAllowSubmitReport = true;
        private bool _appShowAllowDataProcessingMessage = false;
        private string _appAllowDataProcessingMessage = "";
        private bool _appAllowSubmitMeetingAttendance;
        private bool _appAllowSubmitMeetingAttendanceAppointedBrothers;
        private bool _appAllowSubmitMeetingAttendanceDuty;
        /// <summary>
        /// This index, the self-assign option, the field service assignment index and the int
        /// publisher-information settings hold whatever number is assigned or read from JSON. No
        /// property in this class checks a range or maps the numbers to meanings, and each starts
        /// at 0.
        /// </summary>
        private int _appAllowSubmitMeetingAttendanceDutyIndex;
        private bool _appShowCLMTimingOnSchedule;
        private bool _appAllowHospitalityRequests;
        private bool _appAutomaticallyAssignHospitalityRequests;
        /// <summary>
        /// Notification address lists are kept as single strings. The setters store the text
        /// verbatim, with no splitting, trimming or validation, and the property compares whole
        /// strings.
        /// </summary>
        private string _appHospitalityRequestsNotificationEmails = "";
        private bool _appShowFieldServiceSchedule = true;
        private int _sendFieldServiceAssignmentsToAppIndex;
        private bool _appShowPublicWitnessing;
        private bool _appAllowReservations;
        private bool _sendFieldServiceAssignments = true;
        private bool _appShowContactDetailsOnCLM;
        private bool _appShowTerritories;
        private bool _appAllowSubmitNewAddresses;
        private int _allowSelfAssignTerritoriesOption;
        private bool _allowSelfCompleteTerritories = true;
        private bool _showTerritoryWorkingNotes;
        private bool _appAllowEditAddressNotes;
        private bool _appNavigateByCoordinates;    
        /// <summary>
        /// Territory map settings come in four parallel sets of eight flags, for InPerson, Phone,
        /// LetterWriting and Business. In each set the three standard buttons start shown; the
        /// three custom buttons and the suburb and postal-code flags start hidden. A fifth mode
        /// would need all eight fields, eight properties and eight new keys that are distinct from
        /// every key below.
        /// </summary>
        private bool _appTerritoryShowMapAtHomeButtonInPerson = true;
        private bool _appTerritoryShowMapNotHomeButtonInPerson = true;
        private bool _appTerritoryShowMapDoNotCallButtonInPerson = true;
        private bool _appTerritoryShowMapCustom1ButtonInPerson;
        private bool _appTerritoryShowMapCustom2ButtonInPerson;
        private bool _appTerritoryShowMapCustom3ButtonInPerson;
        private bool _appTerritoryAddressShowSuburbInPerson;
        private bool _appTerritoryAddressShowPostalCodeInPerson;
        private bool _appTerritoryShowMapAtHomeButtonPhone = true;
        private bool _appTerritoryShowMapNotHomeButtonPhone = true;
        private bool _appTerritoryShowMapDoNotCallButtonPhone = true;
        private bool _appTerritoryShowMapCustom1ButtonPhone;
        private bool _appTerritoryShowMapCustom2ButtonPhone;
        private bool _appTerritoryShowMapCustom3ButtonPhone;
        private bool _appTerritoryAddressShowSuburbPhone;
        private bool _appTerritoryAddressShowPostalCodePhone;
        private bool _appTerritoryShowMapAtHomeButtonLetterWriting = true;
        private bool _appTerritoryShowMapNotHomeButtonLetterWriting = true;
        private bool _appTerritoryShowMapDoNotCallButtonLetterWriting = true;
        private bool _appTerritoryShowMapCustom1ButtonLetterWriting;
        private bool _appTerritoryShowMapCustom2ButtonLetterWriting;
        private bool _appTerritoryShowMapCustom3ButtonLetterWriting;
        private bool _appTerritoryAddressShowSuburbLetterWriting;
        private bool _appTerritoryAddressShowPostalCodeLetterWriting;
        private bool _appTerritoryShowMapAtHomeButtonBusiness = true;
        private bool _appTerritoryShowMapNotHomeButtonBusiness = true;
        private bool _appTerritoryShowMapDoNotCallButtonBusiness = true;
        private bool _appTerritoryShowMapCustom1ButtonBusiness;
        private bool _appTerritoryShowMapCustom2ButtonBusiness;
        private bool _appTerritoryShowMapCustom3ButtonBusiness;
        private bool _appTerritoryAddressShowSuburbBusiness;
        private bool _appTerritoryAddressShowPostalCodeBusiness;


        /// <summary>
        /// There is one label and one colour string per custom button, not per mode; only a
        /// button's visibility is set per mode. The colour strings start as "#4B0076", a six-digit
        /// hex form that BrushConverter parses into an opaque SolidColorBrush.
        /// </summary>
        private string _appTerritoryMapCustom1ButtonText = "Custom";
        private string _appTerritoryMapCustom1ButtonColorString = "#4B0076";
        private string _appTerritoryMapCustom2ButtonText = "Custom";
        private string _appTerritoryMapCustom2ButtonColorString = "#4B0076";
        private string _appTerritoryMapCustom3ButtonText = "Custom";
        private string _appTerritoryMapCustom3ButtonColorString = "#4B0076";

        /// <summary>
        /// A single converter serves all three brush properties for both parsing and formatting.
        /// System.NonSerialized keeps field-based serializers from writing it, and Newtonsoft does
        /// not serialize private fields by default either. Because it is readonly, it is created
        /// once per instance.
        /// </summary>
        [System.NonSerialized]
        private readonly System.Windows.Media.BrushConverter _colorConverter = new System.Windows.Media.BrushConverter();

        /// <summary>
        /// Publisher-information settings form two matching groups, one for elders and one for
        /// ministerial servants. In each group the away-periods setting is a bool and the other
        /// five settings are ints, and each setting has its own JSON key.
        /// </summary>
        private bool _appShowPublisherInformation;
        private int _appShowPublisherInformationEldersContactInformation;
        private bool _appShowPublisherInformationEldersAwayPeriods;
        private int _appShowPublisherInformationEldersEmergencyContactInformation;
        private int _appShowPublisherInformationEldersSpiritualInformation;
        private int _appShowPublisherInformationEldersViewReports;
        private int _appShowPublisherInformationEldersSubmitReports;
        private int _appShowPublisherInformationMinisterialServantsContactInformation;
        private bool _appShowPublisherInformationMinisterialServantsAwayPeriods;
        private int _appShowPublisherInformationMinisterialServantsEmergencyContactInformation;
        private int _appShowPublisherInformationMinisterialServantsSpiritualInformation;
        private int _appShowPublisherInformationMinisterialServantsViewReports;
        private int _appShowPublisherInformationMinisterialServantsSubmitReports;
        private bool _appShowMyContactInformation;
        private bool _appShowMyEmergencyContacts;
        private bool _appShowMyFieldServiceHistory = true;
        private bool _appAllowAwayPeriods;
        private bool _appAllowTerritoryRequests;
        private string _appTerritoryNotificationEmails = "";
        private bool _appAllowLiteratureRequests;
        private string _appLiteratureRequestsNotificationEmails = "";

        /// <summary>
        /// Every notifying property follows this pattern: compare with the backing field, assign,
        /// then raise the property's name. Because of the comparison, assigning the current value
        /// again raises nothing; without it, each write would fire PropertyChanged. Stored data is
        /// matched on the key "a", so changing the PropertyName string changes the stored format.
        /// Keys must stay unique in this class, since Newtonsoft rejects a type in which two
        /// members claim the same name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "a")]
        public bool AppEnabled { get { return _appEnabled; } set { if (_appEnabled != value) { _appEnabled = value; RaisePropertyChanged("AppEnabled"); } } }

        /// <summary>
        /// DefaultValue("") matters only if the serializer settings use DefaultValueHandling.Ignore
        /// or Populate. With Ignore, an empty PIN is left out of the JSON; with Populate, a missing
        /// "b" is filled with "". Null is compared as a distinct value, so assigning null over ""
        /// stores null and raises a notification.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "b")]
        public string CongregationPIN { get { return _congregationPIN; } set { if (_congregationPIN != value) { _congregationPIN = value; RaisePropertyChanged("CongregationPIN"); } } }

        /// <summary>
        /// Setting the PIN changes neither this name nor the date under "d". Each of the three
        /// values is assigned and notified on its own.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "c")]
        public string CongregationPINSetPersonName { get { return _congregationPINSetPersonName; } set { if (_congregationPINSetPersonName != value) { _congregationPINSetPersonName = value; RaisePropertyChanged("CongregationPINSetPersonName"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "d")]
        public DateTime CongregationPINSetDate { get { return _congregationPINSetDate; } set { if (_congregationPINSetDate != value) { _congregationPINSetDate = value; RaisePropertyChanged("CongregationPINSetDate"); } } }

        /// <summary>
        /// This value is an int, whereas CongregationPIN is a string. It therefore keeps no leading
        /// zeros: a value written as 0123 is held as 123. It starts at 0 on a new instance.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "e")]
        public int AppCOPIN { get { return _appCOPIN; } set { if (_appCOPIN != value) { _appCOPIN = value; RaisePropertyChanged("AppCOPIN"); } } }

        /// <summary>
        /// DefaultValue(true) matches the field initializer. Under an Ignore setting, true is
        /// omitted and false is written. A reader that does not use Populate then relies on the
        /// initializer to restore true when "f" is absent.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "f")]
        public bool AppAllowSubmitReport { get { return _appAllowSubmitReport; } set { if (_appAllowSubmitReport != value) { _appAllowSubmitReport = value; RaisePropertyChanged("AppAllowSubmitReport"); } } }

        /// <summary>
        /// This property has no DefaultValue attribute, so under an Ignore setting Newtonsoft
        /// compares against the type's default, false, and writes the flag only when it is true.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "g")]
        public bool AppShowAllowDataProcessingMessage { get { return _appShowAllowDataProcessingMessage; } set { if (_appShowAllowDataProcessingMessage != value) { _appShowAllowDataProcessingMessage = value; RaisePropertyChanged("AppShowAllowDataProcessingMessage"); } } }

        /// <summary>
        /// The message text under "h" is stored independently of the show flag under "g". Neither
        /// setter clears, fills or checks the other when it changes.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "h")]
        public string AppAllowDataProcessingMessage { get { return _appAllowDataProcessingMessage; } set { if (_appAllowDataProcessingMessage != value) { _appAllowDataProcessingMessage = value; RaisePropertyChanged("AppAllowDataProcessingMessage"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "i")]
        public bool AppAllowSubmitMeetingAttendance { get { return _appAllowSubmitMeetingAttendance; } set { if (_appAllowSubmitMeetingAttendance != value) { _appAllowSubmitMeetingAttendance = value; RaisePropertyChanged("AppAllowSubmitMeetingAttendance"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "j")]
        public bool AppAllowSubmitMeetingAttendanceAppointedBrothers { get { return _appAllowSubmitMeetingAttendanceAppointedBrothers; } set { if (_appAllowSubmitMeetingAttendanceAppointedBrothers != value) { _appAllowSubmitMeetingAttendanceAppointedBrothers = value; RaisePropertyChanged("AppAllowSubmitMeetingAttendanceAppointedBrothers"); } } }

        /// <summary>
        /// The duty flag ("k") and its index ("l") are separate settings. Changing the flag does
        /// not reset the index, so the index keeps its number while the flag is false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "k")]
        public bool AppAllowSubmitMeetingAttendanceDuty { get { return _appAllowSubmitMeetingAttendanceDuty; } set { if (_appAllowSubmitMeetingAttendanceDuty != value) { _appAllowSubmitMeetingAttendanceDuty = value; RaisePropertyChanged("AppAllowSubmitMeetingAttendanceDuty"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "l")]
        public int AppAllowSubmitMeetingAttendanceDutyIndex { get { return _appAllowSubmitMeetingAttendanceDutyIndex; } set { if (_appAllowSubmitMeetingAttendanceDutyIndex != value) { _appAllowSubmitMeetingAttendanceDutyIndex = value; RaisePropertyChanged("AppAllowSubmitMeetingAttendanceDutyIndex"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "m")]
        public bool AppShowCLMTimingOnSchedule { get { return _appShowCLMTimingOnSchedule; } set { if (_appShowCLMTimingOnSchedule != value) { _appShowCLMTimingOnSchedule = value; RaisePropertyChanged("AppShowCLMTimingOnSchedule"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "n")]
        public bool AppAllowHospitalityRequests { get { return _appAllowHospitalityRequests; } set { if (_appAllowHospitalityRequests != value) { _appAllowHospitalityRequests = value; RaisePropertyChanged("AppAllowHospitalityRequests"); } } }

        /// <summary>
        /// Key "ci" sits among single-letter keys. Keys are matched by name, not position, so their
        /// order in this file or in the JSON has no effect on reading.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ci")]
        public bool AppAutomaticallyAssignHospitalityRequests { get { return _appAutomaticallyAssignHospitalityRequests; } set { if (_appAutomaticallyAssignHospitalityRequests != value) { _appAutomaticallyAssignHospitalityRequests = value; RaisePropertyChanged("AppAutomaticallyAssignHospitalityRequests"); } } }

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "o")]
        public string AppHospitalityRequestsNotificationEmails { get { return _appHospitalityRequestsNotificationEmails; } set { if (_appHospitalityRequestsNotificationEmails != value) { _appHospitalityRequestsNotificationEmails = value; RaisePropertyChanged("AppHospitalityRequestsNotificationEmails"); } } }

        /// <summary>
        /// Defaults to true through both the initializer and DefaultValue. It has no link to the
        /// field service assignment settings that follow.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "p")]
        public bool AppShowFieldServiceSchedule { get { return _appShowFieldServiceSchedule; } set { if (_appShowFieldServiceSchedule != value) { _appShowFieldServiceSchedule = value; RaisePropertyChanged("AppShowFieldServiceSchedule"); } } }
        /// <summary>
        /// This index has no DefaultValue attribute, and its field starts at 0. It is stored under
        /// "ct" whatever the value of SendFieldServiceAssignments.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ct")]
        public int SendFieldServiceAssignmentsToAppIndex { get { return _sendFieldServiceAssignmentsToAppIndex; } set { if (_sendFieldServiceAssignmentsToAppIndex != value) { _sendFieldServiceAssignmentsToAppIndex = value; RaisePropertyChanged("SendFieldServiceAssignmentsToAppIndex"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "q")]
        public bool AppShowPublicWitnessing { get { return _appShowPublicWitnessing; } set { if (_appShowPublicWitnessing != value) { _appShowPublicWitnessing = value; RaisePropertyChanged("AppShowPublicWitnessing"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "r")]
        public bool AppAllowReservations { get { return _appAllowReservations; } set { if (_appAllowReservations != value) { _appAllowReservations = value; RaisePropertyChanged("AppAllowReservations"); } } }

        /// <summary>
        /// SendFieldServiceAssignments ("s") and SendFieldServiceAssignmentsToAppIndex ("ct") are
        /// independent. Neither setter changes the other, so turning this flag off leaves the index
        /// as it was.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "s")]
        public bool SendFieldServiceAssignments { get { return _sendFieldServiceAssignments; } set { if (_sendFieldServiceAssignments != value) { _sendFieldServiceAssignments = value; RaisePropertyChanged("SendFieldServiceAssignments"); } } }  

        [Newtonsoft.Json.JsonProperty(PropertyName = "t")]
        public bool AppShowContactDetailsOnCLM { get { return _appShowContactDetailsOnCLM; } set { if (_appShowContactDetailsOnCLM != value) { _appShowContactDetailsOnCLM = value; RaisePropertyChanged("AppShowContactDetailsOnCLM"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "u")]
        public bool AppShowTerritories { get { return _appShowTerritories; } set { if (_appShowTerritories != value) { _appShowTerritories = value; RaisePropertyChanged("AppShowTerritories"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bl")]
        public bool AppAllowSubmitNewAddresses { get { return _appAllowSubmitNewAddresses; } set { if (_appAllowSubmitNewAddresses != value) { _appAllowSubmitNewAddresses = value; RaisePropertyChanged("AppAllowSubmitNewAddresses"); } } }

        /// <summary>
        /// An int option under "co" that starts at 0 and accepts any number. Setting it does not
        /// touch AllowSelfCompleteTerritories.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "co")]
        public int AllowSelfAssignTerritoriesOption { get { return _allowSelfAssignTerritoriesOption; } set { if (_allowSelfAssignTerritoriesOption != value) { _allowSelfAssignTerritoriesOption = value; RaisePropertyChanged("AllowSelfAssignTerritoriesOption"); } } }
        /// <summary>
        /// Starts true, whereas the self-assign option above starts at 0. The two are stored and
        /// notified separately.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "cp")]
        public bool AllowSelfCompleteTerritories { get { return _allowSelfCompleteTerritories; } set { if (_allowSelfCompleteTerritories != value) { _allowSelfCompleteTerritories = value; RaisePropertyChanged("AllowSelfCompleteTerritories"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "cq")]
        public bool ShowTerritoryWorkingNotes { get { return _showTerritoryWorkingNotes; } set { if (_showTerritoryWorkingNotes != value) { _showTerritoryWorkingNotes = value; RaisePropertyChanged("ShowTerritoryWorkingNotes"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bm")]
        public bool AppAllowEditAddressNotes { get { return _appAllowEditAddressNotes; } set { if (_appAllowEditAddressNotes != value) { _appAllowEditAddressNotes = value; RaisePropertyChanged("AppAllowEditAddressNotes"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ce")]
        public bool AppNavigateByCoordinates { get { return _appNavigateByCoordinates; } set { if (_appNavigateByCoordinates != value) { _appNavigateByCoordinates = value; RaisePropertyChanged("AppNavigateByCoordinates"); } } }

        /// <summary>
        /// First flag of the InPerson set, whose keys in declaration order are v, w, x, y, z, aa,
        /// bs and bu. The other three modes declare their flags in the same order under their own
        /// keys.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "v")]
        public bool AppTerritoryShowMapAtHomeButtonInPerson { get { return _appTerritoryShowMapAtHomeButtonInPerson; } set { if (_appTerritoryShowMapAtHomeButtonInPerson != value) { _appTerritoryShowMapAtHomeButtonInPerson = value; RaisePropertyChanged("AppTerritoryShowMapAtHomeButtonInPerson"); } } }

        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "w")]
        public bool AppTerritoryShowMapNotHomeButtonInPerson { get { return _appTerritoryShowMapNotHomeButtonInPerson; } set { if (_appTerritoryShowMapNotHomeButtonInPerson != value) { _appTerritoryShowMapNotHomeButtonInPerson = value; RaisePropertyChanged("AppTerritoryShowMapNotHomeButtonInPerson"); } } }

        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "x")]
        public bool AppTerritoryShowMapDoNotCallButtonInPerson { get { return _appTerritoryShowMapDoNotCallButtonInPerson; } set { if (_appTerritoryShowMapDoNotCallButtonInPerson != value) { _appTerritoryShowMapDoNotCallButtonInPerson = value; RaisePropertyChanged("AppTerritoryShowMapDoNotCallButtonInPerson"); } } }

        /// <summary>
        /// Custom-button visibility flags start false and carry no DefaultValue. Under an Ignore
        /// setting they are therefore written only when true.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "y")]
        public bool AppTerritoryShowMapCustom1ButtonInPerson { get { return _appTerritoryShowMapCustom1ButtonInPerson; } set { if (_appTerritoryShowMapCustom1ButtonInPerson != value) { _appTerritoryShowMapCustom1ButtonInPerson = value; RaisePropertyChanged("AppTerritoryShowMapCustom1ButtonInPerson"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "z")]
        public bool AppTerritoryShowMapCustom2ButtonInPerson { get { return _appTerritoryShowMapCustom2ButtonInPerson; } set { if (_appTerritoryShowMapCustom2ButtonInPerson != value) { _appTerritoryShowMapCustom2ButtonInPerson = value; RaisePropertyChanged("AppTerritoryShowMapCustom2ButtonInPerson"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "aa")]
        public bool AppTerritoryShowMapCustom3ButtonInPerson { get { return _appTerritoryShowMapCustom3ButtonInPerson; } set { if (_appTerritoryShowMapCustom3ButtonInPerson != value) { _appTerritoryShowMapCustom3ButtonInPerson = value; RaisePropertyChanged("AppTerritoryShowMapCustom3ButtonInPerson"); } } }


        /// <summary>
        /// The suburb and postal-code flags sit in each mode's set but use keys from the b and c
        /// range. As with the custom flags, they start false and are written under Ignore only when
        /// true.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "bs")]
        public bool AppTerritoryAddressShowSuburbInPerson { get { return _appTerritoryAddressShowSuburbInPerson; } set { if (_appTerritoryAddressShowSuburbInPerson != value) { _appTerritoryAddressShowSuburbInPerson = value; RaisePropertyChanged("AppTerritoryAddressShowSuburbInPerson"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bu")]
        public bool AppTerritoryAddressShowPostalCodeInPerson { get { return _appTerritoryAddressShowPostalCodeInPerson; } set { if (_appTerritoryAddressShowPostalCodeInPerson != value) { _appTerritoryAddressShowPostalCodeInPerson = value; RaisePropertyChanged("AppTerritoryAddressShowPostalCodeInPerson"); } } }

        /// <summary>
        /// Phone set: ab, ac and ad for the three standard buttons (default true), ae, af and ag
        /// for the custom buttons, and bv and bx for suburb and postal code.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ab")]
        public bool AppTerritoryShowMapAtHomeButtonPhone { get { return _appTerritoryShowMapAtHomeButtonPhone; } set { if (_appTerritoryShowMapAtHomeButtonPhone != value) { _appTerritoryShowMapAtHomeButtonPhone = value; RaisePropertyChanged("AppTerritoryShowMapAtHomeButtonPhone"); } } }

        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ac")]
        public bool AppTerritoryShowMapNotHomeButtonPhone { get { return _appTerritoryShowMapNotHomeButtonPhone; } set { if (_appTerritoryShowMapNotHomeButtonPhone != value) { _appTerritoryShowMapNotHomeButtonPhone = value; RaisePropertyChanged("AppTerritoryShowMapNotHomeButtonPhone"); } } }

        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ad")]
        public bool AppTerritoryShowMapDoNotCallButtonPhone { get { return _appTerritoryShowMapDoNotCallButtonPhone; } set { if (_appTerritoryShowMapDoNotCallButtonPhone != value) { _appTerritoryShowMapDoNotCallButtonPhone = value; RaisePropertyChanged("AppTerritoryShowMapDoNotCallButtonPhone"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ae")]
        public bool AppTerritoryShowMapCustom1ButtonPhone { get { return _appTerritoryShowMapCustom1ButtonPhone; } set { if (_appTerritoryShowMapCustom1ButtonPhone != value) { _appTerritoryShowMapCustom1ButtonPhone = value; RaisePropertyChanged("AppTerritoryShowMapCustom1ButtonPhone"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "af")]
        public bool AppTerritoryShowMapCustom2ButtonPhone { get { return _appTerritoryShowMapCustom2ButtonPhone; } set { if (_appTerritoryShowMapCustom2ButtonPhone != value) { _appTerritoryShowMapCustom2ButtonPhone = value; RaisePropertyChanged("AppTerritoryShowMapCustom2ButtonPhone"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ag")]
        public bool AppTerritoryShowMapCustom3ButtonPhone { get { return _appTerritoryShowMapCustom3ButtonPhone; } set { if (_appTerritoryShowMapCustom3ButtonPhone != value) { _appTerritoryShowMapCustom3ButtonPhone = value; RaisePropertyChanged("AppTerritoryShowMapCustom3ButtonPhone"); } } }


        /// <summary>
        /// Phone suburb flag under "bv". It is independent of the InPerson suburb flag "bs", so the
        /// same setting can differ between modes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "bv")]
        public bool AppTerritoryAddressShowSuburbPhone { get { return _appTerritoryAddressShowSuburbPhone; } set { if (_appTerritoryAddressShowSuburbPhone != value) { _appTerritoryAddressShowSuburbPhone = value; RaisePropertyChanged("AppTerritoryAddressShowSuburbPhone"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bx")]
        public bool AppTerritoryAddressShowPostalCodePhone { get { return _appTerritoryAddressShowPostalCodePhone; } set { if (_appTerritoryAddressShowPostalCodePhone != value) { _appTerritoryAddressShowPostalCodePhone = value; RaisePropertyChanged("AppTerritoryAddressShowPostalCodePhone"); } } }

        /// <summary>
        /// LetterWriting set: ah, ai and aj (default true), ak, al and am for the custom buttons,
        /// and by and ca for suburb and postal code.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ah")]
        public bool AppTerritoryShowMapAtHomeButtonLetterWriting { get { return _appTerritoryShowMapAtHomeButtonLetterWriting; } set { if (_appTerritoryShowMapAtHomeButtonLetterWriting != value) { _appTerritoryShowMapAtHomeButtonLetterWriting = value; RaisePropertyChanged("AppTerritoryShowMapAtHomeButtonLetterWriting"); } } }

        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ai")]
        public bool AppTerritoryShowMapNotHomeButtonLetterWriting { get { return _appTerritoryShowMapNotHomeButtonLetterWriting; } set { if (_appTerritoryShowMapNotHomeButtonLetterWriting != value) { _appTerritoryShowMapNotHomeButtonLetterWriting = value; RaisePropertyChanged("AppTerritoryShowMapNotHomeButtonLetterWriting"); } } }

        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "aj")]
        public bool AppTerritoryShowMapDoNotCallButtonLetterWriting { get { return _appTerritoryShowMapDoNotCallButtonLetterWriting; } set { if (_appTerritoryShowMapDoNotCallButtonLetterWriting != value) { _appTerritoryShowMapDoNotCallButtonLetterWriting = value; RaisePropertyChanged("AppTerritoryShowMapDoNotCallButtonLetterWriting"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ak")]
        public bool AppTerritoryShowMapCustom1ButtonLetterWriting { get { return _appTerritoryShowMapCustom1ButtonLetterWriting; } set { if (_appTerritoryShowMapCustom1ButtonLetterWriting != value) { _appTerritoryShowMapCustom1ButtonLetterWriting = value; RaisePropertyChanged("AppTerritoryShowMapCustom1ButtonLetterWriting"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "al")]
        public bool AppTerritoryShowMapCustom2ButtonLetterWriting { get { return _appTerritoryShowMapCustom2ButtonLetterWriting; } set { if (_appTerritoryShowMapCustom2ButtonLetterWriting != value) { _appTerritoryShowMapCustom2ButtonLetterWriting = value; RaisePropertyChanged("AppTerritoryShowMapCustom2ButtonLetterWriting"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "am")]
        public bool AppTerritoryShowMapCustom3ButtonLetterWriting { get { return _appTerritoryShowMapCustom3ButtonLetterWriting; } set { if (_appTerritoryShowMapCustom3ButtonLetterWriting != value) { _appTerritoryShowMapCustom3ButtonLetterWriting = value; RaisePropertyChanged("AppTerritoryShowMapCustom3ButtonLetterWriting"); } } }


        /// <summary>
        /// LetterWriting suburb flag "by". The matching postal-code flag follows under "ca".
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "by")]
        public bool AppTerritoryAddressShowSuburbLetterWriting { get { return _appTerritoryAddressShowSuburbLetterWriting; } set { if (_appTerritoryAddressShowSuburbLetterWriting != value) { _appTerritoryAddressShowSuburbLetterWriting = value; RaisePropertyChanged("AppTerritoryAddressShowSuburbLetterWriting"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ca")]
        public bool AppTerritoryAddressShowPostalCodeLetterWriting { get { return _appTerritoryAddressShowPostalCodeLetterWriting; } set { if (_appTerritoryAddressShowPostalCodeLetterWriting != value) { _appTerritoryAddressShowPostalCodeLetterWriting = value; RaisePropertyChanged("AppTerritoryAddressShowPostalCodeLetterWriting"); } } }

        /// <summary>
        /// Business set: an, ao and ap (default true), aq, ar and as for the custom buttons, and cb
        /// and cd for suburb and postal code.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "an")]
        public bool AppTerritoryShowMapAtHomeButtonBusiness { get { return _appTerritoryShowMapAtHomeButtonBusiness; } set { if (_appTerritoryShowMapAtHomeButtonBusiness != value) { _appTerritoryShowMapAtHomeButtonBusiness = value; RaisePropertyChanged("AppTerritoryShowMapAtHomeButtonBusiness"); } } }

        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ao")]
        public bool AppTerritoryShowMapNotHomeButtonBusiness { get { return _appTerritoryShowMapNotHomeButtonBusiness; } set { if (_appTerritoryShowMapNotHomeButtonBusiness != value) { _appTerritoryShowMapNotHomeButtonBusiness = value; RaisePropertyChanged("AppTerritoryShowMapNotHomeButtonBusiness"); } } }

        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ap")]
        public bool AppTerritoryShowMapDoNotCallButtonBusiness { get { return _appTerritoryShowMapDoNotCallButtonBusiness; } set { if (_appTerritoryShowMapDoNotCallButtonBusiness != value) { _appTerritoryShowMapDoNotCallButtonBusiness = value; RaisePropertyChanged("AppTerritoryShowMapDoNotCallButtonBusiness"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "aq")]
        public bool AppTerritoryShowMapCustom1ButtonBusiness { get { return _appTerritoryShowMapCustom1ButtonBusiness; } set { if (_appTerritoryShowMapCustom1ButtonBusiness != value) { _appTerritoryShowMapCustom1ButtonBusiness = value; RaisePropertyChanged("AppTerritoryShowMapCustom1ButtonBusiness"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ar")]
        public bool AppTerritoryShowMapCustom2ButtonBusiness { get { return _appTerritoryShowMapCustom2ButtonBusiness; } set { if (_appTerritoryShowMapCustom2ButtonBusiness != value) { _appTerritoryShowMapCustom2ButtonBusiness = value; RaisePropertyChanged("AppTerritoryShowMapCustom2ButtonBusiness"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "as")]
        public bool AppTerritoryShowMapCustom3ButtonBusiness { get { return _appTerritoryShowMapCustom3ButtonBusiness; } set { if (_appTerritoryShowMapCustom3ButtonBusiness != value) { _appTerritoryShowMapCustom3ButtonBusiness = value; RaisePropertyChanged("AppTerritoryShowMapCustom3ButtonBusiness"); } } }


        /// <summary>
        /// Business suburb flag "cb". It is the last per-mode flag before the shared custom-button
        /// labels and colours.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "cb")]
        public bool AppTerritoryAddressShowSuburbBusiness { get { return _appTerritoryAddressShowSuburbBusiness; } set { if (_appTerritoryAddressShowSuburbBusiness != value) { _appTerritoryAddressShowSuburbBusiness = value; RaisePropertyChanged("AppTerritoryAddressShowSuburbBusiness"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "cd")]
        public bool AppTerritoryAddressShowPostalCodeBusiness { get { return _appTerritoryAddressShowPostalCodeBusiness; } set { if (_appTerritoryAddressShowPostalCodeBusiness != value) { _appTerritoryAddressShowPostalCodeBusiness = value; RaisePropertyChanged("AppTerritoryAddressShowPostalCodeBusiness"); } } }


        /// <summary>
        /// Label for the first custom button, which is shown or hidden per mode by the flags y, ae,
        /// ak and aq. The setter stores any string, including an empty one, and compares with
        /// ordinal equality.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "at")]
        public string AppTerritoryMapCustom1ButtonText { get { return _appTerritoryMapCustom1ButtonText; } set { if (_appTerritoryMapCustom1ButtonText != value) { _appTerritoryMapCustom1ButtonText = value; RaisePropertyChanged("AppTerritoryMapCustom1ButtonText"); } } }

        /// <summary>
        /// The colour is kept as text so it serializes as a plain JSON string. The Brush property
        /// below is derived from it on every read, and this string is what gets stored.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "au")]
        public string AppTerritoryMapCustom1ButtonColorString { get { return _appTerritoryMapCustom1ButtonColorString; } set { if (_appTerritoryMapCustom1ButtonColorString != value) { _appTerritoryMapCustom1ButtonColorString = value; RaisePropertyChanged("AppTerritoryMapCustom1ButtonColorString"); } } }

        /// <summary>
        /// Computed, not stored. Each get parses the current colour string with BrushConverter, so
        /// "#4B0076" yields a SolidColorBrush of that opaque colour, and text the converter cannot
        /// parse makes the getter throw. The setter formats the brush back to text and assigns it
        /// through the string property, which raises the string's name first, then raises this
        /// property's name. A SolidColorBrush formats as #AARRGGBB, so assigning the starting
        /// colour back stores "#FF4B0076". That differs from "#4B0076", so both notifications fire.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Windows.Media.Brush AppTerritoryMapCustom1ButtonColor { get { return (System.Windows.Media.Brush)_colorConverter.ConvertFrom(AppTerritoryMapCustom1ButtonColorString); } set { if (AppTerritoryMapCustom1ButtonColorString != _colorConverter.ConvertToString(value)) { AppTerritoryMapCustom1ButtonColorString = _colorConverter.ConvertToString(value); RaisePropertyChanged("AppTerritoryMapCustom1ButtonColor"); } } }

        /// <summary>
        /// Label for the second custom button, with per-mode visibility under z, af, al and ar.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "av")]
        public string AppTerritoryMapCustom2ButtonText { get { return _appTerritoryMapCustom2ButtonText; } set { if (_appTerritoryMapCustom2ButtonText != value) { _appTerritoryMapCustom2ButtonText = value; RaisePropertyChanged("AppTerritoryMapCustom2ButtonText"); } } }

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "aw")]
        public string AppTerritoryMapCustom2ButtonColorString { get { return _appTerritoryMapCustom2ButtonColorString; } set { if (_appTerritoryMapCustom2ButtonColorString != value) { _appTerritoryMapCustom2ButtonColorString = value; RaisePropertyChanged("AppTerritoryMapCustom2ButtonColorString"); } } }

        /// <summary>
        /// Same derivation for button 2 from key "aw". Only this setter raises
        /// "AppTerritoryMapCustom2ButtonColor"; a direct write to the colour string raises only the
        /// string's own name, so a binding on the brush is not told.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Windows.Media.Brush AppTerritoryMapCustom2ButtonColor { get { return (System.Windows.Media.Brush)_colorConverter.ConvertFrom(AppTerritoryMapCustom2ButtonColorString); } set { if (AppTerritoryMapCustom2ButtonColorString != _colorConverter.ConvertToString(value)) { AppTerritoryMapCustom2ButtonColorString = _colorConverter.ConvertToString(value); RaisePropertyChanged("AppTerritoryMapCustom2ButtonColor"); } } }

        /// <summary>
        /// Label for the third custom button, with per-mode visibility under aa, ag, am and as.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ax")]
        public string AppTerritoryMapCustom3ButtonText { get { return _appTerritoryMapCustom3ButtonText; } set { if (_appTerritoryMapCustom3ButtonText != value) { _appTerritoryMapCustom3ButtonText = value; RaisePropertyChanged("AppTerritoryMapCustom3ButtonText"); } } }

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ay")]
        public string AppTerritoryMapCustom3ButtonColorString {
            get { return _appTerritoryMapCustom3ButtonColorString; }
            set
            {
                // The comparison is ordinal string equality. "#4b0076" and "#4B0076" therefore
                // count as different, and the write raises a notification even though both parse
                // to the same colour.
                if (_appTerritoryMapCustom3ButtonColorString != value)
                {
                    // The value is stored exactly as given, without normalization through the
                    // converter. The brush property is the only path that rewrites the text into
                    // #AARRGGBB form.
                    _appTerritoryMapCustom3ButtonColorString = value; RaisePropertyChanged("AppTerritoryMapCustom3ButtonColorString"); 
                }
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public System.Windows.Media.Brush AppTerritoryMapCustom3ButtonColor {
            // Reads through the public string property, so parsing happens on each get. A binding
            // re-reads the brush whenever this property's name is raised.
            get { return (System.Windows.Media.Brush)_colorConverter.ConvertFrom(AppTerritoryMapCustom3ButtonColorString);  }
            set
            {
                // ConvertToString runs once for the test and again for the assignment. For the
                // same brush both calls give the same text, so the stored string is the one that
                // was compared.
                if (AppTerritoryMapCustom3ButtonColorString != _colorConverter.ConvertToString(value)) 
                { AppTerritoryMapCustom3ButtonColorString = _colorConverter.ConvertToString(value); RaisePropertyChanged("AppTerritoryMapCustom3ButtonColor"); } }
        }

        /// <summary>
        /// Master flag for publisher information under "az". The group settings below keep their
        /// values whether it is true or false, since no setter here links them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "az")]
        public bool AppShowPublisherInformation { get { return _appShowPublisherInformation; } set { if (_appShowPublisherInformation != value) { _appShowPublisherInformation = value; RaisePropertyChanged("AppShowPublisherInformation"); } } }

        /// <summary>
        /// Keys for the elder group are ba, cm, bb, cg, bc and bd. For the ministerial servant
        /// group they are be, cn, bf, ch, bg and bh, in the same property order.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ba")]
        public int AppShowPublisherInformationEldersContactInformation { get { return _appShowPublisherInformationEldersContactInformation; } set { if (_appShowPublisherInformationEldersContactInformation != value) { _appShowPublisherInformationEldersContactInformation = value; RaisePropertyChanged("AppShowPublisherInformationEldersContactInformation"); } } }

        /// <summary>
        /// The only bool in the elder group. Its neighbours are ints, so this value appears in the
        /// JSON as true or false rather than as a number.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "cm")]
        public bool AppShowPublisherInformationEldersAwayPeriods { get { return _appShowPublisherInformationEldersAwayPeriods; } set { if (_appShowPublisherInformationEldersAwayPeriods != value) { _appShowPublisherInformationEldersAwayPeriods = value; RaisePropertyChanged("AppShowPublisherInformationEldersAwayPeriods"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bb")]
        public int AppShowPublisherInformationEldersEmergencyContactInformation { get { return _appShowPublisherInformationEldersEmergencyContactInformation; } set { if (_appShowPublisherInformationEldersEmergencyContactInformation != value) { _appShowPublisherInformationEldersEmergencyContactInformation = value; RaisePropertyChanged("AppShowPublisherInformationEldersEmergencyContactInformation"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "cg")]
        public int AppShowPublisherInformationEldersSpiritualInformation { get { return _appShowPublisherInformationEldersSpiritualInformation; } set { if (_appShowPublisherInformationEldersSpiritualInformation != value) { _appShowPublisherInformationEldersSpiritualInformation = value; RaisePropertyChanged("AppShowPublisherInformationEldersSpiritualInformation"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bc")]
        public int AppShowPublisherInformationEldersViewReports { get { return _appShowPublisherInformationEldersViewReports; } set { if (_appShowPublisherInformationEldersViewReports != value) { _appShowPublisherInformationEldersViewReports = value; RaisePropertyChanged("AppShowPublisherInformationEldersViewReports"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bd")]
        public int AppShowPublisherInformationEldersSubmitReports { get { return _appShowPublisherInformationEldersSubmitReports; } set { if (_appShowPublisherInformationEldersSubmitReports != value) { _appShowPublisherInformationEldersSubmitReports = value; RaisePropertyChanged("AppShowPublisherInformationEldersSubmitReports"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "be")]
        public int AppShowPublisherInformationMinisterialServantsContactInformation { get { return _appShowPublisherInformationMinisterialServantsContactInformation; } set { if (_appShowPublisherInformationMinisterialServantsContactInformation != value) { _appShowPublisherInformationMinisterialServantsContactInformation = value; RaisePropertyChanged("AppShowPublisherInformationMinisterialServantsContactInformation"); } } }

        /// <summary>
        /// The bool counterpart for ministerial servants under "cn". It is independent of the elder
        /// setting under "cm".
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "cn")]
        public bool AppShowPublisherInformationMinisterialServantsAwayPeriods { get { return _appShowPublisherInformationMinisterialServantsAwayPeriods; } set { if (_appShowPublisherInformationMinisterialServantsAwayPeriods != value) { _appShowPublisherInformationMinisterialServantsAwayPeriods = value; RaisePropertyChanged("AppShowPublisherInformationMinisterialServantsAwayPeriods"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bf")]
        public int AppShowPublisherInformationMinisterialServantsEmergencyContactInformation { get { return _appShowPublisherInformationMinisterialServantsEmergencyContactInformation; } set { if (_appShowPublisherInformationMinisterialServantsEmergencyContactInformation != value) { _appShowPublisherInformationMinisterialServantsEmergencyContactInformation = value; RaisePropertyChanged("AppShowPublisherInformationMinisterialServantsEmergencyContactInformation"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ch")]
        public int AppShowPublisherInformationMinisterialServantsSpiritualInformation { get { return _appShowPublisherInformationMinisterialServantsSpiritualInformation; } set { if (_appShowPublisherInformationMinisterialServantsSpiritualInformation != value) { _appShowPublisherInformationMinisterialServantsSpiritualInformation = value; RaisePropertyChanged("AppShowPublisherInformationMinisterialServantsSpiritualInformation"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bg")]
        public int AppShowPublisherInformationMinisterialServantsViewReports { get { return _appShowPublisherInformationMinisterialServantsViewReports; } set { if (_appShowPublisherInformationMinisterialServantsViewReports != value) { _appShowPublisherInformationMinisterialServantsViewReports = value; RaisePropertyChanged("AppShowPublisherInformationMinisterialServantsViewReports"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bh")]
        public int AppShowPublisherInformationMinisterialServantsSubmitReports { get { return _appShowPublisherInformationMinisterialServantsSubmitReports; } set { if (_appShowPublisherInformationMinisterialServantsSubmitReports != value) { _appShowPublisherInformationMinisterialServantsSubmitReports = value; RaisePropertyChanged("AppShowPublisherInformationMinisterialServantsSubmitReports"); } } }

        /// <summary>
        /// The three "My" settings (bi, cf, bj) are independent flags. Only the field service
        /// history flag starts true.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "bi")]
        public bool AppShowMyContactInformation { get { return _appShowMyContactInformation; } set { if (_appShowMyContactInformation != value) { _appShowMyContactInformation = value; RaisePropertyChanged("AppShowMyContactInformation"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "cf")]
        public bool AppShowMyEmergencyContacts { get { return _appShowMyEmergencyContacts; } set { if (_appShowMyEmergencyContacts != value) { _appShowMyEmergencyContacts = value; RaisePropertyChanged("AppShowMyEmergencyContacts"); } } }

        [System.ComponentModel.DefaultValue(true)]
        [Newtonsoft.Json.JsonProperty(PropertyName = "bj")]
        public bool AppShowMyFieldServiceHistory { get { return _appShowMyFieldServiceHistory; } set { if (_appShowMyFieldServiceHistory != value) { _appShowMyFieldServiceHistory = value; RaisePropertyChanged("AppShowMyFieldServiceHistory"); } } }

        [Newtonsoft.Json.JsonProperty(PropertyName = "bk")]
        public bool AppAllowAwayPeriods { get { return _appAllowAwayPeriods; } set { if (_appAllowAwayPeriods != value) { _appAllowAwayPeriods = value; RaisePropertyChanged("AppAllowAwayPeriods"); } } }

        /// <summary>
        /// The territory requests flag ("bn") and its notification string ("bo") are separate. The
        /// string keeps its value while the flag is false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "bn")]
        public bool AppAllowTerritoryRequests { get { return _appAllowTerritoryRequests; } set { if (_appAllowTerritoryRequests != value) { _appAllowTerritoryRequests = value; RaisePropertyChanged("AppAllowTerritoryRequests"); } } }

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "bo")]
        public string AppTerritoryNotificationEmails { get { return _appTerritoryNotificationEmails; } set { if (_appTerritoryNotificationEmails != value) { _appTerritoryNotificationEmails = value; RaisePropertyChanged("AppTerritoryNotificationEmails"); } } }

        /// <summary>
        /// The literature requests flag ("bp") and its notification string ("bq") follow the same
        /// split as the territory pair above.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "bp")]
        public bool AppAllowLiteratureRequests { get { return _appAllowLiteratureRequests; } set { if (_appAllowLiteratureRequests != value) { _appAllowLiteratureRequests = value; RaisePropertyChanged("AppAllowLiteratureRequests"); } } }

        /// <summary>
        /// Last stored setting. A new setting needs a key that is not used anywhere in this class,
        /// because Newtonsoft rejects a type in which two members share a JSON name.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty(PropertyName = "bq")]
        public string AppLiteratureRequestsNotificationEmails { get { return _appLiteratureRequestsNotificationEmails; } set { if (_appLiteratureRequestsNotificationEmails != value) { _appLiteratureRequestsNotificationEmails = value; RaisePropertyChanged("AppLiteratureRequestsNotificationEmails"); } } }

    }
}
