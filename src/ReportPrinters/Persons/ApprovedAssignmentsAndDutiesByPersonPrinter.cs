/*
 * Builds a per-person approvals report from a Word template and saves it as Word, PDF, XPS or a
 * PNG image. SaveSchedule loads the template once. When output is split by field service group, it
 * appends one more copy of the template for each further group that has people. For each copy it
 * fills the text placeholders from the shared JWSchedulerDataObject, then writes one row per
 * person into the first table of that copy's section, with a mark in each column whose approval
 * flag is set. Progress goes to the shared object's WaitingProgressPercent, and any exception
 * makes the method return false.
 */
using Spire.Doc;
using Spire.Doc.Documents;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System.Collections.Generic;
using System.Linq;
using JW_Scheduler.Helpers;
using System;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Holds only the shared data object. Each call to SaveSchedule builds its document from
    /// scratch, so one instance can print several reports one after another.
    /// </summary>
    class ApprovedAssignmentsAndDutiesByPersonPrinter
    {
        /// <summary>
        /// The shared application state read for names, captions, duty names, the date format and
        /// the list of field service groups; WaitingProgressPercent is also written back to it
        /// while rows are produced.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        public ApprovedAssignmentsAndDutiesByPersonPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// Returns true when the document was built and the save step ran, and false when any
        /// exception was caught and passed to the printing exception handler. The template's first
        /// table must have at least 23 cells per row: cell 0 holds the name and cells 1 to 22 hold
        /// the flag marks.
        /// </summary>
        public bool SaveSchedule(List<Person> persons, string filterText, bool separateByGroup, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                // Progress restarts from zero on every call because the percent is accumulated
                // across all persons written, not assigned per row.
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each person written adds this share of the total, for example 4 persons give
                // 25.0 per row. When separating by group, people whose group ID is not in the
                // group list are never written, so the total can stay below 100.
                double perStep100 = 100.0 / persons.Count();

                //create a virgin Word document
                Document doc = new Document();

                //create a new paragraph Style
                ParagraphStyle style = new ParagraphStyle(doc);
                // The style name is the key used later by ApplyStyle, so it must match the name
                // under which the style is registered in the loaded document.
                style.Name = "tickStyle";
                // tickStyle is the same object as style, not a copy; every setting below changes
                // the one style that is later added to the template document.
                ParagraphStyle tickStyle = style;
                // The mark character written into flagged cells only gets its intended look
                // through this font, so cells that show a mark must carry this style.
                tickStyle.CharacterFormat.FontName = "Wingdings";
                tickStyle.CharacterFormat.FontSize = 12;
                tickStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;

                // Each entry in this list produces one copy of the template and one heading value
                // for the <FILTER> placeholder.
                List<FieldServiceGroup> groupList = new List<FieldServiceGroup>();

                // When not separating, this single placeholder group carries the caller's filter
                // text into <FILTER>; its ID is never compared because the whole persons list is
                // used unchanged.
                groupList.Add(new FieldServiceGroup() { ID = -100, Name = filterText }); //if not organized by group, add a dummy field service group item.
                // The list is replaced rather than added to, so the placeholder group above is
                // dropped whenever output is split by group.
                if (separateByGroup)
                    groupList = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;

                // firstGroup decides whether the template is loaded fresh or appended, and it
                // stays true past groups that are skipped as empty.
                bool firstGroup = true;
                // Index of the section that belongs to the template copy being filled. The code
                // relies on each appended copy adding exactly one section, so the count of
                // appended copies equals that section's index.
                int pageNumber = 0;
                foreach (var group in groupList)
                {
                    List<Person> processList = new List<Person>();

                    // Grouped output is sorted by FullNameReverse, while ungrouped output keeps
                    // the order of the list the caller passed in.
                    if (separateByGroup)
                        processList = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    else
                        processList = persons;

                    // Groups with nobody are skipped before any template copy is added, so they
                    // produce no empty page and do not advance pageNumber. If every group is
                    // empty, the blank document created at the start is what gets saved.
                    if (processList.Count == 0)
                        continue;

                    if (firstGroup)
                    {
                        // The document created at the start is thrown away here. The style, though
                        // created against that document, is added to this fresh one below.
                        doc = new Document();
                        // The first non-empty group uses the template as the base document, so its
                        // table sits in section 0.
                        doc.LoadFromFile(templateFilePath); //load template file
                        firstGroup = false;

                        // Registering the style after loading puts it in the document that is
                        // actually saved, so later ApplyStyle calls by name can find it.
                        doc.Styles.Add(tickStyle); //add paragraph style tag
                    }
                    else
                    {
                        // Later groups append another full copy of the template, giving a fresh
                        // table and a fresh set of placeholders for this group.
                        doc.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        pageNumber += 1;
                    }

                    // Replace runs over the whole document. Copies filled in earlier passes no
                    // longer contain these tokens, so in practice only the newly added copy is
                    // changed, and each copy keeps its own <FILTER> value.
                    doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.ApprovedAssignmentsAndDutiesByPerson, true, true);
                    // This is the group's name when separating, or the caller's filter text
                    // otherwise.
                    doc.Replace("<FILTER>", group.Name, true, true);
                    doc.Replace("<WEEKEND_DUTIES>", JWSchedulerDataObject.CongregationLanguageUI.WeekendMeeting, true, true);
                    doc.Replace("<DUTIES>", JWSchedulerDataObject.CongregationLanguageUI.Duties, true, true);
                    doc.Replace("<FIELD_SERVICE>", JWSchedulerDataObject.CongregationLanguageUI.FieldService, true, true);
                    doc.Replace("<OTHER>", JWSchedulerDataObject.CongregationLanguageUI.Other, true, true);
                    doc.Replace("<LOCAL_PUBLIC_SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.LocalPublicSpeaker, true, true);
                    doc.Replace("<AWAY_PUBLIC_SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.AwayPublicSpeaker, true, true);
                    doc.Replace("<CHAIRMAN>", JWSchedulerDataObject.CongregationLanguageUI.Chairman, true, true);
                    doc.Replace("<WATCHTOWER_READER>", JWSchedulerDataObject.CongregationLanguageUI.WatchtowerReader, true, true);
                    // Custom talk and duty captions come from CongregationSchedule instead of the
                    // language strings, so they show whatever names the congregation configured.
                    doc.Replace("<WEEKEND_CUSTOM1>", JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal1, true, true);
                    doc.Replace("<WEEKEND_CUSTOM2>", JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal2, true, true);
                    doc.Replace("<HOSPITALITY>", JWSchedulerDataObject.CongregationLanguageUI.Hospitality, true, true);
                    doc.Replace("<DUTY1>", JWSchedulerDataObject.CongregationSchedule.Duty1Name, true, true);
                    doc.Replace("<DUTY2>", JWSchedulerDataObject.CongregationSchedule.Duty2Name, true, true);
                    doc.Replace("<DUTY3>", JWSchedulerDataObject.CongregationSchedule.Duty3Name, true, true);
                    doc.Replace("<DUTY4>", JWSchedulerDataObject.CongregationSchedule.Duty4Name, true, true);
                    doc.Replace("<DUTY5>", JWSchedulerDataObject.CongregationSchedule.Duty5Name, true, true);
                    doc.Replace("<DUTY6>", JWSchedulerDataObject.CongregationSchedule.Duty6Name, true, true);
                    doc.Replace("<DUTY7>", JWSchedulerDataObject.CongregationSchedule.Duty7Name, true, true);
                    doc.Replace("<DUTY8>", JWSchedulerDataObject.CongregationSchedule.Duty8Name, true, true);
                    doc.Replace("<DUTY9>", JWSchedulerDataObject.CongregationSchedule.Duty9Name, true, true);
                    doc.Replace("<MAINTENANCE>", JWSchedulerDataObject.CongregationLanguageUI.Maintenance, true, true);
                    doc.Replace("<PUBLIC_WITNESSING>", JWSchedulerDataObject.CongregationLanguageUI.PublicWitnessing, true, true);
                    doc.Replace("<KEY_PERSON>", JWSchedulerDataObject.CongregationLanguageUI.KeyPerson, true, true);
                    doc.Replace("<CONDUCT_FIELD_SERVICE_MEETINGS>", JWSchedulerDataObject.CongregationLanguageUI.ConductFieldServiceMeetings, true, true);
                    doc.Replace("<FIELD_SERVICE_PRAYERS>", JWSchedulerDataObject.CongregationLanguageUI.FieldServicePrayers, true, true);
                    doc.Replace("<CUSTOM_FIELD_SERVICE>", JWSchedulerDataObject.CongregationSchedule.CustomFSAssignmentName, true, true);
                    // The printed stamp is the current local time formatted with the user's date
                    // format setting, so each copy in one run shows the same text unless the clock
                    // passes a boundary between groups.
                    doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    // Row numbering restarts for each group because each group writes into the
                    // table of its own template copy.
                    int rowCounter = 0;
                    foreach (Person person in processList)
                    {
                        // Progress is advanced before the row is written, so it already counts the
                        // current person.
                        JWSchedulerDataObject.WaitingProgressPercent += perStep100;

                        // This looks up the first table of the current copy's section on every
                        // person. It depends on pageNumber matching the section of the copy filled
                        // above.
                        Table t = doc.Sections[pageNumber].Tables[0] as Table;

                        Paragraph add;

                        // The first row already exists in the template, so it is filled in place.
                        // Later rows must be created before they can be written.
                        if (rowCounter == 0)
                        {
                            // The name goes into the template row's existing paragraph, which
                            // keeps whatever formatting the template gave that cell.
                            t.Rows[rowCounter].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                            // Cells 1 to 22 follow a fixed order: local and away talks, chairman,
                            // reader, two custom local talks, hospitality, duties 1 to 9,
                            // maintenance, public witnessing, key person, conducting groups,
                            // prayers and the custom field service assignment. The template's
                            // columns and the placeholder captions must use the same order.
                            if (person.UseForPublicTalksLocal)
                            {
                                // The style is applied before the text is appended so the appended
                                // character takes the font of tickStyle.
                                t.Rows[rowCounter].Cells[1].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[1].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForPublicTalksAway)
                            {
                                t.Rows[rowCounter].Cells[2].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[2].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForWeekendChairman)
                            {
                                t.Rows[rowCounter].Cells[3].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[3].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForWatchtowerReader)
                            {
                                t.Rows[rowCounter].Cells[4].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[4].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForCustomPublicTalksLocal1)
                            {
                                t.Rows[rowCounter].Cells[5].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[5].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForCustomPublicTalksLocal2)
                            {
                                t.Rows[rowCounter].Cells[6].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[6].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForHospitality)
                            {
                                t.Rows[rowCounter].Cells[7].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[7].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            // Duty flags 1 to 9 map to cells 8 to 16 in order, for example duty 4
                            // is cell 11.
                            if (person.UseForDuty1)
                            {
                                t.Rows[rowCounter].Cells[8].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[8].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty2)
                            {
                                t.Rows[rowCounter].Cells[9].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[9].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty3)
                            {
                                t.Rows[rowCounter].Cells[10].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[10].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty4)
                            {
                                t.Rows[rowCounter].Cells[11].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[11].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty5)
                            {
                                t.Rows[rowCounter].Cells[12].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[12].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty6)
                            {
                                t.Rows[rowCounter].Cells[13].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[13].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty7)
                            {
                                t.Rows[rowCounter].Cells[14].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[14].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty8)
                            {
                                t.Rows[rowCounter].Cells[15].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[15].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty9)
                            {
                                t.Rows[rowCounter].Cells[16].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[16].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForMaintenance)
                            {
                                t.Rows[rowCounter].Cells[17].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[17].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForPublicWitnessing)
                            {
                                t.Rows[rowCounter].Cells[18].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[18].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForPublicWitnessingKeyPerson)
                            {
                                t.Rows[rowCounter].Cells[19].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[19].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForConductFSGroups)
                            {
                                t.Rows[rowCounter].Cells[20].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[20].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (person.UseForFSPrayers)
                            {
                                t.Rows[rowCounter].Cells[21].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[21].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            // Cell 22 is the last one used, so a template row with fewer than 23
                            // cells fails here and the whole call returns false.
                            if (person.UseForCustomFS)
                            {
                                t.Rows[rowCounter].Cells[22].Paragraphs[0].ApplyStyle(tickStyle.Name);
                                t.Rows[rowCounter].Cells[22].Paragraphs[0].AppendText('ü'.ToString());
                            }
                        }
                        else
                        {
                            // Passing true copies the formatting of the last row into the new one.
                            // The code relies on the template table starting with exactly one row,
                            // so the new row's index equals rowCounter, for example the third
                            // person goes to row 2.
                            t.AddRow(true);

                            // A newly added row's cells are written through new paragraphs rather
                            // than Paragraphs[0], unlike the first row above.
                            add = t.Rows[rowCounter].Cells[0].AddParagraph();
                            add.Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                            // Same column order and style handling as the first-row branch, using
                            // a new paragraph per marked cell; cells without a flag are left as
                            // the added row created them.
                            if (person.UseForPublicTalksLocal)
                            {
                                add = t.Rows[rowCounter].Cells[1].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForPublicTalksAway)
                            {
                                add = t.Rows[rowCounter].Cells[2].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForWeekendChairman)
                            {
                                add = t.Rows[rowCounter].Cells[3].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForWatchtowerReader)
                            {
                                add = t.Rows[rowCounter].Cells[4].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForCustomPublicTalksLocal1)
                            {
                                add = t.Rows[rowCounter].Cells[5].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForCustomPublicTalksLocal2)
                            {
                                add = t.Rows[rowCounter].Cells[6].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForHospitality)
                            {
                                add = t.Rows[rowCounter].Cells[7].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty1)
                            {
                                add = t.Rows[rowCounter].Cells[8].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty2)
                            {
                                add = t.Rows[rowCounter].Cells[9].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty3)
                            {
                                add = t.Rows[rowCounter].Cells[10].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty4)
                            {
                                add = t.Rows[rowCounter].Cells[11].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty5)
                            {
                                add = t.Rows[rowCounter].Cells[12].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty6)
                            {
                                add = t.Rows[rowCounter].Cells[13].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty7)
                            {
                                add = t.Rows[rowCounter].Cells[14].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty8)
                            {
                                add = t.Rows[rowCounter].Cells[15].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForDuty9)
                            {
                                add = t.Rows[rowCounter].Cells[16].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForMaintenance)
                            {
                                add = t.Rows[rowCounter].Cells[17].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForPublicWitnessing)
                            {
                                add = t.Rows[rowCounter].Cells[18].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForPublicWitnessingKeyPerson)
                            {
                                add = t.Rows[rowCounter].Cells[19].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForConductFSGroups)
                            {
                                add = t.Rows[rowCounter].Cells[20].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForFSPrayers)
                            {
                                add = t.Rows[rowCounter].Cells[21].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }

                            if (person.UseForCustomFS)
                            {
                                add = t.Rows[rowCounter].Cells[22].AddParagraph();
                                add.ApplyStyle(tickStyle.Name);
                                add.AppendText('ü'.ToString());
                            }
                        }
                        // Counting happens after both branches, so only the first person of each
                        // group takes the in-place path.
                        rowCounter += 1;
                    }
                }

                // The whole multi-group document is saved once, after all groups are written. For
                // Image, every page is rendered to a bitmap and the helper joins them into one
                // picture saved as PNG. A format matching none of these branches saves nothing and
                // still returns true.
                if (fileFormat == ReportFileFormats.Word)
                    doc.SaveToFile(outputFile, FileFormat.Docx);
                else if (fileFormat == ReportFileFormats.PDF)
                    doc.SaveToFile(outputFile, FileFormat.PDF);
                else if (fileFormat == ReportFileFormats.XPS)
                    doc.SaveToFile(outputFile, FileFormat.XPS);
                else if (fileFormat == ReportFileFormats.Image)
                    HelperMethods.CombinePageImages(doc.SaveToImages(ImageType.Bitmap)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);

                // Close runs only on the success path; an exception jumps to the catch block
                // without reaching it.
                doc.Close();

                // True means every step ran without throwing, not that a file was written for
                // every format value.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing template file, a table with too few cells or a
                // save error, ends up here, and the caller only sees the false result.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
