/*
 * Builds a report from a Word template that lists each given person in a table, with a marker
 * under every assignment column whose flag that person has, and a totals row counting each flag.
 * The template is loaded once for the first non-empty group. Each later group appends another copy
 * of the template, whose placeholders are then filled with localized labels from the shared
 * JWSchedulerDataObject. Names, settings and the progress value also come from that object. The
 * finished document is saved as Word, PDF, XPS or a PNG image, and failures are reported through
 * HelperMethods.
 */
namespace JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting
{
    using JW_Scheduler.Helpers;
    using JW_Scheduler.Models;
    using JW_Scheduler.UI_Objects.Enums;
    using Spire.Doc;
    using Spire.Doc.Documents;
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Linq;

    /// <summary>
    /// Writes one report per call to SaveSchedule and keeps no state between calls apart from the
    /// data object it was given.
    /// </summary>
    internal class ApprovedCLMAssignmentsByPerson
    {
        /// <summary>
        /// Supplies the congregation name, UI label texts, date format, field service groups and
        /// name formatting, and receives progress updates while the report is built.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public ApprovedCLMAssignmentsByPerson(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the document has been built and saved, or false when any exception was
        /// caught and handed to HelperMethods.HandlePrintingException. The template must contain a
        /// first table whose row 0 has at least 18 cells (name plus 17 flag columns) and a second
        /// table for totals with the same cell layout.
        /// </summary>
        public bool SaveSchedule(List<Person> persons, string filterText, bool separateByGroup, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Progress is shared evenly per person, so with 4 persons each printed row adds
                // 25. With an empty list this is double division by zero, which gives infinity
                // rather than an exception, but no row ever adds it.
                double percentsForOne = 100.00 / persons.Count();
                // Only kept when no group has anyone to print, for example an empty person list;
                // then this blank document, without the template, is what gets saved.
                Document document = new Document();
                ParagraphStyle namesStyle = new ParagraphStyle(document);
                namesStyle.Name = "namesStyle";
                namesStyle.CharacterFormat.FontSize = 12f;
                ParagraphStyle tickStyle = new ParagraphStyle(document);
                tickStyle.Name = "tickStyle";
                tickStyle.CharacterFormat.FontName = "Wingdings";
                tickStyle.CharacterFormat.FontSize = 12f;
                tickStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                // In ungrouped mode a single pseudo-group stands for everyone; its ID is never
                // used for filtering and only its Name (the caller's filter text) reaches the
                // <FILTER> placeholder.
                List<FieldServiceGroup> fieldServiceGroups = new List<FieldServiceGroup>() { new FieldServiceGroup() { ID = -100, Name = filterText } };
                if (separateByGroup)
                {
                    fieldServiceGroups = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                }
                // first decides whether to load the template or append a copy of it, and
                // sectionCount tracks which section holds the current group's tables; both only
                // change for groups that actually print.
                bool first = true;
                int sectionCount = 0;
                foreach (FieldServiceGroup group in fieldServiceGroups)
                {
                    List<Person> personsToPrint = new List<Person>();
                    if (separateByGroup)
                    {
                        // Grouped output is sorted by FullNameReverse, while the ungrouped branch
                        // keeps the caller's order; persons whose group ID matches none of the
                        // listed groups are never printed.
                        personsToPrint = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        personsToPrint = persons;
                    }

                    // Skipping empty groups means no empty template copy is added and sectionCount
                    // stays aligned with the sections actually present.
                    if (personsToPrint.Count == 0)
                        continue;

                    if (first)
                    {
                        // The template replaces the blank document, so the custom styles have to
                        // be registered on this new instance before ApplyStyle can refer to them
                        // by name.
                        document = new Document();
                        document.LoadFromFile(templateFilePath);
                        first = false;
                        document.Styles.Add(tickStyle);
                        document.Styles.Add(namesStyle);
                    }
                    else
                    {
                        // The code relies on each appended template copy becoming the next
                        // section, so incrementing sectionCount points the table lookups below at
                        // the copy just added.
                        document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        sectionCount++;
                    }
                    // Replace runs over the whole document, but earlier sections no longer contain
                    // placeholders, so in effect only the newly appended copy is filled; this is
                    // what gives every section its own group name in <FILTER>. The two boolean
                    // arguments request case-sensitive, whole-word matches.
                    document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.ApprovedCLMAssignmentsByPerson, true, true);
                    document.Replace("<FILTER>", group.Name, true, true);
                    document.Replace("<TREASURES_FROM_GODS_WORD>", JWSchedulerDataObject.CongregationLanguageUI.TreasuresFromGodsWord, true, true);
                    document.Replace("<APPLY_YOURSELF_TO_THE_FIELD_MINISTRY>", JWSchedulerDataObject.CongregationLanguageUI.ApplyYourselfToTheFieldMinistry, true, true);
                    document.Replace("<LIVING_AS_CHRISTIANS>", JWSchedulerDataObject.CongregationLanguageUI.LivingAsChristians, true, true);
                    document.Replace("<CHAIRMAN>", JWSchedulerDataObject.CongregationLanguageUI.Chairman, true, true);
                    document.Replace("<AUX_CLASSROOM_COUNSELOR>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryClassroomCounselor, true, true);
                    document.Replace("<PRAYERS>", JWSchedulerDataObject.CongregationLanguageUI.Prayers, true, true);
                    document.Replace("<TREASURES_TALK>", JWSchedulerDataObject.CongregationLanguageUI.TreasuresFromGodsWordShort, true, true);
                    document.Replace("<DIGGING_FOR_SPIRITUAL_GEMS>", JWSchedulerDataObject.CongregationLanguageUI.DiggingForSpiritualGemsShort, true, true);
                    document.Replace("<BIBLE_READING>", JWSchedulerDataObject.CongregationLanguageUI.BibleReading, true, true);
                    document.Replace("<INITIAL_CALL>", JWSchedulerDataObject.CongregationLanguageUI.StartingAConversation, true, true);
                    document.Replace("<RETURN_VISIT>", JWSchedulerDataObject.CongregationLanguageUI.FollowingUp, true, true);
                    document.Replace("<BIBLE_STUDY>", JWSchedulerDataObject.CongregationLanguageUI.MakingDisciples, true, true);
                    document.Replace("<EXPLAINING>", JWSchedulerDataObject.CongregationLanguageUI.ExplainingYourBeliefs, true, true);
                    document.Replace("<TALK>", JWSchedulerDataObject.CongregationLanguageUI.Talk, true, true);
                    document.Replace("<ASSISTANT>", JWSchedulerDataObject.CongregationLanguageUI.AssistantCLM, true, true);
                    document.Replace("<MAIN_HALL>", JWSchedulerDataObject.CongregationLanguageUI.MainHall, true, true);
                    document.Replace("<AUXILIARY_HALL>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryClassroom, true, true);
                    document.Replace("<LIVING_PARTS>", JWSchedulerDataObject.CongregationLanguageUI.LivingParts, true, true);
                    document.Replace("<CBS_CONDUCTOR>", JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation, true, true);
                    // The reader column label is the Bible study abbreviation and the reader word
                    // joined by a space.
                    document.Replace("<CBS_READER>", JWSchedulerDataObject.CongregationLanguageUI.CongregationBibleStudyAbbreviation + " " + JWSchedulerDataObject.CongregationLanguageUI.Reader, true, true);
                    document.Replace("<TOTALS>", JWSchedulerDataObject.CongregationLanguageUI.Totals, true, true);
                    // The print stamp uses the current local time in the user's configured date
                    // format.
                    document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                    Table table;
                    // c is the row index within the first table and also tells the first person
                    // (reusing the template's prepared row) apart from later persons (who get new
                    // rows).
                    int c = 0;
                    foreach (Person person in personsToPrint)
                    {
                        JWSchedulerDataObject.WaitingProgressPercent += percentsForOne;
                        // Tables[0] of the current section is the person table; Tables[1] holds
                        // the totals.
                        table = document.Sections[sectionCount].Tables[0] as Table;

                        if (c == 0)
                        {
                            // The first person's name goes into the template's existing paragraph,
                            // so it keeps the template's formatting instead of namesStyle.
                            table.Rows[c].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);
                            if (person.UseForChairman)
                            {
                                // Each flag column gets the tick style (Wingdings, centered) and a
                                // single marker character; an unset flag leaves the cell as the
                                // template had it.
                                table.Rows[c].Cells[1].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[1].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForAuxiliaryCounselor)
                            {
                                table.Rows[c].Cells[2].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[2].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForPrayers)
                            {
                                table.Rows[c].Cells[3].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[3].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForTreasuresTalk)
                            {
                                table.Rows[c].Cells[4].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[4].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForTreasuresGems)
                            {
                                table.Rows[c].Cells[5].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[5].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForTreasuresBR)
                            {
                                table.Rows[c].Cells[6].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[6].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyIC)
                            {
                                table.Rows[c].Cells[7].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[7].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyRV)
                            {
                                table.Rows[c].Cells[8].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[8].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyBS)
                            {
                                table.Rows[c].Cells[9].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[9].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyExplaining)
                            {
                                table.Rows[c].Cells[10].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[10].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyStudentTalk)
                            {
                                table.Rows[c].Cells[11].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[11].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyAssistant)
                            {
                                table.Rows[c].Cells[12].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[12].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            // AllowedHall 0 marks both hall columns, 1 marks only cell 13 and 2
                            // marks only cell 14; any other value marks neither. For example, a
                            // person with AllowedHall 2 gets a marker in cell 14 alone.
                            if (person.AllowedHall == 0 || person.AllowedHall == 1)
                            {
                                table.Rows[c].Cells[13].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[13].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.AllowedHall == 0 || person.AllowedHall == 2)
                            {
                                table.Rows[c].Cells[14].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[14].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForLivingParts)
                            {
                                table.Rows[c].Cells[15].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[15].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForCBS)
                            {
                                table.Rows[c].Cells[16].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[16].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForCBSReader)
                            {
                                table.Rows[c].Cells[17].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                table.Rows[c].Cells[17].Paragraphs[0].AppendText('ü'.ToString());
                            }
                        }
                        else
                        {
                            // AddRow(true) appends a row copying the format of the previous one,
                            // so the new row's index equals c; for the second person c is 1.
                            table.AddRow(true);
                            // New rows get a fresh paragraph per marked cell styled with
                            // namesStyle or tickStyle, because these rows do not carry the
                            // template's prepared paragraphs the first row uses.
                            Paragraph paragraphName = table.Rows[c].Cells[0].AddParagraph();
                            paragraphName.ApplyStyle(namesStyle.Name);
                            paragraphName.Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                            if (person.UseForChairman)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[1].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForAuxiliaryCounselor)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[2].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForPrayers)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[3].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForTreasuresTalk)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[4].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForTreasuresGems)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[5].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForTreasuresBR)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[6].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyIC)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[7].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyRV)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[8].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyBS)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[9].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyExplaining)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[10].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyStudentTalk)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[11].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForApplyAssistant)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[12].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.AllowedHall == 0 || person.AllowedHall == 1)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[13].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.AllowedHall == 0 || person.AllowedHall == 2)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[14].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForLivingParts)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[15].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForCBS)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[16].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }

                            if (person.UseForCBSReader)
                            {
                                Paragraph paragraph = table.Rows[c].Cells[17].AddParagraph();
                                paragraph.ApplyStyle(tickStyle.Name);
                                paragraph.AppendText('ü'.ToString());
                            }
                        }
                        // c advances for every printed person, keeping it equal to the index of
                        // the next row to fill.
                        c++;
                    }

                    // The totals are appended to the existing paragraphs of the totals row, one
                    // count per flag column, so each column lines up with the person table above
                    // it.
                    table = document.Sections[sectionCount].Tables[1] as Table;
                    // Each count covers only this group's persons; for example, three people with
                    // UseForChairman set put "3" in cell 1.
                    table.Rows[0].Cells[1].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForChairman).Count().ToString());
                    table.Rows[0].Cells[2].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForAuxiliaryCounselor).Count().ToString());
                    table.Rows[0].Cells[3].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForPrayers).Count().ToString());
                    table.Rows[0].Cells[4].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForTreasuresTalk).Count().ToString());
                    table.Rows[0].Cells[5].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForTreasuresGems).Count().ToString());
                    table.Rows[0].Cells[6].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForTreasuresBR).Count().ToString());
                    table.Rows[0].Cells[7].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForApplyIC).Count().ToString());
                    table.Rows[0].Cells[8].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForApplyRV).Count().ToString());
                    table.Rows[0].Cells[9].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForApplyBS).Count().ToString());
                    table.Rows[0].Cells[10].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForApplyExplaining).Count().ToString());
                    table.Rows[0].Cells[11].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForApplyStudentTalk).Count().ToString());
                    table.Rows[0].Cells[12].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForApplyAssistant).Count().ToString());
                    // In C# && binds tighter than ||, so this counts persons matching x.CLMStudent
                    // && AllowedHall == 0, plus every person with AllowedHall == 1.
                    table.Rows[0].Cells[13].Paragraphs[0].AppendText(personsToPrint.Where(x => (x.CLMStudent && x.AllowedHall == 0 || x.AllowedHall == 1)).Count().ToString());
                    table.Rows[0].Cells[14].Paragraphs[0].AppendText(personsToPrint.Where(x => ((x.CLMStudent) && x.AllowedHall == 0 || x.AllowedHall == 2)).Count().ToString());
                    table.Rows[0].Cells[15].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForLivingParts).Count().ToString());
                    table.Rows[0].Cells[16].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForCBS).Count().ToString());
                    table.Rows[0].Cells[17].Paragraphs[0].AppendText(personsToPrint.Where(x => x.UseForCBSReader).Count().ToString());
                    // <COUNT> is replaced after the loop so the number reflects only this group's
                    // persons flagged as CLMStudent, followed by a space and the localized label.
                    document.Replace("<COUNT>", personsToPrint.Where(x => x.CLMStudent).Count().ToString() + " " + JWSchedulerDataObject.CongregationLanguageUI.CLMStudent, true, true);
                }

                // A fileFormat other than these four writes no file, yet the method still returns
                // true.
                if (fileFormat == ReportFileFormats.Word)
                {
                    document.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // SaveToImages renders the pages as bitmaps; these are passed to
                    // HelperMethods.CombinePageImages, and the image it returns is written as PNG.
                    HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                }
                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from template loading, table access or saving ends up here; the
                // caller only sees false, and the handler receives the program UI from the data
                // object.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
