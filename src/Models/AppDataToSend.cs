/*
 * Selectable entry for one kind of data that can be sent, with how many items of that kind there
 * are.
 */
using MicroMvvm;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public class AppDataToSend : ObservableObject
    {
        private AppDataToSendTypes _type;
        private bool _isSelected;

        public AppDataToSendTypes Type { get { return _type; } set { if (_type != value) { _type = value; RaisePropertyChanged("Type"); } } }
        /// <summary>
        /// Count raises no change notification, unlike Type and IsSelected, so bound views see only
        /// the value present when they read it.
        /// </summary>
        public int Count { get; set; }
        public bool IsSelected { get { return _isSelected; } set { if (_isSelected != value) { _isSelected = value; RaisePropertyChanged("IsSelected"); } } }
    }
}
