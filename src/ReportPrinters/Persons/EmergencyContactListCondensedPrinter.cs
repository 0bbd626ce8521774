/*
 * Builds a condensed emergency contact list from a Word template with Spire.Doc and saves it as
 * Word, PDF, XPS or a PNG image. SaveSchedule fills the template's header placeholders, then
 * writes one bold heading per field service group, or a single heading built from the filter text.
 * Each listed person follows on their own line with address, phones, email, notes and numbered
 * emergency contacts. The two private helpers render each emergency contact's name and details,
 * looking congregation members up in PersonsListHere. Progress is reported through
 * WaitingProgressPercent on the shared data object, and any exception goes to
 * HelperMethods.HandlePrintingException.
 */
#region

using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

#endregion

namespace JW_Scheduler.ReportPrinters.Persons
{
    internal class EmergencyContactListCondensedPrinter
    {
        /// <summary>
        /// Shared data object that supplies localized labels, congregation settings, the person and
        /// emergency contact lists, name formatting and the progress value the UI reads.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public EmergencyContactListCondensedPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the document has been written and closed, and false if any step threw
        /// and the exception was handled.
        /// </summary>
        public bool SaveSchedule(
            List<Person> persons,
            bool includeCoordinates,
            string filterText,
            NameFormats nameFormat,
            bool separateByGroup,
            bool groupByFamily,
            bool includeAddresses,
            bool showEmergencyNotes,
            bool showFirstEmergencyContactOnly,
            string templateFilePath,
            string outputFile,
            ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Progress added per written person, e.g. 40 persons gives 2.5 each. An empty list
                // makes this double division infinity instead of throwing, but no person is
                // written then, so it is never added.
                var progressInterval = 100.0 / persons.Count();

                Document document = new Document();
                // The template must contain the placeholders below, and at least three paragraphs
                // in its first section, because the first group heading is written into
                // Paragraphs[2].
                document.LoadFromFile(templateFilePath);

                // Both flags are true, so tags are matched case-sensitively and as whole words
                // only.
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.EmergencyContactListCondensed, true, true);
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);

                document.Replace("<CIRCUIT_OVERSEER>", JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseer, true, true);
                // Each abbreviation label is joined straight onto the value it precedes, with no
                // space between, so any spacing has to come from the localized label itself.
                string coStr = JWSchedulerDataObject.Congregation.CircuitOverseerName + " " + JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + JWSchedulerDataObject.Congregation.CircuitOverseerPhone + " " + JWSchedulerDataObject.CongregationLanguageUI.EmailAbbreviation + JWSchedulerDataObject.Congregation.CircuitOverseerEmail;
                document.Replace("<CIRCUIT_OVERSEER_CONTACT>", coStr, true, true);

                document.Replace("<COBE>", JWSchedulerDataObject.CongregationLanguageUI.CoordinatorOfBodyOfEldersAbbreviation, true, true);

