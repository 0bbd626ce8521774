/*
 * Models a family group, with a FamilyHeadID, a Name and a FamilyType that starts at 2, saved as
 * JSON under one-letter keys. Delete keeps the record as a tombstone: it marks it Deleted, moves
 * the name into DeleteLog, stores the given timestamp, clears Name and FamilyHeadID, and sets
 * ExpiryDate a fixed number of days after the current UTC time.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class Family : ObservableObject
    {
        public int ID { get; set; }
        private int _familyHeadID;
        [JsonProperty("a")]
        public int FamilyHeadID
        {
            get { return _familyHeadID; }
            set
            {
                if (_familyHeadID != value)
                {
                    _familyHeadID = value;
                    RaisePropertyChanged("FamilyHeadID");
                }
            }
        }


        private string _name = "";
        [DefaultValue("")]
        [JsonProperty("b")]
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

        /// <summary>
        /// The field value and DefaultValue(2) must stay equal, since one is what a new object
        /// holds and the other is what the serializer treats as the default.
        /// </summary>
        private int _familyType = 2;
        [DefaultValue(2)]
        [JsonProperty("c")]
        public int FamilyType
        {
            get { return _familyType; }
            set
            {
                if (_familyType != value)
                {
                    _familyType = value;
                    RaisePropertyChanged("FamilyType");
                }
            }
        }


        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }
        /// <summary>
        /// Write-only: JSON with a ts key fills Timestamp, but ts is never written.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }
        /// <summary>
        /// Not serialized, so a family loaded from JSON has ImportID 0.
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
            // Copied before Name is cleared below, or the log would be empty.
            DeleteLog = Name;
            Timestamp = timestamp;
            // Only Name and FamilyHeadID are cleared; FamilyType keeps its value on the tombstone.
            Name = "";
            FamilyHeadID = 0;

            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
    }

}
