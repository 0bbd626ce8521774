/*
 * Models a named territory area as a change-notifying JSON record. Its Delete method converts it
 * into a deletion marker that keeps the old name in DeleteLog and expires a fixed number of days
 * later.
 */
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.Models
{
    public class TerritoryArea : ObservableObject
    {
        #region Synced

        #region Internal use / delete flags

        [JsonProperty(PropertyName = "log")] public string DeleteLog { get; set; } = "";

        /// <summary>
        /// ID has no JsonProperty attribute, so Json.NET writes it under its own name with the
        /// serializer's default settings.
        /// </summary>
        public int ID { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public long Timestamp { get; set; }
        /// Redefining the timestamp, for backwards compatibility in switching from 'ts' value to 'Timestamp'
        [JsonProperty(PropertyName = "ts")] long TimestampOLD { set { Timestamp = value; } }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// DeleteLog takes the name before Name is blanked; swapping these lines would log an empty
        /// string.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = Name;
            Timestamp = timestamp;
            Name = "";
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        #endregion

        /// <summary>
        /// Name is the only data field, and its setter notifies only when the value changes.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string Name
        {
            get => _name;

            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        } private string _name = "";

        #endregion

        #region Non-Synced



        #endregion

        #region Constructors

        public TerritoryArea() { }

        #endregion
    }
}
