/*
 * Represents one request for public speakers, naming a requesting and a requested congregation,
 * and uses the same pattern of short Json.NET keys and setters that notify only on change. The
 * copy constructor builds a new request from another, giving it fresh collections that still share
 * the elements inside them. Delete keeps a short excerpt of the request log, blanks identifiers
 * and dates, and sets an expiry date from the current UTC time. AddSpeaker and AddOutline edit the
 * speaker-and-outline list in place and raise the property notification themselves, since changing
 * the list's contents never passes through its setter.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace JW_Scheduler.Models
{
    public class PublicSpeakerRequest : ObservableObject
    {
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        public PublicSpeakerRequest() { }

        /// <summary>
        /// Copies field by field through the setters. DateRequested, SpeakerID, PersonID,
        /// OutlineNumber and Status are not copied and keep their defaults. A null collection on
        /// the source makes ToList throw.
        /// </summary>
        public PublicSpeakerRequest(PublicSpeakerRequest publicSpeakerRequest)
        {
            ID = publicSpeakerRequest.ID;
            Timestamp = publicSpeakerRequest.Timestamp;
            Deleted = publicSpeakerRequest.Deleted;
            ExpiryDate = publicSpeakerRequest.ExpiryDate;
            DeleteLog = publicSpeakerRequest.DeleteLog;
            CircuitID = publicSpeakerRequest.CircuitID;
            Date = publicSpeakerRequest.Date;
            RequesterCongregationID = publicSpeakerRequest.RequesterCongregationID;
            RequestedCongregationID = publicSpeakerRequest.RequestedCongregationID;
            RequestStatus = publicSpeakerRequest.RequestStatus;
            // ToList builds a fresh list, so adding to or removing from the copy's collections
            // leaves the source's untouched. The pair objects inside are shared, so a change made
            // through one pair is seen by both requests.
            RequestedDates = publicSpeakerRequest.RequestedDates.ToList().ToObservableCollection();
            RequestedSpeakersAndOutlines = publicSpeakerRequest.RequestedSpeakersAndOutlines.ToList().ToObservableCollection();
            Message = publicSpeakerRequest.Message;
            PublicSpeakerRequestApprovals = publicSpeakerRequest.PublicSpeakerRequestApprovals.ToList().ToObservableCollection();
            ActionRequired = publicSpeakerRequest.ActionRequired;
            RequestLog = publicSpeakerRequest.RequestLog;
        }

        public int ID { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Same mapping as in the congregation record: an incoming "ts" fills Timestamp and is
        /// never written back.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Message, RequestStatus, Status, ActionRequired and the three collections keep their
        /// values.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            // This must run before RequestLog is cleared below. Take(25) stops early on shorter
            // logs: a 40-character log gives its first 25 characters plus "...", 28 in all, and a
            // 10-character log gives all 10 plus "...".
            DeleteLog = new string(RequestLog.Take(25).ToArray()) + "...";
            Timestamp = timestamp;
            // The chain sets DateRequested, then Date, to DateTime.MinValue. blankDate receives
            // the same value but is reused below only to hold the current UTC time.
            var blankDate = Date = DateRequested = DateTime.MinValue;
            CircuitID = RequesterCongregationID = RequestedCongregationID = SpeakerID = RequestLog = "";
            PersonID = OutlineNumber = 0;
            blankDate = DateTime.UtcNow;
            ExpiryDate = blankDate.AddDays(JW_Scheduler.UI_Objects.ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private string _circuitID = "";

        [JsonProperty(PropertyName = "a")]
        public string CircuitID
        {
            get { return _circuitID; }
            set
            {
                if (_circuitID != value)
                {
                    _circuitID = value;
                    RaisePropertyChanged("CircuitID");
                }
            }
        }

        private DateTime _date;

        [JsonProperty(PropertyName = "b")]
        public DateTime Date
        {
            get { return _date; }
            set
            {
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged("Date");
                }
            }
        }

        /// <summary>
        /// Unlike the other strings, the two congregation IDs start as null, so code reading a
        /// freshly built request must allow for null.
        /// </summary>
        private string _requesterCongregationID;

        [JsonProperty(PropertyName = "d")]
        public string RequesterCongregationID
        {
            get { return _requesterCongregationID; }
            set
            {
                if (_requesterCongregationID != value)
                {
                    _requesterCongregationID = value;
                    RaisePropertyChanged("RequesterCongregationID");
                }
            }
        }

        private string _requestedCongregationID;

        [JsonProperty(PropertyName = "e")]
        public string RequestedCongregationID
        {
            get { return _requestedCongregationID; }
            set
            {
                if (_requestedCongregationID != value)
                {
                    _requestedCongregationID = value;
                    RaisePropertyChanged("RequestedCongregationID");
                }
            }
        }
         
        private DateTime _dateRequested;

        [JsonProperty(PropertyName = "c")]
        public DateTime DateRequested
        {
            get { return _dateRequested; }
            set
            {
                if (_dateRequested != value)
                {
                    _dateRequested = value;
                    RaisePropertyChanged("DateRequested");
                }
            }
        }

        private string _speakerID = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "f")]
        public string SpeakerID  
        {
            get { return _speakerID; }
            set
            {
                if (_speakerID != value)
                {
                    _speakerID = value;
                    RaisePropertyChanged("SpeakerID");
                }
            }
        }

        private int _personID;

        [JsonProperty(PropertyName = "g")]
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

        private int _outlineNumber;

        [JsonProperty(PropertyName = "h")]
        public int OutlineNumber
        {
            get { return _outlineNumber; }
            set
            {
                if (_outlineNumber != value)
                {
                    _outlineNumber = value;
                    RaisePropertyChanged("OutlineNumber");
                }
            }
        }

        private PublicSpeakerRequestStatus _status;

        /// <summary>
        /// Status and RequestStatus use two different enum types, under keys "i" and "k"; the copy
        /// constructor carries only RequestStatus.
        /// </summary>
        [JsonProperty(PropertyName = "i")]
        public PublicSpeakerRequestStatus Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        private PublicSpeakerRequestStatuses _requestStatus;

        [JsonProperty(PropertyName = "k")]
        public PublicSpeakerRequestStatuses RequestStatus
        {
            get { return _requestStatus; }
            set
            {
                if (_requestStatus != value)
                {
                    _requestStatus = value;
                    RaisePropertyChanged("RequestStatus");
                }
            }
        }

        private ObservableCollection<DateTime> _requestedDates = new ObservableCollection<DateTime>();

        [JsonProperty(PropertyName = "l")]
        public ObservableCollection<DateTime> RequestedDates
        {
            get { return _requestedDates; }
            set
            {
                // The guard compares references, so only assigning a different collection notifies
                // here. Item changes raise the collection's own events instead; the other
                // collection setters work the same way.
                if (_requestedDates != value)
                {
                    _requestedDates = value;
                    RaisePropertyChanged("RequestedDates");
                }
            }
        }

        private ObservableCollection<PublicSpeakerRequestSpeakerAndOutlinePair> _requestedSpeakersAndOutlines = new ObservableCollection<PublicSpeakerRequestSpeakerAndOutlinePair>();

        [JsonProperty(PropertyName = "m")]
        public ObservableCollection<PublicSpeakerRequestSpeakerAndOutlinePair> RequestedSpeakersAndOutlines
        {
            get { return _requestedSpeakersAndOutlines; }
            set
            {
                if (_requestedSpeakersAndOutlines != value)
                {
                    _requestedSpeakersAndOutlines = value;
                    RaisePropertyChanged("RequestedSpeakersAndOutlines");
                }
            }
        }

        private string _message = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "n")]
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

        private ObservableCollection<PublicSpeakerRequestApproval> _publicSpeakerRequestApprovals = new ObservableCollection<PublicSpeakerRequestApproval>();

        [JsonProperty(PropertyName = "p")]
        public ObservableCollection<PublicSpeakerRequestApproval> PublicSpeakerRequestApprovals
        {
            get { return _publicSpeakerRequestApprovals; }
            set
            {
                if (_publicSpeakerRequestApprovals != value)
                {
                    _publicSpeakerRequestApprovals = value;
                    RaisePropertyChanged("PublicSpeakerRequestApprovals");
                }
            }
        }

        private bool _actionRequired;

        [JsonProperty(PropertyName = "o")]
        public bool ActionRequired
        {
            get { return _actionRequired; }
            set
            {
                if (_actionRequired != value)
                {
                    _actionRequired = value;
                    RaisePropertyChanged("ActionRequired");
                }
            }
        }

        private string _requestLog = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "j")]
        public string RequestLog
        {
            get { return _requestLog; }
            set
            {
                if (_requestLog != value)
                {
                    _requestLog = value;
                    RaisePropertyChanged("RequestLog");
                }
            }
        }

        /// <summary>
        /// There is no duplicate check: adding the same speakerID twice gives two pairs, and
        /// AddOutline then only ever reaches the first. Add alone raises only the collection's own
        /// events, so the explicit notification tells listeners on this property.
        /// </summary>
        public void AddSpeaker(string speakerID)
        {
            RequestedSpeakersAndOutlines.Add(new PublicSpeakerRequestSpeakerAndOutlinePair() { SpeakerID = speakerID });
            RaisePropertyChanged("RequestedSpeakersAndOutlines");
        }

        /// <summary>
        /// Finds the first pair for the speaker and passes the outline to it. If the speaker was
        /// never added, nothing changes and no notification is raised.
        /// </summary>
        public void AddOutline(string speakerID, int outline)
        {
            var existing = RequestedSpeakersAndOutlines.FirstOrDefault(x => x.SpeakerID == speakerID);
            if (existing != null)
            {
                existing.AddOutline(outline);
                RaisePropertyChanged("RequestedSpeakersAndOutlines");
            }
        }
    }
}
