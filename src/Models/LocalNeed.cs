/*
 * A local need whose title and description raise PropertyChanged on change and which Json.NET
 * writes with short property names. Delete keeps the record but empties it: Deleted is set, the
 * title moves into DeleteLog, the given timestamp is stored, title and description are blanked,
 * and ExpiryDate becomes the current UTC time plus ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA
 * days.
 */
using System;
using System.ComponentModel;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class LocalNeed : ObservableObject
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
            // Runs before Title is blanked, so DeleteLog keeps the old title.
            DeleteLog = Title;
            Timestamp = timestamp;
            Title = Description = "";
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private string _title = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string Title { get { return _title; } set { if (_title != value) { _title = value; RaisePropertyChanged("Title"); } } }

        private string _description = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string Description { get { return _description; } set { if (_description != value) { _description = value; RaisePropertyChanged("Description"); } } }
    }
}
