/*
 * Fills a Word template with contact rows for persons, either as one combined document or as one
 * document per field service group saved as an attachment for that group's overseer. SaveSchedule
 * uses either a single pseudo-group named after the filter text or every group in
 * FieldServiceGroupsListWithUnassigned. For each group it orders the persons, optionally arranges
 * them into families, places a fresh copy of the template (a reloaded document or an appended
 * section) and writes one table row per person or per family. Progress is reported through the
 * shared data object as each person is written. It returns whether saving succeeded, plus
 * congregation-qualified IDs of the overseers found.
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
using System.Drawing.Imaging;
using System.Linq;
using Word = Spire.Doc;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Person contact info printer
    /// </summary>
    class PersonContactInformationPrinter
    {

        /// <summary>
        /// Shared program state read for lists, language strings, settings and the current
        /// congregation; the printer also writes its progress percentage here.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Person contact info printer constructor
        /// </summary>
        /// <param name="jwSchedulerDataObject"></param>
        public PersonContactInformationPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Save persons contact info to file
        /// </summary>
        /// <param name="persons"></param>
        /// <param name="filterText"></param>
        /// <param name="separateByGroup"></param>
        /// <param name="groupByFamily"></param>
        /// <param name="sendIndividually"></param>
        /// <param name="nameFormat"></param>
        /// <param name="templateFilePath"></param>
        /// <param name="outputFile"></param>
        /// <param name="fileFormat"></param>
        /// <returns></returns>
        public (bool saved, List<string> attachmentPersonIDs) SaveSchedule(List<Models.Person> persons, string filterText, bool separateByGroup, bool groupByFamily, bool sendIndividually, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            // Collected as "congregationID-personID" for each overseer found while separating by
            // group, including groups with no persons to print and runs that are not sent
            // individually.
            var attachmentPersonIDs = new List<string>();

            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each printed person adds this share, so progress totals 100 when all persons in
                // the list are written once; with an empty list the double division gives infinity
                // rather than throwing.
                var oneItemPercent = 100d / persons.Count();

                var printDoc = new Document();
                // If no group ends up with persons and the run is combined, this untouched
                // template, placeholders included, is what gets saved.
                printDoc.LoadFromFile(templateFilePath);

                // Without group separation a single pseudo-group stands in for all persons; its
                // name fills <FILTER> and its ID is not used for filtering in that mode.
                var fieldServiceGroups = new List<FieldServiceGroup>() { new FieldServiceGroup() { ID = -100, Name = filterText} };

                if (separateByGroup)
                {
                    fieldServiceGroups = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                }

                bool firstInsert = true;

                int printDocSectionIndex = 0;
                foreach (var group in fieldServiceGroups)
                {
                    var groupPersons = new List<Models.Person>();
                    Person groupOverseer = null;

                    if (separateByGroup)
                    {
                        // Looked up in the full persons list, not the persons passed in, so an
                        // overseer is found even when not part of this print.
                        groupOverseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);

                        if (groupOverseer != null)
                        {
                            attachmentPersonIDs.Add($"{JWSchedulerDataObject.Congregation.ID}-{groupOverseer.PersonID}");
                        }

                        groupPersons = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        // The same list instance is used; it is only read below.
                        groupPersons = persons;
                    }

                    if (groupPersons.Count > 0)
                    {
                        // Final print order: with groupByFamily each family head is followed by
                        // its members, earliest DOB first; otherwise the alphabetical order is
                        // kept.
                        var personListWithFamilies = new List<Models.Person>();

                        foreach (var person in groupPersons.OrderBy(x => x.FullNameReverseComma))
                        {
                            // Skips persons already placed as members after an earlier family
                            // head, so nobody appears twice.
                            if (!personListWithFamilies.Any(x => x.PersonID == person.PersonID))
                            {
                                if (groupByFamily)
                                {
                                    if (person.FamilyHead)
                                    {
                                        personListWithFamilies.Add(person);

                                        // The results include the head itself, which the duplicate
                                        // check drops; FamilyID > 0 keeps a head without a family
                                        // from pulling in every other person without one.
                                        foreach (var familyPerson in groupPersons.Where(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID).OrderBy(x => x.DOB))
                                        {
                                            if (!personListWithFamilies.Any(x => x.PersonID == familyPerson.PersonID))
                                            {
                                                personListWithFamilies.Add(familyPerson);
                                            }
                                        }
                                    }
                                    else if (person.FamilyID <= 0)
                                    {
                                        // Persons without a family stand alone at their
                                        // alphabetical position.
                                        personListWithFamilies.Add(person);
                                    }
                                    else if (person.FamilyID > 0 && !groupPersons.Any(x => x.FamilyHead && x.FamilyID == person.FamilyID))
                                    {
                                        // A member whose head is not among this group's persons
                                        // would otherwise be dropped, so it is printed on its own;
                                        // members whose head is present are skipped here and added
                                        // after that head.
                                        personListWithFamilies.Add(person);
                                    }
                                }
                                else
                                {
                                    personListWithFamilies.Add(person);
                                }
                            }
                        }

                        // The first filled group, and every group when sending individually,
                        // starts from a freshly loaded template whose table sits in section 0.
                        if (firstInsert || sendIndividually)
                        {
                            printDoc.LoadFromFile(templateFilePath);
                            printDocSectionIndex = 0;
                            firstInsert = false;
                        }
                        else if (printDocSectionIndex != 0)
                        {
                            // Later groups in a combined document append another copy of the
                            // template; the code expects that copy to be the section at
                            // printDocSectionIndex.
                            printDoc.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        }

                        // Replace works over the whole document, but earlier copies already had
                        // their placeholders replaced, so only the newest copy changes.
                        printDoc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PersonContactInformation, true, true);
                        printDoc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                        printDoc.Replace("<FILTER>", group.Name, true, true);
                        printDoc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedBy + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.ProgramName + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);


                        // The first column header names families or persons to match what the rows
                        // hold.
                        if (groupByFamily)
                        {
                            printDoc.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Family, true, true);
                        }
                        else
                        {
                            printDoc.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                        }

                        printDoc.Replace("<ADDRESS>", JWSchedulerDataObject.CongregationLanguageUI.Address, true, true);
                        printDoc.Replace("<CONTACT>", JWSchedulerDataObject.CongregationLanguageUI.ContactDetails, true, true);

                        // The second table in the section holds the persons; row 0 is never
                        // written, and row 1 is filled in place before new rows are added.
                        var table = printDoc.Sections[printDocSectionIndex].Tables[1] as Table;
                        var tableRowIndex = 1;
                        // Holds the previous row's name so that consecutive family members can
                        // share one row.
                        var lastPrintedName = "";
                        foreach (var person in personListWithFamilies)
                        {
                            JWSchedulerDataObject.WaitingProgressPercent += oneItemPercent;

                            string personName = "";

                            if (groupByFamily)
                            {
                                // The ID > 0 check keeps family records with ID 0 or below from
                                // matching persons who have no family.
                                var family = JWSchedulerDataObject.FamiliesList.FirstOrDefault(x => x.ID > 0 && x.ID == person.FamilyID);

                                if (family != null)
                                {
                                    personName = family.Name;
                                }
                                else
                                {
                                    personName = person.FullNameReverseComma;
                                }
                            }
                            else
                            {
                                personName = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                            }

                            string address = "";

                            // Linked members take the family head's address, or an empty one when
                            // no head is found; coordinates, if present, go on an extra line in
                            // parentheses.
                            if (person.LinkAddressToFamily && !person.FamilyHead)
                            {
                                var familyHeadPerson = JWSchedulerDataObject.GetFamilyHead(person);
                                if (familyHeadPerson != null)
                                {
                                    address = familyHeadPerson.Address;
                                }
                            }
                            else
                            {
                                address = person.Address;
                            }

                            if (!string.IsNullOrWhiteSpace(person.Coordinates))
                            {
                                address += Environment.NewLine + "(" + person.Coordinates + ")";
                            }

                            string contactDetails = "";

                            // Each phone gets its abbreviation and a trailing space, e.g.
                            // abbreviation "M " and number "123" give "M 123 "; emails follow on a
                            // new line, and Email2 appears, joined by " & ", only after a
                            // non-blank Email.
                            if (!string.IsNullOrWhiteSpace(person.PhoneMobile))
                            {
                                contactDetails += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + person.PhoneMobile + " ";
                            }

                            if (!string.IsNullOrWhiteSpace(person.PhoneHome))
                            {
                                contactDetails += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + person.PhoneHome + " ";
                            }

                            if (!string.IsNullOrWhiteSpace(person.PhoneWork))
                            {
                                contactDetails += JWSchedulerDataObject.CongregationLanguageUI.WorkPhoneAbbreviation + person.PhoneWork + " ";
                            }

                            if (!string.IsNullOrWhiteSpace(person.Email))
                            {
                                contactDetails += Environment.NewLine + person.Email;

                                if (!string.IsNullOrWhiteSpace(person.Email2))
                                {
                                    contactDetails += " & " + person.Email2;
                                }
                            }

                            if (groupByFamily)
                            {
                                // In family mode the row is labelled with the family name, so each
                                // member's own name leads their contact block.
                                contactDetails = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + Environment.NewLine + contactDetails;
                            }

                            // Removes trailing line breaks, e.g. a family member with no contact
                            // data gives just their name rather than the name plus a newline;
                            // trailing spaces remain.
                            contactDetails = contactDetails.TrimEnd('\r', '\n');

                            // The first entry overwrites the template's existing first data row;
                            // setting Text replaces that paragraph's content.
                            if (person == personListWithFamilies.FirstOrDefault())
                            {
                                table.Rows[tableRowIndex].Cells[0].Paragraphs[0].Text = personName;
                                table.Rows[tableRowIndex].Cells[1].Paragraphs[0].Text = address;
                                table.Rows[tableRowIndex].Cells[2].Paragraphs[0].Text = contactDetails;
                            }
                            else
                            {
                                // Rows merge whenever consecutive names are equal, so family
                                // members add a paragraph to the shared row's contact cell; two
                                // adjacent families with the same name would also share a row.
                                if (groupByFamily && lastPrintedName == personName)
                                {
                                    table.Rows[tableRowIndex].Cells[2].AddParagraph().AppendText(contactDetails);
                                }
                                else
                                {
                                    // The new row copies the existing row formatting;
                                    // tableRowIndex must advance with it so that the cells below
                                    // address the new row.
                                    table.AddRow(isCopyFormat: true);
                                    tableRowIndex++;

                                    table.Rows[tableRowIndex].Cells[0].AddParagraph().AppendText(personName);
                                    table.Rows[tableRowIndex].Cells[1].AddParagraph().AppendText(address);
                                    table.Rows[tableRowIndex].Cells[2].AddParagraph().AppendText(contactDetails);
                                }
                            }

                            // Set on each pass, so merged rows and newly added rows both align to
                            // the top.
                            table.Rows[tableRowIndex].Cells[0].CellFormat.VerticalAlignment = VerticalAlignment.Top;
                            table.Rows[tableRowIndex].Cells[1].CellFormat.VerticalAlignment = VerticalAlignment.Top;
                            table.Rows[tableRowIndex].Cells[2].CellFormat.VerticalAlignment = VerticalAlignment.Top;

                            lastPrintedName = personName;
                        }

                        if (sendIndividually)
                        {
                            // Only groups with an overseer are written; without separateByGroup no
                            // overseer is looked up, so this mode then saves nothing.
                            if (groupOverseer != null)
                            {
                                // The file name joins the overseer's ID with the group and report
                                // names, is cleaned for the file system and is placed in the
                                // attachments folder.
                                var overseerAttachmentFileName = HelperMethods.CleanFileName(groupOverseer.ID + "_" + group.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.PersonContactInformation) + HelperMethods.GetAttachmentExtension(fileFormat);
                                outputFile = ProgramConstants.ATTACHMENTS_FOLDER + overseerAttachmentFileName;

                                if (fileFormat == ReportFileFormats.Word)
                                {
                                    printDoc.SaveToFile(outputFile, FileFormat.Docx);
                                }
                                else if (fileFormat == ReportFileFormats.PDF)
                                {
                                    printDoc.SaveToFile(outputFile, FileFormat.PDF);
                                }
                                else if (fileFormat == ReportFileFormats.XPS)
                                {
                                    printDoc.SaveToFile(outputFile, FileFormat.XPS);
                                }
                                else if(fileFormat == ReportFileFormats.Image)
                                {
                                    // Only the first page is rendered and saved as a PNG.
                                    printDoc.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                                }
                            }

                            // Closed for every group, saved or not, since the next group reloads
                            // the template.
                            printDoc.Close();
                        }

                        // Advances only for groups that produced output, keeping it aligned with
                        // the appended sections.
                        printDocSectionIndex++;
                    }
                }

                if (!sendIndividually)
                {
                    if (fileFormat == ReportFileFormats.Word)
                    {
                        printDoc.SaveToFile(outputFile, FileFormat.Docx);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        printDoc.SaveToFile(outputFile, FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.XPS)
                    {
                        printDoc.SaveToFile(outputFile, FileFormat.XPS);
                    }
                    else if (fileFormat == ReportFileFormats.Image)
                    {
                        // All pages are rendered and joined into one image.
                        HelperMethods.CombinePageImages(printDoc.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                    }

                    printDoc.Close();
                }

                return (true, attachmentPersonIDs);
            }
            catch (Exception ex)
            {
                // Errors go to the shared handler with the program UI; the IDs gathered before the
                // failure are still returned.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, attachmentPersonIDs);
            }
        }
    }
}
