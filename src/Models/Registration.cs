/*
 * Holds one registration key string. It starts as null and raises a change notification only when
 * set to a different value.
 */
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class Registration : ObservableObject
    {
        string _registrationKey;
        public string RegistrationKey
        {
            get { return _registrationKey; }
            set
            {
                if (_registrationKey != value)
                {
                    _registrationKey = value;
                    RaisePropertyChanged("RegistrationKey");
                }
            }
        }

    }
}
