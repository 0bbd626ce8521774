/*
 * Fills a Word template with a report of each person's away periods and saves it as Word, PDF, XPS
 * or PNG. People are either kept in one list under the filter text or split into field service
 * groups. Within each block they are optionally ordered by family, then written as rows of the
 * second table in a template section. In combined mode every non-empty group adds a section to one
 * document, which is saved once at the end. In individual mode each group gets a freshly loaded
 * template, saved under the group overseer's ID. Progress is reported through the shared data
 * object's WaitingProgressPercent.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Spire.Doc;
using Spire.Doc.Documents;

namespace JW_Scheduler.ReportPrinters.Persons
{
    internal class PersonAwayPeriodsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public PersonAwayPeriodsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true with the collected attachment keys on success. Any exception is passed to
        /// HandlePrintingException, and the method returns false with whatever keys were gathered
        /// before the failure.
        /// </summary>
        public (bool status, List<string> attachments) SaveSchedule(List<Person> persons, bool showAwayPeriodConflicts, string filterText, bool separateByGroup, bool groupByFamily, bool sendIndividually, bool shortDateFormat, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            List<string> attachments = new List<string>();

            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;

                // Each person written adds this share of progress, so 4 persons add 25 each. With
                // an empty list this is a double division by zero, which gives infinity rather
                // than an exception.
                double percentPerIter = 100d / persons.Count();

                Document template = new Document();

                template.LoadFromFile(templateFilePath);

                // Get service group list
                List<FieldServiceGroup> fsgs = new List<FieldServiceGroup>
                {
                    new FieldServiceGroup
                    {
                        // When groups are not separated, this single pseudo-group only supplies
                        // its Name, the filter text, to the <FILTER> placeholder and to file
                        // names.
                        ID = -100,
                        Name = filterText
                    }
                };

                if (separateByGroup)
                {
                    fsgs = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                }

                bool firstTable = true;

                int sectionInt = 0;

                foreach (FieldServiceGroup group in fsgs)
                {
                    List<Person> groupPersons = new List<Person>();

                    Person overseer = null;

                    if (separateByGroup)
                    {
                        // The overseer is searched in the whole congregation list, not only in the
                        // persons passed in. An attachment key is recorded before the empty-group
                        // check, so a group with an overseer but no listed persons still adds a
                        // key.
                        overseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);

                        if(overseer != null)
                        {
                            attachments.Add(JWSchedulerDataObject.Congregation.ID + "-" + overseer.PersonID);
                        }

                        groupPersons = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        // This reuses the caller's list as is, unsorted; ordering happens in the
                        // loop below.
                        groupPersons = persons;
                    }
                
                    // Skipping here leaves the template and sectionInt untouched, so empty groups
                    // produce no section.
                    if(!groupPersons.Any())
                    {
                        continue;
                    }

                    List<Person> people = new List<Person>();
                    // With family grouping, a family head pulls in the whole family ordered by
                    // DOB. A member whose head is also in the list is skipped at their own turn.
                    // Example: "Smith, Anna" sorts before her head "Smith, John", so she is
                    // skipped first and then added right after John, giving John, Anna.
                    foreach (Person person in groupPersons.OrderBy(x => x.FullNameReverseComma))
                    {
                        if (!people.Any(x => x.PersonID == person.PersonID))
                        {
                            if (groupByFamily)
                            {
                                if (person.FamilyHead)
                                {
                                    people.Add(person);
                                    // The family query also returns the head, so the duplicate
                                    // check stops the head from being added twice.
                                    foreach (Person familyPerson in groupPersons.Where(x => x.FamilyID == person.FamilyID).OrderBy(x => x.DOB))
                                    {
                                        if(!people.Any(x => x.PersonID == familyPerson.PersonID))
                                        {
                                            people.Add(familyPerson);
                                        }
                                    }
                                }
                                else if (person.FamilyID <= 0)
                                {
                                    people.Add(person);
                                }
                                else if (person.FamilyID > 0 && !groupPersons.Any(x => x.FamilyHead && x.FamilyID == person.FamilyID))
                                {
                                    people.Add(person);
                                }
                            }
                            else
                            {
                                people.Add(person);
                            }
                        }
                    }

                    // The first non-empty group, and every group in individual mode, starts from a
                    // freshly loaded template at section 0. Later groups in combined mode append
                    // another copy of the template, which the code then expects to find as section
                    // sectionInt.
                    if (firstTable || sendIndividually)
                    {
                        template.LoadFromFile(templateFilePath);

                        sectionInt = 0;

                        firstTable = false;
                    }
                    else
                    {
                        if (sectionInt != 0)
                        {
                            template.InsertTextFromFile(templateFilePath, FileFormat.Doc);
                        }
                    }

                    // Replace acts on the whole document. Earlier sections already had their
                    // placeholders filled, so only the newly added copy takes these values,
                    // including this group's <FILTER> name.
                    template.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PersonAwayPeriods, true, true);
                    template.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    template.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedBy + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.ProgramName + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    template.Replace("<FILTER>", group.Name, true, true);
                
                    template.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                    template.Replace("<AWAY>", JWSchedulerDataObject.CongregationLanguageUI.Away, true, true);
                    if (showAwayPeriodConflicts)
                    {
                        template.Replace("<CONFLICTS>", JWSchedulerDataObject.CongregationLanguageUI.Conflicts, true, true);
                    }
                    else
                    {
                        // The header is blanked here, and the whole column is removed after the
                        // rows are filled.
                        template.Replace("<CONFLICTS>", "", true, true);
                    }

                    // Row 0 of this table is the header row and row 1 is a template data row that
                    // receives the first person.
                    Table table = (template.Sections[sectionInt].Tables[1]) as Table;

                    int i = 1;

                    string dateFormat = JWSchedulerDataObject.Settings.DateFormat;

                    if(shortDateFormat)
                    {
                        dateFormat = JWSchedulerDataObject.Settings.ShortDateFormat;
                    }

                    // prepare the rows in the table
                    foreach (Person person in people)
                    {
                        // Progress is added once per person written, so persons outside every
                        // group never add to it.
                        JWSchedulerDataObject.WaitingProgressPercent += percentPerIter;
                        
                        string awayPeriods = "";
                        // Periods are listed oldest first, one "from – to" line each. The trailing
                        // newline is trimmed when the cell is filled, so two periods end up as two
                        // lines with no blank line after them.
                        foreach (UnavailablePeriod period in  JWSchedulerDataObject.UnavailablePeriodsList.Where(x => x.PersonID == person.ID).OrderBy(x => x.FromDate))
                        {
                            awayPeriods +=  period.FromDate.ToString(dateFormat) + " – " + period.ToDate.ToString(dateFormat) + Environment.NewLine;
                        }

                        string awayConflicts = HelperMethods.GetPartsBetweenAllAwayDatesText(JWSchedulerDataObject, person);
                        
                        // The first person is written into the row the template already has. Every
                        // later person gets a row appended with AddRow(true), and the text goes
                        // into a new paragraph in each cell.
                        if (i == 1)
                        {
                            table.Rows[i].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                            table.Rows[i].Cells[1].Paragraphs[0].Text = awayPeriods.TrimEnd('\r', '\n');

                            if (showAwayPeriodConflicts)
                            {
                                table.Rows[i].Cells[2].Paragraphs[0].Text = awayConflicts.TrimEnd('\r', '\n');
                            }
                        }
                        else
                        {
                            table.AddRow(true);

                            table.Rows[i].Cells[0].AddParagraph().AppendText(JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false));
                            table.Rows[i].Cells[1].AddParagraph().AppendText(awayPeriods.TrimEnd('\r', '\n'));

                            if (showAwayPeriodConflicts)
                            {
                                table.Rows[i].Cells[2].AddParagraph().AppendText(awayConflicts.TrimEnd('\r', '\n'));
                            }
                        }
                        i++;
                    }

                    // The third cell is removed from every row, the header included. This assumes
                    // each row of the template table has at least three cells.
                    if (!showAwayPeriodConflicts)
                    {
                        for (int row = 0; row < table.Rows.Count; row++)
                        {
                            table.Rows[row].Cells.RemoveAt(2);
                        }
                    }

                    // In individual mode a group's document is written only when it has an
                    // overseer. The file goes to the attachments folder, named from the cleaned
                    // overseer ID, group name and report title. The outputFile argument is
                    // overwritten in the process.
                    if (sendIndividually)
                    {
                        if(overseer != null)
                        {
                            string fileName = HelperMethods.CleanFileName(overseer.ID + "_" + group.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.PersonAwayPeriods) + HelperMethods.GetAttachmentExtension(fileFormat);
                            
                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + fileName;
                        
                            if (fileFormat == ReportFileFormats.Word)
                            {
                                template.SaveToFile(outputFile, FileFormat.Doc);
                            }
                            else if (fileFormat == ReportFileFormats.PDF)
                            {
                                template.SaveToFile(outputFile, FileFormat.PDF);
                            }
                            else if (fileFormat == ReportFileFormats.XPS)
                            {
                                template.SaveToFile(outputFile, FileFormat.XPS);
                            }
                            else if (fileFormat == ReportFileFormats.Image)
                            {
                                // Only the first page (index 0) is rendered here. The combined
                                // save below merges all pages into one image.
                                var image = template.SaveToImages(0, ImageType.Metafile);

                                image.Save(outputFile, ImageFormat.Png);
                            }
                        }
                    
                        // The document is closed whether or not it was saved, and the next group
                        // reloads it at the start of its pass.
                        template.Close();
                    }

                    // In combined mode this points at the section the next group will append. In
                    // individual mode it is reset when the template is reloaded.
                    sectionInt += 1;
                }

                // Combined mode saves once, after every group has added its section, to the
                // caller's outputFile.
                if (!sendIndividually)
                {
                    if (fileFormat == ReportFileFormats.Word)
                    {
                        template.SaveToFile(outputFile, FileFormat.Doc);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        template.SaveToFile(outputFile, FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.XPS)
                    {
                        template.SaveToFile(outputFile, FileFormat.XPS);
                    }
                    else if (fileFormat == ReportFileFormats.Image)
                    {
                        var image = HelperMethods.CombinePageImages(template.SaveToImages(ImageType.Metafile));

                        image.Save(outputFile, ImageFormat.Png);
                    }

                    template.Close();
                }

                return (true, attachments);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);

                return (false, attachments);
            }
        }
    }
}
