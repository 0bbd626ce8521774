/*
 * Records one person's reservation of a shift position for public witnessing, shaped for Json.NET
 * with short keys and with change notifications on its setters. Setting Date also moves ExpiryDate
 * to a fixed number of days after that date, so a live reservation expires relative to its own
 * date. Delete then replaces that expiry with one counted from the current time.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;

namespace JW_Scheduler.Models
{
    public class PublicWitnessingReservation : ObservableObject
    {
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        public PublicWitnessingReservation() { }
        /// <summary>
        /// Copies only ID, Date, ShiftID, PersonID and Position; Timestamp, Deleted and DeleteLog
        /// start fresh. Because Date goes through its setter, the copy's ExpiryDate is recomputed
        /// from the date. The exception is a source date of DateTime.MinValue, where the setter
        /// sees no change and the expiry stays at its default.
        /// </summary>
        public PublicWitnessingReservation(PublicWitnessingReservation publicWitnessingReservation) 
        {
            ID = publicWitnessingReservation.ID;
            Date = publicWitnessingReservation.Date;
            ShiftID = publicWitnessingReservation.ShiftID;
            PersonID = publicWitnessingReservation.PersonID;
            Position = publicWitnessingReservation.Position;
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public int ID { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        public void Delete(long timestamp)
        {
            Deleted = true;
            // Built before any field is cleared, so it records the values being removed, with the
            // date written as year-month-day.
            DeleteLog = "Person ID: " + PersonID + ", Date: " + Date.ToString("yyyy-MM-dd") + ", Shift ID: " + ShiftID + ", Position: " + Position;
            Timestamp = timestamp;
            // Resetting Date runs its setter, which sets ExpiryDate from DateTime.MinValue, so the
            // ExpiryDate line below must come after it. If Date is already MinValue, the setter
            // does nothing.
            Date = DateTime.MinValue;
            // PersonID is left as it was.
            ShiftID = Position = 0;
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private DateTime _date;

        [JsonProperty(PropertyName = "d")]
        public DateTime Date
        {
            get { return _date; }
            set
            {
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged("Date");
                    // The expiry follows every change of date: a date D gives D plus
                    // DATA_EXPIRY_DAYS_PUBLIC_WITNESSING_RESERVATION days. When Json.NET reads the
                    // "d" key after ExpiryDate, this line replaces the stored expiry.
                    ExpiryDate = value.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_WITNESSING_RESERVATION);
                }
            }
        }

        private int _shiftID;

        [JsonProperty(PropertyName = "sID")]
        public int ShiftID
        {
            get { return _shiftID; }
            set
            {
                if (_shiftID != value)
                {
                    _shiftID = value;
                    RaisePropertyChanged("ShiftID");
                }
            }
        }

        private int _personID;

        [JsonProperty(PropertyName = "pID")]
        public int PersonID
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

        private int _position;

        [JsonProperty(PropertyName = "p")]
        public int Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    RaisePropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Excluded from JSON, so it reads back false after deserialization.
        /// </summary>
        [JsonIgnore]
        public bool SendToApp { get; set; }
    }
}
