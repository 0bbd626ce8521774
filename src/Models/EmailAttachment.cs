/*
 * Describes one file attached to an outgoing email: a display Name, the FilePath of the file, and
 * two flags, MultiplePersons and ShowGroupName. As in the other models here, each setter raises a
 * change notification only when the new value differs from the stored one.
 */
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class EmailAttachment : ObservableObject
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

        /// <summary>
        /// Starts as an empty string, so a new attachment has no path until one is assigned.
        /// </summary>
        private string _filePath = "";
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    RaisePropertyChanged("FilePath");
                }
            }
        }

        /// <summary>
        /// Both flags start false, since bool fields begin unset.
        /// </summary>
        private bool _multiplePersons;
        public bool MultiplePersons
        {
            get { return _multiplePersons; }
            set
            {
                if (_multiplePersons != value)
                {
                    _multiplePersons = value;
                    RaisePropertyChanged("MultiplePersons");
                }
            }
        }

        private bool _showGroupName;
        public bool ShowGroupName
        {
            get { return _showGroupName; }
            set
            {
                if (_showGroupName != value)
                {
                    _showGroupName = value;
                    RaisePropertyChanged("ShowGroupName");
                }
            }
        }
    }
}
