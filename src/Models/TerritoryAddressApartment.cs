/*
 * Holds one apartment or unit within a territory address as a change-notifying model, stored and
 * exchanged as JSON under short fixed keys. Each editable property raises a change notification
 * only when its value actually changes. Some setters also notify computed properties or adjust a
 * related value, as Status does for NotHomeAttempt. Delete turns a live record into a deletion
 * marker in place: it flags it, writes a readable log line, stamps the caller's timestamp, blanks
 * the data fields and sets a UTC expiry. Members marked JsonIgnore, such as the selection flag,
 * the computed status flags and the import fields, are never read from or written to JSON.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using MicroMvvm;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.Models
{
    public class TerritoryAddressApartment : ObservableObject
    {
        #region Un-Synced

        /// <summary>
        /// Selection state is excluded from JSON, so it lives only on this instance and is false
        /// after every load or copy.
        /// </summary>
        [JsonIgnore] public bool IsSelected
        {
            get => _isSelected;

            set
            {
                // Comparing first means that assigning the same value raises no notification;
                // every notifying setter in this class uses the same guard.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        } private bool _isSelected = false;

        #endregion

        #region Synced

        #region Internal use / delete flags

        /// <summary>
        /// Serialized under the key "log"; Delete fills it with a summary of the record's
        /// identifying values before blanking them.
        /// </summary>
        [JsonProperty(PropertyName = "log")] public string DeleteLog { get; set; } = "";

        /// <summary>
        /// DefaultValueHandling.Include makes the ID, Timestamp, Deleted and ExpiryDate keys appear
        /// in JSON even when they hold 0, false or DateTime.MinValue, whatever the serializer-wide
        /// default handling is.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public int ID { get; set; }

        /// <summary>
        /// Delete sets this to the caller's value. JSON that still uses the older "ts" key reaches
        /// it through the setter-only property below, which has no getter, so that key is read but
        /// never written.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public long Timestamp { get; set; }
        // Redefining the timestamp, for backwards compatibility in switching from 'ts' value to 'Timestamp'
        [JsonProperty(PropertyName = "ts")] long TimestampOLD { set { Timestamp = value; } }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public DateTime ExpiryDate { get; set; }

        #endregion

        /// <summary>
        /// The JSON keys are single letters unrelated to the property names, so a property can be
        /// renamed freely, but changing a PropertyName would stop existing JSON from loading into
        /// that property.
        /// </summary>
        [JsonProperty(PropertyName = "e")] public int TerritoryID
        {
            get => _territoryID;

            set
            {
                if (_territoryID != value)
                {
                    _territoryID = value;
                    RaisePropertyChanged(() => TerritoryID);
                }
            }
        } private int _territoryID;

        [JsonProperty(PropertyName = "a")] public int TerritoryAddressID
        {
            get => _territoryAddressID;

            set
            {
                if (_territoryAddressID != value)
                {
                    _territoryAddressID = value;
                    RaisePropertyChanged(() => TerritoryAddressID);
                }
            }
        } private int _territoryAddressID;

        /// <summary>
        /// DefaultValue("") matches the field initializer, which tells Json.NET that an empty
        /// string is this property's default whenever a default-value handling that omits or
        /// populates defaults is in effect.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string Number
        {
            get => _number;

            set
            {
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged(() => Number);
                }
            }
        } private string _number = "";

        /// <summary>
        /// Status is a numeric code: IsNotAtHome tests for 2 and IsDNCOrCustomStatus tests for 3,
        /// 5, 6 and 7, and other codes get no special handling here.
        /// </summary>
        [JsonProperty(PropertyName = "c")] public int Status
        {
            get => _status;

            set
            {
                if (_status != value)
                {
                    _status = value;
                    // The two computed flags below derive from Status and have no setters, so
                    // their notifications must be raised here or bound views would keep showing
                    // the old flags.
                    RaisePropertyChanged(() => Status);
                    RaisePropertyChanged(() => IsNotAtHome);
                    RaisePropertyChanged(() => IsDNCOrCustomStatus);

                    // Set NH attempts to 1, if status is set to 'NAH' and it doesn't have a saved attempt
                    if (value == 2 && NotHomeAttempt == 0)
                    {
                        // Example: if Status goes from 0 to 2 while NotHomeAttempt is 0,
                        // NotHomeAttempt becomes 1. If it were already 3 it would stay 3, and
                        // moving Status away from 2 never resets it.
                        NotHomeAttempt = 1;
                    }
                }
            }
        }
        private int _status;

        [JsonIgnore] public bool IsNotAtHome { get => Status == 2; }

        [JsonIgnore]
        public bool IsDNCOrCustomStatus
        {
            get => Status == 3 || Status == 5 || Status == 6 || Status == 7;
        }

        /// <summary>
        /// Besides direct assignment, this count is set by the Status rule above, by the copy
        /// constructor and by Delete, which sets it to 0.
        /// </summary>
        [JsonProperty(PropertyName = "d")] public int NotHomeAttempt
        {
            get => _notHomeAttempt;

            set
            {
                if (_notHomeAttempt != value)
                {
                    _notHomeAttempt = value;
                    RaisePropertyChanged(() => NotHomeAttempt);
                }
            }
        }
        private int _notHomeAttempt;

        [JsonProperty(PropertyName = "f")] public int PersonID
        {
            get => _personID;

            set
            {
                if (_personID != value)
                {
                    _personID = value;
                    RaisePropertyChanged(() => PersonID);
                }
            }
        } private int _personID;

        /// <summary>
        /// Date1 to Date5 are plain stored dates under keys g, h, i, o and p; this class gives them
        /// no meaning beyond copying, clearing and change notification.
        /// </summary>
        [JsonProperty(PropertyName = "g")] public DateTime Date1
        {
            get => _date1;

            set
            {
                if (_date1 != value)
                {
                    _date1 = value;
                    RaisePropertyChanged(() => Date1);
                }
            }
        }
        DateTime _date1;

        [JsonProperty(PropertyName = "h")] public DateTime Date2
        {
            get => _date2;

            set
            {
                if (_date2 != value)
                {
                    _date2 = value;
                    RaisePropertyChanged(() => Date2);
                }
            }
        }
        DateTime _date2;

        [JsonProperty(PropertyName = "i")] public DateTime Date3
        {
            get => _date3;

            set
            {
                if (_date3 != value)
                {
                    _date3 = value;
                    RaisePropertyChanged(() => Date3);
                }
            }
        }
        DateTime _date3;

        [JsonProperty(PropertyName = "o")] public DateTime Date4
        {
            get => _date4;

            set
            {
                if (_date4 != value)
                {
                    _date4 = value;
                    RaisePropertyChanged(() => Date4);
                }
            }
        }
        DateTime _date4;

        [JsonProperty(PropertyName = "p")] public DateTime Date5
        {
            get => _date5;

            set
            {
                if (_date5 != value)
                {
                    _date5 = value;
                    RaisePropertyChanged(() => Date5);
                }
            }
        }
        DateTime _date5;

        [DefaultValue("")]
        [JsonProperty(PropertyName = "l")]
        public string Name
        {
            get => _name;

            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        } private string _name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "m")]
        public string Phone
        {
            get => _phone;

            set
            {
                if (_phone != value)
                {
                    _phone = value;
                    RaisePropertyChanged(() => Phone);
                }
            }
        } private string _phone = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "j")]
        public string Notes
        {

            get => _notes;

            set
            {
                if (_notes != value)
                {
                    _notes = value;
                    RaisePropertyChanged(() => Notes);
                }
            }
        } private string _notes = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "k")]
        public string NotesFromPublisher
        {
            get => _notesFromPublisher;

            set
            {
                if (_notesFromPublisher != value)
                {
                    _notesFromPublisher = value;
                    RaisePropertyChanged(() => NotesFromPublisher);
                    RaisePropertyChanged(() => HasNotesFromPublisher);
                }
            }
        } private string _notesFromPublisher = "";

        [JsonProperty(PropertyName = "n")] public int LanguageID
        {
            get => _languageID;

            set
            {
                if (_languageID != value)
                {
                    _languageID = value;
                    RaisePropertyChanged(() => LanguageID);
                }
            }
        } private int _languageID;

        #endregion

        #region Non-Synced

        /// <summary>
        /// Computed, not stored: true only when NotesFromPublisher has a non-whitespace character.
        /// It has no setter, so the NotesFromPublisher setter refreshes it.
        /// </summary>
        [JsonIgnore] public bool HasNotesFromPublisher => !string.IsNullOrWhiteSpace(NotesFromPublisher);

        /// <summary>
        /// Use this ID only for import
        /// </summary>
        [JsonIgnore] public string AppImportID { get; set; }

        /// <summary>
        /// Only used for when importing from app, so that no values will be written back to app after that
        /// </summary>
        [JsonIgnore] public bool UpdatingFromApp { get; set; }

        ///<summary>Show in PRILARIX Mobile</summary>
        [JsonIgnore] public bool SendToApp { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every field at its initializer: strings empty, numbers 0, dates
        /// DateTime.MinValue. Because the copy constructor is also declared, removing this one
        /// would leave the class with no parameterless constructor.
        /// </summary>
        public TerritoryAddressApartment()
        {
        }

        /// <summary>
        /// Copies the synced data fields through their setters, so each assignment can raise
        /// notifications. ID is copied, but Timestamp, Deleted, ExpiryDate, DeleteLog, IsSelected
        /// and the import fields are not and keep their defaults.
        /// </summary>
        public TerritoryAddressApartment(TerritoryAddressApartment unit)
        {
            ID = unit.ID;
            TerritoryID = unit.TerritoryID;
            TerritoryAddressID = unit.TerritoryAddressID;
            Number = unit.Number;
            // Status is copied before NotHomeAttempt, so the Status rule cannot leave the copy
            // different. With a source holding Status 2 and NotHomeAttempt 0, the Status setter
            // first bumps the count to 1, and the next line sets it back to 0.
            Status = unit.Status;
            NotHomeAttempt = unit.NotHomeAttempt;
            PersonID = unit.PersonID;
            Date1 = unit.Date1;
            Date2 = unit.Date2;
            Date3 = unit.Date3;
            Date4 = unit.Date4;
            Date5 = unit.Date5;
            Name = unit.Name;
            Phone = unit.Phone;
            Notes = unit.Notes;
            LanguageID = unit.LanguageID;
            NotesFromPublisher = unit.NotesFromPublisher;
        }

        #endregion

        /// <summary>
        /// Converts the record into a deletion marker in place; ID is left unchanged and the caller
        /// supplies the timestamp.
        /// </summary>
        public void Delete(long timestamp)
        {
            // Save data that will be used as deleted data later
            Deleted = true;
            // Built before the fields are cleared because it reads them. For example, TerritoryID
            // 4, TerritoryAddressID 12 and Number "3B" give "Territory ID: 4, Address ID: 12,
            // Apartment: 3B".
            DeleteLog = $"Territory ID: {TerritoryID}, Address ID: {TerritoryAddressID}, Apartment: {Number}";
            Timestamp = timestamp;

            // Delete data that's saved
            NotHomeAttempt
                = PersonID
                = Status
                = TerritoryAddressID
                = TerritoryID
                = 0;

            // Like the numeric chain above, each chained assignment stores the same right-hand
            // value in every property. Setting Status to 0 there does not trigger the not-at-home
            // rule, so NotHomeAttempt stays 0.
            Number
                = Name
                = Phone
                = Notes
                = NotesFromPublisher
                = "";

            // DateTime.MinValue is the value a fresh instance holds, so cleared dates look unset.
            Date1 =
                Date2 =
                Date3 = DateTime.MinValue;

            // The expiry is a fixed number of days, taken from a program constant, after the
            // current UTC time, not after the supplied timestamp.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
    }
}
