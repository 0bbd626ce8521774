/*
 * Observable holder for twelve speaker name strings, one per numbered slot. Each property's setter
 * writes the backing field and raises a change notification only when the new string differs from
 * the old one. The slots are independent: nothing here links, orders or validates them, so bound
 * views update slot by slot as each value is assigned.
 */
using MicroMvvm;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Derives from ObservableObject so the setters can call RaisePropertyChanged; the plain
    /// Display rows in the other files here lack that base and raise nothing.
    /// </summary>
    public class DisplayAwaySpeakers : ObservableObject
    {
        /// <summary>
        /// All twelve slots start as "" rather than null.
        /// </summary>
        private string _speaker1 = "";
        private string _speaker2 = "";
        private string _speaker3 = "";
        private string _speaker4 = "";
        private string _speaker5 = "";
        private string _speaker6 = "";
        private string _speaker7 = "";
        private string _speaker8 = "";
        private string _speaker9 = "";
        private string _speaker10 = "";
        private string _speaker11 = "";
        private string _speaker12 = "";

        public string Speaker1
        {
            get { return _speaker1; }
            set
            {
                // String != compares contents, not references, so assigning an equal string raises
                // nothing. Assigning null to an empty slot counts as a change and stores null.
                if (_speaker1 != value)
                {
                    _speaker1 = value;
                    // The name passed here must match the property name exactly; if a rename
                    // misses this string, bindings to Speaker1 stop receiving updates. The same
                    // holds for every slot below.
                    RaisePropertyChanged("Speaker1");
                }
            }
        }
        public string Speaker2
        {
            get { return _speaker2; }
            set
            {
                if (_speaker2 != value)
                {
                    _speaker2 = value;
                    // Same pattern as Speaker1; each slot raises only its own name, so changing
                    // one slot never refreshes another.
                    RaisePropertyChanged("Speaker2");
                }
            }
        }
        public string Speaker3
        {
            get { return _speaker3; }
            set
            {
                if (_speaker3 != value)
                {
                    _speaker3 = value;
                    RaisePropertyChanged("Speaker3");
                }
            }
        }
        public string Speaker4
        {
            get { return _speaker4; }
            set
            {
                if (_speaker4 != value)
                {
                    _speaker4 = value;
                    RaisePropertyChanged("Speaker4");
                }
            }
        }
        public string Speaker5
        {
            get { return _speaker5; }
            set
            {
                if (_speaker5 != value)
                {
                    _speaker5 = value;
                    RaisePropertyChanged("Speaker5");
                }
            }
        }
        public string Speaker6
        {
            get { return _speaker6; }
            set
            {
                if (_speaker6 != value)
                {
                    _speaker6 = value;
                    RaisePropertyChanged("Speaker6");
                }
            }
        }
        public string Speaker7
        {
            get { return _speaker7; }
            set
            {
                if (_speaker7 != value)
                {
                    _speaker7 = value;
                    RaisePropertyChanged("Speaker7");
                }
            }
        }
        public string Speaker8
        {
            get { return _speaker8; }
            set
            {
                if (_speaker8 != value)
                {
                    _speaker8 = value;
                    RaisePropertyChanged("Speaker8");
                }
            }
        }
        public string Speaker9
        {
            get { return _speaker9; }
            set
            {
                if (_speaker9 != value)
                {
                    _speaker9 = value;
                    RaisePropertyChanged("Speaker9");
                }
            }
        }
        public string Speaker10
        {
            get { return _speaker10; }
            set
            {
                if (_speaker10 != value)
                {
                    _speaker10 = value;
                    RaisePropertyChanged("Speaker10");
                }
            }
        }
        public string Speaker11
        {
            get { return _speaker11; }
            set
            {
                if (_speaker11 != value)
                {
                    _speaker11 = value;
                    RaisePropertyChanged("Speaker11");
                }
            }
        }
        public string Speaker12
        {
            get { return _speaker12; }
            set
            {
                if (_speaker12 != value)
                {
                    _speaker12 = value;
                    // Last slot; a thirteenth speaker would need its own field, property and
                    // notification name in the same pattern.
                    RaisePropertyChanged("Speaker12");
                }
            }
        }
    }
}
