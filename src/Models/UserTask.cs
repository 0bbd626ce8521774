/*
 * Models a to-do item assigned to people, as a change-notifying object serialized to JSON under
 * short property names. Derived flags such as Overdue and NearlyDue are computed from DueDate,
 * Completed and the current local date, so the DueDate and Completed setters raise notifications
 * for them too. Changing DueDate or CompletedDate recomputes ExpiryDate while the task is not
 * deleted. Delete turns the task into a tombstone: it keeps the name in the log, blanks the
 * content and sets a retention expiry counted from now. IsMyLocalTask decides from the assigner
 * and assignee list whether a task belongs to the given person.
 */
using JW_Scheduler.UI_Objects;
using Microsoft.WindowsAPICodePack.Shell;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.Models
{
    public   class UserTask : ObservableObject
    {
        private int _id;
        /// <summary>
        /// ID has no JsonProperty attribute, so Json.NET writes it under its own name, unlike the
        /// letter-named properties below.
        /// </summary>
        public int ID
        {
            get => _id;
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged(nameof(ID));
                }
            }
        }

        [JsonIgnore]
        public string IDText => ID.ToString();

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }
        public void Delete(long timestamp)
        {
            // Deleted is set before DueDate is cleared so that the DueDate setter's call to
            // SetExpiryDate does nothing, leaving the deletion expiry as the only one applied.
            Deleted = true;
            // The name is copied into the log before it is blanked on the next lines.
            DeleteLog = Name;//Log
            Timestamp = timestamp;

            Name = Description = "";
            DueDate = DateTime.MinValue;
            TargetPersonID = 0;

            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
        
        /// <summary>
        /// Expiry is counted from the completion date when one exists, else from the due date. For
        /// example, a task due on some day and never completed expires DATA_EXPIRY_DAYS_TASK_USER
        /// days after that day. Setting CompletedDate later moves the expiry to that many days
        /// after completion.
        /// </summary>
        private void SetExpiryDate()
        {
            if (!Deleted)
            {
                if (CompletedDate.HasValue)
                {
                    ExpiryDate = CompletedDate.Value.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_TASK_USER);
                }
                else
                {
                    ExpiryDate = DueDate.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_TASK_USER);
                }
            }
        }

        [JsonProperty(PropertyName = "a")]
        public bool UserCreated { get; set; } = false;

        /// <summary>
        /// A task counts as automatic exactly when it was not created by a user; the default false
        /// for UserCreated makes new tasks automatic.
        /// </summary>
        [JsonIgnore]
        public bool Automatic => UserCreated == false;

        private string _name = "";
        [JsonProperty(PropertyName = "b")]
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        private string _description = "";
        [JsonProperty(PropertyName = "c")]
        public string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(nameof(Description));
                }
            }
        }

        private List<int> _personIDs = new List<int>();
        [JsonProperty(PropertyName = "i")]
        public List<int> PersonIDs
        {
            get => _personIDs;
            set
            {
                // Only replacing the list with a different instance raises a notification; adding
                // to or removing from the current list notifies nothing.
                if (_personIDs != value)
                {
                    _personIDs = value;
                    RaisePropertyChanged(nameof(PersonIDs));
                }
            }
        }

        private int _assignedByPersonID;
        [JsonProperty(PropertyName = "j")]
        public int AssignedByPersonID
        {
            get => _assignedByPersonID;
            set
            {
                if (_assignedByPersonID != value)
                {
                    _assignedByPersonID = value;
                    RaisePropertyChanged(nameof(AssignedByPersonID));
                }
            }
        }

        private DateTime _dueDate;
        [JsonProperty(PropertyName = "e")]
        public DateTime DueDate
        {
            get => _dueDate;
            set
            {
                if (_dueDate != value)
                {
                    _dueDate = value;
                    RaisePropertyChanged(nameof(DueDate));
                    // Overdue and NearlyDue are computed from DueDate, so bindings to them must be
                    // told to re-read.
                    RaisePropertyChanged(nameof(Overdue));
                    RaisePropertyChanged(nameof(NearlyDue));

                    SetExpiryDate();
                }
            }
        }

        [JsonIgnore]
        public bool Overdue
        {
            get
            {
                if (Completed)
                {
                    return false;
                }
                else
                {
                    // Only whole dates are compared, in local time: a task due yesterday is
                    // overdue today, while one due today is not.
                    return DateTime.Now.Date > DueDate.Date;
                }
            }
        }

        [JsonIgnore]
        public bool NearlyDue
        {
            get
            {
                if (Completed || Overdue)
                {
                    return false;
                }
                else
                {
                    // True when the due date falls within the next 13 days, today included. Due
                    // today gives true, due in 13 days gives true and due in 14 days gives false.
                    // Overdue and completed tasks are excluded above.
                    return (DateTime.Now.AddDays(14).Date) > (DueDate.Date);
                }
            }
        }

        private bool _completed;
        [JsonProperty(PropertyName = "f")]
        public bool Completed
        {
            get => _completed;
            set
            {
                if (_completed != value)
                {
                    _completed = value;
                    RaisePropertyChanged(nameof(Completed));
                    // Completing a task clears both derived flags, so their bindings are refreshed
                    // as well.
                    RaisePropertyChanged(nameof(Overdue));
                    // This setter does not call SetExpiryDate; the expiry moves only when
                    // CompletedDate or DueDate changes.
                    RaisePropertyChanged(nameof(NearlyDue));
                }
            }
        }

        private DateTime? _completedDate;
        [JsonProperty(PropertyName = "g")]
        public DateTime? CompletedDate
        {
            get => _completedDate;
            set
            {
                if (_completedDate != value)
                {
                    _completedDate = value;
                    RaisePropertyChanged(nameof(CompletedDate));

                    SetExpiryDate();
                }
            }
        }

        private int _automaticTaskID;
        [JsonProperty(PropertyName = "l")]
        public int AutomaticTaskID
        {
            get => _automaticTaskID;
            set
            {
                if (_automaticTaskID != value)
                {
                    _automaticTaskID = value;
                    RaisePropertyChanged(nameof(AutomaticTaskID));
                }
            }
        }

        private int _targetPersonID;
        [JsonProperty(PropertyName = "k")]
        public int TargetPersonID
        {
            get => _targetPersonID;
            set
            {
                if (_targetPersonID != value)
                {
                    _targetPersonID = value;
                    RaisePropertyChanged(nameof(TargetPersonID));
                }
            }
        }

        public bool IsMyLocalTask(int myPersonID)
        {
            return (AssignedByPersonID == (int)UI_Objects.Enums.TaskUserAssignedByType.LocalServer || AssignedByPersonID == myPersonID)
                && (PersonIDs.Count == 0 || (PersonIDs.Count == 1 && PersonIDs.Contains(myPersonID))); //No PersonIDs specified or one equal to my PersonID
        }

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";
    }
}
