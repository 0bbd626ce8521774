/*
 * Observable, Json.NET-serialized record of one person assigned to one duty on a date, with soft
 * deletion and an expiry date for later cleanup. Changing Date or Type through their setters
 * recomputes ExpiryDate, so the copy constructor and Delete depend on assigning through the
 * properties rather than the fields. Delete keeps the record as a tombstone: it writes a readable
 * log, clears the assignment details and sets an expiry counted from the current UTC time instead
 * of from Date.
 */
using System;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class Duty : ObservableObject
    {
        private DateTime _date = DateTime.MinValue;
        private int _userID = 0;
        private DutyTypes _type;
        private ScheduleAssignToTypes _assignTo;
        private int _maintenanceTaskID = 0;

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";
        private string _neighborCongregationID = "";
        private string userName = "";

        public Duty() { }
        /// <summary>
        /// Copies only the assignment fields. ID, Timestamp, Deleted, UserName and DeleteLog keep
        /// their defaults, and the Date and Type setters recompute ExpiryDate instead of copying
        /// it.
        /// </summary>
        public Duty(Duty duty)
        {
            Date = duty.Date;
            UserID = duty.UserID;
            NeighborCongregationID = duty.NeighborCongregationID;
            Type = duty.Type;
            AssignTo = duty.AssignTo;
            MaintenanceTaskID = duty.MaintenanceTaskID;
        }

        public int ID { get; set; } = 0;

        /// <summary>
        /// Include makes Json.NET write Timestamp, Deleted and ExpiryDate even when they hold
        /// default values, whatever the serializer's default-value settings.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; } = false;

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        public void Delete(long timestamp)
        {
            // Deleted is set first so that SetExpiryDate, triggered by clearing Date below, leaves
            // ExpiryDate alone until the last line sets it.
            Deleted = true;
            // Built before Date is cleared, because the log needs the original date; for user 7 it
            // reads "<yyyy-MM-dd> - <Type> - UserID: 7".
            DeleteLog = Date.ToString("yyyy-MM-dd") + " - " + Type.ToString() + " - UserID: " + UserID.ToString();
            Timestamp = timestamp;
            Date = DateTime.MinValue;
            MaintenanceTaskID = 0;
            NeighborCongregationID = UserName = "";

            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        public void SetExpiryDate()
        {
            if (!Deleted)
            {
                if (HelperMethods.IsMaintenanceDuty(Type))
                {
                    // Maintenance duties expire on 1 January two years after the duty's year. A
                    // duty in any month of year Y therefore expires at the start of Y + 2, between
                    // one and two years later.
                    ExpiryDate = new DateTime(Date.Year + 2, 1, 1); //Add two years
                }
                else
                {
                    ExpiryDate = Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DUTY);
                }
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
                    // Runs only on an actual change and does nothing on a deleted duty, so later
                    // Date edits never move a tombstone's expiry.
                    SetExpiryDate();
                }
            }
        }
        [JsonProperty(PropertyName = "b")]
        public int UserID
        {
            get { return _userID; }
            set
            {
                if (_userID != value)
                {
                    _userID = value;
                    RaisePropertyChanged("UserID");
                }
            }
        }
        [DefaultValue("")]
        [JsonProperty(PropertyName = "e")]
        public string NeighborCongregationID
        {
            get { return _neighborCongregationID; }
            set
            {
                if (_neighborCongregationID != value)
                {
                    _neighborCongregationID = value;
                    RaisePropertyChanged("NeighborCongregationID");
                }
            }
        }
        [JsonProperty(PropertyName = "c")]
        public DutyTypes Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                    SetExpiryDate();
                }
            }
        }
        [JsonProperty(PropertyName = "d")]
        public ScheduleAssignToTypes AssignTo
        {
            get { return _assignTo; }
            set
            {
                if (_assignTo != value)
                {
                    _assignTo = value;
                    RaisePropertyChanged("AssignTo");
                }
            }
        }
        [JsonProperty(PropertyName = "f")]
        public int MaintenanceTaskID
        {
            get { return _maintenanceTaskID; }
            set
            {
                if (_maintenanceTaskID != value)
                {
                    _maintenanceTaskID = value;
                    RaisePropertyChanged("MaintenanceTaskID");
                }
            }
        }
        [DefaultValue("")]
        [JsonProperty(PropertyName = "h")]
        public string UserName
        {
            get { return userName; }
            set
            {
                if (userName != value)
                {
                    userName = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }
        /// <summary>
        /// Not serialized, so it is lost on save and load and is false on each new instance.
        /// </summary>
        [JsonIgnore]
        public bool SendToApp { get; set; }
    }
}
