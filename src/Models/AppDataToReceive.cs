/*
 * Bindable entry describing one incoming piece of app data: its kind, the person it concerns, an
 * identifier, the raw payload, and description and preview text for display. Each setter stores
 * the value and raises a change notification only when the new value differs from the current one,
 * so bound views refresh without redundant events.
 */
using MicroMvvm;
using Newtonsoft.Json;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public class AppDataToReceive : ObservableObject
    {
        private AppDataToReceiveTypes _type;
        private int _personID;
        private string _dataID;
        private string _data;
        /// <summary>
        /// Description and preview start as empty strings, so bound text shows blank rather than
        /// null until it is filled in.
        /// </summary>
        private string _description = "";
        private string _preview = "";
        private bool _isSelected;

        public AppDataToReceiveTypes Type { get { return _type; } set { if (_type != value) { _type = value; RaisePropertyChanged("Type"); } } }
        public int PersonID { get { return _personID; } set { if (_personID != value) { _personID = value; RaisePropertyChanged("PersonID"); } } }
        public string DataID { get { return _dataID; } set { if (_dataID != value) { _dataID = value; RaisePropertyChanged("DataID"); } } }
        public string Data { get { return _data; } set { if (_data != value) { _data = value; RaisePropertyChanged("Data"); } } }
        public string Description { get { return _description; } set { if (_description != value) { _description = value; RaisePropertyChanged("Description"); } } }
        public string Preview { get { return _preview; } set { if (_preview != value) { _preview = value; RaisePropertyChanged("Preview"); } } }
        /// <summary>
        /// Selection is view state only and is left out of JSON, so a serialized item carries no
        /// selection.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get { return _isSelected; } set { if (_isSelected != value) { _isSelected = value; RaisePropertyChanged("IsSelected"); } } }
    }
}
