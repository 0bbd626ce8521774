/*
 * Fills a Word template with one month's field service report data and writes it out as Word, PDF,
 * XPS or PNG. SaveSchedule loads the template, replaces its header placeholders, then writes one
 * table row per person from the matching report found in PublisherReportsList. People are either
 * treated as one list or split by field service group. Split groups are appended as extra template
 * sections of one document, or are each saved as a separate file named after the group's overseer.
 * The private helpers turn a person's privilege, activity and pioneer status into the short labels
 * and colours shown in the rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    /// <summary>
    /// Builds the summary document from the shared data object, which supplies the people, reports,
    /// groups, localized labels and settings, and which also carries the progress value for the UI.
    /// </summary>
    internal class PublishersFieldServiceSummaryPrinter
    {
        /// <summary>
        /// Shared application state. SaveSchedule both reads it and writes WaitingProgressPercent
        /// on it.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public PublishersFieldServiceSummaryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns whether the whole run completed, plus one "congregationID-overseerPersonID" key
        /// for each group that has an overseer. Any exception is passed to HandlePrintingException
        /// and returns false together with the keys gathered up to that point. When
        /// sendIndividually is set, the outputFile argument is replaced for each group, so the
        /// caller's value is only used for the combined file.
        /// </summary>
        public (bool successful, List<string> groupIDsWithOverseersList) SaveSchedule(
            Month month,
            List<Person> persons,
            string filterText,
            bool separateByGroup,
            bool sendIndividually,
            NameFormats nameFormat,
            string templateFilePath,
            string outputFile,
            ReportFileFormats fileFormat)
        {
            // Keys are added for every group with an overseer, even when that group has no people
            // to print.
            List<string> groupIDsWithOverseersList = new List<string>();

            try
            {
                string dateText = month.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each written row adds one step. For example, 40 people give 2.5 per row, so the
                // progress reaches 100 once all 40 rows are written.
                double step = 100.0 / persons.Count();

                Document doc = new Document();
                // These first style objects are replaced as soon as the template is loaded. They
                // exist so that the variables are assigned before the loop.
                Spire.Doc.Documents.ParagraphStyle textStyle = new Spire.Doc.Documents.ParagraphStyle(doc) { Name = "textStyle" };
                Spire.Doc.Documents.ParagraphStyle tickStyle = new Spire.Doc.Documents.ParagraphStyle(doc) { Name = "tickStyle" };

                // Without grouping there is a single pseudo-group. Its Name is the filter text, so
                // the <FILTER> placeholder shows the filter text.
                List<FieldServiceGroup> groupsToUse = new List<FieldServiceGroup>() { new FieldServiceGroup() { ID = -100, Name = filterText } };
                if (separateByGroup)
                {
                    groupsToUse = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                }

                bool firstRun = true;
                // Index of the document section that belongs to the current group. It is used
                // below to find that section's table.
                int sectionCounter = 0;

                foreach (FieldServiceGroup group in groupsToUse)
                {
                    List<Person> filteredPersons = new List<Person>();
                    Person overseer = null;
                    if (separateByGroup)
                    {
                        // The overseer is looked up in the full PersonsListHere, not in the
                        // persons argument, so a group can have an overseer who is not being
                        // printed.
                        overseer = JWSchedulerDataObject.PersonsListHere
                            .FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                        if (overseer != null) groupIDsWithOverseersList.Add($"{JWSchedulerDataObject.Congregation.ID}-{overseer.PersonID}");

                        // Only the grouped path sorts, by FullNameReverse. The ungrouped path
                        // keeps the caller's order.
                        filteredPersons = persons
                            .Where(x => x.FieldServiceGroupID == group.ID)
                            .OrderBy(x => x.FullNameReverse)
                            .ToList();
                    }
                    else
                    {
                        filteredPersons = persons;
                    }

                    // Empty groups get no section and no file, and their sectionCounter does not
                    // advance.
                    if (filteredPersons.Count == 0) continue;

                    // A fresh load replaces everything in doc. That happens for the first group,
                    // and for every group when files go out separately, because each earlier file
                    // was already saved and closed.
                    if (firstRun || sendIndividually)
                    {
                        doc.LoadFromFile(templateFilePath);

                        // The styles are built again and added after every load so that the style
                        // names used by ApplyStyle exist in the document that was just loaded.
                        textStyle = new Spire.Doc.Documents.ParagraphStyle(doc) { Name = "textStyle" };
                        textStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                        doc.Styles.Add(textStyle);

                        tickStyle = new Spire.Doc.Documents.ParagraphStyle(doc) { Name = "tickStyle" };
                        tickStyle.CharacterFormat.FontName = "Wingdings";
                        tickStyle.CharacterFormat.FontSize = 14;
                        tickStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                        doc.Styles.Add(tickStyle);

                        sectionCounter = 0;
                        firstRun = false;
                    }
                    else if (sectionCounter != 0)
                    {
                        // In combined mode every later group appends another copy of the template,
                        // and that copy becomes the section at index sectionCounter.
                        doc.InsertTextFromFile(templateFilePath, Spire.Doc.FileFormat.Docx);
                    }

                    // Header replacements
                    doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublishersFieldServiceSummary, true, true);
                    // Replace works on the whole document, but placeholders in earlier sections
                    // were already replaced, so only the newly added copy of the template is
                    // changed.
                    doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    doc.Replace("<DATE>", dateText, true, true);
                    doc.Replace("<FILTER>", group.Name, true, true);
                    doc.Replace("<SHARED_IN_MINISTRY>", JWSchedulerDataObject.CongregationLanguageUI.SharedInMinistry, true, true);
                    doc.Replace("<BIBLE_STUDIES>", JWSchedulerDataObject.CongregationLanguageUI.BibleStudies, true, true);
                    doc.Replace("<AUXILIARY_PIONEER>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneer, true, true);
                    doc.Replace("<HOURS>", JWSchedulerDataObject.CongregationLanguageUI.Hours, true, true);
                    doc.Replace("<CREDIT>", JWSchedulerDataObject.CongregationLanguageUI.Credit, true, true);
                    doc.Replace("<REMARKS>", JWSchedulerDataObject.CongregationLanguageUI.Remarks, true, true);
                    // The print timestamp uses the date format from the user's settings.
                    doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    // The data grid is the second table (index 1) of the current section. Its row
                    // 1 must already exist, because the first person is written into it.
                    var table = doc.Sections[sectionCounter].Tables[1] as Table;

                    // Starts at 1 so that it matches the table row index. Each later person adds a
                    // new row, so that person's index equals the row count before the AddRow call.
                    int rowsCounter = 1;
                    foreach (Person person in filteredPersons)
                    {
                        // Progress is counted per written person, across all groups.
                        JWSchedulerDataObject.WaitingProgressPercent += step;

                        bool sharedInMinistry = false;
                        bool ap = false;
                        float? hours = null;
                        int bibleStudies = 0;
                        int credit = 0;
                        string remarks = "";

                        // Only the first report whose person and calendar day match the month's
                        // Date is used. With no report, the row shows the default empty values.
                        var report = JWSchedulerDataObject.PublisherReportsList.FirstOrDefault(x => x.PersonID == person.PersonID && x.Date.Date == month.Date.Date);
                        if (report != null)
                        {
                            sharedInMinistry = report.SharedInMinistry;
                            ap = report.AP;
                            // Zero or negative hours stay null, so the hours cell is left empty.
                            if (report.Hours > 0)
                                hours = report.Hours;
                            bibleStudies = report.BibleStudies ?? 0;
                            // Credit and remarks start from 0 and "", so the row holds exactly
                            // this one report's values.
                            credit += report.Credit ?? 0;
                            remarks += report.Remarks.Trim();
                        }

                        string nameText = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                        string privilegeText = GetPrivilegeString(person);
                        string activeText = GetActiveString(person);
                        string pioneerText = GetPioneerString(person, month.Date);

                        // The first person reuses the template row's existing paragraphs. Later
                        // people get a new row and new paragraphs.
                        if (rowsCounter == 1) // fill first row
                        {
                            // Setting Text keeps the template paragraph's own formatting. Here,
                            // unlike in added rows, textStyle is not applied to the name and
                            // privilege cells.
                            table.Rows[rowsCounter].Cells[0].Paragraphs[0].Text = nameText;
                            var paragraph = table.Rows[rowsCounter].Cells[1].Paragraphs[0];
                            paragraph.AppendText(privilegeText).CharacterFormat.TextColor = GetPrivilegeColor(person);

                            paragraph = table.Rows[rowsCounter].Cells[2].Paragraphs[0];
                            paragraph.ApplyStyle(textStyle.Name);
                            paragraph.AppendText(activeText).CharacterFormat.TextColor = GetActiveColor(person);

                            table.Rows[rowsCounter].Cells[3].Paragraphs[0].Text = pioneerText;

                            paragraph = table.Rows[rowsCounter].Cells[4].Paragraphs[0];
                            // One glyph is written for true and another for false. The tickStyle
                            // font decides how each glyph appears.
                            if (sharedInMinistry)
                            {
                                paragraph.AppendText('þ'.ToString());
                            }
                            else
                            {
                                paragraph.AppendText('¨'.ToString());
                            }
                            paragraph.ApplyStyle(tickStyle.Name);

                            // Bible studies, hours and credit leave their cells empty when the
                            // value is zero, instead of printing 0.
                            if (bibleStudies > 0)
                            {
                                paragraph = table.Rows[rowsCounter].Cells[5].Paragraphs[0];
                                paragraph.ApplyStyle(textStyle.Name);
                                paragraph.AppendText(bibleStudies.ToString());
                            }

                            paragraph = table.Rows[rowsCounter].Cells[6].Paragraphs[0];
                            if (ap)
                            {
                                paragraph.AppendText('þ'.ToString());
                            }
                            else
                            {
                                paragraph.AppendText('¨'.ToString());
                            }
                            paragraph.ApplyStyle(tickStyle.Name);

                            if (hours != null && hours > 0)
                            {
                                paragraph = table.Rows[rowsCounter].Cells[7].Paragraphs[0];
                                paragraph.ApplyStyle(textStyle.Name);
                                // The nullable float is printed with default float formatting, so
                                // 7.5 prints as "7.5" in a culture that uses a dot.
                                paragraph.AppendText(hours.ToString());
                            }

                            if (credit > 0)
                            {
                                paragraph = table.Rows[rowsCounter].Cells[8].Paragraphs[0];
                                paragraph.ApplyStyle(textStyle.Name);
                                paragraph.AppendText(credit.ToString());
                            }

                            paragraph = table.Rows[rowsCounter].Cells[9].Paragraphs[0];
                            paragraph.ApplyStyle(textStyle.Name);
                            paragraph.AppendText(remarks);
                        }
                        else // insert records
                        {
                            // Adds the row that rowsCounter now points at. Because its cells are
                            // new, every value goes into a newly added paragraph.
                            table.AddRow();

                            table.Rows[rowsCounter].Cells[0].AddParagraph().Text = nameText;

                            var paragraph = table.Rows[rowsCounter].Cells[1].AddParagraph();
                            paragraph.ApplyStyle(textStyle.Name);
                            paragraph.AppendText(privilegeText).CharacterFormat.TextColor = GetPrivilegeColor(person);

                            paragraph = table.Rows[rowsCounter].Cells[2].AddParagraph();
                            paragraph.ApplyStyle(textStyle.Name);
                            paragraph.AppendText(activeText).CharacterFormat.TextColor = GetActiveColor(person);

                            paragraph = table.Rows[rowsCounter].Cells[3].AddParagraph();
                            paragraph.ApplyStyle(textStyle.Name);
                            paragraph.AppendText(pioneerText);

                            paragraph = table.Rows[rowsCounter].Cells[4].AddParagraph();
                            // Here the tick style is applied before the glyph is appended. The
                            // first-row branch applies it afterwards, and either order styles the
                            // same paragraph.
                            paragraph.ApplyStyle(tickStyle.Name);
                            if (sharedInMinistry)
                            {
                                paragraph.AppendText('þ'.ToString());
                            }
                            else
                            {
                                paragraph.AppendText('¨'.ToString());
                            }

                            if (bibleStudies > 0)
                            {
                                paragraph = table.Rows[rowsCounter].Cells[5].AddParagraph();
                                paragraph.ApplyStyle(textStyle.Name);
                                paragraph.AppendText(bibleStudies.ToString());
                            }

                            paragraph = table.Rows[rowsCounter].Cells[6].AddParagraph();
                            paragraph.ApplyStyle(tickStyle.Name);
                            if (ap)
                            {
                                paragraph.AppendText('þ'.ToString());
                            }
                            else
                            {
                                paragraph.AppendText('¨'.ToString());
                            }

                            if (hours != null && hours > 0)
                            {
                                paragraph = table.Rows[rowsCounter].Cells[7].AddParagraph();
                                paragraph.ApplyStyle(textStyle.Name);
                                paragraph.AppendText(hours.ToString());
                            }

                            if (credit > 0)
                            {
                                paragraph = table.Rows[rowsCounter].Cells[8].AddParagraph();
                                paragraph.ApplyStyle(textStyle.Name);
                                paragraph.AppendText(credit.ToString());
                            }

                            paragraph = table.Rows[rowsCounter].Cells[9].AddParagraph();
                            paragraph.ApplyStyle(textStyle.Name);
                            paragraph.AppendText(remarks);
                        }

                        rowsCounter++;
                    }

                    // Inactive list
                    var inactivePersons = JWSchedulerDataObject.PersonsListHere
                        .Where(x => !x.Removed && (!separateByGroup || x.FieldServiceGroupID == group.ID) && !x.Active && x.Privilege != Privilege.No);

                    // Count() runs the query. Last() below runs it again on every iteration.
                    if (inactivePersons.Count() > 0)
                    {
                        string personListString = "";
                        foreach (Person person in inactivePersons)
                        {
                            // Entries have the form "DisplayName (LastPublisherRecordServiceYear)"
                            // and are separated by new lines, with nothing after the last entry.
                            personListString += $"{person.DisplayName} ({person.LastPublisherRecordServiceYear})";
                            if (person != inactivePersons.Last())
                                personListString += Environment.NewLine;
                        }

                        doc.Replace("<INACTIVE>", JWSchedulerDataObject.CongregationLanguageUI.Inactive, true, true);
                        doc.Replace("<INACTIVE_LIST>", personListString, true, true);
                    }
                    else
                    {
                        // With nobody inactive, both placeholders are cleared so that no
                        // placeholder text stays in the output.
                        doc.Replace("<INACTIVE>", "", true, true);
                        doc.Replace("<INACTIVE_LIST>", "", true, true);
                    }

                    if (sendIndividually)
                    {
                        // A group without an overseer is still filled in, but no file is written
                        // for it, because the file name needs the overseer's ID.
                        if (overseer != null)
                        {
                            // The file title joins the overseer ID, the month text, the group name
                            // and the report title. CleanFileName is applied before the
                            // attachments folder and the format's extension are added.
                            string fileTitle = HelperMethods.CleanFileName($"{overseer.ID}_{dateText}_{group.Name} {JWSchedulerDataObject.CongregationLanguageUI.PublishersFieldServiceSummary}");
                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + fileTitle + HelperMethods.GetAttachmentExtension(fileFormat);
                            // In Image mode only page 0 is rendered to PNG. Any later pages of a
                            // group are not saved.
                            if (fileFormat == ReportFileFormats.Word) doc.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                            else if (fileFormat == ReportFileFormats.PDF) doc.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                            else if (fileFormat == ReportFileFormats.XPS) doc.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                            else if (fileFormat == ReportFileFormats.Image) doc.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                        }
                        // Each group's document is closed whether or not it was saved. The next
                        // group loads the template again.
                        doc.Close();
                    }

                    // This counter only advances for groups that produced a section. In separate
                    // mode it is reset to 0 on the next load.
                    sectionCounter++;
                }

                // Combined mode saves the document once, with every group section in it.
                if (!sendIndividually)
                {
                    // Image output renders every page and joins the page images into one PNG.
                    if (fileFormat == ReportFileFormats.Word) doc.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                    else if (fileFormat == ReportFileFormats.PDF) doc.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                    else if (fileFormat == ReportFileFormats.XPS) doc.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                    else if (fileFormat == ReportFileFormats.Image) HelperMethods.CombinePageImages(doc.SaveToImages(Spire.Doc.Documents.ImageType.Metafile)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                    // In separate mode, the last group's Close has already run, so this block is
                    // skipped.
                    doc.Close();
                }

                // Reaching this point means every group was processed without an exception.
                return (true, groupIDsWithOverseersList);
            }
            catch (Exception ex)
            {
                // The handler receives the program UI object. After it returns, the caller gets
                // false together with the overseer keys gathered so far.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, groupIDsWithOverseersList);
            }
        }

        /// <summary>
        /// Privileges E, MS, PUB and UBP map to their localized abbreviations. Every other
        /// privilege gives an empty cell.
        /// </summary>
        private string GetPrivilegeString(Person person)
        {
            if (person.Privilege == Privilege.E)
                return JWSchedulerDataObject.CongregationLanguageUI.ElderAbbreviation;
            else if (person.Privilege == Privilege.MS)
                return JWSchedulerDataObject.CongregationLanguageUI.MinisterialServantAbbreviation;
            else if (person.Privilege == Privilege.PUB)
                return JWSchedulerDataObject.CongregationLanguageUI.PublisherAbbreviation;
            else if (person.Privilege == Privilege.UBP)
                return JWSchedulerDataObject.CongregationLanguageUI.UnbaptisedPublisherAbbreviation;

            return "";
        }

        /// <summary>
        /// Field missionary, special pioneer and auxiliary pioneer always show their abbreviation.
        /// Any other status gives an empty cell.
        /// </summary>
        private string GetPioneerString(Person person, DateTime date)
        {
            if (person.PioneerStatus == PioneerStatusTypes.FieldMissionary)
                return JWSchedulerDataObject.CongregationLanguageUI.FieldMissionaryAbbreviation;
            else if (person.PioneerStatus == PioneerStatusTypes.SpecialPioneer)
                return JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneerAbbreviation;
            else if (person.PioneerStatus == PioneerStatusTypes.RegularPioneer)
            {
                // A regular pioneer is only shown once the start date has been reached. With
                // DateOfRP on 15 March, a month Date of 1 March gives "", and 1 April gives the
                // abbreviation. A missing date counts as already started.
                if (person.DateOfRP == null || person.DateOfRP.Value.Date <= date.Date)
                    return JWSchedulerDataObject.CongregationLanguageUI.RegularPioneerAbbreviation;
            }
            else if (person.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer)
                return JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneerAbbreviation;

            return "";
        }

        /// <summary>
        /// The checks run in order: privilege No gives an empty label, inactive gives Inactive,
        /// active but not regular gives Irregular, and everything else gives Active.
        /// </summary>
        private string GetActiveString(Person person)
        {
            if (person.Privilege == Privilege.No)
                return "";
            if (!person.Active)
                return JWSchedulerDataObject.CongregationLanguageUI.Inactive;
            if (person.Active && !person.Regular)
                return JWSchedulerDataObject.CongregationLanguageUI.Irregular;

            return JWSchedulerDataObject.CongregationLanguageUI.Active;
        }

        /// <summary>
        /// E is blue, MS is deep sky blue and PUB is black. UBP, No and any other privilege fall
        /// through to gray.
        /// </summary>
        private Color GetPrivilegeColor(Person person)
        {
            if (person.Privilege == Privilege.E)
                return Color.Blue;
            else if (person.Privilege == Privilege.MS)
                return Color.DeepSkyBlue;
            else if (person.Privilege == Privilege.PUB)
                return Color.Black;

            return Color.Gray;
        }

        /// <summary>
        /// This does not check privilege No, but GetActiveString gives those people empty text, so
        /// the colour has nothing to show.
        /// </summary>
        private Color GetActiveColor(Person person)
        {
            // The colours follow GetActiveString's cases: red for inactive, dark orange for
            // irregular and dark green for active.
            if (!person.Active)
                return Color.Red;
            if (person.Active && !person.Regular)
                return Color.DarkOrange;

            return Color.DarkGreen;
        }
    }
}
