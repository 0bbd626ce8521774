/*
 * Bindable, serializable scheduled assignment that manages its own expiry and deletion for
 * syncing. Changing Date or Type recomputes ExpiryDate through SetExpiryDate, with the day count
 * chosen by assignment type. Delete turns the record into a tombstone: it keeps a one-line summary
 * in DeleteLog, stamps the caller's timestamp, blanks the linked and personal fields and sets the
 * expiry from the current time, after which SetExpiryDate leaves it alone. JSON keys are mostly
 * single letters; Timestamp, Deleted and ExpiryDate are written even when they hold default
 * values, and the older "ts" key still loads into Timestamp.
 */
using System;
using System.ComponentModel;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class Assignment : ObservableObject
    {
        public int ID { get; set; }

        /// <summary>
        /// Included even at zero, so every saved record carries a timestamp regardless of the
        /// serializer's default-value setting.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }
        /// <summary>
        /// Having no getter, this property is only read from JSON and never written out, so newly
        /// saved files carry only the Timestamp key.
        /// </summary>
        [JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } } //Used internally to convert from Log v1 to Log v2. Anything that sets this will also set Timestamp. Used when loading from JSON.

        /// <summary>
        /// Written even when false, so each saved record states its deletion flag explicitly.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Marks the assignment deleted instead of removing it; Date, Type, PersonID,
        /// NeighborCongregationID, Song and the confirmation flags are not cleared here.
        /// </summary>
        public void Delete(long timestamp)
        {
            // Set first, because SetExpiryDate checks it: once true, later Date or Type changes
            // can no longer overwrite the deletion expiry set below.
            Deleted = true;
            // The summary reads Date, Type and PersonID, none of which this method clears; for
            // example a LocalPublicTalk for person 12 gives "<yyyy-MM-dd> - LocalPublicTalk -
            // PersonID: 12".
            DeleteLog = Date.ToString("yyyy-MM-dd") + " - " + Type.ToString() + " - PersonID: " + PersonID;
            Timestamp = timestamp;
            // Chained assignment sets all four numbers to 0; each setter raises its own
            // notification only if its value was nonzero.
            RequestID = ShiftID = FieldServiceMeetingID = OutlineNumber = 0;
            // -2 matches the field's initial value and its DefaultValue attribute, so a deleted
            // record reads as having no group set.
            LanguageGroupID = -2;
            OutlineName = PersonName = PublicSpeakerCongregationID = OutgoingTalkCongregationID = VisitingSpeakerName = VisitingCongregationName = Notes = "";
            // Counted from the current UTC time rather than from Date, so even an assignment dated
            // long ago gets the full deleted-data period.
            ExpiryDate = System.DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        /// <summary>
        /// Adds one of three day counts to Date, chosen by Type: local public talk, away public
        /// talk, or any other type. Runs from the Date and Type setters, including while JSON is
        /// loaded, so when ExpiryDate is read before "dt" or "a" the loaded value is replaced by
        /// the recomputed one for a record not yet marked deleted. Does nothing once Deleted is
        /// true.
        /// </summary>
        public void SetExpiryDate()
        {
            if(!Deleted)
            {
                if(Type == AssignmentTypes.LocalPublicTalk)
                    ExpiryDate = Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_ASSIGNMENT_LOCAL_PUBLIC_TALK);
                else if(Type == AssignmentTypes.AwayPublicTalk)
                    ExpiryDate = Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_ASSIGNMENT_AWAY_PUBLIC_TALK);
                else
                    ExpiryDate = Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_ASSIGNMENT_OTHER);
            }
        }

        private DateTime _date;
        [JsonProperty(PropertyName = "dt")]
        public DateTime Date { get { return _date; } set { if (_date != value) { _date = value; RaisePropertyChanged("Date"); SetExpiryDate(); } } }
        private AssignmentTypes _type;
        [JsonProperty(PropertyName = "a")]
        public AssignmentTypes Type { get { return _type; } set { if (_type != value) { _type = value; RaisePropertyChanged("Type"); SetExpiryDate(); } } }

        private int _languageGroupID = -2;
        /// <summary>
        /// DefaultValue(-2) tells the serializer that -2, not 0, is this property's default when
        /// default values are skipped or populated.
        /// </summary>
        [JsonProperty(PropertyName = "p"), DefaultValue(-2)]
        public int LanguageGroupID { get { return _languageGroupID; } set { if (_languageGroupID != value) { _languageGroupID = value; RaisePropertyChanged("LanguageGroupID"); } } }

        private int _personID;
        [JsonProperty(PropertyName = "b")]
        public int PersonID { get { return _personID; } set { if (_personID != value) { _personID = value; RaisePropertyChanged("PersonID"); RaisePropertyChanged("SpeakerID"); } } }

        private string _personName = "";
        [JsonProperty(PropertyName = "m"), DefaultValue("")]
        public string PersonName { get { return _personName; } set { if (_personName != value) { _personName = value; RaisePropertyChanged("PersonName"); } } }

        private string _neighborCongregationID = "";
        [JsonProperty(PropertyName = "s"), DefaultValue("")]
        public string NeighborCongregationID { get { return _neighborCongregationID; } set { if (_neighborCongregationID != value) { _neighborCongregationID = value; RaisePropertyChanged("NeighborCongregationID"); } } }

        private ScheduleAssignToTypes _assignTo;
        [JsonProperty(PropertyName = "t")]
        public ScheduleAssignToTypes AssignTo { get { return _assignTo; } set { if (_assignTo != value) { _assignTo = value; RaisePropertyChanged("AssignTo"); } } }

        private string _publicSpeakerCongregationID = "";
        [JsonProperty(PropertyName = "c"), DefaultValue("")]
        public string PublicSpeakerCongregationID { get { return _publicSpeakerCongregationID; } set { if (_publicSpeakerCongregationID != value) { _publicSpeakerCongregationID = value; RaisePropertyChanged("PublicSpeakerCongregationID"); RaisePropertyChanged("SpeakerID"); } } }
        /// <summary>
        /// Joins congregation ID and person ID with a hyphen, e.g. "A7" and 12 give "A7-12", while
        /// an empty congregation gives "-12"; computed each time and never stored.
        /// </summary>
        [JsonIgnore]
        public string SpeakerID { get { return PublicSpeakerCongregationID + "-" + PersonID.ToString(); } }

        private string _outgoingTalkCongregationID = "";
        [JsonProperty(PropertyName = "n"), DefaultValue("")]
        public string OutgoingTalkCongregationID { get { return _outgoingTalkCongregationID; } set { if (_outgoingTalkCongregationID != value) { _outgoingTalkCongregationID = value; RaisePropertyChanged("OutgoingTalkCongregationID"); } } }

        private string _visitingSpeakerName = "";
        [JsonProperty(PropertyName = "e"), DefaultValue("")]
        public string VisitingSpeakerName { get { return _visitingSpeakerName; } set { if (_visitingSpeakerName != value) { _visitingSpeakerName = value; RaisePropertyChanged("VisitingSpeakerName"); } } }

        private string _visitingCongregationName = "";
        [JsonProperty(PropertyName = "d"), DefaultValue("")]
        public string VisitingCongregationName { get { return _visitingCongregationName; } set { if (_visitingCongregationName != value) { _visitingCongregationName = value; RaisePropertyChanged("VisitingCongregationName"); } } }

        private int _outlineNumber;
        [JsonProperty(PropertyName = "f")]
        public int OutlineNumber { get { return _outlineNumber; } set { if (_outlineNumber != value) { _outlineNumber = value; RaisePropertyChanged("OutlineNumber"); } } }

        private string _outlineName = "";
        [JsonProperty(PropertyName = "g"), DefaultValue("")]
        public string OutlineName { get { return _outlineName; } set { if (_outlineName != value) { _outlineName = value; RaisePropertyChanged("OutlineName"); } } }

        private int? _song;
        /// <summary>
        /// Nullable, so an assignment can carry no song; a change between null and a number still
        /// counts as different and notifies.
        /// </summary>
        [JsonProperty(PropertyName = "h")]
        public int? Song { get { return _song; } set { if (_song != value) { _song = value; RaisePropertyChanged("Song"); } } }

        private bool _speakerConfirmed;
        [JsonProperty(PropertyName = "i")]
        public bool SpeakerConfirmed { get { return _speakerConfirmed; } set { if (_speakerConfirmed != value) { _speakerConfirmed = value; RaisePropertyChanged("SpeakerConfirmed"); } } }

        private bool _speakerAvailableHospitality;
        [JsonProperty(PropertyName = "r")]
        public bool SpeakerAvailableHospitality { get { return _speakerAvailableHospitality; } set { if (_speakerAvailableHospitality != value) { _speakerAvailableHospitality = value; RaisePropertyChanged("SpeakerAvailableHospitality"); } } }

        private int _fieldServiceMeetingID;
        [JsonProperty(PropertyName = "j")]
        public int FieldServiceMeetingID { get { return _fieldServiceMeetingID; } set { if (_fieldServiceMeetingID != value) { _fieldServiceMeetingID = value; RaisePropertyChanged("FieldServiceMeetingID"); } } }

        private string _notes = "";
        [JsonProperty(PropertyName = "o"), DefaultValue("")]
        public string Notes { get { return _notes; } set { if (_notes != value) { _notes = value; RaisePropertyChanged("Notes"); } } }

        private int _shiftID;
        [JsonProperty(PropertyName = "q")]
        public int ShiftID { get { return _shiftID; } set { if (_shiftID != value) { _shiftID = value; RaisePropertyChanged("ShiftID"); } } }

        private int _requestID;
        [JsonProperty(PropertyName = "k")]
        public int RequestID { get { return _requestID; } set { if (_requestID != value) { _requestID = value; RaisePropertyChanged("RequestID"); } } }

        private PublicSpeakerRequestStatus _status;
        [JsonProperty(PropertyName = "l")]
        public PublicSpeakerRequestStatus Status { get { return _status; } set { if (_status != value) { _status = value; RaisePropertyChanged("Status"); } } }


        // Not Saved
        [JsonIgnore]
        public bool SendToApp { get; set; }

        // This should never be set in the program except when deleting the assignment
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";
    }
}
