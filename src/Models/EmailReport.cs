/*
 * Holds one row of an email sending report: the recipient's ID, display name and address, their
 * Gender and Privilege, the send Result with a text ResultString, and an AttachmentPath. Each
 * observable setter raises a notification only on an actual change. CongregationLanguageUI is a
 * plain auto-property that raises nothing, and each report gets its own new ProgramUI at
 * construction, so it is not null on a fresh object.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class EmailReport : ObservableObject
    {
        /// <summary>
        /// ID starts at 0 until a value is assigned.
        /// </summary>
        private int _id;
        public int ID
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("ID");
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

        private string _email = "";
        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged("Email");
                }
            }
        }

        /// <summary>
        /// Gender starts explicitly as Gender.Female rather than whatever default value the enum
        /// has.
        /// </summary>
        private Gender _gender = Gender.Female;
        public Gender Gender
        {
            get { return _gender; }
            set
            {
                if (_gender != value)
                {
                    _gender = value;
                    RaisePropertyChanged("Gender");
                }
            }
        }

        private Privilege _privilege;
        public Privilege Privilege
        {
            get { return _privilege; }
            set
            {
                if (_privilege != value)
                {
                    _privilege = value;
                    RaisePropertyChanged("Privilege");
                }
            }
        }

        /// <summary>
        /// Result and ResultString are separate fields; setting one does not update the other.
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

        private string _resultString = "";
        public string ResultString
        {
            get { return _resultString; }
            set
            {
                if (_resultString != value)
                {
                    _resultString = value;
                    RaisePropertyChanged("ResultString");
                }
            }
        }

        private string _attachmentPath = "";
        public string AttachmentPath
        {
            get { return _attachmentPath; }
            set
            {
                if (_attachmentPath != value)
                {
                    _attachmentPath = value;
                    RaisePropertyChanged("AttachmentPath");
                }
            }
        }

        /// <summary>
        /// Assigning a different ProgramUI here raises no notification; only the observable
        /// properties above do.
        /// </summary>
        public ProgramUI CongregationLanguageUI { get; set; } = new ProgramUI();
    }

}
