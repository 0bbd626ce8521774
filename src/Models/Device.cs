/*
 * Holds one device's record as an observable model that Json.NET serializes under short keys such
 * as "a" to "e", "uid", "nIE" and "nAD". Each setter stores a new value only when it differs from
 * the old one and then raises a change notification for that property. PersonID and Name also
 * raise one for the derived ID, so bound views refresh the composite key whenever either part
 * changes.
 */
using System;
using MicroMvvm;
using Newtonsoft.Json;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class Device : ObservableObject
    {
        /// <summary>
        /// Backing fields start at zero, empty strings, false and default(DateTime), which is
        /// DateTime.MinValue, so a new Device holds no null strings until a caller assigns one.
        /// </summary>
        private int _personID = 0;
        private string _name = "";
        private string _token = "";
        private string _uid = "";
        private string _version = "";
        private DateTime _expiryDate = default(DateTime);
        private bool _notificationsInformationBoardAndEvents = false;
        private bool _notificationsAssignmentsAndDuties = false;

        /// <summary>
        /// Composite key rebuilt on each read from PersonID and Name joined by a hyphen: PersonID
        /// 12 and Name "Phone" give "12-Phone". It has no backing field, so it changes only through
        /// those two setters.
        /// </summary>
        public string ID { get { return PersonID.ToString() + "-" + Name; } }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public int PersonID
        {
            get { return _personID; }
            set
            {
                if (_personID != value)
                {
                    _personID = value;
                    RaisePropertyChanged("PersonID");
                    // ID is computed from PersonID, so its listeners must be told here; without
                    // this line, displays of ID would keep the old key.
                    RaisePropertyChanged("ID");
                }
            }
        }

        [DefaultValue("")]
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
                    // Same reason as in the PersonID setter: Name is the second part of ID.
                    RaisePropertyChanged("ID");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "c")]
        public string Token
        {
            get { return _token; }
            set
            {
                if (_token != value)
                {
                    _token = value;
                    RaisePropertyChanged("Token");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "uid")]
        public string Uid
        {
            get { return _uid; }
            set
            {
                if (_uid != value)
                {
                    _uid = value;
                    RaisePropertyChanged("Uid");
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d")]
        public string Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    RaisePropertyChanged("Version");
                }
            }
        }

        [JsonProperty(PropertyName = "e")]
        public DateTime ExpiryDate
        {
            get { return _expiryDate; }
            set
            {
                // DateTime equality compares ticks only, so two values that differ only in Kind
                // count as equal and raise nothing.
                if (_expiryDate != value)
                {
                    _expiryDate = value;
                    RaisePropertyChanged("ExpiryDate");
                }
            }
        }

        [JsonProperty(PropertyName = "nIE")]
        public bool NotificationsInformationBoardAndEvents
        {
            get { return _notificationsInformationBoardAndEvents; }
            set
            {
                if (_notificationsInformationBoardAndEvents != value)
                {
                    _notificationsInformationBoardAndEvents = value;
                    RaisePropertyChanged("NotificationsInformationBoardAndEvents");
                }
            }
        }

        [JsonProperty(PropertyName = "nAD")]
        public bool NotificationsAssignmentsAndDuties
        {
            get { return _notificationsAssignmentsAndDuties; }
            set
            {
                if (_notificationsAssignmentsAndDuties != value)
                {
                    _notificationsAssignmentsAndDuties = value;
                    RaisePropertyChanged("NotificationsAssignmentsAndDuties");
                }
            }
        }
    }
}
