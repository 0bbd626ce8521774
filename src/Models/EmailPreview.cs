/*
 * Carries a Name with the Subject and Message text of a message to preview, as bindable properties
 * that raise a change notification only when a value actually changes.
 */
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class EmailPreview : ObservableObject
    {
        private string _name = "";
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

        private string _subject = "";
        public string Subject
        {
            get { return _subject; }
            set
            {
                if (_subject != value)
                {
                    _subject = value;
                    RaisePropertyChanged("Subject");
                }
            }
        }

        /// <summary>
        /// All three strings start empty rather than null, so a fresh preview reads blank text
        /// without null checks.
        /// </summary>
        private string _message = "";
        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }
    }
}
