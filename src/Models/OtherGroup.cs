/*
 * Holds one group record that is stored as JSON under short one-letter keys, with observable
 * properties for binding. It keeps a list of member person ID strings, managed through AddPerson
 * and RemovePerson. It also holds language-group settings, which are reset whenever
 * IsLanguageGroup is switched off, and runtime language data that is never serialized. Delete
 * soft-deletes the record: it sets the flag, keeps a trace in DeleteLog, stores the caller's
 * timestamp and sets an expiry date counted from the current UTC time.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Pdf.Graphics;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.XlsIO.Parser.Biff_Records.Charts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using static System.Net.WebRequestMethods;

namespace JW_Scheduler.Models
{
    public class OtherGroup : ObservableObject
    {
        #region JSON Version 3
        /// <summary>
        /// ID has no change notification and is serialized under its own name.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Include keeps Timestamp, Deleted and ExpiryDate in the JSON even when they hold 0, false
        /// or the default date.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public long Timestamp { get; set; }
        /// <summary>
        /// This is a write-only private alias: a legacy "ts" key is read into Timestamp on load.
        /// Because it has no getter, it is never written out.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }

        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public bool Deleted { get; set; }


        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// DeleteLog takes Name before Name is blanked, so this order must stay. Setting
        /// IsLanguageGroup to false also clears the language and online-meeting fields, but only if
        /// it was true; a group that was not a language group keeps those values. CaptainID and the
        /// two meeting times are left as they are.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = Name;
            Timestamp = timestamp;

            Name = "";
            // A new collection replaces the old one, so handlers attached to the old instance's
            // CollectionChanged no longer see membership changes. The setter raises PersonsInGroup
            // for bindings.
            PersonsInGroup = new ObservableCollection<string>();
            IsLanguageGroup = false;
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }


        private string _name = "";
        /// <summary>
        /// DefaultValue("") tells Json.NET that "" is this property's default value. This matters
        /// when the serializer is set to omit or populate default values; the other DefaultValue
        /// attributes work the same way.
        /// </summary>
        [JsonProperty(PropertyName = "a")]
        [System.ComponentModel.DefaultValue("")]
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


        [Newtonsoft.Json.JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        private ObservableCollection<string> _personsInGroup = new ObservableCollection<string>();
        [JsonProperty(PropertyName = "b")]
        public ObservableCollection<string> PersonsInGroup
        {
            get { return _personsInGroup; }
            set
            {
                // This is a reference comparison: only a different collection instance raises the
                // notification. In-place adds and removes are reported by the collection itself.
                if (_personsInGroup != value)
                {
                    _personsInGroup = value;
                    RaisePropertyChanged("PersonsInGroup");
                }
            }
        }

        private string _captainID = "";
        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "c")]
        public string CaptainID
        {
            get { return _captainID; }
            set
            {
                if (_captainID != value)
                {
                    _captainID = value;
                    RaisePropertyChanged("CaptainID");
                }
            }
        }

        private bool _isLanguageGroup = false;
        [JsonProperty(PropertyName = "d")]
        public bool IsLanguageGroup
        {
            get { return _isLanguageGroup; }
            set
            {
                if (_isLanguageGroup != value)
                {
                    _isLanguageGroup = value;
                    RaisePropertyChanged("IsLanguageGroup");
                    // The notification is raised before the reset, so a listener reacting to
                    // IsLanguageGroup still sees the old language and meeting values. The reset
                    // fields then raise their own notifications. Turning the flag on changes
                    // nothing else.
                    if (!value)
                        ClearLanguageGroupInformation();
                }
            }
        }

        /// <summary>
        /// "E" here, in the DefaultValue attribute and in ClearLanguageGroupInformation must all be
        /// the same value.
        /// </summary>
        private string _languageCode = "E";
        [JsonProperty(PropertyName = "e")]
        [System.ComponentModel.DefaultValue("E")]
        public string LanguageCode
        {
            get { return _languageCode; }
            set
            {
                if (_languageCode != value)
                {
                    _languageCode = value;
                    RaisePropertyChanged("LanguageCode");
                }
            }
        }

        private bool _hasMidweekMeeting = false;
        [JsonProperty(PropertyName = "f")]
        public bool HasMidweekMeeting
        {
            get { return _hasMidweekMeeting; }
            set
            {
                if (_hasMidweekMeeting != value)
                {
                    _hasMidweekMeeting = value;
                    RaisePropertyChanged("HasMidweekMeeting");
                }
            }
        }

        private bool _hasWeekendMeeting = false;
        [JsonProperty(PropertyName = "g")]
        public bool HasWeekendMeeting
        {
            get { return _hasWeekendMeeting; }
            set
            {
                if (_hasWeekendMeeting != value)
                {
                    _hasWeekendMeeting = value;
                    RaisePropertyChanged("HasWeekendMeeting");
                }
            }
        }

        private int _weekendMeetingDay = 0;
        [JsonProperty(PropertyName = "h")]
        public int WeekendMeetingDay
        {
            get { return _weekendMeetingDay; }
            set
            {
                if (_weekendMeetingDay != value)
                {
                    _weekendMeetingDay = value;
                    RaisePropertyChanged("WeekendMeetingDay");
                }
            }
        }

        /// <summary>
        /// Convert.ToDateTime on a time-only string uses the current culture and fills the date
        /// part with the current date. Only the time of day is meaningful, and the date part
        /// differs between objects created on different days.
        /// </summary>
        private DateTime _weekendMeetingTime = Convert.ToDateTime("09:30:00");
        [JsonProperty(PropertyName = "i")]
        public DateTime WeekendMeetingTime
        {
            get { return _weekendMeetingTime; }
            set
            {
                if (_weekendMeetingTime != value)
                {
                    _weekendMeetingTime = value;
                    RaisePropertyChanged("WeekendMeetingTime");
                }
            }
        }

        /// <summary>
        /// 3 is both the field's start value and its DefaultValue, and
        /// ClearLanguageGroupInformation also resets to it. WeekendMeetingDay resets to 0 in the
        /// same way.
        /// </summary>
        private int _midweekMeetingDay = 3;
        [JsonProperty(PropertyName = "j")]
        [System.ComponentModel.DefaultValue(3)]
        public int MidweekMeetingDay
        {
            get { return _midweekMeetingDay; }
            set
            {
                if (_midweekMeetingDay != value)
                {
                    _midweekMeetingDay = value;
                    RaisePropertyChanged("MidweekMeetingDay");
                }
            }
        }

        private DateTime _midweekMeetingTime = Convert.ToDateTime("19:30:00");
        [JsonProperty(PropertyName = "k")]
        public DateTime MidweekMeetingTime
        {
            get { return _midweekMeetingTime; }
            set
            {
                if (_midweekMeetingTime != value)
                {
                    _midweekMeetingTime = value;
                    RaisePropertyChanged("MidweekMeetingTime");
                }
            }
        }


        private string _onlineMeetingID = "";
        [JsonProperty(PropertyName = "l")]
        [System.ComponentModel.DefaultValue("")]
        public string OnlineMeetingID
        {
            get { return _onlineMeetingID; }
            set
            {
                if (_onlineMeetingID != value)
                {
                    _onlineMeetingID = value;
                    RaisePropertyChanged("OnlineMeetingID");
                }
            }
        }


        private string _onlineMeetingPassword = "";
        [JsonProperty(PropertyName = "m")]
        [System.ComponentModel.DefaultValue("")]
        public string OnlineMeetingPassword
        {
            get { return _onlineMeetingPassword; }
            set
            {
                if (_onlineMeetingPassword != value)
                {
                    _onlineMeetingPassword = value;
                    RaisePropertyChanged("OnlineMeetingPassword");
                }
            }
        }


        private string _onlineMeetingLink = "";
        [JsonProperty(PropertyName = "n")]
        [System.ComponentModel.DefaultValue("")]
        public string OnlineMeetingLink
        {
            get { return _onlineMeetingLink; }
            set
            {
                if (_onlineMeetingLink != value)
                {
                    _onlineMeetingLink = value;
                    RaisePropertyChanged("OnlineMeetingLink");
                }
            }
        }

        private string _dialInNumber = "";
        [JsonProperty(PropertyName = "o")]
        [System.ComponentModel.DefaultValue("")]
        public string DialInNumber
        {
            get { return _dialInNumber; }
            set
            {
                if (_dialInNumber != value)
                {
                    _dialInNumber = value;
                    RaisePropertyChanged("DialInNumber");
                }
            }
        }
        #endregion



        /// <summary>
        /// The four JsonIgnore properties exist only at runtime: they are never saved, and they
        /// stay null after loading until something assigns them.
        /// </summary>
        [JsonIgnore]
        public ProgramUI LanguageUI { get; set; }

        [JsonIgnore]
        public CultureInfo LanguageCultureInfo { get; set; }

        [JsonIgnore]
        public List<Outline> LanguageOutlines { get; set; }

        [JsonIgnore]
        public List<Song> LanguageSongs { get; set; }


        /// <summary>
        /// Resets the language-group fields to their start values; each setter notifies only if its
        /// value changed. Name, CaptainID, the member list and the two meeting times are not
        /// touched. Chained assignments run right to left.
        /// </summary>
        private void ClearLanguageGroupInformation()
        {
            LanguageCode = "E";
            HasMidweekMeeting = HasWeekendMeeting = false;
            WeekendMeetingDay = 0;
            MidweekMeetingDay = 3;
            OnlineMeetingID = OnlineMeetingPassword = OnlineMeetingLink = DialInNumber = "";

        }

        /// <summary>
        /// Duplicates are ignored, using ordinal string comparison: with members ["p1"],
        /// AddPerson("p1") changes nothing and raises nothing. The extra PersonsInGroup
        /// notification refreshes bindings to the property itself, in addition to the collection's
        /// own CollectionChanged event.
        /// </summary>
        public void AddPerson(string personID)
        {
            if (!PersonsInGroup.Contains(personID))
            {
                PersonsInGroup.Add(personID);
                RaisePropertyChanged("PersonsInGroup");
            }
        }
        /// <summary>
        /// Remove takes out only the first matching entry, so a list loaded from JSON with repeated
        /// IDs would keep the others. An ID that is not in the list is ignored, and no notification
        /// is raised.
        /// </summary>
        public void RemovePerson(string personID)
        {
            if (PersonsInGroup.Contains(personID))
            {
                PersonsInGroup.Remove(personID);
                RaisePropertyChanged("PersonsInGroup");
            }
        }
    }
}
