/*
 * Builds an emergency contact list from a Word template with Spire.Doc and saves it as Word, PDF,
 * XPS or PNG. SaveSchedule walks either one stand-alone group or every field service group and
 * orders each group's people, with family heads optionally followed by their family. For each
 * group it fills the template's header placeholders and writes one table row per person, and the
 * two helper methods format each person's listed emergency contacts. In combined mode each group
 * gets its own template copy inside one document, which is saved once at the end. In individual
 * mode the template is reloaded per group and saved as a separate attachment named after that
 * group's overseer, while progress is reported through the shared data object.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;

using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using Spire.Doc.Fields;

namespace JW_Scheduler.ReportPrinters.Persons
{
    internal class EmergencyContactListPrinter
    {
        /// <summary>
        /// Shared application state: it supplies people, families, emergency contacts, localized
        /// labels and settings, and it receives the progress percentage as rows are written.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public EmergencyContactListPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns whether the report was produced, together with the attachment keys collected for
        /// group overseers. The outputFile argument is used only when sendIndividually is false;
        /// otherwise each file path is built inside the loop.
        /// </summary>
        public (bool, List<string>) SaveSchedule(List<Person> persons, bool includeCoordinates, string filterText, NameFormats nameFormat, bool separateByGroup, bool groupByFamily, bool sendIndividually, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            List<string> attachmentFiles = new List<string>();

            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each written row adds this share of 100, so four persons advance progress by 25
                // per row. Persons not matched to any iterated group are never written and never
                // add their share.
                double singlePercent = 100d / persons.Count();

                Document wordDocument = new Document();
                wordDocument.LoadFromFile(templateFilePath);

                // Without group separation a single group is used whose ID matches no real group
                // and whose name is the filter text, so the <FILTER> placeholder shows that text.
                List<FieldServiceGroup> fieldServiceGroups = new List<FieldServiceGroup>() { new FieldServiceGroup() { ID = -100, Name = filterText } };
                if (separateByGroup)
                {
                    fieldServiceGroups = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                }

                bool firstPages = true;
                int sectionNumber = 0;
                foreach (FieldServiceGroup group in fieldServiceGroups)
                {
                    List<Person> groupPersons = new List<Person>();

                    Person groupOverseer = null;
                    if (separateByGroup)
                    {
                        groupOverseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                        if (groupOverseer != null)
                        {
                            // The key is added for every group that has an overseer, before
                            // checking whether the group has any persons and regardless of
                            // sendIndividually.
                            attachmentFiles.Add(JWSchedulerDataObject.Congregation.ID + "-" + groupOverseer.PersonID.ToString());
                        }
                        groupPersons = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        // This branch uses the caller's list in its given order, unlike the sorted
                        // per-group list above.
                        groupPersons = persons;
                    }

                    if (groupPersons.Count != 0)
                    {
                        // With groupByFamily, each family head is followed at once by their family
                        // members in this group, ordered by DOB. A non-head whose head is in the
                        // group is skipped at their own position and placed after the head.
                        // Example: [Ann (family 3), Bob (head, family 3), Cal (no family)] becomes
                        // [Bob, Ann, Cal]. The PersonID check keeps anyone from being added twice.
                        List<Person> pubs = new List<Person>();
                        foreach (Person person in groupPersons)
                        {
                            if (!pubs.Any(x => x.PersonID == person.PersonID))
                            {
                                if (groupByFamily)
                                {
                                    if (person.FamilyHead)
                                    {
                                        pubs.Add(person);
                                        // The head also matches this filter but is skipped by the
                                        // duplicate check below.
                                        foreach (Person familyPerson in groupPersons.Where(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID).OrderBy(x => x.DOB))
                                        {
                                            if (!pubs.Any(x => x.PersonID == familyPerson.PersonID))
                                            {
                                                pubs.Add(familyPerson);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (person.FamilyID <= 0)
                                        {
                                            pubs.Add(person);
                                        }
                                        else if (person.FamilyID > 0 && !groupPersons.Any(x => x.FamilyHead && x.FamilyID == person.FamilyID))
                                        {
                                            pubs.Add(person);
                                        }
                                    }
                                }
                                else
                                {
                                    pubs.Add(person);
                                }
                            }
                        }

                        // The first group that has persons starts from a fresh template, and so
                        // does every group in individual mode. Later groups in combined mode
                        // append another template copy. This relies on each appended copy adding
                        // one section, so Sections[sectionNumber] addresses the copy for the
                        // current group.
                        if (firstPages || sendIndividually)
                        {
                            wordDocument.LoadFromFile(templateFilePath);
                            sectionNumber = 0;
                            firstPages = false;
                        }
                        else
                        {
                            if (sectionNumber != 0)
                            {
                                wordDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                            }
                        }

                        // Replace works on the whole document, but placeholders in earlier copies
                        // are already filled, so only the newest copy changes. For that reason
                        // these calls must run right after the template is loaded or appended.
                        wordDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.EmergencyContactList, true, true);
                        wordDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                        wordDocument.Replace("<FILTER>", group.Name, true, true);

                        string circuitOverseerText = "";
                        circuitOverseerText = JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + JWSchedulerDataObject.Congregation.CircuitOverseerPhone + " " +
                            JWSchedulerDataObject.CongregationLanguageUI.EmailAbbreviation + JWSchedulerDataObject.Congregation.CircuitOverseerEmail;
                        wordDocument.Replace("<CIRCUIT_OVERSEER>", JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseer, true, true);
                        wordDocument.Replace("<CO_NAME>", JWSchedulerDataObject.Congregation.CircuitOverseerName, true, true);                        
                        wordDocument.Replace("<CO_DETAILS>", circuitOverseerText, true, true);

                        wordDocument.Replace("<COBE>", JWSchedulerDataObject.CongregationLanguageUI.CoordinatorOfBodyOfEldersAbbreviation, true, true);
                        Person cobePerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.COBEPersonID);
                        if (cobePerson != null)
                        {
                            wordDocument.Replace("<COBE_NAME>", cobePerson.DisplayName, true, true);
                            string cobeText = JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + cobePerson.PhoneMobile + " " + JWSchedulerDataObject.CongregationLanguageUI.EmailAbbreviation + cobePerson.Email;
                            wordDocument.Replace("<COBE_DETAILS>", cobeText, true, true);
                        }
                        else
                        {
                            // Blank replacements keep the raw placeholders out of the output when
                            // no coordinator is found.
                            wordDocument.Replace("<COBE_NAME>", "", true, true);
                            wordDocument.Replace("<COBE_DETAILS>", "", true, true);
                        }

                        wordDocument.Replace("<PUBLISHER>", JWSchedulerDataObject.CongregationLanguageUI.Publisher, true, true);
                        wordDocument.Replace("<FAMILY>", JWSchedulerDataObject.CongregationLanguageUI.Family, true, true);
                        wordDocument.Replace("<EMERGENCY>", JWSchedulerDataObject.CongregationLanguageUI.Emergency, true, true);
                        wordDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);

                        // The person table is the third table of the current section. Row 0 is not
                        // written, and row 1 is filled first.
                        Table table1 = wordDocument.Sections[sectionNumber].Tables[2] as Table;
                        int rowIndex = 1;
                        foreach (Person person in pubs)
                        {
                            // Progress advances per written row, not per group.
                            JWSchedulerDataObject.WaitingProgressPercent = JWSchedulerDataObject.WaitingProgressPercent + singlePercent;
                            Family family = JWSchedulerDataObject.FamiliesList.FirstOrDefault(x => x.ID > 0 && x.ID == person.FamilyID);

                            string pubColumn = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);
                            string pubAddressPhone = person.Address;

                            // A non-head member linked to the family address shows the family
                            // head's address. If GetFamilyHead returns null, the member's own
                            // address is kept.
                            if (person.LinkAddressToFamily && !person.FamilyHead)
                            {
                                Person familyHead = JWSchedulerDataObject.GetFamilyHead(person);
                                if (familyHead != null)
                                {
                                    pubAddressPhone = familyHead.Address;
                                }
                            }
                            if (includeCoordinates)
                            {
                                pubAddressPhone += Environment.NewLine + person.Coordinates;
                            }

                            string pubPhone = "";
                            // Phones appear in home, mobile, work order, each prefixed by its
                            // localized abbreviation and followed by a space. The email goes on a
                            // new line.
                            if (person.PhoneHome != "") { pubPhone += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + person.PhoneHome + " "; }
                            if (person.PhoneMobile != "") { pubPhone += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + person.PhoneMobile + " "; }
                            if (person.PhoneWork != "") { pubPhone += JWSchedulerDataObject.CongregationLanguageUI.WorkPhoneAbbreviation + person.PhoneWork + " "; }

                            if (person.Email != "")
                            {
                                pubPhone += Environment.NewLine + person.Email + " ";
                            }

                            string familyColumn = "";
                            string familyPhone = "";
                            if (family != null)
                            {
                                familyColumn = family.Name;
                                // Family members come from the full person list, not just the
                                // filtered persons, and the current person is excluded. Sorting by
                                // the FamilyHead flag puts non-heads (false) before the head
                                // (true), each ordered by DOB.
                                var familyPublishers = JWSchedulerDataObject.PersonsList.Where(x => (x.FamilyID > 0 && x.FamilyID == person.FamilyID) && x.ID != person.ID).OrderBy(x => x.FamilyHead).ThenBy(x => x.DOB);
                                foreach (Person familyPerson in familyPublishers)
                                {
                                    familyPhone += familyPerson.FullNameReverseComma + System.Environment.NewLine;

                                    if (familyPerson.PhoneHome != "") { familyPhone += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + familyPerson.PhoneHome + " "; }
                                    if (familyPerson.PhoneMobile != "") { familyPhone += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + familyPerson.PhoneMobile + " "; }
                                    if (familyPerson.PhoneWork != "") { familyPhone += JWSchedulerDataObject.CongregationLanguageUI.WorkPhoneAbbreviation + familyPerson.PhoneWork + " "; }

                                    if (familyPerson.Email != "")
                                    {
                                        familyPhone += Environment.NewLine + familyPerson.Email + " ";
                                    }

                                    // A line break follows every member except the last, so the
                                    // next member's name starts on its own line. Last() runs the
                                    // query again on each pass.
                                    if (familyPerson != familyPublishers.Last())
                                    {
                                        familyPhone += Environment.NewLine;
                                    }
                                }
                            }

                            // Deferred query: it is evaluated when enumerated while the row is
                            // filled, ordered by the contact's Order value.
                            var nonPublisherPeople = JWSchedulerDataObject.EmergencyContactsList.Where(x => x.PersonID == person.PersonID).OrderBy(x => x.Order);

                            // The first person fills the row already in the template, writing into
                            // its existing first paragraphs. Later persons get a new row copied
                            // with the format of the previous one.
                            if (rowIndex == 1)
                            {
                                Paragraph row0pub = table1.Rows[rowIndex].Cells[0].Paragraphs[0];
                                row0pub.AppendText(pubColumn).CharacterFormat.Bold = true;
                                row0pub = table1.Rows[rowIndex].Cells[0].AddParagraph();
                                row0pub.Text = pubAddressPhone;
                                row0pub = table1.Rows[rowIndex].Cells[0].AddParagraph();
                                row0pub.Text = pubPhone;

                                Paragraph row0fam = table1.Rows[rowIndex].Cells[1].Paragraphs[0]; ;
                                row0fam.AppendText(familyColumn).CharacterFormat.Bold = true;
                                row0fam = table1.Rows[rowIndex].Cells[1].AddParagraph();
                                row0fam.Text = familyPhone;

                                if (person.TemporaryAccommodationsForDisasterVictims)
                                {
                                    Paragraph emergencyContactAccommodation = table1.Rows[rowIndex].Cells[2].Paragraphs[0];
                                    emergencyContactAccommodation.Text = JWSchedulerDataObject.CongregationLanguageUI.TemporaryAccommodationsForDisasterVictims;
                                }
                                if (!string.IsNullOrWhiteSpace(person.NotesEmergency))
                                {
                                    Paragraph emergencyContactNote;
                                    // Any paragraph already in the cell, such as the accommodation
                                    // text, gets a new paragraph after it, so the note stays on
                                    // its own line.
                                    if (table1.Rows[rowIndex].Cells[2].Paragraphs.Count > 0)
                                    {
                                        emergencyContactNote = table1.Rows[rowIndex].Cells[2].AddParagraph();
                                    }
                                    else
                                    {
                                        emergencyContactNote = table1.Rows[rowIndex].Cells[2].Paragraphs[0];
                                    }
                                    emergencyContactNote.Text = person.NotesEmergency;
                                }

                                foreach (EmergencyContact emergencyContact in nonPublisherPeople)
                                {
                                    Paragraph rowNonPub;
                                    if (table1.Rows[rowIndex].Cells[2].Paragraphs.Count > 0)
                                    {
                                        rowNonPub = table1.Rows[rowIndex].Cells[2].AddParagraph();
                                    }
                                    else
                                    {
                                        rowNonPub = table1.Rows[rowIndex].Cells[2].Paragraphs[0];
                                    }
                                    // Each contact is a bold name line followed by a plain details
                                    // paragraph.
                                    rowNonPub.AppendText(GetEmergencyContactName(emergencyContact, nameFormat)).CharacterFormat.Bold = true;
                                    rowNonPub = table1.Rows[rowIndex].Cells[2].AddParagraph();
                                    rowNonPub.Text = GetEmergencyContactText(emergencyContact);
                                }
                            }
                            else
                            {
                                // AddRow(true) appends a row that keeps the table's row
                                // formatting, and rowIndex then points at it.
                                table1.AddRow(true);
                                table1.Rows[rowIndex].Cells[0].AddParagraph().AppendText(pubColumn).CharacterFormat.Bold = true;
                                table1.Rows[rowIndex].Cells[0].AddParagraph().Text = pubAddressPhone;
                                table1.Rows[rowIndex].Cells[0].AddParagraph().Text = pubPhone;

                                table1.Rows[rowIndex].Cells[1].AddParagraph().AppendText(familyColumn).CharacterFormat.Bold = true;
                                table1.Rows[rowIndex].Cells[1].AddParagraph().Text = familyPhone;

                                if (person.TemporaryAccommodationsForDisasterVictims)
                                {
                                    table1.Rows[rowIndex].Cells[2].AddParagraph().Text = JWSchedulerDataObject.CongregationLanguageUI.TemporaryAccommodationsForDisasterVictims;
                                }
                                if (!string.IsNullOrWhiteSpace(person.NotesEmergency))
                                {
                                    table1.Rows[rowIndex].Cells[2].AddParagraph().Text = person.NotesEmergency;
                                }
                                foreach (EmergencyContact emergencyContact in nonPublisherPeople)
                                {
                                    table1.Rows[rowIndex].Cells[2].AddParagraph().AppendText(GetEmergencyContactName(emergencyContact, nameFormat)).CharacterFormat.Bold = true;
                                    table1.Rows[rowIndex].Cells[2].AddParagraph().Text = GetEmergencyContactText(emergencyContact);
                                }
                            }
                            // rowIndex restarts at 1 for each group because each group writes into
                            // its own template copy.
                            rowIndex++;
                        }

                        if (sendIndividually)
                        {
                            // Groups without an overseer produce no file in individual mode, but
                            // the document is still closed and reloaded for the next group.
                            if (groupOverseer != null)
                            {
                                // The file name combines the overseer's ID, the group name and the
                                // localized report name, is passed through CleanFileName, and is
                                // stored in the attachments folder.
                                string attachmentFile = HelperMethods.CleanFileName(groupOverseer.ID + "_" + group.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.EmergencyContactList) + HelperMethods.GetAttachmentExtension(fileFormat);
                                outputFile = ProgramConstants.ATTACHMENTS_FOLDER + attachmentFile;

                                if (fileFormat == ReportFileFormats.Word)
                                {
                                    wordDocument.SaveToFile(outputFile, FileFormat.Docx);
                                }
                                else if (fileFormat == ReportFileFormats.PDF)
                                {
                                    wordDocument.SaveToFile(outputFile, FileFormat.PDF);
                                }
                                else if (fileFormat == ReportFileFormats.XPS)
                                {
                                    wordDocument.SaveToFile(outputFile, FileFormat.XPS);
                                }
                                else if (fileFormat == ReportFileFormats.Image)
                                {
                                    // Only page 0 is rendered for image output here. The combined
                                    // path below joins all pages instead.
                                    wordDocument.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                                }
                            }
                            // Closing here is safe because the next group reloads the template at
                            // the top of the loop.
                            wordDocument.Close();
                        }
                        sectionNumber++;
                    }
                }

                // If no group had persons, the template loaded at the start is saved as it was,
                // with its placeholders unfilled.
                if (!sendIndividually)
                {
                    if (fileFormat == ReportFileFormats.Word)
                    {
                        wordDocument.SaveToFile(outputFile, FileFormat.Docx);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        wordDocument.SaveToFile(outputFile, FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.XPS)
                    {
                        wordDocument.SaveToFile(outputFile, FileFormat.XPS);
                    }
                    else if (fileFormat == ReportFileFormats.Image)
                    {
                        // Every page is rendered to a bitmap, and the pages are merged into one
                        // PNG.
                        HelperMethods.CombinePageImages(wordDocument.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                    }
                    wordDocument.Close();
                }

                return (true, attachmentFiles);
            }
            catch (Exception ex)
            {
                // Any failure in loading, filling or saving ends the whole run. The attachment
                // keys gathered so far are still returned with false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, attachmentFiles);
            }
        }

        /// <summary>
        /// Builds the bold heading for one emergency contact as "name (relationship)". A contact
        /// who is a congregation member gets a formatted name from GetPersonName; any other contact
        /// uses the stored Name. A leading asterisk marks contacts the publisher has not informed,
        /// so "Jane" as "Sister", not informed, gives "*Jane (Sister)".
        /// </summary>
        private string GetEmergencyContactName(EmergencyContact emergencyContact, NameFormats nameFormat)
        {
            string ret = "";
            if (emergencyContact.CongregationPersonID > 0)
            {
                Person congregationPerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == emergencyContact.CongregationPersonID);
                // If the referenced member is not found, the name stays empty, so an uninformed
                // contact yields just "*".
                if (congregationPerson != null)
                {
                    ret = JWSchedulerDataObject.GetPersonName(congregationPerson.PersonID, nameFormat, "", false) + " (" + emergencyContact.Relationship + ")";
                }
            }
            else
            {
                ret = emergencyContact.Name + " (" + emergencyContact.Relationship + ")";
            }

            if (!emergencyContact.PublisherInformedEmergencyContact)
            {
                ret = "*" + ret;
            }

            return ret;
        }

        /// <summary>
        /// Builds the detail lines under a contact's heading. For a congregation member it uses
        /// that person's address, phones and email, plus the contact's notes. For anyone else it
        /// uses the phone, email and notes stored on the contact, with mobile listed before home
        /// phone. If the referenced member is not found, the result is empty and the notes are left
        /// out as well.
        /// </summary>
        private string GetEmergencyContactText(EmergencyContact emergencyContact)
        {
            string ret = "";
            if (emergencyContact.CongregationPersonID > 0)
            {
                Person congregationPerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == emergencyContact.CongregationPersonID);
                if (congregationPerson != null)
                {
                    // A non-head family member with an address ID shows the family head's address.
                    // If no head is found, no address line is written, and the member's own
                    // address is not used in its place.
                    if (congregationPerson.AddressID > 0 && congregationPerson.FamilyID > 0 && !congregationPerson.FamilyHead)
                    {
                        Person person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.FamilyID == congregationPerson.FamilyID && x.FamilyHead);
                        if (person != null)
                        {
                            ret += person.Address + Environment.NewLine;
                        }
                    }
                    else if (congregationPerson.Address != "")
                    {
                        ret += congregationPerson.Address + Environment.NewLine;
                    }

                    if (congregationPerson.PhoneHome != "") { ret += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + congregationPerson.PhoneHome + " "; }
                    if (congregationPerson.PhoneMobile != "") { ret += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + congregationPerson.PhoneMobile + " "; }
                    if (congregationPerson.PhoneWork != "") { ret += JWSchedulerDataObject.CongregationLanguageUI.WorkPhoneAbbreviation + congregationPerson.PhoneWork + " "; }
                    if (congregationPerson.Email != "") { ret += Environment.NewLine + congregationPerson.Email + " "; }
                    // The notes are the contact's own notes, not the congregation member's, and
                    // are added last after a line break.
                    if (emergencyContact.Notes != "") { ret += Environment.NewLine + emergencyContact.Notes ; }

                }
            }
            else
            {
                // Only two numbers are stored for contacts outside the congregation, so the work
                // phone never appears here.
                if (emergencyContact.Mobile != "") { ret += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + emergencyContact.Mobile + " "; }
                if (emergencyContact.Phone != "") { ret += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + emergencyContact.Phone + " "; }
                if (emergencyContact.Email != "") { ret += Environment.NewLine + emergencyContact.Email + " "; }
                if (emergencyContact.Notes != "") { ret += Environment.NewLine + emergencyContact.Notes; }
            }

            return ret;
        }
    }
}
