/*
 * Holds one congregation's territory settings as a bindable object that is also stored as JSON
 * under short keys. Scalar setters raise change notification only when the value differs. Some
 * setters also raise notifications for the computed sample strings or flags that depend on them.
 * The label and language lists are changed in place through Add and Remove methods, which raise
 * the notifications by hand. Turning off the address language scheduler flag clears the four
 * per-medium language flags through their own setters, so their notifications fire as well.
 */
using JW_Scheduler.Helpers;
using MicroMvvm;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// The computed properties marked JsonIgnore are rebuilt on each read. They stay current in the
    /// UI only because the setters and list methods raise their names.
    /// </summary>
    public class CongregationTerritory : ObservableObject
    {
        /// <summary>
        /// Include makes the serializer write Timestamp even when it is 0.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        public string ID { get; set; } = "";

        // Congregation's Kingdom Hall maps
        [JsonProperty(PropertyName = "a")]
        public double? KingdomHallLatitude { get => _kingdomHallLatitude; set { if (_kingdomHallLatitude != value) { _kingdomHallLatitude = value; RaisePropertyChanged(); } } }
        /// <summary>
        /// The coordinates are nullable, so a hall with no location is null rather than 0.
        /// Comparing null with a number through != counts as a change and raises notification.
        /// </summary>
        private double? _kingdomHallLatitude;
        [JsonProperty(PropertyName = "b")]
        public double? KingdomHallLongitude { get => _kingdomHallLongitude; set { if (_kingdomHallLongitude != value) { _kingdomHallLongitude = value; RaisePropertyChanged(); } } }
        private double? _kingdomHallLongitude;
        /// <summary>
        /// The DefaultValue attribute here says "" while the field has no initializer and starts
        /// null. Code reading the polygon before a load must handle null.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "q")]
        public string CongregationBorderPolygon { get => _congregationBorderPolygon; set { if (_congregationBorderPolygon != value) { _congregationBorderPolygon = value; RaisePropertyChanged(); } } }
        private string _congregationBorderPolygon;

        // Territory Map Links
        [JsonProperty(PropertyName = "c")]
        public string TerritoryLink1Name { get => _territoryLink1Name; set { if (_territoryLink1Name != value) { _territoryLink1Name = value; RaisePropertyChanged(); } } }
        private string _territoryLink1Name = "Link 1";
        [JsonProperty(PropertyName = "d")]
        public string TerritoryLink2Name { get => _territoryLink2Name; set { if (_territoryLink2Name != value) { _territoryLink2Name = value; RaisePropertyChanged(); } } }
        private string _territoryLink2Name = "Link 2";

        // Territory Meta Data Notes
        [JsonProperty(PropertyName = "e")]
        public string CustomTerritoryNotes1 { get => _customTerritoryNotes1; set { if (_customTerritoryNotes1 != value) { _customTerritoryNotes1 = value; RaisePropertyChanged(); } } }
        private string _customTerritoryNotes1 = "Notes";
        [JsonProperty(PropertyName = "f")]
        public string CustomTerritoryNotes2 { get => _customTerritoryNotes2; set { if (_customTerritoryNotes2 != value) { _customTerritoryNotes2 = value; RaisePropertyChanged(); } } }
        private string _customTerritoryNotes2 = "Custom";

        // Territory Management
        [JsonProperty(PropertyName = "h")]
        public int TerritoriesOverduePeriod { get => _territoriesOverduePeriod; set { if (_territoriesOverduePeriod != value) { _territoriesOverduePeriod = value; RaisePropertyChanged(); } } }
        /// <summary>
        /// Both counters are ints with initial values of 4 and 3. The two format fields after them
        /// start at 0.
        /// </summary>
        private int _territoriesOverduePeriod = 4;
        [JsonProperty(PropertyName = "i")]
        public int TerritoriesNotAtHomeAttempts { get => _territoriesNotAtHomeAttempts; set { if (_territoriesNotAtHomeAttempts != value) { _territoriesNotAtHomeAttempts = value; RaisePropertyChanged(); } } }
        private int _territoriesNotAtHomeAttempts = 3;
        [JsonProperty(PropertyName = "j")]
        public int TerritoriesNotHomeDateFormat { get => _territoriesNotHomeDateFormat; set { if (_territoriesNotHomeDateFormat != value) { _territoriesNotHomeDateFormat = value; RaisePropertyChanged(); } } }
        private int _territoriesNotHomeDateFormat;
        [JsonProperty(PropertyName = "k")]
        public int TerritoriesNotHomeTimeFormat { get => _territoriesNotHomeTimeFormat; set { if (_territoriesNotHomeTimeFormat != value) { _territoriesNotHomeTimeFormat = value; RaisePropertyChanged(); } } }
        private int _territoriesNotHomeTimeFormat;

        /// <summary>
        /// StreetBeforeHouseNumber raises only its own name. Neither sample string reads it.
        /// </summary>
        [JsonProperty(PropertyName = "l")]
        public bool StreetBeforeHouseNumber { get => _streetBeforeHouseNumber; set { if (_streetBeforeHouseNumber != value) { _streetBeforeHouseNumber = value; RaisePropertyChanged(); } } }
        private bool _streetBeforeHouseNumber;

        /// <summary>
        /// The setter also raises SampleAddress, because that preview is computed from this value.
        /// </summary>
        [JsonProperty(PropertyName = "o")]
        public int AddressDisplayFormat { get => _addressDisplayFormat; set { if (_addressDisplayFormat != value) { _addressDisplayFormat = value; RaisePropertyChanged(); RaisePropertyChanged("SampleAddress"); } } }
        private int _addressDisplayFormat;
        /// <summary>
        /// The setter raises SampleApartment, since the apartment preview switches on this value.
        /// </summary>
        [JsonProperty(PropertyName = "p")]
        public int ApartmentDisplayFormat { get => _apartmentDisplayFormat; set { if (_apartmentDisplayFormat != value) { _apartmentDisplayFormat = value; RaisePropertyChanged(); RaisePropertyChanged("SampleApartment"); } } }
        private int _apartmentDisplayFormat;
        /// <summary>
        /// A separator change also raises SampleApartment, because every branch of that preview
        /// puts the separator between the two numbers.
        /// </summary>
        [JsonProperty(PropertyName = "n")]
        public string ApartmentSeparator { get => _apartmentSeparator; set { if (_apartmentSeparator != value) { _apartmentSeparator = value; RaisePropertyChanged(); RaisePropertyChanged("SampleApartment"); } } }
        private string _apartmentSeparator = "/";
        [JsonProperty(PropertyName = "y")]
        public int AppTerritoryMapOverlayID { get => _appTerritoryMapOverlayID; set { if (_appTerritoryMapOverlayID != value) { _appTerritoryMapOverlayID = value; RaisePropertyChanged(); } } }
        private int _appTerritoryMapOverlayID;

        /// <summary>
        /// The setter compares references, so only a new list raises notification. Adding to or
        /// removing from the current list raises nothing by itself, which is why the methods below
        /// exist.
        /// </summary>
        [JsonProperty(PropertyName = "r")]
        public List<TerritoryLabel> MasterMapLabels { get => _masterMapLabels; set { if (_masterMapLabels != value) { _masterMapLabels = value; RaisePropertyChanged(); } } }
        private List<TerritoryLabel> _masterMapLabels = new List<TerritoryLabel>();
        /// <summary>
        /// The label is added to the end of the list without a duplicate or null check.
        /// MasterMapLabels is then raised so bindings re-read the list.
        /// </summary>
        public void AddMasterMapLabel(TerritoryLabel label)
        {
            MasterMapLabels.Add(label);
            RaisePropertyChanged("MasterMapLabels");
        }
        /// <summary>
        /// Only the first label whose ID matches is removed, so duplicates after it stay. If no
        /// label matches, nothing changes and no notification is raised.
        /// </summary>
        public void RemoveMasterMapLabel(int ID)
        {
            var exists = MasterMapLabels.FirstOrDefault(x => x.ID == ID);
            if (exists != null)
            {
                MasterMapLabels.Remove(exists);
                RaisePropertyChanged("MasterMapLabels");
            }
        }

        // Language settings
        [JsonProperty(PropertyName = "s")]
        public bool EnableAddressLanguageNWScheduler { get => _enableAddressLanguageNWScheduler; set { if (_enableAddressLanguageNWScheduler != value) { _enableAddressLanguageNWScheduler = value; RaisePropertyChanged(); if (value == false) { ShowAddressLanguageNWPublisherInPerson = ShowAddressLanguageNWPublisherPhone = ShowAddressLanguageNWPublisherLetterWriting = ShowAddressLanguageNWPublisherBusiness = false; } } } }
        /// <summary>
        /// Backing field for the enable flag. When the flag is set to false, its setter assigns
        /// false to all four show flags through their setters, so each one raises its own
        /// notification and ShowAddressLanguageNWPublisher. Setting it back to true does not
        /// restore them.
        /// </summary>
        private bool _enableAddressLanguageNWScheduler;
        [JsonProperty(PropertyName = "t")]
        public bool ShowAddressLanguageNWPublisherInPerson { get => _showAddressLanguageNWPublisherInPerson; set { if (_showAddressLanguageNWPublisherInPerson != value) { _showAddressLanguageNWPublisherInPerson = value; RaisePropertyChanged(); RaisePropertyChanged("ShowAddressLanguageNWPublisher"); } } }
        private bool _showAddressLanguageNWPublisherInPerson;
        [JsonProperty(PropertyName = "u")]
        public bool ShowAddressLanguageNWPublisherPhone { get => _showAddressLanguageNWPublisherPhone; set { if (_showAddressLanguageNWPublisherPhone != value) { _showAddressLanguageNWPublisherPhone = value; RaisePropertyChanged(); RaisePropertyChanged("ShowAddressLanguageNWPublisher"); } } }
        private bool _showAddressLanguageNWPublisherPhone;
        [JsonProperty(PropertyName = "v")]
        public bool ShowAddressLanguageNWPublisherLetterWriting { get => _showAddressLanguageNWPublisherLetterWriting; set { if (_showAddressLanguageNWPublisherLetterWriting != value) { _showAddressLanguageNWPublisherLetterWriting = value; RaisePropertyChanged(); RaisePropertyChanged("ShowAddressLanguageNWPublisher"); } } }
        private bool _showAddressLanguageNWPublisherLetterWriting;
        [JsonProperty(PropertyName = "w")]
        public bool ShowAddressLanguageNWPublisherBusiness { get => _showAddressLanguageNWPublisherBusiness; set { if (_showAddressLanguageNWPublisherBusiness != value) { _showAddressLanguageNWPublisherBusiness = value; RaisePropertyChanged(); RaisePropertyChanged("ShowAddressLanguageNWPublisher"); } } }
        private bool _showAddressLanguageNWPublisherBusiness;
        /// <summary>
        /// True when any one of the four medium flags is true. Each of those setters raises this
        /// name.
        /// </summary>
        [JsonIgnore]
        public bool ShowAddressLanguageNWPublisher => ShowAddressLanguageNWPublisherInPerson || ShowAddressLanguageNWPublisherPhone || ShowAddressLanguageNWPublisherLetterWriting || ShowAddressLanguageNWPublisherBusiness;
        /// <summary>
        /// Replacing the collection raises both Languages and LanguagesList. Changes to items
        /// within the collection go through the methods below.
        /// </summary>
        [JsonProperty(PropertyName = "x")]
        public ObservableCollection<Language> Languages { get => _languages; set { if (_languages != value) { _languages = value; RaisePropertyChanged(); RaisePropertyChanged("LanguagesList"); } } }
        private ObservableCollection<Language> _languages = new ObservableCollection<Language>();
        /// <summary>
        /// The sorted view is rebuilt from Languages ordered by Name on every read and is not
        /// stored. Any change to Languages must raise LanguagesList, or bindings keep showing the
        /// old order.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<Language> LanguagesList => Languages.OrderBy(x => x.Name).ToObservableCollection();
        /// <summary>
        /// The language is appended with no duplicate check. Both names are raised so the sorted
        /// view is rebuilt and shows the new entry in Name order.
        /// </summary>
        public void AddLanguage(Language language)
        {
            Languages.Add(language);
            RaisePropertyChanged("Languages");
            RaisePropertyChanged("LanguagesList");
        }
        /// <summary>
        /// Changes no data. It lets a caller that edited a Language in place, for example by
        /// renaming it, refresh Languages and the sorted view, since such edits never pass through
        /// this class.
        /// </summary>
        public void LanguageChanged()
        {
            RaisePropertyChanged("Languages");
            RaisePropertyChanged("LanguagesList");
        }
        /// <summary>
        /// Removes the first language whose ID matches, if there is one, and raises both names. An
        /// unknown ID changes nothing and raises no notification.
        /// </summary>
        public void RemoveLanguage(int ID)
        {
            var exists = Languages.FirstOrDefault(x => x.ID == ID);
            if (exists != null)
            {
                Languages.Remove(exists);
                RaisePropertyChanged("Languages");
                RaisePropertyChanged("LanguagesList");
            }
        }
        /// <summary>
        /// Format 0 puts the house number first, as in "55 Paradise Street". Any other value,
        /// including values above 1, gives "Paradise Street 55".
        /// </summary>
        [JsonIgnore]
        public string SampleAddress => AddressDisplayFormat == 0 ? "55 Paradise Street" : "Paradise Street 55";
        /// <summary>
        /// With the separator "/", format 0 gives "3/55 Paradise Street", 1 gives "55 Paradise
        /// Street/3" and 2 gives "Paradise Street 3/55". Every other value, such as 3 or -1, falls
        /// through to "Paradise Street 55/3".
        /// </summary>
        [JsonIgnore]
        public string SampleApartment => ApartmentDisplayFormat == 0 ? "3" + ApartmentSeparator + "55 Paradise Street" : ApartmentDisplayFormat == 1 ? "55 Paradise Street" + ApartmentSeparator + "3" : ApartmentDisplayFormat == 2 ? "Paradise Street 3" + ApartmentSeparator + "55" : "Paradise Street 55" + ApartmentSeparator + "3";

        // Deletion verification
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";
    }
}
