/*
 * Holds one territory record as an observable model that a UI can bind to and that Newtonsoft.Json
 * stores under short property keys. Each backed setter stores a new value and raises a change
 * notification only when the value differs, so assigning the same value again stays silent. Delete
 * turns the record into a tombstone: it flags it, writes a log of its number and category, stamps
 * the caller's timestamp, blanks the content fields and sets an expiry date. Properties marked
 * JsonIgnore hold selection and import state that exists only in memory and is lost on save and
 * reload.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;

namespace JW_Scheduler.Models
{
    public class Territory : ObservableObject
    {
        /// <summary>
        /// Backs IsSelected, which is JsonIgnore, so selection is UI state and never travels with
        /// the saved record.
        /// </summary>
        bool _isSelected;
        int _number;
        /// <summary>
        /// String fields start as empty text so reads return "" rather than null before any
        /// assignment or deserialization.
        /// </summary>
        string _suffix = "";
        TerritoryTypes _type;
        int _areaID;
        int _categoryID;
        string _customNotes1 = "";
        string _customNotes2 = "";
        string _notesFromPublisher = "";
        string _link1 = "";
        string _link2 = "";
        string _mapFileName = "";
        string _mapDownloadURL = "";
        /// <summary>
        /// This field and _geoJson have no initializer, so they start null even though their
        /// properties declare "" as the default.
        /// </summary>
        string _mapPolygon;
        string _geoJson;
        double _centerLatitude;
        double _centerLongitude;
        bool _allowSelfAssign;
        string _workingNotes = "";

        /// <summary>
        /// Serialized under its own name with the serializer's default handling; Delete leaves it
        /// untouched, so a tombstone still identifies the record.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Include forces Timestamp to be written even when it is 0, whatever default handling the
        /// serializer is configured with.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Private and setter-only, yet Newtonsoft still uses it because of the attribute: a "ts"
        /// key in incoming JSON is routed into Timestamp, and with no getter it is never written
        /// back out.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        long TimestampOLD { set => Timestamp = value; }

        /// <summary>
        /// Include writes the flag even when false, so stored records always carry an explicit
        /// Deleted value.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue until Delete sets it; Include makes that default value be
        /// written too.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// Filled only by Delete, with a summary captured before the identifying fields are
        /// cleared.
        /// </summary>
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        /// <summary>
        /// Order matters: the log line is built first because the following steps zero Number,
        /// Suffix and CategoryID, which DisplayNumber and the log read. Example: Number 12, Suffix
        /// "B", CategoryID 3 gives "Number: 12-B, Category ID: 3". ID, Type, AllowSelfAssign,
        /// WorkingNotes and IsSelected are left as they are.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = "Number: " + DisplayNumber + ", Category ID: " + CategoryID;
            Timestamp = timestamp;

            // Chained assignment runs right to left and passes the assigned value along, so MapID,
            // CategoryID, AreaID and Number all become 0; each backed setter raises its own
            // notification, while MapID raises none.
            Number = AreaID = CategoryID = MapID = 0;
            // Every listed text field becomes "", including MapPolygon and GeoJson, which may have
            // been null before.
            Suffix = CustomNotes1 = CustomNotes2 = NotesFromPublisher = Link1 = Link2 = MapFileName = MapDownloadURL = MapPolygon = GeoJson = "";
            CenterLatitude = CenterLongitude = 0;

            // The expiry counts from the current UTC time plus a configured number of days, not
            // from the timestamp argument.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The equality check means assigning the current value raises nothing; every
                // backed property in this class follows the same pattern.
                if(_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        [JsonProperty(PropertyName = "p")]
        public int Number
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
        /// DefaultValue("") tells Newtonsoft that empty text is this property's default, which
        /// decides whether it is written when the serializer is set to skip defaults; the other
        /// string properties marked this way behave the same.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "q")]
        public string Suffix
        {
            get { return _suffix; }
            set
            {
                if(_suffix != value)
                {
                    _suffix = value;
                    RaisePropertyChanged("Suffix");
                }
            }
        }

        /// <summary>
        /// Computed on each read and not stored in JSON. Number 12 with Suffix "" or only
        /// whitespace gives "12"; with Suffix "B" it gives "12-B".
        /// </summary>
        [JsonIgnore]
        public string DisplayNumber
        {
            get
            {
                if (String.IsNullOrWhiteSpace(Suffix))
                    return Number.ToString();
                return Number + "-" + Suffix;
            }
        }

        [JsonProperty(PropertyName = "z")]
        public TerritoryTypes Type
        {
            get { return _type; }
            set
            {
                if(_type != value)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        [JsonProperty(PropertyName = "b")]
        public int AreaID
        {
            get { return _areaID; }
            set
            {
                if(_areaID != value)
                {
                    _areaID = value;
                    RaisePropertyChanged("AreaID");
                }
            }
        }

        [JsonProperty(PropertyName = "n")]
        public int CategoryID
        {
            get { return _categoryID; }
            set
            {
                if(_categoryID != value)
                {
                    _categoryID = value;
                    RaisePropertyChanged("CategoryID");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "f")]
        public string CustomNotes1
        {
            get { return _customNotes1; }
            set
            {
                if(_customNotes1 != value)
                {
                    _customNotes1 = value;
                    RaisePropertyChanged("CustomNotes1");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "l")]
        public string CustomNotes2
        {
            get { return _customNotes2; }
            set
            {
                if(_customNotes2 != value)
                {
                    _customNotes2 = value;
                    RaisePropertyChanged("CustomNotes2");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "m")]
        public string NotesFromPublisher
        {
            get { return _notesFromPublisher; }
            set
            {
                if(_notesFromPublisher != value)
                {
                    _notesFromPublisher = value;
                    RaisePropertyChanged("NotesFromPublisher");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "i")]
        public string Link1
        {
            get { return _link1; }
            set
            {
                if(_link1 != value)
                {
                    _link1 = value;
                    RaisePropertyChanged("Link1");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "s")]
        public string Link2
        {
            get { return _link2; }
            set
            {
                if(_link2 != value)
                {
                    _link2 = value;
                    RaisePropertyChanged("Link2");
                }
            }
        }


        /// <summary>
        /// Plain auto-property: assignments raise no change notification, unlike the backed
        /// properties around it.
        /// </summary>
        [JsonProperty(PropertyName = "mID")]
        public int MapID { get;set; }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "g")]
        public string MapFileName
        {
            get { return _mapFileName; }
            set
            {
                if(_mapFileName != value)
                {
                    _mapFileName = value;
                    RaisePropertyChanged("MapFileName");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "h")]
        public string MapDownloadURL
        {
            get { return _mapDownloadURL; }
            set
            {
                if(_mapDownloadURL != value)
                {
                    _mapDownloadURL = value;
                    RaisePropertyChanged("MapDownloadURL");
                }
            }
        }

        /// <summary>
        /// Before any assignment this returns null, not the declared default "", because the
        /// backing field starts null; Delete sets it to "".
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "t")]
        public string MapPolygon
        {
            get { return _mapPolygon; }
            set
            {
                if (_mapPolygon != value)
                {
                    _mapPolygon = value;
                    RaisePropertyChanged("MapPolygon");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "u")]
        public string GeoJson
        {
            get { return _geoJson; }
            set
            {
                if (_geoJson != value)
                {
                    _geoJson = value;
                    RaisePropertyChanged("GeoJson");
                }
            }
        }

        [JsonProperty(PropertyName = "v")]
        public double CenterLatitude
        {
            get { return _centerLatitude; }
            set
            {
                // Doubles are compared exactly, so any difference in value, however small, counts
                // as a change and raises a notification.
                if (_centerLatitude != value)
                {
                    _centerLatitude = value;
                    RaisePropertyChanged("CenterLatitude");
                }
            }
        }

        [JsonProperty(PropertyName = "w")]
        public double CenterLongitude
        {
            get { return _centerLongitude; }
            set
            {
                if (_centerLongitude != value)
                {
                    _centerLongitude = value;
                    RaisePropertyChanged("CenterLongitude");
                }
            }
        }

        [JsonProperty(PropertyName = "ad")]
        public bool AllowSelfAssign
        {
            get { return _allowSelfAssign; }
            set
            {
                if(_allowSelfAssign != value)
                {
                    _allowSelfAssign = value;
                    RaisePropertyChanged("AllowSelfAssign");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "ae")]
        public string WorkingNotes
        {
            get { return _workingNotes; }
            set
            {
                if(_workingNotes != value)
                {
                    _workingNotes = value;
                    RaisePropertyChanged("WorkingNotes");
                }
            }
        }


        /// <summary>
        /// These three properties are JsonIgnore, so whatever they hold is dropped when the record
        /// is serialized.
        /// </summary>
        [JsonIgnore]
        public string AppImportID { get; set; }
        [JsonIgnore]
        public string AppImportPreview { get; set; }
        [JsonIgnore]
        public bool SendToApp { get; set; }
    }
}
