/*
 * A circuit entry shared with other congregations, serialized with Newtonsoft.Json under short
 * keys, whose editable values raise change notifications. Delete keeps only a log of the name, a
 * timestamp and an expiry, and resets the other values to their defaults.
 */
using System;
using System.ComponentModel;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class Circuit : ObservableObject
    {
        /// <summary>
        /// Empty string rather than null by default, and the DefaultValue matches, so an empty ID
        /// counts as the default value to the serializer.
        /// </summary>
        [DefaultValue("")]
        public string ID { get; set; } = "";

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        /// <summary>
        /// Stays at its default until Delete sets it; HasDataExpired reads that default,
        /// DateTime.MinValue, as no expiry.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        public void Delete(long timestamp)
        {
            Deleted = true;
            // The name is copied into the log before it is cleared, as the only trace of what was
            // deleted.
            DeleteLog = Name;
            Timestamp = timestamp;
            Name = "";
            Disabled = false;
            // Back to NotRequested, the value the field starts with and its DefaultValue names.
            Status = CircuitSharedCongregationStatuses.NotRequested;
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private string _name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string Name { get { return _name; } set { if (_name != value) { _name = value; RaisePropertyChanged("Name"); } } }

        private bool _disabled;
        [JsonProperty(PropertyName = "b")]
        public bool Disabled { get { return _disabled; } set { if (_disabled != value) { _disabled = value; RaisePropertyChanged("Disabled"); } } }

        private CircuitSharedTypes _type;
        [JsonProperty(PropertyName = "d")]
        public CircuitSharedTypes Type { get { return _type; } set { if (_type != value) { _type = value; RaisePropertyChanged("Type"); } } }

        private CircuitSharedCongregationStatuses _status = CircuitSharedCongregationStatuses.NotRequested;
        [JsonProperty(PropertyName = "c"), DefaultValue(CircuitSharedCongregationStatuses.NotRequested)]
        public CircuitSharedCongregationStatuses Status { get { return _status; } set { if (_status != value) { _status = value; RaisePropertyChanged("Status"); } } }
    }
}
