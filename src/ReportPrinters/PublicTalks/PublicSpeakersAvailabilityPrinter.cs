/*
 * Fills a Word template with a 26-week grid of public speakers' weekend availability and saves it
 * in the chosen format. Placeholders are first replaced with localized labels. Next, the header
 * row of the template's second table gets one Saturday date per column, and one row is written per
 * selected speaker. A second pass then colours each speaker-by-week cell from the availability
 * helper's result. Both passes use the same filter and sort, so the same row index refers to the
 * same person in each. Any exception is handed to the printing exception handler, and the method
 * returns false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    internal class PublicSpeakersAvailabilityPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public PublicSpeakersAvailabilityPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the file is written. The grid's first Saturday is worked out by the
        /// helper from the day before startDate. nameFormat only affects how names appear in the
        /// first column.
        /// </summary>
        public bool SaveSchedule(DateTime startDate, bool includeLocalSpeakers, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document templateDocument = new Document();

                templateDocument.LoadFromFile(templateFilePath);

                // The two true arguments make Spire's Replace match case and whole words only, so
                // each tag must appear in the template exactly as written.
                templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicSpeakersAvailability, true, true);
                templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);

                templateDocument.Replace("<LOCAL_PUBLIC_TALK>", JWSchedulerDataObject.CongregationLanguageUI.LocalPublicTalk, true, true);
                templateDocument.Replace("<AWAY_PUBLIC_TALK>", JWSchedulerDataObject.CongregationLanguageUI.AwayPublicTalk, true, true);
                templateDocument.Replace("<AWAY>", JWSchedulerDataObject.CongregationLanguageUI.Away, true, true);
                templateDocument.Replace("<EVENT>", JWSchedulerDataObject.CongregationLanguageUI.CongregationEvent, true, true);
                templateDocument.Replace("<UNAVAILABLE>", JWSchedulerDataObject.CongregationLanguageUI.Unavailable, true, true);

                // The footer text is the "printed by" label, the language's space character, the
                // program name, a plain space and the current date in the configured date format.
                templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedBy + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.ProgramName + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                Table table1;
                // The template must have a second table in its first section, with a header row of
                // at least 27 cells (name column plus 26 weeks) and one existing data row.
                table1 = templateDocument.Sections[0].Tables[1] as Table;

                // build header row
                DateTime firstSaturday = HelperMethods.GetNextWeekday(startDate.AddDays(-1), DayOfWeek.Saturday);
                // 26 consecutive Saturdays are shown. For example, a first Saturday of 4 January
                // puts 4 January + 25 × 7 = 175 days, which is 28 June, in the last column.
                for (int i = 0; i < 26; i++)
                {
                    // Cell 0 holds speaker names, so week i goes into column i + 1.
                    var paraHeaderDate = table1.Rows[0].Cells[i + 1].Paragraphs[0];
                    DateTime currentSaturday = firstSaturday.AddDays(i * 7);
                    paraHeaderDate.Text = currentSaturday.ToString(JWSchedulerDataObject.Settings.DayMonthFormat);
                }

                // construct rows
                var rowCounter = 1;
                // Speakers used for away talks are always listed. Local-only speakers are listed
                // only when includeLocalSpeakers is set. Rows are sorted by FullNameReverse.
                foreach (var person in JWSchedulerDataObject.PersonsListHere.Where(x => x.UseForPublicTalksAway || (includeLocalSpeakers && x.UseForPublicTalksLocal)).OrderBy(x => x.FullNameReverse))
                {
                    var name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                    // The first speaker reuses the template's existing data row. Each later
                    // speaker gets a newly added row whose name paragraph is right-aligned. With
                    // no matching speakers, the template row is left untouched.
                    if (rowCounter == 1)
                    {
                        table1.Rows[1].Cells[0].Paragraphs[0].Text = name;
                    }
                    else
                    {
                        table1.AddRow();
                        var p = table1.Rows[rowCounter].Cells[0].AddParagraph();
                        p.Format.HorizontalAlignment = HorizontalAlignment.Right;
                        p.Text = name;
                    }

                    rowCounter++;
                }

                // set cell background colours
                for (int i = 0; i < 26; i++)
                {
                    var currentSaturday = firstSaturday.AddDays(i * 7);
                    HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, currentSaturday, -2);
                    rowCounter = 1;
                    foreach (var person in JWSchedulerDataObject.PersonsListHere.Where(x => x.UseForPublicTalksAway || (includeLocalSpeakers && x.UseForPublicTalksLocal)).OrderBy(x => x.FullNameReverse))
                    {
                        // The helper returns a tuple. Only Item1 (the availability type) and Item4
                        // (the request status) decide the colour here.
                        var availabilityForWeekend = HelperMethods.GetPublicSpeakerAvailability(JWSchedulerDataObject, currentSaturday, person, false);

                        var availabilityType = availabilityForWeekend.Item1;
                        var requestStatus = availabilityForWeekend.Item4;

                        // The branch order sets precedence. An event beats away, which beats a
                        // replied approval, then a confirmed request, then existing local or away
                        // talks, then recent talks or too many speakers away. For example, a
                        // confirmed request on a weekend the speaker is away shows the away
                        // colour. Cells matching none of these stay transparent.
                        Color bgColour = Color.Transparent;
                        if (availabilityType == PublicTalkOutlineAvailabilityTypes.CongregationEvent)
                        {
                            bgColour = System.Drawing.ColorTranslator.FromHtml("#AF7AC5");
                        }
                        else if (availabilityType == PublicTalkOutlineAvailabilityTypes.Away)
                        {
                            bgColour = Color.IndianRed;
                        }
                        else if (requestStatus == PublicSpeakerRequestStatuses.RepliedApprovals)
                        {
                            bgColour = System.Drawing.ColorTranslator.FromHtml("#FFE7BE");
                        }
                        else if (requestStatus == PublicSpeakerRequestStatuses.Confirmed)
                        {
                            bgColour = System.Drawing.ColorTranslator.FromHtml("#C0FFC0");
                        }
                        else if (availabilityType == PublicTalkOutlineAvailabilityTypes.ExistingLocalTalkThisWeekend)
                        {
                            bgColour = Color.LightSkyBlue;
                        }
                        else if (availabilityType == PublicTalkOutlineAvailabilityTypes.ExistingAwayTalkThisWeekend)
                        {
                            bgColour = Color.DodgerBlue;
                        }
                        else if (availabilityType == PublicTalkOutlineAvailabilityTypes.RecentTalk)
                        {
                            bgColour = Color.LightGray;
                        }
                        else if (availabilityType == PublicTalkOutlineAvailabilityTypes.TooManySpeakersAway)
                        {
                            bgColour = Color.LightGray;
                        }

                        // rowCounter restarts at 1 for every week and follows the same ordered
                        // speaker list as the row-building pass, so each colour lands on its own
                        // speaker's row.
                        table1.Rows[rowCounter].Cells[i + 1].CellFormat.BackColor = bgColour;
                        rowCounter++;
                    }
                }

                // An unrecognised format saves nothing, yet the method still returns true.
                if (fileFormat == ReportFileFormats.Word)
                {
                    templateDocument.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    templateDocument.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    templateDocument.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Image output renders only the first page, written as PNG.
                    templateDocument.SaveToImages(0, ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                templateDocument.Close();

                return true;
            }
            catch (Exception ex)
            {
                // log
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                // The exception has already been passed to the handler, so callers only see false.
                return false;
            }
        }
    }
}
