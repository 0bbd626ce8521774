/*
 * Holds one address inside a territory, linked by TerritoryID, as an observable model that
 * Newtonsoft.Json stores under short keys. Setters raise a notification only on a real change, and
 * also raise notifications for the computed properties that read them, such as HasApartments,
 * IsNotAtHome, HasCoordinates and LogAddress. Setting Status to 2 raises a zero NotHomeAttempt to
 * 1, which is why the copy constructor assigns NotHomeAttempt after Status so the source's count
 * wins. Delete logs the territory and formatted address first, then blanks the address into a
 * tombstone with an expiry date.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;

namespace JW_Scheduler.Models
{
    public class TerritoryAddress : ObservableObject
    {
        /// <summary>
        /// Written only by Delete; starts empty and keeps the summary after the address fields are
        /// cleared.
        /// </summary>
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        bool _isSelected;
        int _territoryID;
        int _addressType;
        int _status;
        int _notHomeAttempt;
        string _number = "";
        string _street = "";
        string _suburb = "";
        string _state = "";
        string _postalCode = "";
        /// <summary>
        /// Nullable so an address without coordinates can be held as null; HasCoordinates treats
        /// both null and 0 as missing.
        /// </summary>
        double? _latitude;
        double? _longitude;
        string _name = "";
        string _phone = "";
        string _notes = "";
        string _notesFromPublisher = "";
        int _personID;
        /// <summary>
        /// The date fields start at DateTime.MinValue, the same value Delete resets them to.
        /// </summary>
        DateTime _date1;
        DateTime _date2;
        DateTime _date3;
        DateTime _date4;
        DateTime _date5;
        int _languageID;

        /// <summary>
        /// Declaring the copy constructor removes the implicit parameterless one, so this
        /// constructor must stay for callers and the serializer to create an empty address.
        /// </summary>
        public TerritoryAddress()
        {

        }

        /// <summary>
        /// Copies address data through the setters, so each copied value raises notifications on
        /// the new object. Timestamp, Deleted, ExpiryDate, DeleteLog, IsSelected and the app-import
        /// properties are not copied and keep their defaults. A null unit throws a
        /// NullReferenceException on the first read.
        /// </summary>
        public TerritoryAddress(TerritoryAddress unit)
        {
            this.ID = unit.ID;
            this.TerritoryID = unit.TerritoryID;
            this.AddressType = unit.AddressType;
            this.Number = unit.Number;
            this.Street = unit.Street;
            this.Suburb = unit.Suburb;
            this.State = unit.State;
            this.PostalCode = unit.PostalCode;
            this.Name = unit.Name;
            this.Phone = unit.Phone;
            this.Latitude = unit.Latitude;
            this.Longitude = unit.Longitude;
            this.Notes = unit.Notes;
            this.NotesFromPublisher = unit.NotesFromPublisher;
            this.Status = unit.Status;
            // Assigned after Status so the source's count overwrites the Status setter's automatic
            // raise: with unit Status 2 and NotHomeAttempt 0, the Status setter first sets the
            // attempt to 1, then this line puts it back to 0.
            this.NotHomeAttempt = unit.NotHomeAttempt;
            this.PersonID = unit.PersonID;
            this.Date1 = unit.Date1;
            this.Date2 = unit.Date2;
            this.Date3 = unit.Date3;
            this.Date4 = unit.Date4;
            this.Date5 = unit.Date5;
            this.LanguageID = unit.LanguageID;
        }

        /// <summary>
        /// Unlike Territory, ID here carries Include, so an ID of 0 is still written.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public int ID { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Routes an incoming "ts" key into Timestamp; having no getter, it is never serialized
        /// itself.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        long TimestampOLD { set => Timestamp = value; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// The log is built from TerritoryID and LogAddress before clearing, since LogAddress would
        /// be empty once the address parts are blanked. ID and TerritoryID survive, so the
        /// tombstone still points at its territory.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = "Territory ID: " + TerritoryID + ", Address: " + LogAddress;
            Timestamp = timestamp;

            // Runs right to left; Status receives 0, so its setter's not-at-home rule does not
            // fire and NotHomeAttempt stays 0.
            AddressType = Status = NotHomeAttempt = PersonID = LanguageID = 0;
            Number = Street = Suburb = PostalCode = State = Name = Phone = Notes = NotesFromPublisher = "";
            // Null, not 0, so the tombstone holds no coordinates; either way HasCoordinates
            // becomes false.
            Latitude = Longitude = null;
            Date1 = Date2 = Date3 = Date4 = Date5 = DateTime.MinValue;
            // The expiry counts from the current UTC time, not from the timestamp argument.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }


        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        [JsonProperty(PropertyName = "a")]
        public int TerritoryID
        {
            get { return _territoryID; }
            set
            {
                if (_territoryID != value)
                {
                    _territoryID = value;
                    RaisePropertyChanged("TerritoryID");
                }
            }
        }

        /// <summary>
        /// Also raises HasApartments, because that value is computed from AddressType and bound
        /// views would otherwise show a stale value.
        /// </summary>
        [JsonProperty(PropertyName = "b")]
        public int AddressType
        {
            get { return _addressType; }
            set
            {
                if (_addressType != value)
                {
                    _addressType = value;
                    RaisePropertyChanged("AddressType");
                    RaisePropertyChanged("HasApartments");
                }
            }
        }
 
        /// <summary>
        /// True only for AddressType 1; every other value, including the 0 that Delete sets, gives
        /// false.
        /// </summary>
        [JsonIgnore]
        public bool HasApartments
        {
            get { return AddressType == 1; }
        }

        /// <summary>
        /// Besides its own notification, this setter raises the two flags computed from Status.
        /// </summary>
        [JsonProperty(PropertyName = "c")]
        public int Status
        {
            get { return _status; }
            set
            {
                if(_status != value)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                    RaisePropertyChanged("IsNotAtHome");
                    RaisePropertyChanged("IsDNCOrCustomStatus");
                    // A change to Status 2 with no attempt recorded sets the count to 1; a count
                    // already above 0, say 3, is kept.
                    if(value == 2 && NotHomeAttempt == 0)
                    {
                        NotHomeAttempt = 1;
                    }
                }
            }
        }

        [JsonIgnore]
        public bool IsNotAtHome
        {
            get { return Status == 2; }
        }

        /// <summary>
        /// True only for Status 3, 5, 6 or 7; 0, 1, 2, 4 and any other value give false.
        /// </summary>
        [JsonIgnore]
        public bool IsDNCOrCustomStatus
        {
            get { return (Status == 3 ||
                    Status == 5 ||
                    Status == 6 ||
                    Status == 7
                    ); }
        }

        /// <summary>
        /// Changing the count does not affect Status; only the Status setter links the two.
        /// </summary>
        [JsonProperty(PropertyName = "j")]
        public int NotHomeAttempt
        {
            get { return _notHomeAttempt; }
            set
            {
                if(_notHomeAttempt != value)
                {
                    _notHomeAttempt = value;
                    RaisePropertyChanged("NotHomeAttempt");
                }
            }
        }

        /// <summary>
        /// Number, Street, Suburb, State and PostalCode also raise LogAddress, which is built from
        /// them.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "e")]
        public string Number
        {
            get { return _number; }
            set
            {
                if(_number != value)
                {
                    _number = value;
                    RaisePropertyChanged("Number");
                    RaisePropertyChanged("LogAddress");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "f")]
        public string Street
        {
            get { return _street; }
            set
            {
                if(_street != value)
                {
                    _street = value;
                    RaisePropertyChanged("Street");
                    RaisePropertyChanged("LogAddress");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "g")]
        public string Suburb
        {
            get { return _suburb; }
            set
            {
                if(_suburb != value)
                {
                    _suburb = value;
                    RaisePropertyChanged("Suburb");
                    RaisePropertyChanged("LogAddress");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "h")]
        public string State
        {
            get { return _state; }
            set
            {
                if(_state != value)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                    RaisePropertyChanged("LogAddress");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "i")]
        public string PostalCode
        {
            get { return _postalCode; }
            set
            {
                if(_postalCode != value)
                {
                    _postalCode = value;
                    RaisePropertyChanged("PostalCode");
                    RaisePropertyChanged("LogAddress");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "r")]
        public string Name
        {
            get { return _name; }
            set
            {
                if(_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "s")]
        public string Phone
        {
            get { return _phone; }
            set
            {
                if(_phone != value)
                {
                    _phone = value;
                    RaisePropertyChanged("Phone");
                }
            }
        }

        /// <summary>
        /// The != on double? is lifted: null to a value or a value to null counts as a change, and
        /// null to null does not.
        /// </summary>
        [JsonProperty(PropertyName = "y")]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                if(_latitude != value)
                {
                    _latitude = value;
                    RaisePropertyChanged("Latitude");
                    RaisePropertyChanged("HasCoordinates");
                }
            }
        }

        [JsonProperty(PropertyName = "x")]
        public double? Longitude
        {
            get { return _longitude; }
            set
            {
                if(_longitude != value)
                {
                    _longitude = value;
                    RaisePropertyChanged("Longitude");
                    RaisePropertyChanged("HasCoordinates");
                }
            }
        }

        /// <summary>
        /// The explicit null checks are needed because the lifted comparison null != 0 is true on
        /// its own. A 0 on either axis also counts as missing: (-33.9, 151.2) gives true, while
        /// (-33.9, null) and (0, 151.2) give false.
        /// </summary>
        [JsonIgnore]
        public bool HasCoordinates
        {
            get { return (Latitude != null && Latitude != 0) && (Longitude != null && Longitude != 0); }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "k")]
        public string Notes
        {
            get { return _notes; }
            set
            {
                if(_notes != value)
                {
                    _notes = value;
                    RaisePropertyChanged("Notes");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "q")]
        public string NotesFromPublisher
        {
            get { return _notesFromPublisher; }
            set
            {
                if (_notesFromPublisher != value)
                {
                    _notesFromPublisher = value;
                    RaisePropertyChanged("NotesFromPublisher");
                    RaisePropertyChanged("HasNotesFromPublisher");
                }
            }
        }

        /// <summary>
        /// Whitespace-only notes count as no notes; the NotesFromPublisher setter raises this flag
        /// with its own notification.
        /// </summary>
        [JsonIgnore]
        public bool HasNotesFromPublisher
        {
            get { return !string.IsNullOrWhiteSpace(NotesFromPublisher); }
        }

        [JsonProperty(PropertyName = "m")]
        public int PersonID
        {
            get { return _personID; }
            set
            {
                if(_personID != value)
                {
                    _personID = value;
                    RaisePropertyChanged("PersonID");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a change of Kind alone raises no notification;
        /// the same holds for Date2 to Date5.
        /// </summary>
        [JsonProperty(PropertyName = "n")]
        public DateTime Date1
        {
            get { return _date1; }
            set
            {
                if(_date1 != value)
                {
                    _date1 = value;
                    RaisePropertyChanged("Date1");
                }
            }
        }

        [JsonProperty(PropertyName = "o")]
        public DateTime Date2
        {
            get { return _date2; }
            set
            {
                if(_date2 != value)
                {
                    _date2 = value;
                    RaisePropertyChanged("Date2");
                }
            }
        }

        [JsonProperty(PropertyName = "p")]
        public DateTime Date3
        {
            get { return _date3; }
            set
            {
                if(_date3 != value)
                {
                    _date3 = value;
                    RaisePropertyChanged("Date3");
                }
            }
        }

        [JsonProperty(PropertyName = "u")]
        public DateTime Date4
        {
            get { return _date4; }
            set
            {
                if(_date4 != value)
                {
                    _date4 = value;
                    RaisePropertyChanged("Date4");
                }
            }
        }

        [JsonProperty(PropertyName = "v")]
        public DateTime Date5
        {
            get { return _date5; }
            set
            {
                if(_date5 != value)
                {
                    _date5 = value;
                    RaisePropertyChanged("Date5");
                }
            }
        }

        [JsonProperty(PropertyName = "t")]
        public int LanguageID
        {
            get { return _languageID; }
            set
            {
                if(_languageID != value)
                {
                    _languageID = value;
                    RaisePropertyChanged("LanguageID");
                }
            }
        }

        /// <summary>
        /// JsonIgnore, and not copied by the copy constructor, so these values exist only on the
        /// instance that set them.
        /// </summary>
        [JsonIgnore]
        public string AppImportID { get; set; }
        [JsonIgnore]
        public bool UpdatingFromApp { get; set; }

        /// <summary>
        /// If Number and Street are both blank but Phone is set, the result is Phone, a space and
        /// Suburb, e.g. Phone "0123" with an empty Suburb gives "0123 " trimmed to "0123".
        /// Otherwise each non-blank part is appended with its separator in the order Number,
        /// Street, Suburb, PostalCode, State.
        /// </summary>
        [JsonIgnore]
        public string LogAddress
        {
            get
            {
                string result = "";
                if(string.IsNullOrWhiteSpace(Number) && string.IsNullOrWhiteSpace(Street) && !string.IsNullOrWhiteSpace(Phone))
                {
                    result += Phone + " " + Suburb;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(Number)) result += Number + " ";
                    if (!string.IsNullOrWhiteSpace(Street)) result += Street + ", ";
                    if (!string.IsNullOrWhiteSpace(Suburb)) result += Suburb + ", ";
                    if (!string.IsNullOrWhiteSpace(PostalCode)) result += PostalCode + ", ";
                    if (!string.IsNullOrWhiteSpace(State)) result += State;
                }

                // TrimEnd removes spaces only, so a trailing comma can remain: Number "12" and
                // Street "Main St" with nothing else build "12 Main St, " and return "12 Main
                // St,".
                return result.TrimEnd(' ');
            }
        }

        /// <summary>
        /// Runtime-only flag; JsonIgnore keeps it out of saved data and the copy constructor does
        /// not carry it over.
        /// </summary>
        [JsonIgnore]
        public bool SendToApp { get; set; }
    }
}
