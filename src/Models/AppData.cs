/*
 * Bindable record for one item of application data: its type and action, a description, related
 * data, schedule, person and group IDs, and a selection flag. The field-backed properties raise
 * PropertyChanged only when the new value differs, so writing the same value again causes no UI
 * refresh. The auto-properties (ProgramVersion, RemoveName, DisplayName, DisplayAfterDate,
 * LogTimestamp, SharedPersonID, Count) raise no notification at all, so bound views do not see
 * later changes to them.
 */
using JW_Scheduler.UI_Objects;
using System;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class AppData : ObservableObject
    {
        private AppDataTypes _type;
        private AppDataActions _action;
        private string _description = "";
        private int _dataID;
        private string _scheduleID;
        private int _personID;
        /// <summary>
        /// Starts at -1 rather than 0, while the other int IDs start at 0 and _scheduleID starts at
        /// null.
        /// </summary>
        private int _groupID = -1;
        private bool _isSelected;

        /// <summary>
        /// Defaults to an empty string, as do RemoveName and DisplayName, so reading them never
        /// yields null.
        /// </summary>
        public string ProgramVersion { get; set; } = "";

        public string RemoveName { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public AppDataTypes Type
        {
            get { return _type; }
            set
            {
                // The equality guard stops a same-value write from raising PropertyChanged; every
                // notifying setter repeats this pattern with its own name string, which must match
                // the property name exactly for bindings to update.
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        public AppDataActions Action
        {
            get { return _action; }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    RaisePropertyChanged("Action");
                }
            }
        }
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
        public int DataID
        {
            get { return _dataID; }
            set
            {
                if (_dataID != value)
                {
                    _dataID = value;
                    RaisePropertyChanged("DataID");
                }
            }
        }
        public string ScheduleID
        {
            get { return _scheduleID; }
            set
            {
                if (_scheduleID != value)
                {
                    _scheduleID = value;
                    RaisePropertyChanged("ScheduleID");
                }
            }
        }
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
        public int GroupID
        {
            get { return _groupID; }
            set
            {
                if (_groupID != value)
                {
                    _groupID = value;
                    RaisePropertyChanged("GroupID");
                }
            }
        }
        public DateTime DisplayAfterDate { get; set; }
        public DateTime LogTimestamp { get; set; }
        public int SharedPersonID { get; set; }
        public int Count { get; set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
    }
}
