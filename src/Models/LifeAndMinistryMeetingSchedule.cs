/*
 * Builds a flat, bindable snapshot of one midweek meeting week. CreateSchedule reads a
 * CLMSchedule, the congregation event for that week and a list of local needs. It resolves every
 * part, duty, cleaning and garden-care assignment into display names and IDs through the shared
 * JWSchedulerDataObject and writes them into the properties below. Most string and int properties
 * raise PropertyChanged only when their value really changes, so WPF bindings refresh as the
 * method fills them. View-only Visibility values are derived and marked [JsonIgnore], while stored
 * values use short Json.NET keys. Calling CreateSchedule again on the same instance overwrites
 * most values, but properties that are only assigned under a condition keep their earlier
 * contents.
 */
using JW_Scheduler.Helpers;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Derives from MicroMvvm's ObservableObject. Each notifying setter passes its own property
    /// name to RaisePropertyChanged as a string literal, so if a property is renamed and its
    /// literal is not updated, bindings to it stop refreshing without any compile error.
    /// </summary>
    public class LifeAndMinistryMeetingSchedule : ObservableObject
    {
        /// <summary>
        /// The single source for every lookup CreateSchedule makes: UI strings, song lists,
        /// language groups, assignment names and IDs, the duties list and the congregation schedule
        /// settings. It is readonly, so it is fixed at construction and shared by every
        /// CreateSchedule call on this instance.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Only stores the data object and queries nothing, so every property holds its initializer
        /// until CreateSchedule runs. A null argument still constructs the object, but
        /// CreateSchedule then throws on its first access to the data object.
        /// </summary>
        public LifeAndMinistryMeetingSchedule(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }
        #region
        /// <summary>
        /// Backing flag for IsCOVisit. It starts false, and the only assignment in this class sets
        /// it to true, inside CreateSchedule's EventType branch.
        /// </summary>
        private bool _isCOVisit;

        /// <summary>
        /// Excluded from JSON, so an instance rebuilt from serialized data reports false until
        /// CreateSchedule runs on it again. The setter skips notification when the value is
        /// unchanged.
        /// </summary>
        [JsonIgnore]
        public bool IsCOVisit
        {
            get => _isCOVisit;
            set
            {
                if (_isCOVisit != value)
                {
                    _isCOVisit = value;
                    RaisePropertyChanged("IsCOVisit");
                }
            }
        }
        #endregion

        /// <summary>
        /// Json.NET compares against the [DefaultValue] attribute, not the property initializer,
        /// when the serializer's DefaultValueHandling asks for default comparison. The initializer
        /// only sets the starting value. CreateSchedule overwrites this value only when a
        /// congregation event is passed in.
        /// </summary>
        [DefaultValue(6)]
        [JsonProperty(PropertyName = "eT")]
        public UI_Objects.Enums.EventTypes EventType { get; set; } = UI_Objects.Enums.EventTypes.None;
        #region
        /// <summary>
        /// Filled only when the schedule's LanguageGroupID is positive and a matching group exists
        /// in LanguageGroupsAll. Otherwise it stays empty, or keeps the name from an earlier call
        /// if the instance is reused.
        /// </summary>
        private string _languageGroupName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "lGN")]
        public string LanguageGroupName
        {
            get => _languageGroupName;
            set
            {
                if (_languageGroupName != value)
                {
                    _languageGroupName = value;
                    RaisePropertyChanged("LanguageGroupName");
                }
            }
        }
        #endregion

        #region 
        /// <summary>
        /// Holds the schedule's integer LanguageGroupID as text, for example 3 becomes "3" and 0
        /// becomes "0", so it is never empty after CreateSchedule. As a plain auto-property it
        /// raises no change notification.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "lGID")]
        public string LanguageGroupID { get; set; } = "";
        #endregion

        /// <summary>
        /// Copied from SchoolsThisWeek, then forced to 1 whenever the schedule belongs to a
        /// language group. It has no [DefaultValue] and no notification, so bindings read it only
        /// when they first evaluate or when some other notification makes them re-read.
        /// </summary>
        [JsonProperty(PropertyName = "s")]
        public Int32 Schools { get; set; }
        #region
        /// <summary>
        /// Backing text for the first song. It holds what GetSongAndTitle returns for the song list
        /// CreateSchedule picks, so a language-group schedule shows songs from that group's list.
        /// </summary>
        private string _song1 = "";

        /// <summary>
        /// Assigned only when cLMSchedule.Song1 is non-null, so a missing first song leaves the
        /// empty initializer or the value from a previous call.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "s1")]
        public string Song1
        {
            get => _song1;
            set
            {
                if (_song1 != value)
                {
                    _song1 = value;
                    RaisePropertyChanged("Song1");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second song text. It follows the same null guard as Song1 and uses the same songList, so
        /// the three songs always come from one list: all from the group's list or all from the
        /// congregation's.
        /// </summary>
        private string _song2 = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "s2")]
        public string Song2
        {
            get => _song2;
            set
            {
                if (_song2 != value)
                {
                    _song2 = value;
                    RaisePropertyChanged("Song2");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Third song text. A null Song3 on the schedule leaves this unchanged instead of clearing
        /// it.
        /// </summary>
        private string _song3 = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "s3")]
        public string Song3
        {
            get => _song3;
            set
            {
                if (_song3 != value)
                {
                    _song3 = value;
                    RaisePropertyChanged("Song3");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Display name of the slot-1 Chairman assignment for the schedule's date and language
        /// group, in the DisplayName format.
        /// </summary>
        private string _cLMChairmanName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cCN")]
        public string CLMChairmanName
        {
            get => _cLMChairmanName;
            set
            {
                if (_cLMChairmanName != value)
                {
                    _cLMChairmanName = value;
                    RaisePropertyChanged("CLMChairmanName");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Chairman person ID as text, built by string concatenation. If the lookup returns null,
        /// concatenation yields "" instead of throwing.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cID")]
        public string CLMChairmanPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// AuxiliaryClassroomVisibility reads this value, but this setter raises only
        /// "AuxCounselorName". CreateSchedule therefore raises AuxiliaryClassroomVisibility itself
        /// as its last step.
        /// </summary>
        private string _auxCounselorName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1CN")]
        public string AuxCounselorName
        {
            get => _auxCounselorName;
            set
            {
                if (_auxCounselorName != value)
                {
                    _auxCounselorName = value;
                    RaisePropertyChanged("AuxCounselorName");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Counselor ID for slot 2, the same slot used for AuxCounselorName, so the name and ID
        /// always refer to one assignment.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "acID")]
        public string AuxCounselorPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Counselor display name for slot 3 of the AuxiliaryClassroomCounselor part. No derived
        /// visibility depends on it, unlike the slot-2 name.
        /// </summary>
        private string _aux2CounselorName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2CN")]
        public string Aux2CounselorName
        {
            get => _aux2CounselorName;
            set
            {
                if (_aux2CounselorName != value)
                {
                    _aux2CounselorName = value;
                    RaisePropertyChanged("Aux2CounselorName");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Slot-3 counselor ID, paired with Aux2CounselorName. JSON key "ac2ID".
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ac2ID")]
        public string Aux2CounselorPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Audience label for the first auxiliary school. It is what GetFieldServiceGroupName
        /// returns for School1AttendanceGroupID. The backing field's name differs from the property
        /// name, and the notification uses the property name.
        /// </summary>
        private string _aux1School1Audience = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1SA")]
        public string Aux1SchoolAudience
        {
            get => _aux1School1Audience;
            set
            {
                if (_aux1School1Audience != value)
                {
                    _aux1School1Audience = value;
                    RaisePropertyChanged("Aux1SchoolAudience");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Audience label looked up from School2AttendanceGroupID. It is assigned on every
        /// CreateSchedule call, even when Schools ends up as 1.
        /// </summary>
        private string _aux2SchoolAudience = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2SA")]
        public string Aux2SchoolAudience
        {
            get => _aux2SchoolAudience;
            set
            {
                if (_aux2SchoolAudience != value)
                {
                    _aux2SchoolAudience = value;
                    RaisePropertyChanged("Aux2SchoolAudience");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Opening-prayer display name from the OpeningPrayer part, slot 1.
        /// </summary>
        private string _openingPrayerName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "oPN")]
        public string OpeningPrayerName
        {
            get => _openingPrayerName;
            set
            {
                if (_openingPrayerName != value)
                {
                    _openingPrayerName = value;
                    RaisePropertyChanged("OpeningPrayerName");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Opening-prayer person ID as text, taken from the same date, part and slot as the name so
        /// the two stay paired.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "oPID")]
        public string OpeningPrayerPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Closing-prayer display name from the ClosingPrayer part, slot 1.
        /// </summary>
        private string _closingPrayerName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cPN")]
        public string ClosingPrayerName
        {
            get => _closingPrayerName;
            set
            {
                if (_closingPrayerName != value)
                {
                    _closingPrayerName = value;
                    RaisePropertyChanged("ClosingPrayerName");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Closing-prayer person ID as text. A null lookup result becomes "" through string
        /// concatenation.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cPID")]
        public string ClosingPrayerPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Holds only the text before the first colon of the schedule's TreasuresTalkTheme, because
        /// Split returns the whole string as its first element when there is no colon. For example
        /// "A: B" gives "A" and "A:B:C" gives "A". Nothing is trimmed.
        /// </summary>
        private string _treasuresTheme = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "tT")]
        public string TreasuresTheme
        {
            get => _treasuresTheme;
            set
            {
                if (_treasuresTheme != value)
                {
                    _treasuresTheme = value;
                    RaisePropertyChanged("TreasuresTheme");
                }
            }
        }
        #endregion
        /// <summary>
        /// Display name for the TreasuresTalk part, slot 1. This property has no [DefaultValue]
        /// attribute, unlike its neighbours.
        /// </summary>
        private string _treasuresName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "tN")]
        public string TreasuresName
        {
            get => _treasuresName;
            set
            {
                if (_treasuresName != value)
                {
                    _treasuresName = value;
                    RaisePropertyChanged("TreasuresName");
                }
            }
        }
        #region
        /// <summary>
        /// Starts at 10, but CreateSchedule always overwrites it with the schedule's
        /// TreasuresTalkLength. The 10 shows only before that call, or after deserializing JSON
        /// that has no "tTL" key.
        /// </summary>
        private int _treasuresTalkLength = 10;

        /// <summary>
        /// No [DefaultValue], so if default values are ignored Json.NET compares against the int
        /// default 0. Only 0 would be omitted, and 10 would still be written.
        /// </summary>
        [JsonProperty(PropertyName = "tTL")]
        public int TreasuresTalkLength
        {
            get => _treasuresTalkLength;
            set
            {
                if (_treasuresTalkLength != value)
                {
                    _treasuresTalkLength = value;
                    RaisePropertyChanged("TreasuresTalkLength");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Treasures speaker ID as text from GetCLMAssignmentPersonID with the TreasuresTalk part
        /// and slot 1.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "tID")]
        public string TreasuresPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Display name for the SpiritualGems part, slot 1.
        /// </summary>
        private string _gemsName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "gN")]
        public string GemsName
        {
            get => _gemsName;
            set
            {
                if (_gemsName != value)
                {
                    _gemsName = value;
                    RaisePropertyChanged("GemsName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Initial 10, always replaced by the schedule's SpiritualGemsLength in CreateSchedule.
        /// </summary>
        private int _spiritualGemsLength = 10;

        [JsonProperty(PropertyName = "sGL")]
        public int SpiritualGemsLength
        {
            get => _spiritualGemsLength;
            set
            {
                if (_spiritualGemsLength != value)
                {
                    _spiritualGemsLength = value;
                    RaisePropertyChanged("SpiritualGemsLength");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Gems person ID as text, from the same date, part and slot as GemsName.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gID")]
        public string GemsPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Bible reading display name for slot 1, the slot used by every property without Aux in
        /// its name.
        /// </summary>
        private string _bibleReadingMainName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "bRN")]
        public string BibleReadingMainName
        {
            get => _bibleReadingMainName;
            set
            {
                if (_bibleReadingMainName != value)
                {
                    _bibleReadingMainName = value;
                    RaisePropertyChanged("BibleReadingMainName");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Slot-1 Bible reading person ID, as text.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bRID")]
        public string BibleReadingMainPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Bible reading display name for slot 2, the slot used by every Aux property.
        /// </summary>
        private string _bibleReadingAuxName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "bR1N")]
        public string BibleReadingAuxName
        {
            get => _bibleReadingAuxName;
            set
            {
                if (_bibleReadingAuxName != value)
                {
                    _bibleReadingAuxName = value;
                    RaisePropertyChanged("BibleReadingAuxName");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Slot-2 Bible reading person ID, as text.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bR1ID")]
        public string BibleReadingAuxPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Bible reading display name for slot 3, the slot used by every Aux2 property.
        /// </summary>
        private string _bibleReadingAux2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "bR2N")]
        public string BibleReadingAux2Name
        {
            get => _bibleReadingAux2Name;
            set
            {
                if (_bibleReadingAux2Name != value)
                {
                    _bibleReadingAux2Name = value;
                    RaisePropertyChanged("BibleReadingAux2Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Slot-3 Bible reading person ID, as text.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bR2ID")]
        public string BibleReadingAux2PersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Set from Apply1Title only when Apply1Type is nonzero. A zero type leaves the empty
        /// initializer or a label from an earlier call.
        /// </summary>
        private string _apply1Label = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1L")]
        public string Apply1Label
        {
            get => _apply1Label;
            set
            {
                if (_apply1Label != value)
                {
                    _apply1Label = value;
                    RaisePropertyChanged("Apply1Label");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Same rule as Apply1Label, using Apply2Type and Apply2Title. No visibility property
        /// exists for parts 1 and 2.
        /// </summary>
        private string _apply2Label = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2L")]
        public string Apply2Label
        {
            get => _apply2Label;
            set
            {
                if (_apply2Label != value)
                {
                    _apply2Label = value;
                    RaisePropertyChanged("Apply2Label");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Same rule for part 3. Apply3Visibilty is driven by the same Apply3Type test, so a
        /// visible part 3 always has a label assigned from Apply3Title.
        /// </summary>
        private string _apply3Label = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3L")]
        public string Apply3Label
        {
            get => _apply3Label;
            set
            {
                if (_apply3Label != value)
                {
                    _apply3Label = value;
                    RaisePropertyChanged("Apply3Label");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Same rule for part 4, paired with Apply4Visibilty.
        /// </summary>
        private string _apply4Label = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4L")]
        public string Apply4Label
        {
            get => _apply4Label;
            set
            {
                if (_apply4Label != value)
                {
                    _apply4Label = value;
                    RaisePropertyChanged("Apply4Label");
                }
            }
        }
        #endregion

        /// <summary>
        /// Computed on every read: any AuxCounselorName other than "" gives Visible, and that
        /// includes null. It is not stored in JSON and never raises its own notification, so
        /// CreateSchedule's final RaisePropertyChanged call is what refreshes it.
        /// </summary>
        [JsonIgnore]
        public Visibility AuxiliaryClassroomVisibility => AuxCounselorName != "" ? Visibility.Visible : Visibility.Collapsed;
        #region
        /// <summary>
        /// The default of the Visibility enum is Visible (value 0), so this reports Visible until
        /// CreateSchedule runs. It becomes Collapsed only when Apply3Type is 0.
        /// </summary>
        private Visibility _apply3Visibilty;

        [JsonIgnore]
        public Visibility Apply3Visibilty
        {
            get => _apply3Visibilty;
            set
            {
                if (_apply3Visibilty != value)
                {
                    _apply3Visibilty = value;
                    RaisePropertyChanged("Apply3Visibilty");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Follows the same rules as Apply3Visibilty, driven by Apply4Type.
        /// </summary>
        private Visibility _apply4Visibilty;

        [JsonIgnore]
        public Visibility Apply4Visibilty
        {
            get => _apply4Visibilty;
            set
            {
                if (_apply4Visibilty != value)
                {
                    _apply4Visibilty = value;
                    RaisePropertyChanged("Apply4Visibilty");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 1 main-slot display name from the Apply1 part type, slot 1.
        /// </summary>
        private string _apply1MainName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1MN")]
        public string Apply1MainName
        {
            get => _apply1MainName;
            set
            {
                if (_apply1MainName != value)
                {
                    _apply1MainName = value;
                    RaisePropertyChanged("Apply1MainName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 2 main-slot display name from the Apply2 part type, slot 1.
        /// </summary>
        private string _apply2MainName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2MN")]
        public string Apply2MainName
        {
            get => _apply2MainName;
            set
            {
                if (_apply2MainName != value)
                {
                    _apply2MainName = value;
                    RaisePropertyChanged("Apply2MainName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 3 main-slot display name. It is filled even when Apply3Visibilty ends up Collapsed.
        /// </summary>
        private string _apply3MainName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3MN")]
        public string Apply3MainName
        {
            get => _apply3MainName;
            set
            {
                if (_apply3MainName != value)
                {
                    _apply3MainName = value;
                    RaisePropertyChanged("Apply3MainName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 4 main-slot display name. It is filled even when Apply4Visibilty ends up Collapsed.
        /// </summary>
        private string _apply4MainName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4MN")]
        public string Apply4MainName
        {
            get => _apply4MainName;
            set
            {
                if (_apply4MainName != value)
                {
                    _apply4MainName = value;
                    RaisePropertyChanged("Apply4MainName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 1 name for slot 2, from the same Apply1 part type with the slot argument 2.
        /// </summary>
        private string _apply1AuxName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1AN")]
        public string Apply1AuxName
        {
            get => _apply1AuxName;
            set
            {
                if (_apply1AuxName != value)
                {
                    _apply1AuxName = value;
                    RaisePropertyChanged("Apply1AuxName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 2 name for slot 2.
        /// </summary>
        private string _apply2AuxName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2AN")]
        public string Apply2AuxName
        {
            get => _apply2AuxName;
            set
            {
                if (_apply2AuxName != value)
                {
                    _apply2AuxName = value;
                    RaisePropertyChanged("Apply2AuxName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 3 name for slot 2.
        /// </summary>
        private string _apply3AuxName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3AN")]
        public string Apply3AuxName
        {
            get => _apply3AuxName;
            set
            {
                if (_apply3AuxName != value)
                {
                    _apply3AuxName = value;
                    RaisePropertyChanged("Apply3AuxName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 4 name for slot 2.
        /// </summary>
        private string _apply4AuxName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4AN")]
        public string Apply4AuxName
        {
            get => _apply4AuxName;
            set
            {
                if (_apply4AuxName != value)
                {
                    _apply4AuxName = value;
                    RaisePropertyChanged("Apply4AuxName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 1 name for slot 3. Each Aux2 property passes 3 as the slot argument.
        /// </summary>
        private string _apply1Aux2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A2N")]
        public string Apply1Aux2Name
        {
            get => _apply1Aux2Name;
            set
            {
                if (_apply1Aux2Name != value)
                {
                    _apply1Aux2Name = value;
                    RaisePropertyChanged("Apply1Aux2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 2 name for slot 3.
        /// </summary>
        private string _apply2Aux2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A2N")]
        public string Apply2Aux2Name
        {
            get => _apply2Aux2Name;
            set
            {
                if (_apply2Aux2Name != value)
                {
                    _apply2Aux2Name = value;
                    RaisePropertyChanged("Apply2Aux2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 3 name for slot 3.
        /// </summary>
        private string _apply3Aux2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A2N")]
        public string Apply3Aux2Name
        {
            get => _apply3Aux2Name;
            set
            {
                if (_apply3Aux2Name != value)
                {
                    _apply3Aux2Name = value;
                    RaisePropertyChanged("Apply3Aux2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Part 4 name for slot 3.
        /// </summary>
        private string _apply4Aux2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A2N")]
        public string Apply4Aux2Name
        {
            get => _apply4Aux2Name;
            set
            {
                if (_apply4Aux2Name != value)
                {
                    _apply4Aux2Name = value;
                    RaisePropertyChanged("Apply4Aux2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 1, main slot. Assistants use the separate Apply1Assistant part type
        /// instead of a different slot number.
        /// </summary>
        private string _apply1MainAssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1MAN")]
        public string Apply1MainAssistName
        {
            get => _apply1MainAssistName;
            set
            {
                if (_apply1MainAssistName != value)
                {
                    _apply1MainAssistName = value;
                    RaisePropertyChanged("Apply1MainAssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 2, main slot, from Apply2Assistant slot 1.
        /// </summary>
        private string _apply2MainAssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2MAN")]
        public string Apply2MainAssistName
        {
            get => _apply2MainAssistName;
            set
            {
                if (_apply2MainAssistName != value)
                {
                    _apply2MainAssistName = value;
                    RaisePropertyChanged("Apply2MainAssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 3, main slot, from Apply3Assistant slot 1.
        /// </summary>
        private string _apply3MainAssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3MAN")]
        public string Apply3MainAssistName
        {
            get => _apply3MainAssistName;
            set
            {
                if (_apply3MainAssistName != value)
                {
                    _apply3MainAssistName = value;
                    RaisePropertyChanged("Apply3MainAssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 4, main slot, from Apply4Assistant slot 1.
        /// </summary>
        private string _apply4MainAssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4MAN")]
        public string Apply4MainAssistName
        {
            get => _apply4MainAssistName;
            set
            {
                if (_apply4MainAssistName != value)
                {
                    _apply4MainAssistName = value;
                    RaisePropertyChanged("Apply4MainAssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 1 in slot 2, from Apply1Assistant with slot argument 2.
        /// </summary>
        private string _apply1AuxAssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1AAN")]
        public string Apply1AuxAssistName
        {
            get => _apply1AuxAssistName;
            set
            {
                if (_apply1AuxAssistName != value)
                {
                    _apply1AuxAssistName = value;
                    RaisePropertyChanged("Apply1AuxAssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 2 in slot 2.
        /// </summary>
        private string _apply2AuxAssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2AAN")]
        public string Apply2AuxAssistName
        {
            get => _apply2AuxAssistName;
            set
            {
                if (_apply2AuxAssistName != value)
                {
                    _apply2AuxAssistName = value;
                    RaisePropertyChanged("Apply2AuxAssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 3 in slot 2.
        /// </summary>
        private string _apply3AuxAssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3AAN")]
        public string Apply3AuxAssistName
        {
            get => _apply3AuxAssistName;
            set
            {
                if (_apply3AuxAssistName != value)
                {
                    _apply3AuxAssistName = value;
                    RaisePropertyChanged("Apply3AuxAssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 4 in slot 2.
        /// </summary>
        private string _apply4AuxAssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4AAN")]
        public string Apply4AuxAssistName
        {
            get => _apply4AuxAssistName;
            set
            {
                if (_apply4AuxAssistName != value)
                {
                    _apply4AuxAssistName = value;
                    RaisePropertyChanged("Apply4AuxAssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 1 in slot 3, from Apply1Assistant with slot argument 3.
        /// </summary>
        private string _apply1Aux2AssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A2AN")]
        public string Apply1Aux2AssistName
        {
            get => _apply1Aux2AssistName;
            set
            {
                if (_apply1Aux2AssistName != value)
                {
                    _apply1Aux2AssistName = value;
                    RaisePropertyChanged("Apply1Aux2AssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 2 in slot 3.
        /// </summary>
        private string _apply2Aux2AssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A2AN")]
        public string Apply2Aux2AssistName
        {
            get => _apply2Aux2AssistName;
            set
            {
                if (_apply2Aux2AssistName != value)
                {
                    _apply2Aux2AssistName = value;
                    RaisePropertyChanged("Apply2Aux2AssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 3 in slot 3.
        /// </summary>
        private string _apply3Aux2AssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A2AN")]
        public string Apply3Aux2AssistName
        {
            get => _apply3Aux2AssistName;
            set
            {
                if (_apply3Aux2AssistName != value)
                {
                    _apply3Aux2AssistName = value;
                    RaisePropertyChanged("Apply3Aux2AssistName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Assistant for part 4 in slot 3.
        /// </summary>
        private string _apply4Aux2AssistName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A2AN")]
        public string Apply4Aux2AssistName
        {
            get => _apply4Aux2AssistName;
            set
            {
                if (_apply4Aux2AssistName != value)
                {
                    _apply4Aux2AssistName = value;
                    RaisePropertyChanged("Apply4Aux2AssistName");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Main-slot person IDs for the four parts, stored as text. CreateSchedule fills each one
        /// from the same part type and slot as the matching name, so a name and its ID always
        /// describe one assignment.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1MID")]
        public string Apply1MainPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2MID")]
        public string Apply2MainPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3MID")]
        public string Apply3MainPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4MID")]
        public string Apply4MainPersonID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Slot-2 IDs use keys such as "a1A1ID" while the matching names use "a1AN". Every key is
        /// an independent literal, and Json.NET only reads back a value whose key matches exactly.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A1ID")]
        public string Apply1AuxPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A1ID")]
        public string Apply2AuxPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A1ID")]
        public string Apply3AuxPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A1ID")]
        public string Apply4AuxPersonID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Slot-3 person IDs for parts 1 to 4. Keys are "a1A2ID" and onward.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A2ID")]
        public string Apply1Aux2PersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A2ID")]
        public string Apply2Aux2PersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A2ID")]
        public string Apply3Aux2PersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A2ID")]
        public string Apply4Aux2PersonID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Main-slot assistant IDs, filled from the ApplyNAssistant part types with slot 1.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1MAID")]
        public string Apply1MainAssistPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2MAID")]
        public string Apply2MainAssistPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3MAID")]
        public string Apply3MainAssistPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4MAID")]
        public string Apply4MainAssistPersonID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Slot-2 assistant IDs. Keys are "a1A1AID" and onward.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A1AID")]
        public string Apply1AuxAssistPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A1AID")]
        public string Apply2AuxAssistPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A1AID")]
        public string Apply3AuxAssistPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A1AID")]
        public string Apply4AuxAssistPersonID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Slot-3 assistant IDs. Keys are "a1A2AID" and onward.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A2AID")]
        public string Apply1Aux2AssistPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A2AID")]
        public string Apply2Aux2AssistPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A2AID")]
        public string Apply3Aux2AssistPersonID { get; set; } = "";
        #endregion
        #region 
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A2AID")]
        public string Apply4Aux2AssistPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Display name for the Living1 part, slot 1.
        /// </summary>
        private string _living1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "l1N")]
        public string Living1Name
        {
            get => _living1Name;
            set
            {
                if (_living1Name != value)
                {
                    _living1Name = value;
                    RaisePropertyChanged("Living1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Display name for the Living2 part, slot 1. It is filled even when Living2Visibility is
        /// Collapsed.
        /// </summary>
        private string _living2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "l2N")]
        public string Living2Name
        {
            get => _living2Name;
            set
            {
                if (_living2Name != value)
                {
                    _living2Name = value;
                    RaisePropertyChanged("Living2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Display name for the Living3 part, slot 1.
        /// </summary>
        private string _living3Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "l3N")]
        public string Living3Name
        {
            get => _living3Name;
            set
            {
                if (_living3Name != value)
                {
                    _living3Name = value;
                    RaisePropertyChanged("Living3Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Chosen by Living1Type: a local-needs type uses the matching local need's title or the UI
        /// fallback text, and any other type copies the schedule's Living1Theme. No derived
        /// visibility depends on this theme.
        /// </summary>
        private string _living1Theme = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "l1T")]
        public string Living1Theme
        {
            get => _living1Theme;
            set
            {
                if (_living1Theme != value)
                {
                    _living1Theme = value;
                    RaisePropertyChanged("Living1Theme");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// CreateSchedule applies the same selection rule as for Living1Theme, using the Living2
        /// fields.
        /// </summary>
        private string _living2Theme = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "l2T")]
        public string Living2Theme
        {
            get => _living2Theme;
            set
            {
                if (_living2Theme != value)
                {
                    _living2Theme = value;
                    RaisePropertyChanged("Living2Theme");
                    // Living2Visibility is computed from this theme, so its notification is raised
                    // here. Without it a bound element would keep its old visibility after the
                    // theme changes.
                    RaisePropertyChanged("Living2Visibility");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Theme for the third Living part, selected in the same way from the Living3 fields.
        /// </summary>
        private string _living3Theme = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "l3T")]
        public string Living3Theme
        {
            get => _living3Theme;
            set
            {
                if (_living3Theme != value)
                {
                    _living3Theme = value;
                    RaisePropertyChanged("Living3Theme");
                    // Raised together with the theme for the same reason as for Living2Visibility.
                    RaisePropertyChanged("Living3Visibility");
                }
            }
        }
        #endregion

        /// <summary>
        /// A null, empty or whitespace-only theme gives Collapsed, so a theme of "   " hides the
        /// part. Not stored in JSON because it is always computed.
        /// </summary>
        [JsonIgnore]
        public Visibility Living2Visibility
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.Living2Theme))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Computed from Living3Theme with the same whitespace rule.
        /// </summary>
        [JsonIgnore]
        public Visibility Living3Visibility
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.Living3Theme))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        #region
        /// <summary>
        /// Starts at 15, unlike the other two Living lengths, and CreateSchedule always replaces it
        /// with the schedule's Living1Length.
        /// </summary>
        private int _living1Length = 15;

        [JsonProperty(PropertyName = "l1L")]
        public int Living1Length
        {
            get => _living1Length;
            set
            {
                if (_living1Length != value)
                {
                    _living1Length = value;
                    RaisePropertyChanged("Living1Length");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Starts at 0 (the int default). CreateSchedule always assigns the schedule's
        /// Living2Length.
        /// </summary>
        private int _living2Length;

        [JsonProperty(PropertyName = "l2L")]
        public int Living2Length
        {
            get => _living2Length;
            set
            {
                if (_living2Length != value)
                {
                    _living2Length = value;
                    RaisePropertyChanged("Living2Length");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Starts at 0 and is always assigned from the schedule's Living3Length.
        /// </summary>
        private int _living3Length;

        [JsonProperty(PropertyName = "l3L")]
        public int Living3Length
        {
            get => _living3Length;
            set
            {
                if (_living3Length != value)
                {
                    _living3Length = value;
                    RaisePropertyChanged("Living3Length");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Living1 person ID as text, from the Living1 part with slot 1.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l1ID")]
        public string Living1PersonID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Living2 person ID as text.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l2ID")]
        public string Living2PersonID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Living3 person ID as text.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l3ID")]
        public string Living3PersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Holds the number followed by a period, for example 5 becomes "5.". It is written only
        /// when CBSPartNumber is positive and only outside the CO branch, so 0 leaves "" or an
        /// earlier value.
        /// </summary>
        private string _cBSPartNumber = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSPN")]
        public string CBSPartNumber
        {
            get => _cBSPartNumber;
            set
            {
                if (_cBSPartNumber != value)
                {
                    _cBSPartNumber = value;
                    RaisePropertyChanged("CBSPartNumber");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Display name for the CBS part, slot 1, assigned only in the non-CO branch of
        /// CreateSchedule.
        /// </summary>
        private string _cBSName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSN")]
        public string CBSName
        {
            get => _cBSName;
            set
            {
                if (_cBSName != value)
                {
                    _cBSName = value;
                    RaisePropertyChanged("CBSName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Display name for the CBSReader part, slot 1, assigned under the same branch as CBSName.
        /// </summary>
        private string _cBSReaderName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSRN")]
        public string CBSReaderName
        {
            get => _cBSReaderName;
            set
            {
                if (_cBSReaderName != value)
                {
                    _cBSReaderName = value;
                    RaisePropertyChanged("CBSReaderName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Starts at 30. It is replaced by the schedule's CBSLength only in the non-CO branch, so a
        /// CO-visit week keeps 30 unless an earlier call changed it.
        /// </summary>
        private int _cBSLength = 30;

        [JsonProperty(PropertyName = "cBSL")]
        public int CBSLength
        {
            get => _cBSLength;
            set
            {
                if (_cBSLength != value)
                {
                    _cBSLength = value;
                    RaisePropertyChanged("CBSLength");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// CBS person ID as text, assigned only in the non-CO branch.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSID")]
        public string CBSPersonID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// CBS reader person ID as text, assigned only in the non-CO branch.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSRID")]
        public string CBSReaderPersonID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Duty names are resolved from the first DutiesList entry with the matching duty type, the
        /// same calendar date as the meeting and a positive UserID. With no match the name is set
        /// to "".
        /// </summary>
        private string _duty1P1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d1P1N")]
        public string Duty1P1Name
        {
            get => _duty1P1Name;
            set
            {
                if (_duty1P1Name != value)
                {
                    _duty1P1Name = value;
                    RaisePropertyChanged("Duty1P1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second person for duty 1, resolved by the same date, type and positive-UserID rule.
        /// </summary>
        private string _duty1P2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d1P2N")]
        public string Duty1P2Name
        {
            get => _duty1P2Name;
            set
            {
                if (_duty1P2Name != value)
                {
                    _duty1P2Name = value;
                    RaisePropertyChanged("Duty1P2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// First person for duty 2.
        /// </summary>
        private string _duty2P1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d2P1N")]
        public string Duty2P1Name
        {
            get => _duty2P1Name;
            set
            {
                if (_duty2P1Name != value)
                {
                    _duty2P1Name = value;
                    RaisePropertyChanged("Duty2P1Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// UserID as text, for example 42 becomes "42". With no match it is "". Because a match
        /// needs UserID &gt; 0, this never becomes "0", unlike the part IDs.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d1P1ID")]
        public string Duty1P1ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 1, second person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d1P2ID")]
        public string Duty1P2ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 2, first person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d2P1ID")]
        public string Duty2P1ID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Second person for duty 2.
        /// </summary>
        private string _duty2P2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d2P2N")]
        public string Duty2P2Name
        {
            get => _duty2P2Name;
            set
            {
                if (_duty2P2Name != value)
                {
                    _duty2P2Name = value;
                    RaisePropertyChanged("Duty2P2Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 2, second person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d2P2ID")]
        public string Duty2P2ID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// First person for duty 3.
        /// </summary>
        private string _duty3P1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d3P1N")]
        public string Duty3P1Name
        {
            get => _duty3P1Name;
            set
            {
                if (_duty3P1Name != value)
                {
                    _duty3P1Name = value;
                    RaisePropertyChanged("Duty3P1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second person for duty 3.
        /// </summary>
        private string _duty3P2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d3P2N")]
        public string Duty3P2Name
        {
            get => _duty3P2Name;
            set
            {
                if (_duty3P2Name != value)
                {
                    _duty3P2Name = value;
                    RaisePropertyChanged("Duty3P2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// First of four people for duty 4. Duty 4 is the only duty with third and fourth slots.
        /// </summary>
        private string _duty4P1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P1N")]
        public string Duty4P1Name
        {
            get => _duty4P1Name;
            set
            {
                if (_duty4P1Name != value)
                {
                    _duty4P1Name = value;
                    RaisePropertyChanged("Duty4P1Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 3, first person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d3P1ID")]
        public string Duty3P1ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 3, second person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d3P2ID")]
        public string Duty3P2ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 4, first person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P1ID")]
        public string Duty4P1ID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Second person for duty 4.
        /// </summary>
        private string _duty4P2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P2N")]
        public string Duty4P2Name
        {
            get => _duty4P2Name;
            set
            {
                if (_duty4P2Name != value)
                {
                    _duty4P2Name = value;
                    RaisePropertyChanged("Duty4P2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Third person for duty 4, resolved from the Duty4P3 duty type.
        /// </summary>
        private string _duty4P3Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P3N")]
        public string Duty4P3Name
        {
            get => _duty4P3Name;
            set
            {
                if (_duty4P3Name != value)
                {
                    _duty4P3Name = value;
                    RaisePropertyChanged("Duty4P3Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Fourth person for duty 4, resolved from the Duty4P4 duty type.
        /// </summary>
        private string _duty4P4Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P4N")]
        public string Duty4P4Name
        {
            get => _duty4P4Name;
            set
            {
                if (_duty4P4Name != value)
                {
                    _duty4P4Name = value;
                    RaisePropertyChanged("Duty4P4Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// First person for duty 5.
        /// </summary>
        private string _duty5P1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d5P1N")]
        public string Duty5P1Name
        {
            get => _duty5P1Name;
            set
            {
                if (_duty5P1Name != value)
                {
                    _duty5P1Name = value;
                    RaisePropertyChanged("Duty5P1Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Text IDs for duty 4's second, third and fourth people follow. Each is "" when no entry
        /// matched.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P2ID")]
        public string Duty4P2ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 4, third person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P3ID")]
        public string Duty4P3ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 4, fourth person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d4P4ID")]
        public string Duty4P4ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 5, first person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d5P1ID")]
        public string Duty5P1ID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Second person for duty 5.
        /// </summary>
        private string _duty5P2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d5P2N")]
        public string Duty5P2Name
        {
            get => _duty5P2Name;
            set
            {
                if (_duty5P2Name != value)
                {
                    _duty5P2Name = value;
                    RaisePropertyChanged("Duty5P2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// First person for duty 6.
        /// </summary>
        private string _duty6P1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d6P1N")]
        public string Duty6P1Name
        {
            get => _duty6P1Name;
            set
            {
                if (_duty6P1Name != value)
                {
                    _duty6P1Name = value;
                    RaisePropertyChanged("Duty6P1Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 5, second person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d5P2ID")]
        public string Duty5P2ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 6, first person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d6P1ID")]
        public string Duty6P1ID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Second person for duty 6.
        /// </summary>
        private string _duty6P2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d6P2N")]
        public string Duty6P2Name
        {
            get => _duty6P2Name;
            set
            {
                if (_duty6P2Name != value)
                {
                    _duty6P2Name = value;
                    RaisePropertyChanged("Duty6P2Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 6, second person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d6P2ID")]
        public string Duty6P2ID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// First person for duty 7.
        /// </summary>
        private string _duty7P1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d7P1N")]
        public string Duty7P1Name
        {
            get => _duty7P1Name;
            set
            {
                if (_duty7P1Name != value)
                {
                    _duty7P1Name = value;
                    RaisePropertyChanged("Duty7P1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second person for duty 7.
        /// </summary>
        private string _duty7P2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d7P2N")]
        public string Duty7P2Name
        {
            get => _duty7P2Name;
            set
            {
                if (_duty7P2Name != value)
                {
                    _duty7P2Name = value;
                    RaisePropertyChanged("Duty7P2Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 7, first person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d7P1ID")]
        public string Duty7P1ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 7, second person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d7P2ID")]
        public string Duty7P2ID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// First person for duty 8.
        /// </summary>
        private string _duty8P1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d8P1N")]
        public string Duty8P1Name
        {
            get => _duty8P1Name;
            set
            {
                if (_duty8P1Name != value)
                {
                    _duty8P1Name = value;
                    RaisePropertyChanged("Duty8P1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second person for duty 8.
        /// </summary>
        private string _duty8P2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d8P2N")]
        public string Duty8P2Name
        {
            get => _duty8P2Name;
            set
            {
                if (_duty8P2Name != value)
                {
                    _duty8P2Name = value;
                    RaisePropertyChanged("Duty8P2Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 8, first person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d8P1ID")]
        public string Duty8P1ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 8, second person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d8P2ID")]
        public string Duty8P2ID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// First person for duty 9, the highest duty number handled.
        /// </summary>
        private string _duty9P1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d9P1N")]
        public string Duty9P1Name
        {
            get => _duty9P1Name;
            set
            {
                if (_duty9P1Name != value)
                {
                    _duty9P1Name = value;
                    RaisePropertyChanged("Duty9P1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second person for duty 9.
        /// </summary>
        private string _duty9P2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "d9P2N")]
        public string Duty9P2Name
        {
            get => _duty9P2Name;
            set
            {
                if (_duty9P2Name != value)
                {
                    _duty9P2Name = value;
                    RaisePropertyChanged("Duty9P2Name");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 9, first person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d9P1ID")]
        public string Duty9P1ID { get; set; } = "";
        #endregion
        #region 
        /// <summary>
        /// Text ID for duty 9, second person.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d9P2ID")]
        public string Duty9P2ID { get; set; } = "";
        #endregion
        #region
        /// <summary>
        /// Depending on the duty's AssignTo, this holds a person name, a field service group name,
        /// an other-group name or a neighbour congregation name. CreateSchedule clears it to ""
        /// before looking the duty up.
        /// </summary>
        private string _cleaningType1U1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT1G1N")]
        public string CleaningType1U1Name
        {
            get => _cleaningType1U1Name;
            set
            {
                if (_cleaningType1U1Name != value)
                {
                    _cleaningType1U1Name = value;
                    RaisePropertyChanged("CleaningType1U1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second cleaning assignee for type 1, resolved with the same AssignTo rules.
        /// </summary>
        private string _cleaningType1U2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT1G2N")]
        public string CleaningType1U2Name
        {
            get => _cleaningType1U2Name;
            set
            {
                if (_cleaningType1U2Name != value)
                {
                    _cleaningType1U2Name = value;
                    RaisePropertyChanged("CleaningType1U2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// First cleaning assignee for type 2.
        /// </summary>
        private string _cleaningType2U1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT2G1N")]
        public string CleaningType2U1Name
        {
            get => _cleaningType2U1Name;
            set
            {
                if (_cleaningType2U1Name != value)
                {
                    _cleaningType2U1Name = value;
                    RaisePropertyChanged("CleaningType2U1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second cleaning assignee for type 2.
        /// </summary>
        private string _cleaningType2U2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT2G2N")]
        public string CleaningType2U2Name
        {
            get => _cleaningType2U2Name;
            set
            {
                if (_cleaningType2U2Name != value)
                {
                    _cleaningType2U2Name = value;
                    RaisePropertyChanged("CleaningType2U2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// First cleaning assignee for type 3.
        /// </summary>
        private string _cleaningType3U1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT3G1N")]
        public string CleaningType3U1Name
        {
            get => _cleaningType3U1Name;
            set
            {
                if (_cleaningType3U1Name != value)
                {
                    _cleaningType3U1Name = value;
                    RaisePropertyChanged("CleaningType3U1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second cleaning assignee for type 3.
        /// </summary>
        private string _cleaningType3U2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT3G2N")]
        public string CleaningType3U2Name
        {
            get => _cleaningType3U2Name;
            set
            {
                if (_cleaningType3U2Name != value)
                {
                    _cleaningType3U2Name = value;
                    RaisePropertyChanged("CleaningType3U2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// First cleaning assignee for type 4.
        /// </summary>
        private string _cleaningType4U1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT4G1N")]
        public string CleaningType4U1Name
        {
            get => _cleaningType4U1Name;
            set
            {
                if (_cleaningType4U1Name != value)
                {
                    _cleaningType4U1Name = value;
                    RaisePropertyChanged("CleaningType4U1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second cleaning assignee for type 4.
        /// </summary>
        private string _cleaningType4U2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cT4G2N")]
        public string CleaningType4U2Name
        {
            get => _cleaningType4U2Name;
            set
            {
                if (_cleaningType4U2Name != value)
                {
                    _cleaningType4U2Name = value;
                    RaisePropertyChanged("CleaningType4U2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Garden-care name looked up on a period start date instead of the meeting date. It stays
        /// "" when AssignTo matches none of the four handled kinds.
        /// </summary>
        private string _gardenCareType1U1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "gCT1U1N")]
        public string GardenCareType1U1Name
        {
            get => _gardenCareType1U1Name;
            set
            {
                if (_gardenCareType1U1Name != value)
                {
                    _gardenCareType1U1Name = value;
                    RaisePropertyChanged("GardenCareType1U1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second garden-care assignee for type 1.
        /// </summary>
        private string _gardenCareType1U2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "gCT1U2N")]
        public string GardenCareType1U2Name
        {
            get => _gardenCareType1U2Name;
            set
            {
                if (_gardenCareType1U2Name != value)
                {
                    _gardenCareType1U2Name = value;
                    RaisePropertyChanged("GardenCareType1U2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// First garden-care assignee for type 2.
        /// </summary>
        private string _gardenCareType2U1Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "gCT2U1N")]
        public string GardenCareType2U1Name
        {
            get => _gardenCareType2U1Name;
            set
            {
                if (_gardenCareType2U1Name != value)
                {
                    _gardenCareType2U1Name = value;
                    RaisePropertyChanged("GardenCareType2U1Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Second garden-care assignee for type 2.
        /// </summary>
        private string _gardenCareType2U2Name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "gCT2U2N")]
        public string GardenCareType2U2Name
        {
            get => _gardenCareType2U2Name;
            set
            {
                if (_gardenCareType2U2Name != value)
                {
                    _gardenCareType2U2Name = value;
                    RaisePropertyChanged("GardenCareType2U2Name");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Filled only in CreateSchedule's CO branch, from cLMSchedule.COName.
        /// </summary>
        private string _cOName = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cON")]
        public string COName
        {
            get => _cOName;
            set
            {
                if (_cOName != value)
                {
                    _cOName = value;
                    RaisePropertyChanged("COName");
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Filled in the CO branch from the schedule's CBSDescription field, not from a separate
        /// theme field.
        /// </summary>
        private string _cOServiceTalkTheme = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "cOT")]
        public string COServiceTalkTheme
        {
            get => _cOServiceTalkTheme;
            set
            {
                if (_cOServiceTalkTheme != value)
                {
                    _cOServiceTalkTheme = value;
                    RaisePropertyChanged("COServiceTalkTheme");
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// Cleaning and garden-care IDs are ints, unlike every other ID here, which is stored as
        /// text. The cleaning IDs are assigned only inside a match branch, so with no match they
        /// keep their previous value.
        /// </summary>
        [JsonProperty(PropertyName = "cT1G1ID")]
        public int CleaningType1U1ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// Raw UserID of the second type-1 cleaning assignee. Depending on AssignTo, it refers to a
        /// person, a field service group or another group.
        /// </summary>
        [JsonProperty(PropertyName = "cT1G2ID")]
        public int CleaningType1U2ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// Raw UserID of the first type-2 cleaning assignee.
        /// </summary>
        [JsonProperty(PropertyName = "cT2G1ID")]
        public int CleaningType2U1ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// Raw UserID of the second type-2 cleaning assignee.
        /// </summary>
        [JsonProperty(PropertyName = "cT2G2ID")]
        public int CleaningType2U2ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// Raw UserID of the first type-3 cleaning assignee.
        /// </summary>
        [JsonProperty(PropertyName = "cT3G1ID")]
        public int CleaningType3U1ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// Raw UserID of the second type-3 cleaning assignee.
        /// </summary>
        [JsonProperty(PropertyName = "cT3G2ID")]
        public int CleaningType3U2ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// Raw UserID of the first type-4 cleaning assignee.
        /// </summary>
        [JsonProperty(PropertyName = "cT4G1ID")]
        public int CleaningType4U1ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// Raw UserID of the second type-4 cleaning assignee.
        /// </summary>
        [JsonProperty(PropertyName = "cT4G2ID")]
        public int CleaningType4U2ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// Garden-care IDs are reset to 0 on every CreateSchedule call. A NeighborCongregation
        /// assignment fills only the name and leaves the ID at 0.
        /// </summary>
        [JsonProperty(PropertyName = "gCT1U1ID")]
        public int GardenCareType1U1ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// ID of the second type-1 garden-care assignee. Its JSON key literal is read back only on
        /// an exact match.
        /// </summary>
        [JsonProperty(PropertyName = "gCT1U12D")]
        public int GardenCareType1U2ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// ID of the first type-2 garden-care assignee.
        /// </summary>
        [JsonProperty(PropertyName = "gCT2U1ID")]
        public int GardenCareType2U1ID { get; set; }
        #endregion
        #region 
        /// <summary>
        /// ID of the second type-2 garden-care assignee.
        /// </summary>
        [JsonProperty(PropertyName = "gCT2U12D")]
        public int GardenCareType2U2ID { get; set; }
        #endregion

        /// <summary>
        /// Fills this object for one week in a fixed order: language and songs, event type, labels,
        /// the CO or CBS branch, Living themes, schools, part names and IDs, duties, cleaning,
        /// garden care, and finally the auxiliary visibility notification. It needs a non-null
        /// cLMSchedule, and it also needs a non-null localNeeds whenever any Living type is
        /// LocalNeeds. The congregationEventThisMidweek argument may be null.
        /// </summary>
        public void CreateSchedule(CLMSchedule cLMSchedule, CongregationEvent congregationEventThisMidweek, List<LocalNeed> localNeeds)
        {
            // Defaults are the congregation's own UI strings and songs. The language-group block
            // below may replace both before anything reads them.
            UI_Objects.ProgramUI congregationProgramUI = JWSchedulerDataObject.CongregationLanguageUI;
            List<Song> songList = JWSchedulerDataObject.CongregationLanguageSongs;

            // String concatenation turns the int into text, for example 0 becomes "0" and 7
            // becomes "7".
            LanguageGroupID = "" + cLMSchedule.LanguageGroupID + "";
            // Only a positive ID is treated as a language group. An ID with no matching group
            // keeps the congregation defaults, but the raw ID is still passed to every assignment
            // lookup below.
            if (cLMSchedule.LanguageGroupID > 0)
            {
                OtherGroup otherGroup = JWSchedulerDataObject.LanguageGroupsAll.FirstOrDefault(x => x.ID == cLMSchedule.LanguageGroupID);
                if (otherGroup != null)
                {
                    // Switching congregationProgramUI here also changes the fallback local-needs
                    // text used in the Living section later in this method.
                    congregationProgramUI = otherGroup.LanguageUI;
                    LanguageGroupName = JWSchedulerDataObject.GetOtherGroupName(cLMSchedule.LanguageGroupID);
                    songList = otherGroup.LanguageSongs;
                }
            }

            // With no event, EventType keeps its prior value, which is None on a new instance.
            // That value decides the CO branch below, so this assignment must come first.
            if (congregationEventThisMidweek != null)
            {
                EventType = congregationEventThisMidweek.Type;
            }

            // GetSongAndTitle receives the list picked above, so a group schedule formats its
            // songs from the group's own songs.
            if (cLMSchedule.Song1 != null)
            {
                Song1 = JWSchedulerDataObject.GetSongAndTitle(cLMSchedule.Song1, songList);
            }
            if (cLMSchedule.Song2 != null)
            {
                Song2 = JWSchedulerDataObject.GetSongAndTitle(cLMSchedule.Song2, songList);
            }
            if (cLMSchedule.Song3 != null)
            {
                Song3 = JWSchedulerDataObject.GetSongAndTitle(cLMSchedule.Song3, songList);
            }

            // Labels are copied only for nonzero types. A zero type leaves the existing label in
            // place.
            if (cLMSchedule.Apply1Type != 0)
            {
                Apply1Label = cLMSchedule.Apply1Title;
            }
            if (cLMSchedule.Apply2Type != 0)
            {
                Apply2Label = cLMSchedule.Apply2Title;
            }
            if (cLMSchedule.Apply3Type != 0)
            {
                Apply3Label = cLMSchedule.Apply3Title;
            }
            if (cLMSchedule.Apply4Type != 0)
            {
                Apply4Label = cLMSchedule.Apply4Title;
            }

            // The CO branch is taken when EventType holds the enum's zero value. It sets the CO
            // name and service talk theme and skips every CBS field, so those keep their initial
            // or earlier values.
            if (EventType == 0) //CO visit
            {
                IsCOVisit = true;

                // Neither CO value is cleared when the branch is not taken, so on a reused
                // instance they keep their last CO-week values.
                COName = cLMSchedule.COName;
                COServiceTalkTheme = cLMSchedule.CBSDescription;
            }
            else
            {
                // A zero or negative part number leaves CBSPartNumber unchanged. A positive one,
                // for example 3, becomes "3.".
                if (cLMSchedule.CBSPartNumber > 0)
                {
                    CBSPartNumber = "" + cLMSchedule.CBSPartNumber + ".";
                }
                // CBS conductor and reader names both use slot 1 with the schedule's date and
                // language group.
                CBSName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.CBS, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
                CBSReaderName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.CBSReader, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

                // IDs use the same arguments as the names just above, so each ID and name pair
                // refers to one assignment.
                CBSPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.CBS, 1, cLMSchedule.LanguageGroupID) + "";
                CBSReaderPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.CBSReader, 1, cLMSchedule.LanguageGroupID) + "";

                // The only place CBSLength changes, so a CO week keeps the 30 initializer.
                CBSLength = cLMSchedule.CBSLength;
            }

            // Local Personal Point 3
            if (cLMSchedule.Apply3Type == 0)
            {
                // The visibility depends only on the type, not on whether the title is empty, so a
                // nonzero type with an empty title still shows the part.
                Apply3Visibilty = Visibility.Collapsed;
            }
            else
            {
                // Assigned explicitly on both branches, so a reused instance cannot keep an
                // outdated visibility.
                Apply3Visibilty = Visibility.Visible;
            }

            //Local Personal Point 4
            if (cLMSchedule.Apply4Type == 0)
            {
                Apply4Visibilty = Visibility.Collapsed;
            }
            else
            {
                Apply4Visibilty = Visibility.Visible;
            }

            //Treasures
            TreasuresTheme = cLMSchedule.TreasuresTalkTheme.Split(':').FirstOrDefault();
            // Both lengths are copied on every call, so they never keep their initial 10 after
            // CreateSchedule.
            TreasuresTalkLength = cLMSchedule.TreasuresTalkLength;
            SpiritualGemsLength = cLMSchedule.SpiritualGemsLength;

            //Living
            if (cLMSchedule.Living1Type == (int)UI_Objects.Enums.LivingTypes.LocalNeeds)
            {
                // Looks up the local need by Living1LocalNeedsID and takes the first match. This
                // throws if localNeeds is null.
                LocalNeed localNeed = localNeeds.FirstOrDefault(x => x.ID == cLMSchedule.Living1LocalNeedsID);
                if (localNeed != null)
                {
                    Living1Theme = localNeed.Title;
                }
                else
                {
                    // With no matching local need, the UI text from the group's or congregation's
                    // program is shown instead. It comes from congregationProgramUI, chosen at the
                    // top of this method.
                    Living1Theme = congregationProgramUI.LocalNeeds;
                }
            }
            else
            {
                // Any non-LocalNeeds type copies the theme text from the schedule unchanged,
                // including null.
                Living1Theme = cLMSchedule.Living1Theme;
            }
            if (cLMSchedule.Living2Type == (int)UI_Objects.Enums.LivingTypes.LocalNeeds)
            {
                // Same lookup for Living2. Assigning Living2Theme also refreshes Living2Visibility
                // through its setter.
                LocalNeed localNeed = localNeeds.FirstOrDefault(x => x.ID == cLMSchedule.Living2LocalNeedsID);
                if (localNeed != null)
                {
                    Living2Theme = localNeed.Title;
                }
                else
                {
                    // Fallback to the UI local-needs text. A non-blank fallback makes
                    // Living2Visibility Visible.
                    Living2Theme = congregationProgramUI.LocalNeeds;
                }
            }
            else
            {
                Living2Theme = cLMSchedule.Living2Theme;
            }
            if (cLMSchedule.Living3Type == (int)UI_Objects.Enums.LivingTypes.LocalNeeds)
            {
                // Same lookup for Living3, which also drives Living3Visibility.
                LocalNeed localNeed = localNeeds.FirstOrDefault(x => x.ID == cLMSchedule.Living3LocalNeedsID);
                if (localNeed != null)
                {
                    Living3Theme = localNeed.Title;
                }
                else
                {
                    Living3Theme = congregationProgramUI.LocalNeeds;
                }
            }
            else
            {
                Living3Theme = cLMSchedule.Living3Theme;
            }

            // Lengths are copied as they are. A schedule value of 0 overwrites Living1's initial
            // 15.
            Living1Length = cLMSchedule.Living1Length;
            Living2Length = cLMSchedule.Living2Length;
            Living3Length = cLMSchedule.Living3Length;

            //Schools
            Aux1SchoolAudience = JWSchedulerDataObject.GetFieldServiceGroupName(cLMSchedule.School1AttendanceGroupID);
            // Both audience labels are looked up on every call, whatever the number of schools.
            Aux2SchoolAudience = JWSchedulerDataObject.GetFieldServiceGroupName(cLMSchedule.School2AttendanceGroupID);

            // The override must come after the copy: a language-group schedule always reports one
            // school, whatever SchoolsThisWeek says.
            Schools = cLMSchedule.SchoolsThisWeek;
            if (cLMSchedule.LanguageGroupID > 0)
            {
                Schools = 1;
            }

            //People
            CLMChairmanName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Chairman, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

            // Each name lookup passes the same date and language group. The fourth argument is the
            // slot: 1 here and for every property without Aux, 2 for the Aux properties and 3 for
            // the Aux2 properties.
            OpeningPrayerName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.OpeningPrayer, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            ClosingPrayerName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.ClosingPrayer, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

            // Treasures and Gems names both use slot 1 of their own part types.
            TreasuresName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.TreasuresTalk, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            GemsName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.SpiritualGems, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

            // Living names use three separate part types, not three slots of one part.
            Living1Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Living1, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Living2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Living2, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Living3Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Living3, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

            // Counselors use slots 2 and 3 only. No slot-1 counselor is looked up.
            AuxCounselorName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.AuxiliaryClassroomCounselor, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Aux2CounselorName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.AuxiliaryClassroomCounselor, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

            // The three Bible reading names differ only in the slot argument.
            BibleReadingMainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.BibleReading, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            BibleReadingAuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.BibleReading, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            BibleReadingAux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.BibleReading, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

            // Main-slot names: each part is followed by its assistant from the matching
            // ApplyNAssistant part type.
            Apply1MainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply1MainAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1Assistant, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply2MainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply2MainAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2Assistant, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply3MainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply3MainAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3Assistant, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply4MainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply4MainAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4Assistant, 1, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

            // Slot-2 names and assistants in the same pairing order as the main slot.
            Apply1AuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply1AuxAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1Assistant, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply2AuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply2AuxAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2Assistant, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply3AuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply3AuxAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3Assistant, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply4AuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply4AuxAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4Assistant, 2, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

            // Slot-3 names and assistants, completing the 24 Apply name assignments.
            Apply1Aux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply1Aux2AssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1Assistant, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply2Aux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply2Aux2AssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2Assistant, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply3Aux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply3Aux2AssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3Assistant, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply4Aux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);
            Apply4Aux2AssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4Assistant, 3, cLMSchedule.LanguageGroupID, UI_Objects.Enums.NameFormats.DisplayName);

            // From here on the IDs mirror the name calls above, with the same part types and slots
            // but without the name format argument.
            CLMChairmanPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Chairman, 1, cLMSchedule.LanguageGroupID) + "";

            // Prayer IDs, slot 1.
            OpeningPrayerPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.OpeningPrayer, 1, cLMSchedule.LanguageGroupID) + "";
            ClosingPrayerPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.ClosingPrayer, 1, cLMSchedule.LanguageGroupID) + "";

            // Treasures and Gems IDs.
            TreasuresPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.TreasuresTalk, 1, cLMSchedule.LanguageGroupID) + "";
            GemsPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.SpiritualGems, 1, cLMSchedule.LanguageGroupID) + "";

            // Living IDs, one part type each.
            Living1PersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Living1, 1, cLMSchedule.LanguageGroupID) + "";
            Living2PersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Living2, 1, cLMSchedule.LanguageGroupID) + "";
            Living3PersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Living3, 1, cLMSchedule.LanguageGroupID) + "";

            // Counselor IDs for slots 2 and 3, matching the counselor names.
            AuxCounselorPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.AuxiliaryClassroomCounselor, 2, cLMSchedule.LanguageGroupID) + "";
            Aux2CounselorPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.AuxiliaryClassroomCounselor, 3, cLMSchedule.LanguageGroupID) + "";

            // Bible reading IDs for slots 1 to 3.
            BibleReadingMainPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.BibleReading, 1, cLMSchedule.LanguageGroupID) + "";
            BibleReadingAuxPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.BibleReading, 2, cLMSchedule.LanguageGroupID) + "";
            BibleReadingAux2PersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.BibleReading, 3, cLMSchedule.LanguageGroupID) + "";

            // Main-slot IDs for each part and its assistant.
            Apply1MainPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1, 1, cLMSchedule.LanguageGroupID) + "";
            Apply1MainAssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1Assistant, 1, cLMSchedule.LanguageGroupID) + "";

            Apply2MainPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2, 1, cLMSchedule.LanguageGroupID) + "";
            Apply2MainAssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2Assistant, 1, cLMSchedule.LanguageGroupID) + "";

            Apply3MainPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3, 1, cLMSchedule.LanguageGroupID) + "";
            Apply3MainAssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3Assistant, 1, cLMSchedule.LanguageGroupID) + "";

            Apply4MainPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4, 1, cLMSchedule.LanguageGroupID) + "";
            Apply4MainAssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4Assistant, 1, cLMSchedule.LanguageGroupID) + "";

            // Slot-2 IDs and assistant IDs.
            Apply1AuxPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1, 2, cLMSchedule.LanguageGroupID) + "";
            Apply1AuxAssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1Assistant, 2, cLMSchedule.LanguageGroupID) + "";

            Apply2AuxPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2, 2, cLMSchedule.LanguageGroupID) + "";
            Apply2AuxAssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2Assistant, 2, cLMSchedule.LanguageGroupID) + "";

            Apply3AuxPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3, 2, cLMSchedule.LanguageGroupID) + "";
            Apply3AuxAssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3Assistant, 2, cLMSchedule.LanguageGroupID) + "";

            Apply4AuxPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4, 2, cLMSchedule.LanguageGroupID) + "";
            Apply4AuxAssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4Assistant, 2, cLMSchedule.LanguageGroupID) + "";

            // Slot-3 IDs and assistant IDs.
            Apply1Aux2PersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1, 3, cLMSchedule.LanguageGroupID) + "";
            Apply1Aux2AssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply1Assistant, 3, cLMSchedule.LanguageGroupID) + "";

            Apply2Aux2PersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2, 3, cLMSchedule.LanguageGroupID) + "";
            Apply2Aux2AssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply2Assistant, 3, cLMSchedule.LanguageGroupID) + "";

            Apply3Aux2PersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3, 3, cLMSchedule.LanguageGroupID) + "";
            Apply3Aux2AssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply3Assistant, 3, cLMSchedule.LanguageGroupID) + "";

            Apply4Aux2PersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4, 3, cLMSchedule.LanguageGroupID) + "";
            Apply4Aux2AssistPersonID = "" + JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, UI_Objects.Enums.PartTypes.Apply4Assistant, 3, cLMSchedule.LanguageGroupID) + "";

            //Duties
            Duty dutyD1P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty1P1 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            // Every duty lookup compares only the Date part, so time of day is ignored. It takes
            // the first entry with the matching type and a positive UserID, and entries with
            // UserID 0 are skipped.
            Duty dutyD1P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty1P2 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD2P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty2P1 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD2P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty2P2 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD3P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty3P1 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD3P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty3P2 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD4P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty4P1 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD4P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty4P2 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD4P3 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty4P3 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD4P4 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty4P4 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD5P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty5P1 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD5P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty5P2 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD6P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty6P1 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD6P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty6P2 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD7P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty7P1 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD7P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty7P2 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD8P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty8P1 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD8P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty8P2 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD9P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty9P1 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));
            Duty dutyD9P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == UI_Objects.Enums.DutyTypes.Duty9P2 && (x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0));

            // Names fall back to "" both when no duty matched and, through the "" argument passed
            // to GetPersonName, for the person-name lookup itself.
            Duty1P1Name = dutyD1P1 != null ? JWSchedulerDataObject.GetPersonName(dutyD1P1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty1P2Name = dutyD1P2 != null ? JWSchedulerDataObject.GetPersonName(dutyD1P2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty2P1Name = dutyD2P1 != null ? JWSchedulerDataObject.GetPersonName(dutyD2P1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty2P2Name = dutyD2P2 != null ? JWSchedulerDataObject.GetPersonName(dutyD2P2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty3P1Name = dutyD3P1 != null ? JWSchedulerDataObject.GetPersonName(dutyD3P1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty3P2Name = dutyD3P2 != null ? JWSchedulerDataObject.GetPersonName(dutyD3P2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty4P1Name = dutyD4P1 != null ? JWSchedulerDataObject.GetPersonName(dutyD4P1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty4P2Name = dutyD4P2 != null ? JWSchedulerDataObject.GetPersonName(dutyD4P2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty4P3Name = dutyD4P3 != null ? JWSchedulerDataObject.GetPersonName(dutyD4P3.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty4P4Name = dutyD4P4 != null ? JWSchedulerDataObject.GetPersonName(dutyD4P4.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty5P1Name = dutyD5P1 != null ? JWSchedulerDataObject.GetPersonName(dutyD5P1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty5P2Name = dutyD5P2 != null ? JWSchedulerDataObject.GetPersonName(dutyD5P2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty6P1Name = dutyD6P1 != null ? JWSchedulerDataObject.GetPersonName(dutyD6P1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty6P2Name = dutyD6P2 != null ? JWSchedulerDataObject.GetPersonName(dutyD6P2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty7P1Name = dutyD7P1 != null ? JWSchedulerDataObject.GetPersonName(dutyD7P1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty7P2Name = dutyD7P2 != null ? JWSchedulerDataObject.GetPersonName(dutyD7P2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty8P1Name = dutyD8P1 != null ? JWSchedulerDataObject.GetPersonName(dutyD8P1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty8P2Name = dutyD8P2 != null ? JWSchedulerDataObject.GetPersonName(dutyD8P2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty9P1Name = dutyD9P1 != null ? JWSchedulerDataObject.GetPersonName(dutyD9P1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";
            Duty9P2Name = dutyD9P2 != null ? JWSchedulerDataObject.GetPersonName(dutyD9P2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "") : "";

            // IDs become text only for matched duties. Since matches have UserID > 0, a value here
            // is always a positive number as text or "".
            Duty1P1ID = dutyD1P1 != null ? "" + dutyD1P1.UserID + "" : "";
            Duty1P2ID = dutyD1P2 != null ? "" + dutyD1P2.UserID + "" : "";
            Duty2P1ID = dutyD2P1 != null ? "" + dutyD2P1.UserID + "" : "";
            Duty2P2ID = dutyD2P2 != null ? "" + dutyD2P2.UserID + "" : "";
            Duty3P1ID = dutyD3P1 != null ? "" + dutyD3P1.UserID + "" : "";
            Duty3P2ID = dutyD3P2 != null ? "" + dutyD3P2.UserID + "" : "";
            Duty4P1ID = dutyD4P1 != null ? "" + dutyD4P1.UserID + "" : "";
            Duty4P2ID = dutyD4P2 != null ? "" + dutyD4P2.UserID + "" : "";
            Duty4P3ID = dutyD4P3 != null ? "" + dutyD4P3.UserID + "" : "";
            Duty4P4ID = dutyD4P4 != null ? "" + dutyD4P4.UserID + "" : "";
            Duty5P1ID = dutyD5P1 != null ? "" + dutyD5P1.UserID + "" : "";
            Duty5P2ID = dutyD5P2 != null ? "" + dutyD5P2.UserID + "" : "";
            Duty6P1ID = dutyD6P1 != null ? "" + dutyD6P1.UserID + "" : "";
            Duty6P2ID = dutyD6P2 != null ? "" + dutyD6P2.UserID + "" : "";
            Duty7P1ID = dutyD7P1 != null ? "" + dutyD7P1.UserID + "" : "";
            Duty7P2ID = dutyD7P2 != null ? "" + dutyD7P2.UserID + "" : "";
            Duty8P1ID = dutyD8P1 != null ? "" + dutyD8P1.UserID + "" : "";
            Duty8P2ID = dutyD8P2 != null ? "" + dutyD8P2.UserID + "" : "";
            Duty9P1ID = dutyD9P1 != null ? "" + dutyD9P1.UserID + "" : "";
            Duty9P2ID = dutyD9P2 != null ? "" + dutyD9P2.UserID + "" : "";

            // Names are cleared first so that a type with no duty this date shows "" instead of an
            // earlier call's value. The int IDs are not cleared here.
            CleaningType1U1Name = CleaningType1U2Name = "";
            CleaningType2U1Name = CleaningType2U2Name = "";
            CleaningType3U1Name = CleaningType3U2Name = "";
            CleaningType4U1Name = CleaningType4U2Name = "";

            // Cleaning lookups match only date and type. Unlike the duties above they do not
            // require a positive UserID, because a neighbour-congregation entry is identified by
            // NeighborCongregationID instead.
            Duty cleaningType1U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.Type == UI_Objects.Enums.DutyTypes.CleaningType1U1);
            Duty cleaningType1U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.Type == UI_Objects.Enums.DutyTypes.CleaningType1U2);
            Duty cleaningType2U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.Type == UI_Objects.Enums.DutyTypes.CleaningType2U1);
            Duty cleaningType2U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.Type == UI_Objects.Enums.DutyTypes.CleaningType2U2);
            Duty cleaningType3U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.Type == UI_Objects.Enums.DutyTypes.CleaningType3U1);
            Duty cleaningType3U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.Type == UI_Objects.Enums.DutyTypes.CleaningType3U2);
            Duty cleaningType4U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.Type == UI_Objects.Enums.DutyTypes.CleaningType4U1);
            Duty cleaningType4U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == cLMSchedule.Date.Date && x.Type == UI_Objects.Enums.DutyTypes.CleaningType4U2);

            // AssignTo decides how UserID is read: a person ID, a field service group ID or an
            // other-group ID. Any other kind falls to the neighbour-congregation lookup.
            if (cleaningType1U1 != null)
            {
                if (cleaningType1U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    CleaningType1U1Name = JWSchedulerDataObject.GetPersonName(cleaningType1U1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                }
                else if (cleaningType1U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType1U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType1U1.UserID);
                }
                else if (cleaningType1U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType1U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType1U1.UserID);
                }
                else
                {
                    // The final else covers every AssignTo value not tested above and resolves the
                    // name from NeighborCongregationID.
                    CleaningType1U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType1U1.NeighborCongregationID, null);
                }
                // The ID is copied whatever the AssignTo kind, so for a neighbour-congregation
                // assignment it holds that entry's UserID.
                CleaningType1U1ID = cleaningType1U1.UserID;
            }
            if (cleaningType1U2 != null)
            {
                if (cleaningType1U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetPersonName(cleaningType1U2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                }
                else if (cleaningType1U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType1U2.UserID);
                }
                else if (cleaningType1U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType1U2.UserID);
                }
                else
                {
                    CleaningType1U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType1U2.NeighborCongregationID, null);
                }
                // Same handling for the second type-1 cleaning slot.
                CleaningType1U2ID = cleaningType1U2.UserID;
            }
            if (cleaningType2U1 != null)
            {
                if (cleaningType2U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetPersonName(cleaningType2U1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                }
                else if (cleaningType2U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType2U1.UserID);
                }
                else if (cleaningType2U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType2U1.UserID);
                }
                else
                {
                    CleaningType2U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType2U1.NeighborCongregationID, null);
                }
                // Same handling for the first type-2 cleaning slot.
                CleaningType2U1ID = cleaningType2U1.UserID;
            }
            if (cleaningType2U2 != null)
            {
                if (cleaningType2U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetPersonName(cleaningType2U2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                }
                else if (cleaningType2U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType2U2.UserID);
                }
                else if (cleaningType2U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType2U2.UserID);
                }
                else
                {
                    CleaningType2U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType2U2.NeighborCongregationID, null);
                }
                // Same handling for the second type-2 cleaning slot.
                CleaningType2U2ID = cleaningType2U2.UserID;
            }
            if (cleaningType3U1 != null)
            {
                if (cleaningType3U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetPersonName(cleaningType3U1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                }
                else if (cleaningType3U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType3U1.UserID);
                }
                else if (cleaningType3U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType3U1.UserID);
                }
                else
                {
                    CleaningType3U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType3U1.NeighborCongregationID, null);
                }
                // Same handling for the first type-3 cleaning slot.
                CleaningType3U1ID = cleaningType3U1.UserID;
            }
            if (cleaningType3U2 != null)
            {
                if (cleaningType3U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetPersonName(cleaningType3U2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                }
                else if (cleaningType3U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType3U2.UserID);
                }
                else if (cleaningType3U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType3U2.UserID);
                }
                else
                {
                    CleaningType3U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType3U2.NeighborCongregationID, null);
                }
                // Same handling for the second type-3 cleaning slot.
                CleaningType3U2ID = cleaningType3U2.UserID;
            }
            if (cleaningType4U1 != null)
            {
                if (cleaningType4U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetPersonName(cleaningType4U1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                }
                else if (cleaningType4U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType4U1.UserID);
                }
                else if (cleaningType4U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType4U1.UserID);
                }
                else
                {
                    CleaningType4U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType4U1.NeighborCongregationID, null);
                }

                // Same handling for the first type-4 cleaning slot.
                CleaningType4U1ID = cleaningType4U1.UserID;
            }
            if (cleaningType4U2 != null)
            {
                if (cleaningType4U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetPersonName(cleaningType4U2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                }
                else if (cleaningType4U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType4U2.UserID);
                }
                else if (cleaningType4U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType4U2.UserID);
                }
                else
                {
                    CleaningType4U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType4U2.NeighborCongregationID, null);
                }

                // Same handling for the second type-4 cleaning slot, the last cleaning entry.
                CleaningType4U2ID = cleaningType4U2.UserID;
            }

            // For weekly assignment, garden care is looked up on the Monday that GetNextWeekday
            // returns when starting six days before the meeting date, not on the meeting date
            // itself.
            DateTime gardenCareDate = HelperMethods.GetNextWeekday(cLMSchedule.Date.AddDays(-6), DayOfWeek.Monday);
            // With monthly assignment the lookup date is the first of the meeting's month, so a
            // meeting on the 17th looks for duties dated the 1st of that month.
            if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)UI_Objects.Enums.GardenCareAssignByPeriods.Month)
            {
                gardenCareDate = new DateTime(cLMSchedule.Date.Year, cLMSchedule.Date.Month, 1);
            }

            // A garden-care entry counts only when it has a UserID or a non-empty
            // NeighborCongregationID. The first such entry per type and date wins.
            Duty gardenCareType1U1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && ((x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == UI_Objects.Enums.DutyTypes.GardenCareType1U1)).ToList().FirstOrDefault();
            Duty gardenCareType1U2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && ((x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == UI_Objects.Enums.DutyTypes.GardenCareType1U2)).ToList().FirstOrDefault();
            Duty gardenCareType2U1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && ((x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == UI_Objects.Enums.DutyTypes.GardenCareType2U1)).ToList().FirstOrDefault();
            Duty gardenCareType2U2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == gardenCareDate.Date && ((x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == UI_Objects.Enums.DutyTypes.GardenCareType2U2)).ToList().FirstOrDefault();

            // Names and IDs are both reset every call, so a type with no match shows "" and 0.
            GardenCareType1U1Name = GardenCareType1U2Name = GardenCareType2U1Name = GardenCareType2U2Name = "";
            GardenCareType1U1ID = GardenCareType1U2ID = GardenCareType2U1ID = GardenCareType2U2ID = 0;

            // For person, field service group and other-group assignments both name and ID are
            // set. NeighborCongregation sets only the name, and any other AssignTo value leaves
            // both at their reset values.
            if (gardenCareType1U1 != null)
            {
                if (gardenCareType1U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetPersonName(gardenCareType1U1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                    GardenCareType1U1ID = gardenCareType1U1.UserID;
                }
                else if (gardenCareType1U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1U1.UserID);
                    GardenCareType1U1ID = gardenCareType1U1.UserID;
                }
                else if (gardenCareType1U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1U1.UserID);
                    GardenCareType1U1ID = gardenCareType1U1.UserID;
                }
                else if (gardenCareType1U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.NeighborCongregation)
                {
                    GardenCareType1U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1U1.NeighborCongregationID, null);
                }
            }
            // Same rules for the second type-1 garden-care slot.
            if (gardenCareType1U2 != null)
            {
                if (gardenCareType1U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetPersonName(gardenCareType1U2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                    GardenCareType1U2ID = gardenCareType1U2.UserID;
                }
                else if (gardenCareType1U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1U2.UserID);
                    GardenCareType1U2ID = gardenCareType1U2.UserID;
                }
                else if (gardenCareType1U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1U2.UserID);
                    GardenCareType1U2ID = gardenCareType1U2.UserID;
                }
                else if (gardenCareType1U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.NeighborCongregation)
                {
                    GardenCareType1U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1U2.NeighborCongregationID, null);
                }
            }
            // Same rules for the first type-2 garden-care slot.
            if (gardenCareType2U1 != null)
            {
                if (gardenCareType2U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetPersonName(gardenCareType2U1.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                    GardenCareType2U1ID = gardenCareType2U1.UserID;
                }
                else if (gardenCareType2U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2U1.UserID);
                    GardenCareType2U1ID = gardenCareType2U1.UserID;
                }
                else if (gardenCareType2U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2U1.UserID);
                    GardenCareType2U1ID = gardenCareType2U1.UserID;
                }
                else if (gardenCareType2U1.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.NeighborCongregation)
                {
                    GardenCareType2U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2U1.NeighborCongregationID, null);
                }
            }
            // Same rules for the second type-2 garden-care slot.
            if (gardenCareType2U2 != null)
            {
                if (gardenCareType2U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.Person)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetPersonName(gardenCareType2U2.UserID, UI_Objects.Enums.NameFormats.DisplayName, "");
                    GardenCareType2U2ID = gardenCareType2U2.UserID;
                }
                else if (gardenCareType2U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.FieldServiceGroup)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2U2.UserID);
                    GardenCareType2U2ID = gardenCareType2U2.UserID;
                }
                else if (gardenCareType2U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.OtherGroup)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2U2.UserID);
                    GardenCareType2U2ID = gardenCareType2U2.UserID;
                }
                else if (gardenCareType2U2.AssignTo == UI_Objects.Enums.ScheduleAssignToTypes.NeighborCongregation)
                {
                    GardenCareType2U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2U2.NeighborCongregationID, null);
                }
            }

            // Must come after AuxCounselorName is assigned above. AuxiliaryClassroomVisibility is
            // computed from it but its setter does not announce the derived property, so without
            // this call bound views would keep the old visibility.
            RaisePropertyChanged("AuxiliaryClassroomVisibility");
        }
    }
}
