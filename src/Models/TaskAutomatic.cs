/*
 * Settings for a task that repeats by month, serialized under one-letter JSON names. The Enabled,
 * Name, Description, StartMonth and RepeatMonths setters raise change notifications; UserCreated
 * and TargetRoles do not.
 */
using JW_Scheduler.Helpers;
using MicroMvvm;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public class TaskAutomatic : ObservableObject
    {
        public int ID { get; set; }

        [JsonProperty(PropertyName = "a")]
        public bool Enabled { get => _enabled; set { if (_enabled != value) { _enabled = value; RaisePropertyChanged("Enabled"); } } } private bool _enabled;

        [JsonProperty(PropertyName = "b")]
        public string Name { get => _name; set { if (_name != value) { _name = value; RaisePropertyChanged("Name"); } } } private string _name = "";

        [JsonProperty(PropertyName = "c")]
        public string Description { get => _description; set { if (_description != value) { _description = value; RaisePropertyChanged("Description"); } } } private string _description = "";

        /// <summary>
        /// StartMonth and RepeatMonths are plain ints with no range check here, and both start at
        /// 0.
        /// </summary>
        [JsonProperty(PropertyName = "d")]
        public int StartMonth { get => _startMonth; set { if (_startMonth != value) { _startMonth = value; RaisePropertyChanged("StartMonth"); } } } private int _startMonth;

        [JsonProperty(PropertyName = "e")]
        public int RepeatMonths { get => _repeatMonths; set { if (_repeatMonths != value) { _repeatMonths = value; RaisePropertyChanged("RepeatMonths"); } } } private int _repeatMonths;

        [JsonProperty(PropertyName = "f")]
        public bool UserCreated { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so a new task targets no roles until some are
        /// added.
        /// </summary>
        [JsonProperty(PropertyName = "g")]
        public List<Roles> TargetRoles { get; set; } = new List<Roles>();
    }
}
