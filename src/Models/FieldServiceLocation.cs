/*
 * Models a place used for field service, with a Name, Address and Link stored as JSON under keys
 * a, b and c. Delete soft-deletes it: Deleted is set, the name is kept in DeleteLog, the given
 * timestamp is stored, all three text fields are blanked, and ExpiryDate is set a fixed number of
 * days after the current UTC time.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class FieldServiceLocation : ObservableObject
    {
        /// <summary>
        /// ID has no JsonProperty attribute and no Include setting, so it is written under its own
        /// name and follows whatever default handling the serializer applies.
        /// </summary>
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

        private string _address = "";
        [DefaultValue("")]
        [JsonProperty("b")]
        public string Address
        {
            get { return _address; }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    RaisePropertyChanged("Address");
                }
            }
        }

        private string _link = "";
        [DefaultValue("")]
        [JsonProperty("c")]
        public string Link
        {
            get { return _link; }
            set
            {
                if (_link != value)
                {
                    _link = value;
                    RaisePropertyChanged("Link");
                }
            }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }
        /// <summary>
        /// JSON carrying the timestamp under ts lands in Timestamp through this setter; with no
        /// getter, ts is never written.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }
        [JsonProperty("log")]
        public string DeleteLog { get; set; } = "";

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        public void Delete(long timestamp)
        {
            Deleted = true;
            // Copied before the text fields are blanked on the next lines, which is why this order
            // matters.
            DeleteLog = Name;
            Timestamp = timestamp;
            Name = Address = Link = "";

            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
    }

}
