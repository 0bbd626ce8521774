/*
 * Stores a named territory campaign with start and end dates and an active flag as a
 * change-notifying JSON record, and turns it into an expiring deletion marker through Delete.
 */
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.Models
{
    public class TerritoryCampaign : ObservableObject
    {

        #region Synced

        #region Internal use / delete flags

        [JsonProperty(PropertyName = "log")] public string DeleteLog { get; set; } = "";

        /// <summary>
        /// ID carries no JsonProperty attribute, so it is serialized under its own name with the
        /// serializer's default handling, unlike Timestamp, Deleted and ExpiryDate.
        /// </summary>
        public int ID { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public long Timestamp { get; set; }
        // Redefining the timestamp, for backwards compatibility in switching from 'ts' value to 'Timestamp'
        [JsonProperty(PropertyName = "ts")] long TimestampOLD { set { Timestamp = value; } }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// Name is copied into DeleteLog before it is blanked, and the timestamp comes from the
        /// caller.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = Name;
            Timestamp = timestamp;
            Name = "";
            // Evaluated right to left: StartDate is set to DateTime.MinValue and the same value is
            // then assigned to EndDate, each raising its own notification if it changed.
            EndDate = StartDate = DateTime.MinValue;
            // The expiry is a fixed number of days after the current UTC time.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        #endregion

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

        /// <summary>
        /// StartDate and EndDate default to DateTime.MinValue, the same value Delete writes back.
        /// </summary>
        [JsonProperty(PropertyName = "b")] public DateTime StartDate
        {
            get => _startDate;

            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    RaisePropertyChanged(() => StartDate);
                }
            }
        }
        private DateTime _startDate;

        [JsonProperty(PropertyName = "c")] public DateTime EndDate
        {
            get => _endDate;

            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    RaisePropertyChanged(() => EndDate);
                }
            }
        }
        private DateTime _endDate;

        /// <summary>
        /// The active flag is stored on its own; nothing in this class derives it from StartDate or
        /// EndDate.
        /// </summary>
        [JsonProperty(PropertyName = "d")] public bool Active
        {
            get => _active;

            set
            {
                if (_active != value)
                {
                    _active = value;
                    RaisePropertyChanged(() => Active);
                }
            }
        } private bool _active;

        #endregion


        #region Constructors

        public TerritoryCampaign() { }

        #endregion
    }
}
