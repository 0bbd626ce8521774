using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Defines the data model for a CLM Schedule based on observable object model.
    /// </summary>
    public class CLMSchedule : ObservableObject
    {
        /// <summary>
        /// Returns a string that represents the Schedule ID.
        /// </summary>
        public string ID
        {
            // Gives the date plus the language group, e.g. 5 Oct 2015 with group 3 gives
            // "20151005-3", and with the default group -2 gives "20151005--2". ID is derived, so
            // changing Date or LanguageGroupID changes it, but no change notification is raised
            // for ID itself.
            get { return Date.ToString("yyyyMMdd") + "-" + LanguageGroupID; }
        }

        /// <summary>
        /// Gets or sets the timestamp of the last update to this CLM Schedule.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the CLM Schedule has been deleted.
        /// Records are soft deleted.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        /// <summary>
        /// Gets or sets the expiry date of this record.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// This sets the record to 'DELETED' state in the sense that we are Soft Deleting it but also clearing the necessary data.
        /// This action is done for 'DATA_EXPIRY_DAYS_DELETED_DATA' days until it is permanently deleted.
        /// </summary>
        /// <param name="timestamp"></param>
        public void Delete(long timestamp)
        {
            // Cross out record
            Deleted         = true;       // Soft Delete - set record to deleted:
            // Soft delete keeps Date and LanguageGroupID, so ID and DeleteLog still identify the
            // record.
            HasMeetingData  = false;      // specify that there is no data about a meeting here.
            // Written before anything else is cleared, though Date and LanguageGroupID are never
            // cleared here. For the default group -2 the log is just the date, e.g. "2015-10-05".
            // Any other group has its ID appended after the date.
            DeleteLog       = Date.ToString("yyyy-MM-dd") + (LanguageGroupID != -2 ? " - Langauge Group ID: " + LanguageGroupID : ""); 
            Timestamp       = timestamp;  // reference UTC timestamp of deletion
            // Null, not 0, is the value for "no song". The lifted != compares null with null as
            // equal, so songs that are already null raise no notification.
            Song1           = Song2 = Song3 = null; // songs should be null for no meeting
            // A chained assignment runs right to left, so each property setter receives
            // string.Empty and raises its own notification. LanguageCode becomes empty rather than
            // returning to its "E" default. COName and DeleteLog are not in this list.
            LanguageCode = ChairmanNotes = TreasuresTalkTheme = SpiritualGemsDescription = BibleReadingDescription = Apply1Title = Apply1Description = Apply2Title = Apply2Description = Apply3Title = Apply3Description = Apply4Title = Apply4Description = Living1Theme = Living1Description = Living2Theme = Living2Description = Living3Theme = Living3Description = CBSDescription = string.Empty;
            // Zero passes the ">= 0" guard on the Type setters, so their Show* notifications fire.
            // After this, every ShowApplyNPerson and ShowApplyNAssistant is false and every
            // ShowLivingNDescription is true. TreasuresTalkLength, SpiritualGemsLength and the
            // school fields are not in this list.
            Apply1Type = Apply2Type = Apply3Type = Apply4Type = Apply1Length = Apply2Length = Apply3Length = Apply4Length = Living1Length = Living2Length = Living3Length = Living1Type = Living2Type = Living3Type = Living1LocalNeedsID = Living2LocalNeedsID = Living3LocalNeedsID = CBSLength = CBSPartNumber = 0;
            
            // Deleted records expire a fixed number of days from the moment of deletion in UTC,
            // not from the schedule Date. Deleted is already true at this point, so a later Date
            // change calls SetExpiryDate without moving this expiry.
            ExpiryDate      = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        /// <summary>
        /// Calculates the expiry date for this record based on the CLM schedule date.
        /// </summary>
        public void SetExpiryDate()
        {
            // Don't set the expiry date for soft-deleted data
            if (!Deleted) ExpiryDate = Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_CLM_SCHEDULE);
        }

        /// <summary>
        /// Gets or sets the Date while raising change notifications.
        /// </summary>
        [JsonProperty(PropertyName = "a")]
        public DateTime Date
        {
            // Serialized under the short key "a". Like the other one- and two-letter keys in this
            // class, renaming it would stop existing stored JSON from being read back into this
            // property.
            get { return _date; }
            set
            {
                // Setting the same date again does nothing, so it neither notifies nor
                // recalculates the expiry.
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged("Date");
                    // MonthString is computed from Date and is never set, so it only refreshes in
                    // bound views through this notification.
                    RaisePropertyChanged("MonthString");
                    // Must follow the assignment to _date so the expiry is computed from the new
                    // date. This also runs when the JSON deserializer sets Date. SetExpiryDate
                    // leaves the expiry alone once Deleted is true.
                    SetExpiryDate();
                }
            }
        }

        /// <summary>
        /// Returns the Year and Month formatted as yyyyMM (i.e. 201510 for October 2015)
        /// </summary>
        [JsonIgnore]
        public string MonthString { get { return Date.ToString("yyyyMM"); } }

        /// <summary>
        /// Gets or sets the Language Group ID for multiple languages.
        /// </summary>
        [DefaultValue(-2)]
        [JsonProperty(PropertyName = "i")]
        public int LanguageGroupID
        {
            get { return _languageGroupID; }
            // The default is -2, which is matched by the [DefaultValue(-2)] attribute and the
            // field initializer. Delete uses -2 to leave the group out of DeleteLog.
            set { if(_languageGroupID != value) { _languageGroupID = value; RaisePropertyChanged("LanguageGroupID"); } }
        }

        /// <summary>
        /// Gets or sets the Language Code for the language group defining this schedule.
        /// </summary>
        [DefaultValue("E")]
        [JsonProperty(PropertyName = "am")]
        public string LanguageCode
        {
            get { return _languageCode; }
            // Delete sets this to string.Empty, so an empty code marks a deleted schedule rather
            // than the "E" default.
            set { if (_languageCode != value) { _languageCode = value; RaisePropertyChanged("LanguageCode"); } }
        }

        /// <summary>
        /// Gets or sets a value indicating whether any meeting data is present.
        /// </summary>
        [JsonProperty(PropertyName = "n")]
        public bool HasMeetingData
        {
            get { return _hasMeetingData; }
            set { if (_hasMeetingData != value) { _hasMeetingData = value; RaisePropertyChanged("HasMeetingData"); } }
        }

        /// <summary>
        /// Gets or sets a value indicating whether there is 'No Meeting' scheduled for this week.
        /// </summary>
        [JsonProperty(PropertyName = "m")]
        public bool NoMeeting
        {
            get { return _noMeeting; }
            set { if (_noMeeting != value) { _noMeeting = value; RaisePropertyChanged("NoMeeting"); } }
        }

        /// <summary>
        /// Gets or sets the value for whether unsaved changes exist for this CLM Schedule.
        /// </summary>
        [JsonProperty(PropertyName = "bc")]
        public bool Draft
        {
            get { return _draft; }
            set { if (_draft != value) { _draft = value; RaisePropertyChanged("Draft"); } }
        }

        /// <summary>
        /// Gets or sets the text for the Chairman Notes box in the editor.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "j")]
        public string ChairmanNotes
        {
            get { return _chairmanNotes; }
            set { if (_chairmanNotes != value) { _chairmanNotes = value; RaisePropertyChanged("ChairmanNotes"); } }
        }

        /// <summary>
        /// Gets or sets the first song for the meeting.
        /// </summary>
        [JsonProperty(PropertyName = "o")]
        public int? Song1
        {
            get { return _song1; }
            // A nullable comparison, so a change from null to a number, or from a number to null,
            // counts as a change and notifies.
            set { if (_song1 != value) { _song1 = value; RaisePropertyChanged("Song1"); } }
        }

        /// <summary>
        /// Gets or sets the second song for the meeting.
        /// </summary>
        [JsonProperty(PropertyName = "p")]
        public int? Song2
        {
            get { return _song2; }
            set { if (_song2 != value) { _song2 = value; RaisePropertyChanged("Song2"); } }
        }

        /// <summary>
        /// Gets or sets the third song for the meeting.
        /// </summary>
        [JsonProperty(PropertyName = "q")]
        public int? Song3
        {
            get { return _song3; }
            set { if (_song3 != value) { _song3 = value; RaisePropertyChanged("Song3"); } }
        }

        /// <summary>
        /// Gets or sets the theme of the Treasures talk part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "r")]
        public string TreasuresTalkTheme
        {
            get { return _treasuresTalkTheme; }
            set { if (_treasuresTalkTheme != value) { _treasuresTalkTheme = value; RaisePropertyChanged("TreasuresTalkTheme"); } }
        }

        /// <summary>
        /// Gets or sets the duration of the Treasures talk part.
        /// </summary>
        [JsonProperty(PropertyName = "s")]
        public int TreasuresTalkLength
        {
            get { return _treasuresTalkLength; }
            set { if (_treasuresTalkLength != value) { _treasuresTalkLength = value; RaisePropertyChanged("TreasuresTalkLength"); } }
        }

        /// <summary>
        /// Gets or sets the description of the Spiritual Gems part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "t")]
        public string SpiritualGemsDescription
        {
            get { return _spiritualGemsDescription; }
            set { if (_spiritualGemsDescription != value) { _spiritualGemsDescription = value; RaisePropertyChanged("SpiritualGemsDescription"); } }
        }

        /// <summary>
        /// Gets or sets the duration of the Spiritual Gems part.
        /// </summary>
        [JsonProperty(PropertyName = "u")]
        public int SpiritualGemsLength
        {
            get { return _spiritualGemsLength; }
            set { if (_spiritualGemsLength != value) { _spiritualGemsLength = value; RaisePropertyChanged("SpiritualGemsLength"); } }
        }

        /// <summary>
        /// Gets or sets the description of the Bible Reading part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "v")]
        public string BibleReadingDescription
        {
            get { return _bibleReadingDescription; }
            set { if (_bibleReadingDescription != value) { _bibleReadingDescription = value; RaisePropertyChanged("BibleReadingDescription"); } }
        }

        /// <summary>
        /// Gets or sets the type of the Apply 1 part.
        /// </summary>
        [JsonProperty(PropertyName = "x")]
        public int Apply1Type
        {
            get { return _apply1Type; }
            set
            {
                // Negative values are silently ignored: the old type stays and no notification is
                // raised. Zero is accepted and means the part has no person, so ShowApply1Person
                // is false.
                if (_apply1Type != value && value >= 0)
                {
                    _apply1Type = value;
                    RaisePropertyChanged("Apply1Type");

                    // Add things that should show/hide based on Apply1Type
                    RaisePropertyChanged("ShowApply1Assistant");
                    // Both Show properties are computed from Apply1Type, so bound views only
                    // refresh them through these notifications.
                    RaisePropertyChanged("ShowApply1Person");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Apply 1 Assistant should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowApply1Assistant
        {
            // The assistant is shown only for types 1, 2, 3, 8, 9, 10 and 12. Any other value,
            // including 0, hides it. The same set is repeated for Apply 2, 3 and 4, so a change
            // here must be made in all four places.
            get { return Apply1Type == 1 || Apply1Type == 2 || Apply1Type == 3 || Apply1Type == 8 || Apply1Type == 9 || Apply1Type == 10 || Apply1Type == 12; }
        }

        /// <summary>
        /// Gets a value indicating whether the Apply 1 person should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowApply1Person { get { return Apply1Type != 0; } }

        /// <summary>
        /// Gets or sets the title for the Apply 1 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "an")]
        public string Apply1Title
        {
            get { return _apply1Title; }
            set { if (_apply1Title != value) { _apply1Title = value; RaisePropertyChanged("Apply1Title"); } }
        }

        /// <summary>
        /// Gets or sets the description for the Apply 1 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "y")]
        public string Apply1Description
        {
            get { return _apply1Description; }
            set { if (_apply1Description != value) { _apply1Description = value; RaisePropertyChanged("Apply1Description"); } }
        }

        /// <summary>
        /// Gets or sets the duration for the Apply 1 part.
        /// </summary>
        [JsonProperty(PropertyName = "z")]
        public int Apply1Length
        {
            get { return _apply1Length; }
            set { if (_apply1Length != value) { _apply1Length = value; RaisePropertyChanged("Apply1Length"); } }
        }

        /// <summary>
        /// Gets or sets the type for the Apply 2 part.
        /// </summary>
        [JsonProperty(PropertyName = "aa")]
        public int Apply2Type
        {
            get { return _apply2Type; }
            set
            {
                // Negative values are rejected without notification, as in Apply1Type.
                if (_apply2Type != value && value >= 0)
                {
                    _apply2Type = value;
                    RaisePropertyChanged("Apply2Type");

                    // Add things that should show/hide based on _apply2Type
                    RaisePropertyChanged("ShowApply2Assistant");
                    RaisePropertyChanged("ShowApply2Person");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Apply 2 Assistant should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowApply2Assistant
        {
            // The same type set as ShowApply1Assistant: 1, 2, 3, 8, 9, 10 and 12.
            get { return Apply2Type == 1 || Apply2Type == 2 || Apply2Type == 3 || Apply2Type == 8 || Apply2Type == 9 || Apply2Type == 10 || Apply2Type == 12; }
        }

        /// <summary>
        /// Gets a value indicating whether the Apply 2 person should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowApply2Person { get { return Apply2Type != 0; } }

        /// <summary>
        /// Gets or sets the title for the Apply 2 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ao")]
        public string Apply2Title
        {
            get { return _apply2Title; }
            set { if (_apply2Title != value) { _apply2Title = value; RaisePropertyChanged("Apply2Title"); } }
        }

        /// <summary>
        /// Gets or sets the description for the Apply 2 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ab")]
        public string Apply2Description
        {
            get { return _apply2Description; }
            set { if (_apply2Description != value) { _apply2Description = value; RaisePropertyChanged("Apply2Description"); } }
        }

        /// <summary>
        /// Gets or sets the duration for the Apply 2 part.
        /// </summary>
        [JsonProperty(PropertyName = "ac")]
        public int Apply2Length
        {
            get { return _apply2Length; }
            set { if (_apply2Length != value) { _apply2Length = value; RaisePropertyChanged("Apply2Length"); } }
        }

        /// <summary>
        /// Gets or sets the type for the Apply 3 part.
        /// </summary>
        [JsonProperty(PropertyName = "ad")]
        public int Apply3Type
        {
            get { return _apply3Type; }
            set
            {
                // Negative values are rejected without notification, as in Apply1Type.
                if (_apply3Type != value && value >= 0)
                {
                    _apply3Type = value;
                    RaisePropertyChanged("Apply3Type");

                    // Add things that should show/hide based on Apply3Type
                    RaisePropertyChanged("ShowApply3Assistant");
                    RaisePropertyChanged("ShowApply3Person");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Apply 3 Assistant should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowApply3Assistant
        {
            // The same type set as ShowApply1Assistant: 1, 2, 3, 8, 9, 10 and 12.
            get { return Apply3Type == 1 || Apply3Type == 2 || Apply3Type == 3 || Apply3Type == 8 || Apply3Type == 9 || Apply3Type == 10 || Apply3Type == 12; }
        }

        /// <summary>
        /// Gets a value indicating whether the Apply 3 person should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowApply3Person { get { return Apply3Type != 0; } }

        /// <summary>
        /// Gets or sets the title for the Apply 3 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ap")]
        public string Apply3Title
        {
            get { return _apply3Title; }
            set { if (_apply3Title != value) { _apply3Title = value; RaisePropertyChanged("Apply3Title"); } }
        }

        /// <summary>
        /// Gets or sets the description for the Apply 3 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ae")]
        public string Apply3Description
        {
            get { return _apply3Description; }
            set { if (_apply3Description != value) { _apply3Description = value; RaisePropertyChanged("Apply3Description"); } }
        }

        /// <summary>
        /// Gets or sets the duration for the Apply 3 part.
        /// </summary>
        [JsonProperty(PropertyName = "af")]
        public int Apply3Length
        {
            get { return _apply3Length; }
            set { if (_apply3Length != value) { _apply3Length = value; RaisePropertyChanged("Apply3Length"); } }
        }

        /// <summary>
        /// Gets or sets the type for the Apply 4 part.
        /// </summary>
        [JsonProperty(PropertyName = "ag")]
        public int Apply4Type
        {
            get { return _apply4Type; }
            set
            {
                // Negative values are rejected without notification, as in Apply1Type.
                if (_apply4Type != value && value >= 0)
                {
                    _apply4Type = value;
                    RaisePropertyChanged("Apply4Type");

                    // Add things that should show/hide based on Apply4Type
                    RaisePropertyChanged("ShowApply4Assistant");
                    RaisePropertyChanged("ShowApply4Person");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Apply 4 Assistant should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowApply4Assistant
        {
            // The same type set as ShowApply1Assistant: 1, 2, 3, 8, 9, 10 and 12.
            get { return Apply4Type == 1 || Apply4Type == 2 || Apply4Type == 3 || Apply4Type == 8 || Apply4Type == 9 || Apply4Type == 10 || Apply4Type == 12; }
        }

        /// <summary>
        /// Gets a value indicating whether the Apply 4 person should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowApply4Person { get { return Apply4Type != 0; } }

        /// <summary>
        /// Gets or sets the title for the Apply 4 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "aq")]
        public string Apply4Title
        {
            get { return _apply4Title; }
            set { if (_apply4Title != value) { _apply4Title = value; RaisePropertyChanged("Apply4Title"); } }
        }

        /// <summary>
        /// Gets or sets the description for the Apply 4 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ah")]
        public string Apply4Description
        {
            get { return _apply4Description; }
            set { if (_apply4Description != value) { _apply4Description = value; RaisePropertyChanged("Apply4Description"); } }
        }

        /// <summary>
        /// Gets or sets the duration for the Apply 4 part.
        /// </summary>
        [JsonProperty(PropertyName = "ai")]
        public int Apply4Length
        {
            get { return _apply4Length; }
            set { if (_apply4Length != value) { _apply4Length = value; RaisePropertyChanged("Apply4Length"); } }
        }

        /// <summary>
        /// Gets or sets the type for the Living As Christian 1 part.
        /// </summary>
        [JsonProperty(PropertyName = "aw")]
        public int Living1Type
        {
            get { return _living1Type; }
            set
            {
                // Negative values are ignored. Only type 0 shows the free-text description, so
                // moving to or from 0 must notify ShowLiving1Description.
                if (_living1Type != value && value >= 0)
                {
                    _living1Type = value;
                    RaisePropertyChanged("Living1Type");

                    // Add things that should show/hide based on Living1Type
                    RaisePropertyChanged("ShowLiving1Description");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Living As Christian 1 description should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowLiving1Description { get { return Living1Type == 0; } }

        /// <summary>
        /// Gets or sets the Living As Christian 1 Local Needs ID for the Local Needs part.
        /// </summary>
        [JsonProperty(PropertyName = "ax")]
        public int Living1LocalNeedsID
        {
            get { return _living1LocalNeedsID; }
            set { if (_living1LocalNeedsID != value) { _living1LocalNeedsID = value; RaisePropertyChanged("Living1LocalNeedsID"); } }
        }

        /// <summary>
        /// Gets or sets the title for the Living As Christian 1 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d")]
        public string Living1Theme
        {
            get { return _living1Theme; }
            set { if (_living1Theme != value) { _living1Theme = value; RaisePropertyChanged("Living1Theme"); } }
        }

        /// <summary>
        /// Gets or sets the description for the Living As Christian 1 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "at")]
        public string Living1Description
        {
            get { return _living1Description; }
            set { if (_living1Description != value) { _living1Description = value; RaisePropertyChanged("Living1Description"); } }
        }

        /// <summary>
        /// Gets or sets the duration for the Living As Christian 1 part.
        /// </summary>
        [JsonProperty(PropertyName = "b")]
        public int Living1Length
        {
            get { return _living1Length; }
            set { if (_living1Length != value) { _living1Length = value; RaisePropertyChanged("Living1Length"); } }
        }

        /// <summary>
        /// Gets or sets the type for the Living As Christian 2 part.
        /// </summary>
        [JsonProperty(PropertyName = "ay")]
        public int Living2Type
        {
            get { return _living2Type; }
            set
            {
                // Negative values are ignored, and only type 0 shows the description, as in
                // Living1Type.
                if (_living2Type != value && value >= 0)
                {
                    _living2Type = value;
                    RaisePropertyChanged("Living2Type");

                    // Add things that should show/hide based on Living2Type
                    RaisePropertyChanged("ShowLiving2Description");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Living As Christian 2 description should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowLiving2Description { get { return Living2Type == 0; } }

        /// <summary>
        /// Gets or sets the Living As Christian 2 Local Needs ID for the Local Needs part.
        /// </summary>
        [JsonProperty(PropertyName = "az")]
        public int Living2LocalNeedsID
        {
            get { return _living2LocalNeedsID; }
            set { if (_living2LocalNeedsID != value) { _living2LocalNeedsID = value; RaisePropertyChanged("Living2LocalNeedsID"); } }
        }

        /// <summary>
        /// Gets or sets the title for the Living As Christian 2 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "e")]
        public string Living2Theme
        {
            get { return _living2Theme; }
            set { if (_living2Theme != value) { _living2Theme = value; RaisePropertyChanged("Living2Theme"); } }
        }

        /// <summary>
        /// Gets or sets the description for the Living As Christian 2 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "au")]
        public string Living2Description
        {
            get { return _living2Description; }
            set { if (_living2Description != value) { _living2Description = value; RaisePropertyChanged("Living2Description"); } }
        }

        /// <summary>
        /// Gets or sets the duration for the Living As Christian 2 part.
        /// </summary>
        [JsonProperty(PropertyName = "c")]
        public int Living2Length
        {
            get { return _living2Length; }
            set { if (_living2Length != value) { _living2Length = value; RaisePropertyChanged("Living2Length"); } }
        }

        /// <summary>
        /// Gets or sets the type for the Living As Christian 3 part.
        /// </summary>
        [JsonProperty(PropertyName = "ba")]
        public int Living3Type
        {
            get { return _living3Type; }
            set
            {
                // Negative values are ignored, and only type 0 shows the description, as in
                // Living1Type.
                if (_living3Type != value && value >= 0)
                {
                    _living3Type = value;
                    RaisePropertyChanged("Living3Type");

                    // Add things that should show/hide based on Living3Type
                    RaisePropertyChanged("ShowLiving3Description");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Living As Christian 3 description should be shown (based on part type).
        /// </summary>
        [JsonIgnore]
        public bool ShowLiving3Description { get { return Living3Type == 0; } }

        /// <summary>
        /// Gets or sets the Living As Christian 3 Local Needs ID for the Local Needs part.
        /// </summary>
        [JsonProperty(PropertyName = "bb")]
        public int Living3LocalNeedsID
        {
            get { return _living3LocalNeedsID; }
            set { if (_living3LocalNeedsID != value) { _living3LocalNeedsID = value; RaisePropertyChanged("Living3LocalNeedsID"); } }
        }

        /// <summary>
        /// Gets or sets the title for the Living As Christian 3 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l")]
        public string Living3Theme
        {
            get { return _living3Theme; }
            set { if (_living3Theme != value) { _living3Theme = value; RaisePropertyChanged("Living3Theme"); } }
        }

        /// <summary>
        /// Gets or sets the description for the Living As Christian 3 part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "av")]
        public string Living3Description
        {
            get { return _living3Description; }
            set { if (_living3Description != value) { _living3Description = value; RaisePropertyChanged("Living3Description"); } }
        }

        /// <summary>
        /// Gets or sets the duration for the Living As Christian 3 part.
        /// </summary>
        [JsonProperty(PropertyName = "k")]
        public int Living3Length
        {
            get { return _living3Length; }
            set { if (_living3Length != value) { _living3Length = value; RaisePropertyChanged("Living3Length"); } }
        }

        /// <summary>
        /// Gets or sets the Living As Christian CBS Part Number for the CBS part.
        /// </summary>
        [JsonProperty(PropertyName = "ar")]
        public int CBSPartNumber
        {
            get { return _cBSPartNumber; }
            set { if (_cBSPartNumber != value) { _cBSPartNumber = value; RaisePropertyChanged("CBSPartNumber"); } }
        }

        /// <summary>
        /// Gets or sets the title for the Congregation Bible Study part.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "aj")]
        public string CBSDescription
        {
            get { return _cBSDescription; }
            set { if (_cBSDescription != value) { _cBSDescription = value; RaisePropertyChanged("CBSDescription"); } }
        }

        /// <summary>
        /// Gets or sets the duration for the Congregation Bible Study part.
        /// </summary>
        [JsonProperty(PropertyName = "as")]
        public int CBSLength
        {
            get { return _cBSLength; }
            set { if (_cBSLength != value) { _cBSLength = value; RaisePropertyChanged("CBSLength"); } }
        }

        /// <summary>
        /// Gets or sets the CO name for the schedule.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bd")]
        public string COName
        {
            get { return _cOName; }
            set { if (_cOName != value) { _cOName = value; RaisePropertyChanged("COName"); } }
        }

        /// <summary>
        /// Gets or sets the School 1 Attendance Group ID for the schedule.
        /// </summary>
        [JsonProperty(PropertyName = "f")]
        public int School1AttendanceGroupID
        {
            get { return _school1AttendanceGroupID; }
            set { if (_school1AttendanceGroupID != value) { _school1AttendanceGroupID = value; RaisePropertyChanged("School1AttendanceGroupID"); } }
        }

        /// <summary>
        /// Gets or sets the School 2 Attendance Group ID for the schedule.
        /// </summary>
        [JsonProperty(PropertyName = "g")]
        public int School2AttendanceGroupID
        {
            get { return _school2AttendanceGroupID; }
            set { if (_school2AttendanceGroupID != value) { _school2AttendanceGroupID = value; RaisePropertyChanged("School2AttendanceGroupID"); } }
        }

        /// <summary>
        /// Gets or sets how many school meetings are scheduled this week.
        /// </summary>
        [JsonProperty(PropertyName = "h")]
        public int SchoolsThisWeek
        {
            get { return _schoolsThisWeek; }
            set { if (_schoolsThisWeek != value) { _schoolsThisWeek = value; RaisePropertyChanged("SchoolsThisWeek"); } }
        }

        /// <summary>
        /// Gets or sets the delete log for the schedule.
        /// </summary>
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        /// <summary>
        /// Fields without initializers start at 0, false or null. The int properties carry no
        /// [DefaultValue], so Json.NET's built-in default for them is also 0.
        /// </summary>
        private DateTime _date;
        private bool     _hasMeetingData, _noMeeting, _draft;
        private int?     _song1, _song2, _song3;
        private int      _treasuresTalkLength, _spiritualGemsLength;
        private int      _apply1Type, _apply1Length;
        private int      _apply2Type, _apply2Length;
        private int      _apply3Type, _apply3Length;
        private int      _apply4Type, _apply4Length;
        private int      _living1Type, _living1LocalNeedsID, _living1Length;
        private int      _living2Type, _living2LocalNeedsID, _living2Length;
        private int      _living3Type, _living3LocalNeedsID, _living3Length;
        private int      _cBSPartNumber, _cBSLength;
        private int      _school1AttendanceGroupID, _school2AttendanceGroupID;

        /// <summary>
        /// Must stay equal to the [DefaultValue(-2)] on LanguageGroupID. If the serializer omits
        /// values equal to the attribute default, a missing key is read back as this initializer.
        /// </summary>
        private int _languageGroupID = -2;
        /// <summary>
        /// Must stay equal to the [DefaultValue("E")] on LanguageCode, for the same round-trip
        /// reason as _languageGroupID.
        /// </summary>
        private string _languageCode = "E";

        /// <summary>
        /// Each string starts as "" to match its [DefaultValue("")]. A missing key then reads back
        /// as an empty string, not null, and the setters' != checks compare against "".
        /// </summary>
        private string   _chairmanNotes               = "";
        private string   _treasuresTalkTheme                  = "";
        private string   _spiritualGemsDescription             = "";
        private string   _bibleReadingDescription              = "";
        private string   _apply1Title                  = "", _apply1Description                  = "";
        private string   _apply2Title                  = "", _apply2Description                  = "";
        private string   _apply3Title                  = "", _apply3Description                  = "";
        private string   _apply4Title                  = "", _apply4Description                  = "";
        private string   _living1Theme                 = "", _living1Description                 = "";
        private string   _living2Theme                 = "", _living2Description                 = "";
        private string   _living3Theme                 = "", _living3Description                 = "";
        private string   _cBSDescription              = "";
        private string   _cOName              = "";

        /// <summary>
        /// New schedules start with one school per week.
        /// </summary>
        private int _schoolsThisWeek = 1;
    }
}
