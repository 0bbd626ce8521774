/*
 * A maintenance task with a category, name, description, link and sorted list of completion days,
 * raising PropertyChanged on each change and serialized with short JSON names. Delete empties it
 * like the other deletable models, logging its name and category ID first, and AddDate records a
 * completion at most once per calendar day.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class MaintenanceTask : ObservableObject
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
            // Built before CategoryID and Name are cleared below, so the log keeps the values
            // being removed.
            DeleteLog = Name + " - Category ID: " + CategoryID;
            Timestamp = timestamp;
            CategoryID = 0;
            Name = Description = Link = "";
            // A new list is assigned, so the setter raises PropertyChanged for DatesCompleted.
            DatesCompleted = new List<DateTime>();
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        /// <summary>
        /// Records that the task was completed on the date (a date already recorded is not added twice).
        /// </summary>
        public void AddDate(DateTime date)
        {
            // Compares the day only, so a second completion on a recorded day, at any time,
            // changes nothing.
            if (!DatesCompleted.Any(x => x.Date == date.Date))
            {
                // The time is dropped and a new sorted list is assigned, so the setter sees a new
                // reference and raises PropertyChanged, which an in-place Add would not. A
                // completion at 14:30 is stored at 00:00 of that day, in date order.
                DatesCompleted = DatesCompleted.Append(date.Date).OrderBy(x => x).ToList();
            }
        }

        private int _categoryID;
        [JsonProperty(PropertyName = "a")]
        public int CategoryID { get { return _categoryID; } set { if (_categoryID != value) { _categoryID = value; RaisePropertyChanged("CategoryID"); } } }

        private string _name = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string Name { get { return _name; } set { if (_name != value) { _name = value; RaisePropertyChanged("Name"); } } }

        private string _description = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "c")]
        public string Description { get { return _description; } set { if (_description != value) { _description = value; RaisePropertyChanged("Description"); } } }

        private string _link = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d")]
        public string Link { get { return _link; } set { if (_link != value) { _link = value; RaisePropertyChanged("Link"); } } }

        private List<DateTime> _datesCompleted = new List<DateTime>();
        [JsonProperty(PropertyName = "e")]
        public List<DateTime> DatesCompleted { get { return _datesCompleted; } set { if (_datesCompleted != value) { _datesCompleted = value; RaisePropertyChanged("DatesCompleted"); } } }
    }
}
