/*
 * Records a period in which a person is away, as a change-notifying object serialized to JSON
 * under short property names. Setting ToDate recomputes ExpiryDate from the end of the period, but
 * only while the record is not deleted. Delete keeps the record as a tombstone: it logs what it
 * held, clears its content, stamps the given timestamp and sets a retention expiry counted from
 * now.
 */
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace JW_Scheduler.Models
{
    public class AwayPeriod : ObservableObject
    {
        public int ID { get; set; }

        /// <summary>
        /// Written even when it holds the default value, so a zero timestamp or a false Deleted
        /// flag still appears in the JSON.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }
        public void Delete(long timestamp)
        {
            // Deleted is set first so that clearing ToDate below skips SetExpiryDate, leaving the
            // deletion expiry assigned at the end as the only one in force.
            Deleted = true;
            // The log must be built before PersonID and the dates are cleared, or it would record
            // only blanks.
            DeleteLog = $"PersonID: {PersonID} | {FromDate:yyyy-MM-dd} - {ToDate:yyyy-MM-dd}";//Log

            Timestamp = timestamp;

            PersonID = "";
            FromDate = ToDate = DateTime.MinValue;


            ExpiryDate = DateTime.UtcNow.AddDays(UI_Objects.ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        public void SetExpiryDate()
        {
            if (!Deleted)
            {
                ExpiryDate = ToDate.AddDays(UI_Objects.ProgramConstants.DATA_EXPIRY_DAYS_AWAY_PERIOD);
            }
        }

        [JsonProperty(PropertyName = "a")]
        public string PersonID { get; set; }

        private DateTime _fromDate = DateTime.MinValue;
        [JsonProperty(PropertyName = "b")]
        public DateTime FromDate
        {
            get => _fromDate;
            set
            {
                if (_fromDate != value)
                {
                    _fromDate = value;
                    RaisePropertyChanged(nameof(FromDate));
                }
            }
        }

        private DateTime _toDate = DateTime.MinValue;
        [JsonProperty(PropertyName = "c")]
        public DateTime ToDate
        {
            get => _toDate;
            set
            {
                if (_toDate != value)
                {
                    _toDate = value;
                    RaisePropertyChanged(nameof(ToDate));

                    // Any real change of the end date moves the expiry with it, to ToDate plus
                    // DATA_EXPIRY_DAYS_AWAY_PERIOD days.
                    SetExpiryDate();
                }
            }
        }

        [JsonIgnore]
        public string AppImportID { get; set; }

        [JsonIgnore]
        public bool ApplyToAllFamilyMembers { get; set; }

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";
    }
}
