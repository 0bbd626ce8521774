/*
 * Models a named field service group stored as JSON, whose Delete soft-deletes it: it sets
 * Deleted, moves Name into DeleteLog, stores the given timestamp, blanks Name and sets ExpiryDate
 * a fixed number of days from the current UTC time.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class FieldServiceGroup : ObservableObject
    {
        /// <summary>
        /// Include makes ID, Timestamp, Deleted and ExpiryDate always serialized, even at their
        /// default values; unlike Family or EmailTemplate, there is no ts alias that reads into
        /// Timestamp here.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public int ID { get; set; }
        private string _name = "";
        [DefaultValue("")]
        [JsonProperty("a")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }
        /// <summary>
        /// ImportID is not serialized, so it is 0 on a group loaded from JSON.
        /// </summary>
        [JsonIgnore]
        public int ImportID { get; set; }
        [JsonProperty("log")]
        public string DeleteLog { get; set; } = "";

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = Name;
            Timestamp = timestamp;
            Name = "";

            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
    }

}
