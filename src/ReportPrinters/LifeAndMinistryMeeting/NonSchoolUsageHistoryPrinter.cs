/*
 * Fills a Word template with each brother's meeting assignments that are not school parts, within
 * a month range, and saves the result as Word, PDF, XPS or a PNG image. SaveSchedule loads the
 * template, swaps its text placeholders for localized labels, then fills three of its tables in
 * turn. The three lists are persons whose Privilege is E, persons whose Privilege is MS, and men
 * with no privilege. Each person gets one row with name, part names, dates and per-category
 * counts. The only state outside the method is the shared data object, which supplies people,
 * assignments, labels and settings, and which receives the progress percentage.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using System;
using System.Drawing;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting
{
    /// <summary>
    /// The printer keeps no state between calls apart from the data object reference, so one
    /// instance can be used for several SaveSchedule calls.
    /// </summary>
    class NonSchoolUsageHistoryPrinter
    {

        /// <summary>
        /// Shared data object that supplies people, assignments, localized labels and date
        /// settings. SaveSchedule also writes its running WaitingProgressPercent into it.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;


        /// <summary>
        /// Only stores the reference; nothing is read from the data object until SaveSchedule runs,
        /// so it reflects the data as it stands at that moment.
        /// </summary>
        public NonSchoolUsageHistoryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the document has been written, and false after any exception has been
        /// passed to the printing exception handler. The template must have at least four tables in
        /// its first section, and tables 1 to 3 must each have a data row at index 1 with four
        /// cells that already hold a paragraph.
        /// </summary>
        public bool SaveSchedule(Month startMonth, Month endMonth, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                // Reset before the count below so each call starts its progress from zero.
                JWSchedulerDataObject.WaitingProgressPercent = 0;

                // One step is 100 divided by the number of persons whose Privilege is E or MS. For
                // example, 8 such persons give 12.5 per person processed.
                double progressStep = 100.0 / JWSchedulerDataObject.PersonsListHere
                    .Where(x => x.Privilege == Privilege.E || x.Privilege == Privilege.MS).Count();

                // The period text is built in the congregation's culture from the start and end
                // months, and fills the <PERIOD> placeholder below.
                var dateRangeInfo = HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                var doc = new Spire.Doc.Document();

                // The template file supplies all layout, header rows and the first data row of
                // each table; this code only writes text into it and adds rows.
                doc.LoadFromFile(templateFilePath);

                // Placeholders are replaced case-sensitively as whole words, and before any table
                // rows are added. Rows copied later therefore never carry placeholder text.
                doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.NonSchoolUsageHistory, true, true);
                doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                doc.Replace("<PERIOD>", dateRangeInfo, true, true);
                doc.Replace("<ELDERS>", JWSchedulerDataObject.CongregationLanguageUI.Elders, true, true);
                doc.Replace("<MS>", JWSchedulerDataObject.CongregationLanguageUI.MinisterialServants, true, true);
                doc.Replace("<BROTHERS>", JWSchedulerDataObject.CongregationLanguageUI.Brothers, true, true);
                doc.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                doc.Replace("<ASSIGNMENTS>", JWSchedulerDataObject.CongregationLanguageUI.Assignments, true, true);
                doc.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                doc.Replace("<COUNT>", JWSchedulerDataObject.CongregationLanguageUI.Count, true, true);
                // The printed stamp is the localized word followed by the current local time,
                // formatted with the user's configured date format.
                doc.Replace("<PRINTED_DATE>", $@"{JWSchedulerDataObject.CongregationLanguageUI.Printed} {DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat)}", true, true);

                // Table 0 of the first section is left as the template has it; indexes 1, 2 and 3
                // are assumed to be the three person tables in that order.
                var tableElders = doc.Sections[0].Tables[1] as Spire.Doc.Table;


                // The order of rows follows the order of PersonsListHere; no sorting is applied
                // here.
                var elders = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.E).ToList();
                // Row 0 is the table's header, so filling starts at row 1, the template's own
                // first data row.
                int row = 1;

                for (int aa = 0; aa < elders.Count; aa++)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += progressStep;

                    // The first person reuses the template's existing row and paragraphs. If the
                    // list is empty, row 1 keeps whatever the template put there.
                    if (row == 1)
                    {
                        tableElders.Rows[row].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(elders[aa].PersonID, nameFormat, "", false);
                    }
                    else
                    {
                        // Each later person appends a row copying the last row's formatting, and
                        // its cells are filled through newly added paragraphs rather than
                        // Paragraphs[0].
                        tableElders.AddRow(true);
                        tableElders.Rows[row].Cells[0].AddParagraph().Text = JWSchedulerDataObject.GetPersonName(elders[aa].PersonID, nameFormat, "", false);
                    }


                    string partsText = "";
                    string datesText = "";
                    // Selects this person's assignments from the first day of startMonth.Date up
                    // to, but not including, one month after endMonth.Date. If both are
                    // first-of-month dates, the end month is included in full. School parts are
                    // dropped, and the query is deferred: it re-runs over CLMAssignmentsList each
                    // time it is enumerated below.
                    var assignments = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.PersonID == elders[aa].PersonID && x.Date >= startMonth.Date && x.Date < endMonth.Date.AddMonths(1) && !HelperMethods.IsSchoolPart(x.PartType)).OrderBy(x => x.Date);

                    // Part names and dates are built line by line in the same order, so line n of
                    // the parts cell matches line n of the dates cell.
                    foreach (var assignment in assignments)
                    {
                        partsText += GetPartName(assignment.PartType) + Environment.NewLine;
                        datesText += assignment.Date.ToString(JWSchedulerDataObject.Settings.DateFormat) + Environment.NewLine;
                    }

                    if (row == 1)
                    {
                        // Trimming carriage returns and line feeds removes the trailing newline
                        // from the last appended line. With no assignments the cells are simply
                        // set to empty text.
                        tableElders.Rows[row].Cells[1].Paragraphs[0].Text = partsText.Trim('\r', '\n');
                        tableElders.Rows[row].Cells[2].Paragraphs[0].Text = datesText.Trim('\r', '\n');
                    }
                    else
                    {
                        tableElders.Rows[row].Cells[1].AddParagraph().Text = partsText.Trim('\r', '\n');
                        tableElders.Rows[row].Cells[2].AddParagraph().Text = datesText.Trim('\r', '\n');
                    }


                    // Each count re-enumerates the deferred query. Prayers combine opening and
                    // closing prayers, and living parts combine both numbered living parts, so the
                    // counts are per category rather than per part type.
                    var chairmen = assignments.Count(x => x.PartType == PartTypes.Chairman);
                    var auxcounsels = assignments.Count(x => x.PartType == PartTypes.AuxiliaryClassroomCounselor);
                    var prayers = assignments.Count(x => x.PartType == PartTypes.ClosingPrayer || x.PartType == PartTypes.OpeningPrayer);
                    var ttfw = assignments.Count(x => x.PartType == PartTypes.TreasuresTalk);
                    var ids = assignments.Count(x => x.PartType == PartTypes.SpiritualGems);
                    var lacs = assignments.Count(x => x.PartType == PartTypes.Living1 || x.PartType == PartTypes.Living2);
                    var cbss = assignments.Count(x => x.PartType == PartTypes.CBS);
                    var cbsrs = assignments.Count(x => x.PartType == PartTypes.CBSReader);

                    // Only categories with a non-zero count are listed, always in this fixed
                    // order. For example, two chairman parts and one opening plus one closing
                    // prayer give two lines, "Chairman: 2" and "Prayers: 2", using the localized
                    // labels.
                    string countsText = "";
                    if (chairmen > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.Chairman + ": " + chairmen.ToString() + Environment.NewLine;
                    }
                    if (auxcounsels > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryClassroomCounselor + ": " + auxcounsels.ToString() + Environment.NewLine;
                    }
                    if (prayers > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.Prayers + ": " + prayers.ToString() + Environment.NewLine;
                    }
                    if (ttfw > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.TreasuresFromGodsWordShort + ": " + ttfw.ToString() + Environment.NewLine;
                    }
                    if (ids > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.DiggingForSpiritualGemsShort + ": " + ids.ToString() + Environment.NewLine;
                    }
                    if (lacs > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.LivingParts + ": " + lacs.ToString() + Environment.NewLine;
                    }
                    if (cbss > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation + ": " + cbss.ToString() + Environment.NewLine;
                    }
                    // The reader label is the study abbreviation joined straight to the reader
                    // word, with no space between them, unlike the label built in GetPartName.
                    if (cbsrs > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation + JWSchedulerDataObject.CongregationLanguageUI.Reader + ": " + cbsrs.ToString() + Environment.NewLine;
                    }

                    if (row == 1)
                    {
                        tableElders.Rows[row].Cells[3].Paragraphs[0].Text = countsText.Trim('\r', '\n');
                    }
                    else
                    {
                        tableElders.Rows[row].Cells[3].AddParagraph().Text = countsText.Trim('\r', '\n');
                    }


                    // The row index advances only after all four cells are written, so AddRow and
                    // the cell writes always target the same new row.
                    row += 1;
                }


                // The block below repeats the first table's logic for the persons whose Privilege
                // is MS. A change to the columns or counts has to be made in all three blocks to
                // keep the tables consistent.
                var tableMSs = doc.Sections[0].Tables[2] as Spire.Doc.Table;


                var mss = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.MS).ToList();
                // Reset to 1 so the second table also starts with its template data row; without
                // it, the index would point past the rows that table has.
                row = 1;

                for (int aa = 0; aa < mss.Count; aa++)
                {
                    // The step adds the same share per person as in the first table, continuing
                    // from the progress value reached there.
                    JWSchedulerDataObject.WaitingProgressPercent += progressStep;

                    if (row == 1)
                    {
                        tableMSs.Rows[row].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(mss[aa].PersonID, nameFormat, "", false);
                    }
                    else
                    {
                        tableMSs.AddRow(true);
                        tableMSs.Rows[row].Cells[0].AddParagraph().Text = JWSchedulerDataObject.GetPersonName(mss[aa].PersonID, nameFormat, "", false);
                    }


                    string partsText = "";
                    string datesText = "";
                    var assignments = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.PersonID == mss[aa].PersonID && x.Date >= startMonth.Date && x.Date < endMonth.Date.AddMonths(1) && !HelperMethods.IsSchoolPart(x.PartType)).OrderBy(x => x.Date);

                    foreach (var assignment in assignments)
                    {
                        partsText += GetPartName(assignment.PartType) + Environment.NewLine;
                        datesText += assignment.Date.ToString(JWSchedulerDataObject.Settings.DateFormat) + Environment.NewLine;
                    }

                    if (row == 1)
                    {
                        tableMSs.Rows[row].Cells[1].Paragraphs[0].Text = partsText.Trim('\r', '\n');
                        tableMSs.Rows[row].Cells[2].Paragraphs[0].Text = datesText.Trim('\r', '\n');
                    }
                    else
                    {
                        tableMSs.Rows[row].Cells[1].AddParagraph().Text = partsText.Trim('\r', '\n');
                        tableMSs.Rows[row].Cells[2].AddParagraph().Text = datesText.Trim('\r', '\n');
                    }


                    var chairmen = assignments.Count(x => x.PartType == PartTypes.Chairman);
                    var auxcounsels = assignments.Count(x => x.PartType == PartTypes.AuxiliaryClassroomCounselor);
                    var prayers = assignments.Count(x => x.PartType == PartTypes.ClosingPrayer || x.PartType == PartTypes.OpeningPrayer);
                    var ttfw = assignments.Count(x => x.PartType == PartTypes.TreasuresTalk);
                    var ids = assignments.Count(x => x.PartType == PartTypes.SpiritualGems);
                    var lacs = assignments.Count(x => x.PartType == PartTypes.Living1 || x.PartType == PartTypes.Living2);
                    var cbss = assignments.Count(x => x.PartType == PartTypes.CBS);
                    var cbsrs = assignments.Count(x => x.PartType == PartTypes.CBSReader);

                    string countsText = "";
                    if (chairmen > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.Chairman + ": " + chairmen.ToString() + Environment.NewLine;
                    }
                    if (auxcounsels > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryClassroomCounselor + ": " + auxcounsels.ToString() + Environment.NewLine;
                    }
                    if (prayers > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.Prayers + ": " + prayers.ToString() + Environment.NewLine;
                    }
                    if (ttfw > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.TreasuresFromGodsWordShort + ": " + ttfw.ToString() + Environment.NewLine;
                    }
                    if (ids > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.DiggingForSpiritualGemsShort + ": " + ids.ToString() + Environment.NewLine;
                    }
                    if (lacs > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.LivingParts + ": " + lacs.ToString() + Environment.NewLine;
                    }
                    if (cbss > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation + ": " + cbss.ToString() + Environment.NewLine;
                    }
                    if (cbsrs > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation + JWSchedulerDataObject.CongregationLanguageUI.Reader + ": " + cbsrs.ToString() + Environment.NewLine;
                    }

                    if (row == 1)
                    {
                        tableMSs.Rows[row].Cells[3].Paragraphs[0].Text = countsText.Trim('\r', '\n');
                    }
                    else
                    {
                        tableMSs.Rows[row].Cells[3].AddParagraph().Text = countsText.Trim('\r', '\n');
                    }


                    row += 1;
                }


                // Third table, filled the same way for brothers without a privilege.
                var tableBrothers = doc.Sections[0].Tables[3] as Spire.Doc.Table;


                // Only men are selected here, and only those whose Privilege is None. Persons with
                // other privilege values not covered above appear in none of the tables.
                var brothers = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.None && x.Gender == Gender.Male).ToList();
                row = 1;

                for (int aa = 0; aa < brothers.Count; aa++)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += progressStep;

                    if (row == 1)
                    {
                        tableBrothers.Rows[row].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(brothers[aa].PersonID, nameFormat, "", false);
                    }
                    else
                    {
                        tableBrothers.AddRow(true);
                        tableBrothers.Rows[row].Cells[0].AddParagraph().Text = JWSchedulerDataObject.GetPersonName(brothers[aa].PersonID, nameFormat, "", false);
                    }


                    string partsText = "";
                    string datesText = "";
                    // The same date window and school-part filter as the first two tables, so all
                    // three cover identical periods.
                    var assignments = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.PersonID == brothers[aa].PersonID && x.Date >= startMonth.Date && x.Date < endMonth.Date.AddMonths(1) && !HelperMethods.IsSchoolPart(x.PartType)).OrderBy(x => x.Date);

                    foreach (var assignment in assignments)
                    {
                        partsText += GetPartName(assignment.PartType) + Environment.NewLine;
                        datesText += assignment.Date.ToString(JWSchedulerDataObject.Settings.DateFormat) + Environment.NewLine;
                    }

                    if (row == 1)
                    {
                        tableBrothers.Rows[row].Cells[1].Paragraphs[0].Text = partsText.Trim('\r', '\n');
                        tableBrothers.Rows[row].Cells[2].Paragraphs[0].Text = datesText.Trim('\r', '\n');
                    }
                    else
                    {
                        tableBrothers.Rows[row].Cells[1].AddParagraph().Text = partsText.Trim('\r', '\n');
                        tableBrothers.Rows[row].Cells[2].AddParagraph().Text = datesText.Trim('\r', '\n');
                    }


                    var chairmen = assignments.Count(x => x.PartType == PartTypes.Chairman);
                    var auxcounsels = assignments.Count(x => x.PartType == PartTypes.AuxiliaryClassroomCounselor);
                    var prayers = assignments.Count(x => x.PartType == PartTypes.ClosingPrayer || x.PartType == PartTypes.OpeningPrayer);
                    var ttfw = assignments.Count(x => x.PartType == PartTypes.TreasuresTalk);
                    var ids = assignments.Count(x => x.PartType == PartTypes.SpiritualGems);
                    var lacs = assignments.Count(x => x.PartType == PartTypes.Living1 || x.PartType == PartTypes.Living2);
                    var cbss = assignments.Count(x => x.PartType == PartTypes.CBS);
                    var cbsrs = assignments.Count(x => x.PartType == PartTypes.CBSReader);

                    string countsText = "";
                    if (chairmen > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.Chairman + ": " + chairmen.ToString() + Environment.NewLine;
                    }
                    if (auxcounsels > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryClassroomCounselor + ": " + auxcounsels.ToString() + Environment.NewLine;
                    }
                    if (prayers > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.Prayers + ": " + prayers.ToString() + Environment.NewLine;
                    }
                    if (ttfw > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.TreasuresFromGodsWordShort + ": " + ttfw.ToString() + Environment.NewLine;
                    }
                    if (ids > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.DiggingForSpiritualGemsShort + ": " + ids.ToString() + Environment.NewLine;
                    }
                    if (lacs > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.LivingParts + ": " + lacs.ToString() + Environment.NewLine;
                    }
                    if (cbss > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation + ": " + cbss.ToString() + Environment.NewLine;
                    }
                    if (cbsrs > 0)
                    {
                        countsText += JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation + JWSchedulerDataObject.CongregationLanguageUI.Reader + ": " + cbsrs.ToString() + Environment.NewLine;
                    }

                    if (row == 1)
                    {
                        tableBrothers.Rows[row].Cells[3].Paragraphs[0].Text = countsText.Trim('\r', '\n');
                    }
                    else
                    {
                        tableBrothers.Rows[row].Cells[3].AddParagraph().Text = countsText.Trim('\r', '\n');
                    }


                    row += 1;
                }


                // The output file name is used as given; its extension is not checked against the
                // chosen format. A format value not listed here writes nothing, yet the method
                // still returns true.
                if (fileFormat == ReportFileFormats.Word)
                {
                    doc.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    doc.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    doc.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only the first page, index 0, is rendered. It is rendered as a metafile
                    // image and then saved in PNG format.
                    doc.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile,
                    System.Drawing.Imaging.ImageFormat.Png);
                }

                // The document is closed only on the success path, after saving.
                doc.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, from loading the template to saving, is passed to the shared
                // handler together with the program UI. The caller then gets false instead of an
                // exception.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }


        /// <summary>
        /// Maps a part type to the localized label shown in the parts column. It reads labels from
        /// the same language object as the count lines, so both columns use the congregation's
        /// language.
        /// </summary>
        private string GetPartName(PartTypes partType)
        {
            if (partType == PartTypes.Chairman) return JWSchedulerDataObject.CongregationLanguageUI.Chairman;
            if (partType == PartTypes.OpeningPrayer) return JWSchedulerDataObject.CongregationLanguageUI.OpeningPrayer;
            if (partType == PartTypes.ClosingPrayer) return JWSchedulerDataObject.CongregationLanguageUI.ClosingPrayer;
            if (partType == PartTypes.TreasuresTalk) return JWSchedulerDataObject.CongregationLanguageUI.TreasuresFromGodsWordShort;
            if (partType == PartTypes.SpiritualGems) return JWSchedulerDataObject.CongregationLanguageUI.DiggingForSpiritualGemsShort;
            if (partType == PartTypes.AuxiliaryClassroomCounselor) return JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryClassroomCounselor;
            // The two living parts share one label and are told apart only by the " #1" and " #2"
            // suffix.
            if (partType == PartTypes.Living1) return JWSchedulerDataObject.CongregationLanguageUI.LivingAsChristians + " #1";
            if (partType == PartTypes.Living2) return JWSchedulerDataObject.CongregationLanguageUI.LivingAsChristians + " #2";
            if (partType == PartTypes.CBS) return JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation;
            if (partType == PartTypes.CBSReader) return JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation + " " + JWSchedulerDataObject.CongregationLanguageUI.Reader;
            // Part types not listed above yield an empty string, which still adds an empty line to
            // the parts column while its date line is written.
            return "";
        }

    }
}
