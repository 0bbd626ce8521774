/*
 * Observable model for one unit at a territory address, linked by TerritoryAddressID, holding its
 * number, a numeric status and a not-at-home attempt count. Each setter raises change notification
 * only when the value actually differs, and JSON uses short keys. Setting Status also announces
 * the derived IsNotAtHome and may seed the attempt count.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class TerritoryAddressUnit : MicroMvvm.ObservableObject
    {
        /// <summary>
        /// ID has no JsonProperty attribute, so it serializes under its own name and never raises
        /// change notification.
        /// </summary>
        public int ID { get; set; }

        [JsonProperty(PropertyName = "ts")]
        public long Timestamp { get; set; }

        private int _territoryAddressID;
        [JsonProperty(PropertyName = "a")]
        public int TerritoryAddressID
        {
            get { return _territoryAddressID; }
            set
            {
                if (_territoryAddressID != value)
                {
                    _territoryAddressID = value;
                    this.RaisePropertyChanged("TerritoryAddressID");
                }
            }
        }


        private string _number = "";
        /// <summary>
        /// DefaultValue declares the empty string as the default that Json.NET compares against
        /// under its default-value handling settings.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string Number
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    this.RaisePropertyChanged("Number");
                }
            }
        }

        private int _status;
        [JsonProperty(PropertyName = "c")]
        public int Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    this.RaisePropertyChanged("Status");
                    // IsNotAtHome is computed from Status, so it has to be announced here for
                    // bound views to refresh.
                    this.RaisePropertyChanged("IsNotAtHome");
                    // Example: moving from status 0 to 1 with NotHomeAttempt 0 sets it to 1; an
                    // existing count of 2 is kept, and no other status resets it.
                    if (value == 1 && NotHomeAttempt == 0)
                    {
                        NotHomeAttempt = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Derived from Status, so it is left out of JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsNotAtHome { get { return Status == 1; } }

        private int _notHomeAttempt;
        [JsonProperty(PropertyName = "d")]
        public int NotHomeAttempt
        {
            get { return _notHomeAttempt; }
            set
            {
                if (_notHomeAttempt != value)
                {
                    _notHomeAttempt = value;
                    this.RaisePropertyChanged("NotHomeAttempt");
                }
            }
        }
    }
}
