/*
 * Holds one literature request as an observable record that is stored as JSON under short
 * one-letter keys and is soft-deleted rather than removed. Each editable field raises a change
 * notification only when its value actually changes. Delete turns a live record into a tombstone:
 * it sets the flag, keeps a short text trace in DeleteLog, stores the caller's timestamp, blanks
 * the content fields and sets an expiry date counted from the current UTC time.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;

namespace JW_Scheduler.Models
{
    public class LiteratureRequest : ObservableObject
    {
        private int _id;
        public int ID
        {
            get { return _id; }
            set
            {
                // The equality check means that assigning the same value raises nothing. The
                // string passed to RaisePropertyChanged must match the property name, or bindings
                // will not see the change. Every setter below follows this pattern.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// Include makes Timestamp be written even when it is 0, overriding any serializer setting
        /// that drops default values. Deleted and ExpiryDate below use the same override.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public long Timestamp { get; set; }
        /// <summary>
        /// This is a write-only private alias: JSON that still carries the older "ts" key is loaded
        /// into Timestamp. Because it has no getter, it is never written back, so saved JSON uses
        /// only the Timestamp name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }

        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public bool Deleted { get; set; }


        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Order matters here: DeleteLog is built from Date and PersonID before PersonID is zeroed.
        /// For PersonID 42, the log is the date in yyyy-MM-dd form followed by ", PersonID: 42". ID
        /// and Date keep their values.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = $"{Date.ToString("yyyy-MM-dd")}, PersonID: {PersonID}";
            Timestamp = timestamp;

            // Chained assignment runs right to left, so Notes, then Language, then
            // LiteratureItemFreeText become "". Each raises its own notification if it changed.
            LiteratureItemFreeText = Language = Notes = "";
            LiteratureItemCategory = LiteratureItemID = PersonID = Quantity = Status = 0;
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private DateTime _date;
        /// <summary>
        /// The letters a to i are the stored keys. Renaming a C# property is harmless, but changing
        /// a letter stops existing JSON from loading into that property.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "a")]
        public DateTime Date
        {
            get { return _date; }
            set
            {
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged("Date");
                }
            }
        }

        private int _literatureItemCategory;
        [Newtonsoft.Json.JsonProperty(PropertyName = "b")]
        public int LiteratureItemCategory
        {
            get { return _literatureItemCategory; }
            set
            {
                if (_literatureItemCategory != value)
                {
                    _literatureItemCategory = value;
                    RaisePropertyChanged("LiteratureItemCategory");
                }
            }
        }

        private int _literatureItemID;
        [Newtonsoft.Json.JsonProperty(PropertyName = "c")]
        public int LiteratureItemID
        {
            get { return _literatureItemID; }
            set
            {
                if (_literatureItemID != value)
                {
                    _literatureItemID = value;
                    RaisePropertyChanged("LiteratureItemID");
                }
            }
        }

        private string _literatureItemFreeText = "";
        [Newtonsoft.Json.JsonProperty(PropertyName = "d")]
        public string LiteratureItemFreeText
        {
            get { return _literatureItemFreeText; }
            set
            {
                if (_literatureItemFreeText != value)
                {
                    _literatureItemFreeText = value;
                    RaisePropertyChanged("LiteratureItemFreeText");
                }
            }
        }

        private int _personID;
        [Newtonsoft.Json.JsonProperty(PropertyName = "e")]
        public int PersonID
        {
            get { return _personID; }
            set
            {
                if (_personID != value)
                {
                    _personID = value;
                    RaisePropertyChanged("PersonID");
                }
            }
        }

        private string _language = "";
        [Newtonsoft.Json.JsonProperty(PropertyName = "f")]
        public string Language
        {
            get { return _language; }
            set
            {
                if (_language != value)
                {
                    _language = value;
                    RaisePropertyChanged("Language");
                }
            }
        }

        private int _quantity;
        [Newtonsoft.Json.JsonProperty(PropertyName = "g")]
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged("Quantity");
                }
            }
        }

        private string _notes = "";
        [Newtonsoft.Json.JsonProperty(PropertyName = "h")]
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

        private int _status;
        [Newtonsoft.Json.JsonProperty(PropertyName = "i")]
        public int Status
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

        /// <summary>
        /// This property is not serialized, so it is lost whenever the record is saved and
        /// reloaded.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string AppImportID { get; set; }


        [Newtonsoft.Json.JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";
    }
}
