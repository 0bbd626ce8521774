/*
 * Holds three observable, JSON-serialized models: a document, an announcement and an event. Every
 * notifying setter raises its change event only when the new value differs, and some also raise
 * events for computed names built from them. Each Delete is a soft delete. It marks the item,
 * keeps its title or name in DeleteLog, stamps the given timestamp, blanks the content and
 * schedules expiry. Private setter-only members under older JSON names let previously saved data
 * fill the current properties when read. Events also recompute their expiry from their own dates.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Document entry for an information board, kind chosen by Type. Most properties are written
    /// under one- or two-letter JSON names.
    /// </summary>
    public class CongregationDocument : MicroMvvm.ObservableObject
    {
        public int ID { get; set; }
        /// <summary>
        /// Include keeps Timestamp in the JSON even under a serializer setting that leaves out
        /// default values, so a zero timestamp is still written.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public long Timestamp { get; set; }
        /// <summary>
        /// Has no getter, so it only takes part in deserialization: a value stored under "ts" is
        /// routed into Timestamp.
        /// </summary>
        [JsonProperty(PropertyName = "ts")] private long TimestampOLD { set { Timestamp = value; } }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public bool Deleted { get; set; }
        private DateTime _expiryDate;  //SCHEDULER ONLY USAGE
        /// <summary>
        /// Unlike ExpiryDateOLD, this property carries no JsonProperty name, so it is written under
        /// its own name.
        /// </summary>
        public DateTime ExpiryDate { get => _expiryDate; set { if (_expiryDate != value) { _expiryDate = value; RaisePropertyChanged("ExpiryDate"); } } }
        [JsonProperty(PropertyName = "h")] private DateTime ExpiryDateOLD { set { ExpiryDate = value; } }
        /// <summary>
        /// Soft delete: the object stays in place with Deleted set, so the deletion itself can be
        /// sent on with the given timestamp.
        /// </summary>
        public void Delete(long timestamp)
        {
            this.Deleted = true;
            // Must run before the title is blanked below; otherwise DeleteLog would receive the
            // empty string.
            this.DeleteLog = this.Title;
            this.Timestamp = timestamp;
            this.DisplayAfterDate = DateTime.MinValue;
            // Chained assignment sets all four strings to the empty string, each through its own
            // notifying setter.
            this.Title = this.AttachmentLocalPath = this.AttachmentDownloadURL = this.Link = "";
            this.AttachmentID = this.Order = 0;
            // Expiry counts DATA_EXPIRY_DAYS_DELETED_DATA days from UTC now, not from any stored
            // date.
            this.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
        [JsonProperty(PropertyName = "k")] public InformationBoardTypes Type { get => _type; set { if (_type != value) { _type = value; RaisePropertyChanged("Type"); } } }
        [JsonProperty(PropertyName = "j")] public DateTime DisplayAfterDate { get => _displayAfterDate; set { if (_displayAfterDate != value) { _displayAfterDate = value; RaisePropertyChanged("DisplayAfterDate"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "a")] public string Title { get => _title; set { if (_title != value) { _title = value; RaisePropertyChanged("Title"); } } }
        /// <summary>
        /// Computed from ID, AttachmentID and the upper-cased extension of the local path. For
        /// example, ID 12, AttachmentID 3 and path "C:\files\notes.pdf" give "12-3.PDF".
        /// </summary>
        [JsonIgnore] public string ServerFileName { get => ID.ToString() + "-" + AttachmentID.ToString() + Path.GetExtension(AttachmentLocalPath).ToUpper(); }    //SCHEDULER ONLY USAGE
        /// <summary>
        /// Name of the local attachment without folder or extension; "C:\files\notes.pdf" gives
        /// "notes".
        /// </summary>
        [JsonIgnore] public string LocalFileName { get => Path.GetFileNameWithoutExtension(AttachmentLocalPath); } //SCHEDULER ONLY USAGE
        /// <summary>
        /// Also notifies ServerFileName, because that computed name embeds AttachmentID.
        /// </summary>
        [JsonProperty(PropertyName = "aID")] public int AttachmentID { get => _attachmentID; set { if (_attachmentID != value) { _attachmentID = value; RaisePropertyChanged("AttachmentID"); RaisePropertyChanged("ServerFileName"); } } }
        /// <summary>
        /// Notifies both computed names, since ServerFileName uses this path's extension and
        /// LocalFileName uses its file name.
        /// </summary>
        [DefaultValue("")] [JsonProperty(PropertyName = "b")] public string AttachmentLocalPath { get => _attachmentLocalPath; set { if (_attachmentLocalPath != value) { _attachmentLocalPath = value; RaisePropertyChanged("AttachmentLocalPath"); RaisePropertyChanged("ServerFileName"); RaisePropertyChanged("LocalFileName"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "d")] public string AttachmentDownloadURL { get => _attachmentDownloadURL; set { if (_attachmentDownloadURL != value) { _attachmentDownloadURL = value; RaisePropertyChanged("AttachmentDownloadURL"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "g")] public string Link { get => _link; set { if (_link != value) { _link = value; RaisePropertyChanged("Link"); } } }
        /// <summary>
        /// Starts at 1 for documents (see _order); Delete resets it to 0.
        /// </summary>
        [JsonProperty(PropertyName = "i")] public int Order { get => _order; set { if (_order != value) { _order = value; RaisePropertyChanged("Order"); } } }        
        // APP ONLY USAGE
        [JsonProperty(PropertyName = "log")] public string DeleteLog { get; set; } = "";        
        //SCHEDULER ONLY USAGE
        [JsonProperty(PropertyName = "sTAD")] public DateTime SendToAppDate { get => _sendToAppDate; set { if (_sendToAppDate != value) { _sendToAppDate = value; RaisePropertyChanged("SendToAppDate"); } } }
        /// <summary>
        /// JsonIgnore: these two flags are never saved or sent and start false on every
        /// deserialized copy.
        /// </summary>
        [JsonIgnore] public bool SendToApp { get; set; }
        [JsonIgnore] public bool SendNotification { get; set; }

        private string _title = "";
        private string _attachmentLocalPath = "";
        private string _attachmentDownloadURL = "";
        private string _link = "";
        /// <summary>
        /// Initial order is 1 here, while announcements start at 0.
        /// </summary>
        private int _order = 1;
        private int _attachmentID;
        private DateTime _displayAfterDate;
        private InformationBoardTypes _type;
        private DateTime _sendToAppDate;
    }
    /// <summary>
    /// Announcement entry with the same lifecycle as a document, plus body text and without a Type.
    /// Several JSON names are assigned differently: here "d" is the local path and "k" the
    /// attachment ID, whereas a document uses "b" and "aID", so the two JSON shapes are not
    /// interchangeable.
    /// </summary>
    public class CongregationAnnouncement : MicroMvvm.ObservableObject
    {
        public int ID { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public long Timestamp { get; set; }
        /// <summary>
        /// Same legacy mapping as in the document class: "ts" fills Timestamp on read only.
        /// </summary>
        [JsonProperty(PropertyName = "ts")] private long TimestampOLD { set { Timestamp = value; } }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public bool Deleted { get; set; }
        private DateTime _expiryDate;  //SCHEDULER ONLY USAGE
        public DateTime ExpiryDate { get => _expiryDate; set { if (_expiryDate != value) { _expiryDate = value; RaisePropertyChanged("ExpiryDate"); } } }
        /// <summary>
        /// A value stored under the old name "h" is passed through the notifying ExpiryDate setter.
        /// </summary>
        [JsonProperty(PropertyName = "h")] private DateTime ExpiryDateOLD { set { ExpiryDate = value; } }
        /// <summary>
        /// Follows the same steps as the document's Delete. DeleteLog copies Title before Title is
        /// cleared.
        /// </summary>
        public void Delete(long timestamp)
        {
            this.Deleted = true;
            this.DeleteLog = this.Title;
            this.Timestamp = timestamp;
            this.DisplayAfterDate = DateTime.MinValue;
            // Unlike the document, this also empties the Announcement body text.
            this.Title = this.Announcement = this.AttachmentLocalPath = this.AttachmentDownloadURL = this.Link = "";
            this.AttachmentID = this.Order = 0;
            this.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
        [JsonProperty(PropertyName = "j")] public DateTime DisplayAfterDate { get => _displayAfterDate; set { if (_displayAfterDate != value) { _displayAfterDate = value; RaisePropertyChanged("DisplayAfterDate"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "a")] public string Title { get => _title; set { if (_title != value) { _title = value; RaisePropertyChanged("Title"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "b")] public string Announcement { get => _announcement; set { if (_announcement != value) { _announcement = value; RaisePropertyChanged("Announcement"); } } }
        /// <summary>
        /// Same computation as the document's ServerFileName; ID 7, AttachmentID 2 and "talk.docx"
        /// give "7-2.DOCX".
        /// </summary>
        [JsonIgnore] public string ServerFileName { get => ID.ToString() + "-" + AttachmentID.ToString() + Path.GetExtension(AttachmentLocalPath).ToUpper(); }    //SCHEDULER ONLY USAGE
        [JsonIgnore] public string LocalFileName { get => Path.GetFileNameWithoutExtension(AttachmentLocalPath); } //SCHEDULER ONLY USAGE
        [JsonProperty(PropertyName = "k")] public int AttachmentID { get => _attachmentID; set { if (_attachmentID != value) { _attachmentID = value; RaisePropertyChanged("AttachmentID"); RaisePropertyChanged("ServerFileName"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "d")] public string AttachmentLocalPath { get => _attachmentLocalPath; set { if (_attachmentLocalPath != value) { _attachmentLocalPath = value; RaisePropertyChanged("AttachmentLocalPath"); RaisePropertyChanged("ServerFileName"); RaisePropertyChanged("LocalFileName"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "l")] public string AttachmentDownloadURL { get => _attachmentDownloadURL; set { if (_attachmentDownloadURL != value) { _attachmentDownloadURL = value; RaisePropertyChanged("AttachmentDownloadURL"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "g")] public string Link { get => _link; set { if (_link != value) { _link = value; RaisePropertyChanged("Link"); } } }
        [JsonProperty(PropertyName = "i")] public int Order { get => _order; set { if (_order != value) { _order = value; RaisePropertyChanged("Order"); } } }        
        // APP ONLY USAGE
        [JsonProperty(PropertyName = "log")] public string DeleteLog { get; set; } = "";        
        //SCHEDULER ONLY USAGE
        [JsonProperty(PropertyName = "sTAD")] public DateTime SendToAppDate { get => _sendToAppDate; set { if (_sendToAppDate != value) { _sendToAppDate = value; RaisePropertyChanged("SendToAppDate"); } } }
        [JsonIgnore] public bool SendToApp { get; set; }
        [JsonIgnore] public bool SendNotification { get; set; }

        private string _title = "";
        private string _announcement = "";
        private string _attachmentLocalPath = "";
        private string _attachmentDownloadURL = "";
        private string _link = "";
        /// <summary>
        /// Order starts at 0 here (see _order), unlike a document's 1.
        /// </summary>
        private int _attachmentID = 0;
        private int _order;
        private DateTime _displayAfterDate;
        private DateTime _sendToAppDate;
    }
    /// <summary>
    /// Congregation event model. It has no legacy-name members, and ExpiryDate is a plain property
    /// that raises no change notification. Expiry is derived from the event's dates instead of only
    /// being set on deletion.
    /// </summary>
    public class CongregationEvent : MicroMvvm.ObservableObject
    {
        public int ID { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public long Timestamp { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public bool Deleted { get; set; }
        /// <summary>
        /// Include keeps the expiry in the JSON even when a serializer setting omits default
        /// values.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public DateTime ExpiryDate {get; set; }
        /// <summary>
        /// Deleted is set first on purpose. Clearing StartDate and EndDate below runs their
        /// setters, which call SetExpiryDate, and that method does nothing once Deleted is true.
        /// The date-based expiry is therefore not recomputed before the final assignment.
        /// </summary>
        public void Delete(long timestamp)
        {
            this.Deleted = true;
            this.DeleteLog = this.Name;
            this.Timestamp = timestamp;
            // All four nullable date and time fields become null, each through its notifying
            // setter.
            this.StartDate = this.StartTime = this.EndDate = this.EndTime = null;
            this.Name = this.Description = this.COName = this.WeekendServiceTalkTheme = this.Link = "";
            this.COHostID = this.WeekendClosingSong = this.FieldServiceGroupID = 0;
            // These values match the field defaults, -1 for OtherGroupID and -2 for
            // LanguageGroupID, rather than 0.
            this.OtherGroupID = -1;
            this.LanguageGroupID = -2;
            // The deletion expiry is measured from UTC now, while SetExpiryDate uses local
            // DateTime.Now in its fallback case.
            this.ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }        
        /// <summary>
        /// Picks the first available base: EndDate, then StartDate, then the current local time. It
        /// adds DATA_EXPIRY_DAYS_CONGREGATION_EVENT days to that base. An event with only a start
        /// date therefore expires that many days after its start. It does nothing for deleted
        /// events.
        /// </summary>
        public void SetExpiryDate()
        {
            if (!Deleted)
            {
                if (this.EndDate.HasValue) ExpiryDate = ((DateTime)EndDate).AddDays(ProgramConstants.DATA_EXPIRY_DAYS_CONGREGATION_EVENT);
                else if (this.StartDate.HasValue) ExpiryDate = ((DateTime)StartDate).AddDays(ProgramConstants.DATA_EXPIRY_DAYS_CONGREGATION_EVENT);
                else ExpiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_CONGREGATION_EVENT);
            }
        }
        [JsonProperty(PropertyName = "a")] public EventTypes Type { get => _type; set { if (_type != value) { _type = value; RaisePropertyChanged("Type"); } } }
        /// <summary>
        /// DefaultValue(-2) matches the -2 field initializer, so a serializer that skips defaults
        /// treats -2 as the unset value.
        /// </summary>
        [DefaultValue(-2)] [JsonProperty(PropertyName = "lGID")] public int LanguageGroupID { get => _languageGroupID; set { if (_languageGroupID != value) { _languageGroupID = value; RaisePropertyChanged("LanguageGroupID"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "b")] public string Name { get => _name; set { if (_name != value) { _name = value; RaisePropertyChanged("Name"); } } }        
        [DefaultValue("")] [JsonProperty(PropertyName = "c")] public string Description { get => _description; set { if (_description != value) { _description = value; RaisePropertyChanged("Description"); } } }
        /// <summary>
        /// Each change to StartDate recomputes ExpiryDate. During deserialization, this can also
        /// replace the expiry value read from JSON, depending on the order in which members are
        /// read.
        /// </summary>
        [JsonProperty(PropertyName = "d")] public DateTime? StartDate { get => _startDate; set { if (_startDate != value) { _startDate = value; RaisePropertyChanged("StartDate"); SetExpiryDate(); } } }
        [JsonProperty(PropertyName = "r")] public DateTime? StartTime { get => _startTime; set { if (_startTime != value) { _startTime = value; RaisePropertyChanged("StartTime"); } } }
        /// <summary>
        /// EndDate outranks StartDate in SetExpiryDate, so setting it moves expiry relative to the
        /// end date.
        /// </summary>
        [JsonProperty(PropertyName = "f")] public DateTime? EndDate { get => _endDate; set { if (_endDate != value) { _endDate = value; RaisePropertyChanged("EndDate"); SetExpiryDate(); } } }
        [JsonProperty(PropertyName = "s")] public DateTime? EndTime { get => _endTime; set { if (_endTime != value) { _endTime = value; RaisePropertyChanged("EndTime"); } } }
        [JsonProperty(PropertyName = "g")] public int COHostID { get => _cOHostID; set { if (_cOHostID != value) { _cOHostID = value; RaisePropertyChanged("COHostID"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "o")] public string COName { get => _cOName; set { if (_cOName != value) { _cOName = value; RaisePropertyChanged("COName"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "i")] public string WeekendServiceTalkTheme { get => _weekendServiceTalkTheme; set { if (_weekendServiceTalkTheme != value) { _weekendServiceTalkTheme = value; RaisePropertyChanged("WeekendServiceTalkTheme"); } } }
        [DefaultValue("")] [JsonProperty(PropertyName = "l")] public string Link { get => _link; set { if (_link != value) { _link = value; RaisePropertyChanged("Link"); } } }
        [JsonProperty(PropertyName = "k")] public int WeekendClosingSong { get => _weekendClosingSong; set { if (_weekendClosingSong != value) { _weekendClosingSong = value; RaisePropertyChanged("WeekendClosingSong"); } } }
        [JsonProperty(PropertyName = "m")] public int OtherGroupID { get => _otherGroupID; set { if (_otherGroupID != value) { _otherGroupID = value; RaisePropertyChanged("OtherGroupID"); } } }
        /// <summary>
        /// Delete resets this to 0, together with COHostID and WeekendClosingSong.
        /// </summary>
        [JsonProperty(PropertyName = "n")] public int FieldServiceGroupID { get => _fieldServiceGroupID; set { if (_fieldServiceGroupID != value) { _fieldServiceGroupID = value; RaisePropertyChanged("FieldServiceGroupID"); } } }
        // APP ONLY USAGE
        [JsonProperty(PropertyName = "log")] public string DeleteLog { get; set; } = "";
        //SCHEDULER ONLY USAGE
        [JsonIgnore] public bool SendToApp { get; set; }

        /// <summary>
        /// Sentinel defaults are -2 for language group and -1 for other group; Delete restores
        /// these same values.
        /// </summary>
        private int _languageGroupID = -2;
        private string _name = "";
        private string _description = "";
        private string _cOName = "";
        private string _weekendServiceTalkTheme = "";
        private string _link = "";
        private int _otherGroupID = -1;
        /// <summary>
        /// Nullable so that an event can be saved without dates; a null date is skipped when
        /// SetExpiryDate picks its base.
        /// </summary>
        private DateTime? _startDate;
        private DateTime? _startTime;
        private DateTime? _endDate;
        private DateTime? _endTime;
        private int _cOHostID;
        private int _weekendClosingSong;
        private int _fieldServiceGroupID;
        private EventTypes _type;
    }

}
