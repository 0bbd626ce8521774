/*
 * Holds one congregation's scheduling settings as a bindable object that is also stored as JSON.
 * Every editable value is a property over a private field. Its setter writes only when the value
 * differs, then raises change notification. The Has* properties are computed from a name and never
 * stored, so the setter for that name also raises the Has* notification. Newtonsoft.Json writes
 * each stored property under a short key such as "a" or "aa" rather than its C# name, so data
 * already saved depends on those keys staying the same.
 */
using MicroMvvm;
using Newtonsoft.Json;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Each setter compares before it assigns, so assigning the value the property already holds
    /// raises no notification and causes no refresh.
    /// </summary>
    public class CongregationSchedule : ObservableObject
    {
        /// <summary>
        /// DefaultValueHandling.Include on this property makes the serializer write Timestamp even
        /// when it is 0, whatever the serializer's own default handling is.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }


        /// <summary>
        /// ID has no JsonProperty attribute, so it is read and written under its C# name "ID", not
        /// under a short key like the other properties.
        /// </summary>
        public string ID { get; set; } = "";

        /// <summary>
        /// The DefaultValue attribute matches the field's initializer of 2. Newtonsoft.Json only
        /// uses it when DefaultValueHandling is set to ignore or populate defaults, and that
        /// setting is not made on this property.
        /// </summary>
        [DefaultValue(2)]
        [JsonProperty(PropertyName = "a")]
        public int UsualSchools { get => _usualSchools; set { if (_usualSchools != value) { _usualSchools = value; RaisePropertyChanged(); } } }
        private int _usualSchools = 2;

        // Public Speakers
        [JsonProperty(PropertyName = "b")]
        public bool PublicSpeakerSharingEnabled { get => _publicSpeakerSharingEnabled; set { if (_publicSpeakerSharingEnabled != value) { _publicSpeakerSharingEnabled = value; RaisePropertyChanged(); } } }
        private bool _publicSpeakerSharingEnabled;
        /// <summary>
        /// The key "c" maps to CircuitID. Renaming the C# property is harmless, but changing the
        /// key would leave existing JSON unread and the field at its initial value.
        /// </summary>
        [JsonProperty(PropertyName = "c")]
        public string CircuitID { get => _circuitID; set { if (_circuitID != value) { _circuitID = value; RaisePropertyChanged(); } } }
        private string _circuitID = "0000-0000";
        [JsonProperty(PropertyName = "d")]
        public bool UseCongregationPublicTalksEmail { get => _useCongregationPublicTalksEmail; set { if (_useCongregationPublicTalksEmail != value) { _useCongregationPublicTalksEmail = value; RaisePropertyChanged(); } } }
        private bool _useCongregationPublicTalksEmail;
        [DefaultValue("")]
        [JsonProperty(PropertyName = "e")]
        public string CongregationPublicTalksEmail { get => _congregationPublicTalksEmail; set { if (_congregationPublicTalksEmail != value) { _congregationPublicTalksEmail = value; RaisePropertyChanged(); } } }
        private string _congregationPublicTalksEmail = "";
        [JsonProperty(PropertyName = "f")]
        public string CustomWatchtowerReader { get => _customWatchtowerReader; set { if (_customWatchtowerReader != value) { _customWatchtowerReader = value; RaisePropertyChanged(); } } }
        private string _customWatchtowerReader = "Watchtower Reader";
        /// <summary>
        /// The setter also raises HasCustomPublicTalksLocal1, because that flag is computed from
        /// this string and would otherwise show a stale value in bindings.
        /// </summary>
        [JsonProperty(PropertyName = "g")]
        public string CustomPublicTalksLocal1 { get => _customPublicTalksLocal1; set { if (_customPublicTalksLocal1 != value) { _customPublicTalksLocal1 = value; RaisePropertyChanged(); RaisePropertyChanged("HasCustomPublicTalksLocal1"); } } }
        private string _customPublicTalksLocal1 = "Closing Prayer";
        /// <summary>
        /// The flag is true only when the label has visible text. For example, "Closing Prayer"
        /// gives true, while null, "" or "   " gives false.
        /// </summary>
        [JsonIgnore]
        public bool HasCustomPublicTalksLocal1 => !string.IsNullOrWhiteSpace(CustomPublicTalksLocal1);
        [DefaultValue("")]
        [JsonProperty(PropertyName = "h")]
        public string CustomPublicTalksLocal2 { get => _customPublicTalksLocal2; set { if (_customPublicTalksLocal2 != value) { _customPublicTalksLocal2 = value; RaisePropertyChanged(); RaisePropertyChanged("HasCustomPublicTalksLocal2"); } } }
        private string _customPublicTalksLocal2 = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "i")]
        public string PublicTalkNotes { get => _publicTalkNotes; set { if (_publicTalkNotes != value) { _publicTalkNotes = value; RaisePropertyChanged(); } } }
        private string _publicTalkNotes = "";
        /// <summary>
        /// The flag is computed from CustomPublicTalksLocal2, whose setter raises its notification.
        /// Because the field starts as "", the flag starts false.
        /// </summary>
        [JsonIgnore]
        public bool HasCustomPublicTalksLocal2 => !string.IsNullOrWhiteSpace(CustomPublicTalksLocal2);

        // FS AMID
        [JsonProperty(PropertyName = "j")]
        public string CustomFSAssignmentName { get => _customFSAssignmentName; set { if (_customFSAssignmentName != value) { _customFSAssignmentName = value; RaisePropertyChanged(); } } }
        private string _customFSAssignmentName = "Custom";

        // Duties
        [JsonProperty(PropertyName = "k")]
        public int DutiesAssignBy { get => _dutiesAssignBy; set { if (_dutiesAssignBy != value) { _dutiesAssignBy = value; RaisePropertyChanged(); } } }
        /// <summary>
        /// DutiesAssignBy is a plain int with no initializer, so it is 0 until it is set or read
        /// from key "k".
        /// </summary>
        private int _dutiesAssignBy;
        /// <summary>
        /// Duty1Name through Duty9Name follow the same pattern. Each setter raises its own name and
        /// its matching HasDutyN, so a duty hidden by a blank name reappears in bindings as soon as
        /// it is given text.
        /// </summary>
        [JsonProperty(PropertyName = "l")]
        public string Duty1Name { get => _duty1Name; set { if (_duty1Name != value) { _duty1Name = value; RaisePropertyChanged(); RaisePropertyChanged("HasDuty1"); } } }
        private string _duty1Name = "Attendants";
        /// <summary>
        /// IsNullOrWhiteSpace makes a name of only spaces count as no duty. For example, Duty1Name
        /// = "  " gives HasDuty1 false, and Duty1Name = "Attendants" gives true.
        /// </summary>
        [JsonIgnore]
        public bool HasDuty1 => !string.IsNullOrWhiteSpace(Duty1Name);
        [JsonProperty(PropertyName = "m")]
        public string Duty2Name { get => _duty2Name; set { if (_duty2Name != value) { _duty2Name = value; RaisePropertyChanged(); RaisePropertyChanged("HasDuty2"); } } }
        private string _duty2Name = "Security";
        [JsonIgnore]
        public bool HasDuty2 => !string.IsNullOrWhiteSpace(Duty2Name);
        [JsonProperty(PropertyName = "n")]
        public string Duty3Name { get => _duty3Name; set { if (_duty3Name != value) { _duty3Name = value; RaisePropertyChanged(); RaisePropertyChanged("HasDuty3"); } } }
        private string _duty3Name = "Zoom Host";
        [JsonIgnore]
        public bool HasDuty3 => !string.IsNullOrWhiteSpace(Duty3Name);
        [JsonProperty(PropertyName = "o")]
        public string Duty4Name { get => _duty4Name; set { if (_duty4Name != value) { _duty4Name = value; RaisePropertyChanged(); RaisePropertyChanged("HasDuty4"); } } }
        private string _duty4Name = "Microphones";
        [JsonIgnore]
        public bool HasDuty4 => !string.IsNullOrWhiteSpace(Duty4Name);
        [JsonProperty(PropertyName = "p")]
        public string Duty5Name { get => _duty5Name; set { if (_duty5Name != value) { _duty5Name = value; RaisePropertyChanged(); RaisePropertyChanged("HasDuty5"); } } }
        private string _duty5Name = "Sound";
        [JsonIgnore]
        public bool HasDuty5 => !string.IsNullOrWhiteSpace(Duty5Name);
        [JsonProperty(PropertyName = "q")]
        public string Duty6Name { get => _duty6Name; set { if (_duty6Name != value) { _duty6Name = value; RaisePropertyChanged(); RaisePropertyChanged("HasDuty6"); } } }
        private string _duty6Name = "Video";
        [JsonIgnore]
        public bool HasDuty6 => !string.IsNullOrWhiteSpace(Duty6Name);
        [JsonProperty(PropertyName = "r")]
        public string Duty7Name { get => _duty7Name; set { if (_duty7Name != value) { _duty7Name = value; RaisePropertyChanged(); RaisePropertyChanged("HasDuty7"); } } }
        private string _duty7Name = "Platform";
        [JsonIgnore]
        public bool HasDuty7 => !string.IsNullOrWhiteSpace(Duty7Name);
        [JsonProperty(PropertyName = "s")]
        public string Duty8Name { get => _duty8Name; set { if (_duty8Name != value) { _duty8Name = value; RaisePropertyChanged(); RaisePropertyChanged("HasDuty8"); } } }
        private string _duty8Name = "Custom 1";
        [JsonIgnore]
        public bool HasDuty8 => !string.IsNullOrWhiteSpace(Duty8Name);
        [JsonProperty(PropertyName = "t")]
        public string Duty9Name { get => _duty9Name; set { if (_duty9Name != value) { _duty9Name = value; RaisePropertyChanged(); RaisePropertyChanged("HasDuty9"); } } }
        private string _duty9Name = "Custom 2";
        [JsonIgnore]
        public bool HasDuty9 => !string.IsNullOrWhiteSpace(Duty9Name);

        // Cleaning
        [JsonProperty(PropertyName = "u")]
        public int CleaningAssignBy { get => _cleaningAssignBy; set { if (_cleaningAssignBy != value) { _cleaningAssignBy = value; RaisePropertyChanged(); } } }
        /// <summary>
        /// CleaningAssignBy starts at 0 and is stored under key "u". It is kept apart from the duty
        /// and garden care assign-by values.
        /// </summary>
        private int _cleaningAssignBy;
        /// <summary>
        /// The four cleaning type names have no Has* flags, so their setters raise only their own
        /// property name.
        /// </summary>
        [JsonProperty(PropertyName = "v")]
        public string CleaningType1 { get => _cleaningType1; set { if (_cleaningType1 != value) { _cleaningType1 = value; RaisePropertyChanged(); } } }
        private string _cleaningType1 = "Light Cleaning";
        [JsonProperty(PropertyName = "w")]
        public string CleaningType2 { get => _cleaningType2; set { if (_cleaningType2 != value) { _cleaningType2 = value; RaisePropertyChanged(); } } }
        private string _cleaningType2 = "Thorough Cleaning";
        [JsonProperty(PropertyName = "x")]
        public string CleaningType3 { get => _cleaningType3; set { if (_cleaningType3 != value) { _cleaningType3 = value; RaisePropertyChanged(); } } }
        private string _cleaningType3 = "Monthly Cleaning";
        [JsonProperty(PropertyName = "y")]
        public string CleaningType4 { get => _cleaningType4; set { if (_cleaningType4 != value) { _cleaningType4 = value; RaisePropertyChanged(); } } }
        private string _cleaningType4 = "Major Cleaning";
        /// <summary>
        /// The four cleaning descriptions start as empty strings, not null. Code that reads them
        /// before any load gets "" and does not need a null check.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "z")]
        public string CleaningType1Description { get => _cleaningType1Description; set { if (_cleaningType1Description != value) { _cleaningType1Description = value; RaisePropertyChanged(); } } }
        private string _cleaningType1Description = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "aa")]
        public string CleaningType2Description { get => _cleaningType2Description; set { if (_cleaningType2Description != value) { _cleaningType2Description = value; RaisePropertyChanged(); } } }
        private string _cleaningType2Description = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ab")]
        public string CleaningType3Description { get => _cleaningType3Description; set { if (_cleaningType3Description != value) { _cleaningType3Description = value; RaisePropertyChanged(); } } }
        private string _cleaningType3Description = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ac")]
        public string CleaningType4Description { get => _cleaningType4Description; set { if (_cleaningType4Description != value) { _cleaningType4Description = value; RaisePropertyChanged(); } } }
        private string _cleaningType4Description = "";

        // Garden Care
        [JsonProperty(PropertyName = "ad")]
        public int GardenCareAssignByPeriod { get => _gardenCareAssignByPeriod; set { if (_gardenCareAssignByPeriod != value) { _gardenCareAssignByPeriod = value; RaisePropertyChanged(); } } }
        /// <summary>
        /// GardenCareAssignByPeriod is stored under key "ad". It has no initializer, so it starts
        /// at 0.
        /// </summary>
        private int _gardenCareAssignByPeriod;
        /// <summary>
        /// The key "ae" continues the two-letter sequence after "z" that the cleaning descriptions
        /// began with "aa".
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ae")]
        public string GardenCareType1 { get => _gardenCareType1; set { if (_gardenCareType1 != value) { _gardenCareType1 = value; RaisePropertyChanged(); } } }
        private string _gardenCareType1 = "Garden Care";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "af")]
        public string GardenCareType2 { get => _gardenCareType2; set { if (_gardenCareType2 != value) { _gardenCareType2 = value; RaisePropertyChanged(); } } }
        /// <summary>
        /// Garden care types have no Has* flag, so a blank name here raises only GardenCareType2.
        /// </summary>
        private string _gardenCareType2 = "Lawn";

        // Deletion verification
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";
    }
}
