/*
 * Observable model of one recurring weekly shift at a witnessing location, serialized by Json.NET
 * under short property names. Start and end are nullable times, and null values are left out of
 * the JSON. The string properties at the end are display forms that stay null, and so absent from
 * the JSON, unless the caller fills them.
 */
using System;
using System.ComponentModel;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class PublicWitnessingShift : ObservableObject
    {
        [JsonProperty(PropertyName = "ID")]
        public int ID { get; set; }

        private int _publicWitnessingLocationID;
        /// <summary>
        /// Links the shift to its location; written to JSON as "lID".
        /// </summary>
        [JsonProperty(PropertyName = "lID")]
        public int PublicWitnessingLocationID { get { return _publicWitnessingLocationID; } set { if (_publicWitnessingLocationID != value) { _publicWitnessingLocationID = value; RaisePropertyChanged("PublicWitnessingLocationID"); } } }

        /// <summary>
        /// 0 (Sunday) to 6 (Saturday) as System.DayOfWeek; the schedule sent to the app uses 7 for Sunday.
        /// </summary>
        private int _dayOfWeek;
        [JsonProperty(PropertyName = "d")]
        public int DayOfWeek { get { return _dayOfWeek; } set { if (_dayOfWeek != value) { _dayOfWeek = value; RaisePropertyChanged("DayOfWeek"); } } }

        private DateTime? _startTime;
        /// <summary>
        /// NullValueHandling.Ignore leaves the "s" key out of the JSON entirely when no start time
        /// is set.
        /// </summary>
        [JsonProperty(PropertyName = "s", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? StartTime { get { return _startTime; } set { if (_startTime != value) { _startTime = value; RaisePropertyChanged("StartTime"); RaisePropertyChanged("StartTimeTimeOfDay"); } } }

        private DateTime? _endTime;
        [JsonProperty(PropertyName = "e", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? EndTime { get { return _endTime; } set { if (_endTime != value) { _endTime = value; RaisePropertyChanged("EndTime"); } } }

        /// <summary>
        /// Not serialized; a null StartTime yields TimeSpan.Zero, so for sorting it counts as
        /// midnight. A start of 14:30 on any date gives 14:30:00.
        /// </summary>
        [JsonIgnore]
        public TimeSpan StartTimeTimeOfDay => StartTime.HasValue ? StartTime.Value.TimeOfDay : TimeSpan.Zero;

        private int _maxPersons;
        [JsonProperty(PropertyName = "m")]
        public int MaxPersons { get { return _maxPersons; } set { if (_maxPersons != value) { _maxPersons = value; RaisePropertyChanged("MaxPersons"); } } }

        private int _keyPersons;
        [JsonProperty(PropertyName = "k")]
        public int KeyPersons { get { return _keyPersons; } set { if (_keyPersons != value) { _keyPersons = value; RaisePropertyChanged("KeyPersons"); } } }

        // Only set in the schedule sent to the app
        [JsonProperty(PropertyName = "sS", NullValueHandling = NullValueHandling.Ignore)]
        public string StartTimeString { get; set; }

        /// <summary>
        /// Left out of the JSON while null; the same holds for EndTimeStringLocalDisplay below.
        /// </summary>
        [JsonProperty(PropertyName = "sL", NullValueHandling = NullValueHandling.Ignore)]
        public string StartTimeStringLocalDisplay { get; set; }

        [JsonProperty(PropertyName = "eL", NullValueHandling = NullValueHandling.Ignore)]
        public string EndTimeStringLocalDisplay { get; set; }
    }
}
