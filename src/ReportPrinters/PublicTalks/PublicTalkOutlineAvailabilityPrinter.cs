/*
 * Produces a table listing every outline in the congregation's language with how many speakers can
 * give it and who they are. The count cells are shaded on an 11-step scale from white to red.
 * Speakers come from two places: local persons marked for away talks, and speakers from other
 * congregations in the same circuit. Counts are collected in the same order as the rows are
 * written, so entry i matches table row i + 1 when shading. Exceptions go to the printing
 * exception handler and produce false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    internal class PublicTalkOutlineAvailabilityPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// A fresh document is loaded into this field at the start of every SaveSchedule call.
        /// </summary>
        private Document templateDocument;

        /// <summary>
        /// Index 0 (white) marks the smallest speaker count and index 10 (the strongest red) marks
        /// the largest.
        /// </summary>
        private readonly List<string> hexColors = new List<string> { "#FFFFFF", "#FCFCFF", "#FCECEF", "#FCDCDF", "#FBCBCE", "#FBBBBE", "#FAABAD", "#FA9A9D", "#F98A8C", "#F97A7C", "#F8696B" };

        public PublicTalkOutlineAvailabilityPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool SaveSchedule(string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                templateDocument = new Document();
                templateDocument.LoadFromFile(templateFilePath);

                string circuitName = JWSchedulerDataObject.GetCircuitName(JWSchedulerDataObject.CongregationSchedule.CircuitID);
                // Without a circuit name, the header shows the circuit label followed by the
                // "none" label.
                if (string.IsNullOrWhiteSpace(circuitName))
                {
                    circuitName = JWSchedulerDataObject.CongregationLanguageUI.CircuitName + " " + JWSchedulerDataObject.CongregationLanguageUI.None;
                }
                templateDocument.Replace("<CIRCUIT_NAME>", circuitName, true, true);

                templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicTalkOutlineAvailability, true, true);

                templateDocument.Replace("<OUTLINE>", JWSchedulerDataObject.CongregationLanguageUI.Outline, true, true);
                templateDocument.Replace("<COUNT>", JWSchedulerDataObject.CongregationLanguageUI.Count, true, true);
                templateDocument.Replace("<PUBLIC_SPEAKERS>", JWSchedulerDataObject.CongregationLanguageUI.PublicSpeakers, true, true);

                templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                Table table1;
                // The template's first table needs a header row plus one data row with at least
                // three cells: outline, count and names.
                table1 = templateDocument.Sections[0].Tables[0] as Table;

                var rowCounter = 1;

                List<int> speakerCounts = new List<int>();

                foreach (var outline in JWSchedulerDataObject.CongregationLanguageOutlines)
                {
                    var names = "";
                    // Local persons count only if marked for away talks and able to give this
                    // outline number. The query is lazy and runs again when Count() is called
                    // later.
                    var speakersThisCongregation = JWSchedulerDataObject.PersonsListHere.Where(x => x.UseForPublicTalksAway &&
                                                                                              x.PublicTalkNumbersCanGive.Contains(outline.Number));
                    foreach (Person speaker in speakersThisCongregation)
                    {
                        // Each name is followed by its congregation in parentheses and a
                        // separating ", ".
                        names += speaker.DisplayName + " (" + JWSchedulerDataObject.Congregation.Name + "), ";
                    }

                    // Other speakers qualify when their congregation is in the congregation list
                    // with this congregation's circuit ID, and they can give this outline.
                    var speakersOtherCongregations = JWSchedulerDataObject.PublicSpeakersList.Where(x => JWSchedulerDataObject.PublicSpeakerCongregationsList.Any(y => y.ID == x.CongregationID && y.CircuitID == JWSchedulerDataObject.CongregationSchedule.CircuitID)).Where(x => x.PublicTalkNumbersCanGive.Contains(outline.Number));

                    foreach (Person speaker in speakersOtherCongregations)
                    {
                        names += speaker.DisplayName + " (" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(speaker.CongregationID, null) + "), ";
                    }
                    // Strips the final separator, e.g. "A (X), B (Y), " becomes "A (X), B (Y)". An
                    // outline with no speakers ends up with an empty string.
                    names = names.TrimEnd(new char[] { ',', ' ' });

                    // Count() enumerates both queries a second time, so the number reflects the
                    // same filters as the names above.
                    var speakersCount = speakersThisCongregation.Count() + speakersOtherCongregations.Count();
                    speakerCounts.Add(speakersCount);

                    var speakersCountText = speakersCount.ToString();

                    // The first outline fills the template's data row. Later outlines get added
                    // rows at 9-point size, with the outline left-aligned and the count centred.
                    if (rowCounter == 1)
                    {
                        table1.Rows[rowCounter].Cells[0].Paragraphs[0].Text = outline.DisplayName;
                        table1.Rows[rowCounter].Cells[1].Paragraphs[0].Text = speakersCountText;
                        table1.Rows[rowCounter].Cells[2].Paragraphs[0].Text = names;
                    }
                    else
                    {
                        table1.AddRow();

                        var paraOutline = table1.Rows[rowCounter].Cells[0].AddParagraph();
                        paraOutline.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        paraOutline.AppendText(outline.DisplayName).CharacterFormat.FontSize = 9;

                        var paraCount = table1.Rows[rowCounter].Cells[1].AddParagraph();
                        paraCount.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        paraCount.AppendText(speakersCountText).CharacterFormat.FontSize = 9;

                        var paraNames = table1.Rows[rowCounter].Cells[2].AddParagraph();
                        paraNames.AppendText(names).CharacterFormat.FontSize = 9;
                    }

                    rowCounter++;
                }

                // determine highest and lowest of speakercounts
                var min = speakerCounts.Min();
                var max = speakerCounts.Max();
                // If the spread is under 10, each extra speaker moves one shade. Otherwise the
                // spread is divided into 10 equal steps. For example, min 0 and max 20 give an
                // increment of 2.
                var increment = (double)1;
                if ((max - min) >= hexColors.Count() - 1)
                {
                    increment = (double)(max - min) / (double)(hexColors.Count() - 1);
                }

                for (int i = 0; i < speakerCounts.Count; i++)
                {
                    var setIndex = 0;
                    // The minimum always maps to white and the maximum always to the darkest
                    // shade.
                    if (speakerCounts[i] == min)
                    {
                        setIndex = 0;
                    }
                    else if (speakerCounts[i] == max)
                    {
                        setIndex = hexColors.Count() - 1;
                    }
                    else
                    {
                        // Rounding up keeps any count above the minimum off white. With min 0, max
                        // 20 and a count of 7, ceil(7 / 2) = 4. With min 2, max 5 and a count of
                        // 4, ceil(2 / 1) = 2. Counts below the maximum stay at index 10 or lower.
                        setIndex = Convert.ToInt32(Math.Ceiling((double)(speakerCounts[i] - min) / increment));
                    }

                    System.Drawing.Color bgColour = System.Drawing.ColorTranslator.FromHtml(hexColors[setIndex]);

                    // Row i + 1 skips the header row, and column 1 is the count column.
                    table1.Rows[i + 1].Cells[1].CellFormat.BackColor = bgColour;
                }

                // An unrecognised format saves nothing but still returns true.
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
                    // Image output renders only the first page, saved as PNG.
                    templateDocument.SaveToImages(0, ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                templateDocument.Close();

                return true;
            }
            catch (Exception ex)
            {
                // log
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                // The handler has already received the exception, so only false reaches the
                // caller.
                return false;
            }
        }
    }
}
