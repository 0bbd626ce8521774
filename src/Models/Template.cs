/*
 * Describes one selectable template for UI binding. Type, LanguageCode, Name, Size and Multiple
 * keep backing fields and raise PropertyChanged through ObservableObject only when their value
 * actually changes. FilePath, Thumbnail and Custom are plain auto-properties, so changing them
 * does not notify bound views.
 */
using System.Drawing;
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class Template : ObservableObject
    {
        public Template()
        {

        }

        private string _type = "";
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                // Comparing first means that assigning the same string again raises no event, so
                // bound views are not refreshed for nothing; string != compares contents, not
                // references.
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged(nameof(Type));
                }
            }
        }

        private string _languageCode = "";
        public string LanguageCode
        {
            get
            {
                return _languageCode;
            }
            set
            {
                if (_languageCode != value)
                {
                    _languageCode = value;
                    RaisePropertyChanged(nameof(LanguageCode));
                }
            }
        }

        private string _name = "";
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public string FilePath { get; set; } = "";

        private string _size = "";
        public string Size
        {
            get
            {
                return _size;
            }
            set
            {
                if (_size != value)
                {
                    _size = value;
                    RaisePropertyChanged(nameof(Size));
                }
            }
        }

        /// <summary>
        /// Starts at 1 rather than the int default of 0, and the setter accepts any value,
        /// including zero or negatives.
        /// </summary>
        private int _multiple = 1;
        public int Multiple
        {
            get
            {
                return _multiple;
            }
            set
            {
                if (_multiple != value)
                {
                    _multiple = value;
                    RaisePropertyChanged(nameof(Multiple));
                }
            }
        }

        /// <summary>
        /// Thumbnail has no initializer, so it stays null until assigned.
        /// </summary>
        public Image Thumbnail { get; set; }
        public bool Custom { get; set; }
    }
}
