/*
 * Fills a Word template with each selected week's midweek meeting outline for the chairman and
 * saves it as Word, PDF, XPS or a PNG of the first page. SaveSchedule walks the selected weeks in
 * date order and looks up each week's schedule and congregation event for one language group. It
 * replaces the template's angle-bracket placeholders with labels, themes, part times and assigned
 * names, and deletes table rows for parts that are absent. The output is either one document
 * holding every week, with the template appended once per week, or one file per week named after
 * that week's chairman. The templateDocument and LanguageGroup fields carry state across loop
 * iterations, and chairman keys are gathered into the returned list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting
{
    /// <summary>
    /// Provides functionality to generate and save the Chairman's reminder schedule for a congregation's midweek meeting.
    /// </summary>
    internal class ChairmanOutlinePrinter
    {
        #region Attributes

        /// <summary>
        /// The main application data object containing all schedule and congregation data.
        /// </summary>
        private readonly Models.JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// The loaded Word document used as the template for printing midweek meeting schedules.
        /// </summary>
        private Spire.Doc.Document templateDocument;

        /// <summary>
        /// The language group corresponding to the Chairman's outline being printed.
        /// </summary>
        private Models.OtherGroup LanguageGroup;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChairmanOutlinePrinter"/> class.
        /// </summary>
        /// <param name="jwSchedulerDataObject">The main application data object containing all schedule and congregation data.</param>
        public ChairmanOutlinePrinter(Models.JWSchedulerDataObject jwSchedulerDataObject)
        {
            // Only stores the shared data object; the template, language group and output are all
            // chosen later, on each call to SaveSchedule.
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Saves the Chairman's midweek meeting reminder schedule in the requested file format (Word, PDF, XPS or image).
        /// </summary>
        /// <param name="selectedLanguageGroup">The selected language group for the schedule. If null, the first midweek meeting language group is used.</param>
        /// <param name="weeks">The list of weeks to print the schedule for.</param>
        /// <param name="sendIndividually">If true, each person's schedule is saved as a separate file.</param>
        /// <param name="nameFormat">The name display format to use for assignments and speakers.</param>
        /// <param name="templateFilePath">Path to the .docx template file to use for the schedule.</param>
        /// <param name="outputFile">The path to the output file.</param>
        /// <param name="fileFormat">The file format to save the schedule in.</param>
        /// <returns>A success flag and the list of notification keys for the chairmen.</returns>
        public (bool Success, List<string> Notifications) SaveSchedule(Models.OtherGroup selectedLanguageGroup, List<Models.Week> weeks, bool sendIndividually, UI_Objects.Enums.NameFormats nameFormat, string templateFilePath, string outputFile, UI_Objects.Enums.ReportFileFormats fileFormat)
        {
            // Collects one key per printed week whose chairman is assigned. The same chairman
            // chairing several weeks adds the same key several times.
            List<string> notifications = new();
            // An explicit group wins; otherwise the first midweek meeting language group is used.
            // The result is kept in the field so every lookup below filters on the same group ID.
            LanguageGroup = selectedLanguageGroup ?? JWSchedulerDataObject.LanguageGroupsMidweekMeeting.FirstOrDefault();
            // Start from the congregation-level interface texts and song list; the block below
            // swaps in the group's own ones.
            UI_Objects.ProgramUI programUI = JWSchedulerDataObject.CongregationLanguageUI;
            _ = JWSchedulerDataObject.CongregationLanguageCultureInfo;
            List<Models.Song> allSongs = JWSchedulerDataObject.CongregationLanguageSongs;

            // A group ID above zero means a separate language group, so its own labels and songs
            // replace the congregation defaults; otherwise the defaults stay.
            if (LanguageGroup.ID > 0)
            {
                programUI = LanguageGroup.LanguageUI;
                _ = LanguageGroup.LanguageCultureInfo;
                allSongs = LanguageGroup.LanguageSongs;
            }

            // Joins a theme to its length in minutes. By default "Theme" with 10 minutes becomes
            // "Theme (10 min)" (using the minutes abbreviation text).
            string otherLanguageConnectingSeparator = " (";
            string otherLanguageConnectingBrace = ")";

            // For these two language codes the same example becomes "Theme: 10 min", with no
            // closing brace.
            if (LanguageGroup.LanguageCode == "A" || LanguageGroup.LanguageCode == "PR")
            {
                otherLanguageConnectingSeparator = ": ";
                otherLanguageConnectingBrace = "";
            }

            // The progress value is shared with the waiting view; it is reset here and advanced
            // once per selected week.
            JWSchedulerDataObject.WaitingProgressPercent = 0;
            // The step is based on every week passed in, selected or not. With 4 weeks, each
            // selected week adds 25.
            double increment = 100.0 / weeks.Count;
            try
            {
                // Counts the weeks written into the current document. It also serves as the
                // section index for the table lookup further down, so it must stay in step with
                // the number of template copies in the document.
                int pageCounter = 0;

                // Only selected weeks are printed, oldest first, so pages in a combined document
                // follow calendar order.
                foreach (Models.Week week in weeks.Where(x => x.IsSelected).OrderBy(x => x.Date).ToList())
                {
                    JWSchedulerDataObject.WaitingProgressPercent = JWSchedulerDataObject.WaitingProgressPercent + increment;

                    // Matches on the date part only, within the active language group. A selected
                    // week with no schedule is skipped but still advances progress.
                    Models.CLMSchedule clmSchedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == week.Date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    if (clmSchedule != null)
                    {
                        // The week's congregation event, if any, decides whether the meeting is
                        // skipped, moved or run in its circuit overseer form.
                        Models.CongregationEvent congregationEvent = JWSchedulerDataObject.GetEventThisMidweek(clmSchedule.Date, LanguageGroup.ID);

                        // Skip weeks without a midweek meeting (assembly, memorial or no meeting)
                        if (congregationEvent is null || (congregationEvent.Type != UI_Objects.Enums.EventTypes.Assembly && congregationEvent.Type != UI_Objects.Enums.EventTypes.Memorial && congregationEvent.Type != UI_Objects.Enums.EventTypes.NoMeeting))
                        {
                            // Default meeting date and time computed from the schedule date, the
                            // congregation settings and the group; the event cases below may
                            // override it.
                            DateTime clmCongregationMeetingDay = Helpers.HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject, LanguageGroup, 0);
                            if (congregationEvent is not null)
                            {
                                // If the event is a Visiting Speaker Day, the Life and Ministry Meeting will be on the following day
                                if (congregationEvent.Type == UI_Objects.Enums.EventTypes.CircuitOverseer)
                                    clmCongregationMeetingDay = clmSchedule.Date.AddDays(1);

                                // If the event is a MeetingDayChange, the Life and Ministry Meeting will be on a different day
                                else if (congregationEvent.Type == UI_Objects.Enums.EventTypes.MeetingDayChange)
                                {
                                    // A day-change event without a start date keeps the default
                                    // meeting day computed above.
                                    if (congregationEvent.StartDate.HasValue)
                                        clmCongregationMeetingDay = congregationEvent.StartDate.Value;
                                }
                            }

                            // A fresh document is loaded for the first printed week and for every
                            // week in individual mode. Otherwise the template content is appended
                            // to the open document, so one document grows by one template copy per
                            // week.
                            if (pageCounter == 0 || sendIndividually)
                            {
                                templateDocument = new();
                                templateDocument.LoadFromFile(templateFilePath);
                                // Resets the counter so the new document's only section is index 0
                                // for the table lookup.
                                pageCounter = 0;
                            }
                            else
                                templateDocument.InsertTextFromFile(templateFilePath, Spire.Doc.FileFormat.Docx);

                            // Static labels come from the chosen interface texts. Earlier weeks'
                            // placeholders were already cleared, so these document-wide
                            // replacements only hit the copy just added.
                            templateDocument.Replace("<REPORT_NAME>", programUI.ChairmanOutline, true, true);
                            if (LanguageGroup.ID > 0)
                                templateDocument.Replace("<CONGREGATION_NAME>", LanguageGroup.Name, true, true);
                            else
                                templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                            // Printed-by stamp with today's date in the configured short date
                            // format.
                            templateDocument.Replace("<PRINTED_DATE>", programUI.PrintedBy + " NW Scheduler " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);
                            templateDocument.Replace("<TIME>", programUI.Time, true, true);
                            templateDocument.Replace("<CHAIRMAN>", programUI.Chairman, true, true);
                            templateDocument.Replace("<SONG>", programUI.Song, true, true);
                            templateDocument.Replace("<PRAYER>", programUI.Prayer, true, true);
                            templateDocument.Replace("<OPENING_COMMENTS>", programUI.OpeningComments, true, true);
                            templateDocument.Replace("<TREASURES_FROM_GODS_WORD>", programUI.TreasuresFromGodsWord, true, true);
                            templateDocument.Replace("<APPLY_YOURSELF_TO_THE_FIELD_MINISTRY>", programUI.ApplyYourselfToTheFieldMinistry, true, true);
                            templateDocument.Replace("<LIVING_AS_CHRISTIANS>", programUI.LivingAsChristians, true, true);

                            // In a circuit overseer week the study slot shows the schedule's
                            // description plus the overseer note, and the concluding comments
                            // placeholder is emptied instead of receiving the review label.
                            if (congregationEvent is not null && congregationEvent.Type == UI_Objects.Enums.EventTypes.CircuitOverseer)
                            {
                                templateDocument.Replace("<CBS_THEME>", clmSchedule.CBSDescription + Environment.NewLine + "(" + programUI.CircuitOverseerNote + ")", true, true);
                                templateDocument.Replace("<CONCLUDING_COMMENTS>", "", true, true);
                                // Sets <TN> to the congregation meeting time plus 67 minutes
                                // (19:00 gives 20:07). Because it is replaced here first, the
                                // later timing-based replacement of <TN> finds nothing in this
                                // copy.
                                templateDocument.Replace("<TN>", JWSchedulerDataObject.Congregation.MidweekMeetingTime.AddMinutes(67).ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            }
                            else
                            {
                                // Numbers the study from the schedule's part number, for example 8
                                // gives "8. " plus the study label, then the description on a new
                                // line.
                                templateDocument.Replace("<CBS_THEME>", clmSchedule.CBSPartNumber.ToString() + ". " + programUI.CongregationBibleStudy + Environment.NewLine + clmSchedule.CBSDescription, true, true);
                                // Conductor and reader labels are only filled in regular weeks; in
                                // overseer weeks these placeholders are left for the final cleanup
                                // to remove.
                                templateDocument.Replace("<CONDUCTOR>", programUI.Conductor + ": ", true, true);
                                templateDocument.Replace("<READER>", programUI.Reader + ": ", true, true);
                            }

                            // In overseer weeks this placeholder was already emptied above, so the
                            // review label only appears in regular weeks.
                            templateDocument.Replace("<CONCLUDING_COMMENTS>", programUI.Review, true, true);

                            // When this label is null the placeholder stays and is removed by the
                            // cleanup pass near the end.
                            if (programUI.AnnouncementsLettersNotes != null)
                                templateDocument.Replace("<ANNOUNCEMENTS/LETTERS/NOTES>", programUI.AnnouncementsLettersNotes, true, true);

                            templateDocument.Replace("<NEXT_WEEK>", programUI.NextWeek, true, true);

                            templateDocument.Replace("<SCRIPTURES>", clmSchedule.SpiritualGemsDescription, true, true);
                            templateDocument.Replace("<DATE>", clmCongregationMeetingDay.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                            // Song numbers are resolved against the song list of the active
                            // language, chosen at the top of the method.
                            templateDocument.Replace("<SONG1>", JWSchedulerDataObject.GetSongAndTitle(clmSchedule.Song1, allSongs), true, true);
                            // Uses the separator pair chosen earlier; with the default pair and 10
                            // minutes this gives "Theme (10 min)".
                            templateDocument.Replace("<TREASURES_THEME>", clmSchedule.TreasuresTalkTheme + otherLanguageConnectingSeparator + clmSchedule.TreasuresTalkLength.ToString() + " " + programUI.MinutesAbbreviation + otherLanguageConnectingBrace, true, true);
                            // The part numbers "2. " and "3. " are fixed text, not read from the
                            // schedule.
                            templateDocument.Replace("<DIGGING_FOR_SPIRITUAL_GEMS>", "2. " + programUI.DiggingForSpiritualGemsShort + " " + clmSchedule.SpiritualGemsDescription + otherLanguageConnectingSeparator + clmSchedule.SpiritualGemsLength.ToString() + " " + programUI.MinutesAbbreviation + otherLanguageConnectingBrace, true, true);
                            templateDocument.Replace("<BR_THEME>", "3. " + programUI.BibleReading + " " + clmSchedule.BibleReadingDescription, true, true);
                            templateDocument.Replace("<AP1_THEME>", clmSchedule.Apply1Title + Environment.NewLine + clmSchedule.Apply1Description, true, true);
                            templateDocument.Replace("<AP2_THEME>", clmSchedule.Apply2Title + Environment.NewLine + clmSchedule.Apply2Description, true, true);
                            templateDocument.Replace("<AP3_THEME>", clmSchedule.Apply3Title + Environment.NewLine + clmSchedule.Apply3Description, true, true);
                            templateDocument.Replace("<AP4_THEME>", clmSchedule.Apply4Title + Environment.NewLine + clmSchedule.Apply4Description, true, true);
                            templateDocument.Replace("<SONG2>", JWSchedulerDataObject.GetSongAndTitle(clmSchedule.Song2, allSongs), true, true);
                            templateDocument.Replace("<SONG3>", JWSchedulerDataObject.GetSongAndTitle(clmSchedule.Song3, allSongs), true, true);
                            templateDocument.Replace("<CHAIRMAN_NOTES>", clmSchedule.ChairmanNotes, true, true);

                            // The slot times for the meeting's parts, computed from the schedule,
                            // group and event. Indexes 0 to 15 are read below, so the list must
                            // hold at least 16 entries.
                            List<DateTime> clmMeetingTimings = Helpers.HelperMethods.GetMidweekMeetingTimings(JWSchedulerDataObject, clmSchedule, LanguageGroup, congregationEvent);

                            // The first eleven times (<TA> to <TK>) are always written, in the
                            // short time format.
                            templateDocument.Replace("<TA>", clmMeetingTimings[0].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TB>", clmMeetingTimings[1].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TC>", clmMeetingTimings[2].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TD>", clmMeetingTimings[3].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TE>", clmMeetingTimings[4].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TF>", clmMeetingTimings[5].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TG>", clmMeetingTimings[6].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TH>", clmMeetingTimings[7].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TI>", clmMeetingTimings[8].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TJ>", clmMeetingTimings[9].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            templateDocument.Replace("<TK>", clmMeetingTimings[10].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);

                            // A default DateTime marks a slot with no time. <TL> also needs a
                            // second living part with a length above zero; otherwise it is left
                            // for the cleanup pass.
                            if (clmMeetingTimings[11] != new DateTime() && clmSchedule.Living2Length > 0)
                                templateDocument.Replace("<TL>", clmMeetingTimings[11].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);

                            // Each of the last optional slots is written only when set; any
                            // placeholder left unwritten is cleared by the cleanup pass.
                            if (clmMeetingTimings[12] != new DateTime())
                                templateDocument.Replace("<TM>", clmMeetingTimings[12].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            if (clmMeetingTimings[13] != new DateTime())
                                templateDocument.Replace("<TN>", clmMeetingTimings[13].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            if (clmMeetingTimings[14] != new DateTime())
                                templateDocument.Replace("<TO>", clmMeetingTimings[14].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                            if (clmMeetingTimings[15] != new DateTime())
                                templateDocument.Replace("<TP>", clmMeetingTimings[15].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);

                            // The second table in this week's section holds the outline rows. The
                            // fixed row indexes used below depend on the template layout, with
                            // templates whose path contains "Notes" having more rows.
                            Spire.Doc.Table tableCLMScheduleOutlines = templateDocument.Sections[pageCounter].Tables[1] as Spire.Doc.Table;

                            // A local-needs part takes its title from the local-needs lookup
                            // instead of the stored theme.
                            string Living1Title = clmSchedule.Living1Theme;
                            if (clmSchedule.Living1Type == (int)UI_Objects.Enums.LivingTypes.LocalNeeds)
                                Living1Title = JWSchedulerDataObject.GetLocalNeedsTitle(clmSchedule, UI_Objects.Enums.PartTypes.Living1);
                            // The first living part is always printed and always uses " (" with
                            // the full minutes label, whatever the language code.
                            templateDocument.Replace("<LP1_THEME>", Living1Title + " (" + clmSchedule.Living1Length.ToString() + " " + programUI.Minutes + ")", true, true);

                            string Living3Title = clmSchedule.Living3Theme;
                            if (clmSchedule.Living3Type == (int)UI_Objects.Enums.LivingTypes.LocalNeeds)
                                Living3Title = JWSchedulerDataObject.GetLocalNeedsTitle(clmSchedule, UI_Objects.Enums.PartTypes.Living3);
                            // A blank third living part title removes its row instead. Rows are
                            // removed from the highest index down (third living, second living,
                            // fourth apply, third apply, auxiliary), so each removal leaves the
                            // indexes of the following ones unchanged.
                            if (!string.IsNullOrWhiteSpace(Living3Title))
                                templateDocument.Replace("<LP3_THEME>", Living3Title + " (" + clmSchedule.Living3Length.ToString() + " " + programUI.Minutes + ")", true, true);
                            else
                            {
                                // Row 25 in "Notes" templates, row 20 otherwise.
                                if (templateFilePath.Contains("Notes"))
                                    tableCLMScheduleOutlines.Rows.RemoveAt(25);
                                else
                                    tableCLMScheduleOutlines.Rows.RemoveAt(20);
                            }

                            // Same handling as the third living part, one row above it: row 24 or
                            // row 19.
                            string Living2Title = clmSchedule.Living2Theme;
                            if (clmSchedule.Living2Type == (int)UI_Objects.Enums.LivingTypes.LocalNeeds)
                                Living2Title = JWSchedulerDataObject.GetLocalNeedsTitle(clmSchedule, UI_Objects.Enums.PartTypes.Living2);
                            if (!string.IsNullOrWhiteSpace(Living2Title))
                                templateDocument.Replace("<LP2_THEME>", Living2Title + " (" + clmSchedule.Living2Length.ToString() + " " + programUI.Minutes + ")", true, true);
                            else
                            {
                                if (templateFilePath.Contains("Notes"))
                                    tableCLMScheduleOutlines.Rows.RemoveAt(24);
                                else
                                    tableCLMScheduleOutlines.Rows.RemoveAt(19);
                            }

                            // A fourth apply part that is not given removes its rows: two rows (18
                            // then 17) in "Notes" templates, one row (14) otherwise.
                            if (Helpers.HelperMethods.GetApplyPartType(UI_Objects.Enums.PartTypes.Apply4, clmSchedule) == UI_Objects.Enums.ApplyPartTypes.NotGiven)
                            {
                                if (templateFilePath.Contains("Notes"))
                                {
                                    tableCLMScheduleOutlines.Rows.RemoveAt(18);
                                    tableCLMScheduleOutlines.Rows.RemoveAt(17);
                                }
                                else
                                    tableCLMScheduleOutlines.Rows.RemoveAt(14);
                            }

                            // The third apply part follows the same pattern, with rows 16 and 15
                            // or row 13.
                            if (Helpers.HelperMethods.GetApplyPartType(UI_Objects.Enums.PartTypes.Apply3, clmSchedule) == UI_Objects.Enums.ApplyPartTypes.NotGiven)
                            {
                                if (templateFilePath.Contains("Notes"))
                                {
                                    tableCLMScheduleOutlines.Rows.RemoveAt(16);
                                    tableCLMScheduleOutlines.Rows.RemoveAt(15);
                                }
                                else
                                    tableCLMScheduleOutlines.Rows.RemoveAt(13);
                            }

                            // With more than one school, the auxiliary reminder row is filled in;
                            // with one school, row 7 is removed.
                            if (clmSchedule.SchoolsThisWeek > 1)
                            {
                                // Counselors for schools 2 and 3 are both looked up here, but the
                                // second name is only used when a third school exists.
                                string auxiliary1 = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.AuxiliaryClassroomCounselor, 2, LanguageGroup?.ID ?? -2, nameFormat, false);
                                string auxiliary2 = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.AuxiliaryClassroomCounselor, 3, LanguageGroup?.ID ?? -2, nameFormat, false);
                                templateDocument.Replace("<DISMISS_AUXILIARY_CLASSES>", programUI.ReminderDismissAuxiliaryClasses, true, true);
                                // Two schools give one line, "Aux1: Name", plus an attendance line
                                // when the school's group ID matches a field service group.
                                string outputText = programUI.Auxiliary1Short + ": " + auxiliary1;
                                Models.FieldServiceGroup fieldServiceGroup = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == clmSchedule.School1AttendanceGroupID);
                                if (fieldServiceGroup is not null)
                                    outputText += Environment.NewLine + programUI.Attendance + ": " + fieldServiceGroup.Name;

                                // A third school appends a second counselor line and, when found,
                                // its attendance group.
                                if (clmSchedule.SchoolsThisWeek > 2)
                                {
                                    outputText += Environment.NewLine + programUI.Auxiliary2Short + ": " + auxiliary2;
                                    fieldServiceGroup = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == clmSchedule.School2AttendanceGroupID);
                                    if (fieldServiceGroup is not null)
                                        outputText += Environment.NewLine + programUI.Attendance + ": " + fieldServiceGroup.Name;
                                }

                                templateDocument.Replace("<AUX_TEXT>", outputText, true, true);
                            }
                            else
                                tableCLMScheduleOutlines.Rows.RemoveAt(7);

                            // CLM Schedule Outlines
                            int chairmanID = JWSchedulerDataObject.GetCLMAssignmentPersonID(clmSchedule.Date, UI_Objects.Enums.PartTypes.Chairman, 1, LanguageGroup?.ID ?? -2);
                            // A chairman ID of 0 means no chairman is assigned, so no notification
                            // key is added. Otherwise the key is "congregationID-chairmanID", for
                            // example "12-345".
                            if (chairmanID != 0)
                                notifications.Add(JWSchedulerDataObject.Congregation.ID + "-" + chairmanID);
                            // Reused for each part's name in turn. Every lookup below reads school
                            // 1 of this week in the active group.
                            string CLMAssignment = "";
                            // ------------------------ Chairman ------------------------
                            CLMAssignment = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Chairman, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            templateDocument.Replace("<CHAIRMAN_MEM>", CLMAssignment, true, true);
                            // ------------------------ Opening Prayer ------------------------
                            CLMAssignment = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.OpeningPrayer, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            templateDocument.Replace("<OP_MEM>", CLMAssignment, true, true);
                            // ------------------------ Closing Prayer ------------------------
                            CLMAssignment = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.ClosingPrayer, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            templateDocument.Replace("<CP_MEM>", CLMAssignment, true, true);
                            // ------------------------ Treasures Talk ------------------------
                            CLMAssignment = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.TreasuresTalk, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            templateDocument.Replace("<TREASURES_MEM>", CLMAssignment, true, true);
                            // ------------------------ Spiritual Gems ------------------------
                            CLMAssignment = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.SpiritualGems, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            templateDocument.Replace("<DIGGING_MEM>", CLMAssignment, true, true);
                            // ------------------------ Living Part 1 ------------------------
                            CLMAssignment = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Living1, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            templateDocument.Replace("<LP1_MEM>", CLMAssignment, true, true);
                            // ------------------------ Living Part 2 ------------------------
                            CLMAssignment = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Living2, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            templateDocument.Replace("<LP2_MEM>", CLMAssignment, true, true);
                            // ------------------------ Living Part 3 ------------------------
                            CLMAssignment = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Living3, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            templateDocument.Replace("<LP3_MEM>", CLMAssignment, true, true);
                            // ------------------------ CBS ------------------------
                            CLMAssignment = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.CBS, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            // The reader is looked up in every week but only written outside
                            // circuit overseer weeks.
                            string CBSReader = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.CBSReader, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            // In overseer weeks the study slot shows the overseer abbreviation and
                            // the name stored on the schedule instead of the assigned conductor.
                            if (congregationEvent is not null && congregationEvent.Type == UI_Objects.Enums.EventTypes.CircuitOverseer)
                                templateDocument.Replace("<CBS_MEM>", programUI.CircuitOverseerAbbreviation + ": " + clmSchedule.COName, true, true);
                            else
                                templateDocument.Replace("<CBS_MEM>", CLMAssignment, true, true);
                            // In overseer weeks the reader placeholder is left for the cleanup
                            // pass, so no reader is printed.
                            if (congregationEvent is null || (congregationEvent is not null && congregationEvent.Type != UI_Objects.Enums.EventTypes.CircuitOverseer))
                                templateDocument.Replace("<CBS_READER_MEM>", CBSReader, true, true);
                            // ------------------------ BIBLE READING AND APPLY ------------------------
                            string BRName = "";
                            string ap1Participant = "";
                            string ap1Assistant = "";
                            string ap2Participant = "";
                            string ap2Assistant = "";
                            string ap3Participant = "";
                            string ap3Assistant = "";
                            string ap4Participant = "";
                            string ap4Assistant = "";
                            BRName = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.BibleReading, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            string fullAP1 = "";
                            string fullAP2 = "";
                            string fullAP3 = "";
                            string fullAP4 = "";
                            // Participant and assistant names for the four apply parts of school
                            // 1.
                            ap1Participant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Apply1, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            ap1Assistant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Apply1Assistant, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            ap2Participant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Apply2, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            ap2Assistant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Apply2Assistant, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            ap3Participant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Apply3, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            ap3Assistant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Apply3Assistant, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            ap4Participant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Apply4, 1, LanguageGroup?.ID ?? -2, nameFormat, false);
                            ap4Assistant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule.Date, UI_Objects.Enums.PartTypes.Apply4Assistant, 1, LanguageGroup?.ID ?? -2, nameFormat, false);

                            // An assistant is only shown after a participant. "Ann" and "Beth"
                            // give "Ann & Beth", and no participant gives an empty slot even if an
                            // assistant exists.
                            if (!string.IsNullOrWhiteSpace(ap1Participant))
                            {
                                fullAP1 = ap1Participant;
                                if (!string.IsNullOrWhiteSpace(ap1Assistant))
                                    fullAP1 += " & " + ap1Assistant;
                            }
                            if (!string.IsNullOrWhiteSpace(ap2Participant))
                            {
                                fullAP2 = ap2Participant;
                                if (!string.IsNullOrWhiteSpace(ap2Assistant))
                                    fullAP2 += " & " + ap2Assistant;
                            }
                            if (!string.IsNullOrWhiteSpace(ap3Participant))
                            {
                                fullAP3 = ap3Participant;
                                if (!string.IsNullOrWhiteSpace(ap3Assistant))
                                    fullAP3 += " & " + ap3Assistant;
                            }
                            if (!string.IsNullOrWhiteSpace(ap4Participant))
                            {
                                fullAP4 = ap4Participant;
                                if (!string.IsNullOrWhiteSpace(ap4Assistant))
                                    fullAP4 += " & " + ap4Assistant;
                            }
                            // Bible reading and apply names for this week's main school.
                            templateDocument.Replace("<BR_MEM>", BRName, true, true);
                            templateDocument.Replace("<AP1_MEMS>", fullAP1, true, true);
                            templateDocument.Replace("<AP2_MEMS>", fullAP2, true, true);
                            templateDocument.Replace("<AP3_MEMS>", fullAP3, true, true);
                            templateDocument.Replace("<AP4_MEMS>", fullAP4, true, true);

                            // Next week's schedule is the one dated exactly seven days later in
                            // the same group. When none exists, the next-week placeholders are
                            // left for the cleanup pass.
                            Models.CLMSchedule clmSchedule2 = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == clmSchedule.Date.AddDays(7).Date && x.LanguageGroupID == LanguageGroup.ID);
                            if (clmSchedule2 is not null)
                            {
                                // The main-school label is written once, before the per-school
                                // lines.
                                templateDocument.Replace("<MAIN>", programUI.Main + ":", true, true);
                                // One summary line per school of next week: 1 fills the main line,
                                // 2 and 3 fill the auxiliary lines, and any higher number builds a
                                // line that is not placed.
                                for (int i = 1; i <= clmSchedule2.SchoolsThisWeek; i++)
                                {
                                    string nextWeekLine = "";

                                    // These variables are reused from this week's section and
                                    // overwritten with school i of next week.
                                    BRName = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule2.Date, UI_Objects.Enums.PartTypes.BibleReading, i, LanguageGroup?.ID ?? -2, nameFormat, false);
                                    ap1Participant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply1, i, LanguageGroup?.ID ?? -2, nameFormat, false);
                                    ap1Assistant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply1Assistant, i, LanguageGroup?.ID ?? -2, nameFormat, false);
                                    ap2Participant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply2, i, LanguageGroup?.ID ?? -2, nameFormat, false);
                                    ap2Assistant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply2Assistant, i, LanguageGroup?.ID ?? -2, nameFormat, false);
                                    ap3Participant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply3, i, LanguageGroup?.ID ?? -2, nameFormat, false);
                                    ap3Assistant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply3Assistant, i, LanguageGroup?.ID ?? -2, nameFormat, false);
                                    ap4Participant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply4, i, LanguageGroup?.ID ?? -2, nameFormat, false);
                                    ap4Assistant = JWSchedulerDataObject.GetCLMAssignmentPersonName(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply4Assistant, i, LanguageGroup?.ID ?? -2, nameFormat, false);

                                    // Cleared for each school so one school's names never carry
                                    // into the next.
                                    fullAP1 = "";
                                    fullAP2 = "";
                                    fullAP3 = "";
                                    fullAP4 = "";

                                    if (!string.IsNullOrWhiteSpace(ap1Participant))
                                    {
                                        fullAP1 = ap1Participant;
                                        if (!string.IsNullOrWhiteSpace(ap1Assistant))
                                            fullAP1 += " & " + ap1Assistant;
                                    }
                                    if (!string.IsNullOrWhiteSpace(ap2Participant))
                                    {
                                        fullAP2 = ap2Participant;
                                        if (!string.IsNullOrWhiteSpace(ap2Assistant))
                                            fullAP2 += " & " + ap2Assistant;
                                    }
                                    if (!string.IsNullOrWhiteSpace(ap3Participant))
                                    {
                                        fullAP3 = ap3Participant;
                                        if (!string.IsNullOrWhiteSpace(ap3Assistant))
                                            fullAP3 += " & " + ap3Assistant;
                                    }
                                    if (!string.IsNullOrWhiteSpace(ap4Participant))
                                    {
                                        fullAP4 = ap4Participant;
                                        if (!string.IsNullOrWhiteSpace(ap4Assistant))
                                            fullAP4 += " & " + ap4Assistant;
                                    }

                                    // Each part becomes "Title: names | ". The Bible reading and
                                    // first two apply parts are always listed.
                                    nextWeekLine += programUI.BibleReadingShort + ": " + BRName + " | ";
                                    nextWeekLine += JWSchedulerDataObject.GetCLMPartTitle(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply1, LanguageGroup.ID) + ": " + fullAP1 + " | ";
                                    nextWeekLine += JWSchedulerDataObject.GetCLMPartTitle(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply2, LanguageGroup.ID) + ": " + fullAP2 + " | ";
                                    // The third and fourth apply parts are added only when their
                                    // type is not None.
                                    if (clmSchedule2.Apply3Type != (int)UI_Objects.Enums.ApplyPartTypes.None)
                                        nextWeekLine += JWSchedulerDataObject.GetCLMPartTitle(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply3, LanguageGroup.ID) + ": " + fullAP3 + " | ";
                                    if (clmSchedule2.Apply4Type != (int)UI_Objects.Enums.ApplyPartTypes.None)
                                        nextWeekLine += JWSchedulerDataObject.GetCLMPartTitle(clmSchedule2.Date, UI_Objects.Enums.PartTypes.Apply4, LanguageGroup.ID) + ": " + fullAP4 + " | ";

                                    // Strips the trailing separator and adds a leading space, so
                                    // "BR: A | Ap1: B & C | " becomes " BR: A | Ap1: B & C".
                                    nextWeekLine = " " + nextWeekLine.TrimEnd('|', ' ');
                                    // The school number decides which placeholder receives the
                                    // line; the auxiliary labels are written only when that school
                                    // exists.
                                    if (i == 1)
                                    {
                                        templateDocument.Replace("<NEXT_WEEK_MAIN>", nextWeekLine, true, true);
                                    }
                                    else if (i == 2)
                                    {
                                        templateDocument.Replace("<AUX1>", programUI.Auxiliary1Short + ":", true, true);
                                        templateDocument.Replace("<NEXT_WEEK_AUX1>", nextWeekLine, true, true);
                                    }
                                    else if (i == 3)
                                    {
                                        templateDocument.Replace("<AUX2>", programUI.Auxiliary2Short + ":", true, true);
                                        templateDocument.Replace("<NEXT_WEEK_AUX2>", nextWeekLine, true, true);
                                    }
                                }
                            }

                            // Clears every remaining <...> span across the whole document. This
                            // removes placeholders left by skipped branches and, in combined mode,
                            // ensures the next appended copy is the only one still holding
                            // placeholders.
                            templateDocument.Replace(new System.Text.RegularExpressions.Regex(@"<.*?>"), "");

                            // In individual mode a week without an assigned chairman gets no file,
                            // and its document is still closed below.
                            if (sendIndividually && chairmanID != 0)
                            {
                                // Builds "congregationID-chairmanID_yyyyMMdd_Name label" from the
                                // meeting day, cleans it for use as a file name, then adds the
                                // extension for the chosen format.
                                outputFile = Helpers.HelperMethods.CleanFileName(JWSchedulerDataObject.Congregation.ID + "-" + chairmanID.ToString() + "_" + clmCongregationMeetingDay.ToString("yyyyMMdd") + "_" + JWSchedulerDataObject.GetPersonName(chairmanID, nameFormat, "", false) + " " + programUI.ChairmanOutline) + Helpers.HelperMethods.GetAttachmentExtension(fileFormat);
                                // The attachments folder constant is joined by plain string
                                // concatenation, and this replaces the caller's output path for
                                // each week.
                                outputFile = UI_Objects.ProgramConstants.ATTACHMENTS_FOLDER + outputFile;

                                // The chosen format picks the save call; any other enum value
                                // saves nothing.
                                if (fileFormat == UI_Objects.Enums.ReportFileFormats.Word)
                                {
                                    templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                                }
                                else if (fileFormat == UI_Objects.Enums.ReportFileFormats.PDF)
                                {
                                    templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                                }
                                else if (fileFormat == UI_Objects.Enums.ReportFileFormats.XPS)
                                {
                                    templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                                }
                                else if (fileFormat == UI_Objects.Enums.ReportFileFormats.Image)
                                {
                                    // Save only the first page as PNG
                                    templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                                }
                            }

                            // Closing here forces the next week to load a fresh template at the
                            // top of the loop.
                            if (sendIndividually)
                                templateDocument.Close();

                            // Counts only printed weeks; in individual mode it drops back to 0
                            // when the next document is loaded.
                            pageCounter += 1;
                        }
                    }
                }

                // No week produced a page, for example because none had a schedule or every week
                // had an assembly, memorial or no-meeting event.
                if (pageCounter == 0)
                {
                    // The warning window is created and shown through the application dispatcher,
                    // so it runs on the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Views.OtherViews.CustomWarningInformationView customWarningInformationView = new(JWSchedulerDataObject.ProgramUI.NoInformationToPrintCheckEvents)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        customWarningInformationView.ShowDialog();
                    });
                    // No file is written in this case, and the list is returned with whatever it
                    // holds.
                    return (false, notifications);
                }

                // Combined mode saves once, after the loop, to the caller's output path.
                if (!sendIndividually)
                {
                    if (fileFormat == UI_Objects.Enums.ReportFileFormats.Word)
                    {
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                    }
                    else if (fileFormat == UI_Objects.Enums.ReportFileFormats.PDF)
                    {
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                    }
                    else if (fileFormat == UI_Objects.Enums.ReportFileFormats.XPS)
                    {
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                    }
                    else if (fileFormat == UI_Objects.Enums.ReportFileFormats.Image)
                    {
                        // Save only the first page as PNG
                        templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    // Closes the combined document; individual documents were already closed
                    // inside the loop.
                    templateDocument.Close();
                }

                // Success is reported together with the chairman keys for every printed week that
                // had a chairman.
                return (true, notifications);
            }
            catch (Exception ex)
            {
                // Any error while loading, filling or saving goes to the shared printing error
                // handler. Files already saved in individual mode remain, and the keys gathered so
                // far are still returned.
                Helpers.HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, notifications);
            }
        }
        #endregion Methods
    }
}
