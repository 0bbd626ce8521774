/*
 * Observable cell for one day slot. It holds a nullable day number whose presence drives
 * IsEnabled, plus a display text that is set separately.
 */
using MicroMvvm;
using Newtonsoft.Json;
using JW_Scheduler;

namespace JW_Scheduler.Models
{
    public class FieldServiceScheduleByMonthDay : ObservableObject
    {
        private int? _day;
        public int? Day
        {
            get
            {
                return _day;
            }
            set
            {
                if (_day != value)
                {
                    _day = value;
                    RaisePropertyChanged("Day");
                    // IsEnabled has no setter and is computed from Day, so its notification has to
                    // be raised here; otherwise listeners of IsEnabled are never told that it
                    // changed.
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
      
        public bool IsEnabled
        {
            get
            {
                // Only a null Day disables the cell; any number, including 0, enables it.
                return Day != null;
            }
        }

        private string _dayText;
        public string DayText
        {
            get
            {
                return _dayText;
            }
            set
            {
                // DayText is independent of Day, so setting Day leaves this text unchanged.
                if (_dayText != value)
                {
                    _dayText = value;
                    RaisePropertyChanged("DayText");
                }
            }
        }

    }
}
