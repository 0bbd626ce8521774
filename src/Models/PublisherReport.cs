/*
 * Represents one person's monthly field report as an observable object, serialized with Json.NET
 * under one-letter property names and bound to the UI through change notifications. Its ID is
 * derived from the month of Date and from PersonID, so the setters for those two properties also
 * announce ID. Delete turns a report into a tombstone instead of removing it: it flags the report,
 * writes a log line, stamps a caller-supplied timestamp, clears every figure and sets an expiry
 * date. The SetLateTickedDate command keeps LateTickedDate in step with the Late flag.
 */
using MicroMvvm;
using System;
using System.ComponentModel;
using System.Windows.Input;
using JW_Scheduler.UI_Objects;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class PublisherReport : ObservableObject
    {
        /// <summary>
        /// Only the year and month of Date are used, so reports for one person on different days of
        /// the same month share an ID; for PersonID 42 and a Date in month 07, the result is the
        /// four-digit year followed by "07-42".
        /// </summary>
        public string ID => this.Date.ToString("yyyyMM") + "-" + this.PersonID.ToString();

        /// <summary>
        /// Include makes Json.NET write the value even when it equals its default of 0, regardless
        /// of serializer settings that would omit defaults.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; } = false;

        /// <summary>
        /// The attribute on this private backing field makes Json.NET serialize the field itself,
        /// which it would otherwise skip.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        private DateTime _expiryDate;
        public DateTime ExpiryDate
        {
            get { return this._expiryDate; }
            set
            {
                if (this._expiryDate != value)
                {
                    this._expiryDate = value;
                    this.RaisePropertyChanged(nameof(ExpiryDate));
                }
            }
        }

        /// <summary>
        /// Soft delete: the object is flagged, not removed. Each assignment goes through a
        /// notifying setter, so bound views refresh. ExpiryDate is UTC now plus the configured
        /// number of days for deleted data.
        /// </summary>
        public void Delete(long timestamp)
        {
            this.Deleted = true;
            this.DeleteLog = "PersonID: " + this.PersonID + " - " + this.Date.ToString("MMM yyyy");
            this.Timestamp = timestamp;
            // The chained assignment sets all three flags to false; the numeric fields below
            // become null, the same state as never entered.
            this.Late = this.AP = this.SharedInMinistry = false;
            this.Hours = this.Credit = this.BibleStudies = null;
            this.Placements = this.VideoShowings = this.ReturnVisits = null;
            this.Remarks = "";
            this.LateTickedDate = DateTime.MinValue;
            this.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private int _personID;
        /// <summary>
        /// These one-letter names are the keys in the stored JSON; renaming one stops existing JSON
        /// from mapping onto its property.
        /// </summary>
        [JsonProperty(PropertyName = "a")]
        public int PersonID
        {
            get { return this._personID; }
            set
            {
                // Comparing first means that assigning the current value raises no PropertyChanged
                // events.
                if (this._personID != value)
                {
                    this._personID = value;
                    this.RaisePropertyChanged(nameof(PersonID));
                    // ID is computed from PersonID, so its change must be announced here or
                    // bindings to ID would keep showing the old key.
                    this.RaisePropertyChanged(nameof(ID));
                }
            }
        }

        private DateTime _date;
        [JsonProperty(PropertyName = "c")]
        public DateTime Date
        {
            get { return this._date; }
            set
            {
                if (this._date != value)
                {
                    this._date = value;
                    this.RaisePropertyChanged(nameof(Date));
                    // DateShort and ID both read Date, so both are announced again here.
                    this.RaisePropertyChanged(nameof(DateShort));
                    this.RaisePropertyChanged(nameof(ID));
                }
            }
        }

        [JsonIgnore]
        public string DateShort => this.Date.ToString("yyyy-MM-dd");

        private bool _sharedInMinistry;
        [JsonProperty(PropertyName = "n")]
        public bool SharedInMinistry
        {
            get { return this._sharedInMinistry; }
            set
            {
                if (this._sharedInMinistry != value)
                {
                    this._sharedInMinistry = value;
                    this.RaisePropertyChanged(nameof(SharedInMinistry));
                }
            }
        }

        /// <summary>
        /// Nullable so that null (not entered) stays distinct from an entered 0.
        /// </summary>
        private int? _placements;
        [JsonProperty(PropertyName = "d")]
        public int? Placements
        {
            get { return this._placements; }
            set
            {
                if (this._placements != value)
                {
                    this._placements = value;
                    this.RaisePropertyChanged(nameof(Placements));
                }
            }
        }

        private int? _videoShowings;
        [JsonProperty(PropertyName = "e")]
        public int? VideoShowings
        {
            get { return this._videoShowings; }
            set
            {
                if (this._videoShowings != value)
                {
                    this._videoShowings = value;
                    this.RaisePropertyChanged(nameof(VideoShowings));
                }
            }
        }

        /// <summary>
        /// Float allows fractional hours such as 1.5.
        /// </summary>
        private float? _hours;
        [JsonProperty(PropertyName = "f")]
        public float? Hours
        {
            get { return this._hours; }
            set
            {
                if (this._hours != value)
                {
                    this._hours = value;
                    this.RaisePropertyChanged(nameof(Hours));
                }
            }
        }

        private int? _returnVisits;
        [JsonProperty(PropertyName = "g")]
        public int? ReturnVisits
        {
            get { return this._returnVisits; }
            set
            {
                if (this._returnVisits != value)
                {
                    this._returnVisits = value;
                    this.RaisePropertyChanged(nameof(ReturnVisits));
                }
            }
        }

        private int? _bibleStudies;
        [JsonProperty(PropertyName = "h")]
        public int? BibleStudies
        {
            get { return this._bibleStudies; }
            set
            {
                if (this._bibleStudies != value)
                {
                    this._bibleStudies = value;
                    this.RaisePropertyChanged(nameof(BibleStudies));
                }
            }
        }

        private int? _credit;
        [JsonProperty(PropertyName = "i")]
        public int? Credit
        {
            get { return this._credit; }
            set
            {
                if (this._credit != value)
                {
                    this._credit = value;
                    this.RaisePropertyChanged(nameof(Credit));
                }
            }
        }

        private bool _AP;
        [JsonProperty(PropertyName = "j")]
        public bool AP
        {
            get { return this._AP; }
            set
            {
                if (this._AP != value)
                {
                    this._AP = value;
                    this.RaisePropertyChanged(nameof(AP));
                }
            }
        }

        private bool _late;
        [JsonProperty(PropertyName = "k")]
        public bool Late
        {
            get { return this._late; }
            set
            {
                if (this._late != value)
                {
                    this._late = value;
                    this.RaisePropertyChanged(nameof(Late));
                }
            }
        }

        private DateTime? _lateTickedDate;
        [JsonProperty(PropertyName = "l")]
        public DateTime? LateTickedDate
        {
            get { return this._lateTickedDate; }
            set
            {
                if (this._lateTickedDate != value)
                {
                    this._lateTickedDate = value;
                    this.RaisePropertyChanged(nameof(LateTickedDate));
                }
            }
        }

        private string _remarks = "";
        /// <summary>
        /// Matches the field initializer, so serializers that honour DefaultValueAttribute treat an
        /// empty string as the default.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "m")]
        public string Remarks
        {
            get { return this._remarks; }
            set
            {
                if (this._remarks != value)
                {
                    this._remarks = value;
                    this.RaisePropertyChanged(nameof(Remarks));
                }
            }
        }

        private bool _isSelected;
        /// <summary>
        /// Selection state is UI-only and is left out of the JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get {
                return this._isSelected;
            }
            set
            {
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    this.RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        [JsonIgnore]
        public ICommand SetLateTickedDate
        {
            // Each read of this property builds a new RelayCommand wrapping
            // SetLateTickedDateExecute.
            get { return new RelayCommand(SetLateTickedDateExecute); }
        }

        /// <summary>
        /// Reads Late when the command runs: true stamps the local current time, and false clears
        /// the stamp to null.
        /// </summary>
        public void SetLateTickedDateExecute()
        {
            if (this.Late)
                this.LateTickedDate = DateTime.Now;
            else
                this.LateTickedDate = null;
        }

        /// <summary>
        /// An auto-property with no change notification, left out of the JSON, so it exists only in
        /// memory.
        /// </summary>
        [JsonIgnore]
        public string AppImportID { get; set; }
    }
}
