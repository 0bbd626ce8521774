/*
 * Fills a Word template with each student's school assignments over a month range, then saves the
 * result as Word, PDF, XPS or a PNG image of the first page. Text placeholders are first replaced
 * with localized labels and the print date. Then two template tables are filled: brothers go in
 * the second table and sisters in the third, one row each. The shared data object's
 * WaitingProgressPercent rises as each student is written. Any exception is passed to the printing
 * helper and reported as a false return value.
 */
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting
{
    class SchoolUsageHistoryPrinter
    {
        /// <summary>
        /// Supplies the people, assignments, schedules, localized labels and settings, and receives
        /// the progress updates for the waiting indicator.
        /// </summary>
        readonly Models.JWSchedulerDataObject JWSchedulerDataObject;

        public SchoolUsageHistoryPrinter(Models.JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// endMonth is inclusive. templateFilePath must point to a document whose first section has
        /// at least three tables, because the second and third tables are filled here.
        /// </summary>
        public bool SaveSchedule(Models.Month startMonth, Models.Month endMonth, UI_Objects.Enums.NameFormats nameFormat, string templateFilePath, string outputFile, UI_Objects.Enums.ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Spreads 100 percent over all CLM students of either gender, so each written row
                // adds an equal share. For example, 40 students give 2.5 per row. With no students
                // the increment is infinity, but then neither loop runs.
                double waitingProgressIncrement = 100d / JWSchedulerDataObject.PersonsListHere.Where(x => x.CLMStudent == true).Count();

                string printingParts, printingDate;

                string reportPeriod = Helpers.HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                // Spire's Replace(match, value, caseSensitive, wholeWord) swaps every
                // case-sensitive whole-word occurrence of each placeholder in the template.
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.SchoolUsageHistory, true, true);
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<PERIOD>", reportPeriod, true, true);
                document.Replace("<BROTHERS>", JWSchedulerDataObject.CongregationLanguageUI.Brothers, true, true);
                document.Replace("<SISTERS>", JWSchedulerDataObject.CongregationLanguageUI.Sisters, true, true);
                document.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                document.Replace("<ASSIGNMENTS>", JWSchedulerDataObject.CongregationLanguageUI.Assignments, true, true);
                document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                document.Replace("<COUNT>", JWSchedulerDataObject.CongregationLanguageUI.Count, true, true);
                // The stamp uses the current local time, formatted with the user's date format
                // setting.
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Sections[0].Tables[1] is the second table of the first section, the one for
                // brothers. Row 0 is left as the template has it.
                Table printingTable = document.Sections[0].Tables[1] as Table;
                // Row 1 already exists in the template, so the first student fills its paragraphs.
                // Every later student appends a new row.
                int printingRow = 1;

                List<Models.Person> availablePersons = JWSchedulerDataObject.PersonsListHere.Where(x => x.CLMStudent == true && x.Gender == UI_Objects.Enums.Gender.Male).ToList();
                for (int countPersons = 0; countPersons < availablePersons.Count(); countPersons++)
                {
                    // Waiting progressbar update
                    JWSchedulerDataObject.WaitingProgressPercent += waitingProgressIncrement;

                    // The template row already has a paragraph in each cell, so the first student
                    // overwrites its text instead of adding a second paragraph.
                    if (printingRow == 1)
                    {
                        printingTable.Rows[printingRow].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(availablePersons[countPersons].PersonID, nameFormat, "", false);
                    }
                    else
                    {
                        // The true argument copies the existing formatting into the new row. Its
                        // cells are then given a new paragraph for the text.
                        printingTable.AddRow(true);
                        (printingTable.Rows[printingRow].Cells[0].AddParagraph() as Paragraph).Text = JWSchedulerDataObject.GetPersonName(availablePersons[countPersons].PersonID, nameFormat, "", false);
                    }

                    printingParts = printingDate = string.Empty;
                    // Takes this person's school parts from startMonth.Date up to, but not
                    // including, one month after endMonth.Date, ordered by date. For example, with
                    // 1 Jan and 1 Mar, the dates from 1 Jan to 31 Mar pass.
                    List<Models.CLMAssignment> printingPartsList = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.PersonID == availablePersons[countPersons].PersonID && x.Date >= startMonth.Date && x.Date < endMonth.Date.AddMonths(1) && Helpers.HelperMethods.IsSchoolPart(x.PartType)).OrderBy(x => x.Date).ToList();

                    foreach (Models.CLMAssignment item in printingPartsList)
                    {
                        // Matches the meeting schedule by calendar day only. An assignment with no
                        // schedule for its day adds no text, yet it is still counted in the Count
                        // column.
                        Models.CLMSchedule oneCLMSchedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == item.Date.Date);

                        if (oneCLMSchedule != null)
                        {
                            // The schedule decides which localized apply-part label a student part
                            // shows. ElementAtOrDefault gives null when the index is outside the
                            // label list, and adding null to a string appends nothing.
                            UI_Objects.Enums.ApplyPartTypes oneApplyPartType = Helpers.HelperMethods.GetApplyPartType(item.PartType, oneCLMSchedule);

                            // Print parts list
                            if (item.PartType == UI_Objects.Enums.PartTypes.BibleReading)
                            {
                                // Bible Reading
                                printingParts += JWSchedulerDataObject.CongregationLanguageUI.BibleReading;
                            }
                            else if (Helpers.HelperMethods.IsSchoolAssistant(item.PartType) == true)
                            {
                                // CLM Assistant
                                printingParts += JWSchedulerDataObject.CongregationLanguageUI.AssistantCLM;
                            }
                            else if (Helpers.HelperMethods.IsSchoolPart(item.PartType))
                            {
                                // Student parts
                                printingParts += JWSchedulerDataObject.CongregationLanguageUI.ApplyPartTypes.ElementAtOrDefault((int)oneApplyPartType);
                            }
                            else
                            {
                                // Falls back to the part title for the assignment's date and
                                // language group.
                                printingParts += JWSchedulerDataObject.GetCLMPartTitle(item.Date, item.PartType, item.LanguageGroupID);
                            }

                            // Dates build up in step with the parts text, so line n of the date
                            // cell belongs to line n of the parts cell.
                            printingDate += item.Date.ToString(JWSchedulerDataObject.Settings.DateFormat);

                            // Newlines go only between entries, so neither cell ends with an empty
                            // line when the last entry was written.
                            if (item != printingPartsList.Last())
                            {
                                printingParts += Environment.NewLine;
                                printingDate += Environment.NewLine;
                            }
                        }
                    }

                    // Cell 1 holds the parts, cell 2 the dates, and cell 3 the number of matched
                    // assignments.
                    if (printingRow == 1)
                    {
                        printingTable.Rows[printingRow].Cells[1].Paragraphs[0].Text = printingParts;
                        printingTable.Rows[printingRow].Cells[2].Paragraphs[0].Text = printingDate;
                        printingTable.Rows[printingRow].Cells[3].Paragraphs[0].Text = printingPartsList.Count().ToString();
                    }
                    else
                    {
                        (printingTable.Rows[printingRow].Cells[1].AddParagraph() as Paragraph).Text = printingParts;
                        (printingTable.Rows[printingRow].Cells[2].AddParagraph() as Paragraph).Text = printingDate;
                        (printingTable.Rows[printingRow].Cells[3].AddParagraph() as Paragraph).Text = printingPartsList.Count().ToString();
                    }

                    // Moves to the row index used by the next student, which the else branches
                    // create with AddRow.
                    printingRow++;
                }

                // The third table of the first section takes the sisters in the same four-column
                // layout, starting again at row 1.
                printingTable = document.Sections[0].Tables[2] as Table;
                printingRow = 1;

                availablePersons = JWSchedulerDataObject.PersonsListHere.Where(x => x.CLMStudent == true && x.Gender == UI_Objects.Enums.Gender.Female).ToList();
                for (int countPersons = 0; countPersons < availablePersons.Count(); countPersons++)
                {
                    // Waiting progressbar update
                    JWSchedulerDataObject.WaitingProgressPercent += waitingProgressIncrement;

                    if (printingRow == 1)
                    {
                        printingTable.Rows[printingRow].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(availablePersons[countPersons].PersonID, nameFormat, "", false);
                    }
                    else
                    {
                        printingTable.AddRow(true);
                        (printingTable.Rows[printingRow].Cells[0].AddParagraph() as Paragraph).Text = JWSchedulerDataObject.GetPersonName(availablePersons[countPersons].PersonID, nameFormat, "", false);
                    }

                    printingParts = printingDate = string.Empty;
                    List<Models.CLMAssignment> printingPartsList = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.PersonID == availablePersons[countPersons].PersonID && x.Date >= startMonth.Date && x.Date < endMonth.Date.AddMonths(1) && Helpers.HelperMethods.IsSchoolPart(x.PartType)).OrderBy(x => x.Date).ToList();

                    // Sisters' entries use the part title directly, with no schedule lookup, so
                    // every matched assignment adds a line.
                    foreach (Models.CLMAssignment item in printingPartsList)
                    {
                        // Print parts list
                        printingParts += JWSchedulerDataObject.GetCLMPartTitle(item.Date, item.PartType, item.LanguageGroupID);

                        printingDate += item.Date.ToString(JWSchedulerDataObject.Settings.DateFormat);

                        if (item != printingPartsList.Last())
                        {
                            printingParts += Environment.NewLine;
                            printingDate += Environment.NewLine;
                        }
                    }

                    if (printingRow == 1)
                    {
                        printingTable.Rows[printingRow].Cells[1].Paragraphs[0].Text = printingParts;
                        printingTable.Rows[printingRow].Cells[2].Paragraphs[0].Text = printingDate;
                        printingTable.Rows[printingRow].Cells[3].Paragraphs[0].Text = printingPartsList.Count().ToString();
                    }
                    else
                    {
                        (printingTable.Rows[printingRow].Cells[1].AddParagraph() as Paragraph).Text = printingParts;
                        (printingTable.Rows[printingRow].Cells[2].AddParagraph() as Paragraph).Text = printingDate;
                        (printingTable.Rows[printingRow].Cells[3].AddParagraph() as Paragraph).Text = printingPartsList.Count().ToString();
                    }

                    printingRow++;
                }

                // Saving & formatting document
                if (fileFormat == UI_Objects.Enums.ReportFileFormats.Word)
                {
                    // The output file extension is not checked. The format comes only from
                    // fileFormat.
                    document.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == UI_Objects.Enums.ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == UI_Objects.Enums.ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == UI_Objects.Enums.ReportFileFormats.Image)
                {
                    // Renders only page index 0 to a bitmap. It is saved in PNG format whatever
                    // extension outputFile has.
                    using (var imageStream = document.SaveToImages(0, ImageType.Bitmap))
                    {
                        imageStream.Save(outputFile, ImageFormat.Png);
                    }
                }
                // A format value other than the four handled above writes no file, yet still
                // reaches this point and returns true.
                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Oups! Something went wrong!'
                Helpers.HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                // The helper has already reported the exception through the program UI. The caller
                // only learns that saving failed.
                return false;
            }
        }
    }
}
