/*
 * Builds the last-visited report from a Word template with Spire.Doc. Each field service group
 * gets a table of names, last visit dates and spiritual notes, or the whole filtered list gets a
 * single table. Save walks the group list once: in individual mode each non-empty group gets a
 * freshly loaded template, and otherwise each later group appends another template copy to the
 * same document. It then fills that copy's placeholders and its second table. In individual mode
 * each group with an overseer is saved to its own attachment file; otherwise one combined file is
 * written after the loop. The returned list holds keys for group overseers and is returned even
 * when an exception stops the work.
 */
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Prints the last date visited report for persons list
    /// </summary>
    class LastVisitedPrinter
    {
        // default constructor
        public LastVisitedPrinter(Models.JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Shared program data that supplies persons, groups, congregation details, UI text and
        /// date format settings for the report.
        /// </summary>
        private readonly Models.JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Saves the last date visited report for persons list
        /// </summary>
        public (bool, List<string>) Save(List<Models.Person> persons, string filterText, bool separateByGroup, bool sendIndividually, bool shortDateFormat, Enums.NameFormats nameFormat, string templateFilePath, string outputFile, Enums.ReportFileFormats fileFormat)
        {
            // Filled only when separateByGroup is set, with one congregation-ID-dash-person-ID
            // entry per group that has an overseer. Entries are added before the group is checked
            // for members, so overseers of groups with no matching persons are listed too.
            var personWithPartList = new List<string>();

            try
            {
                var templateDocument = new Document();
                // This load gives the final combined save a document to write even if every group
                // turns out empty; in that case the template is saved with its placeholders
                // unreplaced. The first non-empty group reloads it anyway.
                templateDocument.LoadFromFile(templateFilePath);

                // Without grouping, a single pseudo-group carries filterText into the <FILTER>
                // placeholder; its ID is never matched against persons because the grouped branch
                // is skipped.
                var fieldServiceGroupList = new List<Models.FieldServiceGroup> { new Models.FieldServiceGroup { ID = -100, Name = filterText } };

                if (separateByGroup)
                {
                    // Grouping replaces the pseudo-group with every field service group, including
                    // the unassigned one.
                    fieldServiceGroupList = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                }

                var firstPage = true;
                var number = 0;

                foreach (var group in fieldServiceGroupList)
                {
                    var personsGroup = new List<Models.Person>();
                    Models.Person overseer = null;

                    // get the persons for this group and ordered by name
                    if (separateByGroup)
                    {
                        // The overseer is searched in PersonsListHere rather than the passed-in
                        // list, so a group can have an overseer who is filtered out of the report;
                        // only the first match is used.
                        overseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == Enums.GroupResponsibilities.Overseer);

                        if (overseer is not null)
                        {
                            // add the overseer to the list of persons who receive the report
                            personWithPartList.Add(JWSchedulerDataObject.Congregation.ID + "-" + overseer.PersonID);
                        }

                        // Only persons from the passed-in list whose group ID matches this group
                        // are printed.
                        personsGroup = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        // use all persons
                        personsGroup = persons;
                    }

                    // Empty groups add no section and do not advance number, so section indexes
                    // stay aligned with the groups actually printed.
                    if (personsGroup.Count == 0)
                    {
                        continue;
                    }

                    // order by last name and skip duplicates
                    var personList = new List<Models.Person>();

                    // Sorts by FullNameReverseComma and keeps the first entry for each PersonID,
                    // so a person passed in twice appears once.
                    foreach (var person in personsGroup.OrderBy(x => x.FullNameReverseComma))
                    {
                        if (!personList.Any(x => x.PersonID == person.PersonID))
                        {
                            personList.Add(person);
                        }
                    }

                    // Individual mode starts every group on a freshly loaded template, and
                    // combined mode does so only for its first printed group. number is reset to 0
                    // because the reloaded document has just its first section.
                    if (firstPage || sendIndividually)
                    {
                        templateDocument.LoadFromFile(templateFilePath);

                        number = 0;
                        firstPage = false;
                    }
                    else if (number > 0)
                    {
                        // In combined mode each later group appends another copy of the template,
                        // which the code expects to become section number.
                        templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                    }

                    // report name
                    templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.LastVisited, true, true);
                    // Replace changes every match in the document, but earlier sections already
                    // had their placeholders replaced, so only the newly added copy changes; this
                    // is why the copy is appended before these calls.
                    templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    // The printed line is PrintedBy, a space character, the program name, a space,
                    // then the current time in the configured date format.
                    templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedBy + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.ProgramName + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                    templateDocument.Replace("<FILTER>", group.Name, true, true);
                    templateDocument.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                    templateDocument.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                    templateDocument.Replace("<SPIRITUAL_NOTES>", JWSchedulerDataObject.CongregationLanguageUI.SpiritualNotes, true, true);

                    // The second table of this group's section is the data table: row 0 is the
                    // header and row 1 the placeholder row.
                    var tableBlock = templateDocument.Sections[number].Tables[1] as Table;

                    var placeholderRowIndex = 1;

                    foreach (var person in personList)
                    {
                        // Persons never visited get an empty date cell.
                        var lastVisited = person.DateLastVisited.HasValue ? person.DateLastVisited.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) : "";
                        
                        // The first person overwrites the template's placeholder row. Each later
                        // person gets an appended row with copied formatting, filled through new
                        // paragraphs. This keeps placeholderRowIndex equal to the new row's index
                        // as long as the placeholder row is the table's last row.
                        if (placeholderRowIndex == 1)
                        {
                            // name
                            tableBlock.Rows[placeholderRowIndex].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                            // last date visited
                            tableBlock.Rows[placeholderRowIndex].Cells[1].Paragraphs[0].Text = lastVisited;

                            // spiritual notes
                            tableBlock.Rows[placeholderRowIndex].Cells[2].Paragraphs[0].Text = person.NotesSpiritual;
                        }
                        else
                        {
                            tableBlock.AddRow(true);

                            // name
                            tableBlock.Rows[placeholderRowIndex].Cells[0].AddParagraph().Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                            // last date visited
                            tableBlock.Rows[placeholderRowIndex].Cells[1].AddParagraph().Text = lastVisited;

                            // spiritual notes
                            tableBlock.Rows[placeholderRowIndex].Cells[2].AddParagraph().Text = person.NotesSpiritual;
                        }

                        placeholderRowIndex++;
                    }

                    // In individual mode a file is written only for groups with an overseer, and
                    // without separateByGroup the overseer stays null, so no file is written. The
                    // document is closed either way, and the next group reloads it.
                    if (sendIndividually)
                    {
                        // save one file for each overseer
                        if (overseer is not null)
                        {
                            // The file name joins the overseer's ID, the group name and the report
                            // title, cleaned by CleanFileName, inside the attachments folder.
                            // Reassigning outputFile does not affect the combined save, which is
                            // skipped in this mode.
                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + Helpers.HelperMethods.CleanFileName(overseer.ID + "_" + group.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.LastVisited) + Helpers.HelperMethods.GetAttachmentExtension(fileFormat);

                            switch (fileFormat)
                            {
                                case Enums.ReportFileFormats.Word:
                                    templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                                    break;

                                case Enums.ReportFileFormats.PDF:
                                    templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                                    break;

                                case Enums.ReportFileFormats.XPS:
                                    templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                                    break;

                                case Enums.ReportFileFormats.Image:
                                    // Image output renders only the first page (index 0) and saves
                                    // it as PNG.
                                    templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                                    break;
                            }
                        }

                        templateDocument.Close();
                    }

                    number++;
                }

                // Combined mode writes the single accumulated document once, after every group has
                // been added.
                if (!sendIndividually)
                {
                    switch (fileFormat)
                    {
                        case Enums.ReportFileFormats.Word:
                            templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                            break;
                        case Enums.ReportFileFormats.PDF:
                            templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                            break;
                        case Enums.ReportFileFormats.XPS:
                            templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                            break;
                        case Enums.ReportFileFormats.Image:
                            // Unlike the per-overseer image, combined image output renders every
                            // page and merges them into one PNG.
                            Helpers.HelperMethods.CombinePageImages(templateDocument.SaveToImages(Spire.Doc.Documents.ImageType.Metafile)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                            break;
                    }

                    templateDocument.Close();
                }

                return (true, personWithPartList);
            }
            catch (Exception ex)
            {
                // Failures are reported through the shared handler, and the overseer list built so
                // far is still returned alongside false.
                Helpers.HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);

                return (false, personWithPartList);
            }
        }
    }
}
