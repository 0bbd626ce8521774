/*
 * A named maintenance task category that raises PropertyChanged when its name changes. Delete sets
 * Deleted, copies the name into DeleteLog before blanking it, stores the given timestamp and sets
 * ExpiryDate to the current UTC time plus ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA days.
 */
using System;
using System.ComponentModel;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class MaintenanceTaskCategory : ObservableObject
    {
        public int ID { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = Name;
            Timestamp = timestamp;
            Name = "";
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private string _name = "";
        /// <summary>
        /// DefaultValue matches the initial "", so a serializer that skips defaults leaves an empty
        /// name out of the JSON.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string Name { get { return _name; } set { if (_name != value) { _name = value; RaisePropertyChanged("Name"); } } }
    }
}
