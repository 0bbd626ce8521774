/*
 * Builds a printed summary of each person's spiritual status from a Word template with Spire.Doc
 * and saves it as Word, PDF, XPS or PNG. SaveSchedule walks the chosen groups, or one pseudo-group
 * for the whole list, and orders each group's persons alphabetically or by family. For each group
 * it loads or appends a template copy as a section, replaces the placeholders with localized
 * labels and writes one table row per person. The private helpers turn a person's flags into the
 * localized text and colour of each status cell. Output is one combined file or, per group, a file
 * named for that group's overseer, whose key is returned to the caller, while progress is reported
 * through the shared data object.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Persons
{
    internal class PersonsSpiritualSummaryPrinter
    {
        /// <summary>
        /// Supplies the persons, groups, congregation, language strings, settings and progress
        /// value that every method reads; set once by the constructor.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject = null;
        public PersonsSpiritualSummaryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true with the collected attachment keys on success, or false with whatever was
        /// collected before an exception. outputFile is used for the combined file only; in
        /// sendIndividually mode it is overwritten per group with a path built from the overseer
        /// and group name.
        /// </summary>
        public (bool, List<string>) SaveSchedule(List<Person> persons, string filterText, bool separateByGroup, bool groupByFamily, bool sendIndividually, 
            NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            List<string> sendIndividuallyAttachments = new List<string>();
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each written row adds 100 / persons.Count to the shared progress value, so 4
                // persons advance it by 25 each and reach 100 once all are written; with no
                // persons the division gives infinity, but no row is written so it is never added.
                double progressPercent = 100.0 / persons.Count();

                var doc = new Document();

                // Without separateByGroup the report has one section built from this single
                // pseudo-group; its ID is not read in that path, and its Name is the filter text
                // that fills the <FILTER> placeholder.
                var fsGroups = new List<FieldServiceGroup>()
                {
                    new FieldServiceGroup()
                    {
                        ID = -100,
                        Name = filterText
                    }
                };

                if (separateByGroup)
                {
                    // Each entry of this list becomes its own section and, in sendIndividually
                    // mode, its own file.
                    fsGroups = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                }

                // firstTemplateLoad and sectionNum track where the next template copy goes: the
                // first group with anyone loads the template into doc, and each later copy is
                // appended as the next section, so sectionNum is the index of the section being
                // filled.
                bool firstTemplateLoad = true;
                int sectionNum = 0;
                foreach (var group in fsGroups)
                {
                    List<Person> personsInGroup = new List<Person>();

                    // Find the behind group's overseer
                    Person overseer = null;
                    if (separateByGroup)
                    {
                        // The overseer is looked up in the full person list, not in the persons
                        // passed in, so it is found even when filtered out of the report. Its key
                        // (congregation ID, hyphen, PersonID) is recorded whenever one exists,
                        // even when sendIndividually is false or the group ends up with no rows.
                        overseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                        if (overseer != null)
                        {
                            sendIndividuallyAttachments.Add(JWSchedulerDataObject.Congregation.ID + "-" + overseer.PersonID.ToString());
                        }

                        // Persons whose group ID matches none of the listed groups are not printed
                        // in this mode.
                        personsInGroup = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        personsInGroup = persons.OrderBy(x => x.FullNameReverse).ToList();
                    }

                    // A group with nobody in it produces no section and does not advance
                    // sectionNum.
                    if (personsInGroup.Any())
                    {
                        List<Person> printPersons = new List<Person>();


                        // With groupByFamily the alphabetical list is reordered so each family
                        // head is followed by the rest of that family present in the group,
                        // earliest date of birth first. Example: sorted B (family 5), A (head of
                        // 5), C (family 7, head absent) gives A, B, C: B is skipped until A pulls
                        // it in, and C keeps its place because its head is not in this group.
                        foreach (var person in personsInGroup)
                        {
                            // This check keeps a person already added by their family head from
                            // being added twice.
                            if (!printPersons.Any(x => x.PersonID == person.PersonID))
                            {
                                if (groupByFamily)
                                {
                                    if (person.FamilyHead)
                                    {
                                        printPersons.Add(person);
                                        // The head matches its own family filter but is skipped by
                                        // the check below because it was added just above.
                                        foreach (var familyPerson in personsInGroup.Where(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID).OrderBy(x => x.DOB))
                                        {
                                            if (!printPersons.Any(x => x.PersonID == familyPerson.PersonID))
                                            {
                                                printPersons.Add(familyPerson);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A non-head is added in its own alphabetical place only
                                        // when it has no family or its family head is not in this
                                        // group; otherwise its head's loop adds it.
                                        if (person.FamilyID <= 0)
                                        {
                                            printPersons.Add(person);
                                        }
                                        else if (person.FamilyID > 0 && !personsInGroup.Any(x => x.FamilyHead && x.FamilyID == person.FamilyID))
                                        {
                                            printPersons.Add(person);
                                        }
                                    }
                                }
                                else
                                {
                                    printPersons.Add(person);
                                }
                            }
                        }

                        
                        // In sendIndividually mode every group reloads the template, replacing the
                        // previous group's content after it was saved and closed, and fills
                        // section 0. Otherwise only the first populated group loads it and later
                        // ones append a fresh copy; by then sectionNum is at least 1, so the else
                        // branch runs for every later group.
                        if (firstTemplateLoad || sendIndividually)
                        {
                            doc.LoadFromFile(templateFilePath);
                            sectionNum = 0;
                            firstTemplateLoad = false;
                        }
                        else if (sectionNum != 0)
                        {
                            doc.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        }
                        
                        // Replace runs over the whole document, but placeholders in earlier
                        // sections were already replaced, so only the newly added template copy is
                        // affected. The two true arguments make matching case-sensitive and
                        // whole-word.
                        doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PersonsSpiritualSummary, true, true);
                        doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                        doc.Replace("<FILTER>", group.Name, true, true);
                        doc.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                        doc.Replace("<PRIVILEGE>", JWSchedulerDataObject.CongregationLanguageUI.Privilege, true, true);
                        doc.Replace("<STATUS>", JWSchedulerDataObject.CongregationLanguageUI.Status, true, true);
                        doc.Replace("<PIONEER>", JWSchedulerDataObject.CongregationLanguageUI.Pioneer, true, true);
                        doc.Replace("<BAPTISM>", JWSchedulerDataObject.CongregationLanguageUI.Baptised, true, true);
                        doc.Replace("<YEARS>", JWSchedulerDataObject.CongregationLanguageUI.Years, true, true);
                        doc.Replace("<CLM_STUDENT>", JWSchedulerDataObject.CongregationLanguageUI.CLMStudent, true, true);
                        doc.Replace("<ANOINTED>", JWSchedulerDataObject.CongregationLanguageUI.Anointed, true, true);
                        doc.Replace("<OTHER>", JWSchedulerDataObject.CongregationLanguageUI.Other, true, true);
                        // The field service heading and its six-month-average note are placed on
                        // two lines.
                        doc.Replace("<FIELD_SERVICE>", JWSchedulerDataObject.CongregationLanguageUI.FieldService + Environment.NewLine + "(" + JWSchedulerDataObject.CongregationLanguageUI.SixMonthAvg + ")", true, true);
                        doc.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                        // The print date uses the current time in the configured date format.
                        doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                        // Index 1 is the second table of the current section; row 0 is never
                        // written, and row 1 is the template's existing data row that the first
                        // person fills.
                        Table table = doc.Sections[sectionNum].Tables[1] as Table;

                        int rowNum = 1;
                        foreach (var person in printPersons)
                        {
                            JWSchedulerDataObject.WaitingProgressPercent += progressPercent;

                            // The first person fills the template row: name, baptism, anointed and
                            // other cells get plain text, and the status cells get appended
                            // coloured 10-point runs, so alignment comes from the template
                            // paragraphs.
                            if (rowNum == 1)
                            {
                                table.Rows[rowNum].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);

                                var p = table.Rows[rowNum].Cells[1].Paragraphs[0].AppendText(GetPrivilegeString(person));
                                p.CharacterFormat.TextColor = GetPrivilegeColor(person);
                                p.CharacterFormat.FontSize = 10;

                                var q = table.Rows[rowNum].Cells[2].Paragraphs[0].AppendText(GetActiveString(person));
                                q.CharacterFormat.TextColor = GetActiveColor(person);
                                q.CharacterFormat.FontSize = 10;

                                // Years since baptism are whole days divided by 365.25 with one
                                // decimal: 3653 days gives 10.0014, printed as 10.0. Without a
                                // baptism date the cell keeps whatever the template has.
                                if (person.DateOfBaptism.HasValue)
                                {
                                    table.Rows[rowNum].Cells[3].Paragraphs[0].Text = person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + 
                                        Environment.NewLine + "(" + (DateTime.Now.Subtract(person.DateOfBaptism.Value).Days / 365.25).ToString("0.0") + ")";
                                }

                                var r = table.Rows[rowNum].Cells[4].Paragraphs[0].AppendText(GetPioneerString(person));
                                r.CharacterFormat.TextColor = GetPioneerColor(person);
                                r.CharacterFormat.FontSize = 10;

                                var s = table.Rows[rowNum].Cells[5].Paragraphs[0].AppendText(GetCLMString(person));
                                s.CharacterFormat.TextColor = GetCLMColor(person);
                                s.CharacterFormat.FontSize = 10;

                                table.Rows[rowNum].Cells[6].Paragraphs[0].Text = person.Anointed ? JWSchedulerDataObject.CongregationLanguageUI.Anointed : JWSchedulerDataObject.CongregationLanguageUI.OtherSheep;

                                table.Rows[rowNum].Cells[7].Paragraphs[0].Text = GetOtherSpiritualString(person);
                            }
                            else
                            {
                                // Every later person gets an appended row copying the previous
                                // row's format; each cell receives a new paragraph whose alignment
                                // and 10-point size are set explicitly, left for the name and
                                // other notes, centred for the rest.
                                table.AddRow(true);

                                var p1 = table.Rows[rowNum].Cells[0].AddParagraph();
                                p1.Format.HorizontalAlignment = HorizontalAlignment.Left;
                                p1.AppendText(JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat)).CharacterFormat.FontSize = 10;


                                var p2 = table.Rows[rowNum].Cells[1].AddParagraph();
                                p2.Format.HorizontalAlignment = HorizontalAlignment.Center;
                                var pr2 = p2.AppendText(GetPrivilegeString(person));
                                pr2.CharacterFormat.TextColor = GetPrivilegeColor(person);
                                pr2.CharacterFormat.FontSize = 10;

                                var p3 = table.Rows[rowNum].Cells[2].AddParagraph();
                                p3.Format.HorizontalAlignment = HorizontalAlignment.Center;
                                var pr3 = p3.AppendText(GetActiveString(person));
                                pr3.CharacterFormat.TextColor = GetActiveColor(person);
                                pr3.CharacterFormat.FontSize = 10;

                                // Without a baptism date this new paragraph is left empty.
                                var p4 = table.Rows[rowNum].Cells[3].AddParagraph();
                                p4.Format.HorizontalAlignment = HorizontalAlignment.Center;
                                if (person.DateOfBaptism.HasValue)
                                {
                                    p4.AppendText(person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) +
                                        Environment.NewLine + "(" + (DateTime.Now.Subtract(person.DateOfBaptism.Value).Days / 365.25).ToString("0.0") + ")").CharacterFormat.FontSize = 10;
                                }

                                var p5 = table.Rows[rowNum].Cells[4].AddParagraph();
                                p5.Format.HorizontalAlignment = HorizontalAlignment.Center;
                                var pr5 = p5.AppendText(GetPioneerString(person));
                                pr5.CharacterFormat.TextColor = GetPioneerColor(person);
                                pr5.CharacterFormat.FontSize = 10;

                                var p6 = table.Rows[rowNum].Cells[5].AddParagraph();
                                p6.Format.HorizontalAlignment = HorizontalAlignment.Center;
                                var pr6 = p6.AppendText(GetCLMString(person));
                                pr6.CharacterFormat.TextColor = GetCLMColor(person);
                                pr6.CharacterFormat.FontSize = 10;

                                var p7 = table.Rows[rowNum].Cells[6].AddParagraph();
                                p7.Format.HorizontalAlignment = HorizontalAlignment.Center;
                                p7.AppendText(person.Anointed ? JWSchedulerDataObject.CongregationLanguageUI.Anointed : JWSchedulerDataObject.CongregationLanguageUI.OtherSheep).CharacterFormat.FontSize = 10;

                                var p8 = table.Rows[rowNum].Cells[7].AddParagraph();
                                p8.Format.HorizontalAlignment = HorizontalAlignment.Left;
                                p8.AppendText(GetOtherSpiritualString(person)).CharacterFormat.FontSize = 10;
                            }

                            rowNum++;
                        }

                        // Per-group output is written only when the group has an overseer; without
                        // separateByGroup no overseer is looked up, so this mode writes no files.
                        // The document is closed either way before the next group reloads the
                        // template.
                        if (sendIndividually )
                        {
                            if (overseer != null)
                            {
                                // The file name joins the attachments folder, the overseer's ID,
                                // the group name, the localized report name and the extension
                                // GetAttachmentExtension gives for the format.
                                outputFile = ProgramConstants.ATTACHMENTS_FOLDER + overseer.ID + "_" + group.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.PersonsSpiritualSummary + HelperMethods.GetAttachmentExtension(fileFormat);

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
                                    // For the image format only page 0 is rendered and saved as
                                    // PNG.
                                    doc.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                                }
                            }

                            doc.Close();
                        }

                        sectionNum++;
                    }
                }

                // All populated groups are now sections of one document saved to outputFile. If no
                // group had anyone, the template was never loaded and the document is saved as
                // constructed.
                if (!sendIndividually)
                {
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
                        // Every page is rendered and passed to CombinePageImages, and the result
                        // is saved as one PNG.
                        HelperMethods.CombinePageImages(doc.SaveToImages(ImageType.Metafile)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                    }

                    doc.Close();
                }

                return (true, sendIndividuallyAttachments);
            }
            catch (Exception ex)
            {
                // On any exception the shared handler reports it through the program UI, and the
                // attachment keys gathered so far are still returned with false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, sendIndividuallyAttachments);
            }
        }

        /// <summary>
        /// Removed takes precedence over privilege; E, MS, No and UBP map to the elder, ministerial
        /// servant, publisher and unbaptised publisher labels, and any other value gives an empty
        /// cell. GetPrivilegeColor picks the colour for the same cases.
        /// </summary>
        private string GetPrivilegeString(Person person)
        {
            if (person.Removed)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.Removed;
            }

            if (person.Privilege == Privilege.E)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.Elder;
            }
            else if (person.Privilege == Privilege.MS)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.MinisterialServant;
            }
            else if (person.Privilege == Privilege.No)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.Publisher;
            }
            else if (person.Privilege == Privilege.UBP)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.UnbaptisedPublisher;
            }

            return "";
        }

        /// <summary>
        /// Builds the status label, then for any status other than No adds a second line of dates
        /// in parentheses. Example: both dates give (Date d1, School d2); only the RP date leaves a
        /// trailing separator that the trims remove, giving (Date d1). Statuses not listed get the
        /// No label.
        /// </summary>
        private string GetPioneerString(Person person)
        {
            string retVal = "";

            if (person.PioneerStatus == PioneerStatusTypes.FieldMissionary)
            {
                retVal += JWSchedulerDataObject.CongregationLanguageUI.FieldMissionary;
            }
            else if (person.PioneerStatus == PioneerStatusTypes.SpecialPioneer)
            {
                retVal += JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneer;
            }
            else if (person.PioneerStatus == PioneerStatusTypes.RegularPioneer)
            {
                retVal += JWSchedulerDataObject.CongregationLanguageUI.RegularPioneer;
            }
            else if (person.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer)
            {
                retVal += JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneer;
            }
            else
            {
                retVal += JWSchedulerDataObject.CongregationLanguageUI.No;
            }

            var dates = "";

            if (person.PioneerStatus != PioneerStatusTypes.No)
            {
                if (person.DateOfRP.HasValue)
                {
                    dates += JWSchedulerDataObject.CongregationLanguageUI.Date + " " + person.DateOfRP.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", ";
                }

                if (person.DateOfPioneerSchool.HasValue)
                {
                    dates += JWSchedulerDataObject.CongregationLanguageUI.School + " " +  person.DateOfPioneerSchool.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                }
            }

            if (!string.IsNullOrWhiteSpace(dates))
            {
                // Spaces are trimmed before the comma so the comma behind the trailing space can
                // be reached.
                retVal += Environment.NewLine + "(" + dates.TrimEnd(' ').TrimEnd(',') + ")";
            }

            return retVal;
        }

        /// <summary>
        /// Persons whose privilege is No get an empty cell; otherwise inactive is checked before
        /// irregular, so an inactive irregular person shows Inactive. GetActiveColor does not check
        /// privilege, so the empty run still gets a colour.
        /// </summary>
        private string GetActiveString(Person person)
        {
            if (person.Privilege == Privilege.No)
            {
                return "";
            }
            else if (!person.Active)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.Inactive;
            }
            else if (!person.Regular)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.Irregular;
            }
            else
            {
                return JWSchedulerDataObject.CongregationLanguageUI.Active;
            }
        }

        /// <summary>
        /// AllowedHall 0, 1 and 2 add the AllSchools, MainOnly and AuxOnly labels on a second line;
        /// any other value leaves just Yes.
        /// </summary>
        private string GetCLMString(Person person)
        {
            string retVal;

            if (person.CLMStudent)
            {
                retVal = JWSchedulerDataObject.CongregationLanguageUI.Yes;
                if (person.AllowedHall == 0)
                {
                    retVal += Environment.NewLine + "(" + JWSchedulerDataObject.CongregationLanguageUI.AllSchools + ")";
                }
                else if (person.AllowedHall == 1)
                {
                    retVal += Environment.NewLine + "(" + JWSchedulerDataObject.CongregationLanguageUI.MainOnly + ")";
                }
                else if (person.AllowedHall == 2)
                {
                    retVal += Environment.NewLine + "(" + JWSchedulerDataObject.CongregationLanguageUI.AuxOnly + ")";
                }
            }
            else
            {
                retVal = JWSchedulerDataObject.CongregationLanguageUI.No;
            }

            return retVal;
        }

        /// <summary>
        /// Collects one line per set flag in fixed order: branch reporting, removed, hall key with
        /// optional number, then the congregation's custom labels, where 1 to 3 and 7 carry an
        /// optional date and 4 to 6 optional free text; spiritual notes come last.
        /// </summary>
        private string GetOtherSpiritualString(Person person)
        {
            string retVal = "";
            
            if (person.DoesNotReportHere)
            {
                retVal += JWSchedulerDataObject.CongregationLanguageUI.ReportsDirectlyToBranch + Environment.NewLine;
            }
            if (person.Removed)
            {
                retVal += JWSchedulerDataObject.CongregationLanguageUI.Removed + Environment.NewLine;
            }
            if (person.KingdomHallKey)
            {
                retVal += JWSchedulerDataObject.CongregationLanguageUI.KingdomHallKey;
                if (!string.IsNullOrWhiteSpace(person.KHKeyNumber))
                {
                    retVal += " (" + person.KHKeyNumber + ")";
                }

                retVal += Environment.NewLine;
            }
            if (person.CustomSpiritual1)
            {
                retVal += JWSchedulerDataObject.Congregation.CustomPersonSpiritual1;
                if (person.CustomSpiritual1Date.HasValue)
                {
                    retVal += " (" + person.CustomSpiritual1Date.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")";
                }
                retVal += Environment.NewLine;
            }
            if (person.CustomSpiritual2)
            {
                retVal += JWSchedulerDataObject.Congregation.CustomPersonSpiritual2;
                if (person.CustomSpiritual2Date.HasValue)
                {
                    retVal += " (" + person.CustomSpiritual2Date.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")";
                }
                retVal += Environment.NewLine;
            }
            if (person.CustomSpiritual3)
            {
                retVal += JWSchedulerDataObject.Congregation.CustomPersonSpiritual3;
                if (person.CustomSpiritual3Date.HasValue)
                {
                    retVal += " (" + person.CustomSpiritual3Date.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")";
                }
                retVal += Environment.NewLine;
            }
            if (person.CustomSpiritual4)
            {
                retVal += JWSchedulerDataObject.Congregation.CustomPersonSpiritual4;
                if (!string.IsNullOrWhiteSpace(person.CustomSpiritual4Text))
                {
                    retVal += " (" + person.CustomSpiritual4Text + ")";
                }
                retVal += Environment.NewLine;
            }
            if (person.CustomSpiritual5)
            {
                retVal += JWSchedulerDataObject.Congregation.CustomPersonSpiritual5;
                if (!string.IsNullOrWhiteSpace(person.CustomSpiritual5Text))
                {
                    retVal += " (" + person.CustomSpiritual5Text + ")";
                }
                retVal += Environment.NewLine;
            }
            if (person.CustomSpiritual6)
            {
                retVal += JWSchedulerDataObject.Congregation.CustomPersonSpiritual6;
                if (!string.IsNullOrWhiteSpace(person.CustomSpiritual6Text))
                {
                    retVal += " (" + person.CustomSpiritual6Text + ")";
                }
                retVal += Environment.NewLine;
            }
            if (person.CustomSpiritual7)
            {
                retVal += JWSchedulerDataObject.Congregation.CustomPersonSpiritual7;
                if (person.CustomSpiritual7Date.HasValue)
                {
                    retVal += " (" + person.CustomSpiritual7Date.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")";
                }
                retVal += Environment.NewLine;
            }
            if (!string.IsNullOrWhiteSpace(person.NotesSpiritual))
            {
                retVal += person.NotesSpiritual;
            }

            // Trimming line breaks from both ends removes the newline left by the last flag, and
            // an empty result stays empty.
            return retVal.Trim('\r', '\n');
        }

        /// <summary>
        /// Removed overrides privilege as in GetPrivilegeString; UBP and unlisted privileges fall
        /// to gray.
        /// </summary>
        private Color GetPrivilegeColor(Person person)
        {
            if (person.Removed)
            {
                return Color.Gray;
            }

            if (person.Privilege == Privilege.E)
            {
                return Color.Blue;
            }
            else if (person.Privilege == Privilege.MS)
            {
                return Color.DeepSkyBlue;
            }
            else if (person.Privilege == Privilege.No)
            {
                return Color.Black;
            }

            return Color.Gray;
        }

        /// <summary>
        /// Inactive is checked before irregular, in the same order as GetActiveString.
        /// </summary>
        private Color GetActiveColor(Person person)
        {
            if (!person.Active)
            {
                return Color.Red;
            }
            else if (!person.Regular)
            {
                return Color.DarkOrange;
            }
            else
            {
                return Color.DarkGreen;
            }
        }

        /// <summary>
        /// Field missionary and any status not listed fall to black; special and regular pioneers
        /// share dark green.
        /// </summary>
        private Color GetPioneerColor(Person person)
        {
            if (person.PioneerStatus == PioneerStatusTypes.SpecialPioneer || person.PioneerStatus == PioneerStatusTypes.RegularPioneer)
            {
                return Color.DarkGreen;
            }
            else if (person.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer)
            {
                return Color.Green;
            }

            return Color.Black;
        }

        /// <summary>
        /// Matches GetCLMString: students in dark green, others in black.
        /// </summary>
        private Color GetCLMColor(Person person)
        {
            if (person.CLMStudent)
            {
                return Color.DarkGreen;
            }

            return Color.Black;
        }
    }
}
