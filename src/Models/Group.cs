/*
 * Describes one group and its weekend arrangements. It holds a name, a meeting day as free text
 * and a meeting time, plus a flag defaulting to true, named as matching the congregation's day and
 * time. For Saturday and Sunday it keeps a time-category index (starting at 1), an optional time,
 * a location ID and an "other" text. Except for ID, each property raises a change notification
 * only when its value actually changes.
 */
using MicroMvvm;
using System;

namespace JW_Scheduler.Models
{
    public class Group : ObservableObject
    {
        /// <summary>
        /// An auto-property, so changing ID raises no notification.
        /// </summary>
        public int ID { get; set; }

        string _name;
        /// <summary>
        /// DefaultValue is metadata only and does not initialize anything, so _name is null until
        /// assigned.
        /// </summary>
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

        /// <summary>
        /// The meeting day is free text, not a number or a DayofWeek, so nothing checks its value.
        /// </summary>
        string _meetingDay;
        public string MeetingDay
        {
            get { return _meetingDay; }
            set
            {
                if (_meetingDay != value)
                {
                    _meetingDay = value;
                    RaisePropertyChanged("MeetingDay");
                }
            }
        }

        DateTime _meetingTime;
        public DateTime MeetingTime
        {
            get { return _meetingTime; }
            set
            {
                if (_meetingTime != value)
                {
                    _meetingTime = value;
                    RaisePropertyChanged("MeetingTime");
                }
            }
        }
        /// <summary>
        /// Starts true, so a new group starts with this flag already set.
        /// </summary>
        bool _dayTimeSameAsCong = true;
        public bool DayTimeSameAsCong
        {
            get { return _dayTimeSameAsCong; }
            set
            {
                if (_dayTimeSameAsCong != value)
                {
                    _dayTimeSameAsCong = value;
                    RaisePropertyChanged("DayTimeSameAsCong");
                }
            }
        }

        /// <summary>
        /// Starts at 1, not 0. Code that maps the index to a category must agree with this starting
        /// value.
        /// </summary>
        int _saturdayTimeCategoryIndex = 1;
        public int SaturdayTimeCategoryIndex
        {
            get { return _saturdayTimeCategoryIndex; }
            set
            {
                if (_saturdayTimeCategoryIndex != value)
                {
                    _saturdayTimeCategoryIndex = value;
                    RaisePropertyChanged("SaturdayTimeCategoryIndex");
                }
            }
        }

        /// <summary>
        /// Nullable, so null stands for no Saturday time until one is assigned.
        /// </summary>
        DateTime? _saturdayTime;
        public DateTime? SaturdayTime
        {
            get { return _saturdayTime; }
            set
            {
                // Lifted comparison on DateTime?: null to null raises nothing, while null to a
                // value, or a value to null, counts as a change.
                if (_saturdayTime != value)
                {
                    _saturdayTime = value;
                    RaisePropertyChanged("SaturdayTime");
                }
            }
        }


        /// <summary>
        /// Starts at 0 until a location ID is assigned.
        /// </summary>
        int _saturdayLocationID;
        public int SaturdayLocationID
        {
            get { return _saturdayLocationID; }
            set
            {
                if (_saturdayLocationID != value)
                {
                    _saturdayLocationID = value;
                    RaisePropertyChanged("SaturdayLocationID");
                }
            }
        }
        /// <summary>
        /// Starts as "" so readers never get null before a value is set.
        /// </summary>
        string _saturdayOther = "";
        public string SaturdayOther
        {
            get { return _saturdayOther; }
            set
            {
                if (_saturdayOther != value)
                {
                    _saturdayOther = value;
                    RaisePropertyChanged("SaturdayOther");
                }
            }
        }

        /// <summary>
        /// Sunday mirrors the Saturday fields, with the same defaults: index 1, a null time,
        /// location 0 and "" text.
        /// </summary>
        int _sundayTimeCategoryIndex = 1;
        public int SundayTimeCategoryIndex
        {
            get { return _sundayTimeCategoryIndex; }
            set
            {
                if (_sundayTimeCategoryIndex != value)
                {
                    _sundayTimeCategoryIndex = value;
                    RaisePropertyChanged("SundayTimeCategoryIndex");
                }
            }
        }
        DateTime? _sundayTime;
        public DateTime? SundayTime
        {
            get { return _sundayTime; }
            set
            {
                if (_sundayTime != value)
                {
                    _sundayTime = value;
                    RaisePropertyChanged("SundayTime");
                }
            }
        }

        int _sundayLocationID;
        public int SundayLocationID
        {
            get { return _sundayLocationID; }
            set
            {
                if (_sundayLocationID != value)
                {
                    _sundayLocationID = value;
                    RaisePropertyChanged("SundayLocationID");
                }
            }
        }
        string _sundayOther = "";
        public string SundayOther
        {
            get { return _sundayOther; }
            set
            {
                if (_sundayOther != value)
                {
                    _sundayOther = value;
                    RaisePropertyChanged("SundayOther");
                }
            }
        }

    }
}
