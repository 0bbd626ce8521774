/*
 * Describes one notification sent to a device. PersonName, DeviceName and Result are observable
 * for display, while ID, DeviceToken, Title and Description are plain properties.
 */
using JW_Scheduler.UI_Objects;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using MicroMvvm;
using Newtonsoft.Json;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.XlsIO.Parser.Biff_Records.Charts;

namespace JW_Scheduler.Models
{
    public class Notification : ObservableObject
    {
        public string PersonName
        {
            get { return _personName; }
            set
            {
                if (_personName != value)
                {
                    _personName = value;
                    RaisePropertyChanged("PersonName");
                }
            }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                if (_deviceName != value)
                {
                    _deviceName = value;
                    RaisePropertyChanged("DeviceName");
                }
            }
        }

        /// <summary>
        /// These backing fields start as "", so the observable properties never read as null unless
        /// null is assigned.
        /// </summary>
        private string _personName = "";
        private string _deviceName = "";
        private string _result = "";

        public string Result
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



        /// <summary>
        /// These auto-properties raise no PropertyChanged, so a view bound to them will not refresh
        /// if they change after binding. Unlike the three observable strings, they also start as
        /// null rather than "".
        /// </summary>
        public int ID { get; set; }

        public string DeviceToken { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }


    }
}
