/*
 * Observable, Json.NET-serialized task assigned to people, with a due date, completion state, soft
 * deletion and an expiry date for cleanup. ExpiryDate follows the completion date once one is set
 * and the due date otherwise. It is recomputed whenever DueDate or CompletedDate changes through
 * its setter. Overdue and NearlyDue are computed from the local clock on each read; the DueDate
 * and Completed setters raise notifications for them, but the passing of time does not.
 */
using System;
using System.Collections.Generic;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class TaskUser : ObservableObject
    {
        private int _id = 0;
        private int _personID = 0;
        private int _assignedByPersonID = 0;
        private DateTime _dueDate = DateTime.MinValue;
        private bool _completed = false;
        private DateTime? _completedDate = null;
        private int _automaticTaskID = 0;
        private string _name = "";
        private string _description = "";
        private int _targetPersonID = 0;
        private List<int> _personIDs = new List<int>();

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

        [JsonIgnore]
        public string IDText { get { return ID.ToString(); } }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Write-only and private, so Json.NET reads a "ts" key into Timestamp when loading but
        /// never writes one; saved data uses the Timestamp key.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; } = false;

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        public void Delete(long timestamp)
        {
            // Deleted is set first so that the DueDate change below skips SetExpiryDate; the last
            // line then sets the expiry from the current UTC time.
            Deleted = true;
            // Captured before Name is cleared, so the tombstone still shows which task it was.
            DeleteLog = Name;
            Timestamp = timestamp;
            Name = Description = "";
            DueDate = DateTime.MinValue;
            TargetPersonID = 0;
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private void SetExpiryDate()
        {
            if (!Deleted)
            {
                // A completion date takes precedence over the due date. A task due on day D and
                // completed on D + 3 expires the task-user constant's number of days after D + 3.
                // The Completed flag on its own does not affect this.
                if (CompletedDate != null)
                {
                    ExpiryDate = ((DateTime)CompletedDate).AddDays(ProgramConstants.DATA_EXPIRY_DAYS_TASK_USER);
                }
                else
                {
                    ExpiryDate = DueDate.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_TASK_USER);
                }
            }
        }

        [JsonProperty(PropertyName = "a")]
        public bool UserCreated { get; set; }
        /// <summary>
        /// Derived, not stored: every task not created by a user counts as automatic.
        /// </summary>
        [JsonIgnore]
        public bool Automatic { get { return !UserCreated; } } 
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
                }
            }
        }
        /// <summary>
        /// Old DB variable. Replaced by PersonIDs
        /// </summary>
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
        [JsonProperty(PropertyName = "i")]
        public List<int> PersonIDs
        {
            get { return _personIDs; }
            set
            {
                // Reference comparison: adding to or removing from the current list in place
                // raises nothing, so callers that need a notification must assign a new list.
                if (_personIDs != value)
                {
                    _personIDs = value;
                    RaisePropertyChanged("PersonIDs");
                }
            }
        }
        [JsonProperty(PropertyName = "j")]
        public int AssignedByPersonID
        {
            get { return _assignedByPersonID; }
            set
            {
                if (_assignedByPersonID != value)
                {
                    _assignedByPersonID = value;
                    RaisePropertyChanged("AssignedByPersonID");
                }
            }
        }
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
                    RaisePropertyChanged("Overdue");
                    RaisePropertyChanged("NearlyDue");
                    SetExpiryDate();
                }
            }
        }

        /// <summary>
        /// True only when the task is not completed and today's local date is strictly after the
        /// due date. A task due on day D is still not overdue on D and becomes overdue on D + 1.
        /// The default MinValue due date therefore reads as overdue.
        /// </summary>
        [JsonIgnore]
        public bool Overdue { get { return Completed == false && DateTime.Now.Date > DueDate.Date; } }
        /// <summary>
        /// Not completed and not overdue means the due date is today or later, and the 14-day
        /// window limits it to today through 13 days ahead. A task due in 13 days is nearly due;
        /// one due in 14 days is not.
        /// </summary>
        [JsonIgnore]
        public bool NearlyDue { get { return Completed == false && Overdue == false && DateTime.Now.AddDays(14).Date > DueDate.Date; } }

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
                    SetExpiryDate();
                }
            }
        }
        [JsonProperty(PropertyName = "l")]
        public int AutomaticTaskID
        {
            get { return _automaticTaskID; }
            set
            {
                if (_automaticTaskID != value)
                {
                    _automaticTaskID = value;
                    RaisePropertyChanged("AutomaticTaskID");
                }
            }
        }
        [JsonProperty(PropertyName = "k")]
        public int TargetPersonID
        {
            get { return _targetPersonID; }
            set
            {
                if (_targetPersonID != value)
                {
                    _targetPersonID = value;
                    RaisePropertyChanged("TargetPersonID");
                }
            }
        }
        public bool IsMyLocalTask(int myPersonID)
        {
            // A task is mine when it was assigned by the local server marker or by myPersonID, and
            // its assignee list is empty or holds only myPersonID. With myPersonID 5 and
            // AssignedByPersonID 5, PersonIDs {} or {5} give true and {5, 8} gives false.
            return (AssignedByPersonID == (int)UI_Objects.Enums.TaskUserAssignedByType.LocalServer || AssignedByPersonID == myPersonID) && (PersonIDs.Count == 0 || (PersonIDs.Count == 1 && PersonIDs.Contains(myPersonID)));
        }

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";
    }
}
