/*
 * Stores one reusable email template, a Name, Subject and Message tied to a CategoryID and LinkID,
 * for JSON storage under one-letter keys. Delete turns it into a tombstone: it marks it Deleted,
 * keeps the name in DeleteLog, stores the given timestamp, blanks the text, zeroes both IDs, and
 * sets ExpiryDate a fixed number of days past the current UTC time. A timestamp stored under the
 * key ts is also read into Timestamp through a write-only private property.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class EmailTemplate : ObservableObject
    {
        /// <summary>
        /// ID has no JsonProperty attribute, so it is written under its own name, and as an
        /// auto-property it raises no change notification.
        /// </summary>
        public int ID { get; set; }
        private int _categoryID;
        /// <summary>
        /// The one-letter keys are the stored names; changing one means JSON saved with the old key
        /// no longer fills this property on load.
        /// </summary>
        [JsonProperty("f")]
        public int CategoryID
        {
            get { return _categoryID; }
            set
            {
                if (_categoryID != value)
                {
                    _categoryID = value;
                    RaisePropertyChanged("CategoryID");
                }
            }
        }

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

        [DefaultValue("")]
        [JsonProperty("b")]
        public string Subject
        {
            get { return _subject; }
            set
            {
                if (_subject != value)
                {
                    _subject = value;
                    RaisePropertyChanged("Subject");
                }
            }
        }
        
        [DefaultValue("")]
        [JsonProperty("c")]
        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }

        private bool _custom;
        [JsonProperty("d")]
        public bool Custom
        {
            get { return _custom; }
            set
            {
                if (_custom != value)
                {
                    _custom = value;
                    RaisePropertyChanged("Custom");
                }
            }
        }

        private int _linkID;
        [JsonProperty("e")]
        public int LinkID
        {
            get { return _linkID; }
            set
            {
                if (_linkID != value)
                {
                    _linkID = value;
                    RaisePropertyChanged("LinkID");
                }
            }
        }

        [JsonProperty("log")]
        public string DeleteLog { get; set; } = "";



        /// <summary>
        /// Include makes Timestamp, Deleted and ExpiryDate always written, even at 0, false or the
        /// default date, whatever default handling the serializer otherwise applies.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }
        /// <summary>
        /// Has only a setter, so the serializer can read a ts key into Timestamp but never writes
        /// ts back out.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        private string _name = "";
        private string _subject = "";
        private string _message = "";

        public void Delete(long timestamp)
        {
            Deleted = true;
            // Must be copied before the blanking below, or the log would record an empty name.
            DeleteLog = Name;
            Timestamp = timestamp;
            Name = Subject = Message = "";
            CategoryID = LinkID = 0;

            // The expiry is counted from the current UTC time, not from the passed timestamp.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
    }

}
