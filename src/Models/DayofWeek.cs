/*
 * Pairs a day number with a name, and raises a change notification only when the assigned value
 * differs from the stored one.
 */
using MicroMvvm;

namespace JW_Scheduler.Models
{
    class DayofWeek : ObservableObject
    {
        int _number;
        string _name;

        public DayofWeek(int number, string name)
        {
            _number = number;
            _name = name;
        }


        /// <summary>
        /// Leaves the number at zero and the name null until the setters assign them.
        /// </summary>
        public DayofWeek()
        {
        }

        public int Number
        {
            get { return _number; }
            set
            {
                // The equality check means assigning the same number again raises no notification.
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged("Number");
                }
            }
        }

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
    }
}
