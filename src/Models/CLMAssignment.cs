/*
 * A Newtonsoft.Json-serialized, change-notifying record of one person's assignment to a part on a
 * date, in a school and a language group. Each stored property has a one-letter JSON key, so a
 * property can be renamed but changing a key stops saved data from being read. Setting Date
 * recomputes ExpiryDate through SetExpiryDate. Delete keeps a text log, a timestamp and an expiry
 * in place of the person.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class CLMAssignment : ObservableObject
    {
        DateTime _date;
        int _personID;
        PartTypes _partType;
        /// <summary>
        /// Starts at 1 to match the DefaultValue on School, so a School left out of the JSON as a
        /// default value reads back as 1.
        /// </summary>
        int _school = 1;
        /// <summary>
        /// -2 stands for the congregation itself rather than a language group; it matches the
        /// DefaultValue on LanguageGroupID and is left out of the delete log.
        /// </summary>
        int _languageGroupID = -2;
        bool _draft;
        bool _sendToApp;
        bool _online;

        public int ID { get; set; }

        /// <summary>
        /// Include writes Timestamp, Deleted and ExpiryDate even when they hold their default
        /// values, whatever default-value setting the serializer uses.
        /// </summary>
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
            // The log is built before PersonID is cleared, so it still names the person; a School
            // 2 assignment of person 15 logs " - School: 2 - PersonID: 15" after the date and
            // part.
            DeleteLog = Date.ToString("yyyy-MM-dd") + " - " + PartType + " - School: " + School + " - PersonID: " + PersonID + (LanguageGroupID != -2 ? " - Language Group ID: " + LanguageGroupID : "");
            Timestamp = timestamp;

            PersonID = 0;
            Draft = Online = false;

            // Counted from now in UTC, not from Date; because SetExpiryDate skips deleted records,
            // a later Date change cannot move this expiry.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        public void SetExpiryDate()
        {
            // Live records expire DATA_EXPIRY_DAYS_CLM_SCHEDULE days after their Date, with Date's
            // time of day kept.
            if (!Deleted)
            {
                ExpiryDate = Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_CLM_SCHEDULE);
            }
        }

        [JsonProperty(PropertyName = "a")]
        public DateTime Date
        {
            get { return _date; }
            set
            {
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged("Date");

                    // Runs only when the value really changes, after the notification, so
                    // ExpiryDate follows each new Date of a live record.
                    SetExpiryDate();
                }
            }
        }

        [JsonProperty(PropertyName = "b")]
        public int PersonID
        {
            get { return _personID; }
            set
            {
                if (_personID != value)
                {
                    _personID = value;
                    RaisePropertyChanged("PersonID");
                }
            }
        }

        [JsonProperty(PropertyName = "c")]
        public PartTypes PartType
        {
            get { return _partType; }
            set
            {
                if (_partType != value)
                {
                    _partType = value;
                    RaisePropertyChanged("PartType");
                }
            }
        }

        [DefaultValue(1)]
        [JsonProperty(PropertyName = "d")]
        public int School
        {
            get { return _school; }
            set
            {
                if (_school != value)
                {
                    _school = value;
                    RaisePropertyChanged("School");
                }
            }
        }

        [DefaultValue(-2)]
        [JsonProperty(PropertyName = "i")]
        public int LanguageGroupID
        {
            get { return _languageGroupID; }
            set
            {
                if (_languageGroupID != value)
                {
                    _languageGroupID = value;
                    RaisePropertyChanged("LanguageGroupID");
                }
            }
        }

        [JsonProperty(PropertyName = "e")]
        public bool Draft
        {
            get { return _draft; }
            set
            {
                if (_draft != value)
                {
                    _draft = value;
                    RaisePropertyChanged("Draft");
                }
            }
        }

        [JsonProperty(PropertyName = "f")]
        public bool Online
        {
            get { return _online; }
            set
            {
                if (_online != value)
                {
                    _online = value;
                    RaisePropertyChanged("Online");
                }
            }
        }

        // Not Saved
        [JsonIgnore]
        public bool SendToApp
        {
            get { return _sendToApp; }
            set
            {
                if (_sendToApp != value)
                {
                    _sendToApp = value;
                    RaisePropertyChanged("SendToApp");
                }
            }
        }
    }
}
