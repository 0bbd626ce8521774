/*
 * Records a span when a person is away, with change notification for bound UI and short JSON names
 * for storage. Setting ToDate refreshes ExpiryDate. Delete turns the record into a tombstone that
 * keeps a text log and timestamp, clears the dates and person, and sets a later expiry.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;

namespace JW_Scheduler.Models
{
    public class UnavailablePeriod:ObservableObject
    {
        private DateTime _fromDate;
        private DateTime _toDate;

        public int ID { get; set; }

        [JsonProperty(PropertyName = "a")]
        public string PersonID { get; set; }

        [JsonProperty(PropertyName = "b")]
        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                if (_fromDate != value)
                {
                    _fromDate = value;
                    RaisePropertyChanged(nameof(FromDate));
                }
            }
        }

        [JsonProperty(PropertyName = "c")]
        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                if (_toDate != value)
                {
                    _toDate = value;
                    RaisePropertyChanged(nameof(ToDate));
                    // Keeps ExpiryDate tied to the end date; because of the equality check above,
                    // an unchanged ToDate skips this.
                    SetExpiryDate();
                }
            }
        }

        [JsonIgnore]
        public string AppImportID { get; set; }

        [JsonIgnore]
        public bool ApplyToAllFamilyMembers { get; set; }

        /// <summary>
        /// Written to JSON even at its default value, as Deleted and ExpiryDate are below.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        public void Delete(long timestamp)
        {
            Deleted = true;
            // The log is built before the fields are cleared, so it keeps the old person and
            // dates.
            DeleteLog = $"PersonID: {PersonID} | {FromDate:yyyy-MM-dd} - {ToDate:yyyy-MM-dd}";
            Timestamp = timestamp;
            // Deleted is already true, so setting ToDate here cannot let SetExpiryDate replace the
            // deletion expiry.
            FromDate = ToDate = DateTime.MinValue;
            PersonID = "";
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        public void SetExpiryDate()
        {
            if (!Deleted)
            {
                ExpiryDate = ToDate.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_AWAY_PERIOD);
            }
        }
    }
}
