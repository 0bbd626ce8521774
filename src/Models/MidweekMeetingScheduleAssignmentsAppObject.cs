/*
 * Holds one week's midweek meeting schedule as flat strings, person IDs and part lengths, saved as
 * JSON under short keys. CreateSchedule fills it from a CLMSchedule. It records the week and
 * meeting dates, then picks the UI text and song list for the congregation or for the schedule's
 * language group. It stops early for a no-meeting week. Otherwise it copies songs, labels, themes
 * and lengths, fills either the congregation Bible study block or the circuit overseer block
 * depending on the week's event, and asks JWSchedulerDataObject for the assigned person's name and
 * ID for every part and class.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Every string property starts as an empty string, so a part that is never filled is written
    /// as "" rather than null. Ints start at zero and NoMeeting at false. Throughout, the Main, Aux
    /// and Aux2 parts of a property name match class numbers 1, 2 and 3 in the assignment lookups
    /// made by CreateSchedule.
    /// </summary>
    class MidweekMeetingScheduleAssignmentsAppObject
    {
        /// <summary>
        /// Empty because all starting values come from the property initializers. When Newtonsoft
        /// reads a saved file it can build the object through this parameterless constructor and
        /// then overwrite only the keys found in the file, so any missing key leaves its empty
        /// default.
        /// </summary>
        public MidweekMeetingScheduleAssignmentsAppObject()
        {
            //each object below is preset to blank
            //in case any part is never assigned.
        }

        //Note that PropertyNames also control how these get saved to the JSON file:
        //this is controlling the KEYS saved to the JSON file...
        //Cut content down to where possible
        [JsonProperty(PropertyName = "wd")]
        public string WeekDate { get; set; } = "";
        /// <summary>
        /// Holds the actual meeting date and time worked out in CreateSchedule, while "wd" holds
        /// only the week's date. Both are plain strings, so whatever reads the file must parse them
        /// with the same formats used when writing.
        /// </summary>
        [JsonProperty(PropertyName = "d")]
        public string Date { get; set; } = "";
        /// <summary>
        /// Set only when CreateSchedule is called with updated true. Otherwise it keeps whatever it
        /// already held, which on a new instance is the empty string.
        /// </summary>
        [JsonProperty(PropertyName = "t")]
        public string Timestamp { get; set; } = "";
        /// <summary>
        /// Stored as the string form of the numeric group ID, so group 3 is saved as "3". The
        /// DefaultValue("") on this and later strings only matters when the serializer's
        /// default-value handling is set to ignore or populate. Under Ignore, an empty value is
        /// left out of the file. WeekDate, Date and Timestamp have no such attribute and would
        /// still be written when empty.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "lGID")]
        public string LanguageGroupID { get; set; } = ""; //0 = Main, else OtherGroupID.
        /// <summary>
        /// Filled by GetSongAndTitle from the song list for the schedule's language, and only when
        /// the schedule has a song number for that slot. Otherwise it stays empty.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "s1")]
        public string Song1 { get; set; } = ""; //SongNumber & Title [i.e. "15 Title"]
        [DefaultValue("")]
        [JsonProperty(PropertyName = "s2")]
        public string Song2 { get; set; } = ""; //SongNumber & Title [i.e. "15 Title"]
        [DefaultValue("")]
        [JsonProperty(PropertyName = "s3")]
        public string Song3 { get; set; } = ""; //SongNumber & Title [i.e. "15 Title"]
        /// <summary>
        /// The name fields from here on hold display-formatted names from the assignment lookups,
        /// not IDs. Each has a matching ID field in the PersonIDs block below.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cCN")]
        public string CLMChairmanName { get; set; } = "";
        /// <summary>
        /// Counselor for class 2. Aux2CounselorName is the counselor for class 3. CreateSchedule
        /// looks up counselors only for classes 2 and 3, so there is no main-class counselor field.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1CN")]
        public string AuxCounselorName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2CN")]
        public string Aux2CounselorName { get; set; } = "";
        /// <summary>
        /// Name of the field service group resolved from School1AttendanceGroupID.
        /// Aux2SchoolAudience is resolved the same way from School2AttendanceGroupID.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1SA")]
        public string Aux1SchoolAudience { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2SA")]
        public string Aux2SchoolAudience { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "oPN")]
        public string OpeningPrayerName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cPN")]
        public string ClosingPrayerName { get; set; } = "";
        /// <summary>
        /// Keeps only the text before the first colon of the schedule's theme. "Theme: more text"
        /// gives "Theme", a theme with no colon is kept whole, and an empty theme gives an empty
        /// string.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "tT")]
        public string TreasuresTheme { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "tN")]
        public string TreasuresName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gN")]
        public string GemsName { get; set; } = "";
        /// <summary>
        /// The Main, Aux and Aux2 readers are looked up with class numbers 1, 2 and 3.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bRN")]
        public string BibleReadingMainName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bR1N")]
        public string BibleReadingAuxName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bR2N")]
        public string BibleReadingAux2Name { get; set; } = "";
        /// <summary>
        /// Copied from the schedule's Apply title only when that slot's type is non-zero, so an
        /// unused slot keeps an empty label.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1L")]
        public string Apply1Label { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2L")]
        public string Apply2Label { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3L")]
        public string Apply3Label { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4L")]
        public string Apply4Label { get; set; } = "";
        /// <summary>
        /// The Apply name fields form a grid of four parts by three classes: MainName is class 1,
        /// AuxName class 2 and Aux2Name class 3. Each has an AssistName twin, looked up with the
        /// matching assistant part type and the same class number.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1MN")]
        public string Apply1MainName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2MN")]
        public string Apply2MainName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3MN")]
        public string Apply3MainName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4MN")]
        public string Apply4MainName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1AN")]
        public string Apply1AuxName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2AN")]
        public string Apply2AuxName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3AN")]
        public string Apply3AuxName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4AN")]
        public string Apply4AuxName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A2N")]
        public string Apply1Aux2Name { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A2N")]
        public string Apply2Aux2Name { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A2N")]
        public string Apply3Aux2Name { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A2N")]
        public string Apply4Aux2Name { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1MAN")]
        public string Apply1MainAssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2MAN")]
        public string Apply2MainAssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3MAN")]
        public string Apply3MainAssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4MAN")]
        public string Apply4MainAssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1AAN")]
        public string Apply1AuxAssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2AAN")]
        public string Apply2AuxAssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3AAN")]
        public string Apply3AuxAssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4AAN")]
        public string Apply4AuxAssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A2AN")]
        public string Apply1Aux2AssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A2AN")]
        public string Apply2Aux2AssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A2AN")]
        public string Apply3Aux2AssistName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A2AN")]
        public string Apply4Aux2AssistName { get; set; } = "";
        /// <summary>
        /// Names of the three Living parts, all looked up with class number 1.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l1N")]
        public string Living1Name { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l2N")]
        public string Living2Name { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l3N")]
        public string Living3Name { get; set; } = "";
        /// <summary>
        /// Holds a local-need title, the language's generic local-needs text, or the schedule's own
        /// theme, depending on the Living type checked in CreateSchedule.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l1T")]
        public string Living1Theme { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l2T")]
        public string Living2Theme { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l3T")]
        public string Living3Theme { get; set; } = "";
        /// <summary>
        /// Stored with a trailing period, so part 7 becomes "7.". It stays empty when the number is
        /// zero or below, or when the circuit overseer block is used instead of the study.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSPN")]
        public string CBSPartNumber { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSN")]
        public string CBSName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSRN")]
        public string CBSReaderName { get; set; } = "";
        /// <summary>
        /// Filled only in a week whose midweek event is a circuit overseer visit. In those weeks
        /// every CBS field stays empty and CBSLength stays zero.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cON")]
        public string COName { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cOT")]
        public string COServiceTalkTheme { get; set; } = "";

        // PersonIDs
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cID")]
        public string CLMChairmanPersonID { get; set; } = "";
        /// <summary>
        /// Each person ID field uses the same part type and class number as its name field, so a
        /// name and its ID describe the same assignment slot. Each value is the lookup result
        /// turned into a string with ToString.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "acID")]
        public string AuxCounselorPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ac2ID")]
        public string Aux2CounselorPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "oPID")]
        public string OpeningPrayerPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cPID")]
        public string ClosingPrayerPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "tID")]
        public string TreasuresPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "gID")]
        public string GemsPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bRID")]
        public string BibleReadingMainPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bR1ID")]
        public string BibleReadingAuxPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bR2ID")]
        public string BibleReadingAux2PersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1MID")]
        public string Apply1MainPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2MID")]
        public string Apply2MainPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3MID")]
        public string Apply3MainPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4MID")]
        public string Apply4MainPersonID { get; set; } = "";
        /// <summary>
        /// The auxiliary ID keys write the class as A1 and A2 (a1A1ID, a1A2ID), while the name keys
        /// use A and A2 (a1AN, a1A2N). The keys are the file format: if one is renamed, values
        /// saved under the old key are no longer read into that property.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A1ID")]
        public string Apply1AuxPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A1ID")]
        public string Apply2AuxPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A1ID")]
        public string Apply3AuxPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A1ID")]
        public string Apply4AuxPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A2ID")]
        public string Apply1Aux2PersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A2ID")]
        public string Apply2Aux2PersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A2ID")]
        public string Apply3Aux2PersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A2ID")]
        public string Apply4Aux2PersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1MAID")]
        public string Apply1MainAssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2MAID")]
        public string Apply2MainAssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3MAID")]
        public string Apply3MainAssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4MAID")]
        public string Apply4MainAssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A1AID")]
        public string Apply1AuxAssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A1AID")]
        public string Apply2AuxAssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A1AID")]
        public string Apply3AuxAssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A1AID")]
        public string Apply4AuxAssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a1A2AID")]
        public string Apply1Aux2AssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a2A2AID")]
        public string Apply2Aux2AssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a3A2AID")]
        public string Apply3Aux2AssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a4A2AID")]
        public string Apply4Aux2AssistPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l1ID")]
        public string Living1PersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l2ID")]
        public string Living2PersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "l3ID")]
        public string Living3PersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSID")]
        public string CBSPersonID { get; set; } = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cBSRID")]
        public string CBSReaderPersonID { get; set; } = "";
        /// <summary>
        /// When true, CreateSchedule returns right after setting it, so every field after that
        /// point keeps its starting value.
        /// </summary>
        [JsonProperty(PropertyName = "nM")]
        public bool NoMeeting { get; set; } = false;

        // Counts and lengths
        [JsonProperty(PropertyName = "s")]
        public int Schools { get; set; }
        /// <summary>
        /// Lengths are copied unchanged from the schedule, in whatever unit CLMSchedule uses. Keys
        /// here must not clash with nearby ones: a1Ln is the Apply1 length, a1L the Apply1 label
        /// and l1L the Living1 length. Newtonsoft rejects a type in which two members map to the
        /// same key.
        /// </summary>
        [JsonProperty(PropertyName = "tTL")]
        public int TreasuresTalkLength { get; set; }
        [JsonProperty(PropertyName = "sGL")]
        public int SpiritualGemsLength { get; set; }
        [JsonProperty(PropertyName = "a1Ln")]
        public int Apply1Length { get; set; }
        [JsonProperty(PropertyName = "a2Ln")]
        public int Apply2Length { get; set; }
        [JsonProperty(PropertyName = "a3Ln")]
        public int Apply3Length { get; set; }
        [JsonProperty(PropertyName = "a4Ln")]
        public int Apply4Length { get; set; }
        [JsonProperty(PropertyName = "l1L")]
        public int Living1Length { get; set; }
        [JsonProperty(PropertyName = "l2L")]
        public int Living2Length { get; set; }
        [JsonProperty(PropertyName = "l3L")]
        public int Living3Length { get; set; }
        [JsonProperty(PropertyName = "cBSL")]
        public int CBSLength { get; set; }

        /// <summary>
        /// Fills this object from one week's CLMSchedule. The data object supplies the meeting
        /// time, language resources, events, local needs and assignment lookups, and updated
        /// decides whether Timestamp is refreshed. The method sets fields but never clears them, so
        /// call it on a new instance. On a reused instance, any field skipped on this call would
        /// keep an earlier week's value. That includes labels of unused slots, the CBS or CO block
        /// not chosen, and everything after a no-meeting return.
        /// </summary>
        public void CreateSchedule(JWSchedulerDataObject JWSchedulerDataObject, CLMSchedule cLMSchedule, bool updated)
        {
            //pull it from the schedule for the Chosen 'week'...
            WeekDate = cLMSchedule.Date.ToString("yyyy-MM-dd");//this is the WEEK's (so Monday) date...
            // Turns the week's date into the actual meeting date and time. The language group ID
            // is passed so the result is for that group's meeting rather than the congregation's.
            DateTime datetime = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(cLMSchedule.Date, JWSchedulerDataObject, null, cLMSchedule.LanguageGroupID);
            // Quoting the colons makes them literal, so the time separator does not change with
            // the current culture. HH gives a 24-hour hour, so an evening meeting is saved with
            // hours above 12.
            Date = datetime.ToString("yyyy-MM-dd HH':'mm':'ss");
            if (updated)
            {
                // Uses local machine time in the same format as Date.
                Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH':'mm':'ss");
            }

            // Starts with the congregation's language UI text and song list. These are replaced
            // below only for a language group that can be found.
            ProgramUI pUI = JWSchedulerDataObject.CongregationLanguageUI;
            List<Song> songs = JWSchedulerDataObject.CongregationLanguageSongs;
            LanguageGroupID = cLMSchedule.LanguageGroupID.ToString();

            if (cLMSchedule.LanguageGroupID > 0)
            {
                // If no group in LanguageGroupsAll has this ID, the congregation's resources stay
                // in use and the method carries on.
                OtherGroup otherGroup = JWSchedulerDataObject.LanguageGroupsAll.FirstOrDefault(x => x.ID == cLMSchedule.LanguageGroupID);
                if (otherGroup != null)
                {
                    pUI = otherGroup.LanguageUI;
                    songs = otherGroup.LanguageSongs;
                }
            }

            // WeekDate, Date, Timestamp and LanguageGroupID are already set above, so a no-meeting
            // week still records which week and group it belongs to.
            NoMeeting = cLMSchedule.NoMeeting;
            if (NoMeeting)
            {
                return;
            }

            //Songs
            if (cLMSchedule.Song1.HasValue)
            {
                // songs was chosen above, so the song title comes from the group's language list
                // when a group was found.
                Song1 = JWSchedulerDataObject.GetSongAndTitle(cLMSchedule.Song1.Value, songs);
            }
            if (cLMSchedule.Song2.HasValue)
            {
                Song2 = JWSchedulerDataObject.GetSongAndTitle(cLMSchedule.Song2.Value, songs);
            }
            if (cLMSchedule.Song3.HasValue)
            {
                Song3 = JWSchedulerDataObject.GetSongAndTitle(cLMSchedule.Song3.Value, songs);
            }

            //Applications
            if (cLMSchedule.Apply1Type != 0)
            {
                // Type 0 marks an unused application slot. Its label stays empty, while its length
                // is still copied below.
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
            // Lengths are copied for all four slots whatever their type, so an unused slot stores
            // the schedule's value for it.
            Apply1Length = cLMSchedule.Apply1Length;
            Apply2Length = cLMSchedule.Apply2Length;
            Apply3Length = cLMSchedule.Apply3Length;
            Apply4Length = cLMSchedule.Apply4Length;
            //Circuit Overseer (etc)
            CongregationEvent Event = JWSchedulerDataObject.GetEventThisMidweek(cLMSchedule.Date, cLMSchedule.LanguageGroupID);
            // A missing event is treated like any event that is not a circuit overseer visit, and
            // the normal study block is filled.
            if (Event == null || Event.Type != EventTypes.CircuitOverseer)
            {
                //CBS w/Reader.
                if (cLMSchedule.CBSPartNumber > 0)
                {
                    CBSPartNumber = cLMSchedule.CBSPartNumber.ToString() + ".";
                }
                // The study conductor and reader are looked up with class number 1 only. These
                // calls run even when CBSPartNumber was zero or below, so names and IDs can be
                // filled while the part number stays empty.
                CBSName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.CBS, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
                CBSReaderName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.CBSReader, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
                CBSPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.CBS, 1, cLMSchedule.LanguageGroupID).ToString();
                CBSReaderPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.CBSReader, 1, cLMSchedule.LanguageGroupID).ToString();
                CBSLength = cLMSchedule.CBSLength;
            }
            else
            {
                //CircuitOVerseer...
                COName = cLMSchedule.COName;
                // The service talk theme is read from CBSDescription. This block stores no person
                // ID and no length.
                COServiceTalkTheme = cLMSchedule.CBSDescription;
            }

            //Now Treasures
            TreasuresTheme = cLMSchedule.TreasuresTalkTheme.Split(':').FirstOrDefault();
            // Treasures and gems lengths are copied unchanged whether or not a person is assigned.
            TreasuresTalkLength = cLMSchedule.TreasuresTalkLength;
            SpiritualGemsLength = cLMSchedule.SpiritualGemsLength;
            // Type 1 marks a local-needs part. Its ID is looked up in LocalNeedsList: if found,
            // that need's title is used; if not, it falls back to the generic local-needs text of
            // the UI language chosen above. Any other type copies the schedule's theme as it is.
            if (cLMSchedule.Living1Type == 1)
            {
                //Title
                LocalNeed localNeed = JWSchedulerDataObject.LocalNeedsList.FirstOrDefault(x => x.ID == cLMSchedule.Living1LocalNeedsID);
                if (localNeed != null)
                {
                    Living1Theme = localNeed.Title;
                }
                else
                {
                    Living1Theme = pUI.LocalNeeds;//"Local Needs;
                }
            }
            else
            {
                Living1Theme = cLMSchedule.Living1Theme;
            }

            // Same rule as Living1, using Living2LocalNeedsID.
            if (cLMSchedule.Living2Type == 1)
            {
                //Title
                LocalNeed localNeed = JWSchedulerDataObject.LocalNeedsList.FirstOrDefault(x => x.ID == cLMSchedule.Living2LocalNeedsID);
                if (localNeed != null)
                {
                    Living2Theme = localNeed.Title;
                }
                else
                {
                    Living2Theme = pUI.LocalNeeds;//"Local Needs;
                }
            }
            else
            {
                Living2Theme = cLMSchedule.Living2Theme;
            }

            // Same rule as Living1, using Living3LocalNeedsID.
            if (cLMSchedule.Living3Type == 1)
            {
                //Title
                LocalNeed localNeed = JWSchedulerDataObject.LocalNeedsList.FirstOrDefault(x => x.ID == cLMSchedule.Living3LocalNeedsID);
                if (localNeed != null)
                {
                    Living3Theme = localNeed.Title;
                }
                else
                {
                    Living3Theme = pUI.LocalNeeds;//"Local Needs;
                }
            }
            else
            {
                Living3Theme = cLMSchedule.Living3Theme;
            }
            // Living lengths are copied for all three parts, whichever way their themes were
            // chosen.
            Living1Length = cLMSchedule.Living1Length;
            Living2Length = cLMSchedule.Living2Length;
            Living3Length = cLMSchedule.Living3Length;

            // The result for an unset attendance group ID depends on GetFieldServiceGroupName.
            Aux1SchoolAudience = JWSchedulerDataObject.GetFieldServiceGroupName(cLMSchedule.School1AttendanceGroupID);
            Aux2SchoolAudience = JWSchedulerDataObject.GetFieldServiceGroupName(cLMSchedule.School2AttendanceGroupID);
            // For the congregation itself, the count comes straight from SchoolsThisWeek.
            Schools = cLMSchedule.SchoolsThisWeek;
            if (cLMSchedule.LanguageGroupID > 0)
            {
                // A language group always stores 1, whatever the schedule says. For example,
                // SchoolsThisWeek 3 with group 2 is saved as Schools 1.
                Schools = 1;
            }

            //And finally:
            CLMChairmanName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Chairman, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            // Every name lookup uses NameFormats.DisplayName, so the file holds that one name
            // form. Parts that belong only to the main hall use class number 1.
            OpeningPrayerName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.OpeningPrayer, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            ClosingPrayerName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.ClosingPrayer, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            TreasuresName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.TreasuresTalk, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            GemsName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.SpiritualGems, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Living1Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Living1, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Living2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Living2, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Living3Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Living3, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            // Counselors are looked up only for classes 2 and 3, matching AuxCounselorName and
            // Aux2CounselorName.
            AuxCounselorName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.AuxiliaryClassroomCounselor, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Aux2CounselorName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.AuxiliaryClassroomCounselor, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            // Bible reading is looked up for all three classes, even when the week has fewer
            // schools.
            BibleReadingMainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.BibleReading, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            BibleReadingAuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.BibleReading, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            BibleReadingAux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.BibleReading, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);


            // Each Apply part and its assistant are read with the same class number. Lookups run
            // for all four parts in every class even if a slot's type is 0. What comes back for an
            // empty slot is decided by GetCLMAssignmentPersonName.
            Apply1MainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply1, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply1MainAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply1Assistant, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply2MainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply2, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply2MainAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply2Assistant, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply3MainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply3, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply3MainAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply3Assistant, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply4MainName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply4, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply4MainAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply4Assistant, 1, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            // Class 2 block, stored in the Aux fields.
            Apply1AuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply1, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply1AuxAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply1Assistant, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply2AuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply2, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply2AuxAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply2Assistant, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply3AuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply3, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply3AuxAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply3Assistant, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply4AuxName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply4, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply4AuxAssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply4Assistant, 2, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            // Class 3 block, stored in the Aux2 fields.
            Apply1Aux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply1, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply1Aux2AssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply1Assistant, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply2Aux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply2, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply2Aux2AssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply2Assistant, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply3Aux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply3, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply3Aux2AssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply3Assistant, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply4Aux2Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply4, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);
            Apply4Aux2AssistName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMSchedule.Date, PartTypes.Apply4Assistant, 3, cLMSchedule.LanguageGroupID, NameFormats.DisplayName);

            //PersonIDs

            CLMChairmanPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Chairman, 1, cLMSchedule.LanguageGroupID).ToString();
            // These ID lookups repeat the name lookups above with the same part and class
            // arguments. ToString turns each returned ID into the string stored in the file.
            OpeningPrayerPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.OpeningPrayer, 1, cLMSchedule.LanguageGroupID).ToString();
            ClosingPrayerPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.ClosingPrayer, 1, cLMSchedule.LanguageGroupID).ToString();
            TreasuresPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.TreasuresTalk, 1, cLMSchedule.LanguageGroupID).ToString();
            GemsPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.SpiritualGems, 1, cLMSchedule.LanguageGroupID).ToString();
            Living1PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Living1, 1, cLMSchedule.LanguageGroupID).ToString();
            Living2PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Living2, 1, cLMSchedule.LanguageGroupID).ToString();
            Living3PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Living3, 1, cLMSchedule.LanguageGroupID).ToString();
            // Counselor IDs for classes 2 and 3, matching the counselor names.
            AuxCounselorPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.AuxiliaryClassroomCounselor, 2, cLMSchedule.LanguageGroupID).ToString();
            Aux2CounselorPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.AuxiliaryClassroomCounselor, 3, cLMSchedule.LanguageGroupID).ToString();
            BibleReadingMainPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.BibleReading, 1, cLMSchedule.LanguageGroupID).ToString();
            BibleReadingAuxPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.BibleReading, 2, cLMSchedule.LanguageGroupID).ToString();
            BibleReadingAux2PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.BibleReading, 3, cLMSchedule.LanguageGroupID).ToString();

            // Class 1 Apply IDs and their assistants.
            Apply1MainPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply1, 1, cLMSchedule.LanguageGroupID).ToString();
            Apply1MainAssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply1Assistant, 1, cLMSchedule.LanguageGroupID).ToString();
            Apply2MainPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply2, 1, cLMSchedule.LanguageGroupID).ToString();
            Apply2MainAssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply2Assistant, 1, cLMSchedule.LanguageGroupID).ToString();
            Apply3MainPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply3, 1, cLMSchedule.LanguageGroupID).ToString();
            Apply3MainAssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply3Assistant, 1, cLMSchedule.LanguageGroupID).ToString();
            Apply4MainPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply4, 1, cLMSchedule.LanguageGroupID).ToString();
            Apply4MainAssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply4Assistant, 1, cLMSchedule.LanguageGroupID).ToString();
            // Class 2 Apply IDs, saved under the a?A1ID and a?A1AID keys.
            Apply1AuxPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply1, 2, cLMSchedule.LanguageGroupID).ToString();
            Apply1AuxAssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply1Assistant, 2, cLMSchedule.LanguageGroupID).ToString();
            Apply2AuxPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply2, 2, cLMSchedule.LanguageGroupID).ToString();
            Apply2AuxAssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply2Assistant, 2, cLMSchedule.LanguageGroupID).ToString();
            Apply3AuxPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply3, 2, cLMSchedule.LanguageGroupID).ToString();
            Apply3AuxAssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply3Assistant, 2, cLMSchedule.LanguageGroupID).ToString();
            Apply4AuxPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply4, 2, cLMSchedule.LanguageGroupID).ToString();
            Apply4AuxAssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply4Assistant, 2, cLMSchedule.LanguageGroupID).ToString();
            // Class 3 Apply IDs, saved under the a?A2ID and a?A2AID keys. This is the last step,
            // so no field is set after the person IDs.
            Apply1Aux2PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply1, 3, cLMSchedule.LanguageGroupID).ToString();
            Apply1Aux2AssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply1Assistant, 3, cLMSchedule.LanguageGroupID).ToString();
            Apply2Aux2PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply2, 3, cLMSchedule.LanguageGroupID).ToString();
            Apply2Aux2AssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply2Assistant, 3, cLMSchedule.LanguageGroupID).ToString();
            Apply3Aux2PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply3, 3, cLMSchedule.LanguageGroupID).ToString();
            Apply3Aux2AssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply3Assistant, 3, cLMSchedule.LanguageGroupID).ToString();
            Apply4Aux2PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply4, 3, cLMSchedule.LanguageGroupID).ToString();
            Apply4Aux2AssistPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(cLMSchedule.Date, PartTypes.Apply4Assistant, 3, cLMSchedule.LanguageGroupID).ToString();

        }
    }
}
