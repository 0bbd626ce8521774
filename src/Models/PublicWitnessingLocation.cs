/*
 * Observable model of a public witnessing location and its shifts, written to JSON by Json.NET
 * under one-letter property names to keep the payload small. Each settable data property raises
 * PropertyChanged only when the new value differs from the old, so bound views refresh on real
 * changes. Delete turns a live location into a tombstone: the data is wiped, the Deleted flag and
 * timestamp are set, and a short readable trace and an expiry date are kept.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class PublicWitnessingLocation : ObservableObject
    {
        public int ID { get; set; }

        /// <summary>
        /// DefaultValueHandling.Include overrides any serializer setting that skips default values,
        /// so a zero Timestamp, a false Deleted and a default ExpiryDate are still written out.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        /// <summary>
        /// The order matters: DeleteLog is built from LocationID and CartNumber before they are
        /// cleared. For example, LocationID 5 with CartNumber "A" gives "Location ID: 5 (A)", and a
        /// blank cart number gives just "Location ID: 5".
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = "Location ID: " + LocationID + (string.IsNullOrWhiteSpace(CartNumber) ? "" : " (" + CartNumber + ")");
            Timestamp = timestamp;
            LocationID = 0;
            CartNumber = Notes = "";
            AvailableFrom = AvailableTo = DateTime.MinValue;
            // New instances replace the list and the collection, so the reference checks in the
            // setters see a change and raise PropertyChanged.
            DisabledDates = new List<DateTime>();
            PublicWitnessingShifts = new ObservableCollection<PublicWitnessingShift>();
            // The expiry counts from UTC now, not from the timestamp passed in.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private int _locationID;
        [JsonProperty(PropertyName = "a")]
        public int LocationID { get { return _locationID; } set { if (_locationID != value) { _locationID = value; RaisePropertyChanged("LocationID"); } } }

        private string _cartNumber = "";
        /// <summary>
        /// [DefaultValue("")] tells Json.NET that "" is this property's default, so under settings
        /// that skip defaults an empty cart number is left out of the JSON.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string CartNumber { get { return _cartNumber; } set { if (_cartNumber != value) { _cartNumber = value; RaisePropertyChanged("CartNumber"); } } }

        private DateTime _availableFrom;
        [JsonProperty(PropertyName = "c")]
        public DateTime AvailableFrom { get { return _availableFrom; } set { if (_availableFrom != value) { _availableFrom = value; RaisePropertyChanged("AvailableFrom"); } } }

        private DateTime _availableTo;
        [JsonProperty(PropertyName = "d")]
        public DateTime AvailableTo { get { return _availableTo; } set { if (_availableTo != value) { _availableTo = value; RaisePropertyChanged("AvailableTo"); } } }

        private string _notes = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "e")]
        public string Notes { get { return _notes; } set { if (_notes != value) { _notes = value; RaisePropertyChanged("Notes"); } } }

        private List<DateTime> _disabledDates = new List<DateTime>();
        /// <summary>
        /// The setter compares references only, so adding or removing dates in the existing list
        /// raises no PropertyChanged.
        /// </summary>
        [JsonProperty(PropertyName = "f")]
        public List<DateTime> DisabledDates { get { return _disabledDates; } set { if (_disabledDates != value) { _disabledDates = value; RaisePropertyChanged("DisabledDates"); } } }

        private ObservableCollection<PublicWitnessingShift> _publicWitnessingShifts = new ObservableCollection<PublicWitnessingShift>();
        [JsonProperty(PropertyName = "g")]
        public ObservableCollection<PublicWitnessingShift> PublicWitnessingShifts { get { return _publicWitnessingShifts; } set { if (_publicWitnessingShifts != value) { _publicWitnessingShifts = value; RaisePropertyChanged("PublicWitnessingShifts"); } } }
    }
}
