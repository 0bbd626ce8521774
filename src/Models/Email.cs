/*
 * Holds one email recipient as bindable properties: who the person is (PersonID, display, first
 * and last name, address), whether they get a CC or BCC copy, and the send outcome as an
 * EmailResultTypes value. Each setter compares the new value with the stored one and calls
 * RaisePropertyChanged with the property's name only when they differ, so assigning an equal value
 * raises nothing. The string fields start as empty strings rather than null, so a fresh instance
 * reads "" for names and address.
 */
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class Email : ObservableObject
    {
        /// <summary>
        /// SendCc and SendBcc are independent flags, and nothing here stops both from being true at
        /// once.
        /// </summary>
        private bool _sendCc;
        public bool SendCc
        {
            get { return _sendCc; }
            set
            {
                if (_sendCc != value)
                {
                    _sendCc = value;
                    // The string passed must match the property name exactly; renaming the
                    // property without this string leaves notifications naming a property that no
                    // longer exists.
                    RaisePropertyChanged("SendCc");
                }
            }
        }

        private bool _sendBcc;
        public bool SendBcc
        {
            get { return _sendBcc; }
            set
            {
                if (_sendBcc != value)
                {
                    _sendBcc = value;
                    RaisePropertyChanged("SendBcc");
                }
            }
        }

        /// <summary>
        /// PersonID is kept as a string, not a number, and starts empty, so an unset recipient
        /// reads "" here.
        /// </summary>
        private string _personID = "";
        public string PersonID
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

        private string _displayName = "";
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    RaisePropertyChanged("DisplayName");
                }
            }
        }
        private string _firstName = "";
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    RaisePropertyChanged("FirstName");
                }
            }
        }

        private string _lastName = "";
        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    RaisePropertyChanged("LastName");
                }
            }
        }

        private string _emailAddress = "";
        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                if (_emailAddress != value)
                {
                    _emailAddress = value;
                    RaisePropertyChanged("EmailAddress");
                }
            }
        }

        /// <summary>
        /// Result holds the enum's zero value until a send outcome is assigned.
        /// </summary>
        private EmailResultTypes _result;
        public EmailResultTypes Result
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    RaisePropertyChanged("Result");
                }
            }
        }
    }
}
