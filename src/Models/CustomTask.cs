/*
 * Holds one task record that notifies the UI when any stored field changes and is saved to JSON
 * under short single-letter keys. The DueDate and Completed setters also raise notices for the
 * derived Overdue and NearlyDue flags, and the Description setter does the same for
 * HasDescription. That way, bound views re-read those flags without storing them. The derived
 * flags carry JsonIgnore, so they are recomputed from DueDate, Completed and the current clock
 * instead of being read from disk.
 */
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using MicroMvvm;
using System;

namespace JW_Scheduler.Models
{
    public class CustomTask : ObservableObject
    {
        /// <summary>
        /// Backing field for ID, which has no JsonProperty attribute, so Newtonsoft writes it under
        /// its own property name rather than a short key.
        /// </summary>
        private int _id;

        public int ID
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// The short JSON keys are what stored data is matched on: renaming the C# property is
        /// harmless, but changing a key string stops existing files from loading that value.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        public long Timestamp { get; set; }

        private CustomTaskTypes _type;
        [JsonProperty(PropertyName = "a")]
        public CustomTaskTypes Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so a new task compares and binds as blank
        /// text.
        /// </summary>
        private string _name = "";
        [JsonProperty(PropertyName = "b")]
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

        private string _description = "";
        [JsonProperty(PropertyName = "c")]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                    // HasDescription has no setter of its own, so this notice is the only way a
                    // bound view learns that it flipped.
                    RaisePropertyChanged("HasDescription");
                }
            }
        }

        [JsonIgnore]
        public bool HasDescription
        {
            get
            {
                // Whitespace-only text counts as no description, so a Description of "   " gives
                // false.
                return !String.IsNullOrWhiteSpace(Description);
            }
        }

        private int _personID;
        [JsonProperty(PropertyName = "d")]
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

        private DateTime _dueDate;
        [JsonProperty(PropertyName = "e")]
        public DateTime DueDate
        {
            get { return _dueDate; }
            set
            {
                if (_dueDate != value)
                {
                    _dueDate = value;
                    RaisePropertyChanged("DueDate");
                    // Overdue and NearlyDue are computed on each read, so they are re-announced
                    // here and in Completed's setter, the two inputs they depend on.
                    RaisePropertyChanged("Overdue");
                    RaisePropertyChanged("NearlyDue");
                }
            }
        }

        [JsonIgnore]
        public bool Overdue
        {
            get
            {
                // Compares dates only, so a task due today is not overdue until the next day; a
                // completed task is never overdue.
                return !Completed && DateTime.Now.Date > DueDate.Date;
            }
        }

        [JsonIgnore]
        public bool NearlyDue
        {
            get
            {
                // True when the due date falls before the date fourteen days from now; e.g. today
                // the 1st, due the 10th: 15th > 10th gives true, while due the 15th gives false.
                // Overdue tasks are excluded, so the two flags are never both true.
                return !Completed && !Overdue && DateTime.Now.AddDays(14).Date > DueDate.Date;
            }
        }

        private bool _completed;
        [JsonProperty(PropertyName = "f")]
        public bool Completed
        {
            get { return _completed; }
            set
            {
                if (_completed != value)
                {
                    _completed = value;
                    RaisePropertyChanged("Completed");
                    RaisePropertyChanged("Overdue");
                    RaisePropertyChanged("NearlyDue");
                }
            }
        }

        /// <summary>
        /// Nullable, so a task can carry no completion date; it is stored separately and is not
        /// changed when Completed is toggled.
        /// </summary>
        private DateTime? _completedDate;
        [JsonProperty(PropertyName = "g")]
        public DateTime? CompletedDate
        {
            get { return _completedDate; }
            set
            {
                if (_completedDate != value)
                {
                    _completedDate = value;
                    RaisePropertyChanged("CompletedDate");
                }
            }
        }

        private int _targetID;
        [JsonProperty(PropertyName = "h")]
        public int TargetID
        {
            get { return _targetID; }
            set
            {
                if (_targetID != value)
                {
                    _targetID = value;
                    RaisePropertyChanged("TargetID");
                }
            }
        }
    }
}
