/*
 * Fills a Word worksheet template once per school for each selected midweek week, then saves the
 * result either as one combined file or as one file per counselor. SaveSchedule walks the selected
 * weeks, finds the schedule for the active language group, and skips weeks that have an assembly,
 * memorial or no-meeting event. For each school it loads or appends the template, replaces the
 * angle-bracket placeholders with labels, dates, timings, part titles and names, and then strips
 * any placeholder left over. GetNumberOfSchools reads the LanguageGroup field, so that field must
 * be set before the school loop runs. The returned list holds a key for each counselor who
 * received a worksheet.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting
{
    /// <summary>
    /// Holds per-call state in fields: the output document, the active language group and the
    /// collected counselor keys. One instance should therefore not run two SaveSchedule calls at
    /// the same time.
    /// </summary>
    class SchoolWorksheetsPrinter
    {
        /// <summary>
        /// Source of schedules, assignments, persons, events, settings and UI strings for every
        /// lookup in this class.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// In combined mode this one document lives across every week and school, and each
        /// worksheet is appended to it as a new section. In individual mode it is replaced and
        /// closed for every worksheet.
        /// </summary>
        private Document templateDocument;
        /// <summary>
        /// Keys of the form "congregationId-personId" for each counselor found. The list is reset
        /// at the start of each SaveSchedule call and is not deduplicated, so a person who counsels
        /// in several weeks appears more than once.
        /// </summary>
        private List<string> personsWithPart;
        /// <summary>
        /// Set by SaveSchedule and read by GetNumberOfSchools. An ID above zero marks a separate
        /// language group rather than the main congregation.
        /// </summary>
        private OtherGroup LanguageGroup;

        public SchoolWorksheetsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns a success flag and the counselor keys. The flag is false when no selected week
        /// had a printable meeting or when any exception was caught. The keys are returned in every
        /// case, including a partial list after a failure.
        /// </summary>
        public (bool, List<string>) SaveSchedule(OtherGroup selectedLanguageGroup, List<Week> weeks, bool sendIndividually, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            // Cleared first so keys from an earlier call do not leak into this result.
            personsWithPart = new List<string>();

            bool somethingToPrint = false;

            // With no group passed in, the first midweek language group is used, and its ID then
            // drives every schedule and assignment lookup below.
            LanguageGroup = selectedLanguageGroup ?? JWSchedulerDataObject.LanguageGroupsMidweekMeeting.FirstOrDefault();
            ProgramUI currentUI = JWSchedulerDataObject.CongregationLanguageUI;
            System.Globalization.CultureInfo currentCulture = JWSchedulerDataObject.CongregationLanguageCultureInfo;
            // A language group with a positive ID overrides the congregation's UI strings and
            // culture, so labels and the meeting date are printed in that group's language.
            if (LanguageGroup.ID > 0)
            {
                currentUI = LanguageGroup.LanguageUI;
                currentCulture = LanguageGroup.LanguageCultureInfo;
            }

            try
            {
                int count = 0;
                // ToList takes a snapshot of the selected weeks before the loop starts. Unselected
                // weeks never reach the template.
                foreach (Week week in weeks.Where(x => x.IsSelected).ToList())
                {
                    // Matches on the calendar date only, so a time component on either side does
                    // not prevent the match. A week with no schedule for this group is silently
                    // skipped.
                    CLMSchedule cLMScheduleThisWeek = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == week.Date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    if (cLMScheduleThisWeek != null)
                    {
                        CongregationEvent congregationEvent = JWSchedulerDataObject.GetEventThisMidweek(cLMScheduleThisWeek.Date, LanguageGroup.ID);
                        // Assembly, memorial and no-meeting weeks produce no worksheet. Any other
                        // event type, or no event, is printed.
                        if (congregationEvent == null || (congregationEvent.Type != EventTypes.Assembly && congregationEvent.Type != EventTypes.Memorial && congregationEvent.Type != EventTypes.NoMeeting))
                        {
                            somethingToPrint = true;

                            // Starts from the regular meeting day derived from the schedule date.
                            // The event-specific overrides below can replace it.
                            DateTime meetingDateIfAny = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(cLMScheduleThisWeek.Date, JWSchedulerDataObject, LanguageGroup);
                            if (congregationEvent != null)
                            {
                                // A meeting-day change uses the event's own start date when one is
                                // set. Otherwise the regular meeting date stands.
                                if (congregationEvent.Type == EventTypes.MeetingDayChange)
                                {
                                    if (congregationEvent.StartDate != null)
                                        meetingDateIfAny = congregationEvent.StartDate.Value;
                                }
                                else if (congregationEvent.Type == EventTypes.CircuitOverseer)
                                {
                                    // For a circuit overseer week the date becomes the schedule
                                    // date plus one day, whatever the usual meeting weekday is.
                                    meetingDateIfAny = cLMScheduleThisWeek.Date.AddDays(1);
                                }
                            }

                            Spire.Doc.Section templateSection;
                            // The bound is evaluated again on every pass, but it depends only on
                            // the date and the group, so it stays fixed for the week. A language
                            // group always gets exactly one school.
                            for (int currentSchool = 1; currentSchool <= GetNumberOfSchools(cLMScheduleThisWeek.Date); currentSchool++)
                            {
                                // A fresh document is loaded for the very first worksheet, and
                                // again for every worksheet when sending individually. In
                                // individual mode count never increases, so that branch is taken
                                // on every pass.
                                if ((count == 0) | sendIndividually)
                                {
                                    templateDocument = new Document();
                                    templateDocument.LoadFromFile(templateFilePath);
                                    templateSection = templateDocument.Sections[0];
                                }
                                else
                                {
                                    templateDocument.InsertTextFromFile(templateFilePath, Spire.Doc.FileFormat.Docx);
                                    // Each appended template adds one section, so count equals the
                                    // number of worksheets already present and indexes the section
                                    // just appended. This holds only while the template file has a
                                    // single section.
                                    templateSection = templateDocument.Sections[count];
                                }

                                // The higher index is removed first because removing table 4 first
                                // would shift the table at index 5 down to 4. The second removal
                                // would then delete the wrong table or fail.
                                if (cLMScheduleThisWeek.Apply4Type == (int)ApplyPartTypes.None) templateSection.Tables.RemoveAt(5);
                                if (cLMScheduleThisWeek.Apply3Type == (int)ApplyPartTypes.None) templateSection.Tables.RemoveAt(4);

                                // Replace runs over the whole document, not only the current
                                // section. In combined mode earlier sections have already had
                                // every placeholder replaced or stripped, so only the newly
                                // appended section still matches.
                                templateDocument.Replace("<REPORT_NAME>", currentUI.SchoolWorksheets, true, true);
                                if (LanguageGroup.ID > 0)
                                    templateDocument.Replace("<CONGREGATION_NAME>", LanguageGroup.Name, true, true);
                                else
                                    templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);

                                // The meeting date is formatted with the group's culture. The
                                // printed-on stamp below uses the short date format with the
                                // current thread culture instead.
                                templateDocument.Replace("<DATE>", meetingDateIfAny.ToString(JWSchedulerDataObject.Settings.DateFormat, currentCulture), true, true);
                                templateDocument.Replace("<SCHOOL_LABEL>", currentUI.School, true, true);
                                templateDocument.Replace("<PRINTED_DATE>", currentUI.PrintedBy + " PELDENOR Scheduler " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);
                                templateDocument.Replace("<COUNSELOR>", currentUI.Counselor, true, true);
                                templateDocument.Replace("<TIMING>", currentUI.Timing, true, true);
                                // The reading label is prefixed with its fixed part number.
                                templateDocument.Replace("<BIBLE_READING>", "3. " + currentUI.BibleReading, true, true);
                                templateDocument.Replace("<BIBLE_READING_DESCRIPTION>", cLMScheduleThisWeek.BibleReadingDescription, true, true);

                                string applyTitle1, applyTitle2, applyTitle3, applyTitle4;
                                // From the cutoff date on, titles come from text stored with each
                                // schedule. Earlier weeks map the numeric part type to a localized
                                // name instead.
                                if (cLMScheduleThisWeek.Date >= new DateTime(2024, 1, 1))
                                {
                                    applyTitle1 = cLMScheduleThisWeek.Apply1Title;
                                    applyTitle2 = cLMScheduleThisWeek.Apply2Title;
                                    applyTitle3 = cLMScheduleThisWeek.Apply3Title;
                                    applyTitle4 = cLMScheduleThisWeek.Apply4Title;
                                }
                                else
                                {
                                    // The part type value is used as an index into the UI's list
                                    // of apply part names. An out-of-range value yields null,
                                    // which leaves the placeholder for the regex cleanup to blank.
                                    applyTitle1 = currentUI.ApplyPartTypes.ElementAtOrDefault(cLMScheduleThisWeek.Apply1Type);
                                    applyTitle2 = currentUI.ApplyPartTypes.ElementAtOrDefault(cLMScheduleThisWeek.Apply2Type);
                                    applyTitle3 = currentUI.ApplyPartTypes.ElementAtOrDefault(cLMScheduleThisWeek.Apply3Type);
                                    applyTitle4 = currentUI.ApplyPartTypes.ElementAtOrDefault(cLMScheduleThisWeek.Apply4Type);
                                }

                                // A blank title or description skips its Replace, and the
                                // placeholder is then erased by the final regex, leaving an empty
                                // field.
                                if (!string.IsNullOrWhiteSpace(applyTitle1))
                                {
                                    templateDocument.Replace("<AP1_TITLE>", applyTitle1, true, true);
                                }
                                if (!string.IsNullOrWhiteSpace(cLMScheduleThisWeek.Apply1Description))
                                {
                                    templateDocument.Replace("<AP1_DESCRIPTION>", cLMScheduleThisWeek.Apply1Description, true, true);
                                }

                                if (!string.IsNullOrWhiteSpace(applyTitle2))
                                {
                                    templateDocument.Replace("<AP2_TITLE>", applyTitle2, true, true);
                                }
                                if (!string.IsNullOrWhiteSpace(cLMScheduleThisWeek.Apply2Description))
                                {
                                    templateDocument.Replace("<AP2_DESCRIPTION>", cLMScheduleThisWeek.Apply2Description, true, true);
                                }

                                if (!string.IsNullOrWhiteSpace(applyTitle3))
                                {
                                    templateDocument.Replace("<AP3_TITLE>", applyTitle3, true, true);
                                }
                                if (!string.IsNullOrWhiteSpace(cLMScheduleThisWeek.Apply3Description))
                                {
                                    templateDocument.Replace("<AP3_DESCRIPTION>", cLMScheduleThisWeek.Apply3Description, true, true);
                                }

                                if (!string.IsNullOrWhiteSpace(applyTitle4))
                                {
                                    templateDocument.Replace("<AP4_TITLE>", applyTitle4, true, true);
                                }
                                if (!string.IsNullOrWhiteSpace(cLMScheduleThisWeek.Apply4Description))
                                {
                                    templateDocument.Replace("<AP4_DESCRIPTION>", cLMScheduleThisWeek.Apply4Description, true, true);
                                }

                                // Timings E/F/G/H/I
                                List<DateTime> meetingTimingsByCongregationLanguage = HelperMethods.GetMidweekMeetingTimings(JWSchedulerDataObject, cLMScheduleThisWeek, LanguageGroup, congregationEvent);
                                // Only positions 4 to 8 of the returned timings are printed here,
                                // so that list must contain at least nine entries or indexing
                                // throws and the catch block ends the run.
                                templateDocument.Replace("<TE>", meetingTimingsByCongregationLanguage[4].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                                templateDocument.Replace("<TF>", meetingTimingsByCongregationLanguage[5].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                                templateDocument.Replace("<TG>", meetingTimingsByCongregationLanguage[6].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                                templateDocument.Replace("<TH>", meetingTimingsByCongregationLanguage[7].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                                templateDocument.Replace("<TI>", meetingTimingsByCongregationLanguage[8].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);

                                // Set only when the counselor assignment resolves to a known
                                // person. It later decides whether an individual file is written
                                // and whose name that file carries.
                                Person personIfAny = null;
                                // School 1 uses the chairman as counselor. Schools 2 and 3 use the
                                // auxiliary classroom counselor assigned to that school number.
                                if (currentSchool == 1)
                                {
                                    templateDocument.Replace("<SCHOOL>", currentUI.Main, true, true);
                                    templateDocument.Replace("<COUNSELOR_PERSON>", JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.Chairman, currentSchool, LanguageGroup.ID, nameFormat), true, true);
                                    var assignment = JWSchedulerDataObject.CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMScheduleThisWeek.Date.Date && x.PartType == PartTypes.Chairman && x.School == 1 && x.LanguageGroupID == LanguageGroup.ID);
                                    if (assignment != null)
                                    {
                                        personIfAny = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                                        if (personIfAny != null)
                                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + personIfAny.PersonID.ToString());
                                    }
                                }
                                else if (currentSchool == 2)
                                {
                                    templateDocument.Replace("<SCHOOL>", currentUI.Auxiliary1Short, true, true);
                                    templateDocument.Replace("<COUNSELOR_PERSON>", JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.AuxiliaryClassroomCounselor, currentSchool, LanguageGroup.ID, nameFormat), true, true);
                                    // The person is resolved through the raw assignment rather
                                    // than the formatted name, because the ID is needed both for
                                    // the returned key and for the attachment file name.
                                    var assignment = JWSchedulerDataObject.CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMScheduleThisWeek.Date.Date && x.PartType == PartTypes.AuxiliaryClassroomCounselor && x.School == 2 && x.LanguageGroupID == LanguageGroup.ID);
                                    if (assignment != null)
                                    {
                                        personIfAny = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                                        if (personIfAny != null)
                                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + personIfAny.PersonID.ToString());
                                    }
                                }
                                else
                                {
                                    templateDocument.Replace("<SCHOOL>", currentUI.Auxiliary2Short, true, true);
                                    templateDocument.Replace("<COUNSELOR_PERSON>", JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.AuxiliaryClassroomCounselor, currentSchool, LanguageGroup.ID, nameFormat), true, true);
                                    var assignment = JWSchedulerDataObject.CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == cLMScheduleThisWeek.Date.Date && x.PartType == PartTypes.AuxiliaryClassroomCounselor && x.School == 3 && x.LanguageGroupID == LanguageGroup.ID);
                                    if (assignment != null)
                                    {
                                        personIfAny = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                                        if (personIfAny != null)
                                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + personIfAny.PersonID.ToString());
                                    }
                                }

                                // Each of these lookups is scoped to the current school, so every
                                // auxiliary worksheet shows only its own students.
                                templateDocument.Replace("<BIBLE_READING_PERSON>", JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.BibleReading, currentSchool, LanguageGroup.ID, nameFormat), true, true);

                                string apply1PersonName = "", apply1AssistantPersonName = "", apply2PersonName = "", apply2AssistantPersonName = "", apply3PersonName = "", apply3AssistantPersonName = "", apply4PersonName = "", apply4AssistantPersonName = "";
                                // These lookups run for all four parts even when a part's table
                                // was removed. The resulting text then has no placeholder left to
                                // land in.
                                apply1PersonName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.Apply1, currentSchool, LanguageGroup?.ID ?? -2, nameFormat); ;
                                apply1AssistantPersonName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.Apply1Assistant, currentSchool, LanguageGroup?.ID ?? -2, nameFormat);
                                apply2PersonName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.Apply2, currentSchool, LanguageGroup?.ID ?? -2, nameFormat);
                                apply2AssistantPersonName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.Apply2Assistant, currentSchool, LanguageGroup?.ID ?? -2, nameFormat);
                                apply3PersonName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.Apply3, currentSchool, LanguageGroup?.ID ?? -2, nameFormat);
                                apply3AssistantPersonName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.Apply3Assistant, currentSchool, LanguageGroup?.ID ?? -2, nameFormat);
                                apply4PersonName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.Apply4, currentSchool, LanguageGroup?.ID ?? -2, nameFormat);
                                apply4AssistantPersonName = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMScheduleThisWeek.Date, PartTypes.Apply4Assistant, currentSchool, LanguageGroup?.ID ?? -2, nameFormat);

                                string ap1Persons = "", ap2Persons = "", ap3Persons = "", ap4Persons = "";
                                // Produces "label: student", with " & assistant" appended only
                                // when an assistant exists. For example, student X with assistant
                                // Y gives "Main: X & Y", and X alone gives "Main: X". An assistant
                                // without a student prints nothing.
                                if (!string.IsNullOrWhiteSpace(apply1PersonName))
                                {
                                    ap1Persons = currentUI.Main + ": " + apply1PersonName;
                                    if (!string.IsNullOrWhiteSpace(apply1AssistantPersonName))
                                    {
                                        ap1Persons += " & " + apply1AssistantPersonName;
                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(apply2PersonName))
                                {
                                    ap2Persons = currentUI.Main + ": " + apply2PersonName;
                                    if (!string.IsNullOrWhiteSpace(apply2AssistantPersonName))
                                    {
                                        ap2Persons += " & " + apply2AssistantPersonName;
                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(apply3PersonName))
                                {
                                    ap3Persons = currentUI.Main + ": " + apply3PersonName;
                                    if (!string.IsNullOrWhiteSpace(apply3AssistantPersonName))
                                    {
                                        ap3Persons += " & " + apply3AssistantPersonName;
                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(apply4PersonName))
                                {
                                    ap4Persons = currentUI.Main + ": " + apply4PersonName;
                                    if (!string.IsNullOrWhiteSpace(apply4AssistantPersonName))
                                    {
                                        ap4Persons += " & " + apply4AssistantPersonName;
                                    }
                                }

                                // These are replaced unconditionally, so an empty string clears
                                // the placeholder directly.
                                templateDocument.Replace("<AP1_PERSONS>", ap1Persons, true, true);
                                templateDocument.Replace("<AP2_PERSONS>", ap2Persons, true, true);
                                templateDocument.Replace("<AP3_PERSONS>", ap3Persons, true, true);
                                templateDocument.Replace("<AP4_PERSONS>", ap4Persons, true, true);

                                // The lazy pattern removes every remaining "<...>" token one at a
                                // time, including unfilled titles and descriptions. This is also
                                // what prevents leftover tokens in a finished section from
                                // matching later Replace calls in combined mode.
                                templateDocument.Replace(new Regex("<.*?>"), "");

                                // Individual mode writes the worksheet as soon as it is filled.
                                // Only worksheets whose counselor resolved to a person get a file.
                                if (sendIndividually && somethingToPrint)
                                {
                                    if (personIfAny != null)
                                    {
                                        // The name is the attachments folder plus person ID, the
                                        // meeting date as yyyyMMdd, the display name and the
                                        // localized report name, with the extension chosen for the
                                        // format. Two worksheets for the same person and date
                                        // would therefore share one path.
                                        outputFile = ProgramConstants.ATTACHMENTS_FOLDER + personIfAny.ID + "_" + meetingDateIfAny.ToString("yyyyMMdd") + "_" + personIfAny.DisplayName + " " + currentUI.SchoolWorksheets + HelperMethods.GetAttachmentExtension(fileFormat);
                                        if (fileFormat == ReportFileFormats.Word)
                                        {
                                            templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                                        }
                                        else if (fileFormat == ReportFileFormats.PDF)
                                        {
                                            templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                                        }
                                        else if (fileFormat == ReportFileFormats.XPS)
                                        {
                                            templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                                        }
                                        else if (fileFormat == ReportFileFormats.Image)
                                        {
                                            // Only page index 0 is rendered, and it is written as
                                            // a PNG. A worksheet that runs longer than one page
                                            // loses the pages after the first.
                                            templateDocument.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                                        }
                                    }
                                    // Closed even when nothing was saved, so the next pass starts
                                    // from a freshly loaded document.
                                    templateDocument.Close();
                                }
                                else
                                {
                                    // Counts the sections in the combined document so the next
                                    // appended section can be found by index.
                                    count++;
                                }
                            }
                        }
                    }
                }

                // Reached when no selected week had a schedule for this group outside the skipped
                // event types. In that case no document was ever created.
                if (!somethingToPrint)
                {
                    // The dialog is shown through the application dispatcher so it opens on the UI
                    // thread and is owned by the main window even when this method runs elsewhere.
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        CustomWarningInformationView warningView = new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.NoInformationToPrintCheckEvents)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        warningView.ShowDialog();
                    });
                    return (false, personsWithPart);
                }

                // Combined mode saves once after all weeks. Individual mode has already saved and
                // closed each document inside the loop.
                if (!sendIndividually)
                {
                    if (fileFormat == ReportFileFormats.Word)
                    {
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.XPS)
                    {
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                    }
                    else if (fileFormat == ReportFileFormats.Image)
                    {
                        // Every page is rendered and merged into one image before being saved as a
                        // PNG. A format value outside these four writes no file but still reports
                        // success.
                        HelperMethods.CombinePageImages(templateDocument.SaveToImages(ImageType.Metafile)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    templateDocument.Close();
                }

                // Success here means at least one worksheet was filled, not that every counselor
                // received a file.
                return (true, personsWithPart);
            }
            catch (Exception ex)
            {
                // Any failure in loading, filling or saving ends the whole run. Files already
                // written in individual mode stay on disk.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }

        /// <summary>
        /// Derives the school count from the assignments, so a school with no assignment that week
        /// gets no worksheet.
        /// </summary>
        private int GetNumberOfSchools(DateTime date)
        {
            // Language groups always print a single school, without checking assignments.
            if (LanguageGroup.ID > 0) return 1;

            // Uses exact DateTime equality, so the date must match the stored assignment dates
            // including the time part. For example, any assignment in school 3 that day gives 3,
            // even if school 2 has none.
            if (JWSchedulerDataObject.CLMAssignmentsList.Any(x => x.Date == date && x.School == 3))
            {
                return 3;
            }
            else if (JWSchedulerDataObject.CLMAssignmentsList.Any(x => x.Date == date && x.School == 2))
            {
                return 2;
            }

            // With assignments only in school 1, or none at all, one worksheet is still produced
            // for the main school.
            return 1;
        }
    }
}