                // The coordinator is found by ID among all persons, not only the ones passed in.
                // If none matches, the tag is replaced with an empty string so the raw placeholder
                // is not printed.
                var cobe = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.COBEPersonID);

                if (cobe != null) {
                    string cobeStr = cobe.DisplayName + " " + JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + cobe.PhoneMobile + " " + JWSchedulerDataObject.CongregationLanguageUI.EmailAbbreviation + cobe.Email;
                    document.Replace("<COBE_CONTACT>", cobeStr, true, true);
                }
                else
                {
                    document.Replace("<COBE_CONTACT>", "", true, true);
                }

                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);

                // Default single pseudo-group whose name becomes the heading when groups are not
                // separated. Its ID is never used for filtering, because filtering only happens
                // when separateByGroup is true.
                List<FieldServiceGroup> groups = new List<FieldServiceGroup>() { new FieldServiceGroup() { ID = -100, Name = filterText } };

                if (separateByGroup)
                {
                    groups = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                }

                foreach (var group in groups)
                {
                    var peopleInGroup = new List<Person>();

                    if (separateByGroup)
                    {
                        // Per-group lists are sorted by reversed full name, while the unseparated
                        // branch keeps the caller's order.
                        peopleInGroup = persons.Where(x => x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    }
                    else
                    {
                        peopleInGroup = persons;
                    }

                    // Empty groups are skipped entirely, so they print no heading.
                    if (peopleInGroup.Count == 0)
                    {
                        continue;
                    }

                    Paragraph groupParagraph;

                    // Only the list's first group reuses the template paragraph. If that group is
                    // empty and skipped, the next group starts in a newly added paragraph instead.
                    if (group == groups.FirstOrDefault())
                    {
                        groupParagraph = document.Sections[0].Paragraphs[2];
                    }
                    else
                    {
                        groupParagraph = document.Sections[0].AddParagraph();
                    }

                    groupParagraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
                    TextRange groupRange = groupParagraph.AppendText(group.Name);
                    groupRange.CharacterFormat.Bold = true;
                    groupRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                    groupRange.CharacterFormat.FontSize = 8;

                    // Ordered, duplicate-free list of the people to print in this group, with
                    // family members placed directly after their family head when groupByFamily is
                    // set.
                    List<Person> peopleToAdd = new List<Person>();

                    foreach (var person in peopleInGroup)
                    {
                        // Skips anyone already added, such as a family member pulled in earlier by
                        // their head.
                        if (!peopleToAdd.Any(x => x.PersonID == person.PersonID))
                        {
                            if (groupByFamily)
                            {
                                if (person.FamilyHead)
                                {
                                    peopleToAdd.Add(person);

                                    // Only members of the same family inside this group are
                                    // gathered, in ascending date-of-birth order. A FamilyID of
                                    // zero or less is never treated as shared.
                                    foreach (var familyPerson in peopleInGroup.Where(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID).OrderBy(x => x.DOB))
                                    {
                                        if (!peopleToAdd.Any(x => x.PersonID == familyPerson.PersonID))
                                        {
                                            peopleToAdd.Add(familyPerson);
                                        }
                                    }
                                }
                                else if (person.FamilyID <= 0)
                                {
                                    peopleToAdd.Add(person);
                                }
                                else if (person.FamilyID > 0 && !peopleInGroup.Any(x => x.FamilyHead && x.FamilyID == person.FamilyID))
                                {
                                    peopleToAdd.Add(person);
                                }
                            }
                            else
                            {
                                peopleToAdd.Add(person);
                            }
                        }
                    }

                    foreach (var person in peopleToAdd)
                    {
                        // Progress advances once per printed person. People skipped by the family
                        // rules add nothing.
                        JWSchedulerDataObject.WaitingProgressPercent = JWSchedulerDataObject.WaitingProgressPercent + progressInterval;
                        var personName = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                        // The vertical tab acts as a line break inside the paragraph, so every
                        // person in a group shares the group's single paragraph.
                        TextRange nameText = groupParagraph.AppendText("\v" + personName);
                        nameText.CharacterFormat.Bold = true;
                        nameText.CharacterFormat.FontSize = 8;

                        // Details start with a separator after the bold name. Note that the Trim
                        // further down removes this leading space as well when emergency contacts
                        // are shown.
                        string contactText = " | ";

                        if (includeAddresses)
                        {
                            // Line breaks in the address are flattened to spaces so the entry
                            // stays on one line, and a period ends the address.
                            var address = person.Address.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ') + ". ";

                            // A linked address prints the family head's address. If no head is
                            // found, the person's own address is kept.
                            if (person.LinkAddressToFamily && !person.FamilyHead)
                            {
                                var familyHead = JWSchedulerDataObject.GetFamilyHead(person);

                                if (familyHead != null)
                                    address = familyHead.Address.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ') + ". ";
                            }

                            contactText += address;
                        }

                        if (includeCoordinates)
                        {
                            // Coordinates are added in parentheses whenever requested, even if the
                            // value is empty.
                            contactText += "(" + person.Coordinates + ") ";
                        }

                        if (!string.IsNullOrWhiteSpace(person.PhoneHome))
                        {
                            contactText += person.PhoneHome + " " + JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + " ";
                        }

                        if (!string.IsNullOrWhiteSpace(person.PhoneMobile))
                        {
                            contactText += person.PhoneMobile + " " + JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + " ";
                        }

                        if (!string.IsNullOrWhiteSpace(person.PhoneWork))
                        {
                            contactText += person.PhoneWork + " " + JWSchedulerDataObject.CongregationLanguageUI.WorkPhoneAbbreviation + " ";
                        }

                        if (!string.IsNullOrWhiteSpace(person.Email))
                        {
                            contactText += person.Email + " ";
                        }

                        if (showEmergencyNotes && !string.IsNullOrWhiteSpace(person.NotesEmergency))
                        {
                            contactText += person.NotesEmergency + " ";
                        }

                        // This query is deferred, so Count, the foreach and Last each run the
                        // filter and sort again. Last returns the same object references as the
                        // loop does, which is what makes the reference comparison below work.
                        var emergencyContacts = JWSchedulerDataObject.EmergencyContactsList.Where(x => x.PersonID == person.PersonID).OrderBy(x => x.Order);

                        // Display number of the contact (1, 2, …), independent of the stored Order
                        // value.
                        var firstOrder = 1;

                        if (emergencyContacts.Count() > 0)
                        {
                            contactText += "(" + JWSchedulerDataObject.CongregationLanguageUI.EmergencyContactAbbreviation + " ";
                        }

                        foreach (var emergencyContact in emergencyContacts)
                        {
                            // When only the first contact is wanted, the loop stops before the
                            // second one. The first pass then takes the closing branch below.
                            if (showFirstEmergencyContactOnly && firstOrder > 1)
                            {
                                break;
                            }
                            contactText += firstOrder + ": " + GetEmergencyContactName(emergencyContact, nameFormat) + " " + GetEmergencyContactText(emergencyContact, includeAddresses);

                            // Contacts other than the last are separated by "| ". The last one, or
                            // the only one shown, trims the whole string and closes the
                            // parenthesis. Example with two contacts: "| (EC 1: A (Mother) 555 M |
                            // 2: B (Friend) 777 M)".
                            if (!showFirstEmergencyContactOnly && (object)emergencyContact != (object)emergencyContacts.Last())
                            {
                                contactText += "| ";
                            }
                            else
                            {
                                contactText = contactText.Trim();
                                contactText += ")";
                            }

                            firstOrder++;
                        }

                        // Details are appended in 8 pt without bold, so only the name line is
                        // bold.
                        groupParagraph.AppendText(contactText).CharacterFormat.FontSize = 8;
                    }
                }

                if (fileFormat == ReportFileFormats.Word)
                {
                    document.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Image output renders only the first page and saves it as PNG. A format value
                    // outside these four saves nothing, yet the method still returns true.
                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }

                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // The exception is passed to the shared printing handler along with the program
                // UI, and the failure is reported to the caller as false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// A non-zero CongregationPersonID marks the contact as a congregation member, whose name
        /// is formatted like any other person. Otherwise the stored name is used. The relationship
        /// is appended in parentheses, and an empty string is returned if the member ID matches
        /// nobody.
        /// </summary>
        private string GetEmergencyContactName(EmergencyContact emergencyContact, NameFormats nameFormat)
        {
            if (emergencyContact.CongregationPersonID != 0)
            {
                var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == emergencyContact.CongregationPersonID);

                if (person != null)
                {
                    return JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false) + " (" + emergencyContact.Relationship + ")";
                }
            }
            else
            {
                return emergencyContact.Name + " (" + emergencyContact.Relationship + ")";
            }

            return "";
        }

        /// <summary>
        /// Member contacts use the person record: the address (only when includeAddresses is set),
        /// then mobile, home and work phones with the label after the number, then email. External
        /// contacts print their own mobile, phone and email with the label before the value, and
        /// never an address. Each item ends with a space, which the caller trims on the last
        /// contact.
        /// </summary>
        private string GetEmergencyContactText(EmergencyContact emergencyContact, bool includeAddresses)
        {
            string contactText = "";

            if (emergencyContact.CongregationPersonID != 0)
            {
                var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == emergencyContact.CongregationPersonID);

                if (person != null)
                {
                    if (includeAddresses && !string.IsNullOrWhiteSpace(person.Address))
                    {
                        contactText += person.Address.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ') + ". ";
                    }

                    if (!string.IsNullOrWhiteSpace(person.PhoneMobile))
                    {
                        contactText += person.PhoneMobile + " " + JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + " ";
                    }

                    if (!string.IsNullOrWhiteSpace(person.PhoneHome))
                    {
                        contactText += person.PhoneHome + " " + JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + " ";
                    }

                    if (!string.IsNullOrWhiteSpace(person.PhoneWork))
                    {
                        contactText += person.PhoneWork + " " + JWSchedulerDataObject.CongregationLanguageUI.WorkPhoneAbbreviation + " ";
                    }

                    if (!string.IsNullOrWhiteSpace(person.Email))
                    {
                        contactText += person.Email + " ";
                    }
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(emergencyContact.Mobile))
                {
                    contactText += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + emergencyContact.Mobile + " ";
                }

                if (!string.IsNullOrWhiteSpace(emergencyContact.Phone))
                {
                    contactText += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + emergencyContact.Phone + " ";
                }

                if (!string.IsNullOrWhiteSpace(emergencyContact.Email))
                {
                    contactText += emergencyContact.Email + " ";
                }
            }

            return contactText;
        }
    }
}
